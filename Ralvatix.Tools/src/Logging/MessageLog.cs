using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Журнал сообщений памяти.
    /// </summary>
    public class MessageLog
    {
        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="MessageLog"/>.
        /// </summary>
        public MessageLog()
            : this(string.Empty)
        {
        }

        private string m_DefaultNamedSectionTemplate = Strings.DefaultNamedSectionTemplate;
        private string m_DefaultEmptySectionTemplate = Strings.DefaultEmptySectionTemplate;
        private string m_DefaultNamedCaptionTemplate = Strings.DefaultNamedCaptionTemplate;
        private string m_DefaultEmptyCaptionTemplate = Strings.DefaultEmptyCaptionTemplate;
        private StringBuilder m_Log;

        /// <summary>
        /// Sections are keyed by name; unnamed sections get a fresh GUID key, so they never collide
        /// with each other or with a named section.
        /// </summary>
        private readonly IDictionary<string, StringBuilder> m_Sections = new Dictionary<string, StringBuilder>();

        /// <summary>
        /// Section keys in the order the sections were added.
        /// </summary>
        private readonly List<string> m_SectionOrder = new List<string>();

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="MessageLog"/> с установкой начальной секции.
        /// </summary>
        /// <param name="defaultsection">Наименование секции.</param>
        public MessageLog(string defaultsection)
        {
            // A null or empty name starts with an unnamed, headerless section; every constructor
            // leaves m_Log pointing at a section stored in m_Sections.
            if (!string.IsNullOrEmpty(defaultsection))
            {
                AddSection(defaultsection);
            }
            else
            {
                CreateEmpty();
            }
        }

        /// <summary>
        /// Шаблон именованной секции.
        /// </summary>
        public string DefaultNamedSectionTemplate
        {
            set
            {
                // Null or empty restores the resource default, so formatting never runs on an
                // empty template.
                m_DefaultNamedSectionTemplate = !string.IsNullOrEmpty(value) ? value : Strings.DefaultNamedSectionTemplate;
            }
        }

        /// <summary>
        /// Шаблон безымянной секции.
        /// </summary>
        public string DefaultEmptySectionTemplate
        {
            set
            {
                m_DefaultEmptySectionTemplate = !string.IsNullOrEmpty(value) ? value : Strings.DefaultEmptySectionTemplate;
            }
        }

        /// <summary>
        /// Шаблон именованного заголовка.
        /// </summary>
        public string DefaultNamedCaptionTemplate
        {
            set
            {
                m_DefaultNamedCaptionTemplate = !string.IsNullOrEmpty(value) ? value : Strings.DefaultNamedCaptionTemplate;
            }
        }

        /// <summary>
        /// Шаблон безымянного заголовка.
        /// </summary>
        public string DefaultEmptyCaptionTemplate
        {
            set
            {
                m_DefaultEmptyCaptionTemplate = !string.IsNullOrEmpty(value) ? value : Strings.DefaultEmptyCaptionTemplate;
            }
        }

        /// <summary>
        /// Длина журнала.
        /// </summary>
        public int Length
        {
            get
            {
                // Counts every stored section, including header lines, so a log holding only
                // section headers still has a nonzero length.
                return m_Sections.Values.Sum(item => item.Length);
            }
        }

        /// <summary>
        /// Журнал.
        /// </summary>
        public string Log
        {
            get
            {
                var result = new StringBuilder();

                // Dictionary enumeration order is not guaranteed to match insertion order, so
                // sections are written in the order kept by m_SectionOrder.
                foreach (var key in m_SectionOrder)
                {
                    var section = m_Sections[key];

                    // Empty sections are skipped so they add no blank lines.
                    if (section.Length > 0)
                    {
                        result.AppendLine(section.ToString());
                    }
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// Очистка логгера.
        /// </summary>
        public void Clear()
        {
            m_Sections.Clear();
            m_SectionOrder.Clear();
            CreateEmpty();
        }

        /// <summary>
        /// Очистка секции.
        /// </summary>
        /// <param name="name">Наименования секции.</param>
        /// <returns>true, если секция была найдена и очищена, иначе - false.</returns>
        public bool ClearSection(string name)
        {
            StringBuilder builder;

            if (!m_Sections.TryGetValue(name, out builder))
            {
                return false;
            }

            // Only the text is dropped; the builder object stays in the dictionary, so m_Log keeps
            // writing into it if this was the current section.
            builder.Length = 0;

            // The header is rewritten so a cleared named section still shows its name.
            builder.AppendLine(StringUtilities.FormatString(m_DefaultNamedSectionTemplate, name));

            return true;
        }

        /// <summary>
        /// Удаление секции журнала.
        /// </summary>
        /// <param name="name">Наименования секции.</param>
        /// <returns>true, если секция была найдена и удалена, иначе - false.</returns>
        public bool RemoveSection(string name)
        {
            StringBuilder builder;

            if (!m_Sections.TryGetValue(name, out builder))
            {
                return false;
            }

            m_Sections.Remove(name);
            m_SectionOrder.Remove(name);

            // Without a new section, m_Log would keep pointing at the removed builder and later
            // writes would be lost from Log; an empty dictionary also gets a fresh target.
            if (builder == m_Log || m_Sections.Count == 0)
            {
                CreateEmpty();
            }

            return true;
        }

        /// <summary>
        /// Creates a headerless section with a GUID key and makes it current, so writes never need
        /// a null check.
        /// </summary>
        private void CreateEmpty()
        {
            m_Log = new StringBuilder();
            var key = Guid.NewGuid().ToString("N");
            m_Sections[key] = m_Log;
            m_SectionOrder.Add(key);
        }

        private void RemoveAllEmpty()
        {
            // Keys are copied into a list first because removing during enumeration of the
            // dictionary would throw.
            var keys = m_Sections.Where(_item => _item.Value.Length == 0).Select(_item => _item.Key).ToList();

            foreach (var key in keys)
            {
                m_Sections.Remove(key);
                m_SectionOrder.Remove(key);
            }
        }

        /// <summary>
        /// Добавление новой секции журнала.
        /// </summary>
        /// <param name="name">Наименования секции.</param>
        public void AddSection(string name)
        {
            // Dropping unused placeholders keeps switching sections from piling up empty GUID
            // entries; the current m_Log may be dropped here but is replaced below.
            RemoveAllEmpty();

            if (!string.IsNullOrEmpty(name))
            {
                StringBuilder targetSection;

                // An existing name is reused as is: its header is not repeated and new text is
                // appended after its old content.
                if (!m_Sections.TryGetValue(name, out targetSection))
                {
                    targetSection = new StringBuilder();
                    targetSection.AppendLine(StringUtilities.FormatString(m_DefaultNamedSectionTemplate, name));
                    m_Sections[name] = targetSection;
                    m_SectionOrder.Add(name);
                }

                m_Log = targetSection;
            }
            else
            {
                // An empty name always opens a new section with the empty-section header, even if
                // an unnamed one already exists.
                m_Log = new StringBuilder();
                m_Log.AppendLine(m_DefaultEmptySectionTemplate);
                var key = Guid.NewGuid().ToString("N");
                m_Sections[key] = m_Log;
                m_SectionOrder.Add(key);
            }
        }

        /// <summary>
        /// Добавление нового сообщения об ошибке вместе с заголовком.
        /// </summary>
        /// <param name="caption">Заголовок сообщения.</param>
        /// <param name="message">Текст сообщения.</param>
        public void AddCaptionMessage(string caption, string message)
        {
            AddCaption(caption);
            AddMessage(message);
        }

        /// <summary>
        /// Добавление нового заголовка сообщения об ошибке.
        /// </summary>
        /// <param name="caption">Заголовок сообщения.</param>
        public void AddCaption(string caption)
        {
            // A null or empty caption still writes a line, using the template without formatting.
            m_Log.AppendLine(string.IsNullOrEmpty(caption) ? m_DefaultEmptyCaptionTemplate : StringUtilities.FormatString(m_DefaultNamedCaptionTemplate, caption));
        }

        /// <summary>
        /// Добавление нового сообщения об ошибке.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        public void AddMessage(string message)
        {
            // Null or empty messages are skipped, unlike AddMessageRange, which writes an empty
            // line for each null item.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            m_Log.AppendLine(message);
        }

        /// <summary>
        /// Добавление группы сообщений об ошибках.
        /// </summary>
        /// <param name="messages">Группа сообщений.</param>
        public void AddMessageRange(string[] messages)
        {
            if (messages == null)
            {
                return;
            }

            foreach (var message in messages)
            {
                m_Log.AppendLine(message);
            }
        }

        /// <summary>
        /// Добавление ошибки.
        /// </summary>
        /// <param name="exception">Исключение.</param>
        public void AddException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }

            m_Log.AppendLine(exception.ToString());
        }

        /// <summary>
        /// Добавление ошибки.
        /// </summary>
        /// <param name="exception">Исключение.</param>
        public void AddCompoundException(CompoundException exception)
        {
            if (exception == null)
            {
                return;
            }

            m_Log.AppendLine(exception.CompoundMessage);
        }

        /// <summary>
        /// Добавлениие перевода строки в журнал.
        /// </summary>
        public void AddNewLine()
        {
            m_Log.AppendLine();
        }

        /// <summary>
        /// Добавление сообщения об успешном выполнении операции.
        /// </summary>
        public void AddSuccessMessage()
        {
            m_Log.AppendLine(Strings.Success);
        }

        /// <summary>
        /// Добавление сообщения об выполнении операции с ошибкой.
        /// </summary>
        public void AddErrorMessage()
        {
            m_Log.AppendLine(Strings.Failed);
        }
    }
}
