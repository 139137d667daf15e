/*
 * Watches system-wide user input on a dedicated thread and raises an event when no input has
 * arrived for IdleTimeout minutes. On the next input it raises a second event and waits for that
 * handler to report a passed password check before watching for idleness again. The two waits form
 * a state machine held in m_internalState, which the watcher thread reads and the event-completion
 * handlers write. Callers get the shared instance, set IdleTimeout to a nonzero value, then call
 * Start; with IdleTimeout at zero, Start and Stop do nothing.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Ralvatix.Tools.Logging;
using System.Runtime.InteropServices;

namespace Ralvatix.SCADA.Core.Desktops
{
    public class IdleTimeoutWatcher
    {
        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTime;
            public static readonly int SizeOf = Marshal.SizeOf(typeof(LASTINPUTINFO));
        }

        [DllImport("user32.dll", SetLastError = false)]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        enum IdleTimeWatcherState
        {
            WaitForUserActivity,
            WaitForUserIdleTimeout
        };

        public delegate void OnIdleTimeoutElapsed();
        public event OnIdleTimeoutElapsed OnIdleTimeoutElapsedEvent;

        public delegate void OnUserActivityAfterIdleTimeout(ref OnUserActivityAfterIdleTimeoutEventArgs arg);
        public event OnUserActivityAfterIdleTimeout OnUserActivityAfterIdleTimeoutEvent;

        readonly ManualResetEvent m_stopEvent = new ManualResetEvent(false);
        Thread m_watcherTrhead;
        static IdleTimeoutWatcher m_inst;
        volatile IdleTimeWatcherState m_internalState;

        public int IdleTimeout
        {
            get;
            set;
        }

        protected IdleTimeoutWatcher()
        {
            m_internalState = IdleTimeWatcherState.WaitForUserIdleTimeout;
            IdleTimeout = 0;
            // Each pass waits up to 100 ms for the stop signal, runs one state check and sleeps a
            // second, so Stop takes effect within about 1.1 s of the current pass ending.
            m_watcherTrhead = new Thread(() =>
            {
                while (true)
                {
                    if (m_stopEvent.WaitOne(100))
                        break;

                    switch (m_internalState)
                    {
                        case IdleTimeWatcherState.WaitForUserActivity:
                            WaitForUserActivity();
                            break;
                        case IdleTimeWatcherState.WaitForUserIdleTimeout:
                            WaitForUserIdleTimeout();
                            break;
                    }

                    Thread.Sleep(1000);
                }
            });
        }


        public static IdleTimeoutWatcher Instance()
        {
            m_inst = m_inst ?? new IdleTimeoutWatcher();
            return m_inst;
        }

        private void WaitForUserActivity()
        {
            if (Last() < IdleTimeout)
            {
                // The BackgroundWorker has no DoWork handler, so it completes at once and its
                // completion handler is raised through the watcher thread's synchronization
                // context; the watcher thread blocks on completedEvent until that handler has run.
                var completedEvent = new ManualResetEvent(false);

                var onUserActivityAfterIdleTimeoutEventArgs = new OnUserActivityAfterIdleTimeoutEventArgs();
                var onUserActivity = new BackgroundWorker();
                onUserActivity.RunWorkerCompleted += (o, e) =>
                {
                    if (OnUserActivityAfterIdleTimeoutEvent == null)
                        Log.TraceWarning(Log.System, new Exception("failed to handle OnUserActivityAfterIdleTimeoutEvent"));
                    else
                    {
                        OnUserActivityAfterIdleTimeoutEvent(ref onUserActivityAfterIdleTimeoutEventArgs);
                        // Without a passed check, or without a subscriber, the state stays
                        // unchanged and the event is raised again on the next pass while recent
                        // input continues.
                        if (onUserActivityAfterIdleTimeoutEventArgs.PasswordCheckOk)
                            m_internalState = IdleTimeWatcherState.WaitForUserIdleTimeout;
                    }
                    completedEvent.Set();
                };
                onUserActivity.RunWorkerAsync();

                completedEvent.WaitOne();
            }
        }

        private void WaitForUserIdleTimeout()
        {
            if (Last() >= IdleTimeout)
            {
                var idleCompletedEvent = new ManualResetEvent(false);
                var onIdleTimeoutElapsed = new BackgroundWorker();
                onIdleTimeoutElapsed.RunWorkerCompleted += (o, e) =>
                {
                    if (OnIdleTimeoutElapsedEvent == null)
                        Log.TraceWarning(Log.System, new Exception("failed to handle OnIdleTimeoutElapsedEvent"));
                    else
                    {
                        OnIdleTimeoutElapsedEvent();
                        // The state switches only when a handler exists; with no subscriber a
                        // warning is logged and the timeout is checked again on the next pass.
                        m_internalState = IdleTimeWatcherState.WaitForUserActivity;
                    }
                    idleCompletedEvent.Set();
                };
                onIdleTimeoutElapsed.RunWorkerAsync();

                idleCompletedEvent.WaitOne();
            }
            else
            {
                m_internalState = IdleTimeWatcherState.WaitForUserIdleTimeout;
            }
        }

        public void Start()
        {
            if (m_watcherTrhead.ThreadState == System.Threading.ThreadState.Unstarted && IdleTimeout != 0)
            {
                m_stopEvent.Reset();
                m_watcherTrhead.Start();
            }
        }

        public void Stop()
        {
            if (IdleTimeout != 0)
                m_stopEvent.Set();
        }

        /// <summary>
        /// Returns whole minutes since the last input. For example, 150000 ms since the last input
        /// gives 150000 / 1000 / 60 = 2; a failed call leaves the result at 0.
        /// </summary>
        private int Last()
        {
            var result = 0;
            var lastInputInfo = new LASTINPUTINFO();
            // GetLastInputInfo requires cbSize to hold the structure size before the call; dwTime
            // then receives the tick count of the last input event.
            lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
            lastInputInfo.dwTime = 0;

            var systemTickCount = Environment.TickCount;

            if (GetLastInputInfo(ref lastInputInfo))
            {
                var lastInputTick = (int)lastInputInfo.dwTime;
                result = Math.Abs(systemTickCount - lastInputTick);
            }

            if (result <= 0)
                return 0;
            return result / 1000 / 60;
        }
    }
}
