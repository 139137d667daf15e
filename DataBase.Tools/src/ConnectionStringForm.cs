/*
 * Shows ConnectionStringControl in a modal dialog with OK and Cancel buttons. All constructors
 * chain to the four-argument one, which rejects a null callback and presets the control before it
 * loads. The shorter constructors use a new ConnectionStringCallback. After the dialog closes, the
 * caller checks DialogResult and reads DMSName and ConnectionString, which come straight from the
 * control.
 */
using System;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;

namespace DataBase.Tools
{
  internal partial class ConnectionStringForm : Form
  {
    public ConnectionStringForm()
      : this(null, null, new ConnectionStringCallback(), null)
    {
    }

    public ConnectionStringForm(string dmsName, string connectionString)
      : this(dmsName, connectionString, new ConnectionStringCallback(), null)
    {
    }

    public ConnectionStringForm(string dmsName, string connectionString, IConnectionStringCallback callback)
      : this(dmsName, connectionString, callback, null)
    {
    }

    public ConnectionStringForm(string dmsName, string connectionString, IConnectionStringCallback callback, string[] appSupportedDms)
    {
      Constraints.CheckNotNull(callback, "callback");

      InitializeComponent();
      // The callback is set first because the control's Load handler calls it to get the list of
      // systems.
      _connectionStringControl.SetCallback(callback);
      _connectionStringControl.DMSName = dmsName;
      _connectionStringControl.ConnectionString = connectionString;
      _connectionStringControl.AppSupportedDms = appSupportedDms;
    }

    public string DMSName
    {
      get
      {
        return _connectionStringControl.DMSName;
      }
    }

    public string ConnectionString
    {
      get
      {
        return _connectionStringControl.ConnectionString;
      }
    }

    private void _btnOK_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      Close();
    }

    private void _btnCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      Close();
    }
  }
}
