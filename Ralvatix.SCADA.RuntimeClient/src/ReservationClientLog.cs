using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.RuntimeClient
{
	/// <summary>
	/// Лог для подсистемы резервирования
	/// </summary>
	public static class ReservationClientLog
	{
		/// <summary>
		/// Объект синхронизации потоков
		/// </summary>
		private static readonly object s_sync = new object();

		/// <summary>
		/// Объект для трассировки потока
		/// </summary>
		private static TraceSource s_trace;

		/// <summary>
		/// Объект для трассировки потока
		/// </summary>
		public static TraceSource Trace
		{
			get
			{
				EnsureCreated();
				return s_trace;
			}
		}

		/// <summary>
		/// Создает поток трассировки потоков
		/// </summary>
		public static void EnsureCreated()
		{
			// Double-checked locking creates the trace source only once even when threads call
			// this at the same time.
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						// The source is created at Error level, so the Information and Warning
						// entries written by the server manager are filtered out unless the
						// logging configuration changes the level.
						s_trace = Log.CreateTrace("ServerManager", SourceLevels.Error);
					}
				}
			}
		}
	}
}
