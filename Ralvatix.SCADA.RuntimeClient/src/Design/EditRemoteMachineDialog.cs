/*
 * Shows a modal Windows Forms dialog that edits one ConnectionSettings object for a primary server
 * and an optional reserve server. The constructor loads the settings into the controls and raises
 * stored numbers that are too small. Change handlers check the project name and both server names,
 * and store each result as ErrorProvider text. UpdateUI reads that text back and enables OK only
 * when all three boxes are clear. Typing in either server box runs the reserved-name check, which
 * then calls the primary-name check, so the same-server rule updates both boxes together.
 * OnOKButton writes every control back into the same settings object.
 */
using Ralvatix.SCADA.RuntimeClient.Resources;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Ralvatix.SCADA.RuntimeClient.Design
{
	/// <summary>
	/// Edits one connection entry. OK stays disabled while the project name or either server name
	/// has an error.
	/// </summary>
	internal class EditRemoteMachineDialog : Form
	{
        /// <summary>
        /// The constructor's argument. OnOKButton writes the edited values straight into it, and
        /// Cancel writes nothing to it.
        /// </summary>
        private readonly ConnectionSettings m_connectionSettings;
        /// <summary>
        /// -1 for a new entry. OnProjectTextBoxTextChanged compares it with an Array.IndexOf
        /// result, so the entry's own stored name does not count as a duplicate.
        /// </summary>
        private readonly int m_editedIndex;
		/// <summary>
		/// Used both to set up helpProvider1 and by the Help button, so F1 and the button open the
		/// same topic.
		/// </summary>
		private const string HelpTopicId = "Edit_list_net_project";
#region Controls
        private IContainer components;
        private Label m_nameLabel;
        private TextBox m_projectTextBox;
        private Label m_computerLabel;
        private TextBox m_computerTextBox;
        /// <summary>
        /// The error text this provider holds for each control is the only state UpdateUI reads to
        /// decide whether OK is enabled.
        /// </summary>
        private ErrorProvider m_errorProvider;
        private Label m_portLabel;
        private NumericUpDown m_portUpDown;
        private Button m_selectComputer;
        private HelpProvider helpProvider1;
        private NumericUpDown m_timeoutUpDown;
        private Label m_timeoutLabel;
        private NumericUpDown m_dataQueryTimeout;
        private Label m_dataQueryTimeoutLabel;
        private Button m_helpButton;
        /// <summary>
        /// Controls whether the same-server checks run and whether the reserve group box is
        /// enabled.
        /// </summary>
        private CheckBox m_useReservation;
        private GroupBox m_reservationSettingsGroupBox;
        private Button m_selectReservedComputer;
        private TextBox m_reservedComputerTextBox;
        private Label m_reservedComputerLabel;
        private NumericUpDown m_countAttemptsUpDown;
        private Label m_numberOfAttemptsLabel;
        private NumericUpDown m_checkServersTimeoutUpDown;
        private Label m_checkServersTimeoutLabel;
        private NumericUpDown m_reservedDataQueryTimeout;
        private Label m_reservedDataQueryTimeoutLabel;
        private NumericUpDown m_reservedTimeoutUpDown;
        private NumericUpDown m_reservedPortUpDown;
        private Label m_reservedTimeoutLabel;
        private Label m_reservedPortLabel;
        private Button m_OKButton;
        private Button m_cancelButton;
        private Label m_bottomLabel;
#endregion Controls
		#region Constructors
		/// <summary>
		/// Opens the dialog for a new entry on the object returned by ConnectionSettings.Default,
		/// so OK writes into that object.
		/// </summary>
		public EditRemoteMachineDialog()
            : this(ConnectionSettings.Default, -1)
		{}
		/// <summary>
		/// editedIndex is -1 for a new entry, otherwise the position in
		/// EditRemoteMachinesDialog.ListSettings of the entry being edited.
		/// </summary>
		public EditRemoteMachineDialog(ConnectionSettings settings, int editedIndex)
		{
            // Checked before any control is created, so a null argument fails without building the
            // form.
            Constraints.CheckNotNull(settings, "settings");
            // Wires the TextChanged handlers, so the Text assignments below already run
            // validation.
            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
            // Set before any Text assignment, because the project-name handler fired by those
            // assignments reads m_editedIndex.
            m_editedIndex = editedIndex;
            m_connectionSettings = settings;
            // These floors match the designer values, and the clamping below depends on them.
            m_timeoutUpDown.Minimum = 10;
            m_dataQueryTimeout.Minimum = 1;
            m_reservedTimeoutUpDown.Minimum = 10;
            m_reservedDataQueryTimeout.Minimum = 1;
            // A new entry gets a generated name that does not clash with existing project names.
            m_projectTextBox.Text = (editedIndex == -1) ?
                ArrayUtilities.CreateUniqueName(QueryProjectNames(), Strings.Project) :
                m_connectionSettings.ProjectName;
            m_computerTextBox.Text = m_connectionSettings.Address;
            // Setting Text to the value it already holds raises no TextChanged, so the check runs
            // here by hand. This sets the initial error and OK state. The reservation checkbox is
            // not loaded yet, so only the name format is checked at this point.
            OnComputerTextBoxTextChanged(this, EventArgs.Empty);
            // The port is not clamped here. The designer range is 0..65535.
            m_portUpDown.Value = m_connectionSettings.Port;
            {
                int timeout = m_connectionSettings.Timeout;
                // NumericUpDown.Value throws when below Minimum, so stored values under the floor
                // are raised. For example, a stored 5 is shown as 10.
                m_timeoutUpDown.Value = (timeout < 10) ? 10 : timeout;
            }
            {
                // For example, a stored 0 is shown as 1.
                int dataQueryTimeout = m_connectionSettings.DataQueryPeriod;
                m_dataQueryTimeout.Value = (dataQueryTimeout < 1) ? 1 : dataQueryTimeout;
            }
            m_useReservation.Checked = m_connectionSettings.UseReservation;
            // Set by hand because CheckedChanged is not subscribed yet.
            m_reservationSettingsGroupBox.Enabled = m_connectionSettings.UseReservation;
            // Subscribed only after Checked is loaded, so loading the saved value does not run the
            // reserved-server check during construction.
            m_useReservation.CheckedChanged += OnUseReservationCheckedChanged;
            {
                // Any stored value from 1 to 9 is also shown as 10.
                int checkServersTimeout = m_connectionSettings.CheckServersTimeout;
                // A stored 0 is shown as 10, inside the 0..30 range set by the designer.
                m_checkServersTimeoutUpDown.Value = (checkServersTimeout < 10) ? 10 : checkServersTimeout;
            }
            {
                int countAttempts = m_connectionSettings.CountAttempts;
                // A stored 0 or a negative count is shown as 10, which is also the designer
                // Maximum. Values from 1 to 10 are shown as they are.
                m_countAttemptsUpDown.Value = (countAttempts < 1) ? 10 : countAttempts;
            }
            // This assignment comes after the reservation checkbox is loaded. Any TextChanged it
            // raises therefore runs the reserved check and the primary same-server check with the
            // real reservation state.
            m_reservedComputerTextBox.Text = m_connectionSettings.ReservedAddress;
            m_reservedPortUpDown.Value = m_connectionSettings.ReservedPort;
            {
                // Same floor as the primary timeout. For example, a stored 0 is shown as 10.
                int reservedTimeout = m_connectionSettings.ReservedTimeout;
                m_reservedTimeoutUpDown.Value = (reservedTimeout < 10) ? 10 : reservedTimeout;
            }
            {
                int reservedDataQueryTimeout = m_connectionSettings.ReservedDataQueryPeriod;
                m_reservedDataQueryTimeout.Value = (reservedDataQueryTimeout < 1) ? 1 : reservedDataQueryTimeout;
            }
		}
		#endregion Constructors
        #region Internal UI events

		private void OnProjectTextBoxTextChanged(object sender, EventArgs e)
		{
		    // A name that matches only the entry being edited is allowed. For a new entry (index
		    // -1) any match is a duplicate. IndexOf returns the first match only.
		    int foundIndex = Array.IndexOf(QueryProjectNames(), m_projectTextBox.Text);

		    // An empty name is reported first, so an empty box shows EnterProjectName rather than
		    // a duplicate message.
		    if (m_projectTextBox.Text.Length == 0)
		    {
		        m_errorProvider.SetError(m_projectTextBox, Resources.Strings.EnterProjectName);
		    }
		    else if ((foundIndex != m_editedIndex) && (foundIndex != -1))
		    {
		        m_errorProvider.SetError(m_projectTextBox, Resources.Strings.ProjectNameMustBeUnique);
		    }
		    else
		    {
		        m_errorProvider.SetError(m_projectTextBox, string.Empty);
		    }
            // Runs after every branch, so clearing the error can enable OK again.
            UpdateUI();
		}

		private void OnComputerTextBoxTextChanged(object sender, EventArgs e)
		{
            string error;

            // The format check is always applied. If it fails, its message stays and the
            // same-server comparison is skipped.
            CheckServerName(m_computerTextBox.Text, out error);
            m_errorProvider.SetError(m_computerTextBox, error);
            // The same-server check applies only when the primary name is well formed and
            // reservation is on. The comparison is ordinal and case-sensitive.
            if (string.IsNullOrEmpty(error) && m_useReservation.Checked)
            {
                if (string.Equals(m_computerTextBox.Text, m_reservedComputerTextBox.Text))
                {
                    m_errorProvider.SetError(m_computerTextBox, Resources.Strings.SameServerNames);
                }
                else
                {
                    m_errorProvider.SetError(m_computerTextBox, string.Empty);
                }
            }
            UpdateUI();
		}
        private void OnUseReservationCheckedChanged(object sender, EventArgs e)
        {
            m_reservationSettingsGroupBox.Enabled = m_useReservation.Checked;
            // Re-validates the reserved name whenever the box is toggled. When unchecked this
            // clears its error so OK can become enabled.
            OnReservedComputerTextBoxTextChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Also wired to the primary box's TextChanged in InitializeComponent. An edit to either
        /// server name therefore re-checks both boxes.
        /// </summary>
        private void OnReservedComputerTextBoxTextChanged(object sender, EventArgs e)
        {
            if (m_useReservation.Checked)
            {
                // When reservation is on, matching names are reported before the format check. So
                // two empty fields show the same-server message, not the empty-name one.
                if (string.Equals(m_computerTextBox.Text, m_reservedComputerTextBox.Text))
                {
                    m_errorProvider.SetError(m_reservedComputerTextBox, Resources.Strings.SameServerNames);
                }
                else
                {
                    string error;
                    CheckServerName(m_reservedComputerTextBox.Text, out error);
                    m_errorProvider.SetError(m_reservedComputerTextBox, error);
                }
            }
            else
            {
                m_errorProvider.SetError(m_reservedComputerTextBox, string.Empty);
            }
            // Re-runs the primary check and UpdateUI. For example, with reservation on and both
            // boxes set to "srv1", both show SameServerNames and OK is disabled. Turning
            // reservation off clears the reserved error and skips the primary comparison, so OK is
            // enabled again if the project name is valid.
            OnComputerTextBoxTextChanged(this, EventArgs.Empty);
        }
		/// <summary>
		/// This event procedure is executed while OKay button is pressed.
		/// </summary>
		private void OnOKButton(object sender, EventArgs e)
		{
		    // The OK button carries DialogResult.OK, so the form closes after this handler. The
		    // values are written into the object passed to the constructor.
		    m_errorProvider.Clear();
            // The project name is stored exactly as typed, including any spaces, since it passed
            // only the empty and duplicate checks.
            m_connectionSettings.ProjectName = m_projectTextBox.Text;
		    // Only the exact lowercase "localhost" is mapped; "LocalHost" is stored as typed.
		    m_connectionSettings.Address = string.Equals(m_computerTextBox.Text, "localhost") ? "127.0.0.1" : m_computerTextBox.Text;
            // The decimal control values are cast straight to int.
            m_connectionSettings.Port = (int)m_portUpDown.Value;
            m_connectionSettings.Timeout = (int)m_timeoutUpDown.Value;
            m_connectionSettings.DataQueryPeriod = (int)m_dataQueryTimeout.Value;
            m_connectionSettings.UseReservation = m_useReservation.Checked;
            m_connectionSettings.CheckServersTimeout = (int)m_checkServersTimeoutUpDown.Value;
            m_connectionSettings.CountAttempts = (int)m_countAttemptsUpDown.Value;
            // Reserved-server values are written even when reservation is off.
            m_connectionSettings.ReservedAddress = string.Equals(m_reservedComputerTextBox.Text, "localhost") ? "127.0.0.1" : m_reservedComputerTextBox.Text;
		    m_connectionSettings.ReservedPort = (int)m_reservedPortUpDown.Value;
            m_connectionSettings.ReservedTimeout = (int)m_reservedTimeoutUpDown.Value;
            m_connectionSettings.ReservedDataQueryPeriod = (int)m_reservedDataQueryTimeout.Value;
		}

		/// <summary>
		/// Shared by both select buttons. The sender decides which box receives the name, and
		/// setting Text raises TextChanged, so the chosen name is validated. A null or empty result
		/// leaves the box unchanged.
		/// </summary>
		private void OnSelectComputer(object sender, EventArgs e)
		{
            string remoteMachineName = new NetComputerSelectorDialog(this).ShowDialog();
            if (!string.IsNullOrEmpty(remoteMachineName))
            {
                ((sender == m_selectComputer) ? m_computerTextBox : m_reservedComputerTextBox).Text = remoteMachineName;
            }
		}
		#endregion Internal UI events
		#region Functions

		/// <summary>
		/// Reads the shared ListSettings on every call, so each keystroke checks against the list's
		/// current names.
		/// </summary>
		private string[] QueryProjectNames()
		{
			// Order follows ListSettings, so positions line up with m_editedIndex.
			return EditRemoteMachinesDialog.ListSettings.Select(settings => settings.ProjectName).ToArray();
		}

        /// <summary>
        /// This event procedure is executed while HelpButton is pressed.
        /// </summary>
        private void OnHelpButton(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        /// <summary>
        /// OK is enabled only when none of the three validated text boxes has error text.
        /// </summary>
        private void UpdateUI()
        {
            // Checks the computer, project and reserved boxes. Any one with non-empty error text
            // keeps OK disabled.
            if (string.IsNullOrEmpty(m_errorProvider.GetError(m_computerTextBox)) &&
                string.IsNullOrEmpty(m_errorProvider.GetError(m_projectTextBox)) &&
                string.IsNullOrEmpty(m_errorProvider.GetError(m_reservedComputerTextBox)))
            {
                m_OKButton.Enabled = true;
            }
            else
            {
                m_OKButton.Enabled = false;
            }
        }

        /// <summary>
        /// Any name containing a dot must parse as an IP address, so "server.local" fails while
        /// "server1" or "::1" passes through Uri.CheckHostName.
        /// </summary>
        private static void CheckServerName(string serverName, out string error)
        {
            error = string.Empty;

            if (string.IsNullOrEmpty(serverName))
            {
                error = Strings.EnterComputerName;
                return;
            }
            UriHostNameType hostNameType = Uri.CheckHostName(serverName);
            // Check that it is an IP address
            if (serverName.Contains("."))
            {
                IPAddress ipAddress;
                if (!IPAddress.TryParse(serverName, out ipAddress))
                {
                    error = Strings.ErrorInputServerNameOrIP;
                }
            }
            else if (hostNameType == UriHostNameType.Unknown)
            {
                error = Strings.ErrorInputServerNameOrIP;
            }
        }
        #endregion Functions

        /// <summary>
        /// The same object OnOKButton writes into, so after OK the caller reads the edited values
        /// here.
        /// </summary>
        public ConnectionSettings Settings => m_connectionSettings ?? ConnectionSettings.Default;

        /// <summary>
        /// Disposing the components container also disposes the error provider created in it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRemoteMachineDialog));
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_projectTextBox = new System.Windows.Forms.TextBox();
            this.m_computerLabel = new System.Windows.Forms.Label();
            this.m_computerTextBox = new System.Windows.Forms.TextBox();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_portLabel = new System.Windows.Forms.Label();
            this.m_portUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_selectComputer = new System.Windows.Forms.Button();
            this.m_timeoutUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_timeoutLabel = new System.Windows.Forms.Label();
            this.m_dataQueryTimeout = new System.Windows.Forms.NumericUpDown();
            this.m_dataQueryTimeoutLabel = new System.Windows.Forms.Label();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_checkServersTimeoutUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_checkServersTimeoutLabel = new System.Windows.Forms.Label();
            this.m_countAttemptsUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_numberOfAttemptsLabel = new System.Windows.Forms.Label();
            this.m_selectReservedComputer = new System.Windows.Forms.Button();
            this.m_reservedComputerTextBox = new System.Windows.Forms.TextBox();
            this.m_reservedComputerLabel = new System.Windows.Forms.Label();
            this.m_reservedDataQueryTimeout = new System.Windows.Forms.NumericUpDown();
            this.m_reservedDataQueryTimeoutLabel = new System.Windows.Forms.Label();
            this.m_reservedTimeoutUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_reservedPortUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_reservedTimeoutLabel = new System.Windows.Forms.Label();
            this.m_reservedPortLabel = new System.Windows.Forms.Label();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_useReservation = new System.Windows.Forms.CheckBox();
            this.m_reservationSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_portUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_timeoutUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataQueryTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_checkServersTimeoutUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_countAttemptsUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_reservedDataQueryTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_reservedTimeoutUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_reservedPortUpDown)).BeginInit();
            this.m_reservationSettingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_nameLabel
            // 
            resources.ApplyResources(this.m_nameLabel, "m_nameLabel");
            this.m_nameLabel.Name = "m_nameLabel";
            this.helpProvider1.SetShowHelp(this.m_nameLabel, ((bool)(resources.GetObject("m_nameLabel.ShowHelp"))));
            // 
            // m_projectTextBox
            // 
            resources.ApplyResources(this.m_projectTextBox, "m_projectTextBox");
            this.m_projectTextBox.Name = "m_projectTextBox";
            this.helpProvider1.SetShowHelp(this.m_projectTextBox, ((bool)(resources.GetObject("m_projectTextBox.ShowHelp"))));
            this.m_projectTextBox.TextChanged += new System.EventHandler(this.OnProjectTextBoxTextChanged);
            // 
            // m_computerLabel
            // 
            resources.ApplyResources(this.m_computerLabel, "m_computerLabel");
            this.m_computerLabel.Name = "m_computerLabel";
            this.helpProvider1.SetShowHelp(this.m_computerLabel, ((bool)(resources.GetObject("m_computerLabel.ShowHelp"))));
            // 
            // m_computerTextBox
            // 
            resources.ApplyResources(this.m_computerTextBox, "m_computerTextBox");
            this.m_computerTextBox.Name = "m_computerTextBox";
            this.helpProvider1.SetShowHelp(this.m_computerTextBox, ((bool)(resources.GetObject("m_computerTextBox.ShowHelp"))));
            this.m_computerTextBox.TextChanged += new System.EventHandler(this.OnReservedComputerTextBoxTextChanged);
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_portLabel
            // 
            resources.ApplyResources(this.m_portLabel, "m_portLabel");
            this.m_portLabel.Name = "m_portLabel";
            this.helpProvider1.SetShowHelp(this.m_portLabel, ((bool)(resources.GetObject("m_portLabel.ShowHelp"))));
            // 
            // m_portUpDown
            // 
            resources.ApplyResources(this.m_portUpDown, "m_portUpDown");
            this.m_portUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_portUpDown.Name = "m_portUpDown";
            this.helpProvider1.SetShowHelp(this.m_portUpDown, ((bool)(resources.GetObject("m_portUpDown.ShowHelp"))));
            this.m_portUpDown.Value = new decimal(new int[] {
            4314,
            0,
            0,
            0});
            // 
            // m_selectComputer
            // 
            resources.ApplyResources(this.m_selectComputer, "m_selectComputer");
            this.m_selectComputer.Name = "m_selectComputer";
            this.helpProvider1.SetShowHelp(this.m_selectComputer, ((bool)(resources.GetObject("m_selectComputer.ShowHelp"))));
            this.m_selectComputer.Click += new System.EventHandler(this.OnSelectComputer);
            // 
            // m_timeoutUpDown
            // 
            resources.ApplyResources(this.m_timeoutUpDown, "m_timeoutUpDown");
            this.m_timeoutUpDown.Maximum = new decimal(new int[] {
            36000,
            0,
            0,
            0});
            this.m_timeoutUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_timeoutUpDown.Name = "m_timeoutUpDown";
            this.helpProvider1.SetShowHelp(this.m_timeoutUpDown, ((bool)(resources.GetObject("m_timeoutUpDown.ShowHelp"))));
            this.m_timeoutUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // m_timeoutLabel
            // 
            resources.ApplyResources(this.m_timeoutLabel, "m_timeoutLabel");
            this.m_timeoutLabel.Name = "m_timeoutLabel";
            this.helpProvider1.SetShowHelp(this.m_timeoutLabel, ((bool)(resources.GetObject("m_timeoutLabel.ShowHelp"))));
            // 
            // m_dataQueryTimeout
            // 
            resources.ApplyResources(this.m_dataQueryTimeout, "m_dataQueryTimeout");
            this.m_dataQueryTimeout.Maximum = new decimal(new int[] {
            36000,
            0,
            0,
            0});
            this.m_dataQueryTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_dataQueryTimeout.Name = "m_dataQueryTimeout";
            this.helpProvider1.SetShowHelp(this.m_dataQueryTimeout, ((bool)(resources.GetObject("m_dataQueryTimeout.ShowHelp"))));
            this.m_dataQueryTimeout.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_dataQueryTimeoutLabel
            // 
            resources.ApplyResources(this.m_dataQueryTimeoutLabel, "m_dataQueryTimeoutLabel");
            this.m_dataQueryTimeoutLabel.Name = "m_dataQueryTimeoutLabel";
            this.helpProvider1.SetShowHelp(this.m_dataQueryTimeoutLabel, ((bool)(resources.GetObject("m_dataQueryTimeoutLabel.ShowHelp"))));
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // m_checkServersTimeoutUpDown
            // 
            resources.ApplyResources(this.m_checkServersTimeoutUpDown, "m_checkServersTimeoutUpDown");
            this.m_checkServersTimeoutUpDown.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.m_checkServersTimeoutUpDown.Name = "m_checkServersTimeoutUpDown";
            this.helpProvider1.SetShowHelp(this.m_checkServersTimeoutUpDown, ((bool)(resources.GetObject("m_checkServersTimeoutUpDown.ShowHelp"))));
            // 
            // m_checkServersTimeoutLabel
            // 
            resources.ApplyResources(this.m_checkServersTimeoutLabel, "m_checkServersTimeoutLabel");
            this.m_checkServersTimeoutLabel.Name = "m_checkServersTimeoutLabel";
            this.helpProvider1.SetShowHelp(this.m_checkServersTimeoutLabel, ((bool)(resources.GetObject("m_checkServersTimeoutLabel.ShowHelp"))));
            // 
            // m_countAttemptsUpDown
            // 
            resources.ApplyResources(this.m_countAttemptsUpDown, "m_countAttemptsUpDown");
            this.m_countAttemptsUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_countAttemptsUpDown.Name = "m_countAttemptsUpDown";
            this.helpProvider1.SetShowHelp(this.m_countAttemptsUpDown, ((bool)(resources.GetObject("m_countAttemptsUpDown.ShowHelp"))));
            // 
            // m_numberOfAttemptsLabel
            // 
            resources.ApplyResources(this.m_numberOfAttemptsLabel, "m_numberOfAttemptsLabel");
            this.m_numberOfAttemptsLabel.Name = "m_numberOfAttemptsLabel";
            this.helpProvider1.SetShowHelp(this.m_numberOfAttemptsLabel, ((bool)(resources.GetObject("m_numberOfAttemptsLabel.ShowHelp"))));
            // 
            // m_selectReservedComputer
            // 
            resources.ApplyResources(this.m_selectReservedComputer, "m_selectReservedComputer");
            this.m_selectReservedComputer.Name = "m_selectReservedComputer";
            this.helpProvider1.SetShowHelp(this.m_selectReservedComputer, ((bool)(resources.GetObject("m_selectReservedComputer.ShowHelp"))));
            this.m_selectReservedComputer.Click += new System.EventHandler(this.OnSelectComputer);
            // 
            // m_reservedComputerTextBox
            // 
            resources.ApplyResources(this.m_reservedComputerTextBox, "m_reservedComputerTextBox");
            this.m_reservedComputerTextBox.Name = "m_reservedComputerTextBox";
            this.helpProvider1.SetShowHelp(this.m_reservedComputerTextBox, ((bool)(resources.GetObject("m_reservedComputerTextBox.ShowHelp"))));
            this.m_reservedComputerTextBox.TextChanged += new System.EventHandler(this.OnReservedComputerTextBoxTextChanged);
            // 
            // m_reservedComputerLabel
            // 
            resources.ApplyResources(this.m_reservedComputerLabel, "m_reservedComputerLabel");
            this.m_reservedComputerLabel.Name = "m_reservedComputerLabel";
            this.helpProvider1.SetShowHelp(this.m_reservedComputerLabel, ((bool)(resources.GetObject("m_reservedComputerLabel.ShowHelp"))));
            // 
            // m_reservedDataQueryTimeout
            // 
            resources.ApplyResources(this.m_reservedDataQueryTimeout, "m_reservedDataQueryTimeout");
            this.m_reservedDataQueryTimeout.Maximum = new decimal(new int[] {
            36000,
            0,
            0,
            0});
            this.m_reservedDataQueryTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_reservedDataQueryTimeout.Name = "m_reservedDataQueryTimeout";
            this.helpProvider1.SetShowHelp(this.m_reservedDataQueryTimeout, ((bool)(resources.GetObject("m_reservedDataQueryTimeout.ShowHelp"))));
            this.m_reservedDataQueryTimeout.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_reservedDataQueryTimeoutLabel
            // 
            resources.ApplyResources(this.m_reservedDataQueryTimeoutLabel, "m_reservedDataQueryTimeoutLabel");
            this.m_reservedDataQueryTimeoutLabel.Name = "m_reservedDataQueryTimeoutLabel";
            this.helpProvider1.SetShowHelp(this.m_reservedDataQueryTimeoutLabel, ((bool)(resources.GetObject("m_reservedDataQueryTimeoutLabel.ShowHelp"))));
            // 
            // m_reservedTimeoutUpDown
            // 
            resources.ApplyResources(this.m_reservedTimeoutUpDown, "m_reservedTimeoutUpDown");
            this.m_reservedTimeoutUpDown.Maximum = new decimal(new int[] {
            36000,
            0,
            0,
            0});
            this.m_reservedTimeoutUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_reservedTimeoutUpDown.Name = "m_reservedTimeoutUpDown";
            this.helpProvider1.SetShowHelp(this.m_reservedTimeoutUpDown, ((bool)(resources.GetObject("m_reservedTimeoutUpDown.ShowHelp"))));
            this.m_reservedTimeoutUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // m_reservedPortUpDown
            // 
            resources.ApplyResources(this.m_reservedPortUpDown, "m_reservedPortUpDown");
            this.m_reservedPortUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_reservedPortUpDown.Name = "m_reservedPortUpDown";
            this.helpProvider1.SetShowHelp(this.m_reservedPortUpDown, ((bool)(resources.GetObject("m_reservedPortUpDown.ShowHelp"))));
            this.m_reservedPortUpDown.Value = new decimal(new int[] {
            4314,
            0,
            0,
            0});
            // 
            // m_reservedTimeoutLabel
            // 
            resources.ApplyResources(this.m_reservedTimeoutLabel, "m_reservedTimeoutLabel");
            this.m_reservedTimeoutLabel.Name = "m_reservedTimeoutLabel";
            this.helpProvider1.SetShowHelp(this.m_reservedTimeoutLabel, ((bool)(resources.GetObject("m_reservedTimeoutLabel.ShowHelp"))));
            // 
            // m_reservedPortLabel
            // 
            resources.ApplyResources(this.m_reservedPortLabel, "m_reservedPortLabel");
            this.m_reservedPortLabel.Name = "m_reservedPortLabel";
            this.helpProvider1.SetShowHelp(this.m_reservedPortLabel, ((bool)(resources.GetObject("m_reservedPortLabel.ShowHelp"))));
            // 
            // m_OKButton
            // 
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_useReservation
            // 
            resources.ApplyResources(this.m_useReservation, "m_useReservation");
            this.m_useReservation.Name = "m_useReservation";
            this.m_useReservation.UseVisualStyleBackColor = false;
            // 
            // m_reservationSettingsGroupBox
            // 
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedDataQueryTimeout);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedDataQueryTimeoutLabel);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedTimeoutUpDown);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedPortUpDown);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedTimeoutLabel);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedPortLabel);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_selectReservedComputer);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedComputerTextBox);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_reservedComputerLabel);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_countAttemptsUpDown);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_numberOfAttemptsLabel);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_checkServersTimeoutUpDown);
            this.m_reservationSettingsGroupBox.Controls.Add(this.m_checkServersTimeoutLabel);
            resources.ApplyResources(this.m_reservationSettingsGroupBox, "m_reservationSettingsGroupBox");
            this.m_reservationSettingsGroupBox.Name = "m_reservationSettingsGroupBox";
            this.m_reservationSettingsGroupBox.TabStop = false;
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // EditRemoteMachineDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_reservationSettingsGroupBox);
            this.Controls.Add(this.m_useReservation);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_dataQueryTimeout);
            this.Controls.Add(this.m_dataQueryTimeoutLabel);
            this.Controls.Add(this.m_timeoutUpDown);
            this.Controls.Add(this.m_selectComputer);
            this.Controls.Add(this.m_portUpDown);
            this.Controls.Add(this.m_computerTextBox);
            this.Controls.Add(this.m_timeoutLabel);
            this.Controls.Add(this.m_portLabel);
            this.Controls.Add(this.m_computerLabel);
            this.Controls.Add(this.m_projectTextBox);
            this.Controls.Add(this.m_nameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRemoteMachineDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_portUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_timeoutUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataQueryTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_checkServersTimeoutUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_countAttemptsUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_reservedDataQueryTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_reservedTimeoutUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_reservedPortUpDown)).EndInit();
            this.m_reservationSettingsGroupBox.ResumeLayout(false);
            this.m_reservationSettingsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Windows Form Designer generated code
	}
}
