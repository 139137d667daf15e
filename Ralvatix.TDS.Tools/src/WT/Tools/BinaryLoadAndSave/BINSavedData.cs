/*
 * Holds binary saved data in a memory stream and offers one-call helpers. LoadFrom hands each
 * top-level tag to a callback, and SaveTo collects what a callback writes into a new stream.
 */
using System;
using System.IO;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
	public class BINSavedData : ISavedData, IDisposable
	{
		public BINSavedData() {}
		public BINSavedData(byte[] pData) { m_stream = new FastMemoryStream(pData); }
		public BINSavedData(Stream stream)
		{
			m_stream = new FastMemoryStream();
			StreamUtilities.CopyStream(stream, m_stream);
			m_stream.Position = 0;
		}

		#region Member functions

		public ESavedDataType GetDataType()
		{
			return ESavedDataType.BinaryData;
		}

		public void Dispose()
		{
			if (m_stream != null)
				m_stream.Dispose();
		}

		public static void LoadFrom(Stream pData, DoRequestDelegete pFunc)
		{
			using (BINSavedData bd = new BINSavedData(pData))
			{
				using (BINDataLoader pLoader = new BINDataLoader(bd))
				{
					foreach (IDataLoadTag pIter in pLoader.RootTag.Tags)
					{
						pFunc(pIter);
					}
				}
			}
		}

		/// <summary>
		/// The saver is disposed before copying, so its output is complete. The inner data is
		/// disposed even if the callback throws. The caller owns the returned stream, which is
		/// rewound.
		/// </summary>
		public static Stream SaveTo(CreateRequestDelegete pFunc)
		{
			MemoryStream temp = new MemoryStream();
			ISavedData pInnerData = null;
			try
			{
				using (BINDataSaver pLoader = new BINDataSaver(out pInnerData))
				{
					pFunc(pLoader);
				}
				StreamUtilities.CopyStream(((BINSavedData)pInnerData).Value, temp);
			}
			finally
			{
				if (pInnerData != null)
					pInnerData.Dispose();
			}
			temp.Position = 0;
			return temp;
		}
		#endregion

		public Stream Value
		{
			// Each read rewinds to the start, so repeated reads see the whole data.
			get
			{
				m_stream.Position = 0;
				return m_stream;
			}
			internal set { m_stream = value; }
		}
		
		private Stream m_stream;
	}
}
