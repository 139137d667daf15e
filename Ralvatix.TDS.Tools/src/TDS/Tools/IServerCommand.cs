/*
 * A single-method command contract: DoCommand takes no arguments and returns nothing.
 */
namespace Ralvatix.TDS.Tools
{
    public interface IServerCommand
    {
        void DoCommand();
    }
}
