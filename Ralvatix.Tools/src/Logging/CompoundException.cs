using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Класс представляет собой составное исключение.
    /// </summary>
    [Serializable()]
    public class CompoundException : Exception
    {
        #region Поля

        /// <summary>
        /// Kept as a private copy. The constructors and the Exceptions setter copy the incoming
        /// sequence, and the getter returns a new array, so callers change the contents only
        /// through Add and Remove.
        /// </summary>
        private List<Exception> m_exceptions;

        #endregion

        /// <summary>
        /// Создает новый экземпляр класса <see cref="CompoundException"/>.
        /// </summary>
        public CompoundException() : this(String.Empty, new Exception[0], null) { }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="CompoundException"/>, с указанной коллекцией
        /// исключений, составляющих данное исключение.
        /// </summary>
        /// <param name="exceptions">Коллекция исключений, составляющих данное исключение.</param>
        public CompoundException(IEnumerable<Exception> exceptions) : this(String.Empty, exceptions, null) { }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="CompoundException"/> с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public CompoundException(String message) : this(message, new Exception[0], null) { }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="CompoundException"/> с заданным сообщением об ошибке
        /// и указанной коллекцией исключений, составляющих данное исключение.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="exceptions">Коллекция исключений, составляющих данное исключение.</param>
        public CompoundException(String message, IEnumerable<Exception> exceptions)
            : this(message, exceptions, null) { }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="CompoundException"/> с заданным сообщением об ошибке и
        /// ссылкой на внутреннее исключение, которое вызвало данное исключение.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="innerException">
        /// Исключение, которое вызвало данное исключение.
        /// Если параметр <paramref name="innerException"/> не равен пустой ссылке,
        /// то текущее исключение создается в блоке catch,
        /// обрабатывающем внутреннее исключение.
        /// </param>
        public CompoundException(String message, Exception innerException)
            : this(message, new Exception[0], innerException) { }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="CompoundException"/> с заданным сообщением об ошибке,
        /// указанной коллекцией исключений, составляющих данное исключение и ссылкой
        /// на внутреннее исключение, которое вызвало данное исключение.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="exceptions">Коллекция исключений, составляющих данное исключение.</param>
        /// <param name="innerException">
        /// Исключение, которое вызвало данное исключение.
        /// Если параметр <paramref name="innerException"/> не равен пустой ссылке,
        /// то текущее исключение создается в блоке catch,
        /// обрабатывающем внутреннее исключение.
        /// </param>
        public CompoundException(String message, IEnumerable<Exception> exceptions, Exception innerException)
            : base(message, innerException)
        {
            // A null sequence gives an empty list, so Count, Exceptions and ToString always have a
            // list to work on.
            m_exceptions = (exceptions != null) ? new List<Exception>(exceptions) : new List<Exception>();
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="CompoundException"/> с сериализованными данными.
        /// </summary>
        /// <param name="info">Объект, содержащий сериализованные данные об исключении.</param>
        /// <param name="context">Контекст передачи.</param>
        public CompoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key "Exceptions" must match the one written in GetObjectData, or deserialization
            // stops finding the child list.
            m_exceptions = (List<Exception>) info.GetValue("Exceptions", typeof(List<Exception>));
        }

        #region Свойства

        /// <summary>
        /// Возвращает информацию о составном исключении.
        /// </summary>
        public String CompoundMessage
        {
            // Built anew on each read from Message and the current child messages.
            get { return GetExceptionMessage(); }
        }

        /// <summary>
        /// Возвращает массив исключений, составляющих данное исключение.
        /// </summary>
        public Exception[] Exceptions
        {
            get { return m_exceptions.ToArray(); }
            // Setting null clears the list rather than storing null.
            set { m_exceptions = (value != null) ? new List<Exception>(value) : new List<Exception>(); }
        }

        /// <summary>
        /// Возвращает количество исключений, составляющих составное исключение.
        /// </summary>
        public Int32 Count
        {
            get { return m_exceptions.Count; }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Добавляет указанное исключение к составному.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        public void Add(Exception ex)
        {
            // Duplicates are kept, so the same exception added twice is reported twice.
            m_exceptions.Add(ex);
        }

        /// <summary>
        /// Удаляет данное исключение из составного.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        public void Remove(Exception ex)
        {
            // Removes only the first matching entry, compared with Equals. An exception that is
            // not in the list leaves it unchanged.
            m_exceptions.Remove(ex);
        }

        /// <summary>
        /// Создает и возвращает строковое представление текущего составного исключения.
        /// </summary>
        /// <returns>
        /// Строковое представление текущего исключения.
        /// </returns>
        public override String ToString()
        {
            // The base text (type, message, stack trace) comes first. A titled block follows,
            // listing each child's full ToString, each followed by a blank line.
            StringBuilder builder = new StringBuilder(base.ToString());
            builder.AppendLine();
            builder.AppendLine();
            builder.AppendLine("---------------" + Strings.Exceptions + "---------------");
            builder.AppendLine();

            foreach (Exception exception in m_exceptions)
            {
                builder.AppendLine(exception.ToString());
                builder.AppendLine();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Устанавливает объект <see cref="SerializationInfo"/> со сведениями о составном исключении.
        /// </summary>
        /// <param name="info">
        /// Объект <see cref="SerializationInfo"/>,
        /// который содержит сведения о выдаваемом или получаемом исключении.
        /// </param>
        /// <param name="context">
        /// Объект <see cref="StreamingContext"/>,
        /// содержащий контекстные сведения об источнике или назначении.
        /// </param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first. The child list is then stored under the same key the
            // serialization constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("Exceptions", m_exceptions);
        }

        /// <summary>
        /// Joins the own message and each child message, one per line, and skips empty ones.
        /// Example: message "Save failed" with children "A", "" and "B" gives "Save failed", "A"
        /// and "B", each ending with Environment.NewLine.
        /// </summary>
        private String GetExceptionMessage()
        {
            String message = String.Empty;

            if (Message.Length > 0)
            {
                message += Message + Environment.NewLine;
            }

            return Exceptions
                .Where(exception => exception.Message.Length > 0)
                .Aggregate(message, (current, exception) => current + (exception.Message + Environment.NewLine));
        }

        #endregion
    }
}
