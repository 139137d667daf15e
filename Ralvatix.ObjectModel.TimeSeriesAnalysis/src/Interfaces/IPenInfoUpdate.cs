/*
 * Contract for pushing pen information from event arguments and clearing the information held for
 * one pen type.
 */
using System;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    public interface IPenInfoUpdate
    {
        void UpdatePenInfo(LightPenInfoEventArgs args);
        void ClearPenInfo(Type penType);
    }
}
