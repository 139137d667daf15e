using System.ComponentModel;

namespace DataBase.Tools
{
  partial class ConnectionStringControl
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

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionStringControl));
      this._lbProviderName = new System.Windows.Forms.Label();
      this._cmbProviderName = new System.Windows.Forms.ComboBox();
      this._panel = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // _lbProviderName
      // 
      this._lbProviderName.AccessibleDescription = null;
      this._lbProviderName.AccessibleName = null;
      resources.ApplyResources(this._lbProviderName, "_lbProviderName");
      this._lbProviderName.Font = null;
      this._lbProviderName.Name = "_lbProviderName";
      // 
      // _cmbProviderName
      // 
      this._cmbProviderName.AccessibleDescription = null;
      this._cmbProviderName.AccessibleName = null;
      resources.ApplyResources(this._cmbProviderName, "_cmbProviderName");
      this._cmbProviderName.BackgroundImage = null;
      this._cmbProviderName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cmbProviderName.Font = null;
      this._cmbProviderName.FormattingEnabled = true;
      this._cmbProviderName.Name = "_cmbProviderName";
      this._cmbProviderName.SelectedIndexChanged += new System.EventHandler(this._cmbProviderName_SelectedIndexChanged);
      // 
      // _panel
      // 
      this._panel.AccessibleDescription = null;
      this._panel.AccessibleName = null;
      resources.ApplyResources(this._panel, "_panel");
      this._panel.BackgroundImage = null;
      this._panel.Font = null;
      this._panel.Name = "_panel";
      // 
      // ConnectionStringControl
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this._panel);
      this.Controls.Add(this._cmbProviderName);
      this.Controls.Add(this._lbProviderName);
      this.Font = null;
      this.MinimumSize = new System.Drawing.Size(320, 240);
      this.Name = "ConnectionStringControl";
      this.Load += new System.EventHandler(this.ConnectionStringControl_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private System.Windows.Forms.Label _lbProviderName;
    private System.Windows.Forms.ComboBox _cmbProviderName;
    private System.Windows.Forms.Panel _panel;

    #endregion

    #endregion
  }
}
