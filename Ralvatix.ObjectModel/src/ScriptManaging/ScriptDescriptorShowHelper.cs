/*
 * Shows a script by running the default verb of the view controller found for the script client,
 * and does nothing when no controller is found.
 */
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScriptManaging
{
    public class ScriptDescriptorShowHelper : IShowScriptHelper
    {
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            using (ViewController viewController = ViewController.GetViewController(client))
            {
                if (viewController != null)
                {
                    // The verb runs inside the using block, so the controller is disposed only
                    // after the verb returns.
                    viewController.DoVerb(viewController.DefaultVerb);
                }
            }
        }
    }
}
