using System;
using System.ComponentModel;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Editable list of model items that reports each change.
    /// </summary>
    public interface INamelessModelItemBaseCollection<T> : INamelessModelItemReadOnlyCollection<T>
    {
        event CollectionChangeEventHandler CollectionChanged;

        event EventHandler<ModelCollectionChangeEventArgs> ModelCollectionChanged;
    }
}
