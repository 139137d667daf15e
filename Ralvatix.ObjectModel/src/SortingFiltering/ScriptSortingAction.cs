/*
 * Bundles the script sort keys: name, full name, library flag and library link. The constructor
 * creates each sub-action and tags it with the property name of its column.
 * GetActionByPropertyName returns the sub-action whose tag equals the requested name, or null for
 * any other name. Clone deep-copies all four, so changing the copy's sort settings leaves this
 * instance alone.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptSortingAction: SortingAction
    {
        public ScriptSortingAction()
        {
            _nameSorting = new ScriptNameSortingAction();
            _nameSorting.PropertyName = "Name";

            _fullNameSorting = new ScriptFullNameSortingAction();
            _fullNameSorting.PropertyName = "FullName";

            _librarianSortingAction = new ScriptLibrarySortingAction();
            _librarianSortingAction.PropertyName = "IsLibrary";

            _libraryLinkSortingAction = new ScriptLibraryLinkSortingAction();
            _libraryLinkSortingAction.PropertyName = "LibraryLink";
        }

        /// <summary>
        /// Clone replaces each of these fields, so a new sub-action field has to be cloned there
        /// too, or the copy would share it.
        /// </summary>
        ScriptNameSortingAction _nameSorting;
        ScriptFullNameSortingAction _fullNameSorting;
        ScriptLibrarySortingAction _librarianSortingAction;
        ScriptLibraryLinkSortingAction _libraryLinkSortingAction;
        
        /// <summary>
        /// Names are matched by exact, case-sensitive string equality, in field order.
        /// </summary>
        public override ActionBase GetActionByPropertyName(string name)
        {
            if (_nameSorting.PropertyName == name)
            {
                return _nameSorting;
            }
            if (_fullNameSorting.PropertyName == name)
            {
                return _fullNameSorting;
            }
            if (_librarianSortingAction.PropertyName == name)
            {
                return _librarianSortingAction;
            }
            if (_libraryLinkSortingAction.PropertyName == name)
            {
                return _libraryLinkSortingAction;
            }
            return default(ActionBase);
        }

        /// <summary>
        /// Создать копию сортировщика
        /// </summary>
        
        public override object Clone()
        {
            // The base clone produces the copy, and each sub-action is then cloned onto it.
            ScriptSortingAction sortingAction = (ScriptSortingAction)base.Clone();

            sortingAction._nameSorting = (ScriptNameSortingAction)_nameSorting.Clone();
            sortingAction._fullNameSorting = (ScriptFullNameSortingAction)_fullNameSorting.Clone();
            sortingAction._librarianSortingAction = (ScriptLibrarySortingAction)_librarianSortingAction.Clone();
            sortingAction._libraryLinkSortingAction = (ScriptLibraryLinkSortingAction)_libraryLinkSortingAction.Clone();
            return sortingAction;
        }
    }
}
