/*
 * Wraps a parameterless callback as an IServerCommand; DoCommand simply invokes it whenever the
 * caller chooses.
 */
namespace Ralvatix.TDS.Tools
{
    public class ServerCommandSimple : IServerCommand
    {
        private SMDelegate _pFunc;

        public delegate void SMDelegate();

        public ServerCommandSimple(SMDelegate pFunc)
        {
            _pFunc = pFunc;
        }

        public void DoCommand()
        {
            _pFunc();
        }
    }
}
