/*
 * Lists the given settings groups by name and returns the one the user picks. Each group goes into
 * the list box inside a small wrapper whose ToString gives the text shown for that row. OK starts
 * disabled and is enabled only while a row is selected. Cancel and OK set the form's DialogResult,
 * and after OK SelectedSettingsGroup returns the group inside the selected wrapper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Dialog for setting of defualt group after deletion of existed
	/// </summary>
	internal class SelectHistorySettingsGroupDialog : Form
	{
		private IContainer components;
		private Button m_OkButton;
		private Button m_cancelButton;
		private GroupBox m_groupBox;
		private ListBox m_listBox;

		#region Constructor

		public SelectHistorySettingsGroupDialog(IList<IHistorySettingsGroup> settingsGroups)
		{
			InitializeComponent();

			// Nothing is selected when the dialog opens, so OK cannot be pressed until the
			// selection handler turns it on.
			m_OkButton.Enabled = false;

			// Groups are shown in list order; a null list throws here because foreach cannot run
			// over null.
			foreach (IHistorySettingsGroup settingsGroup in settingsGroups)
			{
				m_listBox.Items.Add(new SettingsGroupItem(settingsGroup));
			}               
		} 
		#endregion

		#region Public properties

		/// <summary>
		/// Returns the settings group which was selected in the dialog
		/// </summary>
		public IHistorySettingsGroup SelectedSettingsGroup
		{
			get
			{
				// The as cast yields null when nothing is selected, and in that case the property
				// returns null.
				SettingsGroupItem settingsGroup = m_listBox.SelectedItem as SettingsGroupItem;
				if (settingsGroup != null)
					return settingsGroup.SettingsGroup;
				else
					return null;
			}
		}
		#endregion

		#region EventHandlers

        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 means no row is selected.
            bool emptySelection = m_listBox.SelectedIndex == -1;
            m_OkButton.Enabled = !emptySelection;
        }

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectHistorySettingsGroupDialog));
			this.m_OkButton = new Button();
			this.m_cancelButton = new Button();
			this.m_groupBox = new GroupBox();
			this.m_listBox = new ListBox();
			this.m_groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_OkButton
			// 
			resources.ApplyResources(this.m_OkButton, "m_OkButton");
			this.m_OkButton.DialogResult = DialogResult.OK;
			this.m_OkButton.Name = "m_OkButton";
			this.m_OkButton.UseVisualStyleBackColor = true;
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_groupBox
			// 
			resources.ApplyResources(this.m_groupBox, "m_groupBox");
			this.m_groupBox.Controls.Add(this.m_listBox);
			this.m_groupBox.Name = "m_groupBox";
			this.m_groupBox.TabStop = false;
			// 
			// m_listBox
			// 
			resources.ApplyResources(this.m_listBox, "m_listBox");
			this.m_listBox.FormattingEnabled = true;
			this.m_listBox.Name = "m_listBox";
			this.m_listBox.SelectedIndexChanged += new EventHandler(this.ListBox_SelectedIndexChanged);
			// 
			// SelectHistorySettingsGroupDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_groupBox);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OkButton);
			this.MinimizeBox = false;
			this.Name = "SelectHistorySettingsGroupDialog";
			this.ShowInTaskbar = false;
			this.m_groupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// List box item
		/// </summary>
		private class SettingsGroupItem
		{
			private IHistorySettingsGroup m_settingsGroup;

			public SettingsGroupItem(IHistorySettingsGroup settingsGroup)
			{
				m_settingsGroup = settingsGroup;
			}

			public IHistorySettingsGroup SettingsGroup
			{
				get
				{
					return m_settingsGroup;
				}
			}

			/// <summary>
			/// The list box shows this text for each row, so the row text is the group's name.
			/// </summary>
			public override string ToString()
			{
				return m_settingsGroup.Name;
			}
		}
	}
}
