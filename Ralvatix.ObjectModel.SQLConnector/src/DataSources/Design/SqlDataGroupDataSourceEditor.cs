/*
 * Lets the user pick a DataGroup from the project or library tree and stores a locator to it in
 * the sheet's data source descriptor. The constructor builds the controls, then Initialize shows
 * the stored locator's path and state icon, and only then applies the sheet's read-only flag. A
 * button click opens a peek dialog, builds a locator relative to the owner node and writes it into
 * the descriptor. The panel's display is then refreshed from the descriptor. The descriptor is not
 * cached: each access reads it from the sheet again.
 */
namespace Ralvatix.ObjectModel.SQLConnector.DataSources.Design
{
    using System;
    using System.Windows.Forms;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.PresentationManaging;
    using Ralvatix.ObjectModel.SQLConnector.Resources;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.ObjectModel.Trees.Design;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Binding;

    /// <summary>
    /// Panel for a data-group data source. It only picks the DataGroup and shows whether its
    /// locator resolves in the sheet context.
    /// </summary>
    internal sealed class SqlDataGroupDataSourceEditor : System.Windows.Forms.UserControl
    {
        private bool m_isReadOnly;
        private readonly SqlDataGroupDataSourceDescriptorSheet m_sheet;

        public SqlDataGroupDataSourceEditor(SqlDataGroupDataSourceDescriptorSheet sheet)
        {
            this.m_sheet = sheet;
            this.InitializeComponent();
            // InitializeComponent must run first, because Initialize writes to the path text box
            // and state picture box that it creates.
            this.Initialize();
            // Set after Initialize. A false value hits the setter's early return, so Enabled stays
            // unchanged.
            this.IsReadOnly = this.m_sheet.IsReadOnly;
        }

