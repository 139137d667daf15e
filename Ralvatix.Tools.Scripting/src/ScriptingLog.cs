using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Журнал регистрации помогает варьировать интенсивность протоколирования, без остановки или перезагрузки приложения.
	/// Инструмент представляет собой иерархическую систему, состоящую из источников и слушателей трассировки. Для этого
	/// используются возможности стандартного класса .NET: System.Diagnostics.TraceSource.
	/// </summary>
	public static class ScriptingLog
	{
		/// <summary>
		/// Ссылка на журнал регистрации. Сам объект создается по первому обращению к свойству.
		/// </summary>
		public static TraceSource Trace
		{
			// Creation is lazy, so the first read of Trace may be the one that builds the source.
			get
			{
				EnsureCreated();
				return s_trace;
			}
		}
		/// <summary>
		/// Ссылка на журнал регистрации.
		/// </summary>
		private static TraceSource s_trace;

		/// <summary>
		/// Синхронизирующий объект.
		/// </summary>
		private static readonly object s_sync = new object();

		//--Методы класса--
		/// <summary>
		/// Инициализировать журнал регистрации, если не был проинициализирован. Вызывается явно, чтобы загрузить библиотеку.
		/// </summary>
		internal static void EnsureCreated()
		{
			// Double-checked locking: the outer test skips the lock once the source exists, the
			// inner test keeps two racing threads from both creating it.
			if(s_trace == null)
			{
				lock(s_sync)
				{
					if(s_trace == null)
					{
						// Only Error and more severe events pass by default; the Warning traces
						// written by the script assembly are filtered out unless the level is
						// raised.
						s_trace = Log.CreateTrace("Scripting", SourceLevels.Error);
					}
				}
			}
		}
	}
}
