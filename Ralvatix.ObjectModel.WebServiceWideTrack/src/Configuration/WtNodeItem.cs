using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Node of the WideTrack tree: its tags (TagsCount may exceed the tags sent) and child nodes.
	/// </summary>
	public class WtNodeItem
	{
		public WtNodeItem(Guid id, string name, int tagsCount, IList<WtTagItemWithAttributes> tags, IList<WtNodeItem> children)
		{
			Id = id;
			Name = name;
			TagsCount = tagsCount;
			Tags = tags ?? new List<WtTagItemWithAttributes>();
			Children = children ?? new List<WtNodeItem>();
		}

		public Guid Id { get; private set; }

		public string Name { get; private set; }

		public int TagsCount { get; private set; }

		public IList<WtTagItemWithAttributes> Tags { get; private set; }

		public IList<WtNodeItem> Children { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
