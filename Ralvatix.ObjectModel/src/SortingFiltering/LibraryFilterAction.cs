/*
 * Keeps or drops a tag depending on whether it is a library tag. When enabled, Match lets library
 * tags through if IsLibrarian is set, and non-library tags otherwise; when disabled, it passes
 * everything. Checked is the two-state value that CheckedControl edits, and it maps straight onto
 * IsLibrarian.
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
    public class LibraryFilterAction : ActionBase, ICheckedWithActionState
    {
        public override Control CreateControl()
        {
            return new CheckedControl(this, Strings.Librarian, Strings.NotLibrarian);
        }

        public override string ActionName
        {
            get
            {
                return Strings.TagLibraryFilterActionName;
            }
        }

        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("LibraryProjectItem.ico");
            }
        }

        public bool Match(TagDescriptor tagDescriptor)
        {
            if (!Enable)
                return true;

            var isLibrarian = tagDescriptor.IsLibrary;

            // Example: IsLibrarian true with tag.IsLibrary false gives false, and IsLibrarian
            // false with tag.IsLibrary false gives true.
            if (IsLibrarian)
                return isLibrarian;

            return !isLibrarian;
        }

        public bool Checked
        {
            get
            {
                return (IsLibrarian);
            }
            set
            {
                // Assigning the value it already holds leaves IsDirty untouched, so only a real
                // toggle marks the action as changed.
                if (IsLibrarian != value)
                {
                    IsDirty = true;
                }
                IsLibrarian = value;
            }
        }

        public bool IsLibrarian { get; set; }

        public override object Clone()
        {
            var clone = (LibraryFilterAction)MemberwiseClone();
            clone.IsLibrarian = IsLibrarian;
            return clone;
        }
    }
}
