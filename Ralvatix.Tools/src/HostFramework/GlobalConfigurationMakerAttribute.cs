using System;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Базовый атрибут для создания компонентов.
    /// </summary>
    [Serializable]
    public class GlobalConfigurationMakerAttribute : Attribute
    {
        #region Поля

        private readonly string m_groupName;

        #endregion
        #region Конструкторы

        /// <summary>
        /// Создает новый экземпляр класса <see cref="GlobalConfigurationMakerAttribute"/>.
        /// </summary>
        /// <param name="groupName">Имя группы.</param>
        public GlobalConfigurationMakerAttribute(string groupName)
        {
            // Stored as given; null and empty group names are accepted.
            m_groupName = groupName;
        }

        #endregion
        #region Свойства

        /// <summary>
        /// Возвращает имя группы секций конфигурации.
        /// </summary> 
        public string GroupName
        {
            get { return m_groupName; }
        }

        #endregion
    }
}
