using System;
using System.ComponentModel;
namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces.Resources
{
    /// <summary>
    /// CategoryAttribute, локализующая имя категории
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LCategoryAttribute : CategoryAttribute 
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса LCategoryAttribute.
        /// </summary>
        /// <param name="category">Имя категории</param>
        public LCategoryAttribute(String category) : base(category) {}

        /// <summary>
        /// Локализация имени
        /// </summary>
        /// <param name="name">Имя</param>
        /// <returns>Локализованная строка</returns>
        protected override String GetLocalizedString(String name) 
        {
            // CategoryAttribute calls this once per category and keeps the result, so the lookup
            // runs only on first access.
            return LR.GetString(name);
        }
    }

    /// <summary>
    /// DescriptionAttribute, локализующая описание
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event), Serializable]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        private bool m_localized;
        /// <summary>
        /// Инициализирует новый экземпляр класса LDescriptionAttribute.
        /// </summary>
        /// <param name="description">Описание</param>
        public LDescriptionAttribute(String description) : base(description) {}
        /// <summary>
        /// Описание атрибута, локализованное для объекта
        /// </summary>
        public override String Description 
        {
            get 
            {
                // The raw value is a resource key; it is replaced by its translation only on the
                // first read, so later reads avoid a second lookup that would treat the translated
                // text as a key.
                if (!m_localized)
                {
                    // A key that is not in the resources keeps the given text.
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }

    /// <summary>
    /// DisplayNameAttribute, локализующая отображаемое имя
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Class), Serializable]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_localized;
        /// <summary>
        /// Инициализирует новый экземпляр класса LDisplayNameAttribute.
        /// </summary>
        /// <param name="displayName">Имя</param>
        public LDisplayNameAttribute(String displayName) : base(displayName) {}
        /// <summary>
        /// Имя атрибута, локализованное для объекта
        /// </summary>
        public override String DisplayName 
        {
            get 
            {   
                // Same pattern as the description: the stored key is translated once and then
                // overwritten by its translation.
                if (!m_localized)
                {
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }
                return DisplayNameValue;
            }
        }
    }
}
