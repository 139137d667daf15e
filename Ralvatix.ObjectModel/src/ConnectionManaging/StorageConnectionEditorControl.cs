/*
 * A property-sheet page that edits the description and connection string of a StorageConnection,
 * holding both in private fields until ApplyChanges writes them to the connection. On Load it
 * fills the fields and text boxes from the connection, substitutes a test connection string when
 * the stored one is empty, shows the string with its password masked, and then clears IsDirty. The
 * connection string changes only through the select dialog, since its text box is read-only. The
 * check button tests the connection together with the project item id given to the constructor.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DataBaseTools.PostgreSQL.Design;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
	/// <summary>
	/// Редактор свойств сервиса базы данных.
	/// </summary>
	public partial class StorageConnectionEditorControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		private const string HelpTopic = "StorageConnectionsSettings";

		private string m_connectionString = string.Empty;
		private string m_description = string.Empty;
		/// <summary>
		/// Passed with the connection to the connection check; the parameterless constructor leaves
		/// it as Guid.Empty.
		/// </summary>
		private readonly Guid m_projectItemId;

		/// <summary>
		/// Сконструировать <see cref="StorageConnectionEditorControl"/>.
		/// </summary>
		public StorageConnectionEditorControl()
		{
			this.InitializeComponent();
			this.IsHelpAvailable = true;
		}

		/// <summary>
		/// Сконструировать <see cref="StorageConnectionEditorControl"/>.
		/// </summary>
		public StorageConnectionEditorControl(StorageConnection connection, Guid _projectItemId) : this()
		{
			Constraints.CheckNotNull(connection, "connection");
			this.Connection = connection;
			this.m_connectionString = connection.ConnectionString;
			m_projectItemId = _projectItemId;
		}

		/// <summary>
		/// Редактируемое подключение.
		/// </summary>
		public StorageConnection Connection { get; private set; }

		/// <summary>
		/// Регистрация редактора изменения.
		/// </summary>
		public bool IsDirty { get; set; }

		/// <summary>
		/// Вызов справки.
		/// </summary>
		public bool IsHelpAvailable { get; private set; }

		/// <summary>
		/// Вызов справки.
		/// </summary>
		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, StorageConnectionEditorControl.HelpTopic);
		}

		/// <summary>
		/// Проверка на валидность.
		/// </summary>
		/// <param name="message">Сообщение.</param>
		/// <returns>Успех.</returns>
		public bool Validate(out string message)
		{
			var sb = new System.Text.StringBuilder();
			message = sb.ToString();
			return message.Length == 0;
		}

		/// <summary>
		/// Применить изменения.
		/// </summary>
		public void ApplyChanges()
		{
			this.Connection.Description = m_description;
			this.Connection.ConnectionString = m_connectionString;
		}

		/// <summary>
		/// Загрузка данных.
		/// </summary>
		private void StorageConnectionEditorControl_Load(object sender, EventArgs e)
		{
			// Without a connection, as after the parameterless constructor, nothing is loaded and
			// the whole control is disabled at the end of this method.
			if (this.Connection != null)
			{
				this.m_description = this.Connection.Description;
				this.m_connectionString = this.Connection.ConnectionString;
				// Setting text fires the TextChanged handlers, which mark the editor dirty; this
				// is why IsDirty is reset only at the very end of Load.
				this.m_descriptionTextBox.Text = m_description;

				if (this.Connection.ConnectionString.Equals(string.Empty))
				{
					// The substitute is kept only in the field; the connection itself changes only
					// if ApplyChanges runs.
					this.m_connectionString = PostgreSQLStorageUtilities.GetTestConnectionString();
				}

				this.m_connectionStringTextBox.Text = MaskPass(this.m_connectionString);
			}

			this.Enabled = this.Connection != null;
			this.IsDirty = false;
		}

		private string MaskPass(string connectionString)
		{
			// Everything from just after "Password=" (9 characters) to the end of the string
			// counts as the password, so "Host=h;Password=abc" becomes "Host=h;Password=******"; a
			// string without that key is returned unchanged.
			if (!string.IsNullOrEmpty(connectionString) && connectionString.Contains("Password="))
			{
				int passIndex = connectionString.IndexOf("Password=");
				string password = connectionString.Substring(passIndex + 9);
				if (!string.IsNullOrEmpty(password))
				{
					var maskingString = connectionString.Replace(password, "******");
					return maskingString;
				}
			}

			return connectionString;
		}

		/// <summary>
		/// Изменение настроек подключения.
		/// </summary>
		private void m_connectionStringTextBox_TextChanged(object sender, EventArgs e)
		{
			// The text box is read-only, so this fires only when code sets its text, as in Load or
			// after the select dialog.
			this.IsDirty = true;
		}

		/// <summary>
		/// Изменение описания.
		/// </summary>
		private void m_descriptionTextBox_TextChanged(object sender, EventArgs e)
		{
			this.m_description = this.m_descriptionTextBox.Text;
			this.IsDirty = true;
		}

		/// <summary>
		/// Нажатие кнопки выбора.
		/// </summary>
		private void m_selectButton_Click(object sender, EventArgs e)
		{
			// The dialog is seeded with the connection's stored string rather than the edited
			// field; on OK the new string is kept in the field, and only its masked form is
			// displayed.
			using (PostgreSQLConnectionStringDialog dialog = new PostgreSQLConnectionStringDialog(this.Connection.ConnectionString))
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					this.m_connectionString = dialog.ConnectionString;
					this.m_connectionStringTextBox.Text = MaskPass(m_connectionString);
				}
			}
		}

		/// <summary>
		/// Нажатие кнопки проверки подключения.
		/// </summary>
		private void m_checkButton_Click(object sender, EventArgs e)
		{
			// The check runs against Connection as stored, so an edited string is tested only
			// after ApplyChanges, and an empty stored string skips the check with no message.
			if (!string.IsNullOrEmpty(this.Connection.ConnectionString))
			{
				var check = ConnectionManager.CheckConnection(this.Connection, m_projectItemId);
				// A non-empty result from CheckConnection is shown as the error text, while an
				// empty one counts as success.
				if (!string.IsNullOrEmpty(check))
				{
					MessageBox.Show(check, Strings.CheckConnection);
				}
				else
				{
					MessageBox.Show("Проверка подключения прошла успешно", Strings.CheckConnection);
				}
			}
		}
	}
}
