/*
 * Provides a synchronised wrapper around the null trend stream. Disposing closes the stream and
 * clears the field, after which TrendStream returns null.
 */
namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	class NullTrendingStreamer : ITrendingStreamer
	{
		public NullTrendingStreamer()
		{
			m_trendStream = TrendStream.Syncronized(TrendStream.Null);
		}

		public TrendStream TrendStream
		{
			get
			{
				return m_trendStream;
			}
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
