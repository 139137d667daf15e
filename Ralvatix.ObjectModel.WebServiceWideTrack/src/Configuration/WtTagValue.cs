/*
 * Pairs a tag with the values of a single attribute; the tag can be given as a full item or only
 * by its id.
 */
using System;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Value of one attribute of a WideTrack tag.
	/// </summary>
	public class WtTagValue
	{
		public WtTagValue(WtTagItem tag, WtTagAttributeValue attributeValues)
		{
			Tag = tag;
			AttributeValues = attributeValues;
		}

		/// <summary>
		/// With only an id, the tag has no path, so its FullId is empty and its TagName is null.
		/// </summary>
		public WtTagValue(Guid tagId, WtTagAttributeValue attributeValues)
			: this(new WtTagItem(tagId, (string[])null), attributeValues)
		{
		}

		public WtTagItem Tag { get; private set; }

		public Guid TagId
		{
			get { return Tag.Id; }
		}

		public WtTagAttributeValue AttributeValues { get; private set; }
	}
}
