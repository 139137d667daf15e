using System.ComponentModel;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Provides operations for calling associating object.
    /// </summary>
    public interface INamelessModelItem : IDirtyState, IReadOnlyState, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the undo policy.
        /// </summary>
        Ralvatix.Tools.UndoServices.UndoPolicy UndoPolicy { get; }
    }
}
