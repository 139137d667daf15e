/*
 * Groups the per-attribute results of one tag under a tag-level error code, which can still be
 * changed after construction; each WtTagAttributeValue also keeps its own code.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Values of several attributes of a WideTrack tag and the tag's error code.
	/// </summary>
	public class WtTagValues
	{
		public WtTagValues(WtTagItem tag, int errorCode, IList<WtTagAttributeValue> attributesValues)
		{
			Tag = tag;
			ErrorCode = errorCode;
			// The list is stored as given, with no empty list put in place of null, unlike
			// WtTagItemWithAttributes.
			AttributesValues = attributesValues;
		}

		/// <summary>
		/// Only the id is known here, so the tag has no path: FullId is empty and TagName is null.
		/// </summary>
		public WtTagValues(Guid tagId, int errorCode, IList<WtTagAttributeValue> attributesValues)
			: this(new WtTagItem(tagId, (string[])null), errorCode, attributesValues)
		{
		}

		public WtTagItem Tag { get; private set; }

		public Guid TagId
		{
			get { return Tag.Id; }
		}

		public int ErrorCode { get; set; }

		public IList<WtTagAttributeValue> AttributesValues { get; private set; }
	}
}
