/*
 * A dialog that names a sort/filter setup, sets it as project or global, and lists the existing
 * setups so they can be edited or deleted. The settings constructor gives the passed object a name
 * that is unique among setups of its visibility type, then fills the text box and check box. Load
 * fills the list from the collection held by SortFilterConfigurationManager.Instance. Each change
 * to the name, check box or list runs CheckSettingsName, which sets or clears the error on the
 * name box, and then UpdateUI, which enables OK only while that error is empty. OK writes the
 * trimmed name and the type into the setting and adds it to the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
	/// <summary>
	/// Sort filter configure form.
	/// </summary>
	public class SortFilterConfigureForm : Form
	{
		/// <summary>
		/// The collection shared through the manager. The list shows it,
		/// GetSortFilterSettingsCollection copies it for name checks, and OK adds to it.
		/// </summary>
		private readonly SortFilterSettingsCollection _settingsCollection;

		/// <summary>
		/// The caller's object, changed in place by the constructor, the check box handler and OK.
		/// </summary>
		private readonly SortFilterSettings _setting;

		#region ControlsDeclaration

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox _configureNameTextBox;
		private System.Windows.Forms.ListView _configuresListView;
		private Separator separator1;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _moveUpButton;
		private System.Windows.Forms.Button _moveDownButton;
		private System.Windows.Forms.Button _deleteButton;
		private System.Windows.Forms.ColumnHeader _nameColumn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox _locationTypeCheckBox;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ColumnHeader _locationType;
		private Button _editButton;
		/// <summary>
		/// Its error text on the name box is the form's only record of whether the name is valid.
		/// UpdateUI reads it to decide whether OK is enabled.
		/// </summary>
		private System.Windows.Forms.ErrorProvider _errProvider;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="SortFilterConfigureForm"/> class.
		/// </summary>
		public SortFilterConfigureForm()
		{
			// Creates the controls and wires their events. The settings constructor depends on
			// this, because its text and check box assignments fire those handlers.
			InitializeComponent();

			// Runs after InitializeComponent, so these values override the ones loaded from
			// resources. The negative padding draws the icon over the text box's right edge.
			_errProvider.SetIconAlignment(_configureNameTextBox, ErrorIconAlignment.MiddleRight);
			_errProvider.SetIconPadding(_configureNameTextBox, -20);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SortFilterConfigureForm"/> class.
		/// </summary>
		/// <param name="configure">The configure.</param>
		public SortFilterConfigureForm(SortFilterSettings configure)
			: this()
		{
			// The order matters: _setting and _settingsCollection must be set before the text box
			// and check box are filled. Those assignments raise TextChanged and CheckedChanged,
			// whose handlers read both fields.
			Constraints.ParameterNotNull(configure, "configure");
			_setting = configure;
			_settingsCollection = SortFilterConfigurationManager.Instance.SettingsCollection;

			// Uses configure.VisibilityType as passed in, since the check box has not been set
			// yet. The names given to NameGenerator are those of the same-type setups, plus the
			// default setup's name when no setup carries it.
			string uniqueSortConfigureName = GetNewName(configure);

			// This changes the caller's object before the user has confirmed anything.
			configure.Name = uniqueSortConfigureName;

			_configureNameTextBox.Text = configure.Name;
			// The designer starts the box as checked, so a Global setting raises CheckedChanged
			// here. That event re-syncs _setting.VisibilityType.
			_locationTypeCheckBox.Checked = configure.VisibilityType == SortFilterConfigureType.Project;
		}

		/// <summary>
		/// Each row holds the setup's name and the display name of its visibility type. Nothing is
		/// selected yet, so UpdateUI leaves Edit and Delete disabled.
		/// </summary>
		private void OnSortFilterConfigureFormLoad(object sender, EventArgs e)
		{
			foreach (SortFilterSettings setting in _settingsCollection)
			{
				var lvItem = new ListViewItem(setting.Name);
				string configureType = TypeUtilities.GetEnumValueDisplayName(setting.VisibilityType, typeof(SortFilterConfigureType));
				lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem, configureType));
				_configuresListView.Items.Add(lvItem);

				// Edit and delete read the settings object back from Tag.
				lvItem.Tag = setting;
			}

			UpdateUI();
		}

		/// <summary>
		/// The button's DialogResult of OK closes the dialog after this handler runs.
		/// </summary>
		private void OnOKButtonClick(object sender, EventArgs e)
		{
			SaveCurrentSortFilterConfig();
		}

		/// <summary>
		/// Every selected row is collected, so several setups can be removed in one call. Removing
		/// one may free the current name, so the name is rechecked afterwards.
		/// </summary>
		private void OnDeleteConfigure(object sender, EventArgs e)
		{
			var sortFilterConfigList = new List<SortFilterSettings>();

			foreach (ListViewItem item in _configuresListView.SelectedItems)
			{
				sortFilterConfigList.Add(item.Tag as SortFilterSettings);
			}

			SortFilterConfigurationManager.Instance.RemoveConfigurations(sortFilterConfigList);
			RefreshListView();
			CheckSettingsName();
			UpdateUI();
		}

		private void OnConfigureEdit(object sender, EventArgs e)
		{
			// Edit can be reached only when the button is enabled, which UpdateUI allows only with
			// a selection.
			if (_configuresListView.SelectedItems.Count <= 0)
			{
				return;
			}

			// Only the first selected item is edited.
			var configure = _configuresListView.SelectedItems[0].Tag as SortFilterSettings;

			if (configure == null)
			{
				return;
			}

			using (var form = new EditSortFilterSettingsForm(configure))
			{
				// Only an OK result saves through the manager. The list is rebuilt either way.
				if (form.ShowDialog() == DialogResult.OK)
				{
					SortFilterConfigurationManager.Instance.SaveConfigurations();
				}
			}
			// The edit may have renamed a setup. The list is rebuilt and the name rechecked,
			// because the current name may now collide.
			RefreshListView();
			CheckSettingsName();
			UpdateUI();
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			CheckSettingsName();
			UpdateUI();
		}

		private void OnVisibilityChanged(object sender, EventArgs e)
		{
			// Keeps _setting in step with the check box, because CheckSettingsName compares
			// against the group of the current type.
			_setting.VisibilityType = _locationTypeCheckBox.Checked
					? SortFilterConfigureType.Project
					: SortFilterConfigureType.Global;

			CheckSettingsName();
			UpdateUI();
		}

		private void SaveCurrentSortFilterConfig()
		{
			// Stores the same trimmed form that CheckSettingsName validated. For example, "  Mine
			// " is saved as "Mine".
			_setting.Name = _configureNameTextBox.Text.Trim();
			_setting.VisibilityType = _locationTypeCheckBox.Checked
					? SortFilterConfigureType.Project
					: SortFilterConfigureType.Global;

			// The setting is added to the collection in memory only. This method does not call
			// SaveConfigurations.
			_settingsCollection.Add(_setting);
		}

		private void RefreshListView()
		{
			// Clearing the list also drops the selection, so the UpdateUI call that follows
			// disables Edit and Delete.
			_configuresListView.Items.Clear();
			foreach (SortFilterSettings setting in _settingsCollection)
			{
				var lvItem = new ListViewItem(setting.Name);
				lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem,
						TypeUtilities.GetEnumValueDisplayName(setting.VisibilityType, typeof(SortFilterConfigureType))));
				_configuresListView.Items.Add(lvItem);

				lvItem.Tag = setting;
			}
		}

		private string GetNewName(SortFilterSettings configure)
		{
			var configureNameList = new List<string>();

			IEnumerable<SortFilterSettings> settingsCollection = GetSortFilterSettingsCollection();

			foreach (SortFilterSettings sortFilterSettings in settingsCollection)
			{
				// Names only have to be unique within one visibility type, so a local and a global
				// setup may share a name.
				if (sortFilterSettings.VisibilityType == configure.VisibilityType)
				{
					configureNameList.Add(sortFilterSettings.Name);
				}
			}

			string uniqueSortConfigureName = NameGenerator.GetUniqueName(configure.Name, Strings.ByDefault, configureNameList);

			return uniqueSortConfigureName;
		}

		/// <summary>
		/// Edit and Delete need a selected row.
		/// </summary>
		private void UpdateUI()
		{
			if (_configuresListView.SelectedItems.Count > 0)
			{
				_editButton.Enabled = true;
				_deleteButton.Enabled = true;
			}
			else
			{
				_editButton.Enabled = false;
				_deleteButton.Enabled = false;
			}

			// OK is enabled only when no name error is set. Callers must run CheckSettingsName
			// before this.
			_okButton.Enabled = string.IsNullOrEmpty(_errProvider.GetError(_configureNameTextBox));
		}

		/// <summary>
		/// Compares the name only against setups of _setting.VisibilityType. For example, if a
		/// global setup "A" exists, typing "A" with the box checked (project) shows no error.
		/// Unchecking the box sets Global and the error appears.
		/// </summary>
		private void CheckSettingsName()
		{
			// Checks the trimmed text. The comparison is an exact, case-sensitive string match.
			string name = _configureNameTextBox.Text.Trim();
			// Clears the old error first, so a corrected name re-enables OK in UpdateUI.
			_errProvider.SetError(_configureNameTextBox, string.Empty);

			if (string.IsNullOrEmpty(name))
			{
				_errProvider.SetError(_configureNameTextBox, Strings.NameCanNotBeEmpty);
				return;
			}

			var configureNameList = new List<string>();

			IEnumerable<SortFilterSettings> settingsCollection = GetSortFilterSettingsCollection();

			foreach (SortFilterSettings sortFilterSettings in settingsCollection)
			{
				if (sortFilterSettings.VisibilityType == _setting.VisibilityType)
				{
					configureNameList.Add(sortFilterSettings.Name);
				}
			}

			// When a duplicate is found, the error stays set until a later check clears it.
			if (configureNameList.Contains(name))
			{
				_errProvider.SetError(_configureNameTextBox, Strings.NameAlreadyExists);
			}
		}

		/// <summary>
		/// Works on a copy so that adding the default settings below never changes the real
		/// collection. The default name therefore always counts as taken, even after the user has
		/// deleted it.
		/// </summary>
		private IEnumerable<SortFilterSettings> GetSortFilterSettingsCollection()
		{
			var list = new List<SortFilterSettings>(_settingsCollection);
			// The copy keeps the original Owner. Only the copy's contents differ from the shared
			// collection.
			var newCollection = new SortFilterSettingsCollection(_settingsCollection.Owner, list);

			//if we have removed only one default configure this situation should be fixed
			SortFilterSettings defaultSettings = SortFilterConfigureHelper.CreateDefaultSettings();
			// A plain list copy is taken so that List.Find can be used.
			var settingsList = new List<SortFilterSettings>(newCollection);

			// The match is by name only, whatever the visibility type.
			if (settingsList.Find(settings => settings.Name == defaultSettings.Name) == null)
			{
				// Because the match ignores type, a project setup that carries the default's name
				// keeps the default from being added. In that case the default name is free for
				// global setups.
				newCollection.Add(defaultSettings);
			}
			return newCollection;
		}

		#region Win.Designer code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the error provider, so disposing it releases the provider as well.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Applies text and layout from the form's resources and wires the Load, TextChanged,
		/// CheckedChanged, SelectedIndexChanged and button Click handlers. AcceptButton and
		/// CancelButton map Enter and Escape to OK and Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(SortFilterConfigureForm));
			_configureNameTextBox = new System.Windows.Forms.TextBox();
			_configuresListView = new System.Windows.Forms.ListView();
			_nameColumn = new System.Windows.Forms.ColumnHeader();
			_locationType = new System.Windows.Forms.ColumnHeader();
			_cancelButton = new System.Windows.Forms.Button();
			_okButton = new System.Windows.Forms.Button();
			_moveUpButton = new System.Windows.Forms.Button();
			_moveDownButton = new System.Windows.Forms.Button();
			_deleteButton = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			_locationTypeCheckBox = new System.Windows.Forms.CheckBox();
			groupBox2 = new System.Windows.Forms.GroupBox();
			_editButton = new System.Windows.Forms.Button();
			separator1 = new Ralvatix.Tools.UIBlocks.Separator();
			_errProvider = new System.Windows.Forms.ErrorProvider(components);
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_errProvider)).BeginInit();
			SuspendLayout();
			//
			// _configureNameTextBox
			//
			_configureNameTextBox.AccessibleDescription = null;
			_configureNameTextBox.AccessibleName = null;
			resources.ApplyResources(_configureNameTextBox, "_configureNameTextBox");
			_configureNameTextBox.BackgroundImage = null;
			_errProvider.SetError(_configureNameTextBox, resources.GetString("_configureNameTextBox.Error"));
			_configureNameTextBox.Font = null;
			_errProvider.SetIconAlignment(_configureNameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_configureNameTextBox.IconAlignment"))));
			_errProvider.SetIconPadding(_configureNameTextBox, ((int)(resources.GetObject("_configureNameTextBox.IconPadding"))));
			_configureNameTextBox.Name = "_configureNameTextBox";
			_configureNameTextBox.TextChanged += OnTextChanged;
			//
			// _configuresListView
			//
			_configuresListView.AccessibleDescription = null;
			_configuresListView.AccessibleName = null;
			resources.ApplyResources(_configuresListView, "_configuresListView");
			_configuresListView.BackgroundImage = null;
			_configuresListView.Columns.AddRange(new[] { _nameColumn, _locationType });
			_errProvider.SetError(_configuresListView, resources.GetString("_configuresListView.Error"));
			_configuresListView.Font = null;
			_configuresListView.FullRowSelect = true;
			_configuresListView.GridLines = true;
			_errProvider.SetIconAlignment(_configuresListView, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_configuresListView.IconAlignment"))));
			_errProvider.SetIconPadding(_configuresListView, ((int)(resources.GetObject("_configuresListView.IconPadding"))));
			_configuresListView.Name = "_configuresListView";
			_configuresListView.UseCompatibleStateImageBehavior = false;
			_configuresListView.View = System.Windows.Forms.View.Details;
			_configuresListView.SelectedIndexChanged += OnSelectedIndexChanged;
			//
			// _nameColumn
			//
			resources.ApplyResources(_nameColumn, "_nameColumn");
			//
			// _locationType
			//
			resources.ApplyResources(_locationType, "_locationType");
			//
			// _cancelButton
			//
			_cancelButton.AccessibleDescription = null;
			_cancelButton.AccessibleName = null;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.BackgroundImage = null;
			_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_errProvider.SetError(_cancelButton, resources.GetString("_cancelButton.Error"));
			_cancelButton.Font = null;
			_errProvider.SetIconAlignment(_cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cancelButton.IconAlignment"))));
			_errProvider.SetIconPadding(_cancelButton, ((int)(resources.GetObject("_cancelButton.IconPadding"))));
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			//
			// _okButton
			//
			_okButton.AccessibleDescription = null;
			_okButton.AccessibleName = null;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.BackgroundImage = null;
			_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			_errProvider.SetError(_okButton, resources.GetString("_okButton.Error"));
			_okButton.Font = null;
			_errProvider.SetIconAlignment(_okButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_okButton.IconAlignment"))));
			_errProvider.SetIconPadding(_okButton, ((int)(resources.GetObject("_okButton.IconPadding"))));
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += OnOKButtonClick;
			//
			// _moveUpButton
			//
			_moveUpButton.AccessibleDescription = null;
			_moveUpButton.AccessibleName = null;
			resources.ApplyResources(_moveUpButton, "_moveUpButton");
			_moveUpButton.BackgroundImage = null;
			_errProvider.SetError(_moveUpButton, resources.GetString("_moveUpButton.Error"));
			_moveUpButton.Font = null;
			_errProvider.SetIconAlignment(_moveUpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_moveUpButton.IconAlignment"))));
			_errProvider.SetIconPadding(_moveUpButton, ((int)(resources.GetObject("_moveUpButton.IconPadding"))));
			_moveUpButton.Name = "_moveUpButton";
			_moveUpButton.UseVisualStyleBackColor = true;
			//
			// _moveDownButton
			//
			_moveDownButton.AccessibleDescription = null;
			_moveDownButton.AccessibleName = null;
			resources.ApplyResources(_moveDownButton, "_moveDownButton");
			_moveDownButton.BackgroundImage = null;
			_errProvider.SetError(_moveDownButton, resources.GetString("_moveDownButton.Error"));
			_moveDownButton.Font = null;
			_errProvider.SetIconAlignment(_moveDownButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_moveDownButton.IconAlignment"))));
			_errProvider.SetIconPadding(_moveDownButton, ((int)(resources.GetObject("_moveDownButton.IconPadding"))));
			_moveDownButton.Name = "_moveDownButton";
			_moveDownButton.UseVisualStyleBackColor = true;
			//
			// _deleteButton
			//
			_deleteButton.AccessibleDescription = null;
			_deleteButton.AccessibleName = null;
			resources.ApplyResources(_deleteButton, "_deleteButton");
			_deleteButton.BackgroundImage = null;
			_errProvider.SetError(_deleteButton, resources.GetString("_deleteButton.Error"));
			_deleteButton.Font = null;
			_errProvider.SetIconAlignment(_deleteButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_deleteButton.IconAlignment"))));
			_errProvider.SetIconPadding(_deleteButton, ((int)(resources.GetObject("_deleteButton.IconPadding"))));
			_deleteButton.Name = "_deleteButton";
			_deleteButton.UseVisualStyleBackColor = true;
			_deleteButton.Click += OnDeleteConfigure;
			//
			// groupBox1
			//
			groupBox1.AccessibleDescription = null;
			groupBox1.AccessibleName = null;
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.BackgroundImage = null;
			groupBox1.Controls.Add(_locationTypeCheckBox);
			groupBox1.Controls.Add(_configureNameTextBox);
			_errProvider.SetError(groupBox1, resources.GetString("groupBox1.Error"));
			groupBox1.Font = null;
			_errProvider.SetIconAlignment(groupBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
			_errProvider.SetIconPadding(groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			//
			// _locationTypeCheckBox
			//
			_locationTypeCheckBox.AccessibleDescription = null;
			_locationTypeCheckBox.AccessibleName = null;
			resources.ApplyResources(_locationTypeCheckBox, "_locationTypeCheckBox");
			_locationTypeCheckBox.BackgroundImage = null;
			_locationTypeCheckBox.Checked = true;
			_locationTypeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			_errProvider.SetError(_locationTypeCheckBox, resources.GetString("_locationTypeCheckBox.Error"));
			_locationTypeCheckBox.Font = null;
			_errProvider.SetIconAlignment(_locationTypeCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_locationTypeCheckBox.IconAlignment"))));
			_errProvider.SetIconPadding(_locationTypeCheckBox, ((int)(resources.GetObject("_locationTypeCheckBox.IconPadding"))));
			_locationTypeCheckBox.Name = "_locationTypeCheckBox";
			_locationTypeCheckBox.UseVisualStyleBackColor = true;
			_locationTypeCheckBox.CheckedChanged += OnVisibilityChanged;
			//
			// groupBox2
			//
			groupBox2.AccessibleDescription = null;
			groupBox2.AccessibleName = null;
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.BackgroundImage = null;
			groupBox2.Controls.Add(_editButton);
			groupBox2.Controls.Add(_configuresListView);
			groupBox2.Controls.Add(_deleteButton);
			groupBox2.Controls.Add(_moveUpButton);
			groupBox2.Controls.Add(_moveDownButton);
			_errProvider.SetError(groupBox2, resources.GetString("groupBox2.Error"));
			groupBox2.Font = null;
			_errProvider.SetIconAlignment(groupBox2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox2.IconAlignment"))));
			_errProvider.SetIconPadding(groupBox2, ((int)(resources.GetObject("groupBox2.IconPadding"))));
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			//
			// _editButton
			//
			_editButton.AccessibleDescription = null;
			_editButton.AccessibleName = null;
			resources.ApplyResources(_editButton, "_editButton");
			_editButton.BackgroundImage = null;
			_errProvider.SetError(_editButton, resources.GetString("_editButton.Error"));
			_editButton.Font = null;
			_errProvider.SetIconAlignment(_editButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_editButton.IconAlignment"))));
			_errProvider.SetIconPadding(_editButton, ((int)(resources.GetObject("_editButton.IconPadding"))));
			_editButton.Name = "_editButton";
			_editButton.UseVisualStyleBackColor = true;
			_editButton.Click += OnConfigureEdit;
			//
			// separator1
			//
			separator1.AccessibleDescription = null;
			separator1.AccessibleName = null;
			resources.ApplyResources(separator1, "separator1");
			separator1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_errProvider.SetError(separator1, resources.GetString("separator1.Error"));
			separator1.Font = null;
			_errProvider.SetIconAlignment(separator1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("separator1.IconAlignment"))));
			_errProvider.SetIconPadding(separator1, ((int)(resources.GetObject("separator1.IconPadding"))));
			separator1.MaximumSize = new System.Drawing.Size(2000, 2);
			separator1.MinimumSize = new System.Drawing.Size(10, 2);
			separator1.Name = "separator1";
			//
			// _errProvider
			//
			_errProvider.ContainerControl = this;
			resources.ApplyResources(_errProvider, "_errProvider");
			//
			// SortFilterConfigureForm
			//
			AcceptButton = _okButton;
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackgroundImage = null;
			CancelButton = _cancelButton;
			Controls.Add(groupBox2);
			Controls.Add(groupBox1);
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			Controls.Add(separator1);
			Font = null;
			Name = "SortFilterConfigureForm";
			ShowInTaskbar = false;
			Load += OnSortFilterConfigureFormLoad;
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_errProvider)).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
