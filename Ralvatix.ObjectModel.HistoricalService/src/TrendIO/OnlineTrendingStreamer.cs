/*
 * Provides a synchronised wrapper around a new online trend stream. Disposing closes the stream
 * and clears the field, after which TrendStream returns null.
 */
namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	class OnlineTrendingStreamer : ITrendingStreamer
	{
		public OnlineTrendingStreamer()
		{
			m_trendStream = TrendStream.Syncronized(new OnlineTrendStream());
		}

		public TrendStream TrendStream
		{
			get { return m_trendStream; }
		}

		public void Dispose()
		{
			try
			{
				if (m_trendStream != null)
				{
					m_trendStream.Close();
				}
			}
			finally
			{
				m_trendStream = null;
			}
		}

		TrendStream m_trendStream;
	}
}
