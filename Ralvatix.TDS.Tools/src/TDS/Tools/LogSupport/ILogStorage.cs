using System;
using System.Collections.Generic;

namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Представляет интерфейсное взаимодействие с низлежащим хранилищем системных сообщений.
	/// </summary>
	public interface ILogStorage : IDisposable
	{
		/// <summary>
		/// Установить и получить максимальное количество сообщений
		/// сохраняемых хранилищем сообщений.
		/// </summary>
		int MaxMessages { get; set; }

		/// <summary>
		/// Возвращает количество хранимых сообщений
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Возвращает признак, что лог переполнен
		/// </summary>
		Boolean IsLogOverflow { get; }

		/// <summary>
		/// Установить и получить максимальное количество логов
		/// сохраняемых для хранилища лога
		/// </summary>
		int MaxLogNumber { get; set; }

		/// <summary>
		/// When autoCreateNewLog is set the storage may start a new log file; MaxLogNumber bounds
		/// how many are kept.
		/// </summary>
		void InitializeStorage(string fileName, Boolean autoCreateNewLog);

		void WriteMessages(SysLogMessage messageData);

		/// <summary>
		/// Запрос набора сообщений из начального номера включительно по конечный номер сообщения включительно.
		/// </summary>
		IEnumerator<SysLogMessage> GetMessages(int fromNumber, int toNumber);

		/// <summary>
		/// Uses the same inclusive from/to numbering as GetMessages, for example 5 to 7 returns
		/// three headers.
		/// </summary>
		IEnumerator<SysLogMessageHeader> GetHeaders(int fromNumber, int toNumber);

		SysLogMessage GetMessage(int number);

		SysLogMessageHeader GetHeader(int number);

		/// <summary>
		/// Intended for use when IsLogOverflow reports that MaxMessages has been reached.
		/// </summary>
		void BackupLog();
	}
}
