using System;
using System.Diagnostics;
using System.Threading;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Environment = System.Environment;
using Thread      = System.Threading.Thread;

namespace Ralvatix.Tools.Synchronization
{
    /// <summary>
    /// Implements periodical calling of routine in separate thread.
    /// </summary>
    public class TimerThread: IDisposable
    {
        /// <summary>
        /// Create <see cref="TimerThread"/> instance without name.
        /// </summary>
        public TimerThread() : this(0, 100, string.Empty)
        {
        }

        /// <summary>
        /// Create <see cref="TimerThread"/> instance with specified name.
        /// </summary>
        public TimerThread(string name) : this(0, 100, name)
        {
        }

        /// <summary>
        /// Create <see cref="TimerThread"/> instance without name.
        /// </summary>
        public TimerThread(int dueTime, int period) : this(dueTime, period, string.Empty)
        {
        }

        /// <summary>
        /// Create <see cref="TimerThread"/> instance with specified name.
        /// </summary>
        public TimerThread(int dueTime, int period, string name)
        {
            // The name must not be null; an empty string is allowed and gives an unnamed thread.
            Constraints.CheckNotNull(name, "name");

            m_period = period;
            m_dueTime = dueTime;
            m_name = name;

            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
            {
                Log.System.TraceData(TraceEventType.Information, 0, m_name);
            }
            if (Log.System.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                Log.System.TraceData(TraceEventType.Verbose, 0, StringUtilities.Format(
                        "TimerThread: {0};{1};{2}{3}{4}", m_name, m_period, m_dueTime, Environment.NewLine, Environment.StackTrace));
            }
        }

        /// <summary>
        /// Periodically occured event.
        /// </summary>
        public event EventHandler Tick;

        /// <summary>
        /// Occured when timer thread is started.
        /// </summary>
        public event EventHandler Started;

        /// <summary>
        /// Occured when timer thread stopped.
        /// </summary>
        public event EventHandler Stopped;

        /// <summary>
        /// Gets or sets period between timer event ocurring.
        /// </summary>
        public int Period
        {
            get { return m_period; }
            set
            {
                if (m_workTimeout == null) throw new ObjectDisposedException(Resources.Strings.ObjectDisposed);
                m_period = value;
                // Setting the event wakes the worker, so it starts a full new wait with the new
                // period at once.
                m_workTimeout?.Set();
            }
        }

        /// <summary>
        /// Gets or sets period before first timer event ocurring.
        /// </summary>
        public int DueTime
        {
            get { return m_dueTime; }
            set { m_dueTime = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether <see cref="TimerThread"/>
        /// should be stopped.
        /// </summary>
        public bool IsStop
        {
            get { return m_isStop; }
            set { m_isStop = value; }
        }

        /// <summary>
        /// Gets event indicating whether work thread is actually started.
        /// </summary>
        public EventWaitHandle StartEvent
        {
            get { return m_startEvent; }
        }

        /// <summary>
        /// Start timer thread execution.
        /// </summary>
        public void Start()
        {
            if (m_workTimeout == null) throw new ObjectDisposedException(Resources.Strings.ObjectDisposed);
            lock (m_sync)
            {
                // Start does nothing while the worker is still running, so calling it twice
                // doesn't start two threads.
                if ((m_workerThread != null) && m_workerThread.IsAlive)
                {
                    return;
                }

                IsStop = false;
                // StartEvent is reset so callers can wait until this new run has raised Started.
                m_startEvent.Reset();
                m_workerThread = new Thread(DoWork) {Name=m_name};
                m_workerThread.Start();
            }
        }

        /// <summary>
        /// Stop timer thread execution.
        /// </summary>
        public void Stop()
        {
            if (m_workTimeout == null) return; 
            // The stop flag is set before the wake-up, so the woken worker sees it and leaves the
            // loop; Join then blocks until Stopped has run.
            IsStop = true;
            m_workTimeout.Set();
            if (m_workerThread != null && m_workerThread != Thread.CurrentThread) m_workerThread.Join();
        }

        /// <summary>
        /// Dispose schuduled work object.
        /// </summary>
        public void Dispose()
        {
            if (m_workTimeout != null)
            {
                // The handle is kept locally because Stop must still be able to set it before it
                // is disposed.
                AutoResetEvent handle = m_workTimeout;
                Stop();
                handle.Dispose();
                m_workTimeout = null;
            }
            if (m_startEvent != null) m_startEvent.Dispose();
        }

        /// <summary>
        /// Called when timer thread work method is executed.
        /// </summary>
        protected void OnTick()
        {
            try
            {
                Tick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Exceptions from Tick handlers are logged and swallowed, so one failing tick does
                // not end the worker.
                Log.TraceError(Log.System, ex, null, false);
            }
        }

        private bool m_isStop;
        private int m_period;
        private int m_dueTime;
        private readonly string m_name;
        private Thread m_workerThread;
        private AutoResetEvent m_workTimeout = new AutoResetEvent(false);
        private readonly EventWaitHandle m_startEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        private readonly object m_sync = new object();

        private void DoWork()
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            try
            {
                Started?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                // StartEvent is set even when a Started handler throws, so threads waiting on it
                // do not block forever.
                m_startEvent.Set();
            }

            try
            {
                // An early wake-up from Stop or a Period change ends the due-time wait, and IsStop
                // is checked before the first tick.
                m_workTimeout.WaitOne(m_dueTime, false);
                if (IsStop) return;
                OnTick();
                while (!IsStop)
                {
                    // Each period is measured from the end of the last tick, so slow handlers push
                    // later ticks back.
                    if (m_workTimeout.WaitOne(m_period, false)) continue;
                    if (!IsStop) OnTick();
                }
            }
            finally
            {
                // Stopped is raised on the worker thread on every way out, including when a
                // handler throws.
                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
