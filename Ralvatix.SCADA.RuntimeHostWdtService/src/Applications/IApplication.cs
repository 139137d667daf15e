/*
 * Name and command-line arguments of a monitored application.
 */
namespace Ralvatix.SCADA.RuntimeHostWdtService.Applications
{
    public interface IApplication
    {
        string AppName { get; set; }

        string GetArguments();
    }
}
