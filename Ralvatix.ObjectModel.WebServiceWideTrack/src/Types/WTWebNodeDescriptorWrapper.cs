/*
 * Exposes a node object of any type through reflection, reading each property by name on every
 * access rather than caching it. Tags and Children wrap each element in a new wrapper, and
 * BuildInnerType recurses through Children so a node's tags and whole subtree are built into a
 * WtNodeItem.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Wraps source implementation of a node descriptor
	/// </summary>
	internal class WTWebNodeDescriptorWrapper : WTWebSourceObjectBase
	{
		internal WTWebNodeDescriptorWrapper(object source) : base(source) { }
		/// <summary>
		/// Node id
		/// </summary>
		public Guid Id
		{
			get { return (Guid)WtTypeConverterHelper.ReadProperty(SourceObject, "Id"); }
		}
		/// <summary>
		/// Node name
		/// </summary>
		public string Name
		{
			get { return (string)WtTypeConverterHelper.ReadProperty(SourceObject, "Name"); }
		}
		/// <summary>
		/// Node tags
		/// </summary>
		public IList<WTWebTagDescriptorWrapper> Tags
		{
			get
			{
				var value = (IEnumerable)WtTypeConverterHelper.ReadProperty(SourceObject, "Tags");
				var list = new List<WTWebTagDescriptorWrapper>();
				// A null Tags value yields an empty list, so BuildInnerType gets zero tags instead
				// of failing.
				if (value != null)
				{
					list.AddRange(value.Cast<object>().Select(_tag => new WTWebTagDescriptorWrapper(_tag)));
				}
				return list;
			}
		}
		/// <summary>
		/// Tags count
		/// </summary>
		public int TagsCount
		{
			// Read as its own source property, not counted from Tags.
			get { return (int)WtTypeConverterHelper.ReadProperty(SourceObject, "TagsCount"); }
		}
		/// <summary>
		/// Node children
		/// </summary>
		public IList<WTWebNodeDescriptorWrapper> Children
		{
			get
			{
				var value = (IEnumerable)WtTypeConverterHelper.ReadProperty(SourceObject, "Children");
				var list = new List<WTWebNodeDescriptorWrapper>();
				if (value != null)
				{
					list.AddRange(value.Cast<object>().Select(_childNode => new WTWebNodeDescriptorWrapper(_childNode)));
				}
				return list;
			}
		}
		/// <summary>
		/// Children count
		/// </summary>
		public int ChildrenCount
		{
			// GetCountArray returns 0 for null Children and otherwise reads Length, so Children
			// must expose a public Length property.
			get { return WtTypeConverterHelper.GetCountArray(WtTypeConverterHelper.ReadProperty(SourceObject, "Children")); }
		}
		/// <summary>
		/// Build inner type
		/// </summary>
		/// <returns>Inner type</returns>
		public Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtNodeItem BuildInnerType()
		{
			var tagsItem = Tags.Select(t => t.BuildInnerType()).ToList();
			// Each child builds its own subtree first, so recursion goes as deep as the node tree.
			var childrenItem = Children.Select(child => child.BuildInnerType()).ToList();

			return new Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtNodeItem(Id, Name, TagsCount, tagsItem, childrenItem);
		}
	}
}
