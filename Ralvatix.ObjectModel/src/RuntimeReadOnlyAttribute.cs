using System;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// Runtime readonly
	/// </summary>
	[Serializable]
	[AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
	public sealed class RuntimeReadOnlyAttribute : Attribute
	{
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="isReadOnly"></param>
		public RuntimeReadOnlyAttribute( bool isReadOnly )
		{
			m_isReadOnly = isReadOnly;
		}

		/// <summary>
		/// Is readonly
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return m_isReadOnly;
			}
		}

		/// <summary>
		/// Set once by the constructor and exposed only through a getter, so a marker's read-only
		/// flag cannot change after it is applied.
		/// </summary>
		private bool m_isReadOnly;
	}
}
