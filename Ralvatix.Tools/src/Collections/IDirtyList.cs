using System.Collections.Generic;

namespace Ralvatix.Tools.Collections
{
    /// <summary>
    /// A list that keeps track of unsaved changes.
    /// </summary>
    public interface IDirtyList<T> : IList<T>, IDirtyState
    {
    }
}
