using System.Threading;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventCache
{
	/// <summary>
	/// Loads the time stamps of a TimeStampEventSourceCache part by part on a background thread,
	/// from the last cached stamp on, until the cache reports the update complete or it is stopped.
	/// </summary>
	internal sealed class EventCacheDispatcher
	{
		private readonly TimeStampEventSourceCache m_cache;
		private Thread m_thread;
		private volatile bool m_stop;

		public EventCacheDispatcher(TimeStampEventSourceCache cache)
		{
			m_cache = cache;
		}

		public void Start()
		{
			m_stop = false;
			m_thread = new Thread(Run) { IsBackground = true, Name = "EventCacheDispatcher" };
			m_thread.Start();
		}

		public void Stop()
		{
			m_stop = true;
			var thread = m_thread;
			if (thread != null && thread != Thread.CurrentThread)
				thread.Join();
			m_thread = null;
		}

		private void Run()
		{
			while (!m_stop && m_cache.IsUpdateProgress)
			{
				// Bounds are excluded, so the last cached stamp is not read again.
				var timeStamps = m_cache.SyncReadTimeStampsBlock(m_cache.EndPointTime, m_cache.EndTime, m_cache.PartSize);
				if (m_stop)
					return;
				m_cache.AddEventTimeStampsToEnd(timeStamps);
			}
		}
	}
}
