using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.RuntimeHostMonitoring
{
	/// <summary>
	/// Trace диагностической службы HostMonitoring
	/// </summary>
	internal static class HostMonitoringLog
	{
		private static TraceSource s_trace;

		/// <summary>
		/// Объект трассировки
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
		/// Создает объект трассировки, если он не был создан ранее
		/// </summary>
		/// <remarks>
		/// Поскольку трассировка представлена статическим объектом, рекомендуется использовать этот метод до начала любой работы сборки как в сервере, так и в клиенте, сразу после Log.Create().
		/// </remarks>
		public static void EnsureCreated()
		{
			// The first check skips the lock once the source exists; the second, under the lock,
			// stops two threads that both saw null from creating two sources.
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
						s_trace = Log.CreateTrace("HostMonitoring", SourceLevels.All);
				}
			}
		}

		private static readonly object s_sync = new object();
	}
}
