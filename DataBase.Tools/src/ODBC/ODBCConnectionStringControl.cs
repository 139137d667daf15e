/*
 * Wizard page for entering a connection string by hand. On Load the textbox is filled from
 * ConnectionString. When the textbox loses focus, changed text is copied back to ConnectionString
 * and SetDirtyEvent is raised, but only once Load has finished.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools.ODBC
{
    public partial class ODBCConnectionStringControl : UserControl, IConnectionString, IWizardPage
    {
        public ODBCConnectionStringControl() {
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

        private void ODBCConnectionStringControl_Load(object sender, EventArgs e) {
            // m_loaded stays false while the textbox is filled, so SetDirty returns without
            // raising the event until Load has completed.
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
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var del = SetDirtyEvent;
            if (del != null) {
                del();
            }
        }
    }
}
