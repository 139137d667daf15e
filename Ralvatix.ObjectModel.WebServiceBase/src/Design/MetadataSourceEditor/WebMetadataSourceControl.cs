/*
 * A WinForms sheet that lets the user pick one metadata builder from those the controller reports
 * as supported, and shows that builder's description. The constructor fetches the descriptor
 * dictionary once and binds Id/Name pairs from it to the combo box. Selection changes store the
 * chosen id in m_CurrentTypeId, which the public properties, Validate and UpdateUI all read. The
 * error icon beside the combo box is refreshed by asking the controller whether that id is
 * acceptable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Factory;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.MetadataSourceEditor
{
	/// <summary>
	/// Control that handle source Metadata Q/Config in WebProgram.
	/// </summary>
	public class WebMetadataSourceControl : UserControl, ISheet
 	{
		#region [ Constants ]
		/// <summary>
		/// Static, so every instance shares it: the HelpTopic setter changes the topic for all
		/// controls of this type.
		/// </summary>
		private static string _helpTopicId = "CreateWebService";
		#endregion [ Constants ]

		#region [ Fields ]
		/// <summary>
		/// Controller witch interact with the control by his interface.
		/// </summary>
		readonly IWebMetadataSourceSheetController m_Controller;

		/// <summary>
		/// Keyed by builder id; the combo box's "Id" value member yields these same keys, so
		/// lookups by its SelectedValue succeed.
		/// </summary>
		private readonly IDictionary<Guid, MetadataBuilderDescriptor> m_BuilderDescriptors;

		/// <summary>
		/// Guid.Empty stands for "nothing selected"; CurrentTypeName returns an empty string in
		/// that case.
		/// </summary>
		private Guid m_CurrentTypeId = Guid.Empty;
		#endregion [Fields]

		#region [ Dispose ]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				FinalizeControls();
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void FinalizeControls()
		{
			// Unhooked first so that clearing the data source below cannot run the handler on a
			// control being torn down.
			m_ComboBoxSource.SelectedIndexChanged -= ComboBoxSource_SelectedIndexChanged;
			if (m_BindingSourceDescriptors != null)
			{
				m_ComboBoxSource.DataSource = null;
				m_BindingSourceDescriptors.DataSource = null;
				m_BindingSourceDescriptors.Dispose();
				m_BindingSourceDescriptors = null;
			}
		}
		#endregion [ Dispose ]


		#region [ Constructors ]
		public WebMetadataSourceControl(IWebMetadataSourceSheetController controller)
		{
			Constraints.CheckNotNull(controller, "controller");

			InitializeComponent();

			m_Controller = controller;
			// Must be filled before InitializeControls, which projects this dictionary into the
			// combo box items.
			m_BuilderDescriptors = m_Controller.GetSupportedBuilders();

			InitializeControls();
		}
		#endregion [ Constructors ]


		#region [Methods]
		private void InitializeControls()
		{
			// A negative padding draws the error icon inside the combo box's bounds rather than
			// beside it.
			m_ErrorProvider.SetIconPadding(m_ComboBoxSource, -20);

			// The projected items expose properties named Id and SourceName, which the ValueMember
			// and DisplayMember strings below must match.
			m_BindingSourceDescriptors.DataSource = m_BuilderDescriptors.Select(i => new { Id = i.Key, SourceName = i.Value.Name }).ToList();
			m_ComboBoxSource.DataSource = m_BindingSourceDescriptors;
			m_ComboBoxSource.ValueMember = "Id";
			m_ComboBoxSource.DisplayMember = "SourceName";
			// Clearing the selection before hooking the handler keeps binding from firing it; the
			// first real selection happens in OnLoad.
			m_ComboBoxSource.SelectedIndex = -1;
			m_ComboBoxSource.SelectedIndexChanged += ComboBoxSource_SelectedIndexChanged;

			HelpUtilities.InitHelpProvider(ref m_HelpProvider, this, _helpTopicId);
			// Only direct children are visited, so controls nested inside the group box are not
			// given help here.
			foreach (Control c in Controls)
			{
				HelpUtilities.InitHelpProvider(ref m_HelpProvider, c, _helpTopicId);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_ComboBoxSource.Items.Count > 0)
			{
				// Restores an earlier choice; if that id is not among the items, the index stays
				// -1 and the first builder is selected instead.
				if (m_CurrentTypeId != Guid.Empty)
					m_ComboBoxSource.SelectedValue = m_CurrentTypeId;

				if (m_ComboBoxSource.SelectedIndex == -1)
					m_ComboBoxSource.SelectedIndex = 0;
			}
			m_IsLoad = false;
			UpdateUI();
		}

		#region [ Event Handlers ]


		/// <summary>
		/// Method called from SelectedIndexChanged event of the m_ComboBoxSource.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboBoxSource_SelectedIndexChanged(Object sender, EventArgs e)
		{
			if (m_ComboBoxSource.SelectedIndex == -1)
			{
				m_CurrentTypeId = Guid.Empty;
				m_TextBoxDescription.Text = String.Empty;
			}
			else
			{
				// SelectedValue is the Id Guid of the bound item, a key of m_BuilderDescriptors.
				m_CurrentTypeId = (Guid)m_ComboBoxSource.SelectedValue;

				MetadataBuilderDescriptor selected = m_BuilderDescriptors[m_CurrentTypeId];

				m_TextBoxDescription.Text = selected.Description;
			}

			NotifyDataChanged();
			UpdateUI();
		}
		#endregion [ Event Handlers ]

		#region [ Methods to Implement IWebMetadataSource ]

		/// <summary>
		/// Current Type of MetadataSource selected.
		/// </summary>
		public Guid CurrentTypeId
		{
			get { return m_CurrentTypeId; }
		}

		/// <summary>
		/// Name of MetadataSource selected
		/// </summary>
		public String CurrentTypeName
		{
			get
			{
				if (m_CurrentTypeId == Guid.Empty)
				{
					return String.Empty;
				}

				// Throws if the id is missing from the dictionary; only ids taken from the combo
				// box are stored here.
				return m_BuilderDescriptors[m_CurrentTypeId].Name;
			}
		}
		#endregion [ Methods to Implement IWebMetadataSource ]

		#endregion [Methods]

		#region ISheet Members

		[Browsable(false)]
		public Control SheetControl
		{
			get { return this; }
		}

		#region IValidated Members

		public bool Validate(out string message)
		{
			message = string.Empty;

			if (!m_Controller.ValidateSourceType(m_CurrentTypeId))
			{
				message = Strings.NeededMetadataSource;
			}

			// Both conditions must hold: even if the controller accepts the current id, nothing
			// selected (index -1) still fails, with an empty message.
			return StringUtilities.IsEmpty(message) && m_ComboBoxSource.SelectedIndex > -1;
		}

		public bool ApplyChanges(CompoundException ex)
		{
			// Nothing to commit: the choice is read on demand through CurrentTypeId.
			return true;
		}

		#endregion

		#region IHelpSupport Members

		[Browsable(false)]
		public bool IsHelpAvailable
		{
			get { return true; }
		}

		[Browsable(false)]
		public string HelpFile
		{
			get
			{
				return String.Empty;
			}
		}

		[Browsable(false)]
		public string HelpTopic
		{
			get { return _helpTopicId; }
			set { _helpTopicId = value; }
		}

		#endregion


		#region ISupportNextIterator<ISheet> Members

		public INextIterator<ISheet> CreateNextIterator()
		{
			// This sheet has no following sheets.
			return new EmptyNextIterator<ISheet>();
		}

		#endregion

		#endregion

		#region Code Generated by the Wizard

		private System.ComponentModel.IContainer components;

		// NOTE: The following procedure is required by the Component Designer
		// It can be modified using the Component Designer.  
		// Do not modify it using the code editor.
		private System.Windows.Forms.GroupBox m_GroupBoxSource;
		private System.Windows.Forms.ComboBox m_ComboBoxSource;
		private System.Windows.Forms.TextBox m_TextBoxDescription;
		private System.Windows.Forms.HelpProvider m_HelpProvider;
		private System.Windows.Forms.ErrorProvider m_ErrorProvider;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebMetadataSourceControl));
			this.m_GroupBoxSource = new System.Windows.Forms.GroupBox();
			this.m_TextBoxDescription = new System.Windows.Forms.TextBox();
			this.m_ComboBoxSource = new System.Windows.Forms.ComboBox();
			this.m_HelpProvider = new System.Windows.Forms.HelpProvider();
			this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_GroupBoxSource.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_GroupBoxSource
			// 
			resources.ApplyResources(this.m_GroupBoxSource, "m_GroupBoxSource");
			this.m_GroupBoxSource.Controls.Add(this.m_TextBoxDescription);
			this.m_GroupBoxSource.Controls.Add(this.m_ComboBoxSource);
			this.m_GroupBoxSource.Name = "m_GroupBoxSource";
			this.m_GroupBoxSource.TabStop = false;
			// 
			// m_TextBoxDescription
			// 
			resources.ApplyResources(this.m_TextBoxDescription, "m_TextBoxDescription");
			this.m_TextBoxDescription.BackColor = System.Drawing.SystemColors.Control;
			this.m_TextBoxDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_TextBoxDescription.Name = "m_TextBoxDescription";
			this.m_TextBoxDescription.ReadOnly = true;
			this.m_TextBoxDescription.ShortcutsEnabled = false;
			// 
			// m_ComboBoxSource
			// 
			resources.ApplyResources(this.m_ComboBoxSource, "m_ComboBoxSource");
			this.m_ComboBoxSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_ComboBoxSource.FormattingEnabled = true;
			this.m_ComboBoxSource.Name = "m_ComboBoxSource";
			// 
			// m_ErrorProvider
			// 
			this.m_ErrorProvider.ContainerControl = this;
			// 
			// WebMetadataSourceControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_GroupBoxSource);
			this.m_HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.Name = "WebMetadataSourceControl";
			this.m_HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.m_GroupBoxSource.ResumeLayout(false);
			this.m_GroupBoxSource.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Private members

		private bool m_IsLoad = true;

		private BindingSource m_BindingSourceDescriptors = new BindingSource();

		private void NotifyDataChanged()
		{
		}

		/// <summary>
		/// Performs UI updating
		/// </summary>
		private void UpdateUI()
		{
			// Uses the same controller check as Validate; an empty message clears the error icon.
			String message = Strings.NeededMetadataSource;
			if (m_Controller.ValidateSourceType(m_CurrentTypeId))
			{
				message = string.Empty;
			}

			m_ErrorProvider.SetError(m_ComboBoxSource, message);
		}

		#endregion Private members
	}
}
