using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralvatix.Tools.Synchronization
{
    /// <summary>
    /// A class that can pass a signal over threads.
    /// </summary>
    /// <typeparam name="T">The type of the signal.</typeparam>
    public class Signal<T> : ISignal<T>, IDisposable
    {
        ~Signal()
        {
            if (!m_isDisposabled)
            {
                Dispose();
            }
        }

        #region ISignalExchange<T> Members

        /// <summary>
        /// Waits forever on the singal.
        /// </summary>
        /// <returns>Received signal.</returns>
        public T Receive()
        {
            // Each thread gets its own event, so one Send wakes every thread that has ever
            // received from this signal.
            AutoResetEvent wait   = GetEvents();

            wait.WaitOne();
            wait.Reset();
            // The buffer is read outside the lock, so a Send that follows at once can replace the
            // value before it is returned.
            return m_buffer;
        }

        /// <summary>
        /// Waits on the singal until the specified milliseconds elapses.
        /// </summary>
        /// <param name="timeOut">The number of milliseconds to wait,
        /// or System.Threading.Timeout.Infinite (-1) to wait indefinitely.</param>
        /// <returns>Received signal, or the last sent signal if time is out.</returns>
        public T Receive(int timeOut)
        {
            AutoResetEvent wait   = GetEvents();

            // On timeout the last value sent (or the default value) is returned; callers can't
            // tell a timeout from a new signal.
            wait.WaitOne(timeOut);
            wait.Reset();
            return m_buffer;
        }

        /// <summary>
        /// Sends a signalto all waiting threads and reset exit wait state.
        /// </summary>
        /// <param name="signal">Signal to send.</param>
        public void Send(T signal)
        {
            lock (m_sync)
            {
                m_buffer = signal;
                // An event stays set until its thread receives, so a thread that was not waiting
                // sees this signal the next time it calls Receive.
                foreach (AutoResetEvent sync in m_events.Values)
                {
                    sync.Set();
                }
            }
        }

        #endregion

        private T m_buffer;
        private Dictionary<int, AutoResetEvent> m_events = new Dictionary<int,AutoResetEvent>();
        private volatile object m_sync = new object();
        private bool m_isDisposabled;

        private AutoResetEvent GetEvents()
        {
            int id = Thread.CurrentThread.ManagedThreadId;
            AutoResetEvent result;

            lock (m_sync)
            {
                if (!m_events.ContainsKey(id))
                {
                     // A thread's event is created on its first Receive and stays registered for
                     // the life of the signal.
                     result = new AutoResetEvent(false);
                     m_events.Add(id, result);
                }
                else
                {
                    result = m_events[id];
                }
            }
            return result;
        }

        /// <summary>
        /// Dispose AutoResetEvents
        /// </summary>
        public void Dispose()
        {
            foreach (AutoResetEvent sync in m_events.Values)
            {
                sync.Dispose();
            }
            m_isDisposabled = true;
        }
    }
}
