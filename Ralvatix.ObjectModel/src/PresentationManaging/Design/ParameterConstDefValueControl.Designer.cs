namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
  partial class ParameterConstDefValueControl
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
      this.components = new System.ComponentModel.Container();
      this.valueTextBox = new System.Windows.Forms.TextBox();
      this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // valueTextBox
      // 
      this.valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.valueTextBox.Location = new System.Drawing.Point(22, 0);
      this.valueTextBox.Name = "valueTextBox";
      this.valueTextBox.Size = new System.Drawing.Size(283, 20);
      this.valueTextBox.TabIndex = 0;
      // 
      // m_errorProvider
      // 
      this.m_errorProvider.ContainerControl = this;
      this.m_errorProvider.RightToLeft = true;
      // 
      // ParameterConstDefValueControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.valueTextBox);
      this.Name = "ParameterConstDefValueControl";
      this.Size = new System.Drawing.Size(305, 22);
      ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TextBox valueTextBox;
    private System.Windows.Forms.ErrorProvider m_errorProvider;
  }
}
