/*
 * Reads binary saved data through a root tag that works over a private in-memory copy of the
 * source stream.
 */
using Ralvatix.Tools.Utilities;
using System;
using System.IO;
using System.Windows.Forms;

namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
	public class BINDataLoader : IDataLoader, IDisposable
	{
		public BINDataLoader(ISavedData pInnerData)
		{
			if (pInnerData.GetDataType() != ESavedDataType.BinaryData)
			{
				throw new ArgumentException("Invlid Saved Data Type");
			}
			// Copying keeps the caller's stream independent. Both streams are rewound, so the
			// source can be read again and the root tag parses from the start.
			_pStream = new FastMemoryStream();
			Stream stream = ((BINSavedData) pInnerData).Value;
			StreamUtilities.CopyStream(stream, _pStream);
			stream.Position = 0;
			_pStream.Position = 0;
			_pRootTag = new BINLoadTag(_pStream, null);
		}

		#region IDisposable Members
		public void Dispose()
		{
			_pRootTag = null;
			_pStream.Dispose();
			_pStream = null;
		}
		#endregion

		#region Fields: Private/
		private FastMemoryStream _pStream;
		private BINLoadTag _pRootTag;
		#endregion

		#region IDataLoader Members
		public IDataLoadTag RootTag { get { return _pRootTag; } }
		#endregion
	}
}
