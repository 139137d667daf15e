/*
 * Receives the BoundValue that reported an attribute change.
 */
namespace Ralvatix.Tools.Binding
{
    public interface IValueChangedCallback
    {
        void OnAttributeChanged(BoundValue sender);
    }
}
