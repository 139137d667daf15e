/*
 * Opens a macro's script: the view controller found for the client edits the script directly when
 * it implements IScriptShown, otherwise runs its default verb, and is disposed afterwards;
 * addParam is not used.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core.Macros
{
    public class MacroScriptShowHelper : IShowScriptHelper
    {
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            using (ViewController viewController = ViewController.GetViewController(client))
            {
                var scriptShown = viewController as IScriptShown;
                if (scriptShown != null)
                {
                    scriptShown.EditScript(null);
                }
                else if (viewController != null)
                {
                    viewController.DoVerb(viewController.DefaultVerb);
                }
            }
        }
    }
}
