using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
    /// <summary>
    /// Исключение, которое возникает при работе с видом с документом с графиками общего тренда
    /// </summary>
    [Serializable]
    public class TrendIOException : IOException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса System.IO.IOException.
        /// </summary>
        /// 
        public TrendIOException()
            : base()
        {
        }
        /// <summary>
        /// Инициализирует новый экземпляр класса System.IO.IOException, используя указанное
        /// сообщение об ошибке.
        /// </summary>
        /// <param name="message">
        /// Сообщение об ошибке, в котором объясняется причина возникновения исключения.
        /// </param>
        public TrendIOException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Инициализирует новый экземпляр класса System.IO.IOException с сериализованными
        /// данными.
        /// </summary>
        /// <param name="info">
        /// Поле <see cref="System.Runtime.Serialization.SerializationInfo"/>, содержащее
        /// <see cref="System.IO.IOException"/> сериализованный объект данных,
        /// относящийся кого-либо исключение.
        /// </param>
        /// <param name="context">
        /// Структура <see cref="System.Runtime.Serialization.StreamingContext"/>,
        /// содержащая контекстные сведения об источнике или назначении.
        /// </param>
        protected TrendIOException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Инициализирует новый экземпляр класса System.IO.IOException, с указанной ошибкой
        /// сообщение и ссылку на внутреннее исключение, вызвавшее данное исключение.
        /// </summary>
        /// <param name="message">
        /// Сообщение об ошибке, в котором объясняется причина возникновения исключения.
        /// </param>
        /// <param name="innerException">
        /// Исключение, вызвавшее текущее исключение или пустая ссылка null (Тип Nothing
        /// в Visual Basic), если внутреннее исключение не задано.
        /// </param>
        public TrendIOException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
