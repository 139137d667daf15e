using System;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Provides state persister service
    /// </summary>
    public interface IPersistenceService
    {
        bool IsDirty { get; }
        /// <summary>
        /// Save takes a context object from the caller, and IsDirty reports unsaved changes.
        /// </summary>
        void Save(Object context);
    }
}
