/*
 * A sort key that splits tagged-object nodes into those with a library locator and those without.
 * IsLibrarian, exposed as Checked, chooses which group comes last. When the action is disabled, it
 * returns 0 for every pair and so never changes the order set by other keys.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ObjectLibrarySortingAction : ActionBase, ICheckedWithActionState
    {
        #region Действия с скриптами-библиотекарями

        public override System.Windows.Forms.Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.ScriptIsLibrarianSorting,
               Strings.Librarian, Strings.NotLibrarian);
        }

        /// <summary>
        /// Сортировка регистра
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override int Compare(object x, object y)
        {
            // Disabled means every pair compares equal, which leaves the ordering to other keys.
            if (Enable == false) return 0;

            TaggedObjectHolderTreeNode objectDescriptorX = x as TaggedObjectHolderTreeNode;
            TaggedObjectHolderTreeNode objectDescriptorY = y as TaggedObjectHolderTreeNode;

            // A null argument, or one of another type, counts as having no library locator.
            bool isLibrarianX = IsObjectLibrarian(objectDescriptorX);
            bool isLibrarianY = IsObjectLibrarian(objectDescriptorY);

            int compareResult = 0;

            // The four tests cover every combination. Example: X has a locator and Y does not, so
            // the result is 1 and X sorts after Y; with IsLibrarian false this becomes -1.
            if (isLibrarianX && isLibrarianY) compareResult = 0;
            if ((!isLibrarianX) && (!isLibrarianY)) compareResult = 0;

            if (isLibrarianX && (!isLibrarianY)) compareResult = 1;
            if ((!isLibrarianX) && isLibrarianY) compareResult = -1;

            if (IsLibrarian == true) return compareResult;
            else return -compareResult;
        }

        /// <summary>
        /// Это проверяется по ссылке на библиотечную информационную модель
        /// </summary>
        /// <param name="objectDescriptor"></param>
        /// <returns></returns>
        public bool IsObjectLibrarian(TaggedObjectHolderTreeNode objectDescriptor)
        {
            if (objectDescriptor == null) return false;

            // The stored object must be a non-null TaggedObject. Only the presence of a locator is
            // tested, not whether it is valid.
            TaggedObject taggedObject = (TaggedObject)objectDescriptor.StoredObject;

            return taggedObject.LibraryPartLocator != null;
        }
        #endregion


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
            ObjectLibrarySortingAction objectDescriptorComparers = (ObjectLibrarySortingAction)base.Clone();
            objectDescriptorComparers.IsLibrarian = IsLibrarian;
            return objectDescriptorComparers;
        }
        #endregion

        /// <summary>
        /// Сортировать по типу Скрипт-библиотекарь
        /// </summary>
        public bool IsLibrarian { get; set; }


    }
}
