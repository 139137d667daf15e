using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Класс доступа к журналу событий службы истории.
	/// </summary>
	public static class HistoricalServiceLog
	{
		/// <summary>
		/// Объект доступа к журналу событий.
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
		/// Объект доступа к журналу событий.
		/// </summary>
		private static TraceSource s_trace;

		/// <summary>
		/// Синхронизация инициализации объекта доступа к журналу событий.
		/// </summary>
		private static readonly object s_sync = new object();

		/// <summary>
		/// Создает объект доступа к журналу событий в случае, если это еще не сделано.
		/// </summary>
		internal static void EnsureCreated()
		{
			// Double-checked creation so concurrent first callers share one trace source, logging
			// errors only by default.
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						s_trace = Log.CreateTrace("HistoricalService", SourceLevels.Error);
					}
				}
			}
		}
	}
}
