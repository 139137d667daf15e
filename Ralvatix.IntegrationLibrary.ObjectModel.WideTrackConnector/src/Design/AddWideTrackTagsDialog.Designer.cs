using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design
{
	/// <summary>
	/// Summary description for AddWideTrackTagsDialog.
	/// </summary>
	internal class AddWideTrackTagsDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_cancelButton;
        private readonly bool _hasErrors;
        private SelectWTTagsControl _selectWTTagsControl;

		public AddWideTrackTagsDialog(string connectionString, System.Collections.Generic.List<WideTrackTagDescriptor> selectedTags, bool isReadOnly)
		{
			InitializeComponent();
		    _selectWTTagsControl.ConnectionString = connectionString;
		    _selectWTTagsControl.SetSelectedWideTrackTags(selectedTags, out _hasErrors);
		    _selectWTTagsControl.OnInitialRefreshCompletedWithError += OnInitialRefreshCompletedWithError;
			if(isReadOnly)
			{
				m_OKButton.Enabled = false;
                _selectWTTagsControl.Enabled = false;
			}
		}

        private void OnInitialRefreshCompletedWithError(object e, EventArgs t)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Доступ к флагу наличия ошибок при подборе тэгов для аттрибутов
        /// </summary>
	    public bool HasErrors
	    {
	        get { return this._hasErrors; }
	    }

        public TagInfo[] GetSelectedWideTrackTags()
        {
            return _selectWTTagsControl.GetSelectedWideTrackTags();
        }

 		#region General
		private void OnHelpButton(object sender, System.EventArgs e)
		{
			HelpUtilities.ShowTopic(this, "WTSelectTags");
		}
		#endregion

		#region Dispose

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

		#region Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddWideTrackTagsDialog));
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this._selectWTTagsControl = new Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design.SelectWTTagsControl();
			this.SuspendLayout();
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_helpButton
			// 
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.UseVisualStyleBackColor = true;
			this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// _selectWTTagsControl
			// 
			resources.ApplyResources(this._selectWTTagsControl, "_selectWTTagsControl");
			this._selectWTTagsControl.ConnectionString = null;
			this._selectWTTagsControl.MinimumSize = new System.Drawing.Size(300, 300);
			this._selectWTTagsControl.Name = "_selectWTTagsControl";
			// 
			// AddWideTrackTagsDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this._selectWTTagsControl);
			this.Controls.Add(this.m_bottomLabel);
			this.Controls.Add(this.m_helpButton);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.MinimizeBox = false;
			this.Name = "AddWideTrackTagsDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