        /// <summary>
        /// Read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return m_isReadOnly;
            }
            set
            {
                if (m_isReadOnly == value)
                {
                    return;
                }

                m_isReadOnly = value;
                // Disabling the whole control also disables every child, including the select
                // button, so no new group can be picked while read-only.
                this.Enabled = (!value);
            }
        }

        private SqlDataGroupDataSourceDescriptor DataSourceDescriptor
        {
            get
            {
                // Throws if the sheet holds a descriptor of any other type.
                return (SqlDataGroupDataSourceDescriptor)this.m_sheet.DataSourceDescriptor;
            }
        }

        #region Components

        private void Initialize()
        {
            InitMnemoschemeLocatorControls(this.DataSourceDescriptor.DataGroupLocator);
        }

        /// <summary>
        /// The icon depends on whether the locator is found in the sheet context, not only on
        /// whether a locator exists.
        /// </summary>
        private void InitMnemoschemeLocatorControls(Locator locator)
        {
            if (locator == null)
            {
                this.m_tbBindingPath.Text = string.Empty;
                this.m_pbBindingState.Image = LR.GetIcon("exclamation_small.ico").ToBitmap();
                return;
            }
            // The path is relative to the sheet context. It is shown even when the locator does
            // not resolve, so the user can see which target is broken.
            this.m_tbBindingPath.Text = locator.GetHintPath(this.m_sheet.Context);
            this.m_pbBindingState.Image = (locator.Find(this.m_sheet.Context) == null) ? LR.GetIcon("exclamation_small.ico").ToBitmap() : LR.GetIcon("Ok_small.ico").ToBitmap();
        }

        private void m_btnSelectBinding_Click(object sender, System.EventArgs e)
        {
            // The owner node selects library or project peek style and is the base for the
            // relative locator. A null owner node selects project peek style.
            ObjectTreeNode onwerNode = GetOnwnerNode(this.DataSourceDescriptor);

            // The dialog allows a single DataGroup and opens with the sheet context as the
            // selected item.
            using (PeekProjectElementForm peekForm = new PeekProjectElementForm
            {
                Text = Strings.SelectDataGroup,
                TypeToSelect = typeof(DataGroup),
                CurrentPeekStyle = onwerNode is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject,
                IsMultySelect = false,
                SelectedItem = this.m_sheet.Context
            })
            {
                peekForm.SetHelpTopic("DataGroup");

                if (peekForm.ShowDialog() == DialogResult.OK)
                {
                    // The cast throws if the dialog returns an item that is not an ObjectTreeNode.
                    ObjectTreeNode selectedNode = (ObjectTreeNode)peekForm.SelectedItem;
                    // The preferred path type is taken from the node two levels above the selected
                    // group, but the locator is built from the group itself.
                    PathType prefferedType = ObjectTreeNodeLocator.GetPreferredPathType((ObjectTreeNode)selectedNode.Owner.Owner, onwerNode);
                    try
                    {
                        // If Create throws, the descriptor keeps its previous locator. The panel
                        // then shows that previous locator again.
                        ObjectTreeNodeLocator locator = ObjectTreeNodeLocator.Create(selectedNode, onwerNode, prefferedType);
                        this.DataSourceDescriptor.DataGroupLocator = locator;
                        this.InitMnemoschemeLocatorControls(this.DataSourceDescriptor.DataGroupLocator);
                    }
                    catch (Exception ex)
                    {
                        // On failure the exception is shown to the user instead of being logged,
                        // and the refresh runs after the dialog closes.
                        using (SimpleMessageDialog f = new SimpleMessageDialog(ex))
                        {
                            f.ShowDialog();
                            this.InitMnemoschemeLocatorControls(this.DataSourceDescriptor.DataGroupLocator);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the node two levels above the owning presentation. Returns null when the owner
        /// is not a Presentation or has no owner. The cast throws if that node is not an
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
        #endregion

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the four controls, applies layout and text from resources keyed by each
        /// control's name, and wires the select button's click handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(SqlDataGroupDataSourceEditor));
            this.m_btnSelectBinding = new System.Windows.Forms.Button();
            this.m_pbBindingState = new System.Windows.Forms.PictureBox();
            this.m_tbBindingPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnSelectBinding
            // 
            this.m_btnSelectBinding.AccessibleDescription = null;
            this.m_btnSelectBinding.AccessibleName = null;
            resources.ApplyResources(this.m_btnSelectBinding, "m_btnSelectBinding");
            this.m_btnSelectBinding.BackgroundImage = null;
            this.m_btnSelectBinding.Font = null;
            this.m_btnSelectBinding.Name = "m_btnSelectBinding";
            this.m_btnSelectBinding.UseVisualStyleBackColor = true;
            this.m_btnSelectBinding.Click += new System.EventHandler(this.m_btnSelectBinding_Click);
            // 
            // m_pbBindingState
            // 
            this.m_pbBindingState.AccessibleDescription = null;
            this.m_pbBindingState.AccessibleName = null;
            resources.ApplyResources(this.m_pbBindingState, "m_pbBindingState");
            this.m_pbBindingState.BackgroundImage = null;
            this.m_pbBindingState.Font = null;
            this.m_pbBindingState.ImageLocation = null;
            this.m_pbBindingState.Name = "m_pbBindingState";
            this.m_pbBindingState.TabStop = false;
            // 
            // m_tbBindingPath
            // 
            this.m_tbBindingPath.AccessibleDescription = null;
            this.m_tbBindingPath.AccessibleName = null;
            resources.ApplyResources(this.m_tbBindingPath, "m_tbBindingPath");
            this.m_tbBindingPath.BackgroundImage = null;
            this.m_tbBindingPath.Font = null;
            this.m_tbBindingPath.Name = "m_tbBindingPath";
            this.m_tbBindingPath.ReadOnly = true;
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // SqlDataGroupDataSourceEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_btnSelectBinding);
            this.Controls.Add(this.m_pbBindingState);
            this.Controls.Add(this.m_tbBindingPath);
            this.Controls.Add(this.label3);
            this.Font = null;
            this.Name = "SqlDataGroupDataSourceEditor";
            ((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_btnSelectBinding;
        private System.Windows.Forms.PictureBox m_pbBindingState;
        private System.Windows.Forms.TextBox m_tbBindingPath;
        private System.Windows.Forms.Label label3;

        #endregion
    }
}
