/*
 * A sort key that groups presentations by IsLibrary. With the default IsLibrarian of true, library
 * presentations sort after non-library ones, and false reverses this. When disabled, it returns 0
 * for every pair.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.PresentationManaging;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class PresentationLibrarySortingAction : ActionBase, IChecked
    {
        public PresentationLibrarySortingAction()
        {
            // The direction starts as true, so library presentations go last until it is changed.
            IsLibrarian = true;
        }
        #region Действия со скриптами-библиотекарями

        public override System.Windows.Forms.Control CreateControl()
        {
            return new Design.CheckedControl(this, Strings.Librarian, Strings.NotLibrarian);
        }
        #endregion

        public override string ActionName
        {
            get { return Strings.PresentationLibrarianSortingAction; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Ralvatix.ObjectModel.Resources.LR.GetIcon("LibraryProjectItem.ico"); }
        }

        public override int Compare(object x, object y)
        {
            if (Enable == false) return 0;

            Presentation descriptorX = x as Presentation;
            Presentation descriptorY = y as Presentation;

            // A null argument, or one of another type, counts as not being a library presentation.
            bool isLibrarianX = IsScriptLibrarian(descriptorX);
            bool isLibrarianY = IsScriptLibrarian(descriptorY);

            int compareResult = 0;

            if (isLibrarianX && isLibrarianY) compareResult = 0;
            if ((!isLibrarianX) && (!isLibrarianY)) compareResult = 0;

            if (isLibrarianX && (!isLibrarianY)) compareResult = 1;
            // Example: X is a library presentation and Y is not, so the result is 1 and X sorts
            // after Y; with IsLibrarian false the result becomes -1.
            if ((!isLibrarianX) && isLibrarianY) compareResult = -1;

            if (compareResult == 0)
                return 0;

            if (IsLibrarian == true)
                return compareResult;
            else return -compareResult;
        }


        public bool IsScriptLibrarian(Presentation presentation)
        {
            if (presentation == null) return false;

            return presentation.IsLibrary;
        }


        #region IChecked Members
        public bool Checked
        {
            get { return IsLibrarian; }
            set { IsLibrarian = value; }
        }
        #endregion
        #region ICloneable Members
        public override object Clone()
        {
            // After base.Clone, IsLibrarian is copied onto the clone.
            PresentationLibrarySortingAction librarianActionPattern = (PresentationLibrarySortingAction)base.Clone();
            librarianActionPattern.IsLibrarian = IsLibrarian;
            return librarianActionPattern;
        }
        #endregion

        public bool IsLibrarian { get; set; }
    }
}
