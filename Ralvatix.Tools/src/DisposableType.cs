using System;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Represents base class for all disposable classes.
	/// </summary>
	[Serializable]
	public abstract class DisposableType : IDisposable
	{
		/// <summary>
		/// The flag is not serialized, so a deserialized instance always starts as not disposed.
		/// </summary>
		[NonSerialized]
        private bool m_disposed;
		
		~DisposableType()
		{
            // The finalizer only runs if Dispose() did not suppress it. The flag is set before the
            // override runs, so Dispose(false) is called at most once.
            if (!m_disposed)
            {
                m_disposed = true;
                Dispose(false);
            }
		}
		
        /// <summary>
        /// Gets a value indicating whether the object does not null and live.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        protected bool Disposed
        {
            get { return m_disposed; }
        }

		/// <summary>
        /// Releases the unmanaged resources used and optionally releases the managed resources.
		/// </summary>
		public void Dispose()
		{
			if (!m_disposed)
			{
                // The flag is set before calling the override, so a re-entrant or repeated Dispose
                // call returns at once.
                m_disposed = true;
				Dispose(true);
				// If Dispose(true) throws, finalization is not suppressed, but the flag is already
				// set and the finalizer skips cleanup.
				GC.SuppressFinalize(this);
			}
		}

        /// <summary>
        /// Closes this instance and releases all resources.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Set all object resources as deleted.
        /// </summary>
        protected void SetDisposed()
        {
            // This marks the object as disposed without calling Dispose(bool). A later Dispose or
            // finalizer then performs no cleanup.
            m_disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
