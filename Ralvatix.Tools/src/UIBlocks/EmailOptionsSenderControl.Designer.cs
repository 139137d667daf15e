using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	public partial class EmailOptionsSenderControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox m_addresessGroup;
		private System.Windows.Forms.Button m_selectAttachmentTemplateButton;
		private System.Windows.Forms.Button m_selectSubjectTemplateButton;
		private System.Windows.Forms.TextBox m_replyEdit;

		private System.Windows.Forms.Label m_sampleLabel;
		private System.Windows.Forms.Label m_bodyLabel;
		private System.Windows.Forms.Label m_attachmentLabel;
		private System.Windows.Forms.Label m_subjectPrefixLabel;
		private System.Windows.Forms.Label m_formLabel;

		private System.Windows.Forms.TextBox m_sampleText;
		private System.Windows.Forms.TextBox m_bodyEdit;
		private System.Windows.Forms.TextBox m_attachmentNameEdit;
		private System.Windows.Forms.TextBox m_subjectPrefixEdit;
		private System.Windows.Forms.TextBox m_fromEdit;
		private System.Windows.Forms.Label m_replayLabel;
		private System.Windows.Forms.Button m_selectBodyTemplateButton;

		public EmailOptionsSenderControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public event EventHandler OptionsChanged
		{
			add
			{
				lock (this)
				{
					m_optionsChangedEventHandler = (EventHandler)Delegate.Combine(m_optionsChangedEventHandler, value);
				}
			}
			remove
			{
				lock (this)
				{
                    m_optionsChangedEventHandler = (EventHandler)Delegate.Remove(m_optionsChangedEventHandler, value);
				}
			}
		}

		public TextBox NameEdit
		{
			get
			{
				return m_attachmentNameEdit;
			}
		}

		public TextBox SubjectEdit
		{
			get
			{
				return m_subjectPrefixEdit;
			}
		}

		public Button NameButton
		{
			get
			{
				return m_selectAttachmentTemplateButton;
			}
		}

		public Button SubjectButton
		{
			get
			{
				return m_selectSubjectTemplateButton;
			}
		}

		public Button BodyButton
		{
			get
			{
				return m_selectBodyTemplateButton;
			}
		}

		public string Subject
		{
			get
			{
				return m_subjectPrefixEdit.Text;
			}

			set
			{
				m_subjectPrefixEdit.Text = value;
			}
		}

		public string From
		{
			get
			{
				return m_fromEdit.Text;
			}

			set
			{
				m_fromEdit.Text = value;
			}
		}

		public string Reply
		{
			get
			{
				return m_replyEdit.Text;
			}

			set
			{
				m_replyEdit.Text = value;
			}
		}

		public string AttachmentName
		{
			get
			{
				return m_attachmentNameEdit.Text;
			}

			set
			{
				m_attachmentNameEdit.Text = value;
			}
		}

		public string Body
		{
			get
			{
				return m_bodyEdit.Text;
			}

			set
			{
				m_bodyEdit.Text = value;
			}
		}

        public string Sample
        {
            get
            {
                return m_sampleText.Text;
            }

            set
            {
                m_sampleText.Text = value;
            }
        }

		public System.Windows.Forms.TextBox FromEdit
		{
			get
			{
				return m_fromEdit;
			}
		}

		public System.Windows.Forms.TextBox ReplyEdit
		{
			get
			{
				return m_replyEdit;
			}
		}

		public System.Windows.Forms.TextBox BodyEdit
		{
			get
			{
				return m_bodyEdit;
			}
		}

		public System.Windows.Forms.TextBox SampleText
		{
			get
			{
				return m_sampleText;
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
				UpdateUI();
			}
		}

		public void AttachmentNamePaste(string text)
		{
			m_attachmentNameEdit.Paste(text);
		}

		public void SubjectPaste(string text)
		{
			m_subjectPrefixEdit.Paste(text);
		}

		public void BodyPaste(string text)
		{
			m_bodyEdit.Paste(text);
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			if (m_optionsChangedEventHandler != null)
			{
				m_optionsChangedEventHandler(sender, e);
			}
		}

		private void UpdateUI()
		{
			m_addresessGroup.Enabled = !IsReadOnly;
		}

		#region Component Designer generated code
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailOptionsSenderControl));
            this.m_addresessGroup = new System.Windows.Forms.GroupBox();
            this.m_selectBodyTemplateButton = new System.Windows.Forms.Button();
            this.m_selectAttachmentTemplateButton = new System.Windows.Forms.Button();
            this.m_selectSubjectTemplateButton = new System.Windows.Forms.Button();
            this.m_replyEdit = new System.Windows.Forms.TextBox();
            this.m_sampleLabel = new System.Windows.Forms.Label();
            this.m_bodyLabel = new System.Windows.Forms.Label();
            this.m_attachmentLabel = new System.Windows.Forms.Label();
            this.m_subjectPrefixLabel = new System.Windows.Forms.Label();
            this.m_formLabel = new System.Windows.Forms.Label();
            this.m_sampleText = new System.Windows.Forms.TextBox();
            this.m_bodyEdit = new System.Windows.Forms.TextBox();
            this.m_attachmentNameEdit = new System.Windows.Forms.TextBox();
            this.m_subjectPrefixEdit = new System.Windows.Forms.TextBox();
            this.m_fromEdit = new System.Windows.Forms.TextBox();
            this.m_replayLabel = new System.Windows.Forms.Label();
            this.m_addresessGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_addresessGroup
            // 
            resources.ApplyResources(this.m_addresessGroup, "m_addresessGroup");
            this.m_addresessGroup.Controls.Add(this.m_selectBodyTemplateButton);
            this.m_addresessGroup.Controls.Add(this.m_selectAttachmentTemplateButton);
            this.m_addresessGroup.Controls.Add(this.m_selectSubjectTemplateButton);
            this.m_addresessGroup.Controls.Add(this.m_replyEdit);
            this.m_addresessGroup.Controls.Add(this.m_sampleLabel);
            this.m_addresessGroup.Controls.Add(this.m_bodyLabel);
            this.m_addresessGroup.Controls.Add(this.m_attachmentLabel);
            this.m_addresessGroup.Controls.Add(this.m_subjectPrefixLabel);
            this.m_addresessGroup.Controls.Add(this.m_formLabel);
            this.m_addresessGroup.Controls.Add(this.m_sampleText);
            this.m_addresessGroup.Controls.Add(this.m_bodyEdit);
            this.m_addresessGroup.Controls.Add(this.m_attachmentNameEdit);
            this.m_addresessGroup.Controls.Add(this.m_subjectPrefixEdit);
            this.m_addresessGroup.Controls.Add(this.m_fromEdit);
            this.m_addresessGroup.Controls.Add(this.m_replayLabel);
            this.m_addresessGroup.Name = "m_addresessGroup";
            this.m_addresessGroup.TabStop = false;
            // 
            // m_selectBodyTemplateButton
            // 
            resources.ApplyResources(this.m_selectBodyTemplateButton, "m_selectBodyTemplateButton");
            this.m_selectBodyTemplateButton.Name = "m_selectBodyTemplateButton";
            this.m_selectBodyTemplateButton.UseVisualStyleBackColor = true;
            // 
            // m_selectAttachmentTemplateButton
            // 
            resources.ApplyResources(this.m_selectAttachmentTemplateButton, "m_selectAttachmentTemplateButton");
            this.m_selectAttachmentTemplateButton.Name = "m_selectAttachmentTemplateButton";
            this.m_selectAttachmentTemplateButton.UseVisualStyleBackColor = true;
            // 
            // m_selectSubjectTemplateButton
            // 
            resources.ApplyResources(this.m_selectSubjectTemplateButton, "m_selectSubjectTemplateButton");
            this.m_selectSubjectTemplateButton.Name = "m_selectSubjectTemplateButton";
            this.m_selectSubjectTemplateButton.UseVisualStyleBackColor = true;
            // 
            // m_replyEdit
            // 
            resources.ApplyResources(this.m_replyEdit, "m_replyEdit");
            this.m_replyEdit.Name = "m_replyEdit";
            // 
            // m_sampleLabel
            // 
            resources.ApplyResources(this.m_sampleLabel, "m_sampleLabel");
            this.m_sampleLabel.Name = "m_sampleLabel";
            // 
            // m_bodyLabel
            // 
            resources.ApplyResources(this.m_bodyLabel, "m_bodyLabel");
            this.m_bodyLabel.Name = "m_bodyLabel";
            // 
            // m_attachmentLabel
            // 
            resources.ApplyResources(this.m_attachmentLabel, "m_attachmentLabel");
            this.m_attachmentLabel.Name = "m_attachmentLabel";
            // 
            // m_subjectPrefixLabel
            // 
            resources.ApplyResources(this.m_subjectPrefixLabel, "m_subjectPrefixLabel");
            this.m_subjectPrefixLabel.Name = "m_subjectPrefixLabel";
            // 
            // m_formLabel
            // 
            resources.ApplyResources(this.m_formLabel, "m_formLabel");
            this.m_formLabel.Name = "m_formLabel";
            // 
            // m_sampleText
            // 
            resources.ApplyResources(this.m_sampleText, "m_sampleText");
            this.m_sampleText.Name = "m_sampleText";
            this.m_sampleText.ReadOnly = true;
            this.m_sampleText.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_bodyEdit
            // 
            this.m_bodyEdit.AcceptsReturn = true;
            resources.ApplyResources(this.m_bodyEdit, "m_bodyEdit");
            this.m_bodyEdit.Name = "m_bodyEdit";
            this.m_bodyEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_attachmentNameEdit
            // 
            resources.ApplyResources(this.m_attachmentNameEdit, "m_attachmentNameEdit");
            this.m_attachmentNameEdit.Name = "m_attachmentNameEdit";
            this.m_attachmentNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_subjectPrefixEdit
            // 
            resources.ApplyResources(this.m_subjectPrefixEdit, "m_subjectPrefixEdit");
            this.m_subjectPrefixEdit.Name = "m_subjectPrefixEdit";
            this.m_subjectPrefixEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_fromEdit
            // 
            resources.ApplyResources(this.m_fromEdit, "m_fromEdit");
            this.m_fromEdit.Name = "m_fromEdit";
            this.m_fromEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_replayLabel
            // 
            resources.ApplyResources(this.m_replayLabel, "m_replayLabel");
            this.m_replayLabel.Name = "m_replayLabel";
            this.m_replyEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // EmailOptionsSenderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_addresessGroup);
            this.Name = "EmailOptionsSenderControl";
            this.m_addresessGroup.ResumeLayout(false);
            this.m_addresessGroup.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
