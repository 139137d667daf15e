/*
 * Forwards every enumerator call to an inner enumerator while holding a Monitor lock on a
 * caller-supplied object, entered in the constructor and exited once in Dispose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Перечислитель, который держит объект синхронизации от создания до Dispose, так что
    /// писатели ждут конца перечисления.
    /// </summary>
    internal sealed class ThreadSynchronizedCollection<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> m_inner;
        private readonly object m_sync;
        private bool m_disposed;

        public ThreadSynchronizedCollection(IEnumerator<T> inner, object sync)
        {
            m_inner = inner;
            m_sync = sync;
            // Monitor locks belong to a thread, so Dispose must run on the thread that constructed
            // this enumerator.
            Monitor.Enter(m_sync);
        }

        public T Current
        {
            get { return m_inner.Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return m_inner.MoveNext();
        }

        public void Reset()
        {
            m_inner.Reset();
        }

        public void Dispose()
        {
            // Guarding repeated Dispose calls keeps Monitor.Exit from running twice for one Enter.
            if (m_disposed)
                return;
            m_disposed = true;
            m_inner.Dispose();
            Monitor.Exit(m_sync);
        }
    }
}
