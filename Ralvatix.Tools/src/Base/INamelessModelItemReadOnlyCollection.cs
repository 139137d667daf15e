using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Read-only list of model items that reports edits of the list or of its items.
    /// </summary>
    public interface INamelessModelItemReadOnlyCollection<T> : IList<T>, IBaseCollection<T>, IDirtyState
    {
        event PropertyChangedEventHandler CollectionOrChildPropertiesChanged;
    }
}
