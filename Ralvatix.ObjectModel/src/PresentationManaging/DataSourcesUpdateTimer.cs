/*
 * Raises the TimerTick event every 250 ms while the owning project item is running. A design-mode
 * change to Starting creates and starts a TimerThread, and a change to Stopping disposes it. Each
 * tick is forwarded to TimerTick subscribers, and any exception they throw is logged.
 */
using System;
using System.Diagnostics;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.PresentationManaging
{
    [Serializable]
    internal sealed class DataSourcesUpdateTimer : ProjectItemBoundObject, IDataSourcesUpdateTimer
    {
        public static readonly Guid Id = new Guid("113C578C-06BC-4b84-9CE0-7C918BCD8A22");
        #region Constructors
        public DataSourcesUpdateTimer() { }
        #endregion

        private DataSourcesUpdateTimer(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);
            // Other states leave the timer as it is.
            switch (state)
            {
                case ProjectItemState.Starting:
                    StartTimer();
                    break;
                case ProjectItemState.Stopping:
                    StopTimer();
                    break;
            }
        }

        #region IDataSourcesUpdateTimer implementation
        /// <summary>
        /// Only IDataSourcesUpdateTimer is answered; any other type returns null without asking the
        /// base class.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDataSourcesUpdateTimer))
                return this;
            return null;
        }

        /// <summary>
        /// Used as both the first delay and the repeat period of the timer.
        /// </summary>
        const int TimerPeriod = 250;
        TimerThread m_timer;
        public event EventHandler TimerTick;

        private void StartTimer()
        {
            m_timer = new TimerThread(TimerPeriod, TimerPeriod, "Ralvatix.ObjectModel.PresentationManaging.DataSourcesUpdateTimer");
            m_timer.Tick += OnTick;
            m_timer.Start();
        }

        private void StopTimer()
        {
            // Clearing the field before Dispose makes a repeated stop see null and do nothing.
            TimerThread timer = m_timer;
            if (timer != null)
            {
                m_timer = null;
                timer.Dispose();
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            try
            {
                // Copying the delegate first means a handler removed on another thread cannot
                // leave a null to invoke.
                EventHandler tick = TimerTick;
                if (tick != null)
                    tick(this, EventArgs.Empty);
            }
            catch (Exception error)
            {
                // Handler errors are traced, not rethrown, so they do not pass back into
                // TimerThread.
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, error);
            }
        }
        #endregion
    }
}
