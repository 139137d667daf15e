/*
 * Contract for reporting whether help exists and for showing it.
 */
namespace Ralvatix.Tools
{
    public interface IHelpAvailable
    {
        bool IsHelpAvailable { get; }

        void ShowHelp();
    }
}
