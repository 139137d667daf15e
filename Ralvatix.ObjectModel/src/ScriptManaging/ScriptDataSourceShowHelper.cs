/*
 * Opens the script editor on the model item behind a script client, passing that item to a
 * ScriptModuleEditor when a view controller can be found for the client; without one, nothing
 * happens.
 */
using Ralvatix.ObjectModel.DataSources.ScriptDataSource;
using Ralvatix.ObjectModel.DataSources.ScriptDataSource.Design;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScriptManaging
{
    public class ScriptDataSourceShowHelper : IShowScriptHelper
    {
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            using (ViewController viewController = ViewController.GetViewController(client))
            {
                if (viewController != null)
                {
                    // The 'as' cast gives null when the model item is of another type, and that
                    // null is passed on to EditValue unchanged.
                    ScriptDataSourceDescriptor sdd = viewController.ModelItem as ScriptDataSourceDescriptor;

                    // The editor runs inside the using block, so the view controller is disposed
                    // only after EditValue returns.
                    ScriptModuleEditor editor = new ScriptModuleEditor();
                    editor.EditValue(sdd);
                }
            }
        }
    }
}
