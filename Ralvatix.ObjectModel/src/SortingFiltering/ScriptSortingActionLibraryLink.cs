/*
 * Sorts scripts by their library link using three keys in turn: the saved hint path text, then the
 * library flag, then link validity. Each key decides only when the earlier ones tie. Their
 * controls appear as pages of one pager control, in the same order. ScriptLibrarySortingActionEx
 * and ScriptLibraryLinkTextSortingAction supply the first two keys with their check controls.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.ScriptManaging;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using System.Drawing;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptLibraryLinkSortingAction : ActionBase
    {
        public override string ActionName
        {
            get
            {
                return Strings.ScriptSortingActionByLibrarianPath;
            }
        }

        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("LibraryPart.ico");
            }
        }

        public override Control CreateControl()
        {
            PagerControl pagerControl = new PagerControl();
            pagerControl.AddControl(_libraryLinkSortingAction.CreateControl());
            pagerControl.AddControl(_librarianSortingAction.CreateControl());
            pagerControl.AddControl(_libraryLinkValiditySortingAction.CreateControl());

            return pagerControl;
        }

        /// <summary>
        /// These three sub-actions hold their own settings and are replaced in Clone, so a copy
        /// sorts independently.
        /// </summary>
        ScriptLibrarySortingActionEx _librarianSortingAction = new ScriptLibrarySortingActionEx();
        ScriptLibraryLinkTextSortingAction _libraryLinkSortingAction = new ScriptLibraryLinkTextSortingAction();
        ScriptLinkIsValidSortingAction _libraryLinkValiditySortingAction = new ScriptLinkIsValidSortingAction();

        /// <summary>
        /// Example: two scripts with the same hint path that are both non-library fall through to
        /// the validity key, whose result is returned as is, including 0.
        /// </summary>
        public override int Compare(object x, object y)
        {
            int result = _libraryLinkSortingAction.Compare(x, y);
            if (result != 0)
            {
                return result;
            }
            result = _librarianSortingAction.Compare(x, y);
            if (result != 0)
            {
                return result;
            }
            result =_libraryLinkValiditySortingAction.Compare(x, y);
            return result;
        }

        public override object Clone()
        {
            ScriptLibraryLinkSortingAction libraryLinkSortingAction = (ScriptLibraryLinkSortingAction)base.Clone();
            libraryLinkSortingAction._librarianSortingAction = (ScriptLibrarySortingActionEx)_librarianSortingAction.Clone();
            libraryLinkSortingAction._libraryLinkSortingAction = (ScriptLibraryLinkTextSortingAction)_libraryLinkSortingAction.Clone();
            libraryLinkSortingAction._libraryLinkValiditySortingAction = (ScriptLinkIsValidSortingAction)_libraryLinkValiditySortingAction.Clone();
            return libraryLinkSortingAction;
        }
    }
   
    [Serializable]
    public class ScriptLibrarySortingActionEx : ScriptLibrarySortingAction
    {
        /// <summary>
        /// Compares exactly like ScriptLibrarySortingAction; only the control differs, adding a
        /// heading caption.
        /// </summary>
        public override Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.ScriptIsLibrarianSorting, Strings.Librarian, Strings.NotLibrarian);
        }
    }

    [Serializable]
    public class ScriptLibraryLinkTextSortingAction : TextSortingAction, ICheckedWithActionState
    {
        public override Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.LinkPathSortingName, Strings.SortingFromAToZ, Strings.SortingFromZToA);
        }

        /// <summary>
        /// Nulls and non-descriptors sort first, and two of them compare equal.
        /// </summary>
        public override int Compare(object x, object y)
        {
            ScriptDescriptor descriptor1 = x as ScriptDescriptor;
            ScriptDescriptor descriptor2 = y as ScriptDescriptor;

            if ((descriptor1 == null) && (descriptor2 == null))
                return 0;
            if (descriptor1 == null)
                return -1;
            if (descriptor2 == null)
                return 1;

            // Descriptors without a type locator sort before those with one; for example, an
            // unlinked script comes before a script linked to any path.
            if ((descriptor1.ScriptDescriptorTypeLocator == null) && (descriptor2.ScriptDescriptorTypeLocator == null))
                return 0;
            if (descriptor1.ScriptDescriptorTypeLocator == null)
                return -1;
            if (descriptor2.ScriptDescriptorTypeLocator == null)
                return 1;

            // The ICheckedWithActionState members are inherited from TextSortingAction, which also
            // does this string comparison.
            int result = base.Compare(descriptor1.ScriptDescriptorTypeLocator.SavedHintPath, descriptor2.ScriptDescriptorTypeLocator.SavedHintPath);

            return result;
        }
    }
}
