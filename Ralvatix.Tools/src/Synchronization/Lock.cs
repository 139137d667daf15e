using System;

namespace Ralvatix.Tools.Synchronization
{
    /// <summary>
    /// Lock structure
    /// </summary>
    public struct Lock : IDisposable
    {
        private ISynchronizer m_synchronizer;
        /// <summary>
        /// Creates a new instance of Lock
        /// </summary>
        /// <param name="synchronizer">Synchronizer to use</param>
        public Lock(ISynchronizer synchronizer)
        {
            // A null synchronizer makes the lock do nothing, both here and in Dispose.
            m_synchronizer = synchronizer; 
            if (m_synchronizer != null)
            {
                m_synchronizer.Lock();
            }
        }

        /// <summary>
        /// Disposes the object, unlocking it
        /// </summary>
        public void Dispose()
        {
            if (m_synchronizer != null)
            {
                m_synchronizer.Unlock();
            }
            // Clearing the field makes a second Dispose on this copy do nothing; copies of the
            // struct still hold the synchronizer.
            m_synchronizer = null;
        }
    }
}
