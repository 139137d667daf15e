using System;
using Ralvatix.SCADA.Core.Mnemoschemes;

namespace Ralvatix.SCADA.Core.Server
{
	/// <summary>
	/// Missing from the first commit: what <see cref="MnemoschemeProvider"/> hands to a remote client and
	/// <see cref="ProjectCachingHelper"/> keeps in its depository, i.e. the raw stored diagram and the
	/// persistence type that reads it back.
	/// </summary>
	[Serializable]
	public sealed class MnemoschemeInfo
	{
		private readonly Type m_deserializerType;
		private readonly byte[] m_data;

		/// <summary>
		/// Takes the stored data of the presentation; a null presentation gives an empty info.
		/// </summary>
		public MnemoschemeInfo(MnemoSchemePresentation presentation)
		{
			if (presentation == null)
			{
				m_data = new byte[0];
				return;
			}
			m_deserializerType = presentation.QueryDeserializerType();
			m_data = presentation.GetMnemoschemeRawData();
		}

		public MnemoschemeInfo(Type deserializerType, byte[] data)
		{
			m_deserializerType = deserializerType;
			m_data = data ?? new byte[0];
		}

		public Type DeserializerType
		{
			get { return m_deserializerType; }
		}

		public byte[] GetMnemoschemeData()
		{
			return m_data;
		}
	}
}
