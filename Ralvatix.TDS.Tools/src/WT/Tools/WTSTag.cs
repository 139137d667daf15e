/*
 * Scoped element writer: the constructor opens an element on the saver and Dispose closes it.
 * Nested using blocks therefore produce matching start and end elements.
 */
using System;


namespace Ralvatix.WT.Tools
{
	public class WTSTag: IDisposable
	{
		#region IDisposable Members

		public void Dispose()
		{
			m_pSaver.WriteEndElement();
		}
		#endregion

		#region Constructors
		public WTSTag(IDataSaver pDataSaver, int localName)
		{
			pDataSaver.WriteStartElement(localName);
			m_pSaver = pDataSaver;
		}

		public WTSTag(IDataSaver pDataSaver, int localName, WTTagNamespace oNameSpace)
		{
			pDataSaver.WriteStartElement(localName, oNameSpace);
			m_pSaver = pDataSaver;
		}
		#endregion

		#region Variable: Private/
		private IDataSaver m_pSaver;
		#endregion
	}
}
