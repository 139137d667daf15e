/*
 * Lets the user pick an OPC item type from a drop-down of the names returned by OPCItemTypeHelper,
 * then maps the chosen name back to its type through the same helper.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Clients.OPCDAClient.Design
{
	/// <summary>
	/// A dialog for selecting an OPC item type.
	/// </summary>
    internal sealed class SelectOPCItemTypeDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Creates a new instance of the dialog.
        /// </summary>
        public SelectOPCItemTypeDialog()
		{
			InitializeComponent();

            m_typesComboBox.Items.AddRange(OPCItemTypeHelper.GetNames());
            // Preselects the first name so SelectedItem is set when OPCItemType is read. An empty
            // name array would make this assignment throw.
            m_typesComboBox.SelectedIndex = 0;
		}

		#region Public Members
		/// <summary>
		/// The item type selected by the user.
		/// </summary>
		public OPCItemType OPCItemType
		{
			// The drop-down list style blocks free text, so the selected item is always one of the
			// helper's names.
			get { return OPCItemTypeHelper.GetTypeId(m_typesComboBox.SelectedItem.ToString()); }
		}
		#endregion



		#region Private Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion





		#region Component Designer generated code
		private System.ComponentModel.IContainer components;
		private Button m_cancelButton;
		private Button m_OKButton;
		private ComboBox m_typesComboBox;
		private Label m_label;
		private Label m_bootmLabel;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectOPCItemTypeDialog));
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_typesComboBox = new System.Windows.Forms.ComboBox();
			this.m_label = new System.Windows.Forms.Label();
			this.m_bootmLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_typesComboBox
			// 
			resources.ApplyResources(this.m_typesComboBox, "m_typesComboBox");
			this.m_typesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_typesComboBox.FormattingEnabled = true;
			this.m_typesComboBox.Name = "m_typesComboBox";
			// 
			// m_label
			// 
			resources.ApplyResources(this.m_label, "m_label");
			this.m_label.Name = "m_label";
			// 
			// m_bootmLabel
			// 
			resources.ApplyResources(this.m_bootmLabel, "m_bootmLabel");
			this.m_bootmLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bootmLabel.Name = "m_bootmLabel";
			// 
			// SelectOPCItemTypeDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_bootmLabel);
			this.Controls.Add(this.m_label);
			this.Controls.Add(this.m_typesComboBox);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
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
