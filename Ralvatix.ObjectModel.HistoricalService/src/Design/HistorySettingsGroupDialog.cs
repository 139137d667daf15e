/*
 * A modal WinForms dialog loads the settings of one history settings group from a
 * HistorySettingsGroupBuilder into its controls, lets the user edit them, and writes them back to
 * that same builder only when OK passes validation. The storage section is pluggable. The
 * storage-type combo holds the registered factories, and picking one builds a storage editor
 * control, plus a reserve editor for some factories. Each editor works on a clone or on a freshly
 * created storage. CheckErrors asks the callback about the name and passes the other groups'
 * storages to each editor; it runs on every storage edit and again on OK. The dialog also acts as
 * the IServiceProvider that storage editors use to reach the callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// This modal dialog edits one HistorySettingsGroupBuilder. The builder is written only on OK,
	/// after validation passes.
	/// </summary>
	internal class HistorySettingsGroupDialog : Form, IServiceProvider
	{
		#region Private constants and variables

		/// <summary>
		/// The F1 provider and the Help button share this topic.
		/// </summary>
		private const string HelpTopicId = "GroupSettingsEditing";
		/// <summary>
		/// The group being edited. Only OnOKButton writes to it; the other methods read it as the
		/// state from opening or from the last accepted OK.
		/// </summary>
		private readonly HistorySettingsGroupBuilder _builder;
		/// <summary>
		/// Used to validate the name, to list the builders that storages are checked against, to
		/// check trend storage, and handed to storage editors through GetService.
		/// </summary>
		private readonly IHistorySettingsGroupDialogCallback _callback;
		/// <summary>
		/// Replaced every time the storage-type selection changes. CheckErrors and OnOKButton use
		/// it without a null check, so a factory must be selected before either runs.
		/// </summary>
		private IHistorySettingsGroupStorageControl _storageControl;
		/// <summary>
		/// Stays null when the selected factory does not use reserve storage. Every use of it is
		/// guarded for that case.
		/// </summary>
		private IHistorySettingsGroupStorageControl _reserveStorageControl;
		/// <summary>
		/// Fixed for the dialog's lifetime. UpdateUI reads it to lock the editing areas and the OK
		/// button.
		/// </summary>
		private readonly bool _isReadOnly;

		#endregion

		/// <summary>
		/// builder and callback must not be null. isNameCanBeChange locks the name box, and
		/// isReadOnly disables every editing area and OK.
		/// </summary>
		public HistorySettingsGroupDialog(
			HistorySettingsGroupBuilder builder,
			IHistorySettingsGroupDialogCallback callback,
			bool isNameCanBeChange, bool isReadOnly)
		{
			Constraints.CheckNotNull(builder, "builder");
			Constraints.CheckNotNull(callback, "callback");

			_builder = builder;
			_callback = callback;

			// Every control is created here, so this call must come before any line below touches
			// a control.
			InitializeComponent();

			// Passed by ref, so the helper may replace the designer's provider instance.
			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

			// The box shows the name even when it is locked, and OK writes its text back unchanged
			// in that case.
			m_nameTextBox.Text = _builder.Name;
			m_nameTextBox.Enabled = isNameCanBeChange;

			_isReadOnly = isReadOnly;

			// If this changes the box, its handler runs UpdateUI while _storageControl is still
			// null. UpdateUI tolerates that through its as-casts.
			m_doTrendCheckBox.Checked = _builder.IsTrendingOn;

			// The registered factories are copied into an array so AddRange can fill the combo.
			// The combo items are the factory objects themselves, not their names.
			var factories =
				new List<IHistorySettingGroupStorageFactory>(HistorySettingsGroupStorageManager.GetRegisteredFactories())
					.ToArray();
			m_storageTypeComboBox.Items.AddRange(factories);
			// The lookup uses the type id of the builder's current storage, so the dialog opens on
			// the editor for that storage type.
			var selectedFactory =
				HistorySettingsGroupStorageManager.FindFactory(_builder.SettingsGroupStorage.TypeId);
			// Selecting a factory raises SelectedIndexChanged, which creates _storageControl.
			// UpdateUI and CheckErrors rely on it existing afterwards.
			m_storageTypeComboBox.SelectedItem = selectedFactory;

			// NumericUpDown throws if Value is set outside Minimum..Maximum, so each range here is
			// set before its Value. Keep that order when adding fields.
			m_operativeBufferSavingPeriodNumericUpDown.Minimum = 1;
			m_operativeBufferSavingPeriodNumericUpDown.Maximum = int.MaxValue;
			// The builder's flush period is shown in seconds, and OK saves it back as whole
			// seconds.
			m_operativeBufferSavingPeriodNumericUpDown.Value = (decimal)_builder.FlushPeriod.TotalSeconds;

			// The buffer size is held between 10 and 100000 points.
			m_operativeBufferSizeNumericUpDown.Minimum = 10;
			m_operativeBufferSizeNumericUpDown.Maximum = 100000;
			m_operativeBufferSizeNumericUpDown.Value = _builder.BufferSizeInPoints;

			m_frequencyCheckBox.Checked = _builder.ConstrainInquiryByPeriod;
			m_frequencyNumericUpDown.Enabled = _builder.ConstrainInquiryByPeriod;
			// The inquiry period is edited in milliseconds, within the bounds that
			// HistorySettingsGroup defines.
			m_frequencyNumericUpDown.Minimum = (decimal)HistorySettingsGroup.MinInquiryPeriod.TotalMilliseconds;
			m_frequencyNumericUpDown.Maximum = (decimal)HistorySettingsGroup.MaxInquiryPeriod.TotalMilliseconds;
			m_frequencyNumericUpDown.Value = (decimal)_builder.InquiryPeriod.TotalMilliseconds;

			m_historyFileSizeCheckBox.Checked = _builder.ConstrainTrendFileSize;
			m_historyFileSizeNumericUpDown.Enabled = _builder.ConstrainTrendFileSize;
			m_historyFileSizeNumericUpDown.Minimum = 1;
			m_historyFileSizeNumericUpDown.Maximum = int.MaxValue;
			m_historyFileSizeNumericUpDown.Value = _builder.TrendFileSize;

			m_historyPointsCheckBox.Checked = _builder.ConstrainTrendDepthByPoints;
			m_historyPointsNumericUpDown.Enabled = _builder.ConstrainTrendDepthByPoints;
			m_historyPointsNumericUpDown.Minimum = 10;
			m_historyPointsNumericUpDown.Maximum = int.MaxValue;
			m_historyPointsNumericUpDown.Value = _builder.TrendDepthInPoints;

			m_historyDaysCheckBox.Checked = _builder.ConstrainTrendDepthByDays;
			m_pointTimeStampAndQualityDeleteCheckBox.Checked = builder.DeletePointTimeStampAndQuality;

			// The same upper bound serves history depth in days and start of loading in days.
			int maxValue = GetMaxDaysCount();

			// As with the other limits, the box is enabled from the builder flag, which matches
			// the checkbox set above.
			m_historyDaysNumericUpDown.Enabled = _builder.ConstrainTrendDepthByDays;
			m_historyDaysNumericUpDown.Minimum = 1;
			m_historyDaysNumericUpDown.Maximum = maxValue;
			m_historyDaysNumericUpDown.Value = _builder.TrendDepthInDays;

			// The designer sets a Maximum of 100000 on this box; this lowers it to 60000 before
			// Value is assigned.
			m_loadingTimerPeriodEdit.Minimum = 0;
			m_loadingTimerPeriodEdit.Maximum = 60000;
			m_loadingTimerPeriodEdit.Value = _builder.LoadingTimerIntervalInMinutes;

			m_reserveLoadingTimerPeriodEdit.Minimum = 0;
			m_reserveLoadingTimerPeriodEdit.Maximum = 60000;
			m_reserveLoadingTimerPeriodEdit.Value = _builder.ReserveLoadingTimerIntervalInMinutes;

			// This replaces the designer's Maximum of 1000000 with the day bound from
			// GetMaxDaysCount.
			m_startLoadingDaysEdit.Minimum = 0;
			m_startLoadingDaysEdit.Maximum = maxValue;
			m_startLoadingDaysEdit.Value = _builder.StartLoadingInDays;

			// The retry interval after a failed load must be at least 1 minute. The other loading
			// timers accept 0.
			m_loadingTimerPeriodIfFailedEdit.Minimum = 1;
			m_loadingTimerPeriodIfFailedEdit.Maximum = 60000;
			m_loadingTimerPeriodIfFailedEdit.Value = _builder.LoadingTimerIntervalInMinutesIfFailed;

			// The package size lies between 1 and 100000 points. OnStartLoadingRadioButtonChecked
			// enables it only for loading by points.
			m_loadingPackageSizeNumericUpDown.Minimum = 1;
			m_loadingPackageSizeNumericUpDown.Maximum = 100000;
			m_loadingPackageSizeNumericUpDown.Value = _builder.LoadingPackageSizeInPoints;

			// Any mode other than ByOneDay or ByDays shows as loading by points.
			switch (_builder.StartDownloadMode)
			{
				// Each Checked = true raises OnStartLoadingRadioButtonChecked, which sets the
				// enabled state of the package-size box to match the chosen mode.
				case DownloadMode.OneDay:
					m_startLoadingByOneDayRadioButton.Checked = true;
					break;
				case DownloadMode.AllDays:
					m_startLoadingByAllDaysRadioButton.Checked = true;
					break;
				default:
					m_startLoadingByPointsRadioButton.Checked = true;
					break;
			}

			// This flag has no handler and is simply carried through to OK.
			m_useAsyncWhenLoadingCheck.Checked = _builder.TryUseAsyncForLoading;

			// If this changes the box, OnUseReserveStorageCheckBoxCheckedChanged enables or
			// disables the reserve panel. UpdateUI at the end then recomputes that panel.
			m_useReserveStorageCheckBox.Checked = _builder.UseReserveStorage;

			//интервальная геннерация
			m_useIntervalGenerateCheckBox.Checked = builder.UseIntervalGenerate;
			// This is a default for disabled generation. The type checks below may still select
			// another button.
			if (!m_useIntervalGenerateCheckBox.Checked)
			{
				m_generageByLastPointTimeRadioBtn.Checked = true;
			}

			// The unit enum is cast straight to a combo index, so the enum order must match the
			// combo items: 0 seconds, 1 minutes, 2 hours, 3 milliseconds. Setting the index raises
			// SelectedIndexChanged, which sets the value range before Value is assigned below.
			m_intervalUnitComboBox.SelectedIndex = (int)builder.UnitIntervalGenerate;
			// A stored 0 is shown as 1 so the box does not start at 0, which is below every unit's
			// Minimum.
			if (builder.ValueIntervalGenerate == 0)
			{
				m_intervalValueNumericUpDown.Value = 1;
			}
			else
			{
				// The stored value must already lie within the range that the unit handler has
				// just set.
				m_intervalValueNumericUpDown.Value = builder.ValueIntervalGenerate;
			}

			// A type value that is neither Current nor History leaves the earlier choice
			// unchanged.
			if (builder.TypeIntervalGenerate == (int)IntervalGeneratetype.Current)
			{
				// When both radio buttons share a container, checking one unchecks the other, so
				// only the last assignment here counts.
				m_generageByLastPointTimeRadioBtn.Checked = true;
			}
			if (builder.TypeIntervalGenerate == (int)IntervalGeneratetype.History)
			{
				m_generateByStartInterval.Checked = true;
			}
			// CheckedChanged does not fire when the stored value matches the initial state, so the
			// enabled state is applied here directly.
			SetUseIntervalGenerageStatus(m_useIntervalGenerateCheckBox.Checked);
			// This runs last so its enabled states override those left by the event handlers fired
			// during loading.
			UpdateUI();
		}

		/// <summary>
		/// Each of the four limit handlers enables one limit's box only while its checkbox is
		/// ticked. The constructor sets the same state directly from the builder.
		/// </summary>
		private void OnFrequencyCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			m_frequencyNumericUpDown.Enabled = m_frequencyCheckBox.Checked;
		}

		private void OnFileSizeCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			m_historyFileSizeNumericUpDown.Enabled = m_historyFileSizeCheckBox.Checked;
		}

		private void OnHistoryPointsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			m_historyPointsNumericUpDown.Enabled = m_historyPointsCheckBox.Checked;
		}

		private void OnHistoryDaysCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			m_historyDaysNumericUpDown.Enabled = m_historyDaysCheckBox.Checked;
		}

		/// <summary>
		/// Toggling trending recomputes every enabled state, since the storage, buffer and
		/// constraint areas depend on it.
		/// </summary>
		private void OnDoTrendCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Package size applies only to loading by points. OK stores 1 for the other modes.
		/// </summary>
		private void OnStartLoadingRadioButtonChecked(object sender, EventArgs e)
		{
			// The three start-loading radio buttons share this handler, so any change of mode
			// re-evaluates the package-size box.
			m_loadingPackageSizeNumericUpDown.Enabled = m_startLoadingByPointsRadioButton.Checked;
		}

		private void OnUseReserveStorageCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			// This follows only the checkbox. UpdateUI also weighs trending and read-only, but it
			// runs only from the constructor and the trending handler.
			m_reserveStorageControlPanel.Enabled = m_useReserveStorageCheckBox.Checked;
		}

		private void OnHelpButtonClicked(object sender, EventArgs e)
		{
			HelpUtilities.ShowTopic(this, HelpTopicId);
		}

		/// <summary>
		/// This rebuilds the storage editor for the selected factory. Switching types discards
		/// edits made in the previous control. The old control is unsubscribed and disposed before
		/// its replacement is created.
		/// </summary>
		private void OnStorageTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// Unsubscribing before Dispose stops the old editor from triggering CheckErrors after
			// it is gone.
			if (_storageControl != null)
			{
				_storageControl.Changed -= OnStorageControlChanged;
				((Control)_storageControl).Dispose();
			}

			if (_reserveStorageControl != null)
			{
				_reserveStorageControl.Changed -= OnReserveStorageControlChanged;
				((Control)_reserveStorageControl).Dispose();
				// The reserve control is optional, so it is cleared. The primary control is
				// reassigned below.
				_reserveStorageControl = null;
			}
			// This drops error icons that pointed at the disposed controls.
			m_errorProvider.Clear();

			// The reserve checkbox is hidden and disabled by default. Only a factory with
			// UseReserveStorage turns it back on below.
			m_useReserveStorageCheckBox.Enabled = false;
			m_useReserveStorageCheckBox.Visible = false;

			var storageFactory = (IHistorySettingGroupStorageFactory)m_storageTypeComboBox.SelectedItem;
			// The dialog passes itself as the service provider, so the new editor can call
			// GetService to reach the callback.
			_storageControl = storageFactory.CreateControl(this);
			_storageControl.Changed += OnStorageControlChanged;
			_storageControl.CheckStorage += OnStorageControlCheckStorage;
			_storageControl.CreateInternalStorage += OnStorageControlCreateInternalStorage;

			// For the same storage type, the control edits a clone, so the builder stays unchanged
			// until OK. For any other type, the factory builds a fresh storage from the group
			// settings.
			_storageControl.SettingsGroupStorage = _builder.SettingsGroupStorage.TypeId == storageFactory.Id
				? (IHistorySettingsGroupStorage)((ICloneable)_builder.SettingsGroupStorage).Clone()
				: storageFactory.Create(_builder.CreateSettingsGroup());

			// The panel's previous child was already disposed above. Clearing the panel removes
			// any remaining reference before the new editor is added.
			m_storageControlPanel.Controls.Clear();
			m_storageControlPanel.Controls.Add((Control)_storageControl);
			// The panel is 160 high when alone. The height drops to 80 when the reserve panel
			// shares the space.
			m_storageControlPanel.Height = 160;

			m_reserveStorageControlPanel.Controls.Clear();
			m_reserveStorageControlPanel.Visible = false;

			// Both editors come from the same factory. The reserve one gets a storage from
			// CreateReserve when the builder's reserve storage has a different type id.
			if (storageFactory.UseReserveStorage)
			{
				m_storageControlPanel.Height = 80;
				m_reserveStorageControlPanel.Visible = true;
				m_useReserveStorageCheckBox.Enabled = true;
				m_useReserveStorageCheckBox.Visible = true;

				_reserveStorageControl = storageFactory.CreateControl(this);
				_reserveStorageControl.Changed += OnReserveStorageControlChanged;

				_reserveStorageControl.SettingsGroupStorage = _builder.SettingsGroupReserveStorage.TypeId == storageFactory.Id
					? (IHistorySettingsGroupStorage)((ICloneable)_builder.SettingsGroupReserveStorage).Clone()
					: storageFactory.CreateReserve(_builder.CreateSettingsGroup());

				m_reserveStorageControlPanel.Controls.Clear();
				m_reserveStorageControlPanel.Controls.Add((Control)_reserveStorageControl);
			}

			// The file-size limit is disabled first and re-enabled only for factories that support
			// storage size constraints.
			m_historyFileSizeCheckBox.Enabled = false;
			m_historyFileSizeNumericUpDown.Enabled = false;
			m_historyFileSizeLabel.Enabled = false;

			// Only the factory decides whether the file-size controls are enabled. The checkbox
			// value loaded from the builder is kept either way.
			if (storageFactory.UseStorageSizeConstraints)
			{
				m_historyFileSizeCheckBox.Enabled = true;
				m_historyFileSizeNumericUpDown.Enabled = true;
				m_historyFileSizeLabel.Enabled = true;
			}
		}

		private void OnStorageControlCreateInternalStorage(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// This passes the builder, which holds the values from opening or the last OK, not unsaved
		/// edits.
		/// </summary>
		private void OnStorageControlCheckStorage(object sender, EventArgs e)
		{
			_callback.CheckHistoryTrendStorage(_builder);
		}

		private void OnStorageControlChanged(object sender, EventArgs e)
		{
			// Any edit in a storage editor revalidates the whole dialog and refreshes all error
			// icons.
			CheckErrors();
		}

		private void OnReserveStorageControlChanged(object sender, EventArgs e)
		{
			CheckErrors();
		}
		/// <summary>
		/// The ranges per unit are seconds 1 to 3600, minutes 1 to 60, hours 1 to 60, and
		/// milliseconds 100 to 1000. Shrinking the range clamps the current value into it.
		/// </summary>
		private void m_intervalUnitComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The four checks are independent. An index of -1, meaning nothing is selected, leaves
			// the range unchanged.
			if (m_intervalUnitComboBox.SelectedIndex == 0)
			{
				m_intervalValueNumericUpDown.Minimum = 1;
				m_intervalValueNumericUpDown.Maximum = 3600;
			}
			if (m_intervalUnitComboBox.SelectedIndex == 1)
			{
				m_intervalValueNumericUpDown.Minimum = 1;
				m_intervalValueNumericUpDown.Maximum = 60;
			}
			if (m_intervalUnitComboBox.SelectedIndex == 2)
			{
				m_intervalValueNumericUpDown.Minimum = 1;
				m_intervalValueNumericUpDown.Maximum = 60;
			}
			if (m_intervalUnitComboBox.SelectedIndex == 3)
			{
				m_intervalValueNumericUpDown.Minimum = 100;
				m_intervalValueNumericUpDown.Maximum = 1000;
			}
		}

		private void m_useIntervalGenerateCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			SetUseIntervalGenerageStatus(m_useIntervalGenerateCheckBox.Checked);
		}
		/// <summary>
		/// Enables or disables the unit, value and type controls together. The interval checkbox
		/// itself stays enabled so generation can be turned back on.
		/// </summary>
		private void SetUseIntervalGenerageStatus(bool check)
		{
			m_intervalUnitComboBox.Enabled = check;
			m_intervalValueLabel.Enabled = check;
			m_intervalValueNumericUpDown.Enabled = check;
			m_generateByStartInterval.Enabled = check;
			m_generageByLastPointTimeRadioBtn.Enabled = check;
			m_generateTypeLabel.Enabled = check;
		}
		/// <summary>
		/// The form closes with OK only once the checks pass: the OK button sets no DialogResult
		/// itself, as Mono closes a modal form as soon as it is set, before this check.
		/// </summary>
		private void OnOKButton(object sender, EventArgs e)
		{
			// CheckErrors redraws the error icons and returns the joined messages. Any returned
			// text blocks saving.
			if (CheckErrors().Length != 0)
			{
				MessageBox.Show(Resources.Strings.ResolveErrors, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				// Keeping DialogResult at None leaves the modal form open, so the user can correct
				// the marked fields.
				DialogResult = DialogResult.None;
				return;
			}

			_builder.Name = m_nameTextBox.Text;
			_builder.IsTrendingOn = m_doTrendCheckBox.Checked;
			// Seconds become a TimeSpan, so 90 gives 00:01:30.
			_builder.FlushPeriod = new TimeSpan(0, 0, 0, (int)m_operativeBufferSavingPeriodNumericUpDown.Value);
			// The editor's storage object replaces the builder's. Because the selection handler
			// gave the editor a clone or a new object, the builder's old storage was not touched
			// before this point.
			_builder.SettingsGroupStorage = _storageControl.SettingsGroupStorage;
			// Without a reserve editor, the builder keeps whatever reserve storage it already had.
			if (_reserveStorageControl != null)
			{
				_builder.SettingsGroupReserveStorage = _reserveStorageControl.SettingsGroupStorage;
			}
			// While hidden, the checkbox keeps the value loaded from the builder. For a factory
			// without reserve storage, the old flag is written back unchanged.
			_builder.UseReserveStorage = m_useReserveStorageCheckBox.Checked;

			_builder.BufferSizeInPoints = (int)m_operativeBufferSizeNumericUpDown.Value;

			_builder.ConstrainTrendFileSize = m_historyFileSizeCheckBox.Checked;
			// Each limit value is stored whether or not its constraint is turned on, so it
			// reappears the next time the dialog opens.
			_builder.TrendFileSize = (int)m_historyFileSizeNumericUpDown.Value;

			_builder.ConstrainTrendDepthByPoints = m_historyPointsCheckBox.Checked;
			_builder.TrendDepthInPoints = (int)m_historyPointsNumericUpDown.Value;

			_builder.ConstrainTrendDepthByDays = m_historyDaysCheckBox.Checked;
			_builder.TrendDepthInDays = (int)m_historyDaysNumericUpDown.Value;

			_builder.ConstrainInquiryByPeriod = m_frequencyCheckBox.Checked;
			// This field is in milliseconds, so 1500 gives 1.5 seconds.
			_builder.InquiryPeriod = new TimeSpan(0, 0, 0, 0, (int)m_frequencyNumericUpDown.Value);
			_builder.LoadingTimerIntervalInMinutes = (int)m_loadingTimerPeriodEdit.Value;
			_builder.ReserveLoadingTimerIntervalInMinutes = (int)m_reserveLoadingTimerPeriodEdit.Value;
			_builder.StartLoadingInDays = (int)m_startLoadingDaysEdit.Value;

			_builder.TryUseAsyncForLoading = m_useAsyncWhenLoadingCheck.Checked;
			_builder.LoadingTimerIntervalInMinutesIfFailed = (int)m_loadingTimerPeriodIfFailedEdit.Value;
			_builder.DeletePointTimeStampAndQuality = m_pointTimeStampAndQualityDeleteCheckBox.Checked;
			// The constructor always checks one of the three buttons, so the final else stands for
			// AllDays.
			if (m_startLoadingByPointsRadioButton.Checked)
			{
				_builder.StartDownloadMode = DownloadMode.Points;
			}
			else if (m_startLoadingByOneDayRadioButton.Checked)
			{
				_builder.StartDownloadMode = DownloadMode.OneDay;
			}
			else
			{
				_builder.StartDownloadMode = DownloadMode.AllDays;
			}

			// The day-based modes always store a package size of 1.
			_builder.LoadingPackageSizeInPoints = _builder.StartDownloadMode == DownloadMode.Points
													  ? (int)m_loadingPackageSizeNumericUpDown.Value
													  : 1;
			// The interval value and type are saved even when generation is off.
			_builder.UseIntervalGenerate = m_useIntervalGenerateCheckBox.Checked;
			_builder.ValueIntervalGenerate = (int)m_intervalValueNumericUpDown.Value;
			// If neither generation-type button is checked, History is stored.
			if (m_generageByLastPointTimeRadioBtn.Checked)
			{
				_builder.TypeIntervalGenerate = (int)IntervalGeneratetype.Current;
			}
			else
			{
				_builder.TypeIntervalGenerate = (int)IntervalGeneratetype.History;
			}

			// These indexes must match the combo order used in the constructor and the range
			// handler.
			if (m_intervalUnitComboBox.SelectedIndex == 0)
			{
				_builder.UnitIntervalGenerate = IntervalTimeUnits.Second;
			}
			if (m_intervalUnitComboBox.SelectedIndex == 1)
			{
				_builder.UnitIntervalGenerate = IntervalTimeUnits.Minute;
			}
			if (m_intervalUnitComboBox.SelectedIndex == 2)
			{
				_builder.UnitIntervalGenerate = IntervalTimeUnits.Hour;
			}
			if (m_intervalUnitComboBox.SelectedIndex == 3)
			{
				_builder.UnitIntervalGenerate = IntervalTimeUnits.Millisecond;
			}
			// Setting DialogResult here, after validation and all writes, is what closes the modal
			// form.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// This counts days since 1 Jan 1900, minus one. On 1 Jan 2000 it is 36524 - 1 = 36523, so
		/// going that many days back stays after 1 Jan 1900. It bounds the day counts for history
		/// depth and start of loading.
		/// </summary>
		private static int GetMaxDaysCount()
		{
			// TimeSpan.Days counts whole days and drops the partial day, so the bound only grows
			// as time passes.
			return (DateTime.UtcNow - new DateTime(1900, 1, 1)).Days - 1;
		}

		/// <summary>
		/// This revalidates everything and redraws the error icons from scratch. The name goes to
		/// the callback. Both storage controls are checked against the primary storages of the
		/// builders the callback returns. A non-empty result blocks saving.
		/// </summary>
		private string CheckErrors()
		{
			// Clearing first means fields that are now valid lose their old icons, since only
			// failures set an icon below.
			m_errorProvider.Clear();

			string errors = string.Empty;
			string errorMessage;
			// The callback decides whether the text is acceptable. The message it returns goes to
			// the name box's icon and into the result.
			if (!_callback.CheckName(_builder, m_nameTextBox.Text, out errorMessage))
			{
				m_errorProvider.SetError(m_nameTextBox, errorMessage);
				errors += errorMessage;
			}

			// The callback's builders are copied into a list so ConvertAll can map each one to its
			// primary storage for the editors' Check calls.
			var settingsGroupBuilders = new List<HistorySettingsGroupBuilder>(_callback.GetSettingsGroupBuilders(_builder));

			if (
				!_storageControl.Check(
					settingsGroupBuilders.ConvertAll(builder => builder.SettingsGroupStorage), out errorMessage))
			{
				m_errorProvider.SetError(m_storageControlPanel, errorMessage);
				errors += errorMessage;
				// A negative padding draws the icon inside the panel's edge.
				m_errorProvider.SetIconPadding(m_storageControlPanel, -10);
			}

			// The messages are appended with no separator, so a name error "A" followed by a
			// storage error "B" returns "AB".
			if (_reserveStorageControl != null)
			{
				if (
					!_reserveStorageControl.Check(
						settingsGroupBuilders.ConvertAll(builder => builder.SettingsGroupStorage), out errorMessage))
				{
					m_errorProvider.SetError(m_reserveStorageControlPanel, errorMessage);
					errors += errorMessage;
					m_errorProvider.SetIconPadding(m_reserveStorageControlPanel, -10);
				}
			}

			// An empty string means no check reported a message.
			return errors;
		}

		/// <summary>
		/// Assignments further down override earlier ones. In the end the buffer and constraint
		/// boxes follow only _isReadOnly. The storage and reserve panels also depend on trending.
		/// </summary>
		private void UpdateUI()
		{
			m_operativeBufferGroupBox.Enabled = m_doTrendCheckBox.Checked && !_isReadOnly;
			m_constraintsGroupBox.Enabled = m_doTrendCheckBox.Checked && !_isReadOnly;
			m_storageControlPanel.Enabled = m_doTrendCheckBox.Checked && !_isReadOnly;

			// This can re-enable the checkbox that the storage handler disabled for a factory
			// without reserve storage. The checkbox stays hidden in that case.
			m_useReserveStorageCheckBox.Enabled = m_doTrendCheckBox.Checked && !_isReadOnly;
			// The reserve panel needs trending on, the reserve checkbox ticked, and the dialog
			// editable.
			m_reserveStorageControlPanel.Enabled = m_doTrendCheckBox.Checked && m_useReserveStorageCheckBox.Checked && !_isReadOnly;
			m_mainSettingsGroupBox.Enabled = !_isReadOnly;
			m_operativeBufferGroupBox.Enabled = !_isReadOnly;
			m_constraintsGroupBox.Enabled = !_isReadOnly;
			m_downloadGroupBox.Enabled = !_isReadOnly;
			m_pointTimeStampAndQualityDeleteCheckBox.Enabled = !_isReadOnly;
			// Storage controls that are not UserControls are left as created.
			var control = _storageControl as UserControl;
			if (control != null)
			{
				control.Enabled = !_isReadOnly;
			}
			var reserveControl = _reserveStorageControl as UserControl;
			if (reserveControl != null)
			{
				reserveControl.Enabled = !_isReadOnly;
			}
			// Only OK is disabled for a read-only dialog. Cancel and Help stay usable.
			m_OKButton.Enabled = !_isReadOnly;
		}

		/// <summary>
		/// Storage controls receive this dialog in CreateControl and can obtain the callback here.
		/// Any other service type gets null.
		/// </summary>
		public object GetService(Type serviceType)
		{
			// The type comparison is exact, so a base or derived interface type gets null.
			if (serviceType == typeof(IHistorySettingsGroupDialogCallback))
			{
				return _callback;
			}
			return null;
		}

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			// The error provider was created inside components, so it is released here. Child
			// controls, including the storage editors in the panels, are disposed by base.Dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout from localized resources and wires the event handlers. Those handlers
		/// fire during the constructor's loading as well as on user input.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistorySettingsGroupDialog));
			m_cancelButton = new System.Windows.Forms.Button();
			m_OKButton = new System.Windows.Forms.Button();
			m_helpButton = new System.Windows.Forms.Button();
			m_bottomLabel = new System.Windows.Forms.Label();
			m_doTrendCheckBox = new System.Windows.Forms.CheckBox();
			m_mainSettingsGroupBox = new System.Windows.Forms.GroupBox();
			this.m_reserveStorageControlPanel = new System.Windows.Forms.Panel();
			m_useReserveStorageCheckBox = new System.Windows.Forms.CheckBox();
			m_storageControlPanel = new System.Windows.Forms.Panel();
			m_storageTypeComboBox = new System.Windows.Forms.ComboBox();
			m_nameLabel = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			m_nameTextBox = new System.Windows.Forms.TextBox();
			m_operativeBufferGroupBox = new System.Windows.Forms.GroupBox();
			m_operativeBufferSavingPeriodNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_operativeBufferSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_operativeBufferSizeLabel = new System.Windows.Forms.Label();
			m_operativeBufferSavingPeriodLabel = new System.Windows.Forms.Label();
			m_constraintsGroupBox = new System.Windows.Forms.GroupBox();
			m_pointTimeStampAndQualityDeleteCheckBox = new System.Windows.Forms.CheckBox();
			m_frequencyLabel = new System.Windows.Forms.Label();
			m_historyDaysLabel = new System.Windows.Forms.Label();
			m_historyFileSizeLabel = new System.Windows.Forms.Label();
			m_historyPointsLabel = new System.Windows.Forms.Label();
			m_historyDaysNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_historyDaysCheckBox = new System.Windows.Forms.CheckBox();
			m_frequencyNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_frequencyCheckBox = new System.Windows.Forms.CheckBox();
			m_historyFileSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_historyFileSizeCheckBox = new System.Windows.Forms.CheckBox();
			m_historyPointsNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_historyPointsCheckBox = new System.Windows.Forms.CheckBox();
			m_errorProvider = new System.Windows.Forms.ErrorProvider(components);
			m_downloadGroupBox = new System.Windows.Forms.GroupBox();
			m_reserveLoadingTimerPeriodLabel = new System.Windows.Forms.Label();
			m_reserveLoadingTimerPeriodEdit = new System.Windows.Forms.NumericUpDown();
			m_loadingTimerPeriodIfFailedEdit = new System.Windows.Forms.NumericUpDown();
			m_loadingTimerPeriodLabel = new System.Windows.Forms.Label();
			m_loadingPeriodIfFailed = new System.Windows.Forms.Label();
			m_startLoadingByAllDaysRadioButton = new System.Windows.Forms.RadioButton();
			m_loadingTimerPeriodEdit = new System.Windows.Forms.NumericUpDown();
			m_startLoadingByPointsRadioButton = new System.Windows.Forms.RadioButton();
			m_startLoadingByOneDayRadioButton = new System.Windows.Forms.RadioButton();
			m_loadingPackageSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_useAsyncWhenLoadingCheck = new System.Windows.Forms.CheckBox();
			m_startLoadingDaysEdit = new System.Windows.Forms.NumericUpDown();
			m_startLoadingDaysLabel = new System.Windows.Forms.Label();
			m_useIntervalGenerateCheckBox = new System.Windows.Forms.CheckBox();
			m_generageByLastPointTimeRadioBtn = new System.Windows.Forms.RadioButton();
			m_generateByStartInterval = new System.Windows.Forms.RadioButton();
			m_intervalUnitComboBox = new System.Windows.Forms.ComboBox();
			m_intervalValueNumericUpDown = new System.Windows.Forms.NumericUpDown();
			m_intervalGroupBox = new System.Windows.Forms.GroupBox();
			m_generateTypeLabel = new System.Windows.Forms.Label();
			m_intervalValueLabel = new System.Windows.Forms.Label();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			m_mainSettingsGroupBox.SuspendLayout();
			m_operativeBufferGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_operativeBufferSavingPeriodNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_operativeBufferSizeNumericUpDown)).BeginInit();
			m_constraintsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_historyDaysNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_frequencyNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyFileSizeNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyPointsNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			m_downloadGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_reserveLoadingTimerPeriodEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingTimerPeriodIfFailedEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingTimerPeriodEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingPackageSizeNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_startLoadingDaysEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_intervalValueNumericUpDown)).BeginInit();
			m_intervalGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(m_cancelButton, "m_cancelButton");
			m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_errorProvider.SetError(m_cancelButton, resources.GetString("m_cancelButton.Error"));
			helpProvider1.SetHelpKeyword(m_cancelButton, resources.GetString("m_cancelButton.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
			helpProvider1.SetHelpString(m_cancelButton, resources.GetString("m_cancelButton.HelpString"));
			m_errorProvider.SetIconAlignment(m_cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_cancelButton.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_cancelButton, ((int)(resources.GetObject("m_cancelButton.IconPadding"))));
			m_cancelButton.Name = "m_cancelButton";
			helpProvider1.SetShowHelp(m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
			m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OKButton
			// 
			resources.ApplyResources(m_OKButton, "m_OKButton");
			m_errorProvider.SetError(m_OKButton, resources.GetString("m_OKButton.Error"));
			helpProvider1.SetHelpKeyword(m_OKButton, resources.GetString("m_OKButton.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
			helpProvider1.SetHelpString(m_OKButton, resources.GetString("m_OKButton.HelpString"));
			m_errorProvider.SetIconAlignment(m_OKButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_OKButton.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_OKButton, ((int)(resources.GetObject("m_OKButton.IconPadding"))));
			m_OKButton.Name = "m_OKButton";
			helpProvider1.SetShowHelp(m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
			m_OKButton.UseVisualStyleBackColor = true;
			m_OKButton.Click += OnOKButton;
			// 
			// m_helpButton
			// 
			resources.ApplyResources(m_helpButton, "m_helpButton");
			m_errorProvider.SetError(m_helpButton, resources.GetString("m_helpButton.Error"));
			helpProvider1.SetHelpKeyword(m_helpButton, resources.GetString("m_helpButton.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
			helpProvider1.SetHelpString(m_helpButton, resources.GetString("m_helpButton.HelpString"));
			m_errorProvider.SetIconAlignment(m_helpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_helpButton.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_helpButton, ((int)(resources.GetObject("m_helpButton.IconPadding"))));
			m_helpButton.Name = "m_helpButton";
			helpProvider1.SetShowHelp(m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
			m_helpButton.UseVisualStyleBackColor = true;
			m_helpButton.Click += OnHelpButtonClicked;
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(m_bottomLabel, "m_bottomLabel");
			m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			m_errorProvider.SetError(m_bottomLabel, resources.GetString("m_bottomLabel.Error"));
			helpProvider1.SetHelpKeyword(m_bottomLabel, resources.GetString("m_bottomLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_bottomLabel, resources.GetString("m_bottomLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_bottomLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_bottomLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_bottomLabel, ((int)(resources.GetObject("m_bottomLabel.IconPadding"))));
			m_bottomLabel.Name = "m_bottomLabel";
			helpProvider1.SetShowHelp(m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
			// 
			// m_doTrendCheckBox
			// 
			resources.ApplyResources(m_doTrendCheckBox, "m_doTrendCheckBox");
			m_errorProvider.SetError(m_doTrendCheckBox, resources.GetString("m_doTrendCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_doTrendCheckBox, resources.GetString("m_doTrendCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_doTrendCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_doTrendCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_doTrendCheckBox, resources.GetString("m_doTrendCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_doTrendCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_doTrendCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_doTrendCheckBox, ((int)(resources.GetObject("m_doTrendCheckBox.IconPadding"))));
			m_doTrendCheckBox.Name = "m_doTrendCheckBox";
			helpProvider1.SetShowHelp(m_doTrendCheckBox, ((bool)(resources.GetObject("m_doTrendCheckBox.ShowHelp"))));
			m_doTrendCheckBox.UseVisualStyleBackColor = true;
			m_doTrendCheckBox.CheckedChanged += OnDoTrendCheckBoxCheckedChanged;
			// 
			// m_mainSettingsGroupBox
			// 
			resources.ApplyResources(m_mainSettingsGroupBox, "m_mainSettingsGroupBox");
			m_mainSettingsGroupBox.Controls.Add(this.m_reserveStorageControlPanel);
			m_mainSettingsGroupBox.Controls.Add(m_useReserveStorageCheckBox);
			m_mainSettingsGroupBox.Controls.Add(m_storageControlPanel);
			m_mainSettingsGroupBox.Controls.Add(m_storageTypeComboBox);
			m_mainSettingsGroupBox.Controls.Add(m_doTrendCheckBox);
			m_mainSettingsGroupBox.Controls.Add(m_nameLabel);
			m_mainSettingsGroupBox.Controls.Add(label1);
			m_mainSettingsGroupBox.Controls.Add(m_nameTextBox);
			m_errorProvider.SetError(m_mainSettingsGroupBox, resources.GetString("m_mainSettingsGroupBox.Error"));
			helpProvider1.SetHelpKeyword(m_mainSettingsGroupBox, resources.GetString("m_mainSettingsGroupBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_mainSettingsGroupBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_mainSettingsGroupBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_mainSettingsGroupBox, resources.GetString("m_mainSettingsGroupBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_mainSettingsGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_mainSettingsGroupBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_mainSettingsGroupBox, ((int)(resources.GetObject("m_mainSettingsGroupBox.IconPadding"))));
			m_mainSettingsGroupBox.Name = "m_mainSettingsGroupBox";
			helpProvider1.SetShowHelp(m_mainSettingsGroupBox, ((bool)(resources.GetObject("m_mainSettingsGroupBox.ShowHelp"))));
			m_mainSettingsGroupBox.TabStop = false;
			// 
			// m_reserveStorageControlPanel
			// 
			resources.ApplyResources(this.m_reserveStorageControlPanel, "m_reserveStorageControlPanel");
			m_errorProvider.SetError(this.m_reserveStorageControlPanel, resources.GetString("m_reserveStorageControlPanel.Error"));
			helpProvider1.SetHelpKeyword(this.m_reserveStorageControlPanel, resources.GetString("m_reserveStorageControlPanel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(this.m_reserveStorageControlPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_reserveStorageControlPanel.HelpNavigator"))));
			helpProvider1.SetHelpString(this.m_reserveStorageControlPanel, resources.GetString("m_reserveStorageControlPanel.HelpString"));
			m_errorProvider.SetIconAlignment(this.m_reserveStorageControlPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_reserveStorageControlPanel.IconAlignment"))));
			m_errorProvider.SetIconPadding(this.m_reserveStorageControlPanel, ((int)(resources.GetObject("m_reserveStorageControlPanel.IconPadding"))));
			this.m_reserveStorageControlPanel.Name = "m_reserveStorageControlPanel";
			helpProvider1.SetShowHelp(this.m_reserveStorageControlPanel, ((bool)(resources.GetObject("m_reserveStorageControlPanel.ShowHelp"))));
			// 
			// m_useReserveStorageCheckBox
			// 
			resources.ApplyResources(m_useReserveStorageCheckBox, "m_useReserveStorageCheckBox");
			m_errorProvider.SetError(m_useReserveStorageCheckBox, resources.GetString("m_useReserveStorageCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_useReserveStorageCheckBox, resources.GetString("m_useReserveStorageCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_useReserveStorageCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_useReserveStorageCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_useReserveStorageCheckBox, resources.GetString("m_useReserveStorageCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_useReserveStorageCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_useReserveStorageCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_useReserveStorageCheckBox, ((int)(resources.GetObject("m_useReserveStorageCheckBox.IconPadding"))));
			m_useReserveStorageCheckBox.Name = "m_useReserveStorageCheckBox";
			helpProvider1.SetShowHelp(m_useReserveStorageCheckBox, ((bool)(resources.GetObject("m_useReserveStorageCheckBox.ShowHelp"))));
			m_useReserveStorageCheckBox.UseVisualStyleBackColor = true;
			m_useReserveStorageCheckBox.CheckedChanged += OnUseReserveStorageCheckBoxCheckedChanged;
			// 
			// m_storageControlPanel
			// 
			resources.ApplyResources(m_storageControlPanel, "m_storageControlPanel");
			m_errorProvider.SetError(m_storageControlPanel, resources.GetString("m_storageControlPanel.Error"));
			helpProvider1.SetHelpKeyword(m_storageControlPanel, resources.GetString("m_storageControlPanel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_storageControlPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_storageControlPanel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_storageControlPanel, resources.GetString("m_storageControlPanel.HelpString"));
			m_errorProvider.SetIconAlignment(m_storageControlPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_storageControlPanel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_storageControlPanel, ((int)(resources.GetObject("m_storageControlPanel.IconPadding"))));
			m_storageControlPanel.Name = "m_storageControlPanel";
			helpProvider1.SetShowHelp(m_storageControlPanel, ((bool)(resources.GetObject("m_storageControlPanel.ShowHelp"))));
			// 
			// m_storageTypeComboBox
			// 
			resources.ApplyResources(m_storageTypeComboBox, "m_storageTypeComboBox");
			m_storageTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			m_errorProvider.SetError(m_storageTypeComboBox, resources.GetString("m_storageTypeComboBox.Error"));
			m_storageTypeComboBox.FormattingEnabled = true;
			helpProvider1.SetHelpKeyword(m_storageTypeComboBox, resources.GetString("m_storageTypeComboBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_storageTypeComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_storageTypeComboBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_storageTypeComboBox, resources.GetString("m_storageTypeComboBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_storageTypeComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_storageTypeComboBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_storageTypeComboBox, ((int)(resources.GetObject("m_storageTypeComboBox.IconPadding"))));
			m_storageTypeComboBox.Name = "m_storageTypeComboBox";
			helpProvider1.SetShowHelp(m_storageTypeComboBox, ((bool)(resources.GetObject("m_storageTypeComboBox.ShowHelp"))));
			m_storageTypeComboBox.SelectedIndexChanged += OnStorageTypeComboBoxSelectedIndexChanged;
			// 
			// m_nameLabel
			// 
			resources.ApplyResources(m_nameLabel, "m_nameLabel");
			m_errorProvider.SetError(m_nameLabel, resources.GetString("m_nameLabel.Error"));
			helpProvider1.SetHelpKeyword(m_nameLabel, resources.GetString("m_nameLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_nameLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_nameLabel, resources.GetString("m_nameLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_nameLabel, ((int)(resources.GetObject("m_nameLabel.IconPadding"))));
			m_nameLabel.Name = "m_nameLabel";
			helpProvider1.SetShowHelp(m_nameLabel, ((bool)(resources.GetObject("m_nameLabel.ShowHelp"))));
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			m_errorProvider.SetError(label1, resources.GetString("label1.Error"));
			helpProvider1.SetHelpKeyword(label1, resources.GetString("label1.HelpKeyword"));
			helpProvider1.SetHelpNavigator(label1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label1.HelpNavigator"))));
			helpProvider1.SetHelpString(label1, resources.GetString("label1.HelpString"));
			m_errorProvider.SetIconAlignment(label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
			m_errorProvider.SetIconPadding(label1, ((int)(resources.GetObject("label1.IconPadding"))));
			label1.Name = "label1";
			helpProvider1.SetShowHelp(label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
			// 
			// m_nameTextBox
			// 
			resources.ApplyResources(m_nameTextBox, "m_nameTextBox");
			m_errorProvider.SetError(m_nameTextBox, resources.GetString("m_nameTextBox.Error"));
			helpProvider1.SetHelpKeyword(m_nameTextBox, resources.GetString("m_nameTextBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_nameTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameTextBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_nameTextBox, resources.GetString("m_nameTextBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_nameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameTextBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_nameTextBox, ((int)(resources.GetObject("m_nameTextBox.IconPadding"))));
			m_nameTextBox.Name = "m_nameTextBox";
			helpProvider1.SetShowHelp(m_nameTextBox, ((bool)(resources.GetObject("m_nameTextBox.ShowHelp"))));
			// 
			// m_operativeBufferGroupBox
			// 
			resources.ApplyResources(m_operativeBufferGroupBox, "m_operativeBufferGroupBox");
			m_operativeBufferGroupBox.Controls.Add(this.m_operativeBufferSavingPeriodNumericUpDown);
			m_operativeBufferGroupBox.Controls.Add(m_operativeBufferSizeNumericUpDown);
			m_operativeBufferGroupBox.Controls.Add(m_operativeBufferSizeLabel);
			m_operativeBufferGroupBox.Controls.Add(m_operativeBufferSavingPeriodLabel);
			m_errorProvider.SetError(m_operativeBufferGroupBox, resources.GetString("m_operativeBufferGroupBox.Error"));
			helpProvider1.SetHelpKeyword(m_operativeBufferGroupBox, resources.GetString("m_operativeBufferGroupBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_operativeBufferGroupBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_operativeBufferGroupBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_operativeBufferGroupBox, resources.GetString("m_operativeBufferGroupBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_operativeBufferGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_operativeBufferGroupBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_operativeBufferGroupBox, ((int)(resources.GetObject("m_operativeBufferGroupBox.IconPadding"))));
			m_operativeBufferGroupBox.Name = "m_operativeBufferGroupBox";
			helpProvider1.SetShowHelp(m_operativeBufferGroupBox, ((bool)(resources.GetObject("m_operativeBufferGroupBox.ShowHelp"))));
			m_operativeBufferGroupBox.TabStop = false;
			// 
			// m_operativeBufferSavingPeriodNumericUpDown
			// 
			resources.ApplyResources(this.m_operativeBufferSavingPeriodNumericUpDown, "m_operativeBufferSavingPeriodNumericUpDown");
			m_errorProvider.SetError(this.m_operativeBufferSavingPeriodNumericUpDown, resources.GetString("m_operativeBufferSavingPeriodNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(this.m_operativeBufferSavingPeriodNumericUpDown, resources.GetString("m_operativeBufferSavingPeriodNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(this.m_operativeBufferSavingPeriodNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_operativeBufferSavingPeriodNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(this.m_operativeBufferSavingPeriodNumericUpDown, resources.GetString("m_operativeBufferSavingPeriodNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(this.m_operativeBufferSavingPeriodNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_operativeBufferSavingPeriodNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(this.m_operativeBufferSavingPeriodNumericUpDown, ((int)(resources.GetObject("m_operativeBufferSavingPeriodNumericUpDown.IconPadding"))));
			this.m_operativeBufferSavingPeriodNumericUpDown.Name = "m_operativeBufferSavingPeriodNumericUpDown";
			helpProvider1.SetShowHelp(this.m_operativeBufferSavingPeriodNumericUpDown, ((bool)(resources.GetObject("m_operativeBufferSavingPeriodNumericUpDown.ShowHelp"))));
			// 
			// m_operativeBufferSizeNumericUpDown
			// 
			resources.ApplyResources(m_operativeBufferSizeNumericUpDown, "m_operativeBufferSizeNumericUpDown");
			m_errorProvider.SetError(m_operativeBufferSizeNumericUpDown, resources.GetString("m_operativeBufferSizeNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(m_operativeBufferSizeNumericUpDown, resources.GetString("m_operativeBufferSizeNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_operativeBufferSizeNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_operativeBufferSizeNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(m_operativeBufferSizeNumericUpDown, resources.GetString("m_operativeBufferSizeNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(m_operativeBufferSizeNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_operativeBufferSizeNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_operativeBufferSizeNumericUpDown, ((int)(resources.GetObject("m_operativeBufferSizeNumericUpDown.IconPadding"))));
			m_operativeBufferSizeNumericUpDown.Name = "m_operativeBufferSizeNumericUpDown";
			helpProvider1.SetShowHelp(m_operativeBufferSizeNumericUpDown, ((bool)(resources.GetObject("m_operativeBufferSizeNumericUpDown.ShowHelp"))));
			// 
			// m_operativeBufferSizeLabel
			// 
			resources.ApplyResources(m_operativeBufferSizeLabel, "m_operativeBufferSizeLabel");
			m_errorProvider.SetError(m_operativeBufferSizeLabel, resources.GetString("m_operativeBufferSizeLabel.Error"));
			helpProvider1.SetHelpKeyword(m_operativeBufferSizeLabel, resources.GetString("m_operativeBufferSizeLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_operativeBufferSizeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_operativeBufferSizeLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_operativeBufferSizeLabel, resources.GetString("m_operativeBufferSizeLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_operativeBufferSizeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_operativeBufferSizeLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_operativeBufferSizeLabel, ((int)(resources.GetObject("m_operativeBufferSizeLabel.IconPadding"))));
			m_operativeBufferSizeLabel.Name = "m_operativeBufferSizeLabel";
			helpProvider1.SetShowHelp(m_operativeBufferSizeLabel, ((bool)(resources.GetObject("m_operativeBufferSizeLabel.ShowHelp"))));
			// 
			// m_operativeBufferSavingPeriodLabel
			// 
			resources.ApplyResources(m_operativeBufferSavingPeriodLabel, "m_operativeBufferSavingPeriodLabel");
			m_errorProvider.SetError(m_operativeBufferSavingPeriodLabel, resources.GetString("m_operativeBufferSavingPeriodLabel.Error"));
			helpProvider1.SetHelpKeyword(m_operativeBufferSavingPeriodLabel, resources.GetString("m_operativeBufferSavingPeriodLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_operativeBufferSavingPeriodLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_operativeBufferSavingPeriodLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_operativeBufferSavingPeriodLabel, resources.GetString("m_operativeBufferSavingPeriodLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_operativeBufferSavingPeriodLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_operativeBufferSavingPeriodLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_operativeBufferSavingPeriodLabel, ((int)(resources.GetObject("m_operativeBufferSavingPeriodLabel.IconPadding"))));
			m_operativeBufferSavingPeriodLabel.Name = "m_operativeBufferSavingPeriodLabel";
			helpProvider1.SetShowHelp(m_operativeBufferSavingPeriodLabel, ((bool)(resources.GetObject("m_operativeBufferSavingPeriodLabel.ShowHelp"))));
			// 
			// m_constraintsGroupBox
			// 
			resources.ApplyResources(m_constraintsGroupBox, "m_constraintsGroupBox");
			m_constraintsGroupBox.Controls.Add(m_pointTimeStampAndQualityDeleteCheckBox);
			m_constraintsGroupBox.Controls.Add(m_frequencyLabel);
			m_constraintsGroupBox.Controls.Add(m_historyDaysLabel);
			m_constraintsGroupBox.Controls.Add(m_historyFileSizeLabel);
			m_constraintsGroupBox.Controls.Add(m_historyPointsLabel);
			m_constraintsGroupBox.Controls.Add(m_historyDaysNumericUpDown);
			m_constraintsGroupBox.Controls.Add(m_historyDaysCheckBox);
			m_constraintsGroupBox.Controls.Add(m_frequencyNumericUpDown);
			m_constraintsGroupBox.Controls.Add(m_frequencyCheckBox);
			m_constraintsGroupBox.Controls.Add(m_historyFileSizeNumericUpDown);
			m_constraintsGroupBox.Controls.Add(m_historyFileSizeCheckBox);
			m_constraintsGroupBox.Controls.Add(m_historyPointsNumericUpDown);
			m_constraintsGroupBox.Controls.Add(m_historyPointsCheckBox);
			m_errorProvider.SetError(m_constraintsGroupBox, resources.GetString("m_constraintsGroupBox.Error"));
			helpProvider1.SetHelpKeyword(m_constraintsGroupBox, resources.GetString("m_constraintsGroupBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_constraintsGroupBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_constraintsGroupBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_constraintsGroupBox, resources.GetString("m_constraintsGroupBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_constraintsGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_constraintsGroupBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_constraintsGroupBox, ((int)(resources.GetObject("m_constraintsGroupBox.IconPadding"))));
			m_constraintsGroupBox.Name = "m_constraintsGroupBox";
			helpProvider1.SetShowHelp(m_constraintsGroupBox, ((bool)(resources.GetObject("m_constraintsGroupBox.ShowHelp"))));
			m_constraintsGroupBox.TabStop = false;
			// 
			// m_pointTimeStampAndQualityDeleteCheckBox
			// 
			resources.ApplyResources(m_pointTimeStampAndQualityDeleteCheckBox, "m_pointTimeStampAndQualityDeleteCheckBox");
			m_errorProvider.SetError(m_pointTimeStampAndQualityDeleteCheckBox, resources.GetString("m_pointTimeStampAndQualityDeleteCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_pointTimeStampAndQualityDeleteCheckBox, resources.GetString("m_pointTimeStampAndQualityDeleteCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_pointTimeStampAndQualityDeleteCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_pointTimeStampAndQualityDeleteCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_pointTimeStampAndQualityDeleteCheckBox, resources.GetString("m_pointTimeStampAndQualityDeleteCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_pointTimeStampAndQualityDeleteCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pointTimeStampAndQualityDeleteCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_pointTimeStampAndQualityDeleteCheckBox, ((int)(resources.GetObject("m_pointTimeStampAndQualityDeleteCheckBox.IconPadding"))));
			m_pointTimeStampAndQualityDeleteCheckBox.Name = "m_pointTimeStampAndQualityDeleteCheckBox";
			helpProvider1.SetShowHelp(m_pointTimeStampAndQualityDeleteCheckBox, ((bool)(resources.GetObject("m_pointTimeStampAndQualityDeleteCheckBox.ShowHelp"))));
			m_pointTimeStampAndQualityDeleteCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_frequencyLabel
			// 
			resources.ApplyResources(m_frequencyLabel, "m_frequencyLabel");
			m_errorProvider.SetError(m_frequencyLabel, resources.GetString("m_frequencyLabel.Error"));
			helpProvider1.SetHelpKeyword(m_frequencyLabel, resources.GetString("m_frequencyLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_frequencyLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_frequencyLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_frequencyLabel, resources.GetString("m_frequencyLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_frequencyLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_frequencyLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_frequencyLabel, ((int)(resources.GetObject("m_frequencyLabel.IconPadding"))));
			m_frequencyLabel.Name = "m_frequencyLabel";
			helpProvider1.SetShowHelp(m_frequencyLabel, ((bool)(resources.GetObject("m_frequencyLabel.ShowHelp"))));
			// 
			// m_historyDaysLabel
			// 
			resources.ApplyResources(m_historyDaysLabel, "m_historyDaysLabel");
			m_errorProvider.SetError(m_historyDaysLabel, resources.GetString("m_historyDaysLabel.Error"));
			helpProvider1.SetHelpKeyword(m_historyDaysLabel, resources.GetString("m_historyDaysLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyDaysLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyDaysLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyDaysLabel, resources.GetString("m_historyDaysLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyDaysLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyDaysLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyDaysLabel, ((int)(resources.GetObject("m_historyDaysLabel.IconPadding"))));
			m_historyDaysLabel.Name = "m_historyDaysLabel";
			helpProvider1.SetShowHelp(m_historyDaysLabel, ((bool)(resources.GetObject("m_historyDaysLabel.ShowHelp"))));
			// 
			// m_historyFileSizeLabel
			// 
			resources.ApplyResources(m_historyFileSizeLabel, "m_historyFileSizeLabel");
			m_errorProvider.SetError(m_historyFileSizeLabel, resources.GetString("m_historyFileSizeLabel.Error"));
			helpProvider1.SetHelpKeyword(m_historyFileSizeLabel, resources.GetString("m_historyFileSizeLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyFileSizeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyFileSizeLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyFileSizeLabel, resources.GetString("m_historyFileSizeLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyFileSizeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyFileSizeLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyFileSizeLabel, ((int)(resources.GetObject("m_historyFileSizeLabel.IconPadding"))));
			m_historyFileSizeLabel.Name = "m_historyFileSizeLabel";
			helpProvider1.SetShowHelp(m_historyFileSizeLabel, ((bool)(resources.GetObject("m_historyFileSizeLabel.ShowHelp"))));
			// 
			// m_historyPointsLabel
			// 
			resources.ApplyResources(m_historyPointsLabel, "m_historyPointsLabel");
			m_errorProvider.SetError(m_historyPointsLabel, resources.GetString("m_historyPointsLabel.Error"));
			helpProvider1.SetHelpKeyword(m_historyPointsLabel, resources.GetString("m_historyPointsLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyPointsLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyPointsLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyPointsLabel, resources.GetString("m_historyPointsLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyPointsLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyPointsLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyPointsLabel, ((int)(resources.GetObject("m_historyPointsLabel.IconPadding"))));
			m_historyPointsLabel.Name = "m_historyPointsLabel";
			helpProvider1.SetShowHelp(m_historyPointsLabel, ((bool)(resources.GetObject("m_historyPointsLabel.ShowHelp"))));
			// 
			// m_historyDaysNumericUpDown
			// 
			resources.ApplyResources(m_historyDaysNumericUpDown, "m_historyDaysNumericUpDown");
			m_errorProvider.SetError(m_historyDaysNumericUpDown, resources.GetString("m_historyDaysNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(m_historyDaysNumericUpDown, resources.GetString("m_historyDaysNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyDaysNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyDaysNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyDaysNumericUpDown, resources.GetString("m_historyDaysNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyDaysNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyDaysNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyDaysNumericUpDown, ((int)(resources.GetObject("m_historyDaysNumericUpDown.IconPadding"))));
			m_historyDaysNumericUpDown.Name = "m_historyDaysNumericUpDown";
			helpProvider1.SetShowHelp(m_historyDaysNumericUpDown, ((bool)(resources.GetObject("m_historyDaysNumericUpDown.ShowHelp"))));
			// 
			// m_historyDaysCheckBox
			// 
			resources.ApplyResources(m_historyDaysCheckBox, "m_historyDaysCheckBox");
			m_errorProvider.SetError(m_historyDaysCheckBox, resources.GetString("m_historyDaysCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_historyDaysCheckBox, resources.GetString("m_historyDaysCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyDaysCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyDaysCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyDaysCheckBox, resources.GetString("m_historyDaysCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyDaysCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyDaysCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyDaysCheckBox, ((int)(resources.GetObject("m_historyDaysCheckBox.IconPadding"))));
			m_historyDaysCheckBox.Name = "m_historyDaysCheckBox";
			helpProvider1.SetShowHelp(m_historyDaysCheckBox, ((bool)(resources.GetObject("m_historyDaysCheckBox.ShowHelp"))));
			m_historyDaysCheckBox.UseVisualStyleBackColor = true;
			m_historyDaysCheckBox.CheckedChanged += OnHistoryDaysCheckBoxCheckedChanged;
			// 
			// m_frequencyNumericUpDown
			// 
			resources.ApplyResources(m_frequencyNumericUpDown, "m_frequencyNumericUpDown");
			m_errorProvider.SetError(m_frequencyNumericUpDown, resources.GetString("m_frequencyNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(m_frequencyNumericUpDown, resources.GetString("m_frequencyNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_frequencyNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_frequencyNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(m_frequencyNumericUpDown, resources.GetString("m_frequencyNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(m_frequencyNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_frequencyNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_frequencyNumericUpDown, ((int)(resources.GetObject("m_frequencyNumericUpDown.IconPadding"))));
			m_frequencyNumericUpDown.Name = "m_frequencyNumericUpDown";
			helpProvider1.SetShowHelp(m_frequencyNumericUpDown, ((bool)(resources.GetObject("m_frequencyNumericUpDown.ShowHelp"))));
			// 
			// m_frequencyCheckBox
			// 
			resources.ApplyResources(m_frequencyCheckBox, "m_frequencyCheckBox");
			m_errorProvider.SetError(m_frequencyCheckBox, resources.GetString("m_frequencyCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_frequencyCheckBox, resources.GetString("m_frequencyCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_frequencyCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_frequencyCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_frequencyCheckBox, resources.GetString("m_frequencyCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_frequencyCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_frequencyCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_frequencyCheckBox, ((int)(resources.GetObject("m_frequencyCheckBox.IconPadding"))));
			m_frequencyCheckBox.Name = "m_frequencyCheckBox";
			helpProvider1.SetShowHelp(m_frequencyCheckBox, ((bool)(resources.GetObject("m_frequencyCheckBox.ShowHelp"))));
			m_frequencyCheckBox.UseVisualStyleBackColor = true;
			m_frequencyCheckBox.CheckedChanged += OnFrequencyCheckBoxCheckedChanged;
			// 
			// m_historyFileSizeNumericUpDown
			// 
			resources.ApplyResources(m_historyFileSizeNumericUpDown, "m_historyFileSizeNumericUpDown");
			m_errorProvider.SetError(m_historyFileSizeNumericUpDown, resources.GetString("m_historyFileSizeNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(m_historyFileSizeNumericUpDown, resources.GetString("m_historyFileSizeNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyFileSizeNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyFileSizeNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyFileSizeNumericUpDown, resources.GetString("m_historyFileSizeNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyFileSizeNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyFileSizeNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyFileSizeNumericUpDown, ((int)(resources.GetObject("m_historyFileSizeNumericUpDown.IconPadding"))));
			m_historyFileSizeNumericUpDown.Name = "m_historyFileSizeNumericUpDown";
			helpProvider1.SetShowHelp(m_historyFileSizeNumericUpDown, ((bool)(resources.GetObject("m_historyFileSizeNumericUpDown.ShowHelp"))));
			// 
			// m_historyFileSizeCheckBox
			// 
			resources.ApplyResources(m_historyFileSizeCheckBox, "m_historyFileSizeCheckBox");
			m_errorProvider.SetError(m_historyFileSizeCheckBox, resources.GetString("m_historyFileSizeCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_historyFileSizeCheckBox, resources.GetString("m_historyFileSizeCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyFileSizeCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyFileSizeCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyFileSizeCheckBox, resources.GetString("m_historyFileSizeCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyFileSizeCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyFileSizeCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyFileSizeCheckBox, ((int)(resources.GetObject("m_historyFileSizeCheckBox.IconPadding"))));
			m_historyFileSizeCheckBox.Name = "m_historyFileSizeCheckBox";
			helpProvider1.SetShowHelp(m_historyFileSizeCheckBox, ((bool)(resources.GetObject("m_historyFileSizeCheckBox.ShowHelp"))));
			m_historyFileSizeCheckBox.CheckedChanged += OnFileSizeCheckBoxCheckedChanged;
			// 
			// m_historyPointsNumericUpDown
			// 
			resources.ApplyResources(m_historyPointsNumericUpDown, "m_historyPointsNumericUpDown");
			m_errorProvider.SetError(m_historyPointsNumericUpDown, resources.GetString("m_historyPointsNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(m_historyPointsNumericUpDown, resources.GetString("m_historyPointsNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyPointsNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyPointsNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyPointsNumericUpDown, resources.GetString("m_historyPointsNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyPointsNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyPointsNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyPointsNumericUpDown, ((int)(resources.GetObject("m_historyPointsNumericUpDown.IconPadding"))));
			m_historyPointsNumericUpDown.Name = "m_historyPointsNumericUpDown";
			helpProvider1.SetShowHelp(m_historyPointsNumericUpDown, ((bool)(resources.GetObject("m_historyPointsNumericUpDown.ShowHelp"))));
			// 
			// m_historyPointsCheckBox
			// 
			resources.ApplyResources(m_historyPointsCheckBox, "m_historyPointsCheckBox");
			m_historyPointsCheckBox.Cursor = System.Windows.Forms.Cursors.Default;
			m_errorProvider.SetError(m_historyPointsCheckBox, resources.GetString("m_historyPointsCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_historyPointsCheckBox, resources.GetString("m_historyPointsCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_historyPointsCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyPointsCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_historyPointsCheckBox, resources.GetString("m_historyPointsCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_historyPointsCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_historyPointsCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_historyPointsCheckBox, ((int)(resources.GetObject("m_historyPointsCheckBox.IconPadding"))));
			m_historyPointsCheckBox.Name = "m_historyPointsCheckBox";
			helpProvider1.SetShowHelp(m_historyPointsCheckBox, ((bool)(resources.GetObject("m_historyPointsCheckBox.ShowHelp"))));
			m_historyPointsCheckBox.UseVisualStyleBackColor = true;
			m_historyPointsCheckBox.CheckedChanged += OnHistoryPointsCheckBoxCheckedChanged;
			// 
			// m_errorProvider
			// 
			m_errorProvider.ContainerControl = this;
			resources.ApplyResources(m_errorProvider, "m_errorProvider");
			// 
			// m_downloadGroupBox
			// 
			resources.ApplyResources(m_downloadGroupBox, "m_downloadGroupBox");
			m_downloadGroupBox.Controls.Add(m_reserveLoadingTimerPeriodLabel);
			m_downloadGroupBox.Controls.Add(m_reserveLoadingTimerPeriodEdit);
			m_downloadGroupBox.Controls.Add(m_loadingTimerPeriodIfFailedEdit);
			m_downloadGroupBox.Controls.Add(m_loadingTimerPeriodLabel);
			m_downloadGroupBox.Controls.Add(m_loadingPeriodIfFailed);
			m_downloadGroupBox.Controls.Add(m_startLoadingByAllDaysRadioButton);
			m_downloadGroupBox.Controls.Add(m_loadingTimerPeriodEdit);
			m_downloadGroupBox.Controls.Add(m_startLoadingByPointsRadioButton);
			m_downloadGroupBox.Controls.Add(m_startLoadingByOneDayRadioButton);
			m_downloadGroupBox.Controls.Add(m_loadingPackageSizeNumericUpDown);
			m_downloadGroupBox.Controls.Add(m_useAsyncWhenLoadingCheck);
			m_downloadGroupBox.Controls.Add(m_startLoadingDaysEdit);
			m_downloadGroupBox.Controls.Add(m_startLoadingDaysLabel);
			m_errorProvider.SetError(m_downloadGroupBox, resources.GetString("m_downloadGroupBox.Error"));
			helpProvider1.SetHelpKeyword(m_downloadGroupBox, resources.GetString("m_downloadGroupBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_downloadGroupBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_downloadGroupBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_downloadGroupBox, resources.GetString("m_downloadGroupBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_downloadGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_downloadGroupBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_downloadGroupBox, ((int)(resources.GetObject("m_downloadGroupBox.IconPadding"))));
			m_downloadGroupBox.Name = "m_downloadGroupBox";
			helpProvider1.SetShowHelp(m_downloadGroupBox, ((bool)(resources.GetObject("m_downloadGroupBox.ShowHelp"))));
			m_downloadGroupBox.TabStop = false;
			// 
			// m_reserveLoadingTimerPeriodLabel
			// 
			resources.ApplyResources(m_reserveLoadingTimerPeriodLabel, "m_reserveLoadingTimerPeriodLabel");
			m_errorProvider.SetError(m_reserveLoadingTimerPeriodLabel, resources.GetString("m_reserveLoadingTimerPeriodLabel.Error"));
			helpProvider1.SetHelpKeyword(m_reserveLoadingTimerPeriodLabel, resources.GetString("m_reserveLoadingTimerPeriodLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_reserveLoadingTimerPeriodLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_reserveLoadingTimerPeriodLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_reserveLoadingTimerPeriodLabel, resources.GetString("m_reserveLoadingTimerPeriodLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_reserveLoadingTimerPeriodLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_reserveLoadingTimerPeriodLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_reserveLoadingTimerPeriodLabel, ((int)(resources.GetObject("m_reserveLoadingTimerPeriodLabel.IconPadding"))));
			m_reserveLoadingTimerPeriodLabel.Name = "m_reserveLoadingTimerPeriodLabel";
			helpProvider1.SetShowHelp(m_reserveLoadingTimerPeriodLabel, ((bool)(resources.GetObject("m_reserveLoadingTimerPeriodLabel.ShowHelp"))));
			// 
			// m_reserveLoadingTimerPeriodEdit
			// 
			resources.ApplyResources(m_reserveLoadingTimerPeriodEdit, "m_reserveLoadingTimerPeriodEdit");
			m_errorProvider.SetError(m_reserveLoadingTimerPeriodEdit, resources.GetString("m_reserveLoadingTimerPeriodEdit.Error"));
			helpProvider1.SetHelpKeyword(m_reserveLoadingTimerPeriodEdit, resources.GetString("m_reserveLoadingTimerPeriodEdit.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_reserveLoadingTimerPeriodEdit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_reserveLoadingTimerPeriodEdit.HelpNavigator"))));
			helpProvider1.SetHelpString(m_reserveLoadingTimerPeriodEdit, resources.GetString("m_reserveLoadingTimerPeriodEdit.HelpString"));
			m_errorProvider.SetIconAlignment(m_reserveLoadingTimerPeriodEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_reserveLoadingTimerPeriodEdit.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_reserveLoadingTimerPeriodEdit, ((int)(resources.GetObject("m_reserveLoadingTimerPeriodEdit.IconPadding"))));
			m_reserveLoadingTimerPeriodEdit.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			m_reserveLoadingTimerPeriodEdit.Name = "m_reserveLoadingTimerPeriodEdit";
			helpProvider1.SetShowHelp(m_reserveLoadingTimerPeriodEdit, ((bool)(resources.GetObject("m_reserveLoadingTimerPeriodEdit.ShowHelp"))));
			// 
			// m_loadingTimerPeriodIfFailedEdit
			// 
			resources.ApplyResources(m_loadingTimerPeriodIfFailedEdit, "m_loadingTimerPeriodIfFailedEdit");
			m_errorProvider.SetError(m_loadingTimerPeriodIfFailedEdit, resources.GetString("m_loadingTimerPeriodIfFailedEdit.Error"));
			helpProvider1.SetHelpKeyword(m_loadingTimerPeriodIfFailedEdit, resources.GetString("m_loadingTimerPeriodIfFailedEdit.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_loadingTimerPeriodIfFailedEdit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_loadingTimerPeriodIfFailedEdit.HelpNavigator"))));
			helpProvider1.SetHelpString(m_loadingTimerPeriodIfFailedEdit, resources.GetString("m_loadingTimerPeriodIfFailedEdit.HelpString"));
			m_errorProvider.SetIconAlignment(m_loadingTimerPeriodIfFailedEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_loadingTimerPeriodIfFailedEdit.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_loadingTimerPeriodIfFailedEdit, ((int)(resources.GetObject("m_loadingTimerPeriodIfFailedEdit.IconPadding"))));
			m_loadingTimerPeriodIfFailedEdit.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			m_loadingTimerPeriodIfFailedEdit.Name = "m_loadingTimerPeriodIfFailedEdit";
			helpProvider1.SetShowHelp(m_loadingTimerPeriodIfFailedEdit, ((bool)(resources.GetObject("m_loadingTimerPeriodIfFailedEdit.ShowHelp"))));
			// 
			// m_loadingTimerPeriodLabel
			// 
			resources.ApplyResources(m_loadingTimerPeriodLabel, "m_loadingTimerPeriodLabel");
			m_errorProvider.SetError(m_loadingTimerPeriodLabel, resources.GetString("m_loadingTimerPeriodLabel.Error"));
			helpProvider1.SetHelpKeyword(m_loadingTimerPeriodLabel, resources.GetString("m_loadingTimerPeriodLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_loadingTimerPeriodLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_loadingTimerPeriodLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_loadingTimerPeriodLabel, resources.GetString("m_loadingTimerPeriodLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_loadingTimerPeriodLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_loadingTimerPeriodLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_loadingTimerPeriodLabel, ((int)(resources.GetObject("m_loadingTimerPeriodLabel.IconPadding"))));
			m_loadingTimerPeriodLabel.Name = "m_loadingTimerPeriodLabel";
			helpProvider1.SetShowHelp(m_loadingTimerPeriodLabel, ((bool)(resources.GetObject("m_loadingTimerPeriodLabel.ShowHelp"))));
			// 
			// m_loadingPeriodIfFailed
			// 
			resources.ApplyResources(m_loadingPeriodIfFailed, "m_loadingPeriodIfFailed");
			m_errorProvider.SetError(m_loadingPeriodIfFailed, resources.GetString("m_loadingPeriodIfFailed.Error"));
			helpProvider1.SetHelpKeyword(m_loadingPeriodIfFailed, resources.GetString("m_loadingPeriodIfFailed.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_loadingPeriodIfFailed, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_loadingPeriodIfFailed.HelpNavigator"))));
			helpProvider1.SetHelpString(m_loadingPeriodIfFailed, resources.GetString("m_loadingPeriodIfFailed.HelpString"));
			m_errorProvider.SetIconAlignment(m_loadingPeriodIfFailed, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_loadingPeriodIfFailed.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_loadingPeriodIfFailed, ((int)(resources.GetObject("m_loadingPeriodIfFailed.IconPadding"))));
			m_loadingPeriodIfFailed.Name = "m_loadingPeriodIfFailed";
			helpProvider1.SetShowHelp(m_loadingPeriodIfFailed, ((bool)(resources.GetObject("m_loadingPeriodIfFailed.ShowHelp"))));
			// 
			// m_startLoadingByAllDaysRadioButton
			// 
			resources.ApplyResources(m_startLoadingByAllDaysRadioButton, "m_startLoadingByAllDaysRadioButton");
			m_errorProvider.SetError(m_startLoadingByAllDaysRadioButton, resources.GetString("m_startLoadingByAllDaysRadioButton.Error"));
			helpProvider1.SetHelpKeyword(m_startLoadingByAllDaysRadioButton, resources.GetString("m_startLoadingByAllDaysRadioButton.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_startLoadingByAllDaysRadioButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_startLoadingByAllDaysRadioButton.HelpNavigator"))));
			helpProvider1.SetHelpString(m_startLoadingByAllDaysRadioButton, resources.GetString("m_startLoadingByAllDaysRadioButton.HelpString"));
			m_errorProvider.SetIconAlignment(m_startLoadingByAllDaysRadioButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startLoadingByAllDaysRadioButton.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_startLoadingByAllDaysRadioButton, ((int)(resources.GetObject("m_startLoadingByAllDaysRadioButton.IconPadding"))));
			m_startLoadingByAllDaysRadioButton.Name = "m_startLoadingByAllDaysRadioButton";
			helpProvider1.SetShowHelp(m_startLoadingByAllDaysRadioButton, ((bool)(resources.GetObject("m_startLoadingByAllDaysRadioButton.ShowHelp"))));
			m_startLoadingByAllDaysRadioButton.TabStop = true;
			m_startLoadingByAllDaysRadioButton.UseVisualStyleBackColor = true;
			m_startLoadingByAllDaysRadioButton.CheckedChanged += OnStartLoadingRadioButtonChecked;
			// 
			// m_loadingTimerPeriodEdit
			// 
			resources.ApplyResources(m_loadingTimerPeriodEdit, "m_loadingTimerPeriodEdit");
			m_errorProvider.SetError(m_loadingTimerPeriodEdit, resources.GetString("m_loadingTimerPeriodEdit.Error"));
			helpProvider1.SetHelpKeyword(m_loadingTimerPeriodEdit, resources.GetString("m_loadingTimerPeriodEdit.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_loadingTimerPeriodEdit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_loadingTimerPeriodEdit.HelpNavigator"))));
			helpProvider1.SetHelpString(m_loadingTimerPeriodEdit, resources.GetString("m_loadingTimerPeriodEdit.HelpString"));
			m_errorProvider.SetIconAlignment(m_loadingTimerPeriodEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_loadingTimerPeriodEdit.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_loadingTimerPeriodEdit, ((int)(resources.GetObject("m_loadingTimerPeriodEdit.IconPadding"))));
			m_loadingTimerPeriodEdit.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			m_loadingTimerPeriodEdit.Name = "m_loadingTimerPeriodEdit";
			helpProvider1.SetShowHelp(m_loadingTimerPeriodEdit, ((bool)(resources.GetObject("m_loadingTimerPeriodEdit.ShowHelp"))));
			// 
			// m_startLoadingByPointsRadioButton
			// 
			resources.ApplyResources(m_startLoadingByPointsRadioButton, "m_startLoadingByPointsRadioButton");
			m_errorProvider.SetError(m_startLoadingByPointsRadioButton, resources.GetString("m_startLoadingByPointsRadioButton.Error"));
			helpProvider1.SetHelpKeyword(m_startLoadingByPointsRadioButton, resources.GetString("m_startLoadingByPointsRadioButton.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_startLoadingByPointsRadioButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_startLoadingByPointsRadioButton.HelpNavigator"))));
			helpProvider1.SetHelpString(m_startLoadingByPointsRadioButton, resources.GetString("m_startLoadingByPointsRadioButton.HelpString"));
			m_errorProvider.SetIconAlignment(m_startLoadingByPointsRadioButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startLoadingByPointsRadioButton.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_startLoadingByPointsRadioButton, ((int)(resources.GetObject("m_startLoadingByPointsRadioButton.IconPadding"))));
			m_startLoadingByPointsRadioButton.Name = "m_startLoadingByPointsRadioButton";
			helpProvider1.SetShowHelp(m_startLoadingByPointsRadioButton, ((bool)(resources.GetObject("m_startLoadingByPointsRadioButton.ShowHelp"))));
			m_startLoadingByPointsRadioButton.TabStop = true;
			m_startLoadingByPointsRadioButton.UseVisualStyleBackColor = true;
			m_startLoadingByPointsRadioButton.CheckedChanged += OnStartLoadingRadioButtonChecked;
			// 
			// m_startLoadingByOneDayRadioButton
			// 
			resources.ApplyResources(m_startLoadingByOneDayRadioButton, "m_startLoadingByOneDayRadioButton");
			m_errorProvider.SetError(m_startLoadingByOneDayRadioButton, resources.GetString("m_startLoadingByOneDayRadioButton.Error"));
			helpProvider1.SetHelpKeyword(m_startLoadingByOneDayRadioButton, resources.GetString("m_startLoadingByOneDayRadioButton.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_startLoadingByOneDayRadioButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_startLoadingByOneDayRadioButton.HelpNavigator"))));
			helpProvider1.SetHelpString(m_startLoadingByOneDayRadioButton, resources.GetString("m_startLoadingByOneDayRadioButton.HelpString"));
			m_errorProvider.SetIconAlignment(m_startLoadingByOneDayRadioButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startLoadingByOneDayRadioButton.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_startLoadingByOneDayRadioButton, ((int)(resources.GetObject("m_startLoadingByOneDayRadioButton.IconPadding"))));
			m_startLoadingByOneDayRadioButton.Name = "m_startLoadingByOneDayRadioButton";
			helpProvider1.SetShowHelp(m_startLoadingByOneDayRadioButton, ((bool)(resources.GetObject("m_startLoadingByOneDayRadioButton.ShowHelp"))));
			m_startLoadingByOneDayRadioButton.TabStop = true;
			m_startLoadingByOneDayRadioButton.UseVisualStyleBackColor = true;
			m_startLoadingByOneDayRadioButton.CheckedChanged += OnStartLoadingRadioButtonChecked;
			// 
			// m_loadingPackageSizeNumericUpDown
			// 
			resources.ApplyResources(m_loadingPackageSizeNumericUpDown, "m_loadingPackageSizeNumericUpDown");
			m_errorProvider.SetError(m_loadingPackageSizeNumericUpDown, resources.GetString("m_loadingPackageSizeNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(m_loadingPackageSizeNumericUpDown, resources.GetString("m_loadingPackageSizeNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_loadingPackageSizeNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_loadingPackageSizeNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(m_loadingPackageSizeNumericUpDown, resources.GetString("m_loadingPackageSizeNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(m_loadingPackageSizeNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_loadingPackageSizeNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_loadingPackageSizeNumericUpDown, ((int)(resources.GetObject("m_loadingPackageSizeNumericUpDown.IconPadding"))));
			m_loadingPackageSizeNumericUpDown.Name = "m_loadingPackageSizeNumericUpDown";
			helpProvider1.SetShowHelp(m_loadingPackageSizeNumericUpDown, ((bool)(resources.GetObject("m_loadingPackageSizeNumericUpDown.ShowHelp"))));
			// 
			// m_useAsyncWhenLoadingCheck
			// 
			resources.ApplyResources(m_useAsyncWhenLoadingCheck, "m_useAsyncWhenLoadingCheck");
			m_errorProvider.SetError(m_useAsyncWhenLoadingCheck, resources.GetString("m_useAsyncWhenLoadingCheck.Error"));
			helpProvider1.SetHelpKeyword(m_useAsyncWhenLoadingCheck, resources.GetString("m_useAsyncWhenLoadingCheck.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_useAsyncWhenLoadingCheck, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_useAsyncWhenLoadingCheck.HelpNavigator"))));
			helpProvider1.SetHelpString(m_useAsyncWhenLoadingCheck, resources.GetString("m_useAsyncWhenLoadingCheck.HelpString"));
			m_errorProvider.SetIconAlignment(m_useAsyncWhenLoadingCheck, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_useAsyncWhenLoadingCheck.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_useAsyncWhenLoadingCheck, ((int)(resources.GetObject("m_useAsyncWhenLoadingCheck.IconPadding"))));
			m_useAsyncWhenLoadingCheck.Name = "m_useAsyncWhenLoadingCheck";
			helpProvider1.SetShowHelp(m_useAsyncWhenLoadingCheck, ((bool)(resources.GetObject("m_useAsyncWhenLoadingCheck.ShowHelp"))));
			m_useAsyncWhenLoadingCheck.UseVisualStyleBackColor = true;
			// 
			// m_startLoadingDaysEdit
			// 
			resources.ApplyResources(m_startLoadingDaysEdit, "m_startLoadingDaysEdit");
			m_errorProvider.SetError(m_startLoadingDaysEdit, resources.GetString("m_startLoadingDaysEdit.Error"));
			helpProvider1.SetHelpKeyword(m_startLoadingDaysEdit, resources.GetString("m_startLoadingDaysEdit.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_startLoadingDaysEdit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_startLoadingDaysEdit.HelpNavigator"))));
			helpProvider1.SetHelpString(m_startLoadingDaysEdit, resources.GetString("m_startLoadingDaysEdit.HelpString"));
			m_errorProvider.SetIconAlignment(m_startLoadingDaysEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startLoadingDaysEdit.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_startLoadingDaysEdit, ((int)(resources.GetObject("m_startLoadingDaysEdit.IconPadding"))));
			m_startLoadingDaysEdit.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			m_startLoadingDaysEdit.Name = "m_startLoadingDaysEdit";
			helpProvider1.SetShowHelp(m_startLoadingDaysEdit, ((bool)(resources.GetObject("m_startLoadingDaysEdit.ShowHelp"))));
			// 
			// m_startLoadingDaysLabel
			// 
			resources.ApplyResources(m_startLoadingDaysLabel, "m_startLoadingDaysLabel");
			m_errorProvider.SetError(m_startLoadingDaysLabel, resources.GetString("m_startLoadingDaysLabel.Error"));
			helpProvider1.SetHelpKeyword(m_startLoadingDaysLabel, resources.GetString("m_startLoadingDaysLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_startLoadingDaysLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_startLoadingDaysLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_startLoadingDaysLabel, resources.GetString("m_startLoadingDaysLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_startLoadingDaysLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startLoadingDaysLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_startLoadingDaysLabel, ((int)(resources.GetObject("m_startLoadingDaysLabel.IconPadding"))));
			m_startLoadingDaysLabel.Name = "m_startLoadingDaysLabel";
			helpProvider1.SetShowHelp(m_startLoadingDaysLabel, ((bool)(resources.GetObject("m_startLoadingDaysLabel.ShowHelp"))));
			// 
			// m_useIntervalGenerateCheckBox
			// 
			resources.ApplyResources(m_useIntervalGenerateCheckBox, "m_useIntervalGenerateCheckBox");
			m_errorProvider.SetError(m_useIntervalGenerateCheckBox, resources.GetString("m_useIntervalGenerateCheckBox.Error"));
			helpProvider1.SetHelpKeyword(m_useIntervalGenerateCheckBox, resources.GetString("m_useIntervalGenerateCheckBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_useIntervalGenerateCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_useIntervalGenerateCheckBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_useIntervalGenerateCheckBox, resources.GetString("m_useIntervalGenerateCheckBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_useIntervalGenerateCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_useIntervalGenerateCheckBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_useIntervalGenerateCheckBox, ((int)(resources.GetObject("m_useIntervalGenerateCheckBox.IconPadding"))));
			m_useIntervalGenerateCheckBox.Name = "m_useIntervalGenerateCheckBox";
			helpProvider1.SetShowHelp(m_useIntervalGenerateCheckBox, ((bool)(resources.GetObject("m_useIntervalGenerateCheckBox.ShowHelp"))));
			m_useIntervalGenerateCheckBox.UseVisualStyleBackColor = true;
			m_useIntervalGenerateCheckBox.CheckedChanged += m_useIntervalGenerateCheckBox_CheckedChanged;
			// 
			// m_generageByLastPointTimeRadioBtn
			// 
			resources.ApplyResources(m_generageByLastPointTimeRadioBtn, "m_generageByLastPointTimeRadioBtn");
			m_errorProvider.SetError(m_generageByLastPointTimeRadioBtn, resources.GetString("m_generageByLastPointTimeRadioBtn.Error"));
			helpProvider1.SetHelpKeyword(m_generageByLastPointTimeRadioBtn, resources.GetString("m_generageByLastPointTimeRadioBtn.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_generageByLastPointTimeRadioBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_generageByLastPointTimeRadioBtn.HelpNavigator"))));
			helpProvider1.SetHelpString(m_generageByLastPointTimeRadioBtn, resources.GetString("m_generageByLastPointTimeRadioBtn.HelpString"));
			m_errorProvider.SetIconAlignment(m_generageByLastPointTimeRadioBtn, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_generageByLastPointTimeRadioBtn.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_generageByLastPointTimeRadioBtn, ((int)(resources.GetObject("m_generageByLastPointTimeRadioBtn.IconPadding"))));
			m_generageByLastPointTimeRadioBtn.Name = "m_generageByLastPointTimeRadioBtn";
			helpProvider1.SetShowHelp(m_generageByLastPointTimeRadioBtn, ((bool)(resources.GetObject("m_generageByLastPointTimeRadioBtn.ShowHelp"))));
			m_generageByLastPointTimeRadioBtn.TabStop = true;
			m_generageByLastPointTimeRadioBtn.UseVisualStyleBackColor = true;
			// 
			// m_generateByStartInterval
			// 
			resources.ApplyResources(m_generateByStartInterval, "m_generateByStartInterval");
			m_errorProvider.SetError(m_generateByStartInterval, resources.GetString("m_generateByStartInterval.Error"));
			helpProvider1.SetHelpKeyword(m_generateByStartInterval, resources.GetString("m_generateByStartInterval.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_generateByStartInterval, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_generateByStartInterval.HelpNavigator"))));
			helpProvider1.SetHelpString(m_generateByStartInterval, resources.GetString("m_generateByStartInterval.HelpString"));
			m_errorProvider.SetIconAlignment(m_generateByStartInterval, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_generateByStartInterval.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_generateByStartInterval, ((int)(resources.GetObject("m_generateByStartInterval.IconPadding"))));
			m_generateByStartInterval.Name = "m_generateByStartInterval";
			helpProvider1.SetShowHelp(m_generateByStartInterval, ((bool)(resources.GetObject("m_generateByStartInterval.ShowHelp"))));
			m_generateByStartInterval.TabStop = true;
			m_generateByStartInterval.UseVisualStyleBackColor = true;
			// 
			// m_intervalUnitComboBox
			// 
			resources.ApplyResources(m_intervalUnitComboBox, "m_intervalUnitComboBox");
			m_errorProvider.SetError(m_intervalUnitComboBox, resources.GetString("m_intervalUnitComboBox.Error"));
			m_intervalUnitComboBox.FormattingEnabled = true;
			helpProvider1.SetHelpKeyword(m_intervalUnitComboBox, resources.GetString("m_intervalUnitComboBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_intervalUnitComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_intervalUnitComboBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_intervalUnitComboBox, resources.GetString("m_intervalUnitComboBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_intervalUnitComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_intervalUnitComboBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_intervalUnitComboBox, ((int)(resources.GetObject("m_intervalUnitComboBox.IconPadding"))));
			m_intervalUnitComboBox.Items.AddRange(new object[] {
            resources.GetString("m_intervalUnitComboBox.Items"),
            resources.GetString("m_intervalUnitComboBox.Items1"),
            resources.GetString("m_intervalUnitComboBox.Items2"),
            resources.GetString("m_intervalUnitComboBox.Items3")});
			m_intervalUnitComboBox.Name = "m_intervalUnitComboBox";
			helpProvider1.SetShowHelp(m_intervalUnitComboBox, ((bool)(resources.GetObject("m_intervalUnitComboBox.ShowHelp"))));
			m_intervalUnitComboBox.SelectedIndexChanged += m_intervalUnitComboBox_SelectedIndexChanged;
			// 
			// m_intervalValueNumericUpDown
			// 
			resources.ApplyResources(m_intervalValueNumericUpDown, "m_intervalValueNumericUpDown");
			m_errorProvider.SetError(m_intervalValueNumericUpDown, resources.GetString("m_intervalValueNumericUpDown.Error"));
			helpProvider1.SetHelpKeyword(m_intervalValueNumericUpDown, resources.GetString("m_intervalValueNumericUpDown.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_intervalValueNumericUpDown, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_intervalValueNumericUpDown.HelpNavigator"))));
			helpProvider1.SetHelpString(m_intervalValueNumericUpDown, resources.GetString("m_intervalValueNumericUpDown.HelpString"));
			m_errorProvider.SetIconAlignment(m_intervalValueNumericUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_intervalValueNumericUpDown.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_intervalValueNumericUpDown, ((int)(resources.GetObject("m_intervalValueNumericUpDown.IconPadding"))));
			m_intervalValueNumericUpDown.Name = "m_intervalValueNumericUpDown";
			helpProvider1.SetShowHelp(m_intervalValueNumericUpDown, ((bool)(resources.GetObject("m_intervalValueNumericUpDown.ShowHelp"))));
			m_intervalValueNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// m_intervalGroupBox
			// 
			resources.ApplyResources(m_intervalGroupBox, "m_intervalGroupBox");
			m_intervalGroupBox.Controls.Add(m_generateTypeLabel);
			m_intervalGroupBox.Controls.Add(m_intervalValueLabel);
			m_intervalGroupBox.Controls.Add(m_generageByLastPointTimeRadioBtn);
			m_intervalGroupBox.Controls.Add(m_generateByStartInterval);
			m_intervalGroupBox.Controls.Add(m_intervalValueNumericUpDown);
			m_intervalGroupBox.Controls.Add(m_useIntervalGenerateCheckBox);
			m_intervalGroupBox.Controls.Add(m_intervalUnitComboBox);
			m_errorProvider.SetError(m_intervalGroupBox, resources.GetString("m_intervalGroupBox.Error"));
			helpProvider1.SetHelpKeyword(m_intervalGroupBox, resources.GetString("m_intervalGroupBox.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_intervalGroupBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_intervalGroupBox.HelpNavigator"))));
			helpProvider1.SetHelpString(m_intervalGroupBox, resources.GetString("m_intervalGroupBox.HelpString"));
			m_errorProvider.SetIconAlignment(m_intervalGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_intervalGroupBox.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_intervalGroupBox, ((int)(resources.GetObject("m_intervalGroupBox.IconPadding"))));
			m_intervalGroupBox.Name = "m_intervalGroupBox";
			helpProvider1.SetShowHelp(m_intervalGroupBox, ((bool)(resources.GetObject("m_intervalGroupBox.ShowHelp"))));
			m_intervalGroupBox.TabStop = false;
			// 
			// m_generateTypeLabel
			// 
			resources.ApplyResources(m_generateTypeLabel, "m_generateTypeLabel");
			m_errorProvider.SetError(m_generateTypeLabel, resources.GetString("m_generateTypeLabel.Error"));
			helpProvider1.SetHelpKeyword(m_generateTypeLabel, resources.GetString("m_generateTypeLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_generateTypeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_generateTypeLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_generateTypeLabel, resources.GetString("m_generateTypeLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_generateTypeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_generateTypeLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_generateTypeLabel, ((int)(resources.GetObject("m_generateTypeLabel.IconPadding"))));
			m_generateTypeLabel.Name = "m_generateTypeLabel";
			helpProvider1.SetShowHelp(m_generateTypeLabel, ((bool)(resources.GetObject("m_generateTypeLabel.ShowHelp"))));
			// 
			// m_intervalValueLabel
			// 
			resources.ApplyResources(m_intervalValueLabel, "m_intervalValueLabel");
			m_errorProvider.SetError(m_intervalValueLabel, resources.GetString("m_intervalValueLabel.Error"));
			helpProvider1.SetHelpKeyword(m_intervalValueLabel, resources.GetString("m_intervalValueLabel.HelpKeyword"));
			helpProvider1.SetHelpNavigator(m_intervalValueLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_intervalValueLabel.HelpNavigator"))));
			helpProvider1.SetHelpString(m_intervalValueLabel, resources.GetString("m_intervalValueLabel.HelpString"));
			m_errorProvider.SetIconAlignment(m_intervalValueLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_intervalValueLabel.IconAlignment"))));
			m_errorProvider.SetIconPadding(m_intervalValueLabel, ((int)(resources.GetObject("m_intervalValueLabel.IconPadding"))));
			m_intervalValueLabel.Name = "m_intervalValueLabel";
			helpProvider1.SetShowHelp(m_intervalValueLabel, ((bool)(resources.GetObject("m_intervalValueLabel.ShowHelp"))));
			// 
			// helpProvider1
			// 
			resources.ApplyResources(this.helpProvider1, "helpProvider1");
			// 
			// HistorySettingsGroupDialog
			// 
			this.AcceptButton = m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = m_cancelButton;
			this.Controls.Add(m_intervalGroupBox);
			this.Controls.Add(m_constraintsGroupBox);
			this.Controls.Add(m_downloadGroupBox);
			this.Controls.Add(m_operativeBufferGroupBox);
			this.Controls.Add(m_mainSettingsGroupBox);
			this.Controls.Add(m_bottomLabel);
			this.Controls.Add(m_helpButton);
			this.Controls.Add(m_OKButton);
			this.Controls.Add(m_cancelButton);
			helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			helpProvider1.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.MinimizeBox = false;
			this.Name = "HistorySettingsGroupDialog";
			helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			m_mainSettingsGroupBox.ResumeLayout(false);
			m_mainSettingsGroupBox.PerformLayout();
			m_operativeBufferGroupBox.ResumeLayout(false);
			m_operativeBufferGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_operativeBufferSavingPeriodNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_operativeBufferSizeNumericUpDown)).EndInit();
			m_constraintsGroupBox.ResumeLayout(false);
			m_constraintsGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_historyDaysNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_frequencyNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyFileSizeNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyPointsNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			m_downloadGroupBox.ResumeLayout(false);
			m_downloadGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_reserveLoadingTimerPeriodEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingTimerPeriodIfFailedEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingTimerPeriodEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_loadingPackageSizeNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_startLoadingDaysEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_intervalValueNumericUpDown)).EndInit();
			m_intervalGroupBox.ResumeLayout(false);
			m_intervalGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Owns the error provider. The help provider is not added to it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.CheckBox m_doTrendCheckBox;
		private System.Windows.Forms.GroupBox m_mainSettingsGroupBox;
		private System.Windows.Forms.GroupBox m_operativeBufferGroupBox;
		private System.Windows.Forms.Label m_operativeBufferSavingPeriodLabel;
		private System.Windows.Forms.NumericUpDown m_operativeBufferSizeNumericUpDown;
		private System.Windows.Forms.Label m_operativeBufferSizeLabel;
		private System.Windows.Forms.GroupBox m_constraintsGroupBox;
		private System.Windows.Forms.Label m_frequencyLabel;
		private System.Windows.Forms.Label m_historyDaysLabel;
		private System.Windows.Forms.Label m_historyPointsLabel;
		private System.Windows.Forms.NumericUpDown m_frequencyNumericUpDown;
		private System.Windows.Forms.CheckBox m_frequencyCheckBox;
		private System.Windows.Forms.NumericUpDown m_historyDaysNumericUpDown;
		private System.Windows.Forms.CheckBox m_historyDaysCheckBox;
		private System.Windows.Forms.NumericUpDown m_historyPointsNumericUpDown;
		private System.Windows.Forms.CheckBox m_historyPointsCheckBox;
		private System.Windows.Forms.Label m_nameLabel;
		private System.Windows.Forms.TextBox m_nameTextBox;
		/// <summary>
		/// Attached to the form as its container. CheckErrors clears it and repopulates it on each
		/// run.
		/// </summary>
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.NumericUpDown m_operativeBufferSavingPeriodNumericUpDown;
		private System.Windows.Forms.Label m_historyFileSizeLabel;
		private System.Windows.Forms.NumericUpDown m_historyFileSizeNumericUpDown;
		private System.Windows.Forms.CheckBox m_historyFileSizeCheckBox;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.GroupBox m_downloadGroupBox;
		private System.Windows.Forms.NumericUpDown m_loadingTimerPeriodEdit;
		private System.Windows.Forms.Label m_loadingTimerPeriodLabel;
		private System.Windows.Forms.NumericUpDown m_startLoadingDaysEdit;
		private System.Windows.Forms.Label m_startLoadingDaysLabel;
		private System.Windows.Forms.CheckBox m_useAsyncWhenLoadingCheck;
		private System.Windows.Forms.NumericUpDown m_loadingTimerPeriodIfFailedEdit;
		private System.Windows.Forms.Label m_loadingPeriodIfFailed;
		/// <summary>
		/// Its items are factory objects, and OnStorageTypeComboBoxSelectedIndexChanged casts
		/// SelectedItem back to the factory interface.
		/// </summary>
		private System.Windows.Forms.ComboBox m_storageTypeComboBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel m_storageControlPanel;
		private System.Windows.Forms.NumericUpDown m_loadingPackageSizeNumericUpDown;
		private System.Windows.Forms.RadioButton m_startLoadingByPointsRadioButton;
		private System.Windows.Forms.RadioButton m_startLoadingByOneDayRadioButton;
		private System.Windows.Forms.RadioButton m_startLoadingByAllDaysRadioButton;
		private System.Windows.Forms.CheckBox m_pointTimeStampAndQualityDeleteCheckBox;
		/// <summary>
		/// Visible and enabled only for factories that use reserve storage, but it still keeps the
		/// value loaded from the builder.
		/// </summary>
		private System.Windows.Forms.CheckBox m_useReserveStorageCheckBox;
		private System.Windows.Forms.Panel m_reserveStorageControlPanel;
		private System.Windows.Forms.Label m_reserveLoadingTimerPeriodLabel;
		private System.Windows.Forms.NumericUpDown m_reserveLoadingTimerPeriodEdit;
		private System.Windows.Forms.GroupBox m_intervalGroupBox;
		private System.Windows.Forms.Label m_generateTypeLabel;
		private System.Windows.Forms.Label m_intervalValueLabel;
		private System.Windows.Forms.RadioButton m_generageByLastPointTimeRadioBtn;
		private System.Windows.Forms.RadioButton m_generateByStartInterval;
		private System.Windows.Forms.NumericUpDown m_intervalValueNumericUpDown;
		private System.Windows.Forms.CheckBox m_useIntervalGenerateCheckBox;
		/// <summary>
		/// Its four items come from resources in a fixed order that the constructor, the range
		/// handler and OnOKButton all rely on as indexes.
		/// </summary>
		private System.Windows.Forms.ComboBox m_intervalUnitComboBox;

		#endregion
	}
}
