/*
 * Edits the settings of a storage identified as "MSSQLWT11": the user picks one-database or
 * two-database mode and a keeping depth in days, and the control converts these to and from a
 * settings string through SettingsHelper. Two lookup tables link the parts. The display text maps
 * to a day count for saving, and the day count maps to a combo index for loading. Radio-button and
 * combo changes all go through one handler, which raises OnDataChanged for subscribers.
 * LoadSettings returns without changes for any other storage version.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;


namespace DataBase.Tools.WT.MSSQL.Design
{
    public partial class WTStorage11SettingsControl : UserControl, IWTStorageSettingsEditor
    {
        /// <summary>
        /// These names are the option keys in the settings string, and LoadSettings and
        /// SaveSettings both go through them, so reading and writing stay in step only while they
        /// are used as they stand.
        /// </summary>
        internal const string KeepingDepthNodeName = "KeeperngDepth";
        internal const string KeepingDepthODBNodeName = "KeepingDepthODB";
        internal const string StorageWorkModeNodeName = "StorageWorkMode";

        #region Список глубин хранения в днях с ключем

        /// <summary>
        /// The first table maps combo text to days and the second maps days to a combo index. The
        /// index table assumes the items appear in the order they were added, so 31 days gives
        /// index 5, the sixth item.
        /// </summary>
        private readonly Dictionary<string, int> keepingDepthDic = new Dictionary<string, int>();
        private readonly Dictionary<int, int> keepingDepthIndexDic = new Dictionary<int, int>();

        #endregion

        public WTStorage11SettingsControl()
        {
            InitializeComponent();
            // Dictionary.Add throws ArgumentException if two of these resource strings have the
            // same text.
            this.keepingDepthDic.Add(Strings.keepingDepthNoLimited, 0);
            this.keepingDepthDic.Add(Strings.keepingDepthOneDay, 1);
            this.keepingDepthDic.Add(Strings.keepingDepthTwoDay, 2);
            this.keepingDepthDic.Add(Strings.keepingDepthOneWeek, 7);
            this.keepingDepthDic.Add(Strings.keepingDepthTwoWeek, 14);
            this.keepingDepthDic.Add(Strings.keepingDepthOneMonth, 31);
            this.keepingDepthDic.Add(Strings.keepingDepthTwoMonth, 62);
            this.keepingDepthDic.Add(Strings.keepingDepthOneQuarter, 93);
            this.keepingDepthDic.Add(Strings.keepingDepthOneHalfYear, 186);
            this.keepingDepthDic.Add(Strings.keepingDepthThreeQuartes, 279);
            this.keepingDepthDic.Add(Strings.keepingDepthOneYear, 372);
            this.keepingDepthDic.Add(Strings.keepingDepthTwoYear, 744);
            this.keepingDepthDic.Add(Strings.keepingDepthThreeYear, 1116);
            this.keepingDepthDic.Add(Strings.keepingDepthFourYear, 1488);

            // The keys must match the day values above exactly. A loaded day value that is not
            // here makes the lookup in LoadSettings throw KeyNotFoundException.
            this.keepingDepthIndexDic.Add(0, 0);
            this.keepingDepthIndexDic.Add(1, 1);
            this.keepingDepthIndexDic.Add(2, 2);
            this.keepingDepthIndexDic.Add(7, 3);
            this.keepingDepthIndexDic.Add(14, 4);
            this.keepingDepthIndexDic.Add(31, 5);
            this.keepingDepthIndexDic.Add(62, 6);
            this.keepingDepthIndexDic.Add(93, 7);
            this.keepingDepthIndexDic.Add(186, 8);
            this.keepingDepthIndexDic.Add(279, 9);
            this.keepingDepthIndexDic.Add(372, 10);
            this.keepingDepthIndexDic.Add(744, 11);
            this.keepingDepthIndexDic.Add(1116, 12);
            this.keepingDepthIndexDic.Add(1488, 13);
            
            foreach (var kvp in this.keepingDepthDic)
            {
                this.keepingDepthComboBox.Items.Add(kvp.Key);
                this.keepingDepthODBComboBox.Items.Add(kvp.Key);
                this.keepingDepthADBComboBox.Items.Add(kvp.Key);
            }

            // Setting index 0 selects the first item (0 days) in every combo. The change event
            // fires here, but nothing is subscribed yet, so no notification goes out.
            this.keepingDepthComboBox.SelectedIndex = 0;
            this.keepingDepthODBComboBox.SelectedIndex = 0;
            this.keepingDepthADBComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// This is the backing delegate for OnDataChanged. It stays null until a subscriber is
        /// added.
        /// </summary>
        private DataChange OnDataChangedEvent;

        /// <summary>
        /// Checking one radio button unchecks the other and both handlers run, so a mode switch
        /// raises the change notification twice. Each handler enables only its own group box.
        /// </summary>
        private void oneDataBaseRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.oneDataBaseGroupBox.Enabled = this.oneDataBaseRadioButton.Checked;
            this.keepingDepthComboBox_SelectedIndexChanged(null, null);
        }
        
        private void twoDataBaseRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.twoDataBaseGroupBox.Enabled = this.twoDataBaseRadioButton.Checked;
            this.keepingDepthComboBox_SelectedIndexChanged(null, null);
        }
        
        private void keepingDepthComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnDataChangedEvent != null)
            {
                OnDataChangedEvent();
            }
        }

        #region IWTStorageSettingsEditor Members

        /// <summary>
        /// This always accepts, with no validation.
        /// </summary>
        public bool OnOk()
        {
            return true;
        }
        
        public void LoadSettings(string settings)
        {
            Constraints.CheckNotNullOrEmpty(settings, "settings");
            
            SettingsHelper h = new SettingsHelper(settings);
            if (!h.StorageVersion.Equals("MSSQLWT11"))
            {
                return;
            }
            
            // Only 1 selects single-database mode, and every other value is treated as
            // two-database mode. For example, a stored "93" selects index 7.
            int intWorkMode = Convert.ToInt32(h.GetOptionsValue(StorageWorkModeNodeName));
            if (intWorkMode == 1)
            {
                this.oneDataBaseRadioButton.Checked = true;
                this.keepingDepthComboBox.SelectedIndex = this.keepingDepthIndexDic[Convert.ToInt32(h.GetOptionsValue(KeepingDepthNodeName))];
            }
            else
            {
                // In this mode the KeepingDepth value fills the ODB combo and the KeepingDepthODB
                // value fills the ADB combo.
                this.twoDataBaseRadioButton.Checked = true;
                this.keepingDepthODBComboBox.SelectedIndex = this.keepingDepthIndexDic[Convert.ToInt32(h.GetOptionsValue(KeepingDepthNodeName))];
                this.keepingDepthADBComboBox.SelectedIndex = this.keepingDepthIndexDic[Convert.ToInt32(h.GetOptionsValue(KeepingDepthODBNodeName))];
            }
        }

        /// <summary>
        /// A fresh settings string is built from the current UI state. In single-database mode the
        /// second depth is written as 0.
        /// </summary>
        public string SaveSettings()
        {
            SettingsHelper h = new SettingsHelper();
            h.CreateSettings("MSSQLWT11");
            
            if (this.oneDataBaseRadioButton.Checked)
            {
                h.SetOptionValue(StorageWorkModeNodeName, 1.ToString());
                // With DropDownList style, Text is always one of the added items, so the lookup
                // finds it. The entry for 93 days is written as "93".
                h.SetOptionValue(KeepingDepthNodeName, this.keepingDepthDic[this.keepingDepthComboBox.Text].ToString());
                h.SetOptionValue(KeepingDepthODBNodeName, 0.ToString());
            }
            else
            {
                h.SetOptionValue(StorageWorkModeNodeName, 2.ToString());
                h.SetOptionValue(KeepingDepthNodeName, this.keepingDepthDic[this.keepingDepthODBComboBox.Text].ToString());
                h.SetOptionValue(KeepingDepthODBNodeName, this.keepingDepthDic[this.keepingDepthADBComboBox.Text].ToString());
            }
            
            return h.GetSettingsString();
        }

        /// <summary>
        /// The Synchronized accessors lock on this instance, so concurrent subscribe and
        /// unsubscribe calls do not lose each other's changes to the delegate.
        /// </summary>
        public event DataChange OnDataChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.OnDataChangedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.OnDataChangedEvent -= value;
            }
        }

        #endregion
    }
}
