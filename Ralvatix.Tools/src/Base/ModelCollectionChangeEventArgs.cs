using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Data of a model collection change: the old and the new slot as index/element pairs.
    /// </summary>
    public class ModelCollectionChangeEventArgs : EventArgs
    {
        public ModelCollectionChangeEventArgs(ModelCollectionChangeAction action, KeyValuePair<int, object> oldElement, KeyValuePair<int, object> newElement)
        {
            Action = action;
            OldElement = oldElement;
            NewElement = newElement;
        }

        public ModelCollectionChangeAction Action { get; private set; }

        public KeyValuePair<int, object> OldElement { get; private set; }

        public KeyValuePair<int, object> NewElement { get; private set; }
    }
}
