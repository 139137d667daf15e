using System;
using System.Threading;

namespace Ralvatix.Tools.Synchronization
{
    /// <summary>
    /// A multy thread Synchronizer
    /// </summary>
    public sealed class MultyThreadSynchronizer: ISynchronizer
    {
        private readonly Object m_syncRoot = new Object();

        #region ISynchronizer Members

        /// <summary>
        /// Gets the sync root for this object
        /// </summary>
        public Object SyncRoot
        {
            get { return m_syncRoot; }
        }

        /// <summary>
        /// Gets if this object can be synchornized
        /// </summary>
        public Boolean IsSynchronized
        {
            get { return true; }
        }

        /// <summary>
        /// Locks the object
        /// </summary>
        public void Lock()
        {
            // Monitor is reentrant, so every Lock, including nested ones on the same thread, needs
            // a matching Unlock on that thread.
            Monitor.Enter(m_syncRoot);
        }

        /// <summary>
        /// Unlocks the object
        /// </summary>
        public void Unlock()
        {
            // Exit throws if the calling thread does not hold the monitor.
            Monitor.Exit(m_syncRoot);
        }

        #endregion

    }
}
