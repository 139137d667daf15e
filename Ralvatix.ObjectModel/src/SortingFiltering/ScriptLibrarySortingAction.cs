/*
 * Sorts scripts into two groups by their library flag, and IsLibrarian, shown as Checked in a
 * check control, picks which group comes first. Items in the same group compare equal, so their
 * order is left to the sort or to any later key.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.ScriptManaging;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using System.Drawing;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptLibrarySortingAction : ActionBase, ICheckedWithActionState
    {
        public override string ActionName
        {
            get
            {
                return Strings.ScriptSortingActionByLibrarianSign;
            }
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
            return new CheckedControl(this, Strings.Librarian, Strings.NotLibrarian);
        }

        /// <summary>
        /// Сортировщик скриптов по признаку "библиотечный"
        /// </summary>
        public override int Compare(object x, object y)
        {
            // A disabled sort treats every pair as equal.
            if (!Enable)
            {
                return 0;
            }

            ScriptDescriptor descriptor1 = x as ScriptDescriptor;
            ScriptDescriptor descriptor2 = y as ScriptDescriptor;

            // Nulls and non-descriptors count as non-library.
            bool isLibraryScript1 = IsScriptLibrarian(descriptor1);
            bool isLibraryScript2 = IsScriptLibrarian(descriptor2);

            int result;
            if ((isLibraryScript1 && isLibraryScript2) || (!isLibraryScript1 && !isLibraryScript2))
            {
                result = 0;
            }
            else
            {
                // Example: library x against non-library y gives -1, so library scripts come
                // first. With IsLibrarian false the sign flips and non-library scripts come first.
                result = isLibraryScript1 ? -1 : 1;
            }
            if (!IsLibrarian)
            {
                return -result;
            }
            return result;
        }

        /// <summary>
        /// Used by Compare for both arguments; a null descriptor is reported as non-library.
        /// </summary>
        public bool IsScriptLibrarian(ScriptDescriptor scriptDescriptor)
        {
            if (scriptDescriptor == null)
            {
                return false;
            }

            return scriptDescriptor.IsLibrary;
        }

        #region ICheckedWithActionState Members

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

        #endregion

        /// <summary>
        /// Создать копию сортировщика по признаку "библиотечный"
        /// </summary>
        public override object Clone()
        {
            // IsLibrarian is copied explicitly, so the copy keeps the same direction whatever the
            // base clone copies.
            ScriptLibrarySortingAction librarySortingAction = (ScriptLibrarySortingAction)base.Clone();
            librarySortingAction.IsLibrarian = IsLibrarian;
            return librarySortingAction;
        }

        public bool IsLibrarian
        {
            get;
            set;
        }
    }
}
