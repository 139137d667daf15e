namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    partial class ScriptsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.m_sandDockManager = new TD.SandDock.SandDockManager();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_documentContainer = new TD.SandDock.DocumentContainer();
            this.panel1.SuspendLayout();
            this.m_documentContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_sandDockManager
            // 
            this.m_sandDockManager.DockSystemContainer = this.panel1;
            this.m_sandDockManager.OwnerForm = System.Windows.Forms.Form.ActiveForm;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_documentContainer);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(495, 426);
            this.panel1.TabIndex = 0;
            // 
            // m_documentContainer
            // 
            this.m_documentContainer.Location = new System.Drawing.Point(0, 0);
            this.m_documentContainer.Manager = this.m_sandDockManager;
            this.m_documentContainer.Name = "m_documentContainer";
            this.m_documentContainer.Size = new System.Drawing.Size(495, 426);
            this.m_documentContainer.TabIndex = 0;
            // 
            // ScriptsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.Name = "ScriptsControl";
            this.Size = new System.Drawing.Size(495, 426);
            this.panel1.ResumeLayout(false);
            this.m_documentContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TD.SandDock.SandDockManager m_sandDockManager;
        private System.Windows.Forms.Panel panel1;
        private TD.SandDock.DocumentContainer m_documentContainer;
    }
}
