namespace Ralvatix.ObjectModel.Binding
{
    using System;
    using System.Reflection;
    using Ralvatix.ObjectModel.NotificationManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Представляет конкретное связанное значение
    /// для связывателя на свойство оповещения.
    /// </summary>
    public class NotificationPropertyBoundValue : NotificationBoundValue
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationPropertyBoundValue"/>.
        /// </summary>
        /// <param name="binder">Связыватель, к которому привязывается связанное значение.</param>
        /// <param name="name">Имя оповещения у объекта, указанного в параметре <paramref name="node"/>, с которым осуществляется связывание.</param>
        /// <param name="property">Имя свойства оповещения, к которому осуществляется привязка.</param>
        /// <param name="node">Объект, с оповещением которого осуществляется связывание.</param>
        public NotificationPropertyBoundValue(ObjectBinder binder, string name, string property, ITaggedObjectTreeNode node)
            : base(binder, name, node)
        {
            // The base constructor checks binder, name and node; this class adds only the property
            // check.
            Constraints.CheckNotNullOrEmpty(property, "property");
            this.Property = property;
        }

        #region Закрытые, открытые и защищённые методы

        /// <summary>
        /// Подписывается на события источника данных.
        /// </summary>
        protected override void AdviseToDataSource()
        {
            // The cast throws if the notification is missing or not a Notification, and a null
            // lookup throws on the event subscription.
            Notification notification = (Notification) Node.StoredObject.Notifications[BoundName];
            notification.PropertyChanged += this.Notification_PropertyChanged;
        }

        /// <summary>
        /// Отписывается от событий источника данных.
        /// </summary>
        protected override void UnadviseFromDataSource()
        {
            // Must find the same notification instance subscribed in AdviseToDataSource, or the
            // handler stays attached.
            Notification notification = (Notification)Node.StoredObject.Notifications[BoundName];
            notification.PropertyChanged -= this.Notification_PropertyChanged;
        }

        /// <summary>
        /// Вызывается при изменении у оповещения значения,
        /// связанного с привязкой.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы изменения значения связанного атрибута
        /// у тэга.</param>
        private void Notification_PropertyChanged(object sender, EventArgs e)
        {
            this.OnValueChanged(sender);
        }

        #endregion

        /// <summary>
        /// Устанавливает значение, связанное с оповещением.
        /// </summary>
        /// <param name="value"><see cref="AttributeValue"/>, вмещающее новое
        /// значение, которое должно быть установлено для атрибута.</param>
        public override void SetValue(AttributeValue value)
        {
            ITaggedObject storedObject = this.Node.StoredObject;
            INotification notification = storedObject.Notifications[this.BoundName];

            // A missing notification makes the write a silent no-op.
            if (notification == null)
                return;
            
            PropertyInfo property = notification.GetType().GetProperty(this.Property);

            if (property != null)
            {
                // The value is converted to the property's own type before assignment; a read-only
                // property makes SetValue throw.
                property.SetValue(notification, value.GetValue(property.PropertyType), null);
            }
        }

        /// <summary>
        /// Получает значение, связанное с оповещением.
        /// </summary>
        /// <returns>Тип возвращаемого значения зависит от реализации указанного в параметре
        /// <paramref name="node"/> объекта, с оповещением которого осуществлялось связывание.</returns>
        public override AttributeValue GetValue()
        {
            ITaggedObject storedObject = this.Node.StoredObject;
            INotification notification = storedObject.Notifications[this.BoundName];
            if (notification == null)
            {
                return new AttributeValue();
            }

            // A property that does not exist on the runtime type gives an empty value instead of
            // an exception.
            PropertyInfo property = notification.GetType().GetProperty(this.Property);

            if (property == null)
            {
                return new AttributeValue();
            }

            return new AttributeValue(property.GetValue(notification, null));
        }

        /// <summary>
        /// Получает свойство, связанное с оповещением.
        /// </summary>
        public string Property { get; private set; }
    }
}
