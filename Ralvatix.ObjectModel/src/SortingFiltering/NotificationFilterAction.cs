using System;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Действие фильтрумом данных для типа <see cref="Notification"/>
    /// </summary>
    [Serializable]
    public class NotificationFilterAction : FilterAction
    {
        /// <summary>
        /// Конструктор - создает экземпляр класса <see cref="NotificationFilterAction"/>
        /// </summary>
        public NotificationFilterAction()
        {
            _nameFilter = new NotificationNameFilterStrategy();
            _nameFilter.PropertyName = "Name";

            _fullNameFilter = new NotificationFullNameFilterStrategy();
            _fullNameFilter.PropertyName = "FullName";

            _notificationLibrarianFilter = new NotificationLibrarianFilter();
            _notificationLibrarianFilter.PropertyName = "IsLibrary";
        }

        #region Implementation
        private NotificationNameFilterStrategy _nameFilter;
        private NotificationFullNameFilterStrategy _fullNameFilter;
        private NotificationLibrarianFilter _notificationLibrarianFilter;
        #endregion Implementation

        #region Methods

        /// <summary>
        /// Метод, который конфигурирует <see cref="NotificationFilterAction"/>.Позволяет проечитать настройки из файла.
        /// </summary>
        /// <param name="serviceProvider">Для того чтобы брать сервисы</param>
        public void Configure(IServiceProvider serviceProvider)
        {
            Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
            _nameFilter.Configure(serviceProvider);
            _fullNameFilter.Configure(serviceProvider);
        }

        #endregion Methods

        #region FilterAction members

        // Метод, преобразующий имя проперти в соостветсвующий ActionBase
        public override ActionBase GetActionByPropertyName(string name)
        {
            if (_nameFilter.PropertyName == name)
            {
                return _nameFilter;
            }
            if (_fullNameFilter.PropertyName == name)
            {
                return _fullNameFilter;
            }
            if (_notificationLibrarianFilter.PropertyName == name)
            {
                return _notificationLibrarianFilter;
            }
            return null;
        }

        // Метод сравнения объектов
        public override bool Match(object obj)
        {
            Notification notification = obj as Notification;

            if (notification == null)
            {
                return true;
            }
            bool result = _nameFilter.Match(notification.Name);
            result = result && _fullNameFilter.Match(notification.FullName);
            result = result && _notificationLibrarianFilter.Match(notification);
            return result;
        }

        /// <summary>
        /// Клонирует NotificationFilterAction. Реализация <see cref="FilterAction.Clone"/>
        /// </summary>
        /// <returns>Возвращает клон</returns>
        public override object Clone()
        {
            NotificationFilterAction clone = (NotificationFilterAction )MemberwiseClone();
            // да все вспомогательные фильтры тоже клонируем, иначе имеем ссылки на
            // одни и те же поля, значит у проца меняются одни и те же свойства.
            clone._nameFilter = (NotificationNameFilterStrategy)_nameFilter.Clone();
            clone._fullNameFilter = (NotificationFullNameFilterStrategy)_fullNameFilter.Clone();
            clone._notificationLibrarianFilter = (NotificationLibrarianFilter)_notificationLibrarianFilter.Clone();
            return clone;
        }

        /// <summary>
        /// Конфигурация активности фильтра. Шаблон "Состояние".
        /// Определяем в классах-наследниках FilterAction
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return _nameFilter.Active
                    || _fullNameFilter.Active
                    || _notificationLibrarianFilter.Active;
            }
            set
            {}
        }
        #endregion

    }
}
