namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
  partial class ParameterDateTimeDefValueControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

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
      this.m_dateTimeControl = new Ralvatix.Tools.UIBlocks.DateTimeControl();
      this.SuspendLayout();
      // 
      // m_dateTimeControl
      // 
      this.m_dateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_dateTimeControl.Location = new System.Drawing.Point(0, 0);
      this.m_dateTimeControl.Name = "m_dateTimeControl";
      this.m_dateTimeControl.Size = new System.Drawing.Size(170, 189);
      this.m_dateTimeControl.TabIndex = 0;
      // 
      // ParameterDateTimeDefValueControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_dateTimeControl);
      this.Name = "ParameterDateTimeDefValueControl";
      this.Size = new System.Drawing.Size(170, 189);
      this.ResumeLayout(false);
    }

    #endregion

    private Ralvatix.Tools.UIBlocks.DateTimeControl m_dateTimeControl;
  }
}
