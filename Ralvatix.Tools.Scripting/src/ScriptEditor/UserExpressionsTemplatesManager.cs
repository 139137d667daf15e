using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Ralvatix.Tools.Scripting.Resources;

namespace Ralvatix.Tools.Scripting.ScriptEditor
{
    /// <summary>
    /// Класс представляет собой шаблон пользовательского выражения
    /// </summary>
    /// <definedin file="Scripting/ScriptEditor/UserExpressionsTemplatesManager.cs" />
    [Serializable]
    public class UserExpressionsTemplate
    {
        private string m_name;
        private string m_text;
        private string m_description;
        private string m_group;

        /// <summary>
        /// Делегат обработчика изменения свойства шаблона
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);

        /// <summary>
        /// The event field is excluded from serialization, so subscribers are never serialized with
        /// a template and a deserialized template starts with no handlers.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Конструктор
        /// Создает новый экземпляр класса <see cref="UserExpressionsTemplate" />
        /// class.
        /// </summary>
        /// <param name="name">Название выражения</param>
        /// <param name="description">Описание выражения</param>
        /// <param name="text">Выражение</param>
        /// <param name="group">Группа выражения</param>
        public UserExpressionsTemplate(string name, string description, string text, string group)
        {
            // The constructor stores the values as given and raises no PropertyChanged event, so a
            // null name is kept here even though the Name setter would replace it.
            m_name = name;
            m_description = description;
            m_text = text;
            m_group = group;
        }

        /// <summary>
        /// Конструктор
        /// Создает новый экземпляр класса <see cref="UserExpressionsTemplate" />
        /// class.
        /// </summary>
        /// <param name="name">Название выражения</param>
        public UserExpressionsTemplate(string name) : this(name, string.Empty, string.Empty, string.Empty) { }

        /// <summary>
        /// Поле класса представляет название выражения
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_TemplateName")]
        public string Name
        {
            get => m_name;
            set
            {
                var old = m_name;
                // Only Name maps null to an empty string; the other setters store null as given,
                // so Name is never null after a set while Description, Text and Group may be.
                m_name = value ?? string.Empty;
                // The event is raised on every set, even when the new value equals the old one,
                // and carries the value held before the assignment.
                this.OnPropertyChanged("Name", old);
            }
        }

        /// <summary>
        /// Поле класса представляет описание выражения
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_TemplateDescription")]
        public string Description
        {
            get => m_description;
            set
            {
                var old = m_description;
                m_description = value;
                this.OnPropertyChanged("Description", old);
            }
        }

        /// <summary>
        /// Поле класса представляет текст выражения
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_TemplateText")]
        [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Text
        {
            get => m_text;
            set
            {
                var old = m_text;
                m_text = value;
                this.OnPropertyChanged("Text", old);
            }
        }

        /// <summary>
        /// Поле класса представляет группу выражения
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_TemplateGroup")]
        public string Group
        {
            get => m_group;
            set
            {
                var old = m_group;
                m_group = value;
                this.OnPropertyChanged("Group", old);
            }
        }

        /// <summary>
        /// Метод вызывается при изменении какого-либо свойства класса
        /// </summary>
        /// <param name="propertyName">Название изменённого свойства</param>
        /// <param name="oldValue">Предыдущее значение</param>
        protected virtual void OnPropertyChanged(string propertyName, string oldValue) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName, oldValue));

        /// <summary>
        /// Метод возвращает строковое представление класса
        /// </summary>
        /// <returns>
        /// Строковое представление класса
        /// </returns>
        public override string ToString() => m_name;
    }

    /// <summary>
    /// Класс используется для передачи старого значения свойства в случае его изменения в
    /// делегат, определенный в этом классе
    /// </summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        private readonly string m_oldValue;
        private readonly string m_name;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PropertyChangedEventArgs" /> class.
        /// </summary>
        /// <param name="name">Название свойства</param>
        /// <param name="oldValue">Предыдущее значение</param>
        public PropertyChangedEventArgs(string name, string oldValue)
        {
            m_name = name;
            m_oldValue = oldValue;
        }

        /// <summary>
        /// Геттер для поля класса, представляющего название свойства
        /// </summary>
        public string Name => m_name;

        /// <summary>
        /// Геттер для поля класса, представляющего предыдущее значение
        /// </summary>
        public string OldValue => m_oldValue;
    }
}
