/*
 * Contract for a trend toolbar that moves the shown time by step, by page, to either end or to an
 * exact time. It also controls the vertical bounds, time window, light pen, zoom, synchronization,
 * properties, printing and image saving, and it raises events on update and on project start and
 * stop. The Trend it drives is exposed as a property.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    public interface IAnaliticalTrendToolbar
    {
        string GetTrendName();
        void StepToBack();
        void StepToForward();
        void StepPageToBack();
        void StepPageToForward();

        /// <summary>
        /// Step to extremal history values
        /// </summary>
        void StepToBackEnd();

        /// <summary>
        /// Step to extremal history values
        /// </summary>
        void StepToForwardEnd();

        void GoToTime(DateTime dateTime);
        /// <summary>
        /// SetTopBound and SetBottomBound set explicit values, while this method switches automatic
        /// bounds on or off.
        /// </summary>
        void SetAutoBounds(bool autoBounds);
        void SetTopBound(double bound);
        void SetBottomBound(double bound);
        void SetTimeWindow(TimeInterval timeInterval);
        void SetLightPen(bool enable);
        void SetZooming(bool enable);
        void Synchronize(SynchronizeType type);
        void ShowProperties();
        void Print();
        void PreviewDialog();
        void SaveImage();
        void PageSetting();
        void OnUpdate();

        event EventHandler UpdateEvent;
        event EventHandler ProjectStarted;
        event EventHandler ProjectStopped;
        bool IsDesignMode();
        DateTime GetTime();
        TimeInterval GetTimeWindow();
        string GetTimeWindowText();
        void ShowPensPager();
        void HidePensPager();
        Trend Trend { get; }
    }
}
