/*
 * A host-facing editor that lets the user pick a snapshot access type from the registered
 * factories and edit it through a type-specific child editor placed in an inner panel. Assigning
 * SnapshotAccess selects the matching factory, creates that factory's editor control, replaces the
 * panel contents and hands the access to the new editor. Choosing another type in the combobox
 * builds a fresh instance and routes it back through the same setter. Validation, applying, dirty
 * state and help are forwarded to the current child editor, and read-only state disables the
 * selector and the editor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
	/// <summary>
	/// General User Control that works in conjunction with the snapshot manager
	/// extracting the relevant IReportSnapshotAccessControl needed to edit the snapshot access
	/// </summary>
	public class ReportSnapshotAccessControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
        /// <summary>
        /// Set when the user switches access type; IsDirty combines it with the child editor's own
        /// flag.
        /// </summary>
        private bool m_IsDirty;
        private IReportSnapshotAccess m_editedSnapshotAccess;
        private IReportSnapshotAccessControl m_editor;
        private IServiceProvider m_externalServices;
        /// <summary>
        /// True only while the SnapshotAccess setter runs, so the combobox selection it makes does
        /// not fire a new instance creation in the change handler.
        /// </summary>
        private bool m_IsInSet;

        bool _isReadOnly;

		#region Designer Code

		/// <summary> 
		/// Variável de designer necessária.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox m_snapshotAccessTypesCombobox;
		private System.Windows.Forms.Panel m_panel;
		private System.Windows.Forms.Label m_snapshotAccessTypesLabel;

		/// <summary> 
		/// Limpar os recursos que estão sendo usados.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Método necessário para suporte ao Designer - não modifique 
		/// o conteúdo deste método com o editor de código-fonte.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportSnapshotAccessControl));
            this.m_snapshotAccessTypesCombobox = new System.Windows.Forms.ComboBox();
            this.m_panel = new System.Windows.Forms.Panel();
            this.m_snapshotAccessTypesLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_snapshotAccessTypesCombobox
            // 
            this.m_snapshotAccessTypesCombobox.AccessibleDescription = null;
            this.m_snapshotAccessTypesCombobox.AccessibleName = null;
            resources.ApplyResources(this.m_snapshotAccessTypesCombobox, "m_snapshotAccessTypesCombobox");
            this.m_snapshotAccessTypesCombobox.BackgroundImage = null;
            this.m_snapshotAccessTypesCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_snapshotAccessTypesCombobox.Font = null;
            this.m_snapshotAccessTypesCombobox.FormattingEnabled = true;
            this.m_snapshotAccessTypesCombobox.Name = "m_snapshotAccessTypesCombobox";
            this.m_snapshotAccessTypesCombobox.SelectedIndexChanged += new System.EventHandler(this.OnSnapshotAccessTypesComboboxSelectedIndexChanged);
            // 
            // m_panel
            // 
            this.m_panel.AccessibleDescription = null;
            this.m_panel.AccessibleName = null;
            resources.ApplyResources(this.m_panel, "m_panel");
            this.m_panel.BackgroundImage = null;
            this.m_panel.Font = null;
            this.m_panel.Name = "m_panel";
            // 
            // m_snapshotAccessTypesLabel
            // 
            this.m_snapshotAccessTypesLabel.AccessibleDescription = null;
            this.m_snapshotAccessTypesLabel.AccessibleName = null;
            resources.ApplyResources(this.m_snapshotAccessTypesLabel, "m_snapshotAccessTypesLabel");
            this.m_snapshotAccessTypesLabel.Font = null;
            this.m_snapshotAccessTypesLabel.Name = "m_snapshotAccessTypesLabel";
            // 
            // ReportSnapshotAccessControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_snapshotAccessTypesLabel);
            this.Controls.Add(this.m_panel);
            this.Controls.Add(this.m_snapshotAccessTypesCombobox);
            this.Font = null;
            this.Name = "ReportSnapshotAccessControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Constructors
		public ReportSnapshotAccessControl()
		{
            this.InitializeComponent();
			// Each item is a factory object; the SnapshotAccess setter later matches these items
			// against an access by Id.
			foreach (IReportSnapshotAccessFactory snapshotAccessFactory in ReportSnapshotAccessManager.GetRegisteredFactories())
			{
				m_snapshotAccessTypesCombobox.Items.Add(snapshotAccessFactory);
			}
		    IsDirty = false;
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// SnapshotAccess getter/setter.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IReportSnapshotAccess SnapshotAccess
		{
			get
			{
				return m_editedSnapshotAccess;
			}
			set
			{
				Constraints.CheckNotNull(value, "value");
				m_editedSnapshotAccess = value;

                SuspendLayout();
                m_IsInSet = true;

			    try
			    {
			        // Initialize the combobox
			        foreach (IReportSnapshotAccessFactory snapshotAccessFactory in m_snapshotAccessTypesCombobox.Items)
			        {
			            // There is no break, so if several factories share an Id the last one
			            // wins; with no match the previous selection stays.
			            if (snapshotAccessFactory.Id.Equals(m_editedSnapshotAccess.Id))
			            {
			                m_snapshotAccessTypesCombobox.SelectedItem = snapshotAccessFactory;
			            }
			        }

			        // Set the external services if there are any available
			        if (m_editedSnapshotAccess.ExternalServices == null)
			        {
			            // Services already on the access take precedence, so ExternalServices must
			            // be set on this control before SnapshotAccess to reach an access that has
			            // none.
			            m_editedSnapshotAccess.ExternalServices = m_externalServices;
			        }

			        // Create to right editor control and initialize it
			        IServiceProvider services = m_editedSnapshotAccess.ExternalServices;
			        // The ReportManager is looked up in the access's services, and null is passed
			        // when there are no services.
			        m_editor = ReportSnapshotAccessManager.FindFactory(m_editedSnapshotAccess.Id).CreateControl(
			            services != null ? (ReportManager)services.GetService(typeof (ReportManager)) : null
			            );
			        // Disposing a WinForms control removes it from its parent's Controls, so this
			        // loop empties the panel and discards the previous editor before the new one
			        // is added.
			        while (m_panel.Controls.Count > 0)
			        {
			            m_panel.Controls[0].Dispose();
			        }
			        Control c = (Control)m_editor;
			        m_panel.Controls.Add(c);
			        c.Dock = DockStyle.Fill;
			        // A newly created editor inherits the current read-only state, matching what
			        // UpdateUI applies later.
			        c.Enabled = !_isReadOnly;
			    }
			    finally
			    {
			        m_IsInSet = false;
			        ResumeLayout();
			    }

			    // Done after the guard is cleared and layout resumed, so the editor receives the
			    // access once it is docked in the panel.
			    m_editor.SnapshotAccess = m_editedSnapshotAccess;
			}
		}
		/// <summary>
		/// ExternalServices getter/setter
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IServiceProvider ExternalServices
		{
			get
			{
				return m_externalServices;
			}
			set
			{
				m_externalServices = value;
			}
		}

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                this.UpdateUI();
            }
        }
		#endregion

		#region IPropertySheet members

		/// <summary>
		/// Validate the this editor
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public bool Validate(out string message)
		{
			message = string.Empty;
			// With no editor yet, validation fails and the message stays empty.
			return m_editor != null && m_editor.Validate(out message);
		}

		/// <summary>
		/// Apply the changes to the editor.
		/// </summary>
		public void ApplyChanges()
		{
			if (m_editor != null)
			{
				m_editor.ApplyChanges();
			}
		}
		
		#endregion

		#region IDirtyState Members

		public bool IsDirty
		{
			get
			{
				// Dirty if either the type was switched here or the child editor reports changes.
				if (m_editor != null && m_editor.IsDirty)
					return true;
				return m_IsDirty;
			}
			set
			{
				m_IsDirty = value;
				// Only clearing propagates; setting true leaves the child editor's flag alone.
				if (m_editor != null && !m_IsDirty)
				{
					m_editor.IsDirty = false;
				}
			}
		}

		#endregion
		
		#region IHelpAvailable Members

		public bool IsHelpAvailable
		{
			get
			{
			    return m_editor != null && m_editor.IsHelpAvailable;
			}
		}

		public void ShowHelp()
		{
		    if (m_editor != null)
		    {
		        m_editor.ShowHelp();
		    }
		}

		#endregion

		#region Event Handling
		private void OnSnapshotAccessTypesComboboxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Ignores an empty selection and selections made by the setter itself, which would
			// otherwise replace the access being loaded.
			if (m_snapshotAccessTypesCombobox.SelectedItem != null && !m_IsInSet)
			{
				// Create the new snapshot filter
				SnapshotAccess = ((IReportSnapshotAccessFactory)m_snapshotAccessTypesCombobox.SelectedItem).CreateInstance();
				// Set after the setter returns, marking the type change itself as an unsaved
				// change.
				m_IsDirty = true;
			}
		}
		#endregion
		
		#region Private methods

        private void UpdateUI()
		{
		    // Called whenever IsReadOnly is assigned; the child editor is handled only if one has
		    // been created.
		    this.m_snapshotAccessTypesLabel.Enabled = !this._isReadOnly;
            this.m_snapshotAccessTypesCombobox.Enabled = !this._isReadOnly;
		    var ctrl = this.m_editor as Control;
		    if (ctrl != null)
		    {
		        ctrl.Enabled = !this._isReadOnly;
		    }
		}

		#endregion
        
	}
}
