/*
 * Checks that each runtime-information table in the SQL Server database exists with the expected
 * columns, and queues a drop-and-create script for any table that does not. Each CheckTable method
 * follows one pattern on the caller's SqlCommand. It counts SYSOBJECTS rows matching the table
 * name, and if the table exists, it reuses the same command through a SqlDataAdapter to read the
 * table's schema and compare each expected column's name and .NET type. Every mismatch is reported
 * through SendMessage as an alert, and any mismatch or a missing table appends one T-SQL batch to
 * queryStrings; no schema change is executed here. The methods overwrite the command's CommandText
 * and call ExecuteScalar, so the command must already have an open connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Windows.Forms;

using Ralvatix.ControlService;
using Ralvatix.PPD;
using Ralvatix.Tools;
using Ralvatix.Tools.Security;
using Ralvatix.TDS.Tools;
using OBRETIX.SecurityModule;
using MessageType = Ralvatix.TDS.Tools.CSManager.MessageType;

namespace DataBase.Tools.WT.MSSQL
{
	partial class MSSQLDBEditor : IDBEditor
	{
		#region проверка на существование и корректность таблиц с рантайм информацией и создание в случае
		/// <summary>
		/// Verifies the ComponentUI table. It passes when the table exists with GUID and GUIDcomp
		/// as Guid columns and Name, Platform, Launch and LanuchType as String columns; otherwise
		/// it appends the rebuild script. Columns beyond these six are ignored, and lengths and
		/// nullability are not compared, so a Name column of nvarchar(100) still passes.
		/// </summary>
		private void CheckTableComponentUI(SqlCommand sqlCommand, List<string> queryStrings)
		{
			// isError stays true while the table is acceptable; any failed check sets it false,
			// and false is what triggers the rebuild below.
			bool isError = true;
			// OBJECT_ID returns NULL for an unknown name, so the count is 0 when no object called
			// ComponentUI exists and 1 when one does; COUNT(*) comes back as an int, which is what
			// makes the cast valid.
			sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "ComponentUI");

			// создаем таблицу
			if ((int)sqlCommand.ExecuteScalar() == 0)
			{
				// A missing table takes the same path as a malformed one, so the queued script
				// creates it from scratch.
				isError = false;
			}
			else
			{
				// The adapter holds this same SqlCommand instance as its SelectCommand, so setting
				// CommandText on the next line, after construction, still decides what FillSchema
				// runs.
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM ComponentUI;";
					using (DataSet ds = new DataSet())
					{
						// FillSchema with SchemaType.Source reads only column metadata and loads
						// no rows, so the check costs the same for an empty table as for a large
						// one; the single SELECT yields the one table at Tables[0].
						adapter.FillSchema(ds, SchemaType.Source);

						// The || short-circuits, so the Columns indexer is reached only for a
						// column that is present. A uniqueidentifier column surfaces as
						// System.Guid, matching how GUID is created in the script.
						if (!ds.Tables[0].Columns.Contains("GUID") || ds.Tables[0].Columns["GUID"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							// Checks do not stop at the first failure. Every column is examined
							// and each bad one is reported on its own, so a table missing both
							// Name and Launch yields two alerts but only one rebuild.
							SendMessage(string.Format(Strings.UncorrectFiled, "GUID"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Name") || ds.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("GUIDcomp") || ds.Tables[0].Columns["GUIDcomp"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "GUIDcomp"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Platform") || ds.Tables[0].Columns["Platform"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Platform"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Launch") || ds.Tables[0].Columns["Launch"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Launch"), MessageType.Alert);
						}

						// The column name is compared exactly as spelled here and in the CREATE
						// script below. Both spellings must stay identical, or a freshly created
						// table would fail this check and be rebuilt on every run.
						if (!ds.Tables[0].Columns.Contains("LanuchType") || ds.Tables[0].Columns["LanuchType"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "LanuchType"), MessageType.Alert);
						}
					}
				}
			}

			// The rebuild drops any existing ComponentUI table, so the rows of a table that failed
			// a check are lost when the queued script runs.
			if (!isError)
			{
				// The batch drops the table only if it exists as a user table, recreates it, and
				// adds a primary key on GUID plus a unique constraint on Name, so no two rows can
				// share a Name.
				queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ComponentUI') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE ComponentUI

									CREATE TABLE ComponentUI ( 
										GUID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										GUIDcomp uniqueidentifier NOT NULL,
										Platform nvarchar(255) NOT NULL,
										Launch nvarchar(255) NOT NULL,
										LanuchType nvarchar(50) NOT NULL
									)			

									ALTER TABLE ComponentUI ADD CONSTRAINT PK_ComponentUI 
										PRIMARY KEY (GUID)
									
									ALTER TABLE ComponentUI
										ADD CONSTRAINT UQ_ComponentUI_GUID UNIQUE (GUID)
									
									ALTER TABLE ComponentUI
										ADD CONSTRAINT UQ_ComponentUI_Name UNIQUE (Name)
								");
			}
		}

		/// <summary>
		/// Same pattern as CheckTableComponentUI, applied to the Configurator table, with one extra
		/// column, ConfiguratorType, which must map to Int32.
		/// </summary>
		private void CheckTableConfigurator(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool isError = true;
			// The command still carries whatever text an earlier call left in it, so each method
			// sets CommandText before every execute.
			sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "Configurator");

			if ((int)sqlCommand.ExecuteScalar() == 0)
			{
				isError = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM Configurator;";
					using (DataSet ds = new DataSet())
					{
						adapter.FillSchema(ds, SchemaType.Source);

						if (!ds.Tables[0].Columns.Contains("GUID") || ds.Tables[0].Columns["GUID"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "GUID"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Name") || ds.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("GUIDcomp") || ds.Tables[0].Columns["GUIDcomp"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "GUIDcomp"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Platform") || ds.Tables[0].Columns["Platform"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Platform"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Launch") || ds.Tables[0].Columns["Launch"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Launch"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("LanuchType") || ds.Tables[0].Columns["LanuchType"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "LanuchType"), MessageType.Alert);
						}

						// ConfiguratorType is only type-checked. An existing NOT NULL int column
						// passes just like the nullable one the script creates.
						if (!ds.Tables[0].Columns.Contains("ConfiguratorType") || ds.Tables[0].Columns["ConfiguratorType"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ConfiguratorType"), MessageType.Alert);
						}
					}
				}
			}

			if (!isError)
			{
				// ConfiguratorType is the only column here created without NOT NULL, so rows may
				// leave it empty.
				queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Configurator') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE Configurator

									CREATE TABLE Configurator ( 
										GUID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										GUIDcomp uniqueidentifier NOT NULL,
										Platform nvarchar(255) NOT NULL,
										Launch nvarchar(255) NOT NULL,
										LanuchType nvarchar(50) NOT NULL,
										ConfiguratorType int
									)								

									ALTER TABLE Configurator ADD CONSTRAINT PK_Configurator 
										PRIMARY KEY (GUID)									

									ALTER TABLE Configurator
										ADD CONSTRAINT UQ_Configurator_GUID UNIQUE (GUID)									

									ALTER TABLE Configurator
										ADD CONSTRAINT UQ_Configurator_Name UNIQUE (Name)
								");
			}
		}

		/// <summary>
		/// Verifies the DataType table: GUID and ComponentGuid as Guid, Name as String, Type and
		/// IDproject as Int32, and LastAccessTime as DateTime.
		/// </summary>
		private void CheckTableDataType(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool isError = true;
			sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "DataType");

			// создаем таблицу
			if ((int)sqlCommand.ExecuteScalar() == 0)
			{
				isError = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM DataType;";
					using (DataSet ds = new DataSet())
					{
						adapter.FillSchema(ds, SchemaType.Source);

						if (!ds.Tables[0].Columns.Contains("GUID") || ds.Tables[0].Columns["GUID"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "GUID"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Name") || ds.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Type") || ds.Tables[0].Columns["Type"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Type"), MessageType.Alert);
						}

						// A SQL datetime column surfaces as System.DateTime; datetime2 and date
						// columns also map to DateTime, so they would pass this check too.
						if (!ds.Tables[0].Columns.Contains("LastAccessTime") || ds.Tables[0].Columns["LastAccessTime"].DataType != Type.GetType("System.DateTime"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "LastAccessTime"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("ComponentGuid") || ds.Tables[0].Columns["ComponentGuid"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ComponentGuid"), MessageType.Alert);
						}

						// The script creates IDproject and ComponentGuid as nullable and Type and
						// LastAccessTime as NOT NULL, but this check treats both kinds alike.
						if (!ds.Tables[0].Columns.Contains("IDproject") || ds.Tables[0].Columns["IDproject"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IDproject"), MessageType.Alert);
						}
					}
				}
			}

			if (!isError)
			{
				// DataType gets a primary key and a unique constraint on GUID only. Name carries
				// no unique constraint here, unlike in ComponentUI and Configurator.
				queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('DataType') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE DataType
									
									CREATE TABLE DataType ( 
										GUID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										Type int NOT NULL,
										LastAccessTime datetime NOT NULL,
										ComponentGuid uniqueidentifier,
										IDproject int
									)									

									ALTER TABLE DataType ADD CONSTRAINT PK_DataType 
										PRIMARY KEY (GUID)									

									ALTER TABLE DataType
										ADD CONSTRAINT UQ_DataType_GUID UNIQUE (GUID)
								");
			}
		}

		/// <summary>
		/// Verifies DataTypeAttribute, the one table in this group keyed by an integer. ID, Size,
		/// Type, Offset and TypeID must be Int32, Name String, DataTypeGuid Guid and IsDefaultValue
		/// Boolean.
		/// </summary>
		private void CheckTableDataTypeAttribute(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool isError = true;
			sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "DataTypeAttribute");

			// создаем таблицу
			if ((int)sqlCommand.ExecuteScalar() == 0)
			{
				isError = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM DataTypeAttribute;";
					using (DataSet ds = new DataSet())
					{
						adapter.FillSchema(ds, SchemaType.Source);

						// Only the Int32 type of ID is checked, not whether it is an identity
						// column, so a plain int ID passes even though the script creates an
						// identity.
						if (!ds.Tables[0].Columns.Contains("ID") || ds.Tables[0].Columns["ID"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ID"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Name") || ds.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Name"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Size") || ds.Tables[0].Columns["Size"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Size"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Type") || ds.Tables[0].Columns["Type"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Type"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("DataTypeGuid") || ds.Tables[0].Columns["DataTypeGuid"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "DataTypeGuid"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Offset") || ds.Tables[0].Columns["Offset"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Offset"), MessageType.Alert);
						}

						// A SQL bit column surfaces as System.Boolean, so IsDefaultValue must be
						// bit to pass.
						if (!ds.Tables[0].Columns.Contains("IsDefaultValue") || ds.Tables[0].Columns["IsDefaultValue"].DataType != Type.GetType("System.Boolean"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IsDefaultValue"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("TypeID") || ds.Tables[0].Columns["TypeID"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "TypeID"), MessageType.Alert);
						}
					}
				}
			}

			if (!isError)
			{
				// ID is created as identity(1,1), so the server numbers rows 1, 2, 3 and so on,
				// and inserts must leave ID out. DataTypeGuid is a plain uniqueidentifier column
				// with no foreign key constraint.
				queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('DataTypeAttribute') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE DataTypeAttribute

									CREATE TABLE DataTypeAttribute ( 
										ID int identity(1,1)  NOT NULL,
										Name nvarchar(255) NOT NULL,
										Size int NOT NULL,
										Type int NOT NULL,
										DataTypeGuid uniqueidentifier NOT NULL,
										Offset int,
										IsDefaultValue bit NOT NULL,
										TypeID int
									)
									
									ALTER TABLE DataTypeAttribute ADD CONSTRAINT PK_DataTypeAttribute 
										PRIMARY KEY (ID)
									
									ALTER TABLE DataTypeAttribute
										ADD CONSTRAINT UQ_DataTypeAttribute_ID UNIQUE (ID)
								");
			}
		}
				
		/// <summary>
		/// Verifies EditSession: ID and UserID as Guid, IPadress as String, RemotingPortType as
		/// Int32, BeginDateTime and EndDateTime as DateTime, and IsClosed as Boolean.
		/// </summary>
		private void CheckTableEditSession(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool isError = true;
			sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "EditSession");

			// создаем таблицу
			if ((int)sqlCommand.ExecuteScalar() == 0)
			{
				isError = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM EditSession;";
					using (DataSet ds = new DataSet())
					{
						adapter.FillSchema(ds, SchemaType.Source);

						if (!ds.Tables[0].Columns.Contains("ID") || ds.Tables[0].Columns["ID"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ID"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("UserID") || ds.Tables[0].Columns["UserID"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "UserID"), MessageType.Alert);
						}

						// The script creates IPadress as nchar(15). A fixed-length nchar still
						// reads back as System.String and its length is not compared here; values
						// shorter than 15 characters come back padded with trailing spaces.
						if (!ds.Tables[0].Columns.Contains("IPadress") || ds.Tables[0].Columns["IPadress"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IPadress"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("RemotingPortType") || ds.Tables[0].Columns["RemotingPortType"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "RemotingPortType"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("BeginDateTime") || ds.Tables[0].Columns["BeginDateTime"].DataType != Type.GetType("System.DateTime"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "BeginDateTime"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("EndDateTime") || ds.Tables[0].Columns["EndDateTime"].DataType != Type.GetType("System.DateTime"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "EndDateTime"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("IsClosed") || ds.Tables[0].Columns["IsClosed"].DataType != Type.GetType("System.Boolean"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "IsClosed"), MessageType.Alert);
						}						
					}
				}
			}

			if (!isError)
			{
				// The script makes EndDateTime nullable and BeginDateTime NOT NULL, so a row can
				// hold a start time with no end time yet.
				queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('EditSession') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE EditSession

									CREATE TABLE EditSession ( 
										ID uniqueidentifier NOT NULL,
										UserID uniqueidentifier NOT NULL,
										IPadress nchar(15),
										RemotingPortType int,
										BeginDateTime datetime NOT NULL,
										EndDateTime datetime,
										IsClosed bit NOT NULL,
									)									

									ALTER TABLE EditSession ADD CONSTRAINT PK_EditSession 
										PRIMARY KEY (ID)									

									ALTER TABLE EditSession
										ADD CONSTRAINT UQ_EditSession_ID UNIQUE (ID)									

									ALTER TABLE EditSession
										ADD CONSTRAINT UQ_EditSession_IDevent UNIQUE (ID)
								");
			}
		}

		/// <summary>
		/// Verifies the Event table: ID and Serious as Int32, DateTime as DateTime, SessionID as
		/// Guid, and Text, ProjectName, AppName, CompName and CompStructUnitName as String.
		/// </summary>
		private void CheckTableEvent(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool isError = true;
			sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "Event");

			// создаем таблицу
			if ((int)sqlCommand.ExecuteScalar() == 0)
			{
				isError = false;
			}
			else
			{
				using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand))
				{
					sqlCommand.CommandText = "SELECT * FROM Event;";
					using (DataSet ds = new DataSet())
					{
						adapter.FillSchema(ds, SchemaType.Source);

						// ID must be Int32, and the script creates it without identity, so every
						// insert into Event has to supply its own ID value.
						if (!ds.Tables[0].Columns.Contains("ID") || ds.Tables[0].Columns["ID"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ID"), MessageType.Alert);
						}

						// The column named DateTime is matched by that name and must also have the
						// .NET type System.DateTime.
						if (!ds.Tables[0].Columns.Contains("DateTime") || ds.Tables[0].Columns["DateTime"].DataType != Type.GetType("System.DateTime"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "DateTime"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Text") || ds.Tables[0].Columns["Text"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Text"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("ProjectName") || ds.Tables[0].Columns["ProjectName"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "ProjectName"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("AppName") || ds.Tables[0].Columns["AppName"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "AppName"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("CompName") || ds.Tables[0].Columns["CompName"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "CompName"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("CompStructUnitName") || ds.Tables[0].Columns["CompStructUnitName"].DataType != Type.GetType("System.String"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "CompStructUnitName"), MessageType.Alert);
						}

						if (!ds.Tables[0].Columns.Contains("Serious") || ds.Tables[0].Columns["Serious"].DataType != Type.GetType("System.Int32"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "Serious"), MessageType.Alert);
						}

						// SessionID is expected as Guid, the same type as EditSession.ID, but the
						// script adds no foreign key between the two tables.
						if (!ds.Tables[0].Columns.Contains("SessionID") || ds.Tables[0].Columns["SessionID"].DataType != Type.GetType("System.Guid"))
						{
							isError = false;
							SendMessage(string.Format(Strings.UncorrectFiled, "SessionID"), MessageType.Alert);
						}						
					}
				}
			}

			// As in the other checks, a missing table or any failed column queues a script that
			// drops and recreates Event, discarding its stored rows.
			if (!isError)
			{
				// Text is limited to nvarchar(1000) and is NOT NULL, while the four name columns
				// and SessionID allow NULL.
				queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Event') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE Event

									CREATE TABLE Event ( 
										ID int NOT NULL,
										DateTime datetime NOT NULL,
										Text nvarchar(1000) NOT NULL,
										ProjectName nvarchar(255),
										AppName nvarchar(255),
										CompName nvarchar(255),
										CompStructUnitName nvarchar(255),
										Serious int NOT NULL,
										SessionID uniqueidentifier,
									)

									ALTER TABLE Event ADD CONSTRAINT PK_Event 
										PRIMARY KEY (ID)

									ALTER TABLE Event
										ADD CONSTRAINT UQ_Event_ID UNIQUE (ID)
								");
			}
		}
		#endregion
	}
}
