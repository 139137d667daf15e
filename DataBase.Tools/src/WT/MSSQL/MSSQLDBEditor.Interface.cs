/*
 * Carries out the database-level operations: create, check or repair, delete and clear. Each
 * public operation passes a lambda to Run, which opens a connection to master, gives the lambda
 * one command and turns any exception into messages and WorkResult.Error. CheckDB gets repair
 * scripts from CheckTables and, when restoreDB is true, runs them between DropRelation and
 * CreateRelation. The database name used by every statement is taken from ConnectionString when it
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CSManager = Ralvatix.TDS.Tools.CSManager;

namespace DataBase.Tools.WT.MSSQL
{
	/// <summary>
	/// Открытая часть редактора БД контрольного сервера на MSSQL (IDBEditor).
	/// </summary>
	internal partial class MSSQLDBEditor : IDBEditor
	{
		/// <summary>
		/// ClearTable deletes rows from these tables in this array order.
		/// </summary>
		private static readonly string[] TableNames =
			{
				"ActionPermission", "AdditionalInformation", "AdditionalProjectInfo", "AttributeDictionary",
				"Component", "ComponentLink", "ComponentUI", "Configurator", "CSSettings", "DataType",
				"DataTypeAttribute", "EditSession", "Event", "Hierarchy", "InstanceOfComponent", "Project",
				"ProjectSchedule", "Role", "Schedule", "tblInput", "tblOutput", "tblRegister", "tblUser",
				"UserRole", "VisualService"
			};

		/// <summary>
		/// Строка подключения к базе; имя базы берётся из неё.
		/// </summary>
		public string ConnectionString
		{
			get { return _connectionString; }
			set
			{
				// A null or empty value is ignored, so the previous connection string and database
				// name stay in effect.
				if (!String.IsNullOrEmpty(value))
				{
					_connectionString = value;
					// The database name comes from the Initial Catalog part, so "Initial
					// Catalog=WT" gives _dbName "WT".
					_dbName = new SqlConnectionStringBuilder(value).InitialCatalog;
				}
			}
		}

		/// <summary>
		/// Функция обратного вызова для передачи сообщений
		/// </summary>
		public CSManager.SendMessageDelegate SendMessageFunction
		{
			get { return _sendMessage; }
			set { _sendMessage = value; }
		}

		public WorkResult CreateDB()
		{
			return Run(Strings.DBCreateError, sqlCommand =>
				{
					// If the database already exists, no tables are created and Exists is
					// returned.
					if (DBExists(sqlCommand))
					{
						SendMessage(Strings.DBExists, CSManager.MessageType.Alert);
						return WorkResult.Exists;
					}
					CreateTables(sqlCommand);
					SendMessage(Strings.DBCreateComplete, CSManager.MessageType.Information);
					return WorkResult.Complete;
				});
		}

		public WorkResult CheckDB(bool restoreDB)
		{
			return Run(Strings.DBCheckError, sqlCommand =>
				{
					if (!DBExists(sqlCommand))
					{
						SendMessage(Strings.DBNotExists, CSManager.MessageType.Alert);
						return WorkResult.NotExists;
					}
					// The command was opened on master, so it must switch to the target database
					// before the tables are checked.
					UseDataBase(sqlCommand);
					List<string> queryStrings = CheckTables(sqlCommand);
					if (queryStrings.Count == 0)
					{
						SendMessage(Strings.DBCheckComplete, CSManager.MessageType.Information);
						return WorkResult.Complete;
					}
					// Without restore, any queued script means the check failed, and the database
					// is left unchanged.
					if (!restoreDB)
					{
						SendMessage(Strings.DBCheckError, CSManager.MessageType.Error);
						return WorkResult.Error;
					}
					SendMessage(Strings.DBRestoreCheck, CSManager.MessageType.Information);
					// Relations are removed before the queued drop-and-create scripts run and are
					// restored after them.
					DropRelation(sqlCommand);
					foreach (string query in queryStrings)
					{
						sqlCommand.CommandText = query;
						sqlCommand.ExecuteNonQuery();
					}
					CreateRelation(sqlCommand);
					SendMessage(Strings.DBCheckComplete, CSManager.MessageType.Information);
					return WorkResult.Complete;
				});
		}

		public WorkResult DeleteDB()
		{
			return Run(Strings.UnidentifiedError, sqlCommand =>
				{
					if (!DBExists(sqlCommand))
					{
						SendMessage(Strings.DBNotExists, CSManager.MessageType.Alert);
						return WorkResult.NotExists;
					}
					// This runs on the master connection with no USE, so the database being
					// dropped is not the session's current database.
					sqlCommand.CommandText = "DROP DATABASE [" + _dbName + "];";
					sqlCommand.ExecuteNonQuery();
					SendMessage(Strings.DBDeleted, CSManager.MessageType.Information);
					return WorkResult.Complete;
				});
		}

		public WorkResult ClearDB()
		{
			return Run(Strings.DBCleanError, sqlCommand =>
				{
					if (!DBExists(sqlCommand))
					{
						SendMessage(Strings.DBNotExists, CSManager.MessageType.Alert);
						return WorkResult.NotExists;
					}
					// The steps run in this order: select the database, drop relations, delete
					// rows, recreate relations, then run AfterCreate.
					UseDataBase(sqlCommand);
					DropRelation(sqlCommand);
					ClearTable(sqlCommand);
					CreateRelation(sqlCommand);
					AfterCreate(sqlCommand);
					SendMessage(Strings.DBCleanComplete, CSManager.MessageType.Information);
					return WorkResult.Complete;
				});
		}

		/// <summary>
		/// Выполняет действие на подключении к master; ошибки сообщаются и дают WorkResult.Error.
		/// </summary>
		private WorkResult Run(string errorMessage, Func<SqlCommand, WorkResult> action)
		{
			try
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_connectionString);
				// Run always starts on master so that the lambdas can check for, create or drop
				// the target database. UseDataBase switches to the target database where a lambda
				// needs it.
				builder.InitialCatalog = "master";
				using (SqlConnection sqlConnection = new SqlConnection(builder.ConnectionString))
				{
					sqlConnection.Open();
					using (SqlCommand sqlCommand = sqlConnection.CreateCommand())
						return action(sqlCommand);
				}
			}
			catch (SqlException ex)
			{
				// Each caught exception sends two messages: first the exception's own text, then
				// errorMessage. The caller then gets WorkResult.Error.
				SendMessage(string.Format(Strings.SqlQueryException, ex.Message, _dbName), CSManager.MessageType.Error);
			}
			catch (Exception ex)
			{
				SendMessage(string.Format(Strings.UnidentifiedError, ex.Message), CSManager.MessageType.Error);
			}
			SendMessage(errorMessage, CSManager.MessageType.Error);
			return WorkResult.Error;
		}

		/// <summary>
		/// Удаляет строки всех таблиц; связи должны быть сняты заранее.
		/// </summary>
		internal void ClearTable(SqlCommand sqlCommand)
		{
			foreach (string tableName in TableNames)
			{
				sqlCommand.CommandText = "DELETE FROM [" + tableName + "];";
				sqlCommand.ExecuteNonQuery();
			}
		}

		private void UseDataBase(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "USE [" + _dbName + "];";
			sqlCommand.ExecuteNonQuery();
		}

		private void SendMessage(string message, CSManager.MessageType messageType)
		{
			// When no callback is set, messages are dropped without any error.
			if (_sendMessage != null)
				_sendMessage(message, messageType);
		}
	}
}
