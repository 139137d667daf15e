using System;
using System.Windows.Forms.Design;
using System.Xml.Schema;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Конструктор привязки сводного сигнального состояния, обертка для <see cref="CombinedConditionBinderBuilder"/>.
    /// </summary>
    class CombinedConditionBinderBuilderCustomTypeDescriptorWrapper :
        ObjectBinderBuilderCustomTypeDescriptorWrapper
    {
        #region Fields
        /// <summary>
        /// Контекст привязки
        /// </summary>
        private readonly object m_context;

        #endregion

        #region Constructors (2)

        /// <summary>
        /// Создает конструктор привязки сводного сигнального состояния, обертка для <see cref="CombinedConditionBinderBuilder"/>
        /// </summary>
        /// <param name="binder">Привязка сводного сигнального состояния</param>
        /// <param name="context">Контекст привязки</param>
        /// <param name="isReadOnly">Только для чтения</param>
        protected CombinedConditionBinderBuilderCustomTypeDescriptorWrapper(ObjectBinder binder, object context, bool isReadOnly)
            : base(CreateBinderBuilder(binder), isReadOnly)
        {
            m_context = context;
            // Runs from both constructors so Locator and ExchangeStrategy are hidden from the
            // property grid however the wrapper was built.
            Initialize();
        }

        /// <summary>
        /// Создает конструктор привязки сводного сигнального состояния, обертка для <see cref="CombinedConditionBinderBuilder"/>
        /// </summary>
        /// <param name="binderBuilder">Конструктор привязки сводного сигнального состояния</param>
        /// <param name="context">Контекст привязки</param>
        /// <param name="isReadOnly">Только для чтения</param>
        protected CombinedConditionBinderBuilderCustomTypeDescriptorWrapper(ObjectBinderBuilder binderBuilder, object context, bool isReadOnly)
            : base(binderBuilder, isReadOnly)
        {
            m_context = context;
            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Проверяет, поддерживает ли декоратор тип пути
        /// </summary>
        /// <param name="pathType">Тип пути</param>
        /// <returns>True, если тип пути поддерживается, иначе - false.</returns>
        public override bool IsPathTypeSupported(PathType pathType)
        {
            ObjectTreeNode node = m_context as ObjectTreeNode;

            if (node != null)
            {
                // When the context is a tree node the decision is made by the node locator rules
                // instead of the base wrapper.
                return ObjectTreeNodeLocator.IsPathTypeSupported(node, m_context, pathType);
            }

            return base.IsPathTypeSupported(pathType);
        }

        /// <summary>
        /// Статический метод создания оболочки привязки сводного сигнального состояния.
        /// </summary>
        /// <param name="binder">Привязка сводного сигнального состояния</param>
        /// <param name="context">Контекст привязки</param>
        /// <param name="isReadOnly">Признак чтения</param>
        public static CombinedConditionBinderBuilderCustomTypeDescriptorWrapper Create(CombinedConditionBinder binder,
            object context, bool isReadOnly)
        {
            // Создаем оболочку
            CombinedConditionBinderBuilderCustomTypeDescriptorWrapper wrapper =
                new CombinedConditionBinderBuilderCustomTypeDescriptorWrapper(binder, context, isReadOnly);
            // Called after construction with the unwrapped builder; RawUnwrap casts, so the
            // wrapped builder must be a CombinedConditionBinderBuilder.
            wrapper.Initialize(wrapper.RawUnwrap);
            return wrapper;
        }

        /// <summary>
        /// Cоздаем конструктор привязки сводного сигнального состояния
        /// </summary>
        /// <param name="binder">Привязка объекта к данным</param>
        /// <returns>Конструктор привязки сводного сигнального состояния</returns>
        private static CombinedConditionBinderBuilder CreateBinderBuilder(ObjectBinder binder)
        {
            CombinedConditionBinderBuilder builder = new CombinedConditionBinderBuilder(binder);
            return builder;
        }

        /// <summary>
        /// Возвращает распакованный конструктор привязки сводного сигнального состояния
        /// </summary>
        private CombinedConditionBinderBuilder RawUnwrap
        {
            get { return (CombinedConditionBinderBuilder)Unwrap; }
        }

        /// <summary> 
        /// Инициализация свойств
        /// </summary>
        private void Initialize()
        {
            MutablePropertiesStrategy properties = (MutablePropertiesStrategy)PropertiesStrategy;
            // Removing while iterating forward: the index is stepped back after each removal so
            // the element shifted into slot i is not skipped.
            for (int i = 0; i < properties.Properties.Count; ++i)
            {
                // Matched by exact, case-sensitive property name.
                if (properties.Properties[i].Name.Equals("Locator") || properties.Properties[i].Name.Equals("ExchangeStrategy"))
                {
                    ArrayUtilities.RemoveAtTroubleShooter(properties.Properties, i);
                    --i;
                }
            }
        }
        #endregion
    }
}
