using System;
using System.Windows.Forms;
using Ralvatix.SCADA.Devenv.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.SCADA.Devenv.Settings
{
	/// <summary>
	/// Settings page of the folders: the projects folder, typed or chosen with a browse button,
	/// written to its configuration item as it changes; the settings dialog validates and applies the item through it.
	/// </summary>
	internal class FoldersSettingsControl : UserControl, IPropertySheet
	{
		private readonly FoldersGlobalConfigurationItem m_item;
		private readonly TextBox m_folderTextBox = new TextBox();

		public FoldersSettingsControl(FoldersGlobalConfigurationItem item)
		{
			m_item = item;
			// The width the controls below are laid out in, so their anchors keep the box and the button on the page.
			Width = 352;

			var label = new Label { Text = Strings.Location, Left = 8, Top = 10, AutoSize = true };
			m_folderTextBox.SetBounds(8, 30, 300, 20);
			m_folderTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			m_folderTextBox.Text = item.ProjectsFolder;
			m_folderTextBox.TextChanged += OnFolderTextChanged;
			var browseButton = new Button { Text = "...", Left = 314, Top = 29, Width = 30, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			browseButton.Click += OnBrowse;
			Controls.AddRange(new Control[] { label, m_folderTextBox, browseButton });
		}

		public bool IsDirty { get { return m_item.IsDirty; } set { m_item.IsDirty = value; } }

		public bool IsHelpAvailable { get { return m_item.IsHelpAvailable; } }

		public void ShowHelp() { m_item.ShowHelp(); }

		public bool Validate(out string message) { return m_item.Validate(out message); }

		public void ApplyChanges() { m_item.ApplyChanges(); }

		private void OnFolderTextChanged(object sender, EventArgs e)
		{
			m_item.ProjectsFolder = m_folderTextBox.Text;
			m_item.IsDirty = true;
		}

		private void OnBrowse(object sender, EventArgs e)
		{
			using (var dialog = new FolderBrowserDialog { SelectedPath = m_folderTextBox.Text })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					m_folderTextBox.Text = dialog.SelectedPath;
			}
		}
	}
}
