/*
 * Accepts or rejects a tree node by whether its tagged object is linked to a library part. The
 * wanted state is held in IsLibrarian and exposed to the checkbox control through
 * IChecked.Checked.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Фильтр по принадлежности объекта в библиотеку  
    /// (имеет ON/OFF)
    /// </summary>
    [Serializable]
    public class ObjectLibrarianFilter : ActionBase, IChecked
    {
        /// <summary>
        /// Создать контрол, позволяющий конфигурировать действие
        /// </summary>
        /// <returns>Контрол, позволяющий конфигурировать действие</returns>
        public override Control CreateControl()
        {
            // The control receives this instance, reachable through IChecked, together with two
            // captions.
            return new Design.CheckedControl(this, Resources.Strings.ScriptIsLibrarian, Resources.Strings.ScriptIsNotLibrarian);
        }

        #region IChecked Members

        /// <summary>
        /// Здесь отображается, согласно значению свойства IsLibrarian, состояние инструмента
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

        public bool Match(TaggedObjectHolderTreeNode objectDescriptor)
        {
            // A disabled filter lets everything through.
            if (!Enable)
            {
                return true;
            }
            // The node's stored object must be a TaggedObject; the cast throws for any other type.
            TaggedObject tag = (TaggedObject)((ITreeNode)objectDescriptor).StoredObject;
            // Linked means LibraryPartLocator is set. With IsLibrarian true only linked objects
            // pass, and with false only unlinked ones; e.g. an object with no locator passes only
            // when IsLibrarian is false.
            bool result = tag.LibraryPartLocator != null;
            if (IsLibrarian)
            {
                return result;
            }
            return !result;
        }


        #endregion IChecked Members

        #region Public Members

        public bool IsLibrarian
        {
            get;
            set;
        }
        #endregion Public Members

        #region ICloneable members
        /// <summary>
        /// Реализация метода <see cref="Ralvatix.Tools.SortFilterSelect.GeneralAction.Clone"/>
        /// </summary>
        /// <returns>Копия объекта</returns>
        public override object Clone()
        {
            // MemberwiseClone is enough because the state declared here, IsLibrarian, is a bool.
            ObjectLibrarianFilter clone = (ObjectLibrarianFilter)MemberwiseClone();
            return clone;
        }

        #endregion
    }
}
