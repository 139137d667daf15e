/*
 * Shows the given names in a one-column list, lets the user pick one, and exposes that choice
 * through BindSelectedObjectName. The constructor fills the list and takes the first name as the
 * default choice. The selection handler then replaces the stored name and the label text each time
 * the user picks a row. OK and Cancel close the form with the matching DialogResult, and Enter and
 * Escape trigger them, so a caller checks that result before reading the property.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding.Design
{
	/// <summary>
	/// Summary description for TagRebindSelectEtalonObjectForm.
	/// </summary>
	public class TagRebindSelectEtalonObjectForm : System.Windows.Forms.Form
	{
        #region fields
        private System.Collections.ArrayList m_bindObjectsName;
        private System.String m_selectedObjectName;
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.ColumnHeader m_bindObjectColumnHeader;
        private System.Windows.Forms.ListView m_bindObjectListView;
        private System.Windows.Forms.Label m_SelectedObjectLabel;

        #region constructors
        public TagRebindSelectEtalonObjectForm(ArrayList bindObjectsName)
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

            m_bindObjectsName = bindObjectsName;
            // With an empty list nothing is added, the stored name stays null, and the label keeps
            // its resource text.
            if (m_bindObjectsName.Count != 0)
            {
                // Each element is cast to string, so any non-string entry throws
                // InvalidCastException.
                foreach (string bindObjectName in m_bindObjectsName)
                {
                    ListViewItem item = new ListViewItem(bindObjectName);
                    m_bindObjectListView.Items.Add(item);                    
                }
                // The first name is preselected as the answer, so the property returns a name even
                // if the user never clicks a row.
                m_selectedObjectName = m_bindObjectListView.Items[0].Text;
                m_SelectedObjectLabel.Text = Strings.RebindSelectEtalonObject + " " + m_bindObjectListView.Items[0].Text;
             }
        }
        #endregion constructors

        public System.String BindSelectedObjectName
        {
            get 
            {
                return m_selectedObjectName;
            }
        }

        #region event handlers
        private void m_bindObjectListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The event also fires when the selection is cleared. This guard keeps the last chosen
            // name in that case. MultiSelect is off, so at most one item is selected.
            if (m_bindObjectListView.SelectedItems.Count != 0)
            {
                ListView.SelectedListViewItemCollection selectedListViewItem = m_bindObjectListView.SelectedItems;
                m_SelectedObjectLabel.Text = Strings.RebindSelectEtalonObject + " " + selectedListViewItem[0].Text;
                m_selectedObjectName = selectedListViewItem[0].Text;                      
            }
        }
        #endregion event handlers

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagRebindSelectEtalonObjectForm));
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_bindObjectListView = new System.Windows.Forms.ListView();
            this.m_bindObjectColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_SelectedObjectLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.AccessibleDescription = null;
            this.m_CancelBtn.AccessibleName = null;
            resources.ApplyResources(this.m_CancelBtn, "m_CancelBtn");
            this.m_CancelBtn.BackgroundImage = null;
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Font = null;
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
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
            // m_bindObjectListView
            // 
            this.m_bindObjectListView.AccessibleDescription = null;
            this.m_bindObjectListView.AccessibleName = null;
            resources.ApplyResources(this.m_bindObjectListView, "m_bindObjectListView");
            this.m_bindObjectListView.BackgroundImage = null;
            this.m_bindObjectListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_bindObjectColumnHeader});
            this.m_bindObjectListView.Font = null;
            this.m_bindObjectListView.FullRowSelect = true;
            this.m_bindObjectListView.GridLines = true;
            this.m_bindObjectListView.HideSelection = false;
            this.m_bindObjectListView.MultiSelect = false;
            this.m_bindObjectListView.Name = "m_bindObjectListView";
            this.m_bindObjectListView.ShowItemToolTips = true;
            this.m_bindObjectListView.UseCompatibleStateImageBehavior = false;
            this.m_bindObjectListView.View = System.Windows.Forms.View.Details;
            this.m_bindObjectListView.SelectedIndexChanged += new System.EventHandler(this.m_bindObjectListView_SelectedIndexChanged);
            // 
            // m_bindObjectColumnHeader
            // 
            resources.ApplyResources(this.m_bindObjectColumnHeader, "m_bindObjectColumnHeader");
            // 
            // m_SelectedObjectLabel
            // 
            this.m_SelectedObjectLabel.AccessibleDescription = null;
            this.m_SelectedObjectLabel.AccessibleName = null;
            resources.ApplyResources(this.m_SelectedObjectLabel, "m_SelectedObjectLabel");
            this.m_SelectedObjectLabel.AutoEllipsis = true;
            this.m_SelectedObjectLabel.Font = null;
            this.m_SelectedObjectLabel.Name = "m_SelectedObjectLabel";
            // 
            // TagRebindSelectEtalonObjectForm
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_CancelBtn;
            this.Controls.Add(this.m_SelectedObjectLabel);
            this.Controls.Add(this.m_bindObjectListView);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_CancelBtn);
            this.Controls.Add(this.m_OKButton);
            this.Font = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TagRebindSelectEtalonObjectForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
