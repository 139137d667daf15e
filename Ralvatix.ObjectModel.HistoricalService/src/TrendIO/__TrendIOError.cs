using System;
using System.Globalization;

using Ralvatix.ObjectModel.HistoricalService.Resources;

using TraceEventType = System.Diagnostics.TraceEventType;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	/// <summary>
	/// Класс, содержит функции обработки ошибок компонента историумов.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	internal static class __TrendIOError
	{
		/// <summary>
		/// Обрабатывает ошибку обращения к закрытому архиву трендов <see cref="TrendStorage"/>.
		/// </summary>
		/// <param name="source">Объект, в котором возникла данная ошибка.</param>
		internal static void TrendStorageIsClosed(TrendStorage source)
		{
			// The file name is logged so the closed storage can be told apart from others; the
			// exception text itself names no file.
			String message = String.Format(CultureInfo.CurrentCulture, "Ошибка обращения к закрытому хранилищу трендов: {0}", source.FileName);
			HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, message);
			// These methods always throw, so code after a call to them is reached only when they
			// are not called.
			throw new ObjectDisposedException(null, Strings.ObjectDisposed_TrendStorageClosed);
		}

		/// <summary>
		/// Обрабатывает ошибку обращения к закрытому архиву трендов <see cref="TrendStream"/>.
		/// </summary>
		/// <param name="source">Объект, в котором возникла данная ошибка</param>
		internal static void TrendStreamIsClosed(TrendStream source)
		{
			// The stream is formatted with its ToString, so how much the log says depends on the
			// concrete stream type.
			String message = String.Format(CultureInfo.CurrentCulture, "Ошибка обращения к закрытому потоку трендов: {0}.", source);
			HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, message);
			throw new ObjectDisposedException(null, Strings.ObjectDisposed_TrendStreamClosed);
		}

		/// <summary>
		/// Обрабатывает ошибки &quot;чтения трендов&quot;.
		/// </summary>
		/// <param name="source">Объект, в котором возникла данная ошибка.</param>
		/// <param name="innerException">Объект самого исключения.</param>
		internal static void ReadError(TrendStream source, Exception innerException)
		{
			String message = String.Format(CultureInfo.CurrentCulture, "Ошибка чтения трендов: {0}", source);
			HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, message);
			// The original exception is kept as the inner exception so its stack trace survives
			// the wrapping in TrendIOException.
			throw new TrendIOException(Strings.TrendReadError, innerException);
		}

		/// <summary>
		/// Обрабатывает ошибки &quot;записи трендов&quot;.
		/// </summary>
		/// <param name="source">Объект в котором возникла данная ошибка.</param>
		/// <param name="innerException">Объект самого исключения.</param>
		internal static void WriteError(TrendStream source, Exception innerException)
		{
			String message = String.Format(CultureInfo.CurrentCulture, "Ошибка записи трендов: {0}.", source);
			HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, message);
			throw new TrendIOException(Strings.TrendWriteError, innerException);
		}
	}
}
