/*
 * Opens a WebServiceScriptModuleEditor on the script client when it is a WebService and does
 * nothing otherwise; addParam is not used.
 */
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices
{
    public class WebServiceShowScriptHelper : IShowScriptHelper
    {
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            // A null client or any non-WebService client leaves wsClient null.
            var wsClient = client as WebService;
            if (wsClient != null)
            {
                WebServiceScriptModuleEditor wsEditor = new WebServiceScriptModuleEditor();
                wsEditor.EditValue(wsClient);
            }               
        }
    }
}
