/*
 * An editor panel for three storage settings: a record count and two wait intervals held as times
 * of day. Settings round-trip as a string through SettingsHelper tagged "StorageEnergyCity", and
 * LoadSettings reads the same option names SaveSettings writes. Every control change goes through
 * DataChanged, which raises OnDataChanged only while _isLoad is true, so values filled in by code
 * are not reported as user edits.
 */
namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    using System;
    using System.Windows.Forms;
    using Ralvatix.Tools.Utilities;


    public partial class EnergyCitySettingControl : UserControl, IWTStorageSettingsEditor
    {
        /// <summary>
        /// False while the control fills itself, which keeps ValueChanged handlers from raising
        /// OnDataChanged.
        /// </summary>
        private bool _isLoad;

        public EnergyCitySettingControl()
        {
            InitializeComponent();
            // Runs before _isLoad is set, so the default values raise no change event.
            SetDefaultSettings();
            _isLoad = true;
        }

        /// <summary>
        /// Intervals are stored as today's date plus an offset; for example, the trend wait becomes
        /// today at 00:01:00.
        /// </summary>
        private void SetDefaultSettings()
        {
            _numCountRecords.Value = 100;
            _dtpickerTimeWaitTrendData.Value = DateTime.Today.Add(new TimeSpan(0, 0, 1, 0));
            _dtPickerWaitCurrentData.Value = DateTime.Today.Add(new TimeSpan(0, 0, 0, 15));
        }

        private void DataChanged()
        {
            if (_isLoad && OnDataChanged != null)
            {
                OnDataChanged();
            }
        }

        #region IWTStorageSettingsEditor Members

        public event DataChange OnDataChanged;

        public bool OnOk()
        {
            return true;
        }

        public void LoadSettings(string settings)
        {
            try
            {
                Constraints.CheckNotNullOrEmpty(settings, "settings");
                SettingsHelper sh = new SettingsHelper(settings);
                // Any other storage tag leaves the controls unchanged.
                if (!sh.StorageVersion.Equals("StorageEnergyCity"))
                {
                    return;
                }
                _isLoad = false;
                if (sh.IsOptionExists("RecordsCount"))
                {
                    _numCountRecords.Value = Int32.Parse(sh.GetOptionsValue("RecordsCount"));
                }
                if (sh.IsOptionExists("TimeWaitTrend"))
                {
                    _dtpickerTimeWaitTrendData.Value = DateTime.Parse(sh.GetOptionsValue("TimeWaitTrend"));
                }
                if (sh.IsOptionExists("TimeWaitCurrent"))
                {
                    _dtPickerWaitCurrentData.Value = DateTime.Parse(sh.GetOptionsValue("TimeWaitCurrent"));
                }
                _isLoad = true;
            }
            catch (ArgumentException)
            {
                // A count outside 1..1000 makes NumericUpDown throw ArgumentOutOfRangeException,
                // landing here and restoring all defaults.
                SetDefaultSettings();
                _isLoad = true;
            }
            finally
            {
                // Restores event reporting even when an exception other than ArgumentException
                // escapes.
                _isLoad = true;
            }
        }

        public string SaveSettings()
        {
            SettingsHelper sh = new SettingsHelper();
            sh.CreateSettings("StorageEnergyCity");
            sh.SetOptionValue("RecordsCount", _numCountRecords.Value);
            // The full DateTime is written, date part included.
            sh.SetOptionValue("TimeWaitTrend", _dtpickerTimeWaitTrendData.Value);
            sh.SetOptionValue("TimeWaitCurrent", _dtPickerWaitCurrentData.Value);
            return sh.GetSettingsString();
        }

        #endregion

        private void _numCountRecords_ValueChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        private void dtPickerTimeWaitTrendData_ValueChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        private void dtPickerWaitCurrentData_ValueChanged(object sender, EventArgs e)
        {
            DataChanged();
        }
    }
}
