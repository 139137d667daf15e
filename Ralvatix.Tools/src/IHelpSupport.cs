/*
 * Reports whether help is available and its file, with a settable help topic.
 */
namespace Ralvatix.Tools
{
    public interface IHelpSupport
    {
        bool IsHelpAvailable { get; }
        string HelpFile { get; }
        string HelpTopic { get; set; }
    }
}
