using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.ObjectModel.WebServiceBase.Editors;
using Ralvatix.ObjectModel.WebServiceBase.Services;

namespace Ralvatix.ObjectModel.WebServices
{
    /// <summary>
    /// Opens a web service's script from the script browser, as the older model's helper does.
    /// </summary>
    public class WebSvcShowScriptHelper : IShowScriptHelper
    {
        /// <summary>
        /// Any client that is not a ServiceDescriptor is ignored; otherwise a new editor instance
        /// opens its script each call.
        /// </summary>
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            var service = client as ServiceDescriptor;
            if (service != null)
            {
                new WebSvcScriptModuleEditor().EditValue(service);
            }
        }
    }
}
