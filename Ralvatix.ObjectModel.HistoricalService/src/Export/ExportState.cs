/*
 * Holds the state of one export: the target name, the option flags and timestamps, a per-pen store
 * of trend value lists and an optional progress window. StartProgress creates the window only when
 * IsVisibleProgress is already true. Until then the progress methods do nothing, so export code
 * can call them in either case. GetTrendValues creates and stores an empty list the first time a
 * pen is requested, so later callers share and fill that same list.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    public class ExportState
    {
        private readonly string m_fullName;
        /// <summary>
        /// Stays null unless StartProgress runs while IsVisibleProgress is true.
        /// </summary>
        private ExportProgress m_progress;

        private readonly Dictionary<ExporterPenInfo, List<TrendValue>> m_trendValues =
            new Dictionary<ExporterPenInfo, List<TrendValue>>(10);
        
        public ExportState(string fullName)
        {
            m_fullName = fullName;
        }

        public string FullName
        {
            get { return m_fullName; }
        }

        public bool IsVisibleProgress { get; set; }
        public bool IsCancel { get; set; }
        public int CurrentFetchRowCount { get; set; }
        public DateTime[] TimeData { get; set; }
        public bool OuttypeQuality { get; set; }


        public void StartProgress()
        {
            // IsVisibleProgress must be set before this call, because the flag is read only here.
            if (IsVisibleProgress)
                m_progress = new ExportProgress(this);
        }

        public void CorrectSteps(int steps)
        {
            if(m_progress != null)
                m_progress.CorrectSteps(steps);
        }

        public void SetOperationName(string name)
        {
            // Passes zero as the step maximum.
            if(m_progress != null)
                m_progress.SetOperationName(name, 0);
        }

        public void SetOperationName(string name, int maxSteps)
        {
            if(m_progress != null)
                m_progress.SetOperationName(name, maxSteps);
        }

        public void Progress(int steps)
        {
            if(m_progress != null)
                m_progress.Progress(steps);
        }

        public void StopProgress()
        {
            if(m_progress != null)
                m_progress.StopProgress();
        }

        public bool AskToTryAgain(Exception e)
        {
            return ExportAskToRetryForm.AskRetry(e);
        }

        public List<TrendValue> GetTrendValues(ExporterPenInfo penInfo)
        {
            // Uses a default initial capacity of 100 for a newly created list.
            return GetTrendValues(penInfo, 100);
        }

        public List<TrendValue> GetTrendValues(ExporterPenInfo penInfo, int capacity)
        {
            List<TrendValue> values;
            // For example, the first call for a pen adds a new empty list under that key, and a
            // second call for an equal key returns that same instance.
            if(!m_trendValues.TryGetValue(penInfo, out values))
            {
                values = new List<TrendValue>(capacity);
                m_trendValues[penInfo] = values;
            }
            return values;
        }

        public void SetTrendValues(ExporterPenInfo penInfo, List<TrendValue> values)
        {
            // Adds the list for a new key or replaces the stored list, so lists returned earlier
            // for this pen are no longer held here.
            m_trendValues[penInfo] = values;
        }
    }
}
