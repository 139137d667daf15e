/*
 * Lets the user pick, from a drop-down list, the project connection that a
 * HistorySettingsGroupPostgreSQLStorage uses. The list is filled once, in the constructor, from
 * GetConnections, and each entry is shown by its Name. Assigning SettingsGroupStorage selects the
 * entry whose Id equals the storage's ConnectionId. Each later selection change writes the chosen
 * Id back and raises Changed. Check requires only that an entry is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ConnectionManaging;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Настройки хранилища группы в базе данных PostgreSQL: подключение из списка подключений
	/// проекта.
	/// </summary>
	internal class SettingsGroupPostgreSQLStorageControl : UserControl, IHistorySettingsGroupStorageControl
	{
		private readonly Label m_connectionLabel = new Label();
		private readonly ComboBox m_connectionComboBox = new ComboBox();
		private HistorySettingsGroupPostgreSQLStorage m_storage;

		public SettingsGroupPostgreSQLStorageControl(IServiceProvider provider)
		{
			// Wide enough for its field before it is anchored; it takes the width of the panel it stands in.
			SetBounds(0, 0, 350, 28);
			Dock = DockStyle.Top;
			m_connectionLabel.Text = Strings.SettingsGroupStorageControl_Connection;
			m_connectionLabel.SetBounds(0, 4, 120, 20);
			m_connectionComboBox.SetBounds(124, 2, 220, 20);
			m_connectionComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			// DropDownList forbids typed text, so SelectedItem is either one of the listed
			// connections or null.
			m_connectionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			m_connectionComboBox.DisplayMember = "Name";
			// Connections without a connection string are not offered, so a storage bound to one
			// shows no selection and fails Check.
			foreach (StorageConnection connection in GetConnections())
			{
				if (!string.IsNullOrEmpty(connection.ConnectionString))
				{
					m_connectionComboBox.Items.Add(connection);
				}
			}
			m_connectionComboBox.SelectedIndexChanged += OnConnectionChanged;
			Controls.AddRange(new Control[] { m_connectionLabel, m_connectionComboBox });
		}

		public IHistorySettingsGroupStorage SettingsGroupStorage
		{
			get { return m_storage; }
			set
			{
				m_storage = (HistorySettingsGroupPostgreSQLStorage)value;
				// Clearing first leaves no selection when no Id matches; in that case the
				// storage's ConnectionId is kept as it was.
				m_connectionComboBox.SelectedIndex = -1;
				if (m_storage != null)
				{
					for (int i = 0; i < m_connectionComboBox.Items.Count; i++)
					{
						// The loop has no break, so if Ids repeat, the last match is selected. The
						// SelectedIndexChanged this raises writes the same Id back into the
						// storage assigned just above.
						if (((StorageConnection)m_connectionComboBox.Items[i]).Id == m_storage.ConnectionId)
						{
							m_connectionComboBox.SelectedIndex = i;
						}
					}
				}
			}
		}

		public bool Check(IEnumerable<IHistorySettingsGroupStorage> settingsGroupStorages, out string error)
		{
			// Only a selection is required; settingsGroupStorages is not consulted, so this check
			// lets several groups name one connection.
			if (m_connectionComboBox.SelectedItem == null)
			{
				error = Strings.SettingsGroupStorageControl_NoConnection;
				return false;
			}
			error = string.Empty;
			return true;
		}

		private void OnConnectionChanged(object sender, EventArgs e)
		{
			var connection = m_connectionComboBox.SelectedItem as StorageConnection;
			if (m_storage != null && connection != null)
			{
				m_storage.ConnectionId = connection.Id;
			}
			Changed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The connections of the project's local item, where the database storages take theirs.
		/// </summary>
		private static IEnumerable<StorageConnection> GetConnections()
		{
			// Only the first item of type Normal is used. After its connections, or when it offers
			// no IConnectionManager, yield break ends the sequence. Because this is an iterator,
			// the project is read while the constructor loops over the result.
			foreach (IProjectItem item in Project.Instance.ProjectItems)
			{
				if (item.ProjectItemType == ProjectItemType.Normal)
				{
					var manager = item.GetService(typeof(IConnectionManager)) as IConnectionManager;
					if (manager != null)
					{
						foreach (StorageConnection connection in (StorageConnectionCollection)manager.Connections)
						{
							yield return connection;
						}
					}
					yield break;
				}
			}
		}

		public event EventHandler Changed;

		public event EventHandler CheckStorage;

		public event EventHandler CreateInternalStorage;
	}
}
