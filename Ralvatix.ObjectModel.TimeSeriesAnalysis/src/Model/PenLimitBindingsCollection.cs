/*
 * Wraps the limit bindings of a history pen as a fixed list of LimitBindingProperties. The list is
 * built once in the constructor and is then only read by index, by count or by enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// The limit bindings of a history pen as editable properties, one per limit type in the
    /// order of <see cref="LimitType"/> (high scale first, low scale last).
    /// </summary>
    public sealed class PenLimitBindingsCollection : IEnumerable<LimitBindingProperties>
    {
        private readonly List<LimitBindingProperties> _limits = new List<LimitBindingProperties>();

        public PenLimitBindingsCollection(LimitDataSetEx<PenLimit> penLimits, PenTrend parent)
        {
            Constraints.ParameterNotNull(penLimits, "penLimits");
            Constraints.ParameterNotNull(parent, "parent");
            // Steps through the enum from HighScaleLimit to LowScaleLimit inclusive, so index i
            // holds the limit whose value is HighScaleLimit plus i, named by that member's text.
            // This relies on the values between the two being contiguous.
            for (LimitType type = LimitType.HighScaleLimit; type <= LimitType.LowScaleLimit; ++type)
            {
                _limits.Add(new LimitBindingProperties(penLimits[type].LimitBinding, type.ToString()));
            }
            Parent = parent;
        }

        public PenTrend Parent { get; private set; }

        public int LimitCount
        {
            get { return _limits.Count; }
        }

        /// <summary>
        /// There is no range check here; an index outside 0..LimitCount-1 throws
        /// ArgumentOutOfRangeException from the List indexer.
        /// </summary>
        public LimitBindingProperties this[int index]
        {
            get { return _limits[index]; }
        }

        public IEnumerator<LimitBindingProperties> GetEnumerator()
        {
            return _limits.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
