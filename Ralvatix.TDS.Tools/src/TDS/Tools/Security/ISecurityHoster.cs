/*
 * Lets a host be handed a security configurator through a write-only property.
 */
using System.Windows.Forms;
using Ralvatix.Tools;

namespace Ralvatix.TDS.Tools.Security
{
    public interface ISecurityHoster
    {
        ISecurityConfigurator SecurityModule
        {
            set;
        }

    }
}
