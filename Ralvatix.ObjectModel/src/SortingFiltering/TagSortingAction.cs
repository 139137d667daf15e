/*
 * Defines the sort criteria for the tag grid, each comparing two items and returning a negative,
 * zero or positive result that places the first item before, level with or after the second.
 * TagSortingAction holds one criterion per grid column and finds it by property name;
 * LinkSortingAction chains three binding criteria, so a later one only settles ties left by the
 * one before it. Each criterion exposes its direction flag through Checked, which the control
 * built in CreateControl reads and writes. Clone copies the direction flags and replaces every
 * nested criterion with its own clone.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using System.Drawing;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Holds one sub-action per tag column, with PropertyName keys that match the TagSortDescriptor
    /// column keys.
    /// </summary>
    [Serializable]
    public class TagSortingAction : SortingAction
    {
        #region Constructors

        /// <summary>
        /// GetActionByPropertyName matches against the PropertyName values set here, so a name
        /// assigned in this constructor that differs from the grid's column key leaves that column
        /// without a sort action.
        /// </summary>
        public TagSortingAction()
            : base()
        {
			
            _nameSorting = new TagNameSortingAction { PropertyName = "Name" };
            _fullNameSorting = new TagFullNameSortingAction { PropertyName = "FullName" };
            _linkSortingAction = new LinkSortingAction { PropertyName = "TagBinder" };
            // The field named for pens is registered under the "Trend" key, so it serves the trend
            // column.
            _tagIsPenSortingAction = new TagIsTrendingSortingAction { PropertyName = "Trend" };
            _librarianSortingAction = new LibrarySortingAction() { PropertyName = "IsLibrary" };
        }
		#endregion Constructors

        #region Overrides and Overloads

        /// <summary>
        /// Returns null for a property name with no sub-action, so callers must handle a missing
        /// action.
        /// </summary>
        public override ActionBase GetActionByPropertyName(string name)
        {
            // The == test on strings is an ordinal, case-sensitive match, so "name" finds nothing
            // and gets null. The names are distinct, so the order of these checks doesn't change
            // which action is returned.
            if (_nameSorting.PropertyName == name)
            {
                return _nameSorting;
            }
            if (_fullNameSorting.PropertyName == name)
            {
                return _fullNameSorting;
            }
            if (_linkSortingAction.PropertyName == name)
            {
                return _linkSortingAction;
            }
            if (_tagIsPenSortingAction.PropertyName == name)
            {
                return _tagIsPenSortingAction;
            }
            if (_librarianSortingAction.PropertyName == name)
            {
                return _librarianSortingAction;
            }
            return null;
        }

        public override object Clone()
        {
            // Each sub-action is cloned so edits to the copy don't change the original.
            var result = (TagSortingAction)base.Clone();
            // Each cast relies on the nested Clone returning an object of the same type as the
            // field it is assigned to.
            result._nameSorting = (TagNameSortingAction)_nameSorting.Clone();
            result._fullNameSorting = (TagFullNameSortingAction)_fullNameSorting.Clone();
            result._linkSortingAction = (LinkSortingAction)_linkSortingAction.Clone();
            result._tagIsPenSortingAction = (TagIsTrendingSortingAction)_tagIsPenSortingAction.Clone();
            result._librarianSortingAction = (LibrarySortingAction)_librarianSortingAction.Clone();
            return result;
        }
        #endregion Overrides and Overloads

        #region Private Data

        /// <summary>
        /// These fields are not readonly because Clone assigns fresh copies to them on the new
        /// instance.
        /// </summary>
        private TagNameSortingAction _nameSorting;
        private TagFullNameSortingAction _fullNameSorting;
        private LinkSortingAction _linkSortingAction;
        private TagIsTrendingSortingAction _tagIsPenSortingAction;
        private LibrarySortingAction _librarianSortingAction;
        
        #endregion

    }


    [Serializable]
	public class TagFullNameSortingAction : TextSortingAction
	{

        #region Overrides and Overloads

        /// <summary>
        /// Null or non-tag items sort before real tags, then full names are compared by the base
        /// text rule, including its direction.
        /// </summary>
        public override int Compare(object x, object y)
        {
            // The 'as' casts turn any object that is not a TagDescriptor into null, so such
            // objects are ordered the same way as null.
            TagDescriptor xc = x as TagDescriptor;
            TagDescriptor yc = y as TagDescriptor;
            if (xc == null && yc == null)
            {
                return 0;
            }
            // This check runs before the base direction is applied, so null items stay at the
            // front even in descending order.
            if (xc == null)
            {
                return -1;
            }
            if (yc == null)
            {
                return 1;
            }

            // FullName values are passed as strings, so a null FullName is caught by the base rule
            // and sorts first.
            var result = base.Compare(xc.FullName, yc.FullName);
            return result;
        }


        public override string ActionName
        {
            get { return Strings.FullNameSortingAction; }
        }

        #endregion Overrides and Overloads
    }

    /// <summary>
    /// This class doesn't override ActionName, so it shows the base text action's caption.
    /// </summary>
    [Serializable]
    public class TagNameSortingAction : TextSortingAction
    {
        #region Overrides and Overloads
        /// <summary>
        /// Same null ordering as the full-name action, applied to the short Name.
        /// </summary>
        public override int Compare(object x, object y)
        {
            TagDescriptor xc = x as TagDescriptor;
            TagDescriptor yc = y as TagDescriptor;
            if(xc == null && yc == null)
            {
                return 0;
            }
            if(xc == null)
            {
                return -1;
            }
            if(yc == null)
            {
                return 1;
            }

            // Example: with Acsending set, names "Pump" and "pump" give a negative result under
            // ordinal comparison, so "Pump" sorts first.
            var result = base.Compare(xc.Name, yc.Name);
            return result;
        }
        #endregion Overrides and Overloads
    }

    /// <summary>
    /// Implements IChecked, so the control created below switches the sort direction through
    /// Checked.
    /// </summary>
    [Serializable]
    public class TextSortingAction : ActionBase, IChecked
    {
        #region Constructors

        public TextSortingAction()
        {
            // The field initializer already sets _acsending to true, so this assignment changes
            // nothing and the setter leaves IsDirty unset.
            Acsending = true;
        }
        #endregion Constructors

        #region Overrides and Overloads
        public override Control CreateControl()
        {
            // The control gets this action and the two captions for the ascending and descending
            // states.
            return new CheckedControl(this, Strings.TextSortingAcsending, Strings.TextSortingDecsending);
        }


        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("EditMask.ico");
            }
        }

        public override string ActionName
        {
            get
            {
                return Strings.NameSortingAction;
            }            
        }


        /// <summary>
        /// An ordinal comparison in both directions, with the arguments swapped for descending.
        /// Null strings always sort first, whatever the direction.
        /// </summary>
        public override int Compare(object x, object y)
        {
            string xc = x as string;
            string yc = y as string;
            if (xc == null && yc == null)
            {
                return 0;
            }

            if (xc == null)
            {
                return -1;
            }

            if (yc == null)
            {
                return 1;
            }

            // Descending swaps the arguments instead of negating the result. Example: "a" and "b"
            // give a negative result when ascending, while descending compares "b" with "a" and
            // gets a positive one, so "b" comes first. Ordinal order compares UTF-16 code units,
            // so "B" sorts before "a". Only the sign of the result matters.
            int result = Acsending ? string.CompareOrdinal(xc, yc) : string.Compare(yc, xc, StringComparison.Ordinal);
            return result;
        }

        #endregion Overrides and Overloads

        #region Public Data

        /// <summary>
        /// Если true, то сортируем по возрастанию
        /// </summary>
        public bool Acsending
        {
            get
            {
                return _acsending;
            }
            set
            {
                // IsDirty is only raised when the value actually changes, so setting the same
                // direction again doesn't mark the settings as modified.
                if (_acsending != value)
                {
                    _acsending = value;
                    IsDirty = true;
                }
            }
        }

        #endregion Public Data

        #region Private Data

        private bool _acsending = true;

        #endregion Private Data


        /// <summary>
        /// Writes go through Acsending, so toggling the control marks the action dirty only when
        /// the direction actually changes.
        /// </summary>
        public bool Checked
        {
            get
            {
                return Acsending;
            }
            set
            {
                Acsending = value;
            }
        }

        public override object Clone()
        {
            var result = (TextSortingAction) base.Clone();
            // The field is written directly, so this copy of the direction raises no IsDirty on
            // the clone.
            result._acsending = _acsending;
            return result;
        }
    }


    /// <summary>
    /// Combines three binding criteria, shown as pages of one control and applied in a fixed order
    /// in Compare.
    /// </summary>
    [Serializable]
    public class LinkSortingAction : ActionBase
    {
        #region Overrides and Overloads
        public override string ActionName
        {
            get { return Strings.TagSortingActionByBinding; }
        }

        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("TagBinded.ico");
            }
        }

        public override Control CreateControl()
        {
            // The pages are added in the same order Compare applies the criteria: bound first,
            // then path, then validity.
            var result = new PagerControl();
            result.AddControl(_linkSignedSorter.CreateControl());
            result.AddControl(_linkTextSorter.CreateControl());
            result.AddControl(_linkValidSorting.CreateControl());
            return result;
        }


        /// <summary>
        /// The three criteria are applied in a fixed order: bound before path, and path before
        /// validity. A later criterion only breaks ties left by the earlier ones.
        /// </summary>
        public override int Compare(object x, object y)
        {
            // The early exit looks at each criterion's Active flag, while each criterion's own
            // Compare checks Enable, so an enabled criterion that is not Active is still consulted
            // when another one is Active.
            if (!_linkSignedSorter.Active && !_linkTextSorter.Active && !_linkValidSorting.Active)
            {
                // With every criterion inactive, all items compare as equal.
                return 0;
            }

            // Example: with SortForIsSigned set, a bound tag against an unbound tag gives -1 here,
            // so the bound tag leads and neither the path nor the validity criterion is consulted.
            var result = _linkSignedSorter.Compare(x, y);
            if (result != 0)
            {
                return result;
            }

            result = _linkTextSorter.Compare(x, y);
            if (result != 0)
            {
                return result;
            }

            result = _linkValidSorting.Compare(x, y);
            return result;
        }

        public override object Clone()
        {
            var result = (LinkSortingAction)base.Clone();
            // Without these copies the clone would hold the same nested criteria objects as the
            // original, so editing the clone's pages would also change the original.
            result._linkTextSorter = (LinkPathSortingAction)_linkTextSorter.Clone();
            result._linkSignedSorter = (LinkSignedSortingAction) _linkSignedSorter.Clone();
            result._linkValidSorting = (LinkIsValidSortingAction) _linkValidSorting.Clone();
            return result;
        }
        #endregion Overrides and Overloads

        #region Private Data

        /// <summary>
        /// Initializers create each criterion, and Clone replaces them on the copy, so these fields
        /// are not readonly.
        /// </summary>
        private LinkPathSortingAction _linkTextSorter = new LinkPathSortingAction();
        private LinkSignedSortingAction _linkSignedSorter = new LinkSignedSortingAction();
        private LinkIsValidSortingAction _linkValidSorting = new LinkIsValidSortingAction();
        #endregion Private Data


    }

    [Serializable]
    public class LinkPathSortingAction : ActionBase, ICheckedWithActionState
    {
        #region Overrides and Overloads

        public override Control CreateControl()
        {
            // The control receives the criterion name and the A-to-Z and Z-to-A captions for its
            // checked and unchecked states.
            var result = new ActionEnabledCheckedControl(this, Strings.LinkPathSortingName,
                Strings.SortingFromAToZ, Strings.SortingFromZToA);
            return result;
        }

        /// <summary>
        /// A disabled criterion returns 0 so it acts as a tie and the next criterion decides.
        /// </summary>
        public override int Compare(object x, object y)
        {
            if (!Enable)
            {
                return 0;
            }
            TagDescriptor dx = x as TagDescriptor;
            TagDescriptor dy = y as TagDescriptor;
            string sx = this.GetLink(dx);
            string sy = this.GetLink(dy);

            // Missing tags, binders and locators all map to an empty string, so they sort with
            // empty paths at the ascending start.
            int result = string.Compare(sx, sy, StringComparison.Ordinal);
            // Example: ascending, "Area1/Tag" against "Area2/Tag" gives a negative result;
            // descending negates it, so "Area2/Tag" comes first.
            if (Acsending)
            {
                return result;
            }
            else
            {
                return -result;
            }
        }

        /// <summary>
        /// Public, so other code can read the same sort key used here; it never returns null, even
        /// for a null tag.
        /// </summary>
        public string GetLink(TagDescriptor tagDescriptor)
        {
            if (tagDescriptor == null)
            {
                return String.Empty;
            }

            if (tagDescriptor.TagBinder == null)
            {
                return String.Empty;
            }
            if( tagDescriptor.TagBinder.Locator == null)
            {
                return String.Empty;
            }

            // The saved hint path is used here, while the grid cell shows GetHintPath, so the sort
            // key may differ from the displayed text.
            return tagDescriptor.TagBinder.Locator.SavedHintPath;
        }

        #endregion Overrides and Overloads

        #region Public Data
        /// <summary>
        /// An auto-property whose default is false, so unlike TextSortingAction a new path
        /// criterion sorts Z to A until Checked is set. Changing it raises no IsDirty.
        /// </summary>
        public bool Acsending { get; set; }

        /// <summary>
        /// Maps the control's checked state straight onto the path direction.
        /// </summary>
        public bool Checked
        {
            get
            {
                return Acsending;
            }
            set
            {
                Acsending = value;
            }
        }

        #endregion Public Data

        public override object Clone()
        {
            var result = (LinkPathSortingAction)base.Clone();
            // Only the direction is copied here; anything else is left to the base Clone.
            result.Acsending = Acsending;
            return result;
        }
    }

    [Serializable]
    public class LinkSignedSortingAction : ActionBase, ICheckedWithActionState
    {
        #region Overrides and Overloads
        public override Control CreateControl()
        {
            // The two captions label the bound-first and unbound-first states of the control.
            var result = new ActionEnabledCheckedControl(this, Strings.LinkSignedSortingName,
                Strings.TagIsBinded, Strings.TagIsNotBinded);
            return result;
        }
        
        public override int Compare(object x, object y)
        {
            if (!Enable)
            {
                return 0;
            }

            var tagX = x as TagDescriptor;
            var tagY = y as TagDescriptor;

            bool xValid = IsSignedTag(tagX);
            bool yValid = IsSignedTag(tagY);

            // With SortForIsSigned set, bound tags come first; when it is cleared the sign flips
            // and unbound tags lead.
            int result;
            // Example: x bound and y unbound gives -1. With SortForIsSigned at its default of
            // false the value is negated to 1, so unbound tags lead until the flag is set.
            if (xValid && yValid)
            {
                result = 0;
            }
            else if (!xValid && !yValid)
            {
                result = 0;
            }
            else if (xValid)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            if (SortForIsSigned)
            {
                return result;
            }
            return -result;
        }


        /// <summary>
        /// A tag counts as bound when it has both a binder and a locator; validity is not checked.
        /// </summary>
        public bool IsSignedTag(TagDescriptor tagDescriptor)
        {
            // Used only by Compare here. A null or non-tag item counts as unbound, so it groups
            // with tags that have no binder.
            if (tagDescriptor == null)
            {
                return false;
            }

            if (tagDescriptor.TagBinder == null)
            {
                return false;
            }

            if (tagDescriptor.TagBinder.Locator == null)
            {
                return false;
            }


            return true;
        }

        #endregion Overrides and Overloads

        #region Public Data
        /// <summary>
        /// Defaults to false, which orders unbound tags first.
        /// </summary>
        public bool SortForIsSigned { get; set; }
        #endregion Public Data
        public bool Checked { 
            get
            {
                return SortForIsSigned;
            }
            set
            {
                SortForIsSigned = value;
            }
        }

        public override object Clone()
        {
            var result = (LinkSignedSortingAction)base.Clone();
            // Copies the direction so a cloned criterion keeps the same bound-first or
            // unbound-first order.
            result.SortForIsSigned = SortForIsSigned;
            return result;
        }
    }


    [Serializable]
    public class LinkIsValidSortingAction : ActionBase, ICheckedWithActionState
    {
        #region Overrides and Overloads
        public override Control CreateControl()
        {
            // The two captions label the valid-first and invalid-first states.
            var result = new ActionEnabledCheckedControl(this, Strings.LinkIsValidSortingName,
                Strings.BindIsValid, Strings.BinIsNotValid);
            return result;
        }
        
        public override int Compare(object x, object y)
        {
            if (!Enable)
            {
                return 0;
            }

            var tagX = x as TagDescriptor;
            var tagY = y as TagDescriptor;

            // Both flags depend on SortForIsValid for tags without a binder, so the same tag can
            // land in a different group when the direction changes.
            bool xValid = IsValidLink(tagX);
            bool yValid = IsValidLink(tagY);

            // Items with the same validity tie, so unbound and bound tags of equal validity keep
            // whatever order the sort gives ties.
            if (xValid == yValid)
            {
                return 0;
            }

            // With SortForIsValid set, valid links sort first, because the result is negated; when
            // it is cleared, invalid links lead.
            var result = xValid ? 1 : -1;
            if (!SortForIsValid)
            {
                return result;
            }
            // Example: with SortForIsValid set, x valid and y invalid gives result 1, negated to
            // -1, so x comes first.
            return -result;
        }

        /// <summary>
        /// Null and non-tag items are always invalid, whatever the direction.
        /// </summary>
        public bool IsValidLink(TagDescriptor tagDescriptor)
        {
            if (tagDescriptor == null)
            {
                return false;
            }

            // Without a binder the result follows the setting, so unbound tags are grouped with
            // the end that the current direction puts last. A binder without a locator counts as
            // valid.
            if (tagDescriptor.TagBinder == null)
            {
                return !SortForIsValid;
            }
            
            if( tagDescriptor.TagBinder.Locator == null)
            {
                return true;
            }

            // CheckValid runs for both items on every comparison, so a sort calls it many times
            // for the same tag.
            return tagDescriptor.TagBinder.Locator.CheckValid(tagDescriptor);

        }
        #endregion Overrides and Overloads

        #region Public Data
        /// <summary>
        /// Defaults to false, so invalid links lead until the control sets it.
        /// </summary>
        public bool SortForIsValid { get; set; }
        #endregion Public Data

        public bool Checked
        {
            get
            {
                return SortForIsValid;
            }
            set
            {
                SortForIsValid = value;
            }
        }

        public override object Clone()
        {
            var result = (LinkIsValidSortingAction)base.Clone();
            result.SortForIsValid = SortForIsValid;
            return result;
        }
    }

    /// <summary>
    /// Класс выполняет сортировку по признаку тренда
    /// </summary>
    [Serializable]
    public class TagIsTrendingSortingAction : ActionBase, ICheckedWithActionState
    {
        #region Overrides and Overloads

        public override string ActionName
        {
            get { return Strings.TagSortingActionByTrending; }
        }

        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("AGraph.ico");
            }
        }

        public override Control CreateControl()
        {
            // Unlike the binding criteria, this uses a plain CheckedControl that gets the pen and
            // no-pen captions.
            var result = new CheckedControl(this, Strings.IsPen, Strings.IsNotPen);
            return result;
        }

        public override int Compare(object x, object y)
        {
            if (!Enable)
            {
                return 0;
            }
            var tx = x as TagDescriptor;
            var ty = y as TagDescriptor;


            // Each call can reach the history service through TagSortFilterHelper, once for each
            // item in every comparison.
            bool xIsPen = IsHasPen(tx);
            bool yIsPen = IsHasPen(ty);
            // When both tags have the same pen status, they compare as equal.
            if ((xIsPen == false && yIsPen == false) || (xIsPen && yIsPen))
            {
                return 0;
            }

            int result;
            // Example: with IsExistPen set, a tag with a pen against one without gives -1, so tags
            // with pens lead. When the flag is cleared, they go last.
            if (xIsPen)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            if (IsExistPen)
            {
                return result;
            }

            return -result;
        }

        /// <summary>
        /// Возвращает true если тег является печатным
        /// </summary>
        public bool IsHasPen(TagDescriptor tagDescriptor)
        {
            if( tagDescriptor == null)
            {
                return false;
            }
            
            // A tag with no attribute descriptors is reported as having no pen before the helper
            // runs, so the helper's owner cast is skipped for such tags.
            if( tagDescriptor.AttributeDescriptors.Count == 0)
            {
                return false;
            }
            
            var result = TagSortFilterHelper.TagIsHasPen(tagDescriptor);
            return result;
        }
        #endregion Overrides and Overloads

        #region Public Data
        /// <summary>
        /// Если установлен, то тренд задан для тега
        /// </summary>
        public bool IsExistPen { get; set; }

        /// <summary>
        /// Maps the control's checked state onto IsExistPen, whose default of false puts tags
        /// without pens first.
        /// </summary>
        public bool Checked
        {
            get
            {
                return IsExistPen;
            }
            set
            {
                IsExistPen = value;
            }
        }

        #endregion Public Data

        public override object Clone()
        {
            var result = (TagIsTrendingSortingAction)base.Clone();
            // Copies the direction so a cloned trend criterion sorts the same way as the original.
            result.IsExistPen = IsExistPen;
            return result;
        }
    }

    /// <summary>
    /// Класс выполняет сортировку по признаку библиотечности
    /// </summary>
    [Serializable]
    public class LibrarySortingAction : ActionBase, ICheckedWithActionState
    {
        #region Overrides and Overloads

        public override string ActionName
        {
            get { return Strings.TagSortingActionByLibrarianSign; }
        }

        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("LibraryProjectItem.ico");
            }
        }
        
        public override Control CreateControl()
        {
            // The control gets the library and non-library captions for its two states.
            var result = new CheckedControl(this, Strings.Librarian, Strings.NotLibrarian);
            return result;
        }

        public override int Compare(object x, object y)
        {
            if (!Enable)
            {
                return 0;
            }
            var tx = x as TagDescriptor;
            var ty = y as TagDescriptor;


            // Null and non-tag items count as non-library and group with ordinary tags.
            bool xIsLib = IsTagLibrarian(tx);
            bool yIsLib = IsTagLibrarian(ty);
            // The same tie rule as the trend sort: equal library status yields 0.
            if ((xIsLib == false && yIsLib == false) || (xIsLib && yIsLib))
            {
                return 0;
            }

            // Library tags get -1, so they come first while IsLibrarian is set; the sign flips
            // when it is cleared.
            int result = (xIsLib) ? -1 : 1;

            if (IsLibrarian)
            {
                return result;
            }

            return -result;
        }

        /// <summary>
        /// Возвращает true если тег является библиотечным
        /// </summary>
        public bool IsTagLibrarian(TagDescriptor tagDescriptor)
        {
            if (tagDescriptor == null)
            {
                return false;
            }

            // Reads the tag's own flag, so this criterion needs no history service or owner node.
            return tagDescriptor.IsLibrary;
        }
        #endregion Overrides and Overloads

        #region Public Data
        /// <summary>
        /// Если установлен, то тег является библиотечным
        /// </summary>
        public bool IsLibrarian { get; set; }

        /// <summary>
        /// Maps the control's checked state onto IsLibrarian, whose default of false puts
        /// non-library tags first.
        /// </summary>
        public bool Checked
        {
            get
            {
                return IsLibrarian;
            }
            set
            {
                IsLibrarian = value;
            }
        }

        #endregion Public Data

        public override object Clone()
        {
            var result = (LibrarySortingAction)base.Clone();
            // Copies the direction so the clone keeps the same library-first or library-last
            // order.
            result.IsLibrarian = IsLibrarian;
            return result;
        }
    }
}
