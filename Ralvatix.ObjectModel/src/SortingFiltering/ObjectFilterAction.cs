/*
 * Filters tree nodes that hold tagged objects by combining three child filters: text filters on
 * Name and FullName and a filter on the object's library link. The filter counts as enabled while
 * any child is active, and a node passes only if every child accepts it. The sort/filter framework
 * reaches a child through its property key, and Clone copies the children so a clone and the
 * original are configured separately.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Действие фильтрумом данных для типа <see cref="TaggedObjectHolderTreeNode"/>
    /// </summary>
    [Serializable]
    public class ObjectFilterAction : FilterAction
    {
        #region Properties

        // Конфигурация активности фильтра
        public override bool Enabled
        {
            // Enabled is derived from the children and assigning it has no effect; the filter is
            // switched on or off through the child filters.
            get
            {
                return _nameFilter.Active
                    || _fullNameFilter.Active
                    || _objectLibrarianLinkfilter.Active;
            }
            set
            {}
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        public ObjectFilterAction()
        {
            // The property keys Name, FullName and LibraryLink are what GetActionByPropertyName
            // matches.
            _nameFilter = new ObjectNameFilterStrategy();
            _nameFilter.PropertyName = "Name";

            _fullNameFilter = new ObjectFullNameFilterStrategy();
            _fullNameFilter.PropertyName = "FullName";

            _objectLibrarianLinkfilter = new ObjectLibrarianLinkFilter();
            _objectLibrarianLinkfilter.PropertyName = "LibraryLink";
        }

        #endregion Constructors

        #region Methods

        // Метод сравнения объектов
        public override bool Match(object obj)
        {
            // Objects that are not TaggedObjectHolderTreeNode are never filtered out.
            TaggedObjectHolderTreeNode objectDescriptor = obj as TaggedObjectHolderTreeNode;

            if (objectDescriptor == null)
            {
                return true;
            }
            bool result = true;
            // Checks run in order and stop at the first rejection; e.g. a node failing the name
            // filter never reaches the library link filter.
            result = result && _nameFilter.Match(objectDescriptor.Name);
            result = result && _fullNameFilter.Match(objectDescriptor.FullName);
            result = result && _objectLibrarianLinkfilter.Match(objectDescriptor);
            return result;
        }

        #endregion Methods

        #region FilterAction Members

        public void Configure(IServiceProvider serviceProvider)
        {}

        // Метод, преобразующий имя проперти в соостветсвующий ActionBase
        public override ActionBase GetActionByPropertyName(string name)
        {
            // Keys are compared with ordinal string equality in field order; an unknown name
            // returns null.
            if (_nameFilter.PropertyName == name)
            {
                return _nameFilter;
            }
            if (_fullNameFilter.PropertyName == name)
            {
                return _fullNameFilter;
            }
            if (_objectLibrarianLinkfilter.PropertyName == name)
            {
                return _objectLibrarianLinkfilter;
            }
            return null;
        }

        public override object Clone()
        {
            // Child filters are cloned individually so the copy does not share filter objects with
            // the original.
            ObjectFilterAction clone = (ObjectFilterAction )base.Clone();
            // да все вспомогательные фильтры тоже клонируем, иначе имеем ссылки на
            // одни и те же поля, значит у проца меняются одни и те же свойства.
            clone._nameFilter = (ObjectNameFilterStrategy) _nameFilter.Clone();
            clone._fullNameFilter =(ObjectFullNameFilterStrategy) _fullNameFilter.Clone();
            clone._objectLibrarianLinkfilter = (ObjectLibrarianLinkFilter) _objectLibrarianLinkfilter.Clone();
            return clone;
        }

        #endregion FilterAction Members

        #region Implementation

        private ObjectNameFilterStrategy _nameFilter;
        private ObjectFullNameFilterStrategy _fullNameFilter;
        private ObjectLibrarianLinkFilter _objectLibrarianLinkfilter;

        #endregion Implementation
    }
}
