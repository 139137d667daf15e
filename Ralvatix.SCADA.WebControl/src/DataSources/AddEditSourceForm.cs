/*
 * A fixed-size dialog with name, host and port fields that either adds a named data source to a
 * Links collection or updates an existing one. Instances come only from the two factory methods.
 * The add form starts with an empty name and localhost on the collection's default port. The edit
 * form starts with the existing name and URI. OK validates the fields and, when they pass, writes
 * to the collection and sets DialogResult.OK. Cancel sets DialogResult.Cancel without touching the
 * collection.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.WebControl.Linking;
using Ralvatix.SCADA.WebControl.Resources;

namespace Ralvatix.SCADA.WebControl.DataSources
{
    /// <summary>
    /// Dialog that adds a data source (name, runtime host and port) to the links, or edits one.
    /// </summary>
    public class AddEditSourceForm : Form
    {
        private readonly Links _dataSources;
        /// <summary>
        /// Null in add mode and the edited name in edit mode. OnOkClick uses it to choose between
        /// Add and Update, and to let a source keep its own name.
        /// </summary>
        private readonly string _oldName;
        private readonly TextBox _nameTextBox = new TextBox();
        private readonly TextBox _hostTextBox = new TextBox();
        private readonly NumericUpDown _portUpDown = new NumericUpDown();

        private AddEditSourceForm(Links dataSources, string oldName, LinkUri uri, string caption)
        {
            _dataSources = dataSources;
            _oldName = oldName;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            // Only the maximum is raised. Minimum stays at the NumericUpDown default of 0, so 0
            // passes the control and is rejected in OnOkClick.
            _portUpDown.Maximum = 65535;
            table.Controls.Add(new Label { Text = Strings.DataSource, AutoSize = true }, 0, 0);
            table.Controls.Add(_nameTextBox, 1, 0);
            table.Controls.Add(new Label { Text = "Host", AutoSize = true }, 0, 1);
            table.Controls.Add(_hostTextBox, 1, 1);
            table.Controls.Add(new Label { Text = "Port", AutoSize = true }, 0, 2);
            table.Controls.Add(_portUpDown, 1, 2);
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += OnOkClick;
            table.Controls.Add(ok, 0, 3);
            table.Controls.Add(cancel, 1, 3);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;

            _nameTextBox.Text = oldName ?? string.Empty;
            _hostTextBox.Text = uri.HostName;
            // The URI's port is clamped to 0..65535 before assignment, because setting Value
            // outside the control's range throws. For example, 70000 is shown as 65535.
            _portUpDown.Value = Math.Max(0, Math.Min(65535, uri.PortNumber));
        }

        public static AddEditSourceForm CreateAddSourceForm(Links dataSources)
        {
            return new AddEditSourceForm(dataSources, null,
                new LinkUri("localhost", dataSources.DefaultPortNumber, LinkProtocolType.TCP, ProjectServer.RemotingId),
                Strings.DataSourceAdd);
        }

        public static AddEditSourceForm CreateEditSourceForm(string name, LinkUri uri, Links dataSources)
        {
            return new AddEditSourceForm(dataSources, name, uri, Strings.DataSourceEdit);
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            string name = _nameTextBox.Text.Trim();
            string host = _hostTextBox.Text.Trim();
            int port = (int)_portUpDown.Value;
            string error = null;
            // Checks stop at the first failure: empty name, then an empty or unparsable host, then
            // a non-positive port, then a name already used by another source. The duplicate check
            // is skipped when the name equals _oldName, so an edited source can keep its name.
            if (name.Length == 0)
                error = Strings.StringCannotBeEmpty;
            else if (host.Length == 0 || Uri.CheckHostName(host) == UriHostNameType.Unknown)
                error = Strings.ErrorInputServerNameOrIP;
            else if (port <= 0)
                error = Strings.PortMustbeNoZeroOrNegative;
            else if (name != _oldName && _dataSources.ContainsDataSourceName(name))
                error = Strings.DataSourceAlreadyExist;
            if (error != null)
            {
                // DialogResult is not set here, so the dialog stays open for correction.
                MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only host and port come from the form. The protocol is always TCP and the object id
            // is ProjectServer.RemotingId.
            string uri = new LinkUri(host, port, LinkProtocolType.TCP, ProjectServer.RemotingId).Uri;
            if (_oldName == null)
                _dataSources.Add(name, uri);
            else
                _dataSources.Update(_oldName, name, uri);
            DialogResult = DialogResult.OK;
        }
    }
}
