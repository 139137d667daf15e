using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Предоставляет источник трассировки сервера веб-клиента.
	/// </summary>
	public static class WebControlLog
	{
		private static readonly object s_sync = new object();
		private static TraceSource s_trace;

		/// <summary>
		/// Получает источник трассировки, создавая его при первом обращении.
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
		/// Создает источник трассировки, если он еще не создан.
		/// </summary>
		internal static void EnsureCreated()
		{
			// Double-checked creation under s_sync; the outer check keeps the lock off the hot
			// path after the first call.
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						// AutoFlush is set globally before the source is created, so entries reach
						// their listeners at once.
						System.Diagnostics.Trace.AutoFlush = true;
						s_trace = Log.CreateTrace("WebControlServer", SourceLevels.All);
					}
				}
			}
		}
	}
}
