using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.GraphicEngine.Manager
{
    /// <summary>
    /// Class responsible for initializing assembly.
    /// </summary>
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        /// <summary>
        /// Registers the user-interface commands when the assembly is loaded.
        /// </summary>
        public void Initialize()
        {
            UICommandsRegistrator.Register();
        }
    }
}
