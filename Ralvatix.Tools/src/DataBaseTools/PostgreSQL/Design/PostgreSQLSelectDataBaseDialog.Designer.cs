namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    partial class PostgreSQLSelectDataBaseDialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar m_progressBar;
        private System.Windows.Forms.Button m_refreshButton;
        private System.Windows.Forms.Label m_selectDataBaseLabel;
        private System.Windows.Forms.ListBox m_databseListBox;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.ComponentModel.BackgroundWorker m_backgroundWorker;
        private System.Windows.Forms.Label m_bottomLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostgreSQLSelectDataBaseDialog));
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_refreshButton = new System.Windows.Forms.Button();
            this.m_selectDataBaseLabel = new System.Windows.Forms.Label();
            this.m_databseListBox = new System.Windows.Forms.ListBox();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_progressBar
            // 
            resources.ApplyResources(this.m_progressBar, "m_progressBar");
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // m_refreshButton
            // 
            resources.ApplyResources(this.m_refreshButton, "m_refreshButton");
            this.m_refreshButton.Name = "m_refreshButton";
            this.m_refreshButton.UseVisualStyleBackColor = true;
            this.m_refreshButton.Click += new System.EventHandler(this.OnRefreshButton);
            // 
            // m_selectDataBaseLabel
            // 
            resources.ApplyResources(this.m_selectDataBaseLabel, "m_selectDataBaseLabel");
            this.m_selectDataBaseLabel.Name = "m_selectDataBaseLabel";
            // 
            // m_databseListBox
            // 
            resources.ApplyResources(this.m_databseListBox, "m_databseListBox");
            this.m_databseListBox.FormattingEnabled = true;
            this.m_databseListBox.Name = "m_databseListBox";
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
            // m_backgroundWorker
            // 
            this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnBackgroundWorkerDoWork);
            this.m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnBackgroundWorkerRunWorkerCompleted);
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // PostgreSQLSelectDataBaseDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.m_refreshButton);
            this.Controls.Add(this.m_selectDataBaseLabel);
            this.Controls.Add(this.m_databseListBox);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.MinimizeBox = false;
            this.Name = "PostgreSQLSelectDataBaseDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
