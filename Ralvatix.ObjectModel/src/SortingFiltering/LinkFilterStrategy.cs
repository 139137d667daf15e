/*
 * Filters tags by their link using three sub-filters: a text filter on the binder's saved hint
 * path, a linked or not-linked check, and a link validity check. LinkFilterStrategy.Match returns
 * true while it is disabled; otherwise it requires all three sub-filters in that order and stops
 * at the first false. Each sub-filter has its own Enable flag and passes everything while that
 * flag is off. CreateControl stacks the three sub-filter editors in one pager, and Clone gives the
 * copy its own clones of the sub-filters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	[Serializable]
	public class LinkFilterStrategy : ActionBase
	{
		private LinkTextFilterAction _linkTextStrategy;
		private LinkSignedStrategy _linkExistStrategy;
		private LinkIsValidStrategy _linkValidStrategy;

		public override string ActionName
		{
			get { return Strings.TagLinkFilterActionName; }
		}

		public override Icon Icon
		{
			get { return LR.GetIcon("TagBinded.ico"); }
		}

		public LinkFilterStrategy()
		{
			_linkTextStrategy = new LinkTextFilterAction();
			_linkExistStrategy = new LinkSignedStrategy();
			_linkValidStrategy = new LinkIsValidStrategy();
		}

		/// <summary>
		/// The given sub-filters are stored without copying and are not checked for null here.
		/// </summary>
		public LinkFilterStrategy(LinkTextFilterAction linkTextStrategy, LinkSignedStrategy linkExistStrategy, LinkIsValidStrategy linkValidStrategy)
		{
			_linkTextStrategy = linkTextStrategy;
			_linkExistStrategy = linkExistStrategy;
			_linkValidStrategy = linkValidStrategy;
		}

		public bool Match(TagDescriptor tagDescriptor)
		{
			if (!Enable)
				return true;

			var result = true;
			// A tag with no binder or locator is tested as an empty string.
			result = result && _linkTextStrategy.Match(GetLink(tagDescriptor));
			result = result && _linkExistStrategy.Match(tagDescriptor);
			result = result && _linkValidStrategy.Match(tagDescriptor);

			return result;
		}

		private string GetLink(TagDescriptor tagDescriptor)
		{
			// Both the binder and its locator may be null, so both are checked before
			// SavedHintPath is read.
			if (tagDescriptor.TagBinder == null || tagDescriptor.TagBinder.Locator == null)
				return string.Empty;
			return tagDescriptor.TagBinder.Locator.SavedHintPath;
		}

		public override Control CreateControl()
		{
			var pagerControl = new PagerControl();
			pagerControl.AddControl(_linkTextStrategy.CreateControl());
			pagerControl.AddControl(_linkExistStrategy.CreateControl());
			pagerControl.AddControl(_linkValidStrategy.CreateControl());
			return pagerControl;
		}

		public override object Clone()
		{
			var filterStrategy = (LinkFilterStrategy)MemberwiseClone();
			// Each sub-filter is cloned as well, so changes made to the copy's sub-filters leave
			// this instance unchanged.
			filterStrategy._linkTextStrategy = (LinkTextFilterAction)_linkTextStrategy.Clone();
			filterStrategy._linkExistStrategy = (LinkSignedStrategy)_linkExistStrategy.Clone();
			filterStrategy._linkValidStrategy = (LinkIsValidStrategy)_linkValidStrategy.Clone();
			return filterStrategy;
		}
	}

	[Serializable]
	public class LinkTextFilterAction : TextFilterAction
	{
		public override Control CreateControl()
		{
			return new MaskExpressionFilterControl(this);
		}
	}

	/// <summary>
	/// Дополнительные свойства, которые можно задать для фильтра
	/// </summary>
	[Serializable]
	public class LinkSignedStrategy : ActionBase, ICheckedWithActionState
	{
		/// <summary>
		/// The filter starts off, and once switched on it keeps only linked tags unless IsLinked is
		/// changed.
		/// </summary>
		public LinkSignedStrategy()
		{
			Enable = false;
			IsLinked = true;
		}

		public LinkSignedStrategy(bool enable, bool isLinked)
		{
			Enable = enable;
			IsLinked = isLinked;
		}

		public bool Match(TagDescriptor tagDescriptor)
		{
			if (!Enable)
				return true;
			// A tag counts as linked only when it has both a binder and a locator; IsLinked
			// decides whether linked or unlinked tags pass.
			bool isLinked = tagDescriptor.TagBinder != null && tagDescriptor.TagBinder.Locator != null;
			if (IsLinked)
				return isLinked;
			return !isLinked;
		}

		public override Control CreateControl()
		{
			return new ActionEnabledCheckedControl(this, Strings.TagLinkFilter, Strings.TagIsBinded, Strings.TagIsNotBinded);
		}

		public bool IsLinked { get; set; }

		/// <summary>
		/// Checked is the value ActionEnabledCheckedControl edits, and it is simply another name
		/// for IsLinked.
		/// </summary>
		public bool Checked
		{
			get
			{
				return IsLinked;
			}
			set
			{
				IsLinked = value;
			}
		}

		public override object Clone()
		{
			var filterStrategy = (LinkSignedStrategy)MemberwiseClone();
			filterStrategy.IsLinked = IsLinked;
			return filterStrategy;
		}
	}

	/// <summary>
	/// Дополнительные свойства, которые можно задать для фильтра
	/// </summary>
	[Serializable]
	public class LinkIsValidStrategy : ActionBase, ICheckedWithActionState
	{
		/// <summary>
		/// The filter starts off, and once switched on it keeps only tags whose link is valid
		/// unless LinkIsEnable is changed.
		/// </summary>
		public LinkIsValidStrategy()
		{
			Enable = false;
			LinkIsEnable = true;
		}

		public LinkIsValidStrategy(bool enable, bool linkIsEnable)
		{
			Enable = enable;
			LinkIsEnable = linkIsEnable;
		}

		public override Control CreateControl()
		{
			return new ActionEnabledCheckedControl(this, Strings.TagLinkValidityFilter, Strings.TagLinkValid, Strings.TagLinkIsNotValid);
		}

		public bool Match(TagDescriptor tagDescriptor)
		{
			if (!Enable)
				return true;

			bool isLinked = tagDescriptor.TagBinder != null && tagDescriptor.TagBinder.Locator != null;

			// An unlinked tag fails whenever this filter is on, whatever LinkIsEnable says,
			// because there is no locator to validate.
			if (!isLinked)
				return false;

			// The locator judges validity for this tag. The result is kept when LinkIsEnable is
			// true and inverted when it is false; for example, a valid link with LinkIsEnable
			// false gives false.
			isLinked = tagDescriptor.TagBinder.Locator.CheckValid(tagDescriptor);

			if (LinkIsEnable)
				return isLinked;

			return !isLinked;
		}

		public bool LinkIsEnable { get; set; }

		public bool Checked
		{
			get
			{
				return LinkIsEnable;
			}
			set
			{
				LinkIsEnable = value;
			}
		}


		public override object Clone()
		{
			var filterStrategy = (LinkIsValidStrategy)MemberwiseClone();
			filterStrategy.LinkIsEnable = LinkIsEnable;
			return filterStrategy;
		}
	}
}
