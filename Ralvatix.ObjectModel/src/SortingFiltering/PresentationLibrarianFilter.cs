/*
 * Flag filter that passes presentations by IsLibrary. When on, IsLibrarian (bound to the checkbox
 * through Checked) chooses whether library or non-library presentations pass. When off, every
 * presentation passes.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.ObjectModel.PresentationManaging;
using System.Drawing;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Фильтр для шаблонов. Проверка библиотечный ли шаблон данный
    /// </summary>
    [Serializable]
    public class PresentationLibrarianFilter : ActionBase, IChecked
    {
        #region IFilterStrategy Members

        public override System.Windows.Forms.Control CreateControl()
        {
            // The two captions label the checked and unchecked states of IsLibrarian.
            return new CheckedControl(this, Strings.ScriptIsLibrarian, Strings.ScriptIsNotLibrarian);
        }

        public override System.Drawing.Icon Icon
        {
            get { return Ralvatix.ObjectModel.Resources.LR.GetIcon("LibraryProjectItem.ico"); }
        }

        public override string ActionName
        {
            get { return Strings.PresentationLibrarianFilterActionName; }
        }
        #endregion

        #region IChecked Members
        public bool Checked
        {
            get { return IsLibrarian; }
            set { IsLibrarian = value; }
        }
        #endregion

        #region IPredicateStrategy Members

        /// <summary>
        /// Сопоставление на соответствие условию
        /// </summary>
        /// <param name="presentation"></param>
        /// <returns></returns>
        public bool Match(Presentation presentation)
        {
            // A disabled filter passes every presentation.
            if (Enable == false) return true;

            if (IsLibrarian == true)
            {
                // The presentation must be non-null; PresentationFilterAction calls this only with
                // a non-null Presentation.
                return presentation.IsLibrary;
            }
            else
            {
                return !presentation.IsLibrary;
            }
        }
        #endregion

        public bool IsLibrarian { get; set; }

        #region ICloneable Members

        public override object Clone()
        {
            // MemberwiseClone already copies IsLibrarian and Enable into the new instance.
            PresentationLibrarianFilter patternLibrarian = (PresentationLibrarianFilter)MemberwiseClone();
            patternLibrarian.IsLibrarian = IsLibrarian;

            return patternLibrarian;
        }
        #endregion
    }
}
