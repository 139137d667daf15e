using System;

namespace Ralvatix.Tools.Synchronization
{
    /// <summary>
    /// A single thread Synchronizer
    /// </summary>
    [Serializable]
    public sealed class SingleThreadSynchronizer : ISynchronizer
    {
        /// <summary>
        /// A thread Synchronizer
        /// </summary>
        public static readonly SingleThreadSynchronizer Default = new SingleThreadSynchronizer();

        #region ISynchronizer Members

        /// <summary>
        /// Gets the sync root for this object
        /// </summary>
        public object SyncRoot
        {
            // There is no real lock object, so callers must not pass SyncRoot to lock or Monitor.
            get { return null; }
        }

        /// <summary>
        /// Gets if this object can be synchornized
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Locks the object
        /// </summary>
        public void Lock()
        {
        }

        /// <summary>
        /// Unlocks the object
        /// </summary>
        public void Unlock()
        {
        }
        #endregion

    }
}
