/*
 * Opens the script editor for one condition script handler of an alarm condition type. The
 * client's owner must be a ProjectItemBoundObject with an owner; that owner's view controller
 * model item is cast to AttributeAlarmConditionType, and addParam names the script module. An
 * already open window for the handler is shown again; otherwise a new editor view is created.
 */
using System;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.Scripting;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ConditionManaging.Design;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
    public class ConditionScriptHandlerShowScriptHelper : IShowScriptHelper
    {
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            ProjectItemBoundObject objTag = client.OwnerObject as ProjectItemBoundObject;
            if (objTag != null && objTag.Owner != null)
            {
                using (ViewController vc = ViewController.GetViewController(objTag.Owner))
                {
                    // Throws InvalidCastException if the model item is of another type; the view
                    // controller is disposed when the block ends.
                    AttributeAlarmConditionType aac = (AttributeAlarmConditionType)vc.ModelItem;
                    ConditionScriptHandlerCollection handlers = aac.ScriptHandlers;
                    ConditionScriptHandler handler = null;
                    string findScriptModule = addParam as string;
                    if (!string.IsNullOrEmpty(findScriptModule) && handlers != null && handlers.Count > 0)
                    {
                        foreach (ConditionScriptHandler cSH in handlers)
                        {
                            string[] scrModName = findScriptModule.Split('.');
                            // Only the last dot-separated part of the module name is compared, and
                            // the first match wins; for example, "Conditions.Pump.OnAlarm" matches
                            // a handler named "OnAlarm".
                            if (cSH.Name == scrModName[scrModName.Length - 1])
                            {
                                handler = cSH;
                                break;
                            }
                        }
                        // If no handler matched, there is no script to show.
                        if (handler == null)
                            return;
                        IWnd pane = Shell.Instance.GetWnd(handler);
                        if (pane != null)
                        {
                            pane.Show();
                        }
                        else
                        {
                            // The new view hides the list of client methods in its editor.
                            ConditionScriptTextEditorView tabPage = new ConditionScriptTextEditorView(handler);
                            tabPage.EditorControl.IsClientMethodsShow = false;
                        }
                    }
                }
            }
        }
    }
}
