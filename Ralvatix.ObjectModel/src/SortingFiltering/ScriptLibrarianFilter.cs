/*
 * Filters scripts by their library flag. Checked and IsLibrarian are one setting, bound to a
 * two-state check control.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ScriptManaging;
using System.Drawing;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ScriptLibrarianFilter : ActionBase, IChecked
    {
        public override Control CreateControl()
        {
            return new CheckedControl(this, Strings.ScriptIsLibrarian, Strings.ScriptIsNotLibrarian);
        }

        public override string ActionName
        {
            get { return Strings.ScriptLibrarianFilterActionName; }
        }

        public override Icon Icon
        {
            get { return LR.GetIcon("LibraryProjectItem.ico"); }
        }

        public bool Checked
        {
            get { return IsLibrarian; }
            set { IsLibrarian = value; }
        }

        /// <summary>
        /// While disabled, every script passes. When enabled, IsLibrarian true keeps only library
        /// scripts and false keeps only non-library scripts. IsLibrary is read directly, so the
        /// descriptor must not be null here.
        /// </summary>
        public bool Match(ScriptDescriptor scriptDescriptor)
        {
            if (!Enable)
            {
                return true;
            }

            if (IsLibrarian)
            {
                return scriptDescriptor.IsLibrary;
            }
            else
            {
                return !scriptDescriptor.IsLibrary;
            }
        }

        public bool IsLibrarian
        {
            get;
            set;
        }

        /// <summary>
        /// The copy carries IsLibrarian over, so it filters the same way until it is changed.
        /// </summary>
        public override object Clone()
        {
            ScriptLibrarianFilter filter=(ScriptLibrarianFilter)base.MemberwiseClone();
            filter.IsLibrarian = IsLibrarian;
            return filter;
        }
    }
}
