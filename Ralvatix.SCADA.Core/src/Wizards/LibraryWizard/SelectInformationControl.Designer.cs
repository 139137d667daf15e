using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace Ralvatix.SCADA.Core.Wizards.LibraryWizard
{
    public partial class SelectInformationControl : UserControl, IWizardPage
    {
        public SelectInformationControl(String text)
        {
            InitializeComponent();

            this.m_informRichBox.Text = text;
         }

        public Control Control
        {
            get { return this; }
        }

        public Boolean Verify(WizardAction action)
        {
            return true;
        }

        public event SetDirtyDelegate SetDirtyEvent;
        
        #region Код, автоматически созданный конструктором компонентов

        private IContainer components = null;

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_informRichBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // m_informRichBox
            // 
            this.m_informRichBox.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_informRichBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_informRichBox.Location = new System.Drawing.Point(0, 0);
            this.m_informRichBox.Name = "m_informRichBox";
            this.m_informRichBox.ReadOnly = true;
            this.m_informRichBox.Size = new System.Drawing.Size(550, 350);
            this.m_informRichBox.TabIndex = 1;
            this.m_informRichBox.Text = " ";
            this.m_informRichBox.WordWrap = false;
            // 
            // SelectInformationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_informRichBox);
            this.MinimumSize = new System.Drawing.Size(350, 250);
            this.Name = "SelectInformationControl";
            this.Size = new System.Drawing.Size(550, 350);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        private RichTextBox m_informRichBox;
    }
}
