/*
 * Stores, for each limit type, a value and a flag saying whether it is assigned. SetLimitValue
 * sets both. UnsetLimitValue clears only the flag and leaves the old value, so GetLimitValue alone
 * cannot tell whether a limit is unset. Clone gives the copy its own flag set and value set.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
    internal class LimitCache: ICloneable
	{
        LimitDataSet<bool> _limitsAssigned;
        LimitDataSetEx<AttributeValue> _limitValues;

		public LimitCache()
		{
            _limitsAssigned = new LimitDataSet<bool>();
            _limitValues = new LimitDataSetEx<AttributeValue>();
		}

        public bool IsLimitAssigned(LimitType limit)
        {
            return _limitsAssigned[limit];
        }

        public AttributeValue GetLimitValue(LimitType limit)
        {
            return _limitValues[limit];
        }

        public void SetLimitValue(LimitType limit, AttributeValue value)
        {
            _limitsAssigned[limit] = true;
            _limitValues[limit] = value;
        }

        public void UnsetLimitValue(LimitType limit)
        {
            _limitsAssigned[limit] = false;
        }

		public object Clone()
		{
			LimitCache newCache = (LimitCache)MemberwiseClone();

			newCache._limitsAssigned = new LimitDataSet<bool>();
			// Flags are copied one by one across the enum range LowerThreshold..UpperTimeLevel,
			// while values go through LimitDataSetEx.Clone.
			for(LimitType limitType = LimitType.LowerThreshold; limitType <= LimitType.UpperTimeLevel; ++limitType)
			{
				newCache._limitsAssigned[limitType] = _limitsAssigned[limitType];
			}

			newCache._limitValues = (LimitDataSetEx<AttributeValue>)_limitValues.Clone();

			return newCache;
		}
	}
}
