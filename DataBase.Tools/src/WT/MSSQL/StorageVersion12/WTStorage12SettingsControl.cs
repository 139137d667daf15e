/*
 * Edits the settings string of storage version "MSSQLWT12" in a user control. LoadSettings copies
 * stored options into the controls, and SaveSettings writes the controls back out as a new string.
 * Every edit of a control raises OnDataChanged through DataChanged. The _isLoad flag turns those
 * events off while LoadSettings fills the controls. The keeping-depth and cleanup-schedule
 * controls sit in pKeepengDepth, which is enabled only while monthsRadioButton is checked.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.WT.MSSQL.StorageVersion12
{
	public partial class WTStorage12SettingsControl : UserControl, IWTStorageSettingsEditor
	{
		public WTStorage12SettingsControl()
		{
			this.InitializeComponent();
			this._cmbUnitDepth.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmdUnitRepeat.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmdUnitRepeat.DataSource = UnitTimeTools.UnitsTime;
			// The depth combo gets a Clone of the unit list, so the two combos don't bind to the
			// same list object and move each other's selection.
			this._cmbUnitDepth.DataSource = UnitTimeTools.UnitsTime.Clone();
			this._dtpickNextStartDate.Format = DateTimePickerFormat.Custom;
			this._dtpickNextStartDate.CustomFormat = "dd.MM.yyyy - HH:mm:ss";
			// Notifications are enabled only once setup has finished.
			this._isLoad = true;
		}

		private void DataChanged()
		{
			if (this._isLoad && this._dataChanged != null)
			{
				this._dataChanged();
			}
		}

		public void UpdateDTPickerData(DateTime dateTime)
		{
			this._dtpickNextStartDate.Value = dateTime;
		}

		private void monthsRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			this.pKeepengDepth.Enabled = this.monthsRadioButton.Checked;
			this.DataChanged();
		}

		/// <summary>
		/// Both radio buttons share a parent, so one toggle fires both handlers and raises
		/// DataChanged twice. The panel state is always recomputed from monthsRadioButton.
		/// </summary>
		private void noLimitRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			this.monthsRadioButton_CheckedChanged(null, null);
		}

		private void nud_ValueChanged(object sender, EventArgs e)
		{
			this.DataChanged();
		}

		private void nudTimeout_ValueChanged(object sender, EventArgs e)
		{
			this.DataChanged();
		}

		/// <summary>
		/// Any key press counts as a change, even one that leaves the value the same.
		/// </summary>
		private void nudTimeout_KeyDown(object sender, KeyEventArgs e)
		{
			this.DataChanged();
		}

		private void _cmbUnitDepth_SelectedValueChanged(object sender, EventArgs e)
		{
			this.DataChanged();
		}

		private void _dtpickNextStartDate_ValueChanged(object sender, EventArgs e)
		{
			this.DataChanged();
		}

		private void _cmdUnitRepeat_SelectedValueChanged(object sender, EventArgs e)
		{
			this.DataChanged();
		}

		/// <summary>
		/// Accepts without any validation.
		/// </summary>
		public bool OnOk()
		{
			return true;
		}

		/// <summary>
		/// A string for another storage version is ignored and the controls keep their values. A
		/// "Type" of "0" checks no-limit, and "1" also loads five depth and schedule values. Any
		/// other or missing Type leaves the radio buttons unchanged. For example, a
		/// KeepingDepthUnit of "2" selects the third unit.
		/// </summary>
		public void LoadSettings(string settings)
		{
			Constraints.CheckNotNullOrEmpty(settings, "settings");
			SettingsHelper settingsHelper = new SettingsHelper(settings);
			if (!settingsHelper.StorageVersion.Equals("MSSQLWT12"))
			{
				return;
			}
			this._isLoad = false;
			// A missing or malformed value makes Parse throw. The finally block still turns
			// notifications back on.
			try
			{
			string optionsValue;
			if ((optionsValue = settingsHelper.GetOptionsValue("Type")) != null)
			{
				if (!(optionsValue == "0"))
				{
					if (optionsValue == "1")
					{
						this.monthsRadioButton.Checked = true;
						this._numtbValueDepth.Value = int.Parse(settingsHelper.GetOptionsValue("KeepingDepthValue"));
						this._cmbUnitDepth.SelectedIndex = int.Parse(settingsHelper.GetOptionsValue("KeepingDepthUnit"));
						this._numtbValueRepeatClean.Value = int.Parse(settingsHelper.GetOptionsValue("RepeatCleanDBValue"));
						this._cmdUnitRepeat.SelectedIndex = int.Parse(settingsHelper.GetOptionsValue("RepeatCleanDBUnit"));
						// DateTime.Parse reads the ToString() text that SaveSettings wrote, using
						// the current culture.
						this._dtpickNextStartDate.Value = DateTime.Parse(settingsHelper.GetOptionsValue("DateTimeStartCleanDB"));
					}
				}
				else
				{
					this.noLimitRadioButton.Checked = true;
				}
			}
			if (settingsHelper.IsOptionExists("ConnectionTimeout"))
			{
				this.nudTimeout.Value = int.Parse(settingsHelper.GetOptionsValue("ConnectionTimeout"));
			}
			}
			finally
			{
			this._isLoad = true;
			}
		}

		/// <summary>
		/// The depth and schedule options are written only for Type "1". ConnectionTimeout is
		/// written every time.
		/// </summary>
		public string SaveSettings()
		{
			SettingsHelper settingsHelper = new SettingsHelper();
			settingsHelper.CreateSettings("MSSQLWT12");
			if (this.noLimitRadioButton.Checked)
			{
				settingsHelper.SetOptionValue("Type", "0");
			}
			else if (this.monthsRadioButton.Checked)
			{
				settingsHelper.SetOptionValue("Type", "1");
				settingsHelper.SetOptionValue("KeepingDepthValue", this._numtbValueDepth.Value);
				settingsHelper.SetOptionValue("KeepingDepthUnit", this._cmbUnitDepth.SelectedIndex);
				settingsHelper.SetOptionValue("RepeatCleanDBValue", this._numtbValueRepeatClean.Value.ToString());
				settingsHelper.SetOptionValue("RepeatCleanDBUnit", this._cmdUnitRepeat.SelectedIndex);
				settingsHelper.SetOptionValue("DateTimeStartCleanDB", this._dtpickNextStartDate.Value.ToString());
			}
			settingsHelper.SetOptionValue("ConnectionTimeout", this.nudTimeout.Value);
			return settingsHelper.GetSettingsString();
		}

		public event DataChange OnDataChanged
		{
			add
			{
				this._dataChanged = (DataChange)Delegate.Combine(this._dataChanged, value);
			}
			remove
			{
				this._dataChanged = (DataChange)Delegate.Remove(this._dataChanged, value);
			}
		}

		/// <summary>
		/// False only while LoadSettings runs.
		/// </summary>
		private bool _isLoad;

		private MSSQLWTStorage12 _mssqlwtStorage12;

		private DataChange _dataChanged;
	}

}
