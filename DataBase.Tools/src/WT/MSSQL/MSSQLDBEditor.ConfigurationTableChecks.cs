/*
 * Checks that six configuration tables (Hierarchy, InstanceOfComponent, Project, ProjectSchedule,
 * Role, Schedule) exist in the MS SQL database with the expected columns and column types, and
 * queues a rebuild script for any table that does not. Each check reuses the caller's open
 * SqlCommand: it counts the object in SYSOBJECTS, then reads only the column schema of the table
 * through a SqlDataAdapter wrapped around that same command. Each wrong or missing column is
 * reported through SendMessage as an error. When the table is absent or any column is wrong, a
 * T-SQL batch that drops and recreates the table is appended to the caller's list instead of being
 * run here. Each call overwrites the command's CommandText, so the caller must set it again before
 * any later use.
 */
using System.Data;
using System.Data.SqlClient;
using Ralvatix.ControlService;
using Ralvatix.TDS.Tools.CSManager;
using OBRETIX.SecurityModule;
using System.Collections.Generic;

namespace DataBase.Tools.WT.MSSQL
{
	/// <summary>
	/// Редактор БД под MS SQL
	/// </summary>
	internal partial class MSSQLDBEditor: IDBEditor
	{
		#region Конфигурация WT

		/// <summary>
		/// Checks the Hierarchy table, which is expected to have int ID, Type and IDparent columns
		/// and string Name and NameCoding columns; adds its rebuild batch to queryStrings if the
		/// check fails.
		/// </summary>
		private void CheckTableHierarchy(
			SqlCommand sqlCommand, 
			List<string> queryStrings)
		{
			// Starts as true, and any failed check sets it to false; the checks do not stop early,
			// so one run reports every bad column.
			bool bCorrect = true;
			// OBJECT_ID matches any object of that name, not only user tables, so a view with the
			// table's name also makes the count 1.
			sqlCommand.CommandText = 
				string.Format(
					"SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')",
					"Hierarchy");

			// COUNT(*) comes back as a boxed int, so the direct cast holds; 0 means no object of
			// that name exists, and no error message is sent for a missing table, only the rebuild
			// is queued.
			if ((int)(sqlCommand.ExecuteScalar()) == 0)
			{
				bCorrect = false;
			}
			else
			{
				// The adapter keeps a reference to the same SqlCommand as its select command, so
				// the CommandText set on the next line is what FillSchema runs.
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM Hierarchy;";

					using (DataSet dataset = new DataSet())
					{
						// SchemaType.Source loads the column metadata of the result without its
						// rows, giving one table at index 0; SQL int maps to Int32, nvarchar and
						// ntext to String, uniqueidentifier to Guid, bit to Boolean and datetime
						// to DateTime.
						adapter.FillSchema(dataset, SchemaType.Source);

						// The Contains test comes first and || short-circuits, so the type is read
						// only for a column that exists; the indexer gives null for an unknown
						// name.
						if (!dataset.Tables[0].Columns.Contains("ID") ||
							dataset.Tables[0].Columns["ID"].DataType != typeof(int))
						{
							bCorrect = false;
							// Names the column in the Strings.UncorrectFiled text; a column that
							// exists with the wrong type gets the same message as a missing one.
							SendMessage(string.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Type") ||
							dataset.Tables[0].Columns["Type"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Type"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("IDparent") ||
							dataset.Tables[0].Columns["IDparent"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IDparent"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Name") ||
							dataset.Tables[0].Columns["Name"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("NameCoding") ||
							dataset.Tables[0].Columns["NameCoding"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "NameCoding"), MessageType.Error);
						}
					}
				}
			}

			// Reached both for a missing table and for a table with at least one bad column; a
			// correct table adds nothing to the list.
			if (bCorrect == false)
			{
				// The batch drops the table only if it is a user table, so any rows it held are
				// lost when the batch runs; ID is an identity starting at 1 and stepping by 1,
				// with a primary key and a separate unique constraint on it.
				queryStrings.Add(
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Hierarchy') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE Hierarchy

									CREATE TABLE Hierarchy ( 
										ID int identity(1,1)  NOT NULL,
										Type int NOT NULL,
										IDparent int NOT NULL,
										Name nvarchar(255) NOT NULL,
										NameCoding nvarchar(255),
									)			

									ALTER TABLE Hierarchy ADD CONSTRAINT PK_Vertex 
										PRIMARY KEY (ID)									

									ALTER TABLE Hierarchy
										ADD CONSTRAINT UQ_Vertex_ID UNIQUE (ID)
								");
			}
		}
		/// <summary>
		/// Checks the InstanceOfComponent table: Guid GUID, GUIDcomp, EditSessionGUID, ParentGUID
		/// and LastEditUserSessionId columns, string Name and SavedData, and int IDproject; queues
		/// its rebuild batch on failure.
		/// </summary>
		private void CheckTableInstanceOfComponent(
			SqlCommand sqlCommand, 
			List<string> queryStrings)
		{
			bool bCorrect = true;
			sqlCommand.CommandText = 
				string.Format(
					"SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')",
					"InstanceOfComponent");

			// As in the other checks, a zero count skips the schema read and goes straight to
			// queuing the rebuild.
			if ((int)(sqlCommand.ExecuteScalar()) == 0)
			{
				bCorrect = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM InstanceOfComponent;";

					using (DataSet dataset = new DataSet())
					{
						// Only column types are compared here; nullability, length and keys in the
						// live table are not checked, so a table that differs only in those
						// passes.
						adapter.FillSchema(dataset, SchemaType.Source);

						// GUID is the key of the recreated table, so its type must be Guid, which
						// uniqueidentifier maps to.
						if (!dataset.Tables[0].Columns.Contains("GUID") ||
							dataset.Tables[0].Columns["GUID"].DataType != typeof(System.Guid))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "GUID"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Name") ||
							dataset.Tables[0].Columns["Name"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("GUIDcomp") ||
							dataset.Tables[0].Columns["GUIDcomp"].DataType != typeof(System.Guid))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "GUIDcomp"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("IDproject") ||
							dataset.Tables[0].Columns["IDproject"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IDproject"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("EditSessionGUID") ||
							dataset.Tables[0].Columns["EditSessionGUID"].DataType != typeof(System.Guid))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "EditSessionGUID"), MessageType.Error);
						}
						// SavedData is ntext in the rebuild script, which still reads back as
						// String, so this check passes for the recreated table.
						if (!dataset.Tables[0].Columns.Contains("SavedData") ||
							dataset.Tables[0].Columns["SavedData"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "SavedData"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("ParentGUID") ||
							dataset.Tables[0].Columns["ParentGUID"].DataType != typeof(System.Guid))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ParentGUID"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("LastEditUserSessionId") ||
							dataset.Tables[0].Columns["LastEditUserSessionId"].DataType != typeof(System.Guid))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "LastEditUserSessionId"), MessageType.Error);
						}
					}
				}
			}

			// If only one of the eight columns is wrong, the whole table is still dropped and
			// recreated rather than altered.
			if (bCorrect == false)
			{
				// GUID has no default in the script, so inserts into the recreated table must
				// supply it; only IDproject, Name and GUIDcomp besides it are NOT NULL.
				queryStrings.Add(
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('InstanceOfComponent') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE InstanceOfComponent

									CREATE TABLE InstanceOfComponent ( 
										GUID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										GUIDcomp uniqueidentifier NOT NULL,
										IDproject int NOT NULL,
										EditSessionGUID uniqueidentifier,
										SavedData ntext,
										ParentGUID uniqueidentifier,
										LastEditUserSessionId uniqueidentifier,
									)	

									ALTER TABLE InstanceOfComponent ADD CONSTRAINT PK_CompInstance 
										PRIMARY KEY (GUID)
									
									ALTER TABLE InstanceOfComponent
										ADD CONSTRAINT UQ_CompInstance_GUID UNIQUE (GUID)
								");
			}
		}
		/// <summary>
		/// Checks the Project table against fourteen expected columns, mixing int, string and bool
		/// types; queues its rebuild batch on failure.
		/// </summary>
		private void CheckTableProject(
			SqlCommand sqlCommand, 
			List<string> queryStrings)
		{
			bool bCorrect = true;
			sqlCommand.CommandText = 
				string.Format(
					"SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')",
					"Project");

			// Example: with no Project table the count is 0, no column messages are sent and the
			// full create script below is added once.
			if ((int)(sqlCommand.ExecuteScalar()) == 0)
			{
				bCorrect = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM Project;";

					using (DataSet dataset = new DataSet())
					{
						// Example: a Project table that has every column except HTTPPort sends one
						// error naming HTTPPort, sets bCorrect to false and queues the rebuild.
						adapter.FillSchema(dataset, SchemaType.Source);

						if (!dataset.Tables[0].Columns.Contains("ID") ||
							dataset.Tables[0].Columns["ID"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Name") ||
							dataset.Tables[0].Columns["Name"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("UserName") ||
							dataset.Tables[0].Columns["UserName"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "UserName"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Description") ||
							dataset.Tables[0].Columns["Description"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Description"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("State") ||
							dataset.Tables[0].Columns["State"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "State"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("IconFileName") ||
							dataset.Tables[0].Columns["IconFileName"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IconFileName"), MessageType.Error);
						}
						// bit columns read back as Boolean, so IsAutoExitSupport and the two
						// access flags are compared against bool.
						if (!dataset.Tables[0].Columns.Contains("IsAutoExitSupport") ||
							dataset.Tables[0].Columns["IsAutoExitSupport"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IsAutoExitSupport"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("IPCPortName") ||
							dataset.Tables[0].Columns["IPCPortName"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IPCPortName"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("TCPIPPortName") ||
							dataset.Tables[0].Columns["TCPIPPortName"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "TCPIPPortName"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("HTTPPortName") ||
							dataset.Tables[0].Columns["HTTPPortName"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "HTTPPortName"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("IsUserTCPAccess") ||
							dataset.Tables[0].Columns["IsUserTCPAccess"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IsUserTCPAccess"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("IsUserHTTPAccess") ||
							dataset.Tables[0].Columns["IsUserHTTPAccess"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IsUserHTTPAccess"), MessageType.Error);
						}
						// TCPPort and HTTPPort are nullable int in the script; nullability does
						// not change the reported type, so they still compare as int.
						if (!dataset.Tables[0].Columns.Contains("TCPPort") ||
							dataset.Tables[0].Columns["TCPPort"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "TCPPort"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("HTTPPort") ||
							dataset.Tables[0].Columns["HTTPPort"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "HTTPPort"), MessageType.Error);
						}
					}
				}
			}

			// The same all-or-nothing rule as the other tables applies: any single failure queues
			// the drop-and-create batch.
			if (bCorrect == false)
			{
				// Besides the identity key on ID, Name and UserName each get their own unique
				// constraint, so two projects cannot share either value; State and the bit flags
				// default to 0.
				queryStrings.Add(
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Project') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE Project

									CREATE TABLE Project ( 
										ID int identity(1,1)  NOT NULL,
										Name nvarchar(255) NOT NULL,
										UserName nvarchar(255) NOT NULL,
										Description nvarchar(255),
										State int DEFAULT 0 NOT NULL,
										IconFileName nvarchar(255),
										IsAutoExitSupport bit DEFAULT 0,
										IPCPortName nvarchar(255),
										TCPIPPortName nvarchar(255),
										HTTPPortName nvarchar(255),
										IsUserTCPAccess bit DEFAULT 0,
										IsUserHTTPAccess bit DEFAULT 0,
										TCPPort int,
										HTTPPort int
									)									

									ALTER TABLE Project ADD CONSTRAINT PK_Project 
										PRIMARY KEY (ID)									

									ALTER TABLE Project
										ADD CONSTRAINT UQ_Project_ID UNIQUE (ID)									

									ALTER TABLE Project
										ADD CONSTRAINT UQ_Project_Name UNIQUE (Name)									

									ALTER TABLE Project
										ADD CONSTRAINT UQ_Project_UserName UNIQUE (UserName)
								");
			}
		}
		/// <summary>
		/// Checks the ProjectSchedule table, which needs int ScheduleID and IDProject columns;
		/// queues its rebuild batch on failure.
		/// </summary>
		private void CheckTableProjectSchedule(
			SqlCommand sqlCommand, 
			List<string> queryStrings)
		{
			bool bCorrect = true;
			sqlCommand.CommandText = 
				string.Format(
					"SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')",
					"ProjectSchedule");

			if ((int)(sqlCommand.ExecuteScalar()) == 0)
			{
				bCorrect = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM ProjectSchedule;";

					using (DataSet dataset = new DataSet())
					{
						// Only the two key columns are checked, so extra columns in an existing
						// table do not fail the check.
						adapter.FillSchema(dataset, SchemaType.Source);

						if (!dataset.Tables[0].Columns.Contains("ScheduleID") ||
							dataset.Tables[0].Columns["ScheduleID"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ScheduleID"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("IDProject") ||
							dataset.Tables[0].Columns["IDProject"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IDProject"), MessageType.Error);
						}
					}
				}
			}

			if (bCorrect == false)
			{
				// Neither column is an identity; the composite primary key allows a schedule to
				// pair with many projects but each ScheduleID and IDProject pair only once.
				queryStrings.Add(
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ProjectSchedule') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE ProjectSchedule

									CREATE TABLE ProjectSchedule ( 
										ScheduleID int NOT NULL,
										IDProject int NOT NULL
									)
									
									ALTER TABLE ProjectSchedule ADD CONSTRAINT PK_ProjectSchedule 
										PRIMARY KEY (ScheduleID, IDProject)
								");
			}
		}
		/// <summary>
		/// Checks the Role table for a Guid ID, string Name and Description, and a bool System
		/// column; queues its rebuild batch on failure.
		/// </summary>
		private void CheckTableRole(
			SqlCommand sqlCommand, 
			List<string> queryStrings)
		{
			bool bCorrect = true;
			sqlCommand.CommandText = 
				string.Format(
					"SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')",
					"Role");

			if ((int)(sqlCommand.ExecuteScalar()) == 0)
			{
				bCorrect = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM Role;";

					using (DataSet dataset = new DataSet())
					{
						// The table name in the query is not bracketed; the schema read runs
						// whatever the server resolves Role to.
						adapter.FillSchema(dataset, SchemaType.Source);

						if (!dataset.Tables[0].Columns.Contains("ID") ||
							dataset.Tables[0].Columns["ID"].DataType != typeof(System.Guid))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Name") ||
							dataset.Tables[0].Columns["Name"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Description") ||
							dataset.Tables[0].Columns["Description"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Description"), MessageType.Error);
						}
						// System must come back as Boolean, matching the bit NOT NULL column in
						// the script.
						if (!dataset.Tables[0].Columns.Contains("System") ||
							dataset.Tables[0].Columns["System"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "System"), MessageType.Error);
						}
					}
				}
			}

			if (bCorrect == false)
			{
				// ID is a uniqueidentifier with no default, so rows must be inserted with an
				// explicit ID; Name is unique, so two roles cannot share a name.
				queryStrings.Add(
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Role') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE Role

									CREATE TABLE Role ( 
										ID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										Description nvarchar(255),
										System bit NOT NULL,
									)									

									ALTER TABLE Role ADD CONSTRAINT PK_Role 
										PRIMARY KEY (ID)									

									ALTER TABLE Role
										ADD CONSTRAINT UQ_Role_ID UNIQUE (ID)									

									ALTER TABLE Role
										ADD CONSTRAINT UQ_Role_Name UNIQUE (Name)
								");
			}
		}
		/// <summary>
		/// Checks the Schedule table for int ID, string Name, five bool flags and two DateTime
		/// columns; queues its rebuild batch on failure.
		/// </summary>
		private void CheckTableSchedule(
			SqlCommand sqlCommand, 
			List<string> queryStrings)
		{
			bool bCorrect = true;
			sqlCommand.CommandText = 
				string.Format(
					"SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')",
					"Schedule");

			if ((int)(sqlCommand.ExecuteScalar()) == 0)
			{
				bCorrect = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM Schedule;";

					using (DataSet dataset = new DataSet())
					{
						// Columns are looked up by name, so their order in the live table does not
						// matter, which is why Repeat can come last in the script but be checked
						// before the dates.
						adapter.FillSchema(dataset, SchemaType.Source);

						if (!dataset.Tables[0].Columns.Contains("ID") ||
							dataset.Tables[0].Columns["ID"].DataType != typeof(int))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Name") ||
							dataset.Tables[0].Columns["Name"].DataType != typeof(string))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Enable") ||
							dataset.Tables[0].Columns["Enable"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Enable"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Started") ||
							dataset.Tables[0].Columns["Started"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Started"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("AutoStart") ||
							dataset.Tables[0].Columns["AutoStart"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "AutoStart"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("AutoStop") ||
							dataset.Tables[0].Columns["AutoStop"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "AutoStop"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("Repeat") ||
							dataset.Tables[0].Columns["Repeat"].DataType != typeof(bool))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Repeat"), MessageType.Error);
						}
						// datetime columns read back as DateTime; StartDateTime and StopDateTime
						// are nullable in the script, and that does not affect this comparison.
						if (!dataset.Tables[0].Columns.Contains("StartDateTime") ||
							dataset.Tables[0].Columns["StartDateTime"].DataType != typeof(System.DateTime))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "StartDateTime"), MessageType.Error);
						}
						if (!dataset.Tables[0].Columns.Contains("StopDateTime") ||
							dataset.Tables[0].Columns["StopDateTime"].DataType != typeof(System.DateTime))
						{
							bCorrect = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "StopDateTime"), MessageType.Error);
						}
					}
				}
			}

			if (bCorrect == false)
			{
				// Enable, Started, AutoStart and AutoStop are NOT NULL bits with no default, so
				// inserts must give all four; Repeat and both dates may be left null, and Name is
				// unique.
				queryStrings.Add(
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Schedule') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE Schedule

									CREATE TABLE Schedule ( 
										ID int identity(1,1)  NOT NULL,
										Name nvarchar(255) NOT NULL,
										Enable bit NOT NULL,
										Started bit NOT NULL,
										AutoStart bit NOT NULL,
										AutoStop bit NOT NULL,
										StartDateTime datetime,
										StopDateTime datetime,
										Repeat bit
									)									

									ALTER TABLE Schedule ADD CONSTRAINT PK_Schedule 
										PRIMARY KEY (ID)									

									ALTER TABLE Schedule
										ADD CONSTRAINT UQ_Schedule_ID UNIQUE (ID)									

									ALTER TABLE Schedule
										ADD CONSTRAINT UQ_Schedule_Name UNIQUE (Name)
								");
			}
		}

		#endregion
	}
}
