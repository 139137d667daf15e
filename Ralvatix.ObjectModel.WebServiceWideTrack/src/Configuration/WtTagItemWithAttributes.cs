/*
 * Keeps a tag and the descriptions of its attributes together, so one browse result carries both.
 */
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// A WideTrack tag with its attributes.
	/// </summary>
	public class WtTagItemWithAttributes
	{
		public WtTagItemWithAttributes(WtTagItem tag, IList<WtTagAttributeItem> attributes)
		{
			Tag = tag;
			// A null list becomes an empty one, so Attributes is never null, though Tag may be.
			Attributes = attributes ?? new List<WtTagAttributeItem>();
		}

		public WtTagItem Tag { get; private set; }

		public IList<WtTagAttributeItem> Attributes { get; private set; }
	}
}
