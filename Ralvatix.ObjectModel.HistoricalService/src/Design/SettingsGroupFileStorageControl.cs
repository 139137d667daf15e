/*
 * Lets the user set, in a WinForms user control, the folder path of a
 * HistorySettingsGroupFileStorage. Assigning SettingsGroupStorage loads the folder into the text
 * box. After that, each edit of the box is trimmed and, if it is non-empty and free of invalid
 * path characters, stored as FolderPath at once, followed by a Changed event. Check tests the box
 * text for emptiness and for a folder already used by another file storage. The Check button just
 * raises CheckStorage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Настройки хранилища группы в папке файлов потоков: путь к папке.
	/// </summary>
	internal class SettingsGroupFileStorageControl : UserControl, IHistorySettingsGroupStorageControl
	{
		private readonly Label m_pathLabel = new Label();
		private readonly TextBox m_pathTextBox = new TextBox();
		private readonly Button m_checkButton = new Button();
		private HistorySettingsGroupFileStorage m_storage;

		public SettingsGroupFileStorageControl(IServiceProvider provider)
		{
			// Wide enough for its fields before they are anchored; it takes the width of the panel it stands in.
			SetBounds(0, 0, 350, 56);
			Dock = DockStyle.Top;
			m_pathLabel.Text = Strings.SettingsGroupStorageControl_FolderPath;
			m_pathLabel.SetBounds(0, 4, 120, 20);
			m_pathTextBox.SetBounds(124, 2, 220, 20);
			// With left and right anchors, the box widens with the control, which Dock Top
			// stretches across its panel.
			m_pathTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			m_pathTextBox.TextChanged += OnPathTextChanged;
			m_checkButton.Text = Strings.SettingsGroupStorageControl_Check;
			m_checkButton.SetBounds(124, 28, 100, 23);
			m_checkButton.Click += (sender, e) => CheckStorage?.Invoke(this, EventArgs.Empty);
			Controls.AddRange(new Control[] { m_pathLabel, m_pathTextBox, m_checkButton });
		}

		public IHistorySettingsGroupStorage SettingsGroupStorage
		{
			get { return m_storage; }
			set
			{
				// A null value clears the box; any storage type other than the folder storage
				// throws InvalidCastException here. The field is assigned first so that the
				// resulting TextChanged writes into this storage.
				m_storage = (HistorySettingsGroupFileStorage)value;
				m_pathTextBox.Text = m_storage == null ? string.Empty : m_storage.FolderPath;
			}
		}

		public bool Check(IEnumerable<IHistorySettingsGroupStorage> settingsGroupStorages, out string error)
		{
			string path = m_pathTextBox.Text.Trim();
			if (path.Length == 0)
			{
				error = Strings.SettingsGroupStorageControl_PathEmpty;
				return false;
			}
			if (settingsGroupStorages != null)
			{
				foreach (IHistorySettingsGroupStorage storage in settingsGroupStorages)
				{
					var other = storage as HistorySettingsGroupFileStorage;
					// Only other folder storages count, and they are told apart by instance, so
					// the edited one may appear in the list. Folders match ignoring case:
					// "E:\Trends" and "e:\TRENDS" collide.
					if (other != null && !ReferenceEquals(other, m_storage) && string.Equals(other.FolderPath, path, StringComparison.OrdinalIgnoreCase))
					{
						error = Strings.SettingsGroupStorageControl_PathUsed;
						return false;
					}
				}
			}
			error = string.Empty;
			return true;
		}

		private void OnPathTextChanged(object sender, EventArgs e)
		{
			string path = m_pathTextBox.Text.Trim();
			// Text that fails these tests is not stored; the storage keeps its previous folder
			// while Changed still fires.
			if (m_storage != null && path.Length > 0 && path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) < 0)
			{
				m_storage.FolderPath = path;
			}
			Changed?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler Changed;

		public event EventHandler CheckStorage;

		public event EventHandler CreateInternalStorage;
	}
}
