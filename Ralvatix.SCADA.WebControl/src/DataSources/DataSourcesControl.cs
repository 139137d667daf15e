/*
 * A WinForms user control that lists the sources held in a Links collection and lets the user add,
 * edit, remove and connection-check them. Add and edit go through AddEditSourceForm dialogs, and
 * after each change the list is rebuilt from GetSourcesDictionary and the button states are
 * recomputed from the current selection. The add, edit-button and remove handlers then write the
 * collection into a new LinksSection, load it into the application's InternalDataSources and save
 * the configuration. Until DataSources is assigned, the list stays empty and Add is disabled.
 */
using System;
using System.Windows.Forms;

using Ralvatix.SCADA.WebControl.Linking;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.SCADA.WebControl;

namespace Ralvatix.SCADA.WebControl.DataSources
{
    internal partial class DataSourcesControl : UserControl
    {
        /// <summary>
        /// Null until the DataSources setter runs; IsDataSourcesBinded tests exactly this field.
        /// </summary>
        private Links _dataSources;//DataSources collection embedded with links

        public DataSourcesControl()
        {
            InitializeComponent();

            // No collection is assigned yet at this point, so Add starts disabled and the list is
            // empty.
            RefreshState();

            RefreshDataSourcesListView();
        }

        public Links DataSources
        {
            get { return _dataSources; }
            set
            {
                _dataSources = value;
                // Rebuilding also selects the last row and refreshes the button states.
                RefreshDataSourcesListView();
            }
        }

        private bool CanAdd
        {
            get { return IsDataSourcesBinded(); }
        }

        private bool CanRemove
        {
            get { return dataSourcesListView.SelectedItems.Count > 0; }
        }

        private bool CanEdit
        {
            get { return dataSourcesListView.SelectedItems.Count == 1; }
        }

        #region Handler

        private void addSourceButton_Click(object sender, EventArgs e)
        {
            if (!CanAdd)
            {
                return;
            }

            using (AddEditSourceForm form = AddEditSourceForm.CreateAddSourceForm(_dataSources))
            {
                DialogResult result = form.ShowDialog();

                if (result == DialogResult.OK)
                {
                    RefreshDataSourcesListView();
                } 
            }
            // Runs whether or not the dialog returned OK.
            SaveDataSourcesSettings();
        }

        private void dataSourcesListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            EditSelectedItem();
        }

        private void dataSourcesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshState();
        }

        private void editSourceButton_Click(object sender, EventArgs e)
        {
            EditSelectedItem();
            SaveDataSourcesSettings();
        }

        private void removeSourceButton_Click(object sender, EventArgs e)
        {
            if (!CanRemove)
            {
                return;
            }

            // The prompt appears only when the list holds exactly one row; with three rows and two
            // selected, removal goes ahead without asking.
            if (dataSourcesListView.Items.Count == 1)
            {
                if (MessageBox.Show(Strings.ConfirmDelete, Strings.Attention,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                    return;
            }

            foreach (ListViewItem item in dataSourcesListView.SelectedItems)
            {
                // The first column holds the source name, so sources are removed by name.
                _dataSources.Remove(item.Text);
            }

            dataSourcesListView.SelectedItems.Clear();
           
            // The rebuild selects the last remaining row, so RefreshState afterwards reflects that
            // new selection.
            RefreshDataSourcesListView();
            RefreshState();

            SaveDataSourcesSettings();
        }

        private void OnCheckConnection_Click(object sender, EventArgs e)
        {
            // With several rows selected, only the first one's name is checked.
            if (dataSourcesListView.SelectedItems.Count > 0)
                CheckConnectHelper.CheckConnect(dataSourcesListView.SelectedItems[0].SubItems[0].Text, this);
        }
        #endregion

        #region Private

        private void EditSelectedItem()
        {
            if (!CanEdit)
            {
                return;
            }

            // The position is captured before the dialog because the rebuild recreates every item;
            // afterwards whatever row sits at this index is reselected.
            int index = this.dataSourcesListView.SelectedItems[0].Index;
            ListViewItem selectedItem = this.dataSourcesListView.SelectedItems[0];

            // The Tag holds the raw URI string stored by RefreshDataSourcesListView, parsed again
            // here.
            using (AddEditSourceForm form = AddEditSourceForm.CreateEditSourceForm(selectedItem.Text,
                                                                                   new LinkUri((string)selectedItem.Tag), DataSources))
            {
                DialogResult result = form.ShowDialog();

                if (result == DialogResult.OK)
                {
                    RefreshDataSourcesListView();
                    // Needed because the rebuild has already selected the last row.
                    this.dataSourcesListView.SelectedItems.Clear();
                    this.dataSourcesListView.Items[index].Selected = true;
                }
            }
        }

        private void RefreshState()
        {
            this.addSourceButton.Enabled = CanAdd;
            this.removeSourceButton.Enabled = CanRemove;
            this.editSourceButton.Enabled = CanEdit;

            // The connection check, like removal, needs at least one selected row.
            _connectCheckBtn.Enabled = this.dataSourcesListView.SelectedItems.Count > 0;
        }

        private void RefreshDataSourcesListView()
        {
            this.dataSourcesListView.Items.Clear();

            if (IsDataSourcesBinded())
            {
                ListViewItem item = null;
                foreach (var source in _dataSources.GetSourcesDictionary())
                {
                    item = new ListViewItem(source.Key);

                    LinkUri uri = new LinkUri(source.Value);

                    item.SubItems.Add(uri.HostName);
                    item.SubItems.Add(uri.PortNumber.ToString());
                    item.SubItems.Add(uri.LinkProtocolType.ToString());
                    // The unparsed string is kept so editing can rebuild the LinkUri without
                    // reading the displayed columns.
                    item.Tag = source.Value;
                    this.dataSourcesListView.Items.Add(item);
                }

                // After the loop this holds the last row added, or null when the dictionary is
                // empty, in which case nothing is selected.
                if (item != null)
                {
                    item.Selected = true;
                }
            }
            RefreshState();
        }
        #endregion

        #region IsBinded

        /// <summary>
        /// Проверяет, установлено ли взаимодействие с источниками данных
        /// </summary>
        public bool IsDataSourcesBinded()
        {
            return _dataSources != null;
        }
        #endregion

        private void SaveDataSourcesSettings()
        {

            // If no application instance exists, nothing is saved.
            WebControlApplication wc = WebControlApplication.Instance;

            if (wc != null)
            {

                try
                {
                    // The control's collection is written into a fresh section and loaded into the
                    // application's own copy before the configuration is saved.
                    LinksSection section = new LinksSection();
                    DataSources.Save(section);

                    wc.InternalDataSources.Load(section);

                    wc.SaveConfiguration();

                }
                catch (Exception exc)
                {
                    // Failures are logged as warnings instead of thrown, so the list keeps its
                    // changes even when saving fails.
                    Log.TraceWarning(WebControlLog.Trace, exc, (IWin32Window)this, true);
                }
            }            
        }
    }
}
