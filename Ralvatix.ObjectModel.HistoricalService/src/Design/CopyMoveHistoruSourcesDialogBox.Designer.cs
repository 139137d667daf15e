namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    partial class CopyMoveHistoruSourcesDialogBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyMoveHistoruSourcesDialogBox));
            this.ActionGroupBox = new System.Windows.Forms.GroupBox();
            this.m_movePensRadioBtn = new System.Windows.Forms.RadioButton();
            this.m_copyHistorySourcesRadioBtn = new System.Windows.Forms.RadioButton();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.TargetGroupComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ActionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ActionGroupBox
            // 
            resources.ApplyResources(this.ActionGroupBox, "ActionGroupBox");
            this.ActionGroupBox.Controls.Add(this.m_movePensRadioBtn);
            this.ActionGroupBox.Controls.Add(this.m_copyHistorySourcesRadioBtn);
            this.ActionGroupBox.Name = "ActionGroupBox";
            this.helpProvider1.SetShowHelp(this.ActionGroupBox, ((bool)(resources.GetObject("ActionGroupBox.ShowHelp"))));
            this.ActionGroupBox.TabStop = false;
            // 
            // m_movePensRadioBtn
            // 
            resources.ApplyResources(this.m_movePensRadioBtn, "m_movePensRadioBtn");
            this.m_movePensRadioBtn.Name = "m_movePensRadioBtn";
            this.helpProvider1.SetShowHelp(this.m_movePensRadioBtn, ((bool)(resources.GetObject("m_movePensRadioBtn.ShowHelp"))));
            this.m_movePensRadioBtn.UseVisualStyleBackColor = true;
            // 
            // m_copyHistorySourcesRadioBtn
            // 
            resources.ApplyResources(this.m_copyHistorySourcesRadioBtn, "m_copyHistorySourcesRadioBtn");
            this.m_copyHistorySourcesRadioBtn.Checked = true;
            this.m_copyHistorySourcesRadioBtn.Name = "m_copyHistorySourcesRadioBtn";
            this.helpProvider1.SetShowHelp(this.m_copyHistorySourcesRadioBtn, ((bool)(resources.GetObject("m_copyHistorySourcesRadioBtn.ShowHelp"))));
            this.m_copyHistorySourcesRadioBtn.TabStop = true;
            this.m_copyHistorySourcesRadioBtn.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.helpProvider1.SetShowHelp(this.m_btnOk, ((bool)(resources.GetObject("m_btnOk.ShowHelp"))));
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // TargetGroupComboBox
            // 
            this.TargetGroupComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.TargetGroupComboBox, "TargetGroupComboBox");
            this.TargetGroupComboBox.Name = "TargetGroupComboBox";
            this.helpProvider1.SetShowHelp(this.TargetGroupComboBox, ((bool)(resources.GetObject("TargetGroupComboBox.ShowHelp"))));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // CopyMoveHistoruSourcesDialogBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TargetGroupComboBox);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.ActionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "CopyMoveHistoruSourcesDialogBox";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ActionGroupBox.ResumeLayout(false);
            this.ActionGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox ActionGroupBox;
        private System.Windows.Forms.RadioButton m_movePensRadioBtn;
        private System.Windows.Forms.RadioButton m_copyHistorySourcesRadioBtn;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ComboBox TargetGroupComboBox;
        private System.Windows.Forms.Label label1;
    }
}
