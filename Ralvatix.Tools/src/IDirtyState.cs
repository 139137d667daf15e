/*
 * Contract for an object whose modified state can be read and set.
 */
namespace Ralvatix.Tools
{
    public interface IDirtyState
    {
        bool IsDirty { get; set; }
    }
}
