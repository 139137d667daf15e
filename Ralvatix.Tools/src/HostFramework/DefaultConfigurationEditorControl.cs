using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// This <see cref="UserControl"/> provides a standard editor for configuration objects.
    /// </summary>
    public class DefaultConfigurationEditorControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// Each interface member forwards to this object, or falls back to a fixed default when the
        /// object lacks that interface.
        /// </summary>
        private readonly object m_editingObject;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PropertyGrid m_propertyGrid;
        private GroupBox m_settingsGroupBox;

        /// <summary>
        /// Creates a new default configuration control and assigns it
        /// the given object for editing.
        /// </summary>
        /// <param name="editingObject">object to edit</param>
        public DefaultConfigurationEditorControl(object editingObject)
        {
            m_editingObject = editingObject;
            // The grid exists only after this call, so the wrapper must be assigned afterwards.
            InitializeComponent();

            // The grid shows this wrapper instead of the object itself, so the strategy can hide
            // properties.
            CustomTypeDescriptorWrapper wrapper = new CustomTypeDescriptorWrapper(
                 m_editingObject, false, new PropertiesStrategy());

            m_propertyGrid.SelectedObject = wrapper;
        }

        #region IPropertySheet members

        /// <summary>
        /// Determines if changes made to the property sheet are valid and can be applied.
        /// If not, message parameter is filled with message explaining why property sheet
        /// cannot be applied.
        /// </summary>
        /// <param name="message">if method returns false, parameter will be filled 
        /// with message explaining message why property sheet cannot be applied.</param>
        /// <returns>true if changes made to property sheet are valid and can be applied to
        /// this object; false otherwise</returns>
        public bool Validate(out string message)
        {
            message = string.Empty;

            IConfigurationItem configurationItem = m_editingObject as IConfigurationItem;

            // Objects that are not configuration items always pass, with an empty message.
            // Otherwise the item's own result and message are returned.
            return configurationItem == null || configurationItem.Validate(out message);
        }

        /// <summary>
        /// Applies changes made to property sheet to this object. Any code required
        /// to reinitialize object state should be placed here.
        /// </summary>
        public void ApplyChanges()
        {
            IConfigurationItem configurationItem = m_editingObject as IConfigurationItem;

            if (configurationItem != null)
            {
                configurationItem.ApplyChanges();
            }
        }

        /// <summary>
        /// Determines if help is available for this object
        /// </summary>
        public bool IsHelpAvailable
        {
            get
            {
                IHelpAvailable helpable = m_editingObject as IHelpAvailable;

                return helpable != null && helpable.IsHelpAvailable;
            }
        }

        /// <summary>
        /// Tells this object to show help
        /// </summary>
        public void ShowHelp()
        {
            IHelpAvailable helpable = m_editingObject as IHelpAvailable;

            if (helpable != null)
            {
                helpable.ShowHelp();
            }
        }

        /// <summary>
        /// Determines if the control has changed since the Validate/ApplyChanges
        /// cycle has completed
        /// </summary>
        public bool IsDirty
        {
            get
            {
                IDirtyState isDirty = m_editingObject as IDirtyState;
                // An object that does not track its own state is always reported as dirty, so the
                // host always treats the panel as having unsaved changes.
                return isDirty == null || isDirty.IsDirty;
            }
            set
            {
                IDirtyState isDirty = m_editingObject as IDirtyState;
                // Objects without IDirtyState ignore the value, so setting false has no effect and
                // the getter still returns true.
                if (isDirty != null)
                {
                    isDirty.IsDirty = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(
                typeof(DefaultConfigurationEditorControl));

            this.m_propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.m_settingsGroupBox = new System.Windows.Forms.GroupBox();
            this.m_settingsGroupBox.SuspendLayout();
            this.SuspendLayout();

            //
            // m_propertyGrid
            // 
            this.m_propertyGrid.AccessibleDescription = null;
            this.m_propertyGrid.AccessibleName = null;
            resources.ApplyResources(this.m_propertyGrid, "m_propertyGrid");
            this.m_propertyGrid.BackgroundImage = null;
            this.m_propertyGrid.Font = null;
            this.m_propertyGrid.Name = "m_propertyGrid";

            //
            // m_settingsGroupBox
            //
            this.m_settingsGroupBox.AccessibleDescription = null;
            this.m_settingsGroupBox.AccessibleName = null;
            resources.ApplyResources(this.m_settingsGroupBox, "m_settingsGroupBox");
            this.m_settingsGroupBox.BackgroundImage = null;
            this.m_settingsGroupBox.Controls.Add(this.m_propertyGrid);
            this.m_settingsGroupBox.Font = null;
            this.m_settingsGroupBox.Name = "m_settingsGroupBox";
            this.m_settingsGroupBox.TabStop = false;
                                
            //
            // DefaultConfigurationEditorControl
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_settingsGroupBox);
            this.Font = null;
            this.Name = "DefaultConfigurationEditorControl";
            this.m_settingsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Hides the built-in bookkeeping properties of configuration elements and sections.
        /// </summary>
        private class PropertiesStrategy : MutablePropertiesStrategy
        {
            protected internal override void InitProperties()
            {
                // The base call must fill Properties before any entry can be removed.
                base.InitProperties();

                //
                // Remove useless properties for inheritors of class ConfigurationElement
                //
                if (Owner.Unwrap is ConfigurationSection || Owner.Unwrap is ConfigurationElement)
                {
                    RemoveProperty("ElementInformation");
                    RemoveProperty("LockAllAttributesExcept");
                    RemoveProperty("LockAllElementsExcept");
                    RemoveProperty("LockAttributes");
                    RemoveProperty("LockElements");
                    RemoveProperty("LockItem");
                    RemoveProperty("SectionInformation");
                }
            }

            private void RemoveProperty(String name)
            {
                // Only the first property with this exact, case-sensitive name is removed.
                // Returning at once means the index shift after removal never matters. A name that
                // is not present is ignored.
                for (int i = 0; i < Properties.Count; i++)
                {
                    if (Properties[i].Name.Equals(name))
                    {
                        ArrayUtilities.RemoveAtTroubleShooter(Properties, i);
                        return;
                    }
                }
            }

        }

    }
}
