using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Trend region information
    /// </summary>
    [Serializable]
    public class TrendRegion : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrendRegion"/> class.
        /// </summary>
        public TrendRegion()
        {
            // Guid.Empty marks a split node that holds FirstRegion and SecondRegion. A
            // default-constructed region therefore starts as a split node with no children.
            TrendId = Guid.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendRegion"/> class.
        /// </summary>
        /// <param name="trendId">Trend id</param>
        public TrendRegion(Guid trendId)
        {
            TrendId = trendId;
        }

        /// <summary>
        /// Gets or sets first region
        /// </summary>
        public TrendRegion FirstRegion { get; set; }

        /// <summary>
        /// Gets or sets second region
        /// </summary>
        public TrendRegion SecondRegion { get; set; }

        /// <summary>
        /// IsVerticalSplitter is needed for saving splitter properties in designer
        /// </summary>
        public bool IsVerticalSplitter { get; set; }

        /// <summary>
        /// SplitterPosition is needed for saving splitter properties in designer
        /// </summary>
        public float SplitterPosition { get; set; }

        /// <summary>
        /// Gets or sets trend id
        /// if it's Guid.Empty value - it's subpanel, otherwise it's trend panel
        /// </summary>
        public Guid TrendId
        {
            get;
            set;
        }

        /// <summary>
        /// Make a deep copy of trend region structure
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies the orientation, the position and the id. Children are cloned
            // again only for split nodes, so each split node in the copy gets its own subtree.
            var newTrendRegion = (TrendRegion)MemberwiseClone();

            if (TrendId == Guid.Empty)
            {
                if (newTrendRegion.FirstRegion != null)
                {
                    newTrendRegion.FirstRegion = (TrendRegion)newTrendRegion.FirstRegion.Clone();
                }
                if (newTrendRegion.SecondRegion != null)
                {
                    newTrendRegion.SecondRegion = (TrendRegion)newTrendRegion.SecondRegion.Clone();
                }
            }
            return newTrendRegion;
        }

        /// <summary>
        /// Walks the region tree and remaps the trend ids found in leaves. Leaf ids missing from
        /// guidMap are kept as they are. guidMap must not be null whenever a leaf is reached.
        /// </summary>
        public void ReplaceIds(Dictionary<Guid, Guid> guidMap)
        {
            if (TrendId == Guid.Empty)
            {
                if (FirstRegion != null)
                    FirstRegion.ReplaceIds(guidMap);
                if (SecondRegion != null)
                    SecondRegion.ReplaceIds(guidMap);
            }
            else if (guidMap.ContainsKey(TrendId))
                TrendId = guidMap[TrendId];
        }
    }
}
