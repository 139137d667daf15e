using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.XamlPresentation
{
    /// <summary>
    /// Вспомогательный класс для вывода скриптов у класса XamlPresentation.
    /// </summary>
    public class XamlPresentationShowHelper : IShowScriptHelper
    {
        /// <summary>
        /// The client must be a XamlView; the controller comes from its owning presentation and is
        /// disposed afterwards.
        /// </summary>
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            using (ViewController viewController =
                   ViewController.GetViewController(((XamlView)client).Owner))
            {
                IScriptShown scriptShown = (viewController as IScriptShown);
                if (scriptShown != null)
                {
                    // Null is passed when editing the script.
                    scriptShown.EditScript(null);
                }
                else if (viewController != null)
                {
                    // Если предстовление не поддерживает интерфейса IScriptShown,
                    // то просто выполняем DefaultVerb этого ViewController.
                    viewController.DoVerb(viewController.DefaultVerb);
                }
            }
        }
    }
}
