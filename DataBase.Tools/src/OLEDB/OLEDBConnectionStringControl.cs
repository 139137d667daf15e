/*
 * Wizard page holding a connection string that the user can type or build through the OLE DB Data
 * Links dialog. Load copies ConnectionString into the textbox. Leaving the textbox, or accepting a
 * new string from the dialog, writes the changed value back and calls SetDirty, which raises
 * SetDirtyEvent only after Load has run. The button handler disables the active form while the COM
 * dialog is open and releases both COM objects afterwards.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools.OLEDB
{
    public partial class OLEDBConnectionStringControl : UserControl, IConnectionString, IWizardPage
    {
        public OLEDBConnectionStringControl() {
            InitializeComponent();
        }

        #region IConnectionString Members

        public string ConnectionString {
            get;
            set;
        }

        #endregion

        #region IWizardPage Members

        public Control Control {
            get { return this; }
        }

        public event SetDirtyDelegate SetDirtyEvent;

        public bool Verify(WizardAction action) {
            return true;
        }

        #endregion

        private Boolean m_loaded;

        private void OLEDBConnectionStringControl_Load(object sender, EventArgs e) {
            m_loaded = false;
            _txtConnectionString.Text = ConnectionString;
            m_loaded = true;
        }

        private void _txtConnectionString_Leave(object sender, EventArgs e) {
            if (_txtConnectionString.Text != ConnectionString) {
                ConnectionString = _txtConnectionString.Text;
                SetDirty();
            }
        }

        private void SetDirty() {
            if (!m_loaded) {
                return;
            }
            var del = SetDirtyEvent;
            if (del != null) {
                del();
            }
        }

        private void m_btnConfigOLEDBConnectionString_Click(object sender, EventArgs e) {
            interop.msdasc.DataLinks datalinks = null;
            interop.adodb._Connection connection = null;
            try {
                datalinks = new interop.msdasc.DataLinksClass();
                // The active form is disabled so the wizard cannot be used while PromptNew is
                // open. The inner finally re-enables and reactivates it even if PromptNew throws.
                var form = Form.ActiveForm;
                if (form != null) {
                    form.Enabled = false;
                }
                try {
                    connection = datalinks.PromptNew() as interop.adodb._Connection;
                } finally {
                    if (form != null) {
                        form.Enabled = true;
                        form.Activate();
                    }
                }
                // The page and its dirty state stay untouched in three cases: the cast yields
                // null, the string is empty, or it equals the current value.
                if (connection != null &&
                    !connection.ConnectionString.Equals(String.Empty) &&
                    ConnectionString != connection.ConnectionString) {

                    _txtConnectionString.Text = connection.ConnectionString;
                    ConnectionString = connection.ConnectionString;

                    SetDirty();
                }
            } finally {
                // Both COM wrappers are released here whether the dialog succeeded or threw.
                // IsComObject guards each release, because ReleaseComObject throws for a non-COM
                // object.
                if (datalinks != null && System.Runtime.InteropServices.Marshal.IsComObject(datalinks)) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(datalinks);
                }
                if (connection != null && System.Runtime.InteropServices.Marshal.IsComObject(connection)) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(connection);
                }
            }
        }
    }
}
