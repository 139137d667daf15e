/*
 * Builds a new SQL Server database and its fixed set of tables through one caller-supplied
 * SqlCommand, reusing that command for every statement by overwriting CommandText and executing it
 * again. CreateTables runs CREATE DATABASE, switches the command to the new database, then calls
 * one table method per table in a fixed order, sending an information message after each one, and
 * ends with relation creation and default settings. Each table method drops an existing user table
 * of the same name, creates the table, then adds a named primary key and, for most of these
 * tables, named unique constraints. No try/catch appears here, so a failing statement's exception
 * stops the chain and leaves the database and the tables already made in place.
 */
using System.Data.SqlClient;
using System.Windows.Forms;

using OBRETIX.SecurityModule;
using Ralvatix.TDS.Tools;
using CSManager = Ralvatix.TDS.Tools.CSManager;
using Ralvatix.PPD.Properties;

namespace DataBase.Tools.WT.MSSQL
{
	internal partial class MSSQLDBEditor : IDBEditor
	{
		private string _connectionString;
		/// <summary>
		/// Name of the database to create. It is placed inside square brackets in CREATE DATABASE,
		/// so a name with a space, such as My Db, is read as one identifier.
		/// </summary>
		private string _dbName;
        private CSManager.SendMessageDelegate _sendMessage;

		/// <summary>
		/// The command must already have an open connection, because ExecuteNonQuery requires one.
		/// CREATE DATABASE fails if _dbName already exists on the server, and then nothing after it
		/// runs. If a table method throws, every later table, the relations and the default
		/// settings are skipped, and the messages already sent show how far the run got.
		/// </summary>
		private void CreateTables(SqlCommand sqlCommand)
		{
			//Create the Database
			sqlCommand.CommandText = "CREATE DATABASE [" + _dbName + "];";
            // CREATE DATABASE returns no rows, so ExecuteNonQuery simply runs it. The table
            // methods below use ExecuteScalar instead; it returns null for DDL, and that value is
            // discarded.
            sqlCommand.ExecuteNonQuery();

			//Change the Database to point the object we create.
			this.UseDataBase(sqlCommand);


            //ActionPermission - begin
			this.CreateTableActionPermission(sqlCommand);
            // string.Format puts the table name into the placeholder of the Strings.CreateTable
            // text. The message is sent only after the table method returns, so a message for a
            // table means its drop, create and constraint statements all ran.
            SendMessage(string.Format(Strings.CreateTable, "ActionPermission"),
                        CSManager.MessageType.Information);
            //ActionPermission - end

            //AdditionalInformation - begin
			this.CreateTableAdditionalInformation(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "AdditionalInformation"),
                        CSManager.MessageType.Information);

            //AdditionalInformation - end

            //AdditionalProjectInfo - begin
            this.CreateTableAdditionalProjectInfo(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "AdditionalProjectInfo"),
                        CSManager.MessageType.Information);

            //AdditionalProjectInfo - end
            
