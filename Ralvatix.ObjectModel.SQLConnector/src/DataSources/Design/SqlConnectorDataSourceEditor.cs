/*
 * Provides a designer panel that edits an SQL-connector data source descriptor taken from a
 * descriptor sheet. It covers the target connector, the select and update commands with their
 * parameters, and an optional write-argument binding. The constructor builds the controls, loads
 * the descriptor into the embedded command editor and the two read-only path boxes, and then
 * subscribes to the editor's DataChanged event. After that, each DataChanged copies the editor's
 * state back into the descriptor. The two buttons open modal pickers whose results are written to
 * the descriptor and then shown again.
 */
namespace Ralvatix.ObjectModel.SQLConnector.DataSources.Design
{
    using System;
    using System.Windows.Forms;
    using Ralvatix.ObjectModel;
    using Ralvatix.ObjectModel.SQLConnector.Resources;
    using Ralvatix.ObjectModel.Binding.Design;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.ObjectModel.Trees.Design;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.PresentationManaging;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.HostFramework;

    internal sealed class SqlConnectorDataSourceEditor : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Source of the descriptor, parameter descriptors, context and read-only flag; assigned
        /// once in the constructor.
        /// </summary>
        private readonly ObjectModel.SQLConnector.DataSources.SqlConnectorDataSourceDescriptorSheet _sheet;
        private bool _isReadOnly;

        public SqlConnectorDataSourceEditor(
                ObjectModel.SQLConnector.DataSources.SqlConnectorDataSourceDescriptorSheet sheet)
        {
            _sheet = sheet;
            // InitializeComponent must run first so the child controls exist before Initialize
            // fills them.
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
            this.Initialize();
            // Goes through the setter, so the control is disabled when the sheet is read-only; a
            // false value returns early because the field already holds false.
            this.IsReadOnly = _sheet.IsReadOnly;

            // Attached last, so no DataChanged raised during Initialize reaches
            // OnSqlCommandEditorDataChanged.
            this.m_sqlCommandEditor.DataChanged += new ObjectModel.SQLConnector.Design.SqlCommandEditor.DataChangedHandler(this.OnSqlCommandEditorDataChanged);
        }

