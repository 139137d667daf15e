namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    partial class ActiveAlarmTurningControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveAlarmTurningControl));
            this.m_usePrimitivePosition = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_usePrimitivePosition
            // 
            resources.ApplyResources(this.m_usePrimitivePosition, "m_usePrimitivePosition");
            this.m_usePrimitivePosition.Name = "m_usePrimitivePosition";
            this.m_usePrimitivePosition.UseVisualStyleBackColor = true;
            this.m_usePrimitivePosition.CheckedChanged += new System.EventHandler(this.m_usePrimitivePosition_CheckedChanged);
            // 
            // ActiveAlarmTurningControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_usePrimitivePosition);
            this.Name = "ActiveAlarmTurningControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox m_usePrimitivePosition;
    }
}
