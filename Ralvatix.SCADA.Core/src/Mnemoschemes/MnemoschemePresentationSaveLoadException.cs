using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
    /// <summary>
    /// Исключение, возникающее при сохранении и загрузки пресентации мнемосхемы.
    /// </summary>
    [Serializable]
    public class MnemoSchemePresentationSaveLoadException : Exception
    {
        /// <summary>
        /// This holds the separate failures of one save or load. The constructor, the setter and
        /// the deserializer always assign it, so it is never null after construction.
        /// </summary>
        private List<Exception> m_exceptions;

        /// <summary>
        /// Создает экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentationSaveLoadException"/>.
        /// </summary>
        public MnemoSchemePresentationSaveLoadException() : this(string.Empty, new Exception[0], null) { }

        /// <summary>
        /// Создает экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentationSaveLoadException"/>.
        /// </summary>
        /// <param name="exceptions">Исключения случившиеся при сохранении/загрузке мнемосхемы</param>
        public MnemoSchemePresentationSaveLoadException(IEnumerable<Exception> exceptions) : this(string.Empty, exceptions, null) { }

        /// <summary>
        /// Создает экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentationSaveLoadException"/>.
        /// </summary>
        /// <param name="message">Описание исключительной ситуации.</param>
        public MnemoSchemePresentationSaveLoadException(string message) : this(message, new Exception[0], null) { }

        /// <summary>
        /// Создает экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentationSaveLoadException"/>.
        /// </summary>
        /// <param name="message">Описание исключительной ситуации.</param>
        /// <param name="exceptions">Исключения случившиеся при сохранении/загрузке мнемосхемы.</param>
        public MnemoSchemePresentationSaveLoadException(string message, IEnumerable<Exception> exceptions) : this(message, exceptions, null) { }

        /// <summary>
        /// Создает экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentationSaveLoadException"/>.
        /// </summary>
        /// <param name="message">Описание исключительной ситуации.</param>
        /// <param name="innerException">Исключением, вызвавшим данное исключение.</param>
        public MnemoSchemePresentationSaveLoadException(string message, Exception innerException) : this(message, new Exception[0], innerException) { }
        
        /// <summary>
        /// Создает экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentationSaveLoadException"/>.
        /// </summary>
        /// <param name="message">Описание исключительной ситуации.</param>
        /// <param name="exceptions">Исключения случившиеся при сохранении/загрузке мнемосхемы.</param>
        /// <param name="innerException">Исключением, вызвавшим данное исключение.</param>
        public MnemoSchemePresentationSaveLoadException(string message, IEnumerable<Exception> exceptions, Exception innerException) : 
            base(message, innerException)
        {
            // The incoming sequence is copied, so later changes to the caller's collection do not
            // reach this exception. A null sequence becomes an empty list.
            m_exceptions = exceptions != null ? new List<Exception>(exceptions) : new List<Exception>();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentationSaveLoadException"/>.
        /// </summary>
        /// <param name="info">Объект, содержащий сериализованные данные объекта.</param>
        /// <param name="context">Контекст источника.</param>
        public MnemoSchemePresentationSaveLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads back the list that GetObjectData stores under "Exceptions". The key string
            // must stay identical in both places.
            m_exceptions = (List<Exception>)info.GetValue("Exceptions", typeof(List<Exception>));
        }
        
        /// <summary>
        /// Возвращает сообщение об <see cref="System.Exception"/>.
        /// </summary>
        public string ExceptionMessage
        {
            // This is built fresh on every read, so it reflects any Add or Remove made after
            // construction.
            get { return GetExceptionMessage(); }
        }

        /// <summary>
        /// Возвращает или устанавливает исключения, случившиеся при сохранении/загрузке мнемосхемы.
        /// </summary>
        public Exception[] Exceptions
        {
            // Returns a copy, so changing the returned array does not change the stored list.
            get { return m_exceptions.ToArray(); }
            // Assigning null clears the list instead of leaving the field null.
            set { m_exceptions = value != null ? new List<Exception>(value) : new List<Exception>(); }
        }

        /// <summary>
        /// Получает исключений.
        /// </summary>
        public int Count { get { return m_exceptions.Count; } }
        
        /// <summary>
        /// Добавляет исключение.
        /// </summary>
        public void Add(Exception ex) { m_exceptions.Add(ex); }
        
        /// <summary>
        /// Удаляет исключения.
        /// </summary>
        public void Remove(Exception ex) { m_exceptions.Remove(ex); }

        /// <summary>
        /// Преобразование к строке.
        /// </summary>
        public override string ToString()
        {
            // Output layout: the base exception text, a blank line, a divider line, then each
            // gathered exception followed by an empty line. With no gathered exceptions, only the
            // divider section is appended after the base text.
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine("---------------Exceptions---------------");
            sb.AppendLine();
            foreach (Exception ex in m_exceptions)
            {
                sb.AppendLine(ex.ToString());
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base fields must be written first. The list is added under the same key the
            // serialization constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("Exceptions", m_exceptions);
        }

        #region Методы

        /// <summary>
        /// Joins the messages into one line each. For example, with Message "Save failed" and
        /// gathered messages "A" and "" the result is "Save failed\nA\n". Empty messages are
        /// skipped, including this exception's own.
        /// </summary>
        private string GetExceptionMessage()
        {
            string exMessage = string.Empty;
            if (Message.Length > 0)
            {
                exMessage += Message + Environment.NewLine;
            }
            // Exceptions returns a copy, so aggregation does not touch the stored list.
            return Exceptions.Where(exception => exception.Message.Length > 0)
                .Aggregate(exMessage, (current, exception) => current + exception.Message + Environment.NewLine);
        }

        #endregion
    }
}
