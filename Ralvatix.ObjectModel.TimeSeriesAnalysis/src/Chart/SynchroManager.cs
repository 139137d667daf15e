/*
 * Keeps one process-wide map from trend id to its latest MistimingHolder, reached through a lazily
 * created singleton. Callers store a holder with UpdateMistiming, read it back with GetMistiming
 * and drop it with ResetMistiming; each of them reports Guid.Empty to Constraints.CheckNotNull as
 * a null trendId.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
	public class SynchroManager
	{
		#region Singleton

		private static readonly object _sync = new object();

		private static SynchroManager _instance;

		private SynchroManager()
		{
		}

		public static SynchroManager Instance
		{
			get
			{
				// Creation happens under the lock, so two threads asking at once still get the
				// same object.
				lock (_sync)
				{
					if (_instance == null)
					{
						_instance = new SynchroManager();
					}
					return _instance;
				}
			}
		}

		#endregion

		#region Public methods

		public void UpdateMistiming(Guid trendId, MistimingHolder holder)
		{
			if (trendId == Guid.Empty)
			{
				Constraints.CheckNotNull(null, "trendId");
			}

			Constraints.ParameterNotNull(holder, "holder");

			if (!_mapMistiming.ContainsKey(trendId))
			{
				_mapMistiming.Add(trendId, holder);
			}
			else
			{
				// An id that is already present has its holder replaced.
				_mapMistiming[trendId] = holder;
			}
		}

		public MistimingHolder GetMistiming(Guid trendId)
		{
			if (trendId == Guid.Empty)
			{
				Constraints.CheckNotNull(null, "trendId");
			}

			if (!_mapMistiming.ContainsKey(trendId))
			{
				// An unknown id gives null rather than an error.
				return null;
			}

			return _mapMistiming[trendId];
		}

		public void ResetMistiming(Guid trendId)
		{
			if (trendId == Guid.Empty)
			{
				Constraints.CheckNotNull(null, "trendId");
			}

			if (_mapMistiming.ContainsKey(trendId))
			{
				_mapMistiming.Remove(trendId);
			}
		}

		#endregion

		#region Private fields

		private readonly Dictionary<Guid, MistimingHolder> _mapMistiming = new Dictionary<Guid, MistimingHolder>();

		#endregion
	}
}
