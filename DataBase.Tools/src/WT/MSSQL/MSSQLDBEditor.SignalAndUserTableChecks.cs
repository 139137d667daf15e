/*
 * Checks that seven SQL Server tables (tblInput, tblOutput, tblRegister, tblUser, UserRole,
 * VisualService and CSSettings) exist with the expected column names and .NET column types, and
 * queues a drop-and-create script for each table that is missing or does not match. Each check
 * method reuses one shared SqlCommand by overwriting its CommandText. It first counts the object
 * in dbo.SYSOBJECTS. If the object exists, it reads the table's column layout through
 * SqlDataAdapter.FillSchema and compares names and types, reporting each mismatch through
 * SendMessage. The scripts are only appended to queryStrings and not run here. DBExists looks up
 * _dbName in master.dbo.sysdatabases through a temporary parameter and removes that parameter
 * afterwards, so the shared command's parameter collection is left as it was.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.CSManager;

namespace DataBase.Tools.WT.MSSQL
{
	internal partial class MSSQLDBEditor:IDBEditor
	{
		/// <summary>
		/// Gets its result in two stages. A zero object count skips the column checks and queues
		/// the script at once. Otherwise each of the four columns is checked in turn. Only column
		/// names and .NET types are compared: extra columns, nullability, string lengths and
		/// constraints are not. So a table whose ID is a Guid and which has additional columns
		/// still passes.
		/// </summary>
		private void CheckTabletblInput(SqlCommand sqlCommand, List<string> queryStrings)
		{
			// Starts true and is cleared by a missing object or by any failing column check. When
			// it stays true, nothing is queued for this table.
			bool exist = true;
			// OBJECT_ID matches any schema-scoped object with this name, not only user tables. The
			// IsUserTable test appears only in the drop guard of the script below.
			sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "tblInput");
			// COUNT(*) comes back as an int, so the unboxing cast holds. Zero means no object of
			// that name exists.
			if (((Int32)sqlCommand.ExecuteScalar()) == 0)		
				exist = false;		
			else
			{
				// The adapter takes this same command as its SelectCommand. Because the adapter
				// holds the command object itself, setting CommandText on the next line still
				// changes what FillSchema runs.
				using ( SqlDataAdapter sda = new SqlDataAdapter(sqlCommand) )
				{
					sqlCommand.CommandText = "SELECT * FROM tblInput;";
					using ( DataSet ds = new  DataSet() )
					{
						// FillSchema with SchemaType.Source loads column definitions but no rows
						// into ds.Tables[0]. It maps uniqueidentifier to Guid and both nvarchar
						// and ntext to String, which is why SavedData is expected as String.
						sda.FillSchema(ds, SchemaType.Source);
						// Contains is tested first, and || short-circuits. The Columns["ID"]
						// indexer, which yields null for an unknown name, is therefore only
						// dereferenced when the column is present.
						if (!ds.Tables[0].Columns.Contains("ID") || (ds.Tables[0].Columns["ID"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							// One error message is sent per failing column, and the remaining
							// checks still run. For example, a table lacking both Name and
							// GUIDcomp produces two messages but still only one queued script.
							SendMessage( String.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Name") || (ds.Tables[0].Columns["Name"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("SavedData") || (ds.Tables[0].Columns["SavedData"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "SavedData"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("GUIDcomp") || (ds.Tables[0].Columns["GUIDcomp"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "GUIDcomp"), MessageType.Error);
						}

					}
				}
			}

			// The queued script drops tblInput only if it is a user table, then recreates it and
			// adds the primary key and a unique constraint on ID. Running it discards every row
			// already in an existing but mismatched table.
			if (!exist)
			{
				queryStrings.Add (
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblInput') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE tblInput

									CREATE TABLE tblInput ( 
										ID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										SavedData ntext,
										GUIDcomp uniqueidentifier NOT NULL,
									)								

									ALTER TABLE tblInput ADD CONSTRAINT PK_Input 
										PRIMARY KEY (ID)								

									ALTER TABLE tblInput
										ADD CONSTRAINT UQ_Input_ID UNIQUE (ID)
								");
			}
		}

		/// <summary>
		/// Follows the same steps as the tblInput check, with the same four columns and types; only
		/// the table and constraint names differ. A change to the column set has to be made in both
		/// the checks and the CREATE TABLE script, or the table will be rebuilt on every run.
		/// </summary>
		private void CheckTabletblOutput(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool exist = true;
			sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "tblOutput");
			// A zero count means tblOutput is absent, and the script is queued without reading any
			// schema.
			if (((Int32)sqlCommand.ExecuteScalar()) == 0)		
				exist = false;		
			else
			{
				using ( SqlDataAdapter sda = new SqlDataAdapter(sqlCommand) )
				{
					sqlCommand.CommandText = "SELECT * FROM tblOutput;";
					using ( DataSet ds = new  DataSet() )
					{
						// Tables[0] is the single table that FillSchema builds from the one SELECT
						// statement.
						sda.FillSchema(ds, SchemaType.Source);
						if (!ds.Tables[0].Columns.Contains("ID") || (ds.Tables[0].Columns["ID"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Name") || (ds.Tables[0].Columns["Name"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("SavedData") || (ds.Tables[0].Columns["SavedData"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "SavedData"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("GUIDcomp") || (ds.Tables[0].Columns["GUIDcomp"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "GUIDcomp"), MessageType.Error);
						}

					}
				}
			}

			// The queued script recreates tblOutput with PK_Output and UQ_Output_ID. As with
			// tblInput, any existing rows are dropped along with the table.
			if (!exist)
			{
				queryStrings.Add (
					@"
										IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblOutput') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
											DROP TABLE tblOutput

										CREATE TABLE tblOutput ( 
											ID uniqueidentifier NOT NULL,
											Name nvarchar(255) NOT NULL,
											SavedData ntext,
											GUIDcomp uniqueidentifier NOT NULL,
										)										

										ALTER TABLE tblOutput ADD CONSTRAINT PK_Output 
											PRIMARY KEY (ID)										

										ALTER TABLE tblOutput
											ADD CONSTRAINT UQ_Output_ID UNIQUE (ID)
								");
			}
		}

		/// <summary>
		/// Checks tblRegister with the same four columns and the same two-stage flow as tblInput
		/// and tblOutput. Its script uses the constraint names PK_tblRegister and
		/// UQ_tblRegister_ID.
		/// </summary>
		private void CheckTabletblRegister(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool exist = true;
			sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "tblRegister");
			if (((Int32)sqlCommand.ExecuteScalar()) == 0)		
				exist = false;		
			else
			{
				using ( SqlDataAdapter sda = new SqlDataAdapter(sqlCommand) )
				{
					sqlCommand.CommandText = "SELECT * FROM tblRegister;";
					using ( DataSet ds = new  DataSet() )
					{
						// The expected types follow the FillSchema mapping: uniqueidentifier
						// becomes Guid, and nvarchar and ntext both become String.
						sda.FillSchema(ds, SchemaType.Source);
						if (!ds.Tables[0].Columns.Contains("ID") || (ds.Tables[0].Columns["ID"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Name") || (ds.Tables[0].Columns["Name"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Name"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("SavedData") || (ds.Tables[0].Columns["SavedData"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "SavedData"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("GUIDcomp") || (ds.Tables[0].Columns["GUIDcomp"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "GUIDcomp"), MessageType.Error);
						}

					}
				}
			}

			// A missing table and a mismatched table both lead here and receive the same
			// drop-and-create script.
			if (!exist)
			{
				queryStrings.Add (
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblRegister') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE tblRegister

									CREATE TABLE tblRegister ( 
										ID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										SavedData ntext,
										GUIDcomp uniqueidentifier NOT NULL,
									)								

									ALTER TABLE tblRegister ADD CONSTRAINT PK_tblRegister 
										PRIMARY KEY (ID)								

									ALTER TABLE tblRegister
										ADD CONSTRAINT UQ_tblRegister_ID UNIQUE (ID)
								");
			}
		}

		/// <summary>
		/// Checks seven columns of tblUser. The two bit columns, System and Enable, map to Boolean.
		/// Login and Password are created as nvarchar(16), but their length is not compared, so an
		/// existing table with wider columns of the right type passes unchanged.
		/// </summary>
		private void CheckTabletblUser(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool exist = true;
			sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "tblUser");
			if (((Int32)sqlCommand.ExecuteScalar()) == 0)		
				exist = false;		
			else
			{
				using ( SqlDataAdapter sda = new SqlDataAdapter(sqlCommand) )
				{
					sqlCommand.CommandText = "SELECT * FROM tblUser;";
					using ( DataSet ds = new  DataSet() )
					{
						// All seven column checks below run against the schema loaded here, and
						// each failing column sends its own message.
						sda.FillSchema(ds, SchemaType.Source);
						if (!ds.Tables[0].Columns.Contains("ID") || (ds.Tables[0].Columns["ID"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "ID"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Login") || (ds.Tables[0].Columns["Login"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Login"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Password") || (ds.Tables[0].Columns["Password"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Password"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("FullName") || (ds.Tables[0].Columns["FullName"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "FullName"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Description") || (ds.Tables[0].Columns["Description"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Description"), MessageType.Error);
						}
						// "System" here is a column name passed as a string, so it does not clash
						// with the System namespace used in the type lookup.
						if (!ds.Tables[0].Columns.Contains("System") || (ds.Tables[0].Columns["System"].DataType != System.Type.GetType("System.Boolean")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "System"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Enable") || (ds.Tables[0].Columns["Enable"].DataType != System.Type.GetType("System.Boolean")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Enable"), MessageType.Error);
						}
					}
				}
			}

			// Besides the primary key and a unique constraint on ID, the script makes Login
			// unique. In a rebuilt table, inserting a second user with an existing Login fails.
			if (!exist)
			{
				queryStrings.Add (
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblUser') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE tblUser

									CREATE TABLE tblUser ( 
										ID uniqueidentifier NOT NULL,
										Login nvarchar(16) NOT NULL,
										Password nvarchar(16) NOT NULL,
										FullName nvarchar(255) NOT NULL,
										Description nvarchar(255),
										System bit NOT NULL,
										Enable bit NOT NULL,
									)								

									ALTER TABLE tblUser ADD CONSTRAINT PK_User 
										PRIMARY KEY (ID)								

									ALTER TABLE tblUser
										ADD CONSTRAINT UQ_tblUser_ID UNIQUE (ID)								

									ALTER TABLE tblUser
										ADD CONSTRAINT UQ_User_Login UNIQUE (Login)
								");
			}
		}

		/// <summary>
		/// Checks that UserRole has exactly the two Guid columns it needs, RoleID and UserID. Extra
		/// columns are not inspected.
		/// </summary>
		private void CheckTableUserRole(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool exist = true;
			sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "UserRole");
			if (((Int32)sqlCommand.ExecuteScalar()) == 0)		
				exist = false;		
			else
			{
				using ( SqlDataAdapter sda = new SqlDataAdapter(sqlCommand) )
				{
					sqlCommand.CommandText = "SELECT * FROM UserRole;";
					using ( DataSet ds = new  DataSet() )
					{
						sda.FillSchema(ds, SchemaType.Source);
						if (!ds.Tables[0].Columns.Contains("RoleID") || (ds.Tables[0].Columns["RoleID"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "RoleID"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("UserID") || (ds.Tables[0].Columns["UserID"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "UserID"), MessageType.Error);
						}
					}
				}
			}

			// The rebuilt table gets a composite primary key on (RoleID, UserID). Each user–role
			// pair can then appear only once, while a user may still hold several roles.
			if (!exist)
			{
				queryStrings.Add (
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('UserRole') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE UserRole

									CREATE TABLE UserRole ( 
										RoleID uniqueidentifier NOT NULL,
										UserID uniqueidentifier NOT NULL
									)									
									
									ALTER TABLE UserRole ADD CONSTRAINT PK_UserRole 
										PRIMARY KEY (RoleID, UserID)
								");
			}
		}

		/// <summary>
		/// Checks VisualService for a Guid column named GUID and four String columns. Platform and
		/// Launch are compared by type only, the same as the other text columns.
		/// </summary>
		private void CheckTableVisualService(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool exist = true;
			sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "VisualService");
			if (((Int32)sqlCommand.ExecuteScalar()) == 0)		
				exist = false;		
			else
			{
				using ( SqlDataAdapter sda = new SqlDataAdapter(sqlCommand) )
				{
					sqlCommand.CommandText = "SELECT * FROM VisualService;";
					using ( DataSet ds = new  DataSet() )
					{
						sda.FillSchema(ds, SchemaType.Source);
						if (!ds.Tables[0].Columns.Contains("GUID") || (ds.Tables[0].Columns["GUID"].DataType != System.Type.GetType("System.Guid")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "GUID"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("ServiceName") || (ds.Tables[0].Columns["ServiceName"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "ServiceName"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("VisualName") || (ds.Tables[0].Columns["VisualName"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "VisualName"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Platform") || (ds.Tables[0].Columns["Platform"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Platform"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("Launch") || (ds.Tables[0].Columns["Launch"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "Launch"), MessageType.Error);
						}
					}
				}
			}

			// The script keys the table on GUID and makes ServiceName unique, so two rows cannot
			// share a service name in a rebuilt table.
			if (!exist)
			{
				queryStrings.Add (
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('VisualService') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE VisualService

									CREATE TABLE VisualService ( 
										GUID uniqueidentifier NOT NULL,
										ServiceName nvarchar(255) NOT NULL,
										VisualName nvarchar(255) NOT NULL,
										Platform nvarchar(255) NOT NULL,
										Launch nvarchar(255) NOT NULL
									)
									
									ALTER TABLE VisualService ADD CONSTRAINT PK_VisualService 
										PRIMARY KEY (GUID)
									
									ALTER TABLE VisualService
										ADD CONSTRAINT UQ_VisualService_ServiceName UNIQUE (ServiceName)
									
									ALTER TABLE VisualService
										ADD CONSTRAINT UQ_VisualService_GUID UNIQUE (GUID)
								");
			}
		}

		/// <summary>
		/// Checks CSSettings for two String columns, OptionsName and OptionsValue.
		/// </summary>
		private void CheckTableCSSettings(SqlCommand sqlCommand, List<string> queryStrings)
		{
			bool exist = true;
			sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}')", "CSSettings");
			if (((Int32)sqlCommand.ExecuteScalar()) == 0)		
				exist = false;		
			else
			{
				using ( SqlDataAdapter sda = new SqlDataAdapter(sqlCommand) )
				{
					sqlCommand.CommandText = "SELECT * FROM CSSettings;";
					using ( DataSet ds = new  DataSet() )
					{
						sda.FillSchema(ds, SchemaType.Source);
						if (!ds.Tables[0].Columns.Contains("OptionsName") || (ds.Tables[0].Columns["OptionsName"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "OptionsName"), MessageType.Error);
						}
						if (!ds.Tables[0].Columns.Contains("OptionsValue") || (ds.Tables[0].Columns["OptionsValue"].DataType != System.Type.GetType("System.String")))
						{
							exist = false;
							SendMessage( String.Format(Strings.UncorrectFiled, "OptionsValue"), MessageType.Error);
						}
						
					}
				}
			}

			// The script creates no primary key. Uniqueness of OptionsName comes only from
			// UQ_CSSettings_OptionsName, and both columns are NOT NULL.
			if (!exist)
			{
				queryStrings.Add (
					@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('CSSettings') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE CSSettings

									CREATE TABLE CSSettings ( 				
										OptionsName nvarchar(255) NOT NULL,
										OptionsValue nvarchar(255) NOT NULL
									)
									
									ALTER TABLE CSSettings
										ADD CONSTRAINT UQ_CSSettings_OptionsName UNIQUE (OptionsName)
								");
			}
		}

		/// <summary>
		/// Returns true when master.dbo.sysdatabases has at least one row whose name equals
		/// _dbName. It shares the SqlCommand used by the table checks and replaces its CommandText.
		/// </summary>
		private bool DBExists(SqlCommand sqlCommand)
		{
			bool result = false;
			// Unlike the table checks, the name goes in as a parameter rather than being formatted
			// into the SQL text.
			sqlCommand.CommandText = "SELECT Count(name) FROM master.dbo.sysdatabases WHERE name = @dbName";
			// A null _dbName is sent as an empty string, so the parameter always carries a value
			// and the lookup simply counts zero rows.
			SqlParameter dbNameParameter = sqlCommand.Parameters.AddWithValue("@dbName", _dbName ?? String.Empty);
			try
			{
				if (((Int32)sqlCommand.ExecuteScalar()) != 0 )
					result = true;	
			}
			finally
			{
				// The removal runs in finally, so it also happens when ExecuteScalar throws.
				// Otherwise @dbName would stay on the shared command, and a later call to DBExists
				// would add it a second time.
				sqlCommand.Parameters.Remove(dbNameParameter);
			}
			// result stays false both when the count is zero and when the name is empty.
			return result;
		}	
	}
}
