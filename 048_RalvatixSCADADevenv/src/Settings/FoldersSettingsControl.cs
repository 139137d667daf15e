using System;
using System.Windows.Forms;
using Ralvatix.SCADA.Devenv.Resources;

namespace Ralvatix.SCADA.Devenv.Settings
{
	/// <summary>
	/// Settings page of the folders: the projects folder, typed or chosen with a browse button,
	/// written to its configuration item as it changes.
	/// </summary>
	internal class FoldersSettingsControl : UserControl
	{
		private readonly FoldersGlobalConfigurationItem m_item;
		private readonly TextBox m_folderTextBox = new TextBox();

		public FoldersSettingsControl(FoldersGlobalConfigurationItem item)
		{
			m_item = item;

			var label = new Label { Text = Strings.Location, Left = 8, Top = 10, AutoSize = true };
			m_folderTextBox.SetBounds(8, 30, 300, 20);
			m_folderTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			m_folderTextBox.Text = item.ProjectsFolder;
			m_folderTextBox.TextChanged += OnFolderTextChanged;
			var browseButton = new Button { Text = "...", Left = 314, Top = 29, Width = 30, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			browseButton.Click += OnBrowse;
			Controls.AddRange(new Control[] { label, m_folderTextBox, browseButton });
		}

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
