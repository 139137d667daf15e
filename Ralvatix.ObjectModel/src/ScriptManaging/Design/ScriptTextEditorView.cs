/*
 * Editor view for a bound-value-based script module. The constructor sets up the inherited editor
 * control: visible sections, tabs, module, user code, breakpoints and read-only state. Save writes
 * edited code back to the module. Both the constructor and Save cast the module to
 * BoundValueBasedScriptModule, so other module types throw InvalidCastException.
 */
namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
    using Ralvatix.ObjectModel.Views;
    using Ralvatix.Tools.Scripting;

    public sealed class ScriptTextEditorView : ScriptTextEditorViewBase
    {
        public ScriptTextEditorView(ScriptModule scriptModule, string scriptTitle)
            : base(scriptModule, scriptTitle)
        {
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(scriptModule, "scriptModule");            

            // Four section groups are combined as flags to choose which sections the editor shows.
            EditorControl.SectionsView = Tools.Scripting.ScriptEditor.ScriptSectionsView.Events | Tools.Scripting.ScriptEditor.ScriptSectionsView.Other | 
                                         Tools.Scripting.ScriptEditor.ScriptSectionsView.Properties | Tools.Scripting.ScriptEditor.ScriptSectionsView.DataSourcesAndParameters;
            EditorControl.LoadScriptInTabs();
            EditorControl.ScriptModule = scriptModule;
            EditorControl.ScriptCode = ((Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)scriptModule).UserCode;

            EditorControl.UnAdvaceBreakpointsEvents();
            EditorControl.ScriptAlgorithmId = System.Guid.Empty;
            EditorControl.LoadBreakPoints();

            // Read-only state follows the module's Client, which is passed with the single name
            // "ScriptModule".
            EditorControl.SetReadOnlyState(scriptModule.Client, new string[] { "ScriptModule" });
        }

        public override void Save()
        {
            // User code is written back only when edited and the owning client is writable, so
            // read-only projects are never changed; before base.Save, which resets the dirty flag.
            if (EditorControl.Dirty && !ScriptModule.Client.IsReadOnly)
            {
                ((Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)ScriptModule).UserCode = EditorControl.ScriptCode;
            }
            base.Save();
        }

        public override object GetSelectedItem(object context)
        {
            // In a property-grid context a new empty object is returned instead of the base
            // selection, so no script member is handed to the grid.
            if (context is Ralvatix.Tools.PropertyGridCustomize.PropertyGridContext)
                return new object();
            return base.GetSelectedItem(context);
        }
    }
}
