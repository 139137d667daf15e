using System;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Where a pen starts drawing: synchronised with the trend (Automatic) or from its own start
    /// time (Customize).
    /// </summary>
    [Serializable]
    public sealed class DrawingTime : ICloneable
    {
        public DrawingStartTimeMode DrawingStartMode { get; set; }

        public DateTime StartTime { get; set; } = DateTime.Now;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
