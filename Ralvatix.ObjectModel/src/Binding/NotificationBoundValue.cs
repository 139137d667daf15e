namespace Ralvatix.ObjectModel.Binding
{
    using Ralvatix.ObjectModel.NotificationManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Представляет конкретное связанное значение
    /// для связывателя на оповещение.
    /// </summary>
    public class NotificationBoundValue : BoundValue
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationBoundValue"/>.
        /// </summary>
        /// <param name="binder">Связыватель, к которому привязывается связанное значение.</param>
        /// <param name="name">Имя оповещения у объекта, указанного в параметре <paramref name="node"/>, с которым осуществляется связывание.</param>
        /// <param name="node">Объект, с оповещением которого осуществляется связывание.</param>
        public NotificationBoundValue(ObjectBinder binder, string name, ITaggedObjectTreeNode node)
            : base(binder)
        {
            // The base constructor has already run with binder before this check, so the check
            // only guards this class's own use of it.
            Constraints.CheckNotNull(binder, "binder");
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(node, "node");
            this.BoundName = name;
            this.Node = node;
        }

        /// <summary>
        /// Устанавливает значение, связанное с оповещением.
        /// </summary>
        /// <param name="value"><see cref="AttributeValue"/>, вмещающее новое
        /// значение, которое должно быть установлено для атрибута.</param>
        public override void SetValue(AttributeValue value)
        {
            // The looked-up notification is not used; the value is not written anywhere and the
            // call has no effect beyond the lookup itself.
            ITaggedObject storedObject = this.Node.StoredObject;
            INotification notification = storedObject.Notifications[this.BoundName];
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
            // A missing notification yields an empty AttributeValue rather than null, so callers
            // always get an object back.
            if (notification == null)
            {
                return new AttributeValue();
            }

            return new AttributeValue(notification);
        }

        /// <summary>
        /// Имя, на основании которого осуществляется связывание.
        /// </summary>
        public string BoundName { get; private set; }

        /// <summary>
        /// Узел дерева объектов. с оповещением которого осуществляется связывание.
        /// </summary>
        public ITaggedObjectTreeNode Node { get; private set; }

        /// <summary>
        /// Подписывается на события источника данных.
        /// </summary>
        protected override void AdviseToDataSource()
        {
        }

        /// <summary>
        /// Отписывается от событий источника данных.
        /// </summary>
        protected override void UnadviseFromDataSource()
        {
        }

        /// <summary>
        /// Проверяет имя оповещения для удаления его из списка.
        /// Вызывается, когда конкретный тип тэга пропадает из дерева объектов.
        /// </summary>
        /// <param name="name">Проверяемое имя.</param>
        /// <returns>
        /// <b>true</b> если имя действительно, иначе - <b>false</b>.
        /// </returns>
        protected virtual bool IsValidTagAndAttribute(string name)
        {
            // Only an exact, case-sensitive match with BoundName counts as valid.
            return name == this.BoundName;
        }
    }
}