        /// <summary>
        /// Read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;
                // Disabling this control also leaves every child control unusable, including both
                // buttons and the command editor.
                this.Enabled = (!value);
            }
        }

        public void EndEdit()
        {
            if (this.m_sqlCommandEditor != null)
            {
                this.m_sqlCommandEditor.EndEdit();
            }
        }

        #region Private members

        /// <summary>
        /// Loads the descriptor into the command editor and opens its edit session before showing
        /// the connector state and the write-argument binding path.
        /// </summary>
        private void Initialize()
        {
            this.m_sqlCommandEditor.SqlConnectorCommand = this.DataSourceDescriptor;
            this.m_sqlCommandEditor.PresentationParameterDescriptors = _sheet.ParameterDescriptors;
            this.m_sqlCommandEditor.Context = this.DataSourceDescriptor.Owner;
            this.m_sqlCommandEditor.BeginEdit();

            this.InitConnectorLocatorControls(this.DataSourceDescriptor.ConnectorLocator);

            UpdateWriteArgumentBindingState();
        }

        /// <summary>
        /// With no locator the path box is cleared; with a locator but a null Connector the path is
        /// shown. In both cases the icon warns and the command editor is disabled, and only a
        /// non-null Connector enables it with the OK icon.
        /// </summary>
        private void InitConnectorLocatorControls(Locator locator)
        {
            if (locator == null)
            {
                this.m_tbBindingPath.Text = string.Empty;
                this.m_pbBindingState.Image = LR.GetIcon("exclamation_small.ico").ToBitmap();
                this.m_sqlCommandEditor.Enabled = false;
                return;
            }
            this.m_tbBindingPath.Text = locator.GetHintPath(this.DataSourceDescriptor.Owner);
            if (this.DataSourceDescriptor.Connector == null)
            {
                this.m_pbBindingState.Image = LR.GetIcon("exclamation_small.ico").ToBitmap();
                this.m_sqlCommandEditor.Enabled = false;
                return;
            }
            this.m_pbBindingState.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
            this.m_sqlCommandEditor.Enabled = true;
        }

        private void UpdateWriteArgumentBindingState()
        {
            if (this.DataSourceDescriptor.InitWriteArgumentBinding == null ||
                this.DataSourceDescriptor.InitWriteArgumentBinding.Locator == null)
            {
                this.m_tbArgumentBinding.Text = string.Empty;
                return;
            }
            // The hint path is resolved against the sheet's Context, while the connector path uses
            // the descriptor's Owner.
            this.m_tbArgumentBinding.Text = this.DataSourceDescriptor.InitWriteArgumentBinding.Locator.GetHintPath(_sheet.Context);
        }

        /// <summary>
        /// Returns the node two Owner steps above the owning Presentation, or null when the owner
        /// is not a Presentation or has no Owner; the explicit cast throws if that node is not an
        /// ObjectTreeNode.
        /// </summary>
        private static ObjectTreeNode GetOnwnerNode(Ralvatix.Tools.DataSources.DataSourceDescriptor descriptor)
        {
            Presentation presentation = descriptor.Owner as Presentation;
            if ((presentation == null) || (presentation.Owner == null))
            {
                return null;
            }

            return (ObjectTreeNode)presentation.Owner.Owner;
        }

        private void OnSqlCommandEditorDataChanged(object sender)
        {
            if (!(sender is ObjectModel.SQLConnector.Design.SqlCommandEditor))
            {
                return;
            }

            ObjectModel.SQLConnector.Design.SqlCommandEditor senderEditor = sender as ObjectModel.SQLConnector.Design.SqlCommandEditor;
            this.DataSourceDescriptor.SelectCommandText = senderEditor.SelectCommandText;
            this.DataSourceDescriptor.UpdateCommandText = senderEditor.UpdateCommandText;

            this.DataSourceDescriptor.SelectCommandType = senderEditor.SelectCommandType;
            this.DataSourceDescriptor.UpdateCommandType = senderEditor.UpdateCommandType;

            // The descriptor's existing parameter lists are cleared and refilled rather than
            // reassigned, ending with the editor's parameters in the same order.
            this.DataSourceDescriptor.SelectCommandParameters.Clear();
            foreach (System.Data.IDataParameter parameter in senderEditor.SelectCommandParameters)
            {
                DataSourceDescriptor.SelectCommandParameters.Add(parameter);
            }

            this.DataSourceDescriptor.UpdateCommandParameters.Clear();
            foreach (System.Data.IDataParameter parameter in senderEditor.UpdateCommandParameters)
            {
                DataSourceDescriptor.UpdateCommandParameters.Add(parameter);
            }
        }

        private void OnSelectBindingButtonClick(object sender, System.EventArgs e)
        {
            ObjectTreeNode onwerNode = GetOnwnerNode(this.DataSourceDescriptor);

            // The picker browses the library when the owner node is a TaggedObjectLibraryTreeNode,
            // otherwise the project, and preselects the current connector's Owner.
            using (PeekProjectElementForm peekForm = new PeekProjectElementForm
            {
                Text = Strings.SelectSqlConnector,
                TypeToSelect = typeof(SQLConnector),
                CurrentPeekStyle = onwerNode is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject,
                IsMultySelect = false,
                SelectedItem = (this.DataSourceDescriptor.Connector != null) ? this.DataSourceDescriptor.Connector.Owner : null
            })
            {
                if (peekForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                ObjectTreeNode selectedNode = (ObjectTreeNode)peekForm.SelectedItem;
                // The new locator is built relative to the owner node, using the path type
                // preferred for this pair of nodes.
                PathType prefferedType = ObjectTreeNodeLocator.GetPreferredPathType(selectedNode, onwerNode);
                this.DataSourceDescriptor.ConnectorLocator = ObjectTreeNodeLocator.Create(selectedNode, onwerNode, prefferedType);

                // Failures while restarting the edit session or refreshing the status are only
                // traced as warnings; the new locator stays assigned.
                try
                {
                    this.m_sqlCommandEditor.BeginEdit();
                    this.InitConnectorLocatorControls(this.DataSourceDescriptor.ConnectorLocator);
                }
                catch (Exception ex)
                {
                    Log.TraceWarning(SQLConnector.Trace, ex, null);
                }
            }
        }

        private void OnEditArgumentBindingButtonClick(object sender, System.EventArgs e)
        {
            using (ObjectBinderEditorForm editorForm = new ObjectBinderEditorForm())
            {
                if (editorForm.ShowDialog(
                        this.DataSourceDescriptor.InitWriteArgumentBinding, this.DataSourceDescriptor.Owner, false) == DialogResult.OK)
                {
                    var resultLocator = editorForm.Binder;
                    if (resultLocator != null)
                    {
                        var oldLocator = this.DataSourceDescriptor.InitWriteArgumentBinding;
                        // An equal locator means nothing changed, so the descriptor and the text
                        // box are left as they are.
                        if (oldLocator != null && object.Equals(resultLocator.Locator, oldLocator.Locator))
                        {
                            return;
                        }

                        // A DataSourceBinder whose locator names this descriptor's Id would bind
                        // the data source to itself, so a warning is shown and the old binding is
                        // kept; the cast assumes such a locator is a DataSourceDescriptorLocator.
                        if ((resultLocator is DataSourceBinder) && resultLocator.Locator != null &&
                            ((DataSourceDescriptorLocator)resultLocator.Locator).DataSourceDescriptorId == this.DataSourceDescriptor.Id)
                        {
                            MessageBox.Show(Strings.SelfDataSourceLink, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    // A null Binder is stored as is, which removes the binding and empties the
                    // text box.
                    this.DataSourceDescriptor.InitWriteArgumentBinding = resultLocator;
                    UpdateWriteArgumentBindingState();
                }
            }
        }

        /// <summary>
        /// The cast runs on every access, so a sheet holding another descriptor type throws here.
        /// </summary>
        private ObjectModel.SQLConnector.DataSources.SqlConnectorDataSourceDescriptor DataSourceDescriptor
        {
            get
            {
                return (ObjectModel.SQLConnector.DataSources.SqlConnectorDataSourceDescriptor)_sheet.DataSourceDescriptor;
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                    new System.ComponentModel.ComponentResourceManager(typeof(SqlConnectorDataSourceEditor));
            this.m_tbBindingPath = new System.Windows.Forms.TextBox();
            this.m_pbBindingState = new System.Windows.Forms.PictureBox();
            this.m_btnSelectBinding = new System.Windows.Forms.Button();
            this.m_sqlCommandEditor = new ObjectModel.SQLConnector.Design.SqlCommandEditor();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnEditArgumentBinding = new System.Windows.Forms.Button();
            this.m_tbArgumentBinding = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tbBindingPath
            // 
            resources.ApplyResources(this.m_tbBindingPath, "m_tbBindingPath");
            this.m_tbBindingPath.Name = "m_tbBindingPath";
            this.m_tbBindingPath.ReadOnly = true;
            // 
            // m_pbBindingState
            // 
            resources.ApplyResources(this.m_pbBindingState, "m_pbBindingState");
            this.m_pbBindingState.Name = "m_pbBindingState";
            this.m_pbBindingState.TabStop = false;
            // 
            // m_btnSelectBinding
            // 
            resources.ApplyResources(this.m_btnSelectBinding, "m_btnSelectBinding");
            this.m_btnSelectBinding.Name = "m_btnSelectBinding";
            this.m_btnSelectBinding.UseVisualStyleBackColor = true;
            this.m_btnSelectBinding.Click += new System.EventHandler(this.OnSelectBindingButtonClick);
            // 
            // m_sqlCommandEditor
            // 
            resources.ApplyResources(this.m_sqlCommandEditor, "m_sqlCommandEditor");
            this.m_sqlCommandEditor.MinimumSize = new System.Drawing.Size(300, 300);
            this.m_sqlCommandEditor.Name = "m_sqlCommandEditor";
            this.m_sqlCommandEditor.PresentationParameterDescriptors = null;
            this.m_sqlCommandEditor.SqlConnectorCommand = null;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_btnEditArgumentBinding
            // 
            resources.ApplyResources(this.m_btnEditArgumentBinding, "m_btnEditArgumentBinding");
            this.m_btnEditArgumentBinding.Name = "m_btnEditArgumentBinding";
            this.m_btnEditArgumentBinding.UseVisualStyleBackColor = true;
            this.m_btnEditArgumentBinding.Click += new System.EventHandler(this.OnEditArgumentBindingButtonClick);
            // 
            // m_tbArgumentBinding
            // 
            resources.ApplyResources(this.m_tbArgumentBinding, "m_tbArgumentBinding");
            this.m_tbArgumentBinding.Name = "m_tbArgumentBinding";
            this.m_tbArgumentBinding.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SqlConnectorDataSourceEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_btnEditArgumentBinding);
            this.Controls.Add(this.m_tbArgumentBinding);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_btnSelectBinding);
            this.Controls.Add(this.m_pbBindingState);
            this.Controls.Add(this.m_tbBindingPath);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_sqlCommandEditor);
            this.Name = "SqlConnectorDataSourceEditor";
            ((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox m_tbBindingPath;
        /// <summary>
        /// Shows the warning or OK icon set by InitConnectorLocatorControls.
        /// </summary>
        private System.Windows.Forms.PictureBox m_pbBindingState;
        private System.Windows.Forms.Button m_btnSelectBinding;
        private ObjectModel.SQLConnector.Design.SqlCommandEditor m_sqlCommandEditor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_btnEditArgumentBinding;
        private System.Windows.Forms.TextBox m_tbArgumentBinding;
        private System.Windows.Forms.Label label1;

        #endregion
    }
}