            //AttributeDictionary - begin
			this.CreateTableAttributeDictionary(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "AttributeDictionary"),
                        CSManager.MessageType.Information);

            //AttributeDictionary - end

			//Component - begin
			this.CreateTableComponent(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "Component"),
                        CSManager.MessageType.Information);
            //Component - end

            //ComponentLink - begin
			this.CreateTableComponentLink(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "ComponentLink"),
                        CSManager.MessageType.Information);
            //ComponentLink - end

            //ComponentUI - begin
			this.CreateTableComponentUI(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "ComponentUI"),
                        CSManager.MessageType.Information);
            //ComponentUI - end

            //Configurator - begin
            this.CreateTableConfigurator(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "Configurator"),
                        CSManager.MessageType.Information);
            //Configurator - end

            //CSSettings - begin
			this.CreateTableCSSettings(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "CSSettings"),
                        CSManager.MessageType.Information);
            //CSSettings - end
            
            //DataType - begin
			this.CreateTableDataType(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "DataType"),
                        CSManager.MessageType.Information);
            //DataType - end

            //DataTypeAttribute - begin
			this.CreateTableDataTypeAttribute(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "DataTypeAttribute"),
                        CSManager.MessageType.Information);
            //DataTypeAttribute - end

            //EditSession - begin
            this.CreateTableEditSession(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "EditSession"),
                        CSManager.MessageType.Information);
            //EditSession - end
            
            //Event - begin
			this.CreateTableEvent(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "Event"),
                        CSManager.MessageType.Information);
            //Event - end

            //Hierarchy - begin
			this.CreateTableHierarchy(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "Hierarchy"),
                        CSManager.MessageType.Information);
            //Hierarchy - end

			//InstanceOfComponent - begin
			this.CreateTableInstanceOfComponent(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "InstanceOfComponent"),
                        CSManager.MessageType.Information);
            //InstanceOfComponent - end

            //Project - begin
			this.CreateTableProject(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "Project"),
                        CSManager.MessageType.Information);
            //Project - end

            //ProjectSchedule - begin
            this.CreateTableProjectSchedule(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "ProjectSchedule"),
                        CSManager.MessageType.Information);
            //ProjectSchedule - end

            //Role - begin
			this.CreateTableRole(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "Role"),
                        CSManager.MessageType.Information);
            //Role - end

            //Schedule - begin
			this.CreateTableSchedule(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "Schedule"),
                        CSManager.MessageType.Information);
            //Schedule - end

            //tblInput - begin
			this.CreateTabletblInput(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "tblInput"),
                        CSManager.MessageType.Information);
            //tblInput - end

            //tblOutput - begin
			this.CreateTabletblOutput(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "tblOutput"),
                        CSManager.MessageType.Information);
            //tblOutput - end

            //tblRegister - begin
            this.CreateTabletblRegister(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "tblRegister"),
                        CSManager.MessageType.Information);
            //tblRegister - end

            //tblUser - begin
			this.CreateTabletblUser(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "tblUser"),
                        CSManager.MessageType.Information);
            //tblUser - end

            //UserRole - begin
			this.CreateTableUserRole(sqlCommand);
            SendMessage(string.Format(Strings.CreateTable, "UserRole"),
                        CSManager.MessageType.Information);
            //UserRole - end

            //VisualService - begin
			this.CreateTableVisualService(sqlCommand);
            //VisualService - end

			this.CreateRelation(sqlCommand);
            // This message is sent once CreateRelation returns, and CreateRelation runs only after
            // every table method above has returned.
            SendMessage(Strings.CreateRelations,
                        CSManager.MessageType.Information);

			// Runs last, while the command is still in the database context set by UseDataBase at
			// the start. The default-settings message follows only if it returns without throwing.
			this.AfterCreate(sqlCommand);
            SendMessage(Strings.CreateDefaultSettings,
                        CSManager.MessageType.Information);
        }

        /// <summary>
        /// Composite three-column key: a RoleID and ActionID pair may appear once for each OwnerID.
        /// For example, the same role and action under two owners gives two rows, and a third row
        /// that repeats either of them is rejected.
        /// </summary>
        private void CreateTableActionPermission(SqlCommand sqlCommand)
        {
            // object_id resolves the name in the current database, and OBJECTPROPERTY IsUserTable
            // = 1 limits the drop to a user table. An existing view with the same name is
            // therefore not dropped, and the CREATE TABLE that follows then fails on the name
            // clash. Every table method below opens with this same guard.
            sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ActionPermission') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE ActionPermission";
			// Dropping the existing table discards its rows, so running this against a database
			// that already has the table rebuilds it empty.
			sqlCommand.ExecuteScalar();

			// The \r\n\t sequences only lay out the SQL text, and the server reads them as
			// whitespace. All three columns must be NOT NULL because they form the primary key
			// added below, and SQL Server rejects a primary key on a nullable column.
			sqlCommand.CommandText = "CREATE TABLE ActionPermission ( "
				+ "\r\n\t\t\t\tRoleID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tActionID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tOwnerID uniqueidentifier NOT NULL)";
			sqlCommand.ExecuteScalar();
			// The constraint is added and named after the table is created. Constraint names must
			// be unique within the schema; the drop above removes the old table's constraint of
			// the same name, so this ALTER does not clash.
			sqlCommand.CommandText = "ALTER TABLE ActionPermission ADD CONSTRAINT PK_ActionPermission "
				+ "\r\n\t\t\t\tPRIMARY KEY (RoleID, ActionID, OwnerID)";
			sqlCommand.ExecuteScalar();
        }
        
		/// <summary>
		/// Holds one SavedData value for each pair of component GUID and InfoName, because that
		/// pair is the key. A second INSERT of the same pair fails with a key violation, so an
		/// existing entry has to be changed with UPDATE instead.
		/// </summary>
		private void CreateTableAdditionalInformation(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('AdditionalInformation') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE AdditionalInformation";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE AdditionalInformation ( "
				+ "\r\n\t\t\t\tGUIDcomp uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tInfoName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tSavedData ntext"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE AdditionalInformation ADD CONSTRAINT PK_AdditionalInformation "
				+ "\r\n\t\t\t\tPRIMARY KEY (GUIDcomp, InfoName)";
			sqlCommand.ExecuteScalar();
		}

        /// <summary>
        /// Same shape as AdditionalInformation, but keyed by project. IDproject is an int, the same
        /// type as the identity ID of Project, rather than a component GUID.
        /// </summary>
        private void CreateTableAdditionalProjectInfo(SqlCommand sqlCommand)
        {
            sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('AdditionalProjectInfo') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
                + "\r\n\t\t\t\tDROP TABLE AdditionalProjectInfo";
            sqlCommand.ExecuteScalar();

            sqlCommand.CommandText = "CREATE TABLE AdditionalProjectInfo ( "
                + "\r\n\t\t\t\tIDproject int NOT NULL,"
                + "\r\n\t\t\t\tInfoName nvarchar(255) NOT NULL,"
                + "\r\n\t\t\t\tSavedData ntext"
                + "\r\n\t\t\t)";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = "ALTER TABLE AdditionalProjectInfo ADD CONSTRAINT PK_AdditionalProjectInfo "
                + "\r\n\t\t\t\tPRIMARY KEY (IDproject, InfoName)";
            sqlCommand.ExecuteScalar();
        }

		/// <summary>
		/// TypeID is a plain int, not an identity column, so whoever inserts a row supplies it.
		/// Because it is the primary key, each TypeID names exactly one row.
		/// </summary>
		private void CreateTableAttributeDictionary(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('AttributeDictionary') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE AttributeDictionary";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE AttributeDictionary ( "
				+ "\r\n\t\t\t\tTypeID int NOT NULL,"
				+ "\r\n\t\t\t\tName varchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tSystem bit NOT NULL,"
				+ "\r\n\t\t\t\tDescription ntext"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE AttributeDictionary ADD CONSTRAINT PK_AttributeDictionary "
				+ "\r\n\t\t\t\tPRIMARY KEY (TypeID)";
			sqlCommand.ExecuteScalar();
			// Adds a separately named unique constraint on TypeID, which builds its own unique
			// index next to the one behind the primary key.
			sqlCommand.CommandText = "ALTER TABLE AttributeDictionary"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_AttributeDictionary_TypeID UNIQUE (TypeID)";
			sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// Rows are keyed by GUID, and Name is unique on its own. For example, two components with
		/// different GUIDs but the same Name are rejected at the second insert.
		/// </summary>
		private void CreateTableComponent(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Component') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE Component";
			sqlCommand.ExecuteScalar();

			// All six columns are NOT NULL and have no defaults, so an insert must supply every
			// one of them.
			sqlCommand.CommandText = "CREATE TABLE Component ( "
				+ "\r\n\t\t\t\tGUID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tClassifer nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tIsComponentPacked bit NOT NULL,"
				+ "\r\n\t\t\t\tDllName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tObjectName nvarchar(255) NOT NULL"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Component ADD CONSTRAINT PK_Component "
				+ "\r\n\t\t\t\tPRIMARY KEY (GUID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Component"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Component_GUID UNIQUE (GUID)";
			sqlCommand.ExecuteScalar();
			// Because Name is unique, renaming a component to a name another row already uses
			// fails on UPDATE as well as on INSERT.
			sqlCommand.CommandText = "ALTER TABLE Component"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Component_Name UNIQUE (Name)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// A link row is identified by both of its ends: the output ID with its component GUID, and
		/// the input ID with its component GUID. The four-column key lets one output feed several
		/// inputs; output O of component A linked to inputs I1 and I2 gives two distinct rows.
		/// </summary>
		private void CreateTableComponentLink(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ComponentLink') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE ComponentLink";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE ComponentLink ( "
				+ "\r\n\t\t\t\tOutputID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tGUIDcompoutput uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tInputID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tGUIDcompinput uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE ComponentLink ADD CONSTRAINT PK_InputOutput "
				+ "\r\n\t\t\t\tPRIMARY KEY (OutputID, GUIDcompoutput, InputID, GUIDcompinput)";
			sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// Keyed by GUID, with Name unique across all rows. GUIDcomp has no unique constraint, so
		/// one component can have several UI rows as long as each has a different Name.
		/// </summary>
		private void CreateTableComponentUI(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ComponentUI') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE ComponentUI";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE ComponentUI ( "
				+ "\r\n\t\t\t\tGUID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tGUIDcomp uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tPlatform nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tLaunch nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tLanuchType nvarchar(50) NOT NULL"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE ComponentUI ADD CONSTRAINT PK_ComponentUI "
				+ "\r\n\t\t\t\tPRIMARY KEY (GUID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE ComponentUI"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_ComponentUI_GUID UNIQUE (GUID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE ComponentUI"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_ComponentUI_Name UNIQUE (Name)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// Same columns and constraints as ComponentUI plus a nullable ConfiguratorType int, so a
		/// row inserted without that column holds NULL in it.
		/// </summary>
		private void CreateTableConfigurator(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Configurator') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE Configurator";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE Configurator ( "
				+ "\r\n\t\t\t\tGUID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tGUIDcomp uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tPlatform nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tLaunch nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tLanuchType nvarchar(50) NOT NULL,"
                + "\r\n\t\t\t\tConfiguratorType int"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Configurator ADD CONSTRAINT PK_Configurator "
				+ "\r\n\t\t\t\tPRIMARY KEY (GUID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Configurator"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Configurator_GUID UNIQUE (GUID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Configurator"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Configurator_Name UNIQUE (Name)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// ComponentGuid and IDproject accept NULL, so a data type row may leave either one empty.
		/// LastAccessTime is NOT NULL with no default, so every insert must supply it.
		/// </summary>
		private void CreateTableDataType(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('DataType') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE DataType";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE DataType ( "
				+ "\r\n\t\t\t\tGUID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tType int NOT NULL,"
				+ "\r\n\t\t\t\tLastAccessTime datetime NOT NULL,"
				+ "\r\n\t\t\t\tComponentGuid uniqueidentifier,"
				+ "\r\n\t\t\t\tIDproject int"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE DataType ADD CONSTRAINT PK_DataType "
				+ "\r\n\t\t\t\tPRIMARY KEY (GUID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE DataType"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_DataType_GUID UNIQUE (GUID)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// ID is identity(1,1): the server assigns 1 to the first row and adds 1 for each insert,
		/// and failed inserts can leave gaps. An insert must leave ID out unless IDENTITY_INSERT is
		/// on. DataTypeGuid has the same type as DataType.GUID, and Offset and TypeID may be NULL.
		/// </summary>
		private void CreateTableDataTypeAttribute(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('DataTypeAttribute') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE DataTypeAttribute";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE DataTypeAttribute ( "
				+ "\r\n\t\t\t\tID int identity(1,1)  NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tSize int NOT NULL,"
				+ "\r\n\t\t\t\tType int NOT NULL,"
				+ "\r\n\t\t\t\tDataTypeGuid uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tOffset int,"
				+ "\r\n\t\t\t\tIsDefaultValue bit NOT NULL,"
				+ "\r\n\t\t\t\tTypeID int"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE DataTypeAttribute ADD CONSTRAINT PK_DataTypeAttribute "
				+ "\r\n\t\t\t\tPRIMARY KEY (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE DataTypeAttribute"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_DataTypeAttribute_ID UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
		}

		private void CreateTableEditSession(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('EditSession') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE EditSession";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE EditSession ( "
				+ "\r\n\t\t\t\tID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tUserID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tIPadress nchar(15),"
				+ "\r\n\t\t\t\tRemotingPortType int,"
				+ "\r\n\t\t\t\tBeginDateTime datetime NOT NULL,"
				+ "\r\n\t\t\t\tEndDateTime datetime,"
				+ "\r\n\t\t\t\tIsClosed bit NOT NULL,"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE EditSession ADD CONSTRAINT PK_EditSession "
				+ "\r\n\t\t\t\tPRIMARY KEY (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE EditSession"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_EditSession_ID UNIQUE (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE EditSession"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_EditSession_IDevent UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// ID is a plain int key, not an identity column, so whoever writes an event supplies a new
		/// ID, and a repeated ID is rejected. Text is capped at 1000 characters and Serious is
		/// required, while the name columns and SessionID may be NULL.
		/// </summary>
		private void CreateTableEvent(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Event') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE Event";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE Event ( "
				+ "\r\n\t\t\t\tID int NOT NULL,"
				+ "\r\n\t\t\t\tDateTime datetime NOT NULL,"
				+ "\r\n\t\t\t\tText nvarchar(1000) NOT NULL,"
				+ "\r\n\t\t\t\tProjectName nvarchar(255),"
				+ "\r\n\t\t\t\tAppName nvarchar(255),"
				+ "\r\n\t\t\t\tCompName nvarchar(255),"
				+ "\r\n\t\t\t\tCompStructUnitName nvarchar(255),"
				+ "\r\n\t\t\t\tSerious int NOT NULL,"
				+ "\r\n\t\t\t\tSessionID uniqueidentifier,"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Event ADD CONSTRAINT PK_Event "
				+ "\r\n\t\t\t\tPRIMARY KEY (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Event"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Event_ID UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// The constraints are named PK_Vertex and UQ_Vertex_ID rather than after the table, so any
		/// code that references them must use those names. ID is identity(1,1) and IDparent is a
		/// NOT NULL int, so every row, including a top-level one, must store some parent value.
		/// </summary>
		private void CreateTableHierarchy(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Hierarchy') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE Hierarchy";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE Hierarchy ( "
				+ "\r\n\t\t\t\tID int identity(1,1)  NOT NULL,"
				+ "\r\n\t\t\t\tType int NOT NULL,"
				+ "\r\n\t\t\t\tIDparent int NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tNameCoding nvarchar(255),"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Hierarchy ADD CONSTRAINT PK_Vertex "
				+ "\r\n\t\t\t\tPRIMARY KEY (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Hierarchy"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Vertex_ID UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// Keyed by instance GUID. IDproject and GUIDcomp are required, while EditSessionGUID,
		/// SavedData, ParentGUID and LastEditUserSessionId may be NULL. Its constraints are named
		/// PK_CompInstance and UQ_CompInstance_GUID.
		/// </summary>
		private void CreateTableInstanceOfComponent(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('InstanceOfComponent') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE InstanceOfComponent";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE InstanceOfComponent ( "
				+ "\r\n\t\t\t\tGUID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tGUIDcomp uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tIDproject int NOT NULL,"
				+ "\r\n\t\t\t\tEditSessionGUID uniqueidentifier,"
				+ "\r\n\t\t\t\tSavedData ntext,"
				+ "\r\n\t\t\t\tParentGUID uniqueidentifier,"
				+ "\r\n\t\t\t\tLastEditUserSessionId uniqueidentifier,"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE InstanceOfComponent ADD CONSTRAINT PK_CompInstance "
				+ "\r\n\t\t\t\tPRIMARY KEY (GUID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE InstanceOfComponent"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_CompInstance_GUID UNIQUE (GUID)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// ID is identity(1,1), and Name and UserName are each unique on their own, so both values
		/// have to be distinct from those in every other project row.
		/// </summary>
		private void CreateTableProject(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Project') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE Project";
			sqlCommand.ExecuteScalar();

			// A DEFAULT only fills a column that an INSERT leaves out. State is NOT NULL, so it
			// gets 0 when omitted. The bit flags are nullable, so an explicit NULL written to one
			// of them stays NULL and does not become 0.
			sqlCommand.CommandText = "CREATE TABLE Project ( "
				+ "\r\n\t\t\t\tID int identity(1,1)  NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tUserName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tDescription nvarchar(255),"
				+ "\r\n\t\t\t\tState int DEFAULT 0 NOT NULL,"
				+ "\r\n\t\t\t\tIconFileName nvarchar(255),"
                + "\r\n\t\t\t\tIsAutoExitSupport bit DEFAULT 0,"
                + "\r\n\t\t\t\tIPCPortName nvarchar(255),"
                + "\r\n\t\t\t\tTCPIPPortName nvarchar(255),"
                + "\r\n\t\t\t\tHTTPPortName nvarchar(255),"
                + "\r\n\t\t\t\tIsUserTCPAccess bit DEFAULT 0,"
                + "\r\n\t\t\t\tIsUserHTTPAccess bit DEFAULT 0,"
                + "\r\n\t\t\t\tTCPPort int,"
                + "\r\n\t\t\t\tHTTPPort int"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Project ADD CONSTRAINT PK_Project "
				+ "\r\n\t\t\t\tPRIMARY KEY (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Project"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Project_ID UNIQUE (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Project"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Project_Name UNIQUE (Name)";
            sqlCommand.ExecuteScalar();
			// Each UserName value may appear in only one Project row. For example, a second
			// project with a new Name but an existing UserName is rejected.
			sqlCommand.CommandText = "ALTER TABLE Project"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Project_UserName UNIQUE (UserName)";
			sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// Pairs a ScheduleID with an IDProject, both ints like the identity IDs of Schedule and
		/// Project. The composite key allows one schedule for many projects and many schedules for
		/// one project, but stores each pair only once.
		/// </summary>
		private void CreateTableProjectSchedule(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ProjectSchedule') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE ProjectSchedule";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE ProjectSchedule ( "
				+ "\r\n\t\t\t\tScheduleID int NOT NULL,"
				+ "\r\n\t\t\t\tIDProject int NOT NULL"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE ProjectSchedule ADD CONSTRAINT PK_ProjectSchedule "
				+ "\r\n\t\t\t\tPRIMARY KEY (ScheduleID, IDProject)";
			sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// ID is a uniqueidentifier key and Name is unique. The System bit is NOT NULL with no
		/// default, so every insert must set it, while Description may be NULL.
		/// </summary>
		private void CreateTableRole(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Role') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE Role";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE Role ( "
				+ "\r\n\t\t\t\tID uniqueidentifier NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tDescription nvarchar(255),"
				+ "\r\n\t\t\t\tSystem bit NOT NULL,"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Role ADD CONSTRAINT PK_Role "
				+ "\r\n\t\t\t\tPRIMARY KEY (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Role"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Role_ID UNIQUE (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Role"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Role_Name UNIQUE (Name)";
            sqlCommand.ExecuteScalar();
		}

		/// <summary>
		/// ID is identity(1,1) and Name is unique. The four control bits are NOT NULL with no
		/// defaults, so each insert must set them, while StartDateTime, StopDateTime and Repeat may
		/// be NULL.
		/// </summary>
		private void CreateTableSchedule(SqlCommand sqlCommand)
		{
			sqlCommand.CommandText = "IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Schedule') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)"
				+ "\r\n\t\t\t\tDROP TABLE Schedule";
			sqlCommand.ExecuteScalar();

			sqlCommand.CommandText = "CREATE TABLE Schedule ( "
				+ "\r\n\t\t\t\tID int identity(1,1)  NOT NULL,"
				+ "\r\n\t\t\t\tName nvarchar(255) NOT NULL,"
				+ "\r\n\t\t\t\tEnable bit NOT NULL,"
				+ "\r\n\t\t\t\tStarted bit NOT NULL,"
				+ "\r\n\t\t\t\tAutoStart bit NOT NULL,"
				+ "\r\n\t\t\t\tAutoStop bit NOT NULL,"
				+ "\r\n\t\t\t\tStartDateTime datetime,"
				+ "\r\n\t\t\t\tStopDateTime datetime,"
				+ "\r\n\t\t\t\tRepeat bit"
				+ "\r\n\t\t\t)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Schedule ADD CONSTRAINT PK_Schedule "
				+ "\r\n\t\t\t\tPRIMARY KEY (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Schedule"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Schedule_ID UNIQUE (ID)";
			sqlCommand.ExecuteScalar();
			sqlCommand.CommandText = "ALTER TABLE Schedule"
				+ "\r\n\t\t\t\tADD CONSTRAINT UQ_Schedule_Name UNIQUE (Name)";
            sqlCommand.ExecuteScalar();
        }
    }
}
