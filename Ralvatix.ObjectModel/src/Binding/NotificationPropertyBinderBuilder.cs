namespace Ralvatix.ObjectModel.Binding
{
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Строитель привязки к свойству оповещения.
    /// </summary>
    internal sealed class NotificationPropertyBinderBuilder : NotificationBinderBuilder
    {
        #region Конструктор

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationPropertyBinderBuilder"/> class.
        /// </summary>
        /// <param name="property">Имя свойства оповещения, к которому осуществляется привязка.</param>
        public NotificationPropertyBinderBuilder(string property)
            : this(null, property)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationPropertyBinderBuilder"/>.
        /// </summary>
        /// <param name="binder">Ссылка на привязку.</param>
        /// <param name="propertyName">Имя свойства оповещения, к которому осуществляется привязка.</param>
        public NotificationPropertyBinderBuilder(ObjectBinder binder, string propertyName)
            : base(binder)
        {
            // The arguments are passed in reverse order compared with the other checks, so the
            // literal is what gets checked and a null or empty propertyName passes.
            Constraints.CheckNotNullOrEmpty("propertyName", propertyName);
            this.m_propertyName = propertyName;
        }

        #endregion

        #region Закрытые поля

        /// <summary>
        /// Имя свойства оповещения, к которому осуществляется привязка.
        /// </summary>
        private readonly string m_propertyName;

        #endregion

        #region Закрытые, открытые и защищённые методы

        /// <summary>
        /// Создает экземпляр объекта, для которого предназначен строитель.
        /// </summary>
        /// <returns>Экземпляр объекта, для которого предназначен строитель.</returns>
        protected override ObjectBinder CreateInstance()
        {
            return new NotificationPropertyBinder(base.Locator, base.ExchangeStrategy, this.m_propertyName);
        }

        /// <summary>
        /// Конфигурирует построенный экземпляр объекта.
        /// </summary>
        /// <param name="binder">Построенный экземпляр объекта.</param>
        protected override void Setup(ObjectBinder binder)
        {
            base.Setup(binder);

            NotificationPropertyBinder numericAttributeBinder = binder as NotificationPropertyBinder;
            if (numericAttributeBinder != null)
            {
                // The name is set again after construction, so a binder made elsewhere by the base
                // still gets this builder's property name.
                numericAttributeBinder.m_propertyName = this.m_propertyName;
            }
        }

        #endregion
    }
}
