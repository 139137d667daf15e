using System;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design
{
	/// <summary>
	/// The control that displays the inquiry parameters related to a WideTrack connector.
	/// </summary>
	internal partial class InquirySettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connector">The WideTrack connector object.</param>
		public InquirySettingsControl(WideTrackConnectorObject connector)
		{
			Constraints.CheckNotNull(connector, "connector");

			InitializeComponent();

			this.Dock = DockStyle.Fill;

			m_connector = connector;
			// Assigning Value raises ValueChanged, and NumericUpDown throws
			// ArgumentOutOfRangeException if RefreshInterval lies outside the designer range of
			// 100 to 1000000.
			m_refreshIntervalEdit.Value = m_connector.RefreshInterval;
			m_enableRefreshCheck.Checked = m_connector.IsInquiryEnabled;
			IsDirty = false;
			// Only the inputs are disabled, so the page still shows the connector's values.
			if (connector.IsReadOnly)
			{
				m_refreshIntervalEdit.Enabled = false;
				m_enableRefreshCheck.Enabled = false;
			}
		}

		/// <summary>
		/// Gets or sets the value indicating whether the settings were changed.
		/// </summary>
		public bool IsDirty
		{
			get;
			set;
		}

		/// <summary>
		/// Validates the current state of the input data.
		/// </summary>
		/// <param name="message">Output text describing any invalid input.</param>
		/// <returns><c>True</c> if the component data is valid;
		/// <c>false</c> if the component data is invalid.</returns>
		public bool Validate(out string message)
		{
			bool result = true;
			message = String.Empty;

			// Clearing first removes an icon left by an earlier failed check once the value is
			// back in range.
			m_errorProvider.Clear();

			// These bounds repeat the designer Minimum and Maximum and must be kept in step with
			// them.
			if (m_refreshIntervalEdit.Value < 100 || m_refreshIntervalEdit.Value > 1000000)
			{
				result = false;
				message = String.Format(CultureInfo.CurrentUICulture, Resources.Strings.InvalidInterval,
					m_refreshIntervalEdit.Value, 100, 1000000);
				m_errorProvider.SetError(m_refreshIntervalEdit, message);
			}

			return result;
		}

		/// <summary>
		/// Applies changes for the current property sheet.
		/// </summary>
		public void ApplyChanges()
		{
			// No DecimalPlaces are set, so the value is whole, and 1000000 fits in an int.
			m_connector.RefreshInterval = (int) m_refreshIntervalEdit.Value;
			m_connector.IsInquiryEnabled = m_enableRefreshCheck.Checked;
		}

		/// <summary>
		/// Checks whether help is available.
		/// </summary>
		/// <returns><c>True</c> if help is available.</returns>
		public bool IsHelpAvailable
		{
			get { return true; }
		}

		/// <summary>
		/// Shows help for the property sheet.
		/// </summary>
		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, "WTTune");
		}

		private void OnRefreshIntervalEditValueChanged(object sender, EventArgs e)
		{
			IsDirty = true;
		}

		private void OnEnableRefreshCheckCheckedChanged(object sender, EventArgs e)
		{
			IsDirty = true;
		}

		/// <summary>
		/// The connector edited.
		/// </summary>
		private readonly WideTrackConnectorObject m_connector;
	}
}
