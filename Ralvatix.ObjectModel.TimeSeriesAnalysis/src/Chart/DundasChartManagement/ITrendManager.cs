/*
 * Contract for a disposable manager that feeds a chart from two data providers, one for alarms and
 * one for trends. Each provider lists its pens, and each pen can be asked for a data range or a
 * single reading at a given time. The same contract covers limit lines per pen, looked up by int
 * limit type, along with the visible time window, light pen and zoom switches, and per-pen
 * visibility, filling and automatic limits. Two events report chart refreshes and asynchronous pen
 * property changes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public interface ITrendManager : IDisposable
    {
        void Initialize();

        void DeInitialize();

        void UpdateAlarmDataProvider(DateTime dateTime);

        void UpdateTrendDataProvider(DateTime dateTime);

        DateTime GetFirstTime();

        DateTime GetLastTime();

        TimeSpan GetTimeSpan(DateTime dateTime);

        /// <summary>
        /// The single-argument overload leaves the alignment choice to the implementer, while this
        /// one lets the caller decide it.
        /// </summary>
        TimeSpan GetTimeSpan(DateTime dateTime, bool useAlignment);

        PenInfo[] GetAlarmDataProviderPens();

        /// <summary>
        /// Returns the pen's data range and also hands back a timestamp through oldAlarmDateTime,
        /// so callers get both from one call.
        /// </summary>
        PenDataRangeInfo GetAlarmDataProviderData(PenInfo penInfo, out DateTime oldAlarmDateTime);

        PenInfo[] GetTrendDataProviderPens();

        PenDataRangeInfo GetTrendDataProviderData(PenInfo penInfo, out DateTime oldTrendDateTime);

        /// <summary>
        /// Limit kinds are identified by plain int codes, which are passed as limitType to the
        /// three limit queries below.
        /// </summary>
        int[] GetLimitTypes();

        bool LimitIsAssigned(PenInfo penInfo, int limitType);

        double GetLimitValue(PenInfo penInfo, int limitType);

        /// <summary>
        /// The dash style is the return value, while colour and width come back through out
        /// parameters, so one call describes the whole limit line.
        /// </summary>
        DashStyle GetLimitLineStyle(PenInfo penInfo, int limitType, out System.Drawing.Color color, out float width);

        void PensLimitScaleModeToAutomatic(bool reset);

        void PensDrawingTimeToAutomatic(bool reset, DateTime currentTimePoint, DateTime dateTimeNearestToNow);

        DateTime RestorePenProperties(DateTime currentTimePoint);

        void SetDrawingTimePen(PenInfo penInfoDst, PenInfo penInfoSrc);

        /// <summary>
        /// Both the time of the value and the value itself come back through out parameters, and
        /// the value arrives as text rather than a number.
        /// </summary>
        void UpdateAlarmPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value);

        void UpdateTrendPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value);

        /// <summary>
        /// Chart refreshed.
        /// </summary>
        event EventHandler<PropertyChangedEventArgs> Changed;

        /// <summary>
        /// Pen properties changed.
        /// </summary>
        event PropertyChangedEventHandler PenAsyncPropertyChanged;

        string[] GetTimeWindowDescriptions();

        string GetTimeWindowDescription();

        int GetTimeWindowValue();

        int SetTimeWindow(string description, int value);

        void SetLightPenEnable(bool enable);

        void SetLightPenZoom(bool enable);

        void SetAutoLimits(Guid penId, double loLimitValue, double hiLimitValue, bool autoLimit);

        void ChangePenVisible(Guid penId);

        void ChangePenShowFilling(Guid penId);

        void SetPenInfo(PenInfo penInfo);

        void SetTrendInfo(TrendInfo trendInfo);

        TrendInfo TrendInfo { get; }

        PenInfo[] AlarmPens { get; }

        PenInfo[] TrendPens { get; }

        PenInfo[] Pens { get; }
    }
}
