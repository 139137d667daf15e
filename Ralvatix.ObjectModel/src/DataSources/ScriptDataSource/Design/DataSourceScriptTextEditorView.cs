/*
 * Shows a script data source's user code in the shared script text editor. The constructor sets up
 * the inherited EditorControl for that data source: source and property tabs, the user code, its
 * breakpoints, and an empty algorithm id. Save pushes edited code back into the
 * DataSourceScriptModule before the base save runs.
 */
using System;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.DataSources.ScriptDataSource;
using Ralvatix.ObjectModel.Views;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource.Design
{
    internal sealed class DataSourceScriptTextEditorView : ScriptTextEditorViewBase
    {
        #region Fields

        private readonly ScriptDataSourceDescriptor m_scriptDataSource;
        #endregion

        #region Constructors

        public DataSourceScriptTextEditorView(ScriptDataSourceDescriptor scriptDataSource, string scriptTitle)
            : base(scriptDataSource.ScriptModule, scriptTitle)
        {
            Constraints.ParameterNotNull(scriptDataSource, "scriptDataSource");

            m_scriptDataSource = scriptDataSource;
            EditorControl.SectionsView = ScriptSectionsView.SourceTabs | ScriptSectionsView.Properties;
            EditorControl.LoadScriptInTabs();
            // The editor text is the module's UserCode, which Save writes back. The module must be
            // a DataSourceScriptModule, or this cast throws InvalidCastException.
            EditorControl.ScriptCode = ((DataSourceScriptModule)m_scriptDataSource.ScriptModule).UserCode;
            EditorControl.ScriptModule = m_scriptDataSource.ScriptModule;
            EditorControl.UnAdvaceBreakpointsEvents();
            EditorControl.ScriptAlgorithmId = Guid.Empty;
            EditorControl.LoadBreakPoints();
        }
        #endregion

        #region IScriptEditor Members

        public override void Save()
        {
            // User code is written back (before base.Save resets the editor's dirty flag) only when changed and the data source is editable.
            if (EditorControl.Dirty && !m_scriptDataSource.IsReadOnly)
            {
                ((DataSourceScriptModule)m_scriptDataSource.ScriptModule).UserCode = EditorControl.ScriptCode;
            }
            base.Save();
        }

        public override object GetSelectedItem(object context)
        {
            // For a property grid, a new plain object is returned; it has no public properties, so
            // the grid shows nothing for this editor. Other contexts go to the base class.
            if (context is PropertyGridContext)
            {
                return new object();
            }
            else
            {
                return base.GetSelectedItem(context);
            }
        }
        #endregion
    }
}
