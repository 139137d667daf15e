using System.Diagnostics;

using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
	/// <summary>
	/// Вспомогательный класс, для логгирования в AlarmService
	/// </summary>
	public static class AlarmServiceLog
	{
		/// <summary>
		/// Лог для AlarmService
		/// </summary>
		public static TraceSource Trace
		{
			// Created on first access, never in a static constructor, so the trace source exists
			// only once something uses it.
			get
			{
				EnsureCreated();
				return s_trace;
			}
		}

		#region Private members
		/// <summary>
		/// Обеспечивает создание лога, если тот еще не создался
		/// </summary>
		internal static void EnsureCreated()
		{
			// Double-checked locking makes sure that concurrent first calls create the
			// "AlarmService" trace source only once. It defaults to SourceLevels.Error.
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						s_trace = Log.CreateTrace("AlarmService", SourceLevels.Error);
					}
				}
			}
		}

		private static readonly object s_sync = new object();

		private static TraceSource s_trace;
		#endregion
	}//class AlarmServiceLog
}
