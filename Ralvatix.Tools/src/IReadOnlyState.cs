/*
 * Read-only state for a whole object and for each property, with a change event.
 */
using System.ComponentModel;

namespace Ralvatix.Tools
{
    public interface IReadOnlyState
    {
        event PropertyChangedEventHandler IsReadOnlyChanged;
        bool IsReadOnly { get; }
        bool GetPropertyReadOnlyState(string propertyName);
    }
}
