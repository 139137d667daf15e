using System.ComponentModel;

namespace DataBase.Tools
{
  partial class ConnectionStringForm
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionStringForm));
      this._connectionStringControl = new DataBase.Tools.ConnectionStringControl();
      this._btnOK = new System.Windows.Forms.Button();
      this._btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // _connectionStringControl
      // 
      this._connectionStringControl.AccessibleDescription = null;
      this._connectionStringControl.AccessibleName = null;
      resources.ApplyResources(this._connectionStringControl, "_connectionStringControl");
      this._connectionStringControl.BackgroundImage = null;
      this._connectionStringControl.ConnectionString = null;
      this._connectionStringControl.Font = null;
      this._connectionStringControl.MinimumSize = new System.Drawing.Size(438, 288);
      this._connectionStringControl.Name = "_connectionStringControl";
      this._connectionStringControl.DMSName = null;
      // 
      // _btnOK
      // 
      this._btnOK.AccessibleDescription = null;
      this._btnOK.AccessibleName = null;
      resources.ApplyResources(this._btnOK, "_btnOK");
      this._btnOK.BackgroundImage = null;
      this._btnOK.Font = null;
      this._btnOK.Name = "_btnOK";
      this._btnOK.UseVisualStyleBackColor = true;
      this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
      // 
      // _btnCancel
      // 
      this._btnCancel.AccessibleDescription = null;
      this._btnCancel.AccessibleName = null;
      resources.ApplyResources(this._btnCancel, "_btnCancel");
      this._btnCancel.BackgroundImage = null;
      this._btnCancel.Font = null;
      this._btnCancel.Name = "_btnCancel";
      this._btnCancel.UseVisualStyleBackColor = true;
      this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
      // 
      // ConnectionStringForm
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this._btnCancel);
      this.Controls.Add(this._connectionStringControl);
      this.Controls.Add(this._btnOK);
      this.Font = null;
      this.Name = "ConnectionStringForm";
      this.ResumeLayout(false);

    }

    #endregion

    private ConnectionStringControl _connectionStringControl;
    private System.Windows.Forms.Button _btnCancel;
    private System.Windows.Forms.Button _btnOK;
  }
}
