/*
 * Edits and serializes the keep-time and deletion settings of storage version MSSQLWT12. The
 * constructor fills the period combo and _monthsToIndex. LoadSettings parses a settings string
 * through SettingsHelper into radio, combo, spinner and checkbox states, and SaveSettings turns
 * those states back into a string with the same type codes and option names. Each input's change
 * handler ends in monthsComboBox_SelectedIndexChanged, which raises OnDataChange so the host
 * learns the settings were edited.
 */
namespace DataBase.Tools.WT.MSSQL.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Editor for the storage version "MSSQLWT12": keep time as type 0 (no limit), 1 (fixed period)
    /// or 2 (days), plus how many records to delete per pass, where 0 means delete all.
    /// </summary>
    public class WTStorage12SettingsControl : UserControl, IWTStorageSettingsEditor
    {
        /// <summary>
        /// Option names shared by LoadSettings and SaveSettings; renaming one makes previously
        /// saved strings read as missing values.
        /// </summary>
        internal const string ValueAttributeName = "Value";
        internal const string TypeAttributeName = "Type";
        internal const string DeletePointNumber = "DeleteNumber";
        /// <summary>
        /// Maps a stored day count to its combo item. A month counts as 31 days, so one year is 12
        /// * 31 = 372 and four years is 1488.
        /// </summary>
        private readonly Dictionary<int, int> _monthsToIndex = new Dictionary<int, int>();
        private Label saveDepthLabel;
        private RadioButton monthsRadioButton;
        private RadioButton dayRadioButton;
        private NumericUpDown daysNumericUpDown;
        private ComboBox monthsComboBox;
        private IContainer components;
        private RadioButton noLimitRadioButton;
        private Label deletePointLabel;
        private NumericUpDown deletePointNumericUpDown;
        private Panel deletePanel;
        private Panel depthPanel;
        private CheckBox deleteAllCheckBox;

        public WTStorage12SettingsControl()
        {
            // Must run first: it creates monthsComboBox and wires the handlers. The SelectedIndex
            // = 0 below raises OnDataChange only if it has a subscriber, which cannot exist yet
            // during construction.
            InitializeComponent();
            monthsComboBox.Items.Add(Strings.KeepingDepth1Month);
            // The key uses Count - 1, so each Add must directly follow the item it belongs to.
            _monthsToIndex.Add(31, monthsComboBox.Items.Count - 1);
            monthsComboBox.Items.Add(Strings.KeepingDepth2Month);
            _monthsToIndex.Add(62, monthsComboBox.Items.Count - 1);
            monthsComboBox.Items.Add(Strings.KeepingDepth3Month);
            _monthsToIndex.Add(93, monthsComboBox.Items.Count - 1);
            monthsComboBox.Items.Add(Strings.KeepingDepth6Month);
            _monthsToIndex.Add(186, monthsComboBox.Items.Count - 1);
            monthsComboBox.Items.Add(Strings.KeepingDepth1Year);
            _monthsToIndex.Add(372, monthsComboBox.Items.Count - 1);
            monthsComboBox.Items.Add(Strings.KeepingDepth2Year);
            _monthsToIndex.Add(744, monthsComboBox.Items.Count - 1);
            monthsComboBox.Items.Add(Strings.KeepingDepth3Year);
            _monthsToIndex.Add(1116, monthsComboBox.Items.Count - 1);
            monthsComboBox.Items.Add(Strings.KeepingDepth4Year);
            _monthsToIndex.Add(1488, monthsComboBox.Items.Count - 1);
            // Selects one month so that a period is always set, even before any settings are
            // loaded.
            monthsComboBox.SelectedIndex = 0;
        }

        private void dayRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The day spinner is editable only while its radio button is chosen; its value is kept
            // while it is disabled.
            daysNumericUpDown.Enabled = dayRadioButton.Checked;
            // A radio switch raises CheckedChanged on both buttons, so OnDataChange can fire twice
            // per click.
            monthsComboBox_SelectedIndexChanged(null, null);
        }

        private void monthsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The same rule applies to the period combo.
            monthsComboBox.Enabled = monthsRadioButton.Checked;
            monthsComboBox_SelectedIndexChanged(null, null);
        }

        private void monthsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Central change notifier for every input. The null check lets the control work with
            // no subscriber, and callers pass null sender and args because neither is read.
            if (OnDataChange != null)
                OnDataChange();
        }

        private void daysNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            monthsComboBox_SelectedIndexChanged(null, null);
        }

        private void noLimitRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            monthsComboBox_SelectedIndexChanged(null, null);
        }

        private void deleteAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Disabled while delete all is checked, because SaveSettings then writes 0 and ignores
            // this count.
            deletePointNumericUpDown.Enabled = !deleteAllCheckBox.Checked;
            monthsComboBox_SelectedIndexChanged(null, null);
        }

        public bool OnOk()
        {
            // Accepts every state, since the spinner ranges and the fixed combo items already
            // limit what can be saved.
            return true;
        }

        public void LoadSettings(string settings)
        {
            // Requires a non-empty settings string before SettingsHelper parses it.
            Constraints.CheckNotNullOrEmpty(settings, "settings");
            SettingsHelper helper = new SettingsHelper(settings);
            // Settings for another storage version are ignored and the current choices stay.
            if (!helper.StorageVersion.Equals("MSSQLWT12"))
                return;
            // A missing or unknown type code leaves the keep-time choice as it was, but the delete
            // count below is still read.
            string type = helper.GetOptionsValue(TypeAttributeName);
            if (type != null)
            {
                switch (type)
                {
                    case "0":
                        noLimitRadioButton.Checked = true;
                        break;
                    case "1":
                        monthsRadioButton.Checked = true;
                        // Convert.ToInt32 gives 0 for a missing value. A day count not in the map
                        // keeps the current selection.
                        int months = Convert.ToInt32(helper.GetOptionsValue(ValueAttributeName));
                        if (_monthsToIndex.ContainsKey(months))
                            monthsComboBox.SelectedIndex = _monthsToIndex[months];
                        break;
                    case "2":
                        dayRadioButton.Checked = true;
                        // Must be 31..10000, or NumericUpDown throws ArgumentOutOfRangeException.
                        daysNumericUpDown.Value = Convert.ToInt32(helper.GetOptionsValue(ValueAttributeName));
                        break;
                }
            }
            // A missing value also reads as 0 and so selects delete all.
            int deletePoints = Convert.ToInt32(helper.GetOptionsValue(DeletePointNumber));
            if (deletePoints == 0)
                deleteAllCheckBox.Checked = true;
            else
            {
                deleteAllCheckBox.Checked = false;
                // Must be 10..1000000, or the assignment throws.
                deletePointNumericUpDown.Value = deletePoints;
            }

        }

        public string SaveSettings()
        {
            // Builds a fresh string on each call. For example, months with the second combo item
            // gives Type 1, Value 62; days at 45 gives Type 2, Value 45; no limit gives Type 0,
            // Value 0.
            SettingsHelper helper = new SettingsHelper();
            helper.CreateSettings("MSSQLWT12");
            // Type codes and day counts must match what LoadSettings reads.
            if (noLimitRadioButton.Checked)
            {
                helper.SetOptionValue(TypeAttributeName, "0");
                helper.SetOptionValue(ValueAttributeName, "0");
            }
            else
            {
                if (monthsRadioButton.Checked)
                {
                    helper.SetOptionValue(TypeAttributeName, "1");
                    // Written first so that "0" remains when no map entry matches the selected
                    // index.
                    helper.SetOptionValue(ValueAttributeName, "0");
                    // The map goes from day count to index, so finding the count for an index
                    // needs this scan; the indices are distinct, so at most one key matches.
                    foreach (int mounth in _monthsToIndex.Keys)
                    {
                        if (_monthsToIndex[mounth] == monthsComboBox.SelectedIndex)
                            helper.SetOptionValue(ValueAttributeName, mounth.ToString());
                    }
                }
                else
                {
                    helper.SetOptionValue(TypeAttributeName, "2");
                    helper.SetOptionValue(ValueAttributeName, daysNumericUpDown.Value.ToString());
                }
            }
            // 0 here is the value that LoadSettings turns back into a checked delete-all box.
            if (deleteAllCheckBox.Checked)
                helper.SetOptionValue(DeletePointNumber, "0");
            else
                helper.SetOptionValue(DeletePointNumber, deletePointNumericUpDown.Value.ToString());
            return helper.GetSettingsString();
        }

        /// <summary>
        /// Raised after each edit of any input, including the edits LoadSettings makes when it sets
        /// the controls.
        /// </summary>
        public event DataChange OnDataChange;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only on an explicit Dispose, not on the finalizer
            // path.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Sets the defaults a fresh control shows: no limit checked, days 31 within 31..10000,
        /// delete count 1000 within 10..1000000, and delete all unchecked; texts and layout come
        /// from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (WTStorage12SettingsControl));
            saveDepthLabel = new Label();
            monthsRadioButton = new RadioButton();
            dayRadioButton = new RadioButton();
            daysNumericUpDown = new NumericUpDown();
            monthsComboBox = new ComboBox();
            noLimitRadioButton = new RadioButton();
            deletePointLabel = new Label();
            deletePointNumericUpDown = new NumericUpDown();
            deletePanel = new Panel();
            deleteAllCheckBox = new CheckBox();
            depthPanel = new Panel();
            daysNumericUpDown.BeginInit();
            deletePointNumericUpDown.BeginInit();
            deletePanel.SuspendLayout();
            depthPanel.SuspendLayout();
            SuspendLayout();
            // 
            // saveDepthLabel
            // 
            saveDepthLabel.AccessibleDescription = null;
            saveDepthLabel.AccessibleName = null;
            resources.ApplyResources(saveDepthLabel, "saveDepthLabel");
            saveDepthLabel.Font = null;
            saveDepthLabel.Name = "saveDepthLabel";
            // 
            // monthsRadioButton
            // 
            monthsRadioButton.AccessibleDescription = null;
            monthsRadioButton.AccessibleName = null;
            resources.ApplyResources(monthsRadioButton, "monthsRadioButton");
            monthsRadioButton.BackgroundImage = null;
            monthsRadioButton.Font = null;
            monthsRadioButton.Name = "monthsRadioButton";
            monthsRadioButton.UseVisualStyleBackColor = true;
            monthsRadioButton.CheckedChanged += monthsRadioButton_CheckedChanged;
            // 
            // dayRadioButton
            // 
            dayRadioButton.AccessibleDescription = null;
            dayRadioButton.AccessibleName = null;
            resources.ApplyResources(dayRadioButton, "dayRadioButton");
            dayRadioButton.BackgroundImage = null;
            dayRadioButton.Font = null;
            dayRadioButton.Name = "dayRadioButton";
            dayRadioButton.UseVisualStyleBackColor = true;
            dayRadioButton.CheckedChanged += dayRadioButton_CheckedChanged;
            // 
            // daysNumericUpDown
            // 
            daysNumericUpDown.AccessibleDescription = null;
            daysNumericUpDown.AccessibleName = null;
            resources.ApplyResources(daysNumericUpDown, "daysNumericUpDown");
            daysNumericUpDown.Font = null;
            daysNumericUpDown.Maximum = new decimal(new int[]
                                                        {
                                                            10000,
                                                            0,
                                                            0,
                                                            0
                                                        });
            daysNumericUpDown.Minimum = new decimal(new int[]
                                                        {
                                                            31,
                                                            0,
                                                            0,
                                                            0
                                                        });
            daysNumericUpDown.Name = "daysNumericUpDown";
            daysNumericUpDown.Value = new decimal(new int[]
                                                      {
                                                          31,
                                                          0,
                                                          0,
                                                          0
                                                      });
            daysNumericUpDown.ValueChanged += daysNumericUpDown_ValueChanged;
            // 
            // monthsComboBox
            // 
            monthsComboBox.AccessibleDescription = null;
            monthsComboBox.AccessibleName = null;
            resources.ApplyResources(monthsComboBox, "monthsComboBox");
            monthsComboBox.BackgroundImage = null;
            monthsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            monthsComboBox.Font = null;
            monthsComboBox.FormattingEnabled = true;
            monthsComboBox.Name = "monthsComboBox";
            monthsComboBox.SelectedIndexChanged += monthsComboBox_SelectedIndexChanged;
            // 
            // noLimitRadioButton
            // 
            noLimitRadioButton.AccessibleDescription = null;
            noLimitRadioButton.AccessibleName = null;
            resources.ApplyResources(noLimitRadioButton, "noLimitRadioButton");
            noLimitRadioButton.BackgroundImage = null;
            noLimitRadioButton.Checked = true;
            noLimitRadioButton.Font = null;
            noLimitRadioButton.Name = "noLimitRadioButton";
            noLimitRadioButton.TabStop = true;
            noLimitRadioButton.UseVisualStyleBackColor = true;
            noLimitRadioButton.CheckedChanged += noLimitRadioButton_CheckedChanged;
            // 
            // deletePointLabel
            // 
            deletePointLabel.AccessibleDescription = null;
            deletePointLabel.AccessibleName = null;
            resources.ApplyResources(deletePointLabel, "deletePointLabel");
            deletePointLabel.Font = null;
            deletePointLabel.Name = "deletePointLabel";
            // 
            // deletePointNumericUpDown
            // 
            deletePointNumericUpDown.AccessibleDescription = null;
            deletePointNumericUpDown.AccessibleName = null;
            resources.ApplyResources(deletePointNumericUpDown, "deletePointNumericUpDown");
            deletePointNumericUpDown.Font = null;
            deletePointNumericUpDown.Maximum = new decimal(new int[]
                                                               {
                                                                   1000000,
                                                                   0,
                                                                   0,
                                                                   0
                                                               });
            deletePointNumericUpDown.Minimum = new decimal(new int[]
                                                               {
                                                                   10,
                                                                   0,
                                                                   0,
                                                                   0
                                                               });
            deletePointNumericUpDown.Name = "deletePointNumericUpDown";
            deletePointNumericUpDown.ValueChanged += monthsComboBox_SelectedIndexChanged;
            deletePointNumericUpDown.Value = new decimal(new int[]
                                                             {
                                                                 1000,
                                                                 0,
                                                                 0,
                                                                 0
                                                             });
            // 
            // deletePanel
            // 
            deletePanel.AccessibleDescription = null;
            deletePanel.AccessibleName = null;
            resources.ApplyResources(deletePanel, "deletePanel");
            deletePanel.BackgroundImage = null;
            deletePanel.Controls.Add(deleteAllCheckBox);
            deletePanel.Controls.Add(deletePointNumericUpDown);
            deletePanel.Font = null;
            deletePanel.Name = "deletePanel";
            // 
            // deleteAllCheckBox
            // 
            deleteAllCheckBox.AccessibleDescription = null;
            deleteAllCheckBox.AccessibleName = null;
            resources.ApplyResources(deleteAllCheckBox, "deleteAllCheckBox");
            deleteAllCheckBox.BackgroundImage = null;
            deleteAllCheckBox.Font = null;
            deleteAllCheckBox.Name = "deleteAllCheckBox";
            deleteAllCheckBox.UseVisualStyleBackColor = true;
            deleteAllCheckBox.CheckedChanged += deleteAllCheckBox_CheckedChanged;
            // 
            // depthPanel
            // 
            depthPanel.AccessibleDescription = null;
            depthPanel.AccessibleName = null;
            resources.ApplyResources(depthPanel, "depthPanel");
            depthPanel.BackgroundImage = null;
            depthPanel.Controls.Add(daysNumericUpDown);
            depthPanel.Controls.Add(monthsRadioButton);
            depthPanel.Controls.Add(noLimitRadioButton);
            depthPanel.Controls.Add(dayRadioButton);
            depthPanel.Controls.Add(monthsComboBox);
            depthPanel.Font = null;
            depthPanel.Name = "depthPanel";
            // 
            // WTStorage12SettingsControl
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(deletePanel);
            Controls.Add(deletePointLabel);
            Controls.Add(saveDepthLabel);
            Controls.Add(depthPanel);
            Font = null;
            Name = "WTStorage12SettingsControl";
            daysNumericUpDown.EndInit();
            deletePointNumericUpDown.EndInit();
            deletePanel.ResumeLayout(false);
            deletePanel.PerformLayout();
            depthPanel.ResumeLayout(false);
            depthPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
