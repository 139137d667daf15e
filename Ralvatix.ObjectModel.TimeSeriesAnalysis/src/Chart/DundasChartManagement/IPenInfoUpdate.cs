/*
 * Contract for pushing a pen's light-pen reading, refreshing all pens and clearing shown pen info.
 */
using System;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public interface IPenInfoUpdate
    {
        void UpdateLightPenInfo(Guid penId, DateTime dateTime, string value);

        void UpdatePens();

        void ClearPenInfo();
    }
}
