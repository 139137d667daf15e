using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.Server
{
	/// <summary>
	/// Исключительная ситуация, возникающая при работе с серверной частью объектной модели.
	/// </summary>
	[Serializable()]
	public class ObjectModelServerException : ObjectModelException
	{
		/// <summary>
		/// Initializes a new instance of the ObjectModelServerException class. 
		/// </summary>
		public ObjectModelServerException()
		{ }

		/// <summary>
		/// Initializes a new instance of the ObjectModelServerException class with a specified error message.
		/// </summary>
		/// <param name="message">Строка, описывающая ошибку.</param>
		public ObjectModelServerException(string message)
			: base(message)
		{ }

		/// <summary>
		/// Initializes a new instance of the ObjectModelServerException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">Строка, описывающая ошибку.</param>
		/// <param name="innerException">Исключение, послужившее причиной текущего исключения.</param>
		public ObjectModelServerException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Initializes a new instance of the ObjectModelServerException class with serialized data. 
		/// </summary>
		/// <param name="info">Объект <see cref="SerializationInfo"/>, содержащий сериализованные данные, необходимые для сериализации или десериализации объекта.</param>
		/// <param name="context">Объект <see cref="StreamingContext"/>, представляющий источник или назначение потока.</param>
		protected ObjectModelServerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
