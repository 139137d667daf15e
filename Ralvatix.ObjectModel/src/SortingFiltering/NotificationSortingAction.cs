/*
 * Groups three sorters for Notification objects, by Name, FullName and library flag, and lets the
 * sort framework reach each one by the property key it was given. It serializes itself through
 * ISerializable, storing only the three child sorters under fixed keys. Clone copies each child,
 * so a clone's sorter settings change independently of the original's.
 */
using System;
using System.Runtime.Serialization;

using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Класс сортировки коллекции объектов типа Notification
    /// </summary>
    [Serializable]
    public class NotificationSortingAction : SortingAction, ISerializable
    {
        /// <summary>
        /// Конструктор. Создает экземпляр класса <see cref="NotificationSortingAction"/>
        /// </summary>
        public NotificationSortingAction()
        {
            // Each child's PropertyName is the key GetActionByPropertyName matches; these are the
            // same keys NotificationDescriptor registers.
            _nameSorting = new NotificationNameSortingAction();
            _nameSorting.PropertyName = "Name";

            _fullNameSorting = new NotificationFullNameSortingAction();
            _fullNameSorting.PropertyName = "FullName";

            _librarianSorting = new NotificationLibrarySortingAction();
            _librarianSorting.PropertyName = "IsLibrary";
        }

        #region Implementation

        private NotificationNameSortingAction _nameSorting;
        private NotificationFullNameSortingAction _fullNameSorting;
        private NotificationLibrarySortingAction _librarianSorting;

        #endregion Implementation

        #region SortingAction members

        // Метод, преобразующий имя проперти в соостветсвующий ActionBase
        public override ActionBase GetActionByPropertyName(string name)
        {
            // Keys are compared with ordinal string equality in field order; an unknown or null
            // name returns null.
            if (_nameSorting.PropertyName == name)
            {
                return _nameSorting;
            }
            if (_fullNameSorting.PropertyName == name)
            {
                return _fullNameSorting;
            }
            if (_librarianSorting.PropertyName == name)
            {
                return _librarianSorting;
            }
            return null;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Запись данных в конфигурационный файл
        /// </summary>
        /// <param name="info">Данные для сериализации</param>
        /// <param name="context">контекст потока данных</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only these three values are written, and their key strings must match those read in
            // the deserialization constructor below.
            info.AddValue("NotificationNameSortingAction", _nameSorting);
            info.AddValue("NotificationFullNameSortingAction", _fullNameSorting);
            info.AddValue("NotificationLibrarySortingAction", _librarianSorting);
        }

        /// <summary>
        /// Чтение данных из конфигурационного файла
        /// </summary>
        /// <param name="info">Данные для сериализации</param>
        /// <param name="context">контекст потока данных</param>
        public NotificationSortingAction(SerializationInfo info,
                                  StreamingContext context)
        {
            // The parameterless constructor does not run here, so the children are exactly what
            // was stored rather than freshly created sorters.
            _nameSorting = (NotificationNameSortingAction)info.GetValue("NotificationNameSortingAction", typeof(NotificationNameSortingAction));
            _fullNameSorting = (NotificationFullNameSortingAction)info.GetValue("NotificationFullNameSortingAction", typeof(NotificationFullNameSortingAction));
            _librarianSorting = (NotificationLibrarySortingAction)info.GetValue("NotificationLibrarySortingAction", typeof(NotificationLibrarySortingAction));
        }

        #endregion Serialization

        #region ICloneable members

        /// <summary>
        /// Клон самого себя
        /// </summary>
        /// <returns>Клон объекта</returns>
        public override object Clone()
        {
            NotificationSortingAction clone = (NotificationSortingAction )base.Clone();
            // Each child field is replaced by a clone of its own, so the clone and the original
            // hold separate sorter objects.
            clone._nameSorting = (NotificationNameSortingAction)_nameSorting.Clone();
            clone._fullNameSorting = (NotificationFullNameSortingAction)_fullNameSorting.Clone();
            clone._librarianSorting = (NotificationLibrarySortingAction)_librarianSorting.Clone();
            return clone;
        }
        #endregion
    }
}
