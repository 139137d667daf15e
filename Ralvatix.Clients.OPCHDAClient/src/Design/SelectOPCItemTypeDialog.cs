/*
 * Modal dialog that lets the user pick one OPC item type name from a drop-down list. The names
 * come from OPCItemTypeHelper.GetNames, and the OPCItemType property maps the selected name back
 * through GetTypeId. The caller reads that property after the dialog returns DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Clients.OPCHDAClient.Resources;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
	internal sealed class SelectOPCItemTypeDialog : Form
	{
		#region Controls

		private System.ComponentModel.IContainer components;
		private Button m_cancelButton;
		private Button m_OKButton;
		private ComboBox m_typesComboBox;
		private Label m_label;
		private Label m_bootmLabel;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectOPCItemTypeDialog" /> class.
		/// </summary>
		public SelectOPCItemTypeDialog()
		{
			InitializeComponent();

			m_typesComboBox.Items.AddRange(OPCItemTypeHelper.GetNames());
			// Preselecting the first entry keeps SelectedItem non-null for the OPCItemType getter;
			// an empty name list makes this line throw.
			m_typesComboBox.SelectedIndex = 0;		
		}

		/// <summary>
		/// Gets the selected OPC item type.
		/// </summary>
		public OPCItemType OPCItemType
		{
			get
			{
				// With the DropDownList style the user cannot type free text, so the name passed
				// here is always one of the names from GetNames.
				return OPCItemTypeHelper.GetTypeId(m_typesComboBox.SelectedItem.ToString());
			}
		}
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectOPCItemTypeDialog));
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_typesComboBox = new System.Windows.Forms.ComboBox();
			this.m_label = new System.Windows.Forms.Label();
			this.m_bootmLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = null;
			this.m_cancelButton.AccessibleName = null;
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.BackgroundImage = null;
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Font = null;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OKButton
			// 
			this.m_OKButton.AccessibleDescription = null;
			this.m_OKButton.AccessibleName = null;
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.BackgroundImage = null;
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Font = null;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_typesComboBox
			// 
			this.m_typesComboBox.AccessibleDescription = null;
			this.m_typesComboBox.AccessibleName = null;
			resources.ApplyResources(this.m_typesComboBox, "m_typesComboBox");
			this.m_typesComboBox.BackgroundImage = null;
			this.m_typesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_typesComboBox.Font = null;
			this.m_typesComboBox.FormattingEnabled = true;
			this.m_typesComboBox.Name = "m_typesComboBox";
			// 
			// m_label
			// 
			this.m_label.AccessibleDescription = null;
			this.m_label.AccessibleName = null;
			resources.ApplyResources(this.m_label, "m_label");
			this.m_label.Font = null;
			this.m_label.Name = "m_label";
			// 
			// m_bootmLabel
			// 
			this.m_bootmLabel.AccessibleDescription = null;
			this.m_bootmLabel.AccessibleName = null;
			resources.ApplyResources(this.m_bootmLabel, "m_bootmLabel");
			this.m_bootmLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bootmLabel.Font = null;
			this.m_bootmLabel.Name = "m_bootmLabel";
			// 
			// SelectOPCItemTypeDialog
			// 
			this.AcceptButton = this.m_OKButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_bootmLabel);
			this.Controls.Add(this.m_label);
			this.Controls.Add(this.m_typesComboBox);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.Font = null;
			this.Icon = null;
			this.MinimizeBox = false;
			this.Name = "SelectOPCItemTypeDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
