/*
 * Builds part of a SQL Server schema through a SqlCommand supplied by the caller. Each CreateTable
 * method drops a same-named user table if one exists, recreates it, then adds its key and unique
 * constraints. AfterCreate seeds AttributeDictionary and CSSettings with fixed rows, and
 * CreateRelation and DropRelation add or remove the foreign keys that tie these tables to the rest
 * of the schema. Every method reuses the one command object and overwrites CommandText before each
 * execution, so the connection and any transaction belong to the caller. Nothing is caught: the
 * first failing statement throws a SqlException and leaves the earlier statements applied unless
 * the caller's transaction is rolled back.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

using Ralvatix.Tools;

namespace DataBase.Tools.WT.MSSQL {
    /// <summary>
    /// Класс, отвечающий за создание mssql-версии базы данных
    /// </summary>
    partial class MSSQLDBEditor : IDBEditor {

        /// <summary>
        /// Составляет SQL-запрос на создание таблицы tblInput
        /// </summary>
        /// <param name="sqlCommand">Контроллер, который будет использован для запросов в базу</param>
        private void CreateTabletblInput(SqlCommand sqlCommand) {
            // The IF EXISTS guard turns the drop into a no-op on a database without the table.
            // OBJECTPROPERTY IsUserTable restricts the match to a user table, so any other kind of
            // object named tblInput is left alone.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblInput') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
				DROP TABLE tblInput";
            // ExecuteScalar runs the batch. DDL returns no rows, so the result is null and is
            // ignored.
            sqlCommand.ExecuteScalar();
            // GUIDcomp is what CreateRelation later ties to InstanceOfComponent through
            // FK_Input_InstanceOfComponent. SavedData is the only nullable column, so every insert
            // must supply ID, Name and GUIDcomp.
            sqlCommand.CommandText = @"CREATE TABLE tblInput ( 
				ID uniqueidentifier NOT NULL,
				Name nvarchar(255) NOT NULL,
				SavedData ntext,
				GUIDcomp uniqueidentifier NOT NULL,
			)";
            sqlCommand.ExecuteScalar();
            // The primary key is added as a separately named constraint, PK_Input, after the table
            // exists. It works because ID was declared NOT NULL, which a primary key requires.
            sqlCommand.CommandText = @"ALTER TABLE tblInput ADD CONSTRAINT PK_Input 
				PRIMARY KEY (ID)";
            // Adding the key builds its index, which on a freshly created table holds no rows.
            sqlCommand.ExecuteScalar();
            // This adds a second, separately named unique constraint on the same ID column. A
            // duplicate ID is rejected by both.
            sqlCommand.CommandText = @"ALTER TABLE tblInput
				ADD CONSTRAINT UQ_Input_ID UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Составляет SQL-запрос на создание таблицы tblOutput
        /// </summary>
        /// <param name="sqlCommand">Контроллер, который будет использован для запросов в базу</param>
        private void CreateTabletblOutput(SqlCommand sqlCommand) {
            // Same guarded drop as for tblInput. Nothing in CreateRelation references tblOutput,
            // so this drop does not depend on DropRelation having run.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblOutput') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
				DROP TABLE tblOutput";
            sqlCommand.ExecuteScalar();
            // Same four-column shape as tblInput. GUIDcomp is later bound to InstanceOfComponent
            // by FK_Output_InstanceOfComponent.
            sqlCommand.CommandText = @"CREATE TABLE tblOutput ( 
				ID uniqueidentifier NOT NULL,
				Name nvarchar(255) NOT NULL,
				SavedData ntext,
				GUIDcomp uniqueidentifier NOT NULL,
			)";
            sqlCommand.ExecuteScalar();
            // The constraint names follow the Input pattern, PK_Output and UQ_Output_ID, and must
            // stay unique across the database.
            sqlCommand.CommandText = @"ALTER TABLE tblOutput ADD CONSTRAINT PK_Output 
				PRIMARY KEY (ID)";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE tblOutput
				ADD CONSTRAINT UQ_Output_ID UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Составляет SQL-запрос на создание таблицы tblRegister
        /// </summary>
        /// <param name="sqlCommand">Контроллер, который будет использован для запросов в базу</param>
        private void CreateTabletblRegister(SqlCommand sqlCommand) {
            // tblRegister repeats the tblInput shape, but its constraint names keep the tbl prefix
            // (PK_tblRegister, UQ_tblRegister_ID), unlike PK_Input and PK_Output.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblRegister') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
				DROP TABLE tblRegister";
            sqlCommand.ExecuteScalar();
            // GUIDcomp here is bound to InstanceOfComponent by FK_tblRegister_InstanceOfComponent
            // in CreateRelation.
            sqlCommand.CommandText = @"CREATE TABLE tblRegister ( 
				ID uniqueidentifier NOT NULL,
				Name nvarchar(255) NOT NULL,
				SavedData ntext,
				GUIDcomp uniqueidentifier NOT NULL,
			)";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE tblRegister ADD CONSTRAINT PK_tblRegister 
				PRIMARY KEY (ID)";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE tblRegister
				ADD CONSTRAINT UQ_tblRegister_ID UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Составляет SQL-запрос на создание таблицы tblUser
        /// </summary>
        /// <param name="sqlCommand">Контроллер, который будет использован для запросов в базу</param>
        private void CreateTabletblUser(SqlCommand sqlCommand) {
            // tblUser is the table referenced by FK_UserRole_tblUser. SQL Server refuses to drop a
            // table while a foreign key points at it, so on a database that already has relations,
            // DropRelation has to run before this.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('tblUser') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
				DROP TABLE tblUser";
            sqlCommand.ExecuteScalar();
            // Login and Password hold at most 16 characters, and Description is the only nullable
            // column. System and Enable have no declared defaults, so every insert must give both
            // bits.
            sqlCommand.CommandText = @"CREATE TABLE tblUser ( 
				ID uniqueidentifier NOT NULL,
				Login nvarchar(16) NOT NULL,
				Password nvarchar(16) NOT NULL,
				FullName nvarchar(255) NOT NULL,
				Description nvarchar(255),
				System bit NOT NULL,
				Enable bit NOT NULL,
			)";
            sqlCommand.ExecuteScalar();
            // PK_User is the key that UserRole.UserID later references.
            sqlCommand.CommandText = @"ALTER TABLE tblUser ADD CONSTRAINT PK_User 
				PRIMARY KEY (ID)";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE tblUser
				ADD CONSTRAINT UQ_tblUser_ID UNIQUE (ID)";
            sqlCommand.ExecuteScalar();
            // UQ_User_Login makes each Login unique: inserting a second user with an existing
            // Login fails. Whether values differing only in case collide depends on the database
            // collation.
            sqlCommand.CommandText = @"ALTER TABLE tblUser
				ADD CONSTRAINT UQ_User_Login UNIQUE (Login)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Составляет SQL-запрос на создание таблицы UserRole
        /// </summary>
        /// <param name="sqlCommand">Контроллер, который будет использован для запросов в базу</param>
        private void CreateTableUserRole(SqlCommand sqlCommand)
        {
            // UserRole only references other tables, so it can be dropped even while its own
            // foreign keys still exist.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('UserRole') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
				DROP TABLE UserRole";
            sqlCommand.ExecuteScalar();
            // UserRole is a link table with no ID of its own: each row pairs one role with one
            // user.
            sqlCommand.CommandText = @"CREATE TABLE UserRole ( 
				RoleID uniqueidentifier NOT NULL,
				UserID uniqueidentifier NOT NULL
			)";
            sqlCommand.ExecuteScalar();
            // The composite key allows one row per pair. For example, (R1,U1), (R1,U2) and (R2,U1)
            // can all exist, but a second (R1,U1) is rejected. Both columns are checked against
            // Role and tblUser only after CreateRelation runs.
            sqlCommand.CommandText = @"ALTER TABLE UserRole ADD CONSTRAINT PK_UserRole 
				PRIMARY KEY (RoleID, UserID)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Составляет SQL-запрос на создание таблицы VisualService
        /// </summary>
        /// <param name="sqlCommand">Контроллер, который будет использован для запросов в базу</param>
        private void CreateTableVisualService(SqlCommand sqlCommand) {
            // Nothing in CreateRelation references VisualService, so this drop does not wait on
            // DropRelation.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('VisualService') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
				DROP TABLE VisualService";
            sqlCommand.ExecuteScalar();
            // The key column here is named GUID rather than ID, and all five columns are NOT NULL.
            sqlCommand.CommandText = @"CREATE TABLE VisualService ( 
				GUID uniqueidentifier NOT NULL,
				ServiceName nvarchar(255) NOT NULL,
				VisualName nvarchar(255) NOT NULL,
				Platform nvarchar(255) NOT NULL,
				Launch nvarchar(255) NOT NULL
			)";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE VisualService ADD CONSTRAINT PK_VisualService 
				PRIMARY KEY (GUID)";
            sqlCommand.ExecuteScalar();
            // ServiceName is unique on its own, so two rows cannot share a service name even with
            // different GUIDs. VisualName carries no such rule.
            sqlCommand.CommandText = @"ALTER TABLE VisualService
				ADD CONSTRAINT UQ_VisualService_ServiceName UNIQUE (ServiceName)";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE VisualService
				ADD CONSTRAINT UQ_VisualService_GUID UNIQUE (GUID)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Создаем таблицу настроек ControlServer
        /// </summary>
        /// <param name="sqlCommand">Контроллер, который будет использован для запросов в базу</param>
        private void CreateTableCSSettings(SqlCommand sqlCommand) {
            // CSSettings holds name/value pairs and is seeded by AfterCreate, so AfterCreate must
            // run after this method.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('CSSettings') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
				DROP TABLE CSSettings";
            sqlCommand.ExecuteScalar();
            // There is no primary key and both columns are NOT NULL, so an option with no value
            // has to be stored as an empty string rather than NULL.
            sqlCommand.CommandText = @"CREATE TABLE CSSettings ( 				
				OptionsName nvarchar(255) NOT NULL,
				OptionsValue nvarchar(255) NOT NULL
			)";
            sqlCommand.ExecuteScalar();
            // This unique constraint on OptionsName is the table's only key. It is why each option
            // name can appear once, and why AfterCreate fails if its rows are already present.
            sqlCommand.CommandText = @"ALTER TABLE CSSettings
				ADD CONSTRAINT UQ_CSSettings_OptionsName UNIQUE (OptionsName)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Seeds reference data with one ExecuteNonQuery per row. AttributeDictionary and
        /// CSSettings must exist first. A failing insert stops the method with the earlier rows
        /// already written.
        /// </summary>
        private void AfterCreate(SqlCommand sqlCommand) {
            // TypeID is given explicitly in three ranges, 1–6, 100–108 and 300–312. Every row has
            // System = 1, and Name and Description carry the same text.
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(1 , 'Тип данных', 1, 'Тип данных');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(2 , 'Значение', 1,  'Значение');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(3 , 'Качество', 1,  'Качество');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(4 , 'Метка времени', 1,  'Метка времени');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(5 , 'Права доступа', 1,  'Права доступа');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(6 , 'Частота обновления', 1,  'Частота обновления');";
            sqlCommand.ExecuteNonQuery();
            // The second range starts at 100, leaving the gap after 6 unused.
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(100 , 'Единицы измерения', 1,  'Единицы измерения');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(101 , 'Описание', 1,  'Описание');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(102 , 'High EU', 1,  'High EU');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(103 , 'Low EU', 1, 'Low EU');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(104 , 'Максимальное значение', 1, 'Максимальное значение');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(105 , 'Минимальное значение', 1, 'Минимальное значение');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(106 , 'Contact Close Label', 1, 'Contact Close Label');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(107 , 'Contact Open Label', 1, 'Contact Open Label');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(108 , 'Временная зона', 1, 'Временная зона');";
            sqlCommand.ExecuteNonQuery();
            // The third range starts at 300 and runs without gaps to 312.
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(300 , 'Condition Status', 1, 'Condition Status');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(301 , 'Alarm Quick Help', 1, 'Alarm Quick Help');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(302 , 'Alarm Area List', 1, 'Alarm Area List');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(303 , 'Первичная зона тревоги', 1, 'Первичная зона тревоги');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(304 , 'Condition Logic', 1, 'Condition Logic');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(305 , 'Предел привышения', 1, 'Предел привышения');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(306 , 'Зона нечувствительности', 1, 'Зона нечувствительности');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(307 , 'HiHi Limit', 1, 'HiHi Limit');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(308 , 'Hi Limit', 1, 'Hi Limit');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(309 , 'Lo Limit', 1, 'Lo Limit');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(310 , 'LoLo Limit', 1, 'LoLo Limit');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(311 , 'Предел частоты изменения', 1, 'Предел частоты изменения');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO AttributeDictionary(TypeID , Name , System, Description) VALUES(312 , 'Предел отклонения', 1, 'Предел отклонения');";
            sqlCommand.ExecuteNonQuery();
            // Every OptionsValue is text, so 'True'/'False' and numbers such as '8088' are stored
            // as strings that readers must parse. Because OptionsName is unique, rerunning on a
            // seeded table throws at this first insert.
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('TCPSystemUse' , 'True');";
            sqlCommand.ExecuteNonQuery();
            // TCPPort is 8088 and HTTPPort below is 8089, so the two settings start with different
            // ports.
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('TCPPort' , '8088');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('TCPUserUse' , 'False');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('HTTPSystemUse' , 'True');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('HTTPPort' , '8089');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('HTTPUserUse' , 'False');";
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('UseLogClear' , 'False');";
            sqlCommand.ExecuteNonQuery();
            // On an empty CSSettings table, this last insert leaves eight rows.
            sqlCommand.CommandText = "INSERT INTO CSSettings(OptionsName , OptionsValue) VALUES('LogMessageNumber' , '5000');";
            sqlCommand.ExecuteNonQuery();  
        }


        /// <summary>
        /// Adds 17 named foreign keys. Each ALTER needs both tables to exist and the constraint
        /// name to be free. Rows already present must satisfy the key, because ADD CONSTRAINT
        /// checks existing data by default. A second run fails at the first statement unless
        /// DropRelation has removed these names.
        /// </summary>
        internal void CreateRelation(SqlCommand sqlCommand) {
            sqlCommand.CommandText = @"ALTER TABLE ActionPermission ADD CONSTRAINT FK_ActionPermission_Role 
				FOREIGN KEY (RoleID) REFERENCES Role (ID)";
            sqlCommand.ExecuteScalar();
            // With ON DELETE CASCADE, deleting an InstanceOfComponent row also deletes the
            // AdditionalInformation rows whose GUIDcomp matches its GUID.
            sqlCommand.CommandText = @"ALTER TABLE AdditionalInformation ADD CONSTRAINT FK_AdditionalInformation_InstanceOfComponent 
				FOREIGN KEY (GUIDcomp) REFERENCES InstanceOfComponent (GUID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE AdditionalProjectInfo ADD CONSTRAINT FK_AdditionalProjectInfo_Project 
				FOREIGN KEY (IDproject) REFERENCES Project (ID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            // ComponentUI and Configurator rows follow their Component on delete, through this key
            // and the next one.
            sqlCommand.CommandText = @"ALTER TABLE ComponentUI ADD CONSTRAINT FK_ComponentUI_Component 
				FOREIGN KEY (GUIDcomp) REFERENCES Component (GUID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE Configurator ADD CONSTRAINT FK_Configurator_Component 
				FOREIGN KEY (GUIDcomp) REFERENCES Component (GUID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE DataType ADD CONSTRAINT FK_DataType_Project 
				FOREIGN KEY (IDproject) REFERENCES Project (ID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE DataTypeAttribute ADD CONSTRAINT FK_DataTypeAttribute_DataType 
				FOREIGN KEY (DataTypeGuid) REFERENCES DataType (GUID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            // This key has no cascade. Take a Component whose only dependent is one ComponentUI
            // row: deleting it succeeds and removes that row. If the same Component also has one
            // instance, the whole delete is rejected.
            sqlCommand.CommandText = @"ALTER TABLE InstanceOfComponent ADD CONSTRAINT FK_InstanceOfComponent_Component 
				FOREIGN KEY (GUIDcomp) REFERENCES Component (GUID)";
            sqlCommand.ExecuteScalar();
            // This self-reference makes each ParentGUID value match an existing instance GUID.
            // Without a cascade, an instance still named as a parent cannot be deleted.
            sqlCommand.CommandText = @"ALTER TABLE InstanceOfComponent ADD CONSTRAINT FK_InstanceOfComponent_InstanceOfComponent 
				FOREIGN KEY (ParentGUID) REFERENCES InstanceOfComponent (GUID) ";
            sqlCommand.ExecuteScalar();
            // Deleting a Project removes its instances. The GUIDcomp cascade keys carry that on to
            // their tblInput, tblOutput, tblRegister and AdditionalInformation rows.
            sqlCommand.CommandText = @"ALTER TABLE InstanceOfComponent ADD CONSTRAINT FK_InstanceOfComponent_Project 
				FOREIGN KEY (IDproject) REFERENCES Project (ID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            // ProjectSchedule cascades from both sides: deleting either the Project or the
            // Schedule removes the linking row.
            sqlCommand.CommandText = @"ALTER TABLE ProjectSchedule ADD CONSTRAINT FK_ProjectSchedule_Project 
				FOREIGN KEY (IDProject) REFERENCES Project (ID) ON DELETE CASCADE ";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE ProjectSchedule ADD CONSTRAINT FK_ProjectSchedule_Schedule 
				FOREIGN KEY (ScheduleID) REFERENCES Schedule (ID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            // These three keys link the tables created above to component instances, so a GUIDcomp
            // value must name an existing InstanceOfComponent GUID.
            sqlCommand.CommandText = @"ALTER TABLE tblInput ADD CONSTRAINT FK_Input_InstanceOfComponent 
				FOREIGN KEY (GUIDcomp) REFERENCES InstanceOfComponent (GUID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE tblOutput ADD CONSTRAINT FK_Output_InstanceOfComponent 
				FOREIGN KEY (GUIDcomp) REFERENCES InstanceOfComponent (GUID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            sqlCommand.CommandText = @"ALTER TABLE tblRegister ADD CONSTRAINT FK_tblRegister_InstanceOfComponent 
				FOREIGN KEY (GUIDcomp) REFERENCES InstanceOfComponent (GUID) ON DELETE CASCADE";
            sqlCommand.ExecuteScalar();
            // The two UserRole keys have no cascade, so a Role or tblUser row still linked here
            // cannot be deleted until its UserRole rows are removed.
            sqlCommand.CommandText = @"ALTER TABLE UserRole ADD CONSTRAINT FK_UserRole_Role 
				FOREIGN KEY (RoleID) REFERENCES Role (ID)";
            sqlCommand.ExecuteScalar();
            // Once this key exists, CreateTabletblUser can no longer drop tblUser until
            // DropRelation removes it.
            sqlCommand.CommandText = @"ALTER TABLE UserRole ADD CONSTRAINT FK_UserRole_tblUser 
				FOREIGN KEY (UserID) REFERENCES tblUser (ID)";
            sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Removes foreign keys by name. Each drop is guarded by a sysobjects lookup restricted to
        /// IsForeignKey, so the method works on a database holding any subset of these keys, and a
        /// rerun does nothing. Running it first lets the CreateTable methods drop referenced tables
        /// and lets CreateRelation reuse the names.
        /// </summary>
        internal void DropRelation(SqlCommand sqlCommand) {
            // object_id resolves the constraint name in the caller's default schema. The lookup
            // matches by name only, and the ALTER then names the table it expects the key on.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_ActionPermission_Role') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE ActionPermission DROP CONSTRAINT FK_ActionPermission_Role";
            sqlCommand.ExecuteNonQuery();
            
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_AdditionalInformation_InstanceOfComponent') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE AdditionalInformation DROP CONSTRAINT FK_AdditionalInformation_InstanceOfComponent";
            sqlCommand.ExecuteNonQuery();
            // Besides the keys CreateRelation adds, this also looks for FK_Component and, further
            // down, FK_Event_EditSession. The guard skips each one that is absent.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_Component') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE AdditionalInformation DROP CONSTRAINT FK_Component";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_AdditionalProjectInfo_Project') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE AdditionalProjectInfo DROP CONSTRAINT FK_AdditionalProjectInfo_Project";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_ComponentUI_Component') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE ComponentUI DROP CONSTRAINT FK_ComponentUI_Component";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_Configurator_Component') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE Configurator DROP CONSTRAINT FK_Configurator_Component";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_DataType_Project') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE DataType DROP CONSTRAINT FK_DataType_Project";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_DataTypeAttribute_DataType') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE DataTypeAttribute DROP CONSTRAINT FK_DataTypeAttribute_DataType";
            sqlCommand.ExecuteNonQuery();

            // The Event table is touched only here. If FK_Event_EditSession does not exist,
            // nothing runs.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_Event_EditSession') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE Event DROP CONSTRAINT FK_Event_EditSession";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_InstanceOfComponent_Component') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE InstanceOfComponent DROP CONSTRAINT FK_InstanceOfComponent_Component";
            sqlCommand.ExecuteNonQuery();

            // The self-referencing key is dropped like any other. After it is gone, instances can
            // be deleted regardless of ParentGUID links.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_InstanceOfComponent_InstanceOfComponent') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE InstanceOfComponent DROP CONSTRAINT FK_InstanceOfComponent_InstanceOfComponent";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_InstanceOfComponent_Project') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE InstanceOfComponent DROP CONSTRAINT FK_InstanceOfComponent_Project";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_ProjectSchedule_Project') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE ProjectSchedule DROP CONSTRAINT FK_ProjectSchedule_Project";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_ProjectSchedule_Schedule') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE ProjectSchedule DROP CONSTRAINT FK_ProjectSchedule_Schedule";
            sqlCommand.ExecuteNonQuery();

            // Dropping the three GUIDcomp keys lets InstanceOfComponent be dropped or rebuilt
            // without tblInput, tblOutput or tblRegister blocking it.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_Input_InstanceOfComponent') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE tblInput DROP CONSTRAINT FK_Input_InstanceOfComponent";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_Output_InstanceOfComponent') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE tblOutput DROP CONSTRAINT FK_Output_InstanceOfComponent";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_tblRegister_InstanceOfComponent') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE tblRegister DROP CONSTRAINT FK_tblRegister_InstanceOfComponent";
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_UserRole_Role') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE UserRole DROP CONSTRAINT FK_UserRole_Role";
            sqlCommand.ExecuteNonQuery();

            // This is the last drop. With it gone, nothing created by CreateRelation still
            // references tblUser, so CreateTabletblUser can drop and recreate that table.
            sqlCommand.CommandText = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_UserRole_tblUser') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
				ALTER TABLE UserRole DROP CONSTRAINT FK_UserRole_tblUser";
            sqlCommand.ExecuteNonQuery();
        }

    }
}
