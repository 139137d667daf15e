/*
 * Carries a pen, a point in time and the string values taken at that time as the payload of an
 * event.
 */
namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    using System;
    using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

    public class LightPenInfoEventArgs : EventArgs
    {      
        public LightPenInfoEventArgs(Pen pen, DateTime time, string[] values)
        {
            Pen = pen;
            Time = time;
            // The array reference is stored as given, so later changes by the caller show through
            // Values.
            Values = values;
        }

        public Pen Pen { get; set; }
        public DateTime Time { get; set; }
        public string[] Values { get; set; }
    }
}
