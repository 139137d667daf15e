/*
 * Edits the name and the project-or-global scope of one sort/filter settings set, and rejects a
 * name already used by another set of the same scope. The constructor sorts the names of every set
 * in the configuration manager's collection into a project list and a global list, leaving out the
 * edited set's own name in its scope, and then fills the text box and check box. Each change to
 * the text or the check box reruns the name check and enables OK only while the text box shows no
 * error. On OK the trimmed name and chosen scope are written into the settings object, which is
 * then stored back at its index.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    /// <summary>
    /// Форма редактирования наборов настроек.
    /// </summary>
    public partial class EditSortFilterSettingsForm : Form
    {
        public EditSortFilterSettingsForm(Tools.SortFilterSelect.SortFilterSettings settings)
        {
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(settings, "settings");

            _settings = settings;

            foreach (Tools.SortFilterSelect.SortFilterSettings setting in SortFilterConfigurationManager.Instance.SettingsCollection)
            {
                if (setting.VisibilityType == Tools.SortFilterSelect.SortFilterConfigureType.Project)
                    _projectNames.Add(setting.Name);
                else
                    _globalNames.Add(setting.Name);
            }
            if (settings.VisibilityType == Tools.SortFilterSelect.SortFilterConfigureType.Project)
            {
                // The edited set's own name is dropped so that keeping the current name is not
                // reported as a duplicate; List.Remove drops only the first match.
                if (_projectNames.Contains(settings.Name)) _projectNames.Remove(settings.Name);
            }
            else if (_globalNames.Contains(settings.Name)) _globalNames.Remove(settings.Name);

            InitializeComponent();
            _errorProvider.SetIconAlignment(_tbxName, ErrorIconAlignment.MiddleRight);
            // A negative padding draws the error icon over the text box's right edge instead of
            // beside it.
            _errorProvider.SetIconPadding(_tbxName, -20);
            // Assigning Text raises TextChanged when the text differs, so the name check runs here
            // against the check box's default unchecked state; the Checked assignment below reruns
            // it if the box becomes checked.
            _tbxName.Text = settings.Name;
            if (settings.VisibilityType == Tools.SortFilterSelect.SortFilterConfigureType.Project)
                _chbxVisibility.Checked = true;
            else
                _chbxVisibility.Checked = false;
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            CheckSettingsName();
            UpdateUI();
        }

        private void UpdateUI()
        {
            // GetError returns an empty string when no error is set, so OK is enabled exactly when
            // the name passed CheckSettingsName.
            if (string.IsNullOrEmpty(_errorProvider.GetError(_tbxName)))
                _btnOk.Enabled = true;
            else _btnOk.Enabled = false;
        }

        private void CheckSettingsName()
        {
            // The name is trimmed, so " A " is taken as "A"; Contains compares case-sensitively,
            // so "Sort" and "sort" are different names.
            string nameStr = _tbxName.Text.Trim();
            // Clears the previous result first, so an error from an earlier edit does not persist
            // once the name becomes valid.
            _errorProvider.SetError(_tbxName, string.Empty);
            if (string.IsNullOrEmpty(nameStr))
                _errorProvider.SetError(_tbxName, Strings.NameCanNotBeEmpty);
            else
            {
                // A checked box means project scope, so the name is checked only against sets of
                // the chosen scope; switching scope can make the same name valid or invalid.
                if (_chbxVisibility.Checked)
                {
                    if (_projectNames.Contains(nameStr))
                        _errorProvider.SetError(_tbxName, Strings.NameAlreadyExists);
                }
                else
                    if(_globalNames.Contains(nameStr))
                        _errorProvider.SetError(_tbxName, Strings.NameAlreadyExists);
            }
        }

        private void OnVisibilityChanged(object sender, EventArgs e)
        {
            CheckSettingsName();
            UpdateUI();
        }

        /// <summary>
        /// Сохранение изменений в профиле сортировки/фильтрации.
        /// </summary>
        private void OnSaveClick(object sender, EventArgs e)
        {
            // _btnOk also has DialogResult.OK, so this handler runs before the dialog closes with
            // that result.
            int index = SortFilterConfigurationManager.Instance.SettingsCollection.IndexOf(_settings);
            if (_chbxVisibility.Checked) _settings.VisibilityType = Tools.SortFilterSelect.SortFilterConfigureType.Project;
            else _settings.VisibilityType = Tools.SortFilterSelect.SortFilterConfigureType.Global;
            _settings.Name = _tbxName.Text.Trim();

            SortFilterConfigurationManager.Instance.SettingsCollection [ index ] = _settings;
        }
    }
}
