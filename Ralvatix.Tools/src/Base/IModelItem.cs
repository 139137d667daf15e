/*
 * Combines naming, dirty, read-only and change-notification contracts for model items that have an
 * owner.
 */
using System.ComponentModel;

namespace Ralvatix.Tools.Base
{
    public interface IModelItem : INamed, INamelessModelItem, IDirtyState, IReadOnlyState, INotifyPropertyChanged
    {
        IModelItemOwner Owner { get; }
    }
}
