using System;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Result of checking one tag: the tag with the path the service found (or the unknown nodes)
	/// and the error code.
	/// </summary>
	public class WtTagItemVerificationResult
	{
		public WtTagItemVerificationResult(Guid tagId, string[] nodes, int errorCode)
		{
			Item = new WtTagItem(tagId, nodes);
			ErrorCode = errorCode;
		}

		public WtTagItem Item { get; private set; }

		public Guid TagId
		{
			get { return Item.Id; }
		}

		public int ErrorCode { get; private set; }
	}
}
