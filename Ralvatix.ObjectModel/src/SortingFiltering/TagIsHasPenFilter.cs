/*
 * Checkbox filter that keeps tags with a pen or tags without one, depending on TagIsHasPen. While
 * it is disabled, or when it gets a null tag, it passes everything.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	[Serializable]
	public class TagIsHasPenFilter : ActionBase, ICheckedWithActionState
	{
		public override Control CreateControl()
		{
			return new ActionEnabledCheckedControl(this, Strings.FilterByTagHasPen, Strings.HasPen, Strings.HasNoPen);
		}

		public bool Match(TagDescriptor tagDescriptor)
		{
			if (!Enable)
				return true;
			bool result = true;
			if (tagDescriptor == null)
				return true;
			// A tag with no attribute descriptors counts as having no pen, so it passes only when
			// pens are not required, and the helper is not called.
			if (tagDescriptor.AttributeDescriptors.Count == 0)
				return !TagIsHasPen;
			bool hasPen = TagSortFilterHelper.TagIsHasPen(tagDescriptor);
			if (TagIsHasPen)
				result = hasPen;
			else
				result = !hasPen;

			return result;
		}

		/// <summary>
		/// Checked is the value ActionEnabledCheckedControl edits, and it maps directly to
		/// TagIsHasPen.
		/// </summary>
		public bool Checked
		{
			get
			{
				return TagIsHasPen;
			}
			set
			{
				TagIsHasPen = value;
			}
		}

		public bool TagIsHasPen { get; set; }
	}
}
