namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан пакетом StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и перезапустите ResGen
    // с параметром /str или перестройте проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class EnergyCityQuery {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EnergyCityQuery() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.WT.MSSQL.StrorageEnergyCity.EnergyCityQuery", typeof(EnergyCityQuery).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IF EXISTS(SELECT * FROM [SYS].[EXTENDED_PROPERTIES] WHERE [NAME] = N&apos;Version&apos;) SELECT TEXT FROM [SYS].[EXTENDED_PROPERTIES] WHERE [NAME] = N&apos;Version&apos; ELSE SELECT 0.
        /// </summary>
        internal static string CheckIfDataBaseIsSelmeNix {
            get {
                return ResourceManager.GetString("CheckIfDataBaseIsSelmeNix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на EXECUTE [dbo].[CheckTables];.
        /// </summary>
        internal static string CheckTables {
            get {
                return ResourceManager.GetString("CheckTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на INSERT INTO [dbo].[ArchiveTables](StartDateTime, EndDateTime, IdDataType, IdGroupTag, Name) VALUES (@TimeStamp, DATEADD(DAY, 30, @TimeStamp), @IdDataType, @IdGroup, N&apos;ArchiveTable_{0}_{1}_{2}_{3}&apos;)
        ///GO
        ///sp_executesql N&apos;INSERT INTO [dbo].[ArchiveTable_{0}_{1}_{2}_{3}]([IdTag]
        ///	,[TimeStamp]
        ///	,[Quality]
        ///	,[TimeStampWt]
        ///	,[Veracious]
        ///	,[Value]
        ///	,[SourceValue]
        ///	,[ValidationTimeStamp]
        ///	,[ValidationAlgorithm]) SELECT [IdTag] FROM [dbo].[CurrentTable_{0}_{1}_{2}_{3}]&apos;.
        /// </summary>
        internal static string CreateArchiveTable {
            get {
                return ResourceManager.GetString("CreateArchiveTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IF NOT EXISTS(SELECT NAME FROM sys.databases WHERE name = &apos;{0}&apos;) CREATE DATABASE [{0}];.
        /// </summary>
        internal static string CreateDataBase {
            get {
                return ResourceManager.GetString("CreateDataBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на USE [{0}]
        ///
        ///.
        /// </summary>
        internal static string CreateFunctions {
            get {
                return ResourceManager.GetString("CreateFunctions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE FUNCTION [dbo].[GetVersionBD]()
        ///    RETURNS NSCHAR(36)
        ///	AS
        ///	BEGIN
        ///		DECLARE
        ///			@result NCHAR(36)
        ///
        ///		SELECT TOP(1) @result = RTRIM(LTRIM([Value]))
        ///		  FROM [dbo].[ConfigurationInfo]
        ///		WHERE [IdConfigurationInfo] = 1
        ///
        ///		IF (@result IS NULL)
        ///		BEGIN
        ///		  SET @result = &apos;0.0.0.0&apos;
        ///		END
        ///		
        ///		RETURN (@result)
        ///	END;.
        /// </summary>
        internal static string CreateFunctionWtVersionBD {
            get {
                return ResourceManager.GetString("CreateFunctionWtVersionBD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE PROCEDURE [dbo].[CheckTables] AS 
        ///BEGIN
        ///	SET NOCOUNT ON 
        ///
        ///	DECLARE 
        ///		@tableName VARCHAR(100)
        ///		,@queryDropTable  NVARCHAR(1000)
        ///		,@queryCreateTable NVARCHAR(1000)
        ///		,@idDataType INT
        ///		,@columnName VARCHAR(100)
        ///		,@typeName VARCHAR(32)
        ///		,@maxLen INT 
        ///		,@len	INT
        ///		,@isMax BIT
        ///
        ///	DECLARE list_tables CURSOR 
        ///		FOR 
        ///		SELECT DISTINCT 
        ///			  N&apos;CurrentTable_&apos; + CONVERT(VARCHAR(20), IdGroupTag) 
        ///		   + &apos;_&apos; + CONVERT(VARCHAR(20), [IdDataType]) AS TableName
        ///			, idDataType
        ///		 FROM [dbo].[SignalValues] 
        ///		WHERE IdDataType != 5
        ///	   UNION
        ///	   SELECT 
        ///			  N&apos;ArchiveTable_&apos; +  CONVERT(VARCHAR(20), [IdGroupTag]
        ///					 ) + &apos;_&apos; +  CONVERT(VARCHAR(20), S.[IdDataType])  AS TableName
        ///			, idDataType
        ///		 FROM [dbo].[SignalValues] 
        ///		WHERE IdDataType != 5
        ///	   UNION
        ///	   SELECT [Name] AS TableName, 0 
        ///		 FROM [dbo].[ArchiveTables] A 
        ///	  ORDER BY TableName
        ///
        ///	OPEN list_tables
        ///	FETCH FIRST FROM list_tables INTO @tableName, @idDataType
        ///
        ///	WHILE @@FETCH_STATUS = 0
        ///	BEGIN
        ///		DECLARE list_columns CURSOR 
        ///			FOR 
        ///				   SELECT 
        ///						 T.Name AS ColumnName
        ///					   , P.Name AS TypeName
        ///					   , P.max_length / 2 As &apos;Makimal_Length&apos; 
        ///					   , P.max_length  As &apos;Bit_Length&apos;
        ///						,P.is_max
        ///					FROM 
        ///						 sys.columns As T 
        ///					INNER JOIN 
        ///						 sys.types  As P 
        ///					   ON 
        ///						 T.user_type_id = P.user_type_id 
        ///					WHERE  
        ///						 T.object_id = OBJECT_ID(@tableName
        ///						  , N&apos;U&apos;)
        ///
        ///		OPEN list_columns 
        ///		FETCH FIRST FROM list_columns INTO @columnName, @typeName, @maxLen, @len, @isMax
        ///
        ///		WHILE @@FETCH_STATUS = 0
        ///		BEGIN
        ///			IF NOT EXISTS(SELECT Name FROM [SYS].[COLUMNS] WHERE [OBJECT_ID
        ///				] = OBJECT_ID(@tableName, N&apos;U&apos;) AND [NAME] = @columnName)
        ///			BEGIN
        ///				SET @typeName = 	
        ///					CASE @typeName	
        ///						WHEN N&apos;numeric&apos; THEN N&apos;float&apos;
        ///							WHEN N&apos;bigint&apos; THEN N&apos;numeric&apos;
        ///							WHEN N&apos;bit&apos; THEN N&apos;tinyint&apos;
        ///						ELSE @typeName END
        ///				SET @maxLen = 
        ///					CASE @typeName
        ///						WHEN N&apos;float&apos; THEN 53
        ///						ELSE @maxLen END
        ///
        ///				IF (@typeName IN (N&apos;varchar&apos;, N&apos;nvarchar&apos;))
        ///				BEGIN
        ///					IF (@isMax = 1)
        ///					BEGIN
        ///						SET @typeName = @typeName + N&apos;(max)&apos;
        ///					END
        ///					ELSE
        ///					BEGIN
        ///						SET @typeName = @typeName + N&apos;(&apos; + 
        ///						CONVERT(VARCHAR(3), @len) + N&apos;)&apos;
        ///					END
        ///				END
        ///				IF (@idDataType = 4 AND @columnName = &apos;Value&apos;)
        ///				BEGIN
        ///					SET @typeName = @typeName + N&apos;(&apos; + CONVERT(VARCHAR(3), @len) + N&apos;)&apos;
        ///				END
        ///
        ///				DECLARE @executeString NUNVAR CHAR(1000)
        ///
        ///				SET @executeString = N&apos;ALTER TABLE [dbo].&apos; + @tableName + 
        ///					&apos; ADD [&apos; + @columnName + 
        ///					&apos;] &apos; + @typeName
        ///
        ///				--RAISERROR(@executeString, 1, 1)
        ///				EXECUTE (@executeString)
        ///			END
        ///			FETCH NEXT FROM list_columns INTO @columnName, @typeName, @maxLen, @len, 
        ///				@isMax
        ///		END
        ///
        ///		CLOSE list_columns
        ///		DEALLOCATE list_columns
        ///
        ///		FETCH NEXT FROM list_tables INTO 
        ///			@tableName, @idDataType
        ///	END
        ///
        ///	CLOSE list_tables
        ///	DEALLOCATE list_tables
        ///END
        ///;.
        /// </summary>
        internal static string CreateProcedureCheckTables {
            get {
                return ResourceManager.GetString("CreateProcedureCheckTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE PROCEDURE [dbo].[CreateTable]
        ///	  @TableName VARCHAR(100)
        ///	AS
        ///BEGIN
        ///	DECLARE @CreateString VARCHAR(1000)
        ///
        ///	DECLARE @IdDataType INT
        ///
        ///	IF (@TableName like &apos;CurrentTable_%&apos;)
        ///	BEGIN
        ///		SET @IdDataType = 
        ///  CONVERT(INT,RIGHT(@TableName, LEN(@TableName) - LEN(&apos;CurrentTable_1_&apos;)))
        ///	END
        ///	ELSE
        ///	BEGIN
        ///		SET @IdDataType = 
        ///	CONVERT(INT, RIGHT(@TableName, LEN(@TableName) - LEN(&apos;ArchiveTable_1_&apos;)))
        ///	END
        ///
        ///	SET @CreateString = N&apos;CREATE TABLE dbo.&apos; + @TableName + 
        ///			&apos; ([IdTag] [bigint] NOT NULL, [TimeStamp] [datetime] NOT NULL, 
        ///			[Quality] [int] NOT NULL,	[TimeStampWt] [datetime] NOT NULL, 
        ///			[Veracious] tinyint NOT NULL,	[Value] ... LOT 9 LINES ...;.
        /// </summary>
        internal static string CreateProcedureCreateTable {
            get {
                return ResourceManager.GetString("CreateProcedureCreateTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE PROCEDURE [dbo].[RemoveOldArchiveTables]
        ///AS
        ///BEGIN
        ///	SET NOCOUNT ON
        ///	DECLARE @TableName VARCHAR(100)
        ///	DECLARE @DateTimeFrom DATETIME = CAST(CONVERT(VARCHAR(10), GETDATE() + 2, 102) 
        ///													 AS DATETIME)
        ///
        ///	DECLARE archive_tables_to_delete CURSOR 
        ///		FOR 
        ///		SELECT [Name] 
        ///		FROM [dbo].[ArchiveTables] 
        ///		WHERE StartDateTime &lt; @DateTimeFrom
        ///
        ///
        ///	OPEN archive_tables_to_delete
        ///	FETCH NEXT FROM archive_tables_to_delete INTO @TableName
        ///
        ///	WHILE @@fetch_status = 0 
        ///	BEGIN
        ///		EXECUTE (N&apos;DROP TABLE [dbo].&apos; +  @TableName)
        ///
        ///		FETCH NEXT FROM archive_tables_to_delete INTO @TableName
        ///	END
        ///
        ///	CLOSE archive_tables_to_delete;
        ///
        ///	DECLARE @StartDate DATETIME 
        ///	SET @StartDate = (
        ///		SELECT 
        ///		  TOP 1 StartDateTime 
        ///		FROM 
        ///		  [dbo].[ArchiveTables] 
        ///		ORDER BY 
        ///		  StartDateTime)
        ///
        ///	DELETE FROM [dbo].[ArchiveTables] 
        ///	WHERE StartDateTime &lt; @DateTimeFrom
        ///
        ///	UPDATE [dbo].[ArchiveTables] 
        ///	SET [StartDateTime] = [dbo].[ArchiveTables].[EndDateTime],
        ///	[EndDateTime] = DATEADD(DAY, 30, [dbo].[ArchiveTables].[EndDateTime])
        ///	WHERE [dbo].[ArchiveTables].[StartDateTime] = @StartDate
        ///END;
        ///
        ///--RUN
        ///--RunRemoveOldArchiveTables.
        /// </summary>
        internal static string CreateProcedureRemoveOldTable {
            get {
                return ResourceManager.GetString("CreateProcedureRemoveOldTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE TABLE [dbo].[ArchiveTables] 
        ///(
        ///	[Name] 				VARCHAR(100) NOT NULL, 
        ///	[StartDateTime] 	DATETIME	NOT NULL, 
        ///	[EndDateTime] 		DATETIME 	NOT NULL, 
        ///	[IdDataType] 	[BIGINT] NOT NULL, 
        ///	[IdGroupTag] 	[BIGINT] NOT NULL,
        ///	PRIMARY KEY(Name)
        ///) ON [PRIMARY]; 
        ///
        ///CREATE UNIQUE NONCLUSTERED INDEX [IE_ArchiveTables_1] ON [dbo].[ArchiveTables] 
        ///(
        ///	[StartDateTime] ASC,
        ///	[EndDateTime] ASC,
        ///	[IdDataType] ASC,
        ///	[IdGroupTag] ASC
        ///)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF,  IGNORE_DUP_KEY = OFF, ...
        ///.
        /// </summary>
        internal static string CreateTablesAndIndex {
            get {
                return ResourceManager.GetString("CreateTablesAndIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE TRIGGER T_ReplCounter ON [dbo].[SignalValues] FOR UPDATE 
        ///AS 
        ///IF UPDATE(Value)
        ///BEGIN
        ///	DECLARE   @IdTag  BIGINT
        ///	         ,@TimeStampWt DATETIME
        ///	         ,@NewValue float
        ///	
        ///	        
        ///	SELECT @NewValue = Value, @IdTag = IdTag, @TimeStampWt = TimeStampWt from inserted
        ///	EXECUTE spReplCounter @IdTag, @TimeStampWt, @NewValue
        ///END;.
        /// </summary>
        internal static string CreateTriggerReplCount {
            get {
                return ResourceManager.GetString("CreateTriggerReplCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE TRIGGER T_VerifyDataType ON [dbo].[SignalValues] FOR UPDATE  
        ///AS  
        ///IF UPDATE(Value)
        ///BEGIN
        ///	DECLARE @newValue VARCHAR(255),
        ///			@idTag    BIGINT, 
        ///			@type     INT
        ///			
        ///		
        ///	SELECT @idTag = IdTag, 
        ///			@newValue = CAST(Value AS VARCHAR(255))
        ///	  FROM inserted
        ///		SET @type = (
        ///			SELECT idDataType 
        ///			  FROM [dbo].[SignalValues] 
        ///			 WHERE IdTag = @idTag
        ///			)
        ///	IF NOT (
        ///	   ((@type = 1) AND (
        ///			  ISNUMERIC(@newValue) = 1 AND 
        ///		(CHARINDEX(&apos;d&apos;, @newValue) + CHARINDEX(&apos;b&apos;, @newValue) = 0) AND 
        ///		(LEFT(@newValue, 1) != &apos;#&apos;) AND @newValue !== N&apos;NULL&apos;
        ///		))
        ///	   OR
        ///	   ((@type = 2) AND (
        ///		  ISNUMERIC(@newValue) = 1 AND 
        ///		(CHARINDEX(&apos;d&apos;, @newValue) + CHARINDEX(&apos;b&apos;, @newValue) = 0) AND 
        ///		(CHARINDEX(.. LOT 5 LINES ...;.
        /// </summary>
        internal static string CreateTriggerVerifyDataType {
            get {
                return ResourceManager.GetString("CreateTriggerVerifyDataType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UPDATE [dbo].[ConfigurationInfo] SET Value = &apos;{0}&apos; WHERE IdConfigurationInfo = 1;.
        /// </summary>
        internal static string DoUpdateDB {
            get {
                return ResourceManager.GetString("DoUpdateDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DROP FUNCTION [dbo].[GetVersionBD];.
        /// </summary>
        internal static string DropFuncWtVersionBD {
            get {
                return ResourceManager.GetString("DropFuncWtVersionBD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DROP PROCEDURE [dbo].[CheckTables];.
        /// </summary>
        internal static string DropProcCheckTables {
            get {
                return ResourceManager.GetString("DropProcCheckTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DROP PROCEDURE [dbo].[CreateTable];.
        /// </summary>
        internal static string DropProcCreateTable {
            get {
                return ResourceManager.GetString("DropProcCreateTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DROP PROCEDURE [dbo].[WriteData];.
        /// </summary>
        internal static string DropProcWriteData {
            get {
                return ResourceManager.GetString("DropProcWriteData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT 1 FROM [SYS].[OBJECTS] WHERE [TYPE_DESC] = &apos;{0}&apos; AND ([NAME] = &apos;{1}&apos; OR [NAME] = &apos;{2}&apos; OR [NAME] = &apos;{3}&apos; OR [NAME] = &apos;{4}&apos; OR [NAME] = &apos;{5}&apos;).
        /// </summary>
        internal static string ExistDatabaseObject {
            get {
                return ResourceManager.GetString("ExistDatabaseObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT [Name], [StartDateTime], [EndDateTime], [IdDataType], [IdGroupTag] FROM [dbo].[ArchiveTables] WHERE [StartDateTime] &lt;= @{0} AND [EndDateTime] &gt;= @{0} AND [IdDataType] = @{1} AND [IdGroupTag] = @{2}.
        /// </summary>
        internal static string GetArchiveTable {
            get {
                return ResourceManager.GetString("GetArchiveTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT [Name] AS TableName, [StartDateTime] AS StartDateTime, [EndDateTime] AS EndDateTime, [IdDataType] AS IdDataType , [IdGroupTag] AS IdGroupTag FROM [dbo].[ArchiveTables] ORDER BY StartDateTime;.
        /// </summary>
        internal static string GetArchiveTables {
            get {
                return ResourceManager.GetString("GetArchiveTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SP_LAST_POINT_FOR_TAG.
        /// </summary>
        internal static string GetLastPointForTag {
            get {
                return ResourceManager.GetString("GetLastPointForTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT T.IdTag, T.Name, T.IdDataType, T.IdGroupTag FROM [SignalValues] AS T WHERE T.IdTag = @{0}.
        /// </summary>
        internal static string GetTag {
            get {
                return ResourceManager.GetString("GetTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT IdDataType FROM [SignalValues] WHERE Name = @{0}.
        /// </summary>
        internal static string GetTagDataTypeById {
            get {
                return ResourceManager.GetString("GetTagDataTypeById", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT IdTag, IdDataType, IdGroupTag FROM SignalValues.
        /// </summary>
        internal static string GetTags {
            get {
                return ResourceManager.GetString("GetTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select TimeStamp FROM [SP_TAG_TIME_STAMP] WHERE TAG = &apos;{0}&apos;.
        /// </summary>
        internal static string GetTagTimeStamp {
            get {
                return ResourceManager.GetString("GetTagTimeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на INSERT INTO [{0}] ([IdTag], [TimeStamp], [TimeStampWt],[Quality], [Veracious], [Value],[SourceValue], [ValidationTimeStamp],[ValidationAlgorithm]) VALUES (@{1}, @{2}, @{3}, @{4}, @{5}, @{6}, @{7}, @{8}, @{9});.
        /// </summary>
        internal static string InsertArchiveValue {
            get {
                return ResourceManager.GetString("InsertArchiveValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на EXEC [WriteData] @tableName = &apos;{0}&apos;, @IdTag = @{1}, @TimeStamp = @{2}, @TimeStampWt = @{3}, @Quality = @{4}, @Veracious = @{5},
        ///@Value = @{6}, @SourceValue = @{7}, @ValidationTimeStamp = @{8}, @ValidationAlgorithm = @{9}.
        /// </summary>
        internal static string InsertCurrentValue {
            get {
                return ResourceManager.GetString("InsertCurrentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на INSERT INTO SignalValues (Name, IdDataType, IdGroupTag) VALUES (@{0}, @{1}, @{2});.
        /// </summary>
        internal static string InsertTag {
            get {
                return ResourceManager.GetString("InsertTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на EXEC RemoveOldArchiveTables.
        /// </summary>
        internal static string RunRemoveOldArchiveTables {
            get {
                return ResourceManager.GetString("RunRemoveOldArchiveTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT [Name] AS TableName, [StartDateTime] AS StartDateTime, [EndDateTime] AS EndDateTime, [IdDataType] AS IdDataType , [IdGroupTag] AS IdGroupTag FROM [dbo].[ArchiveTables] WHERE [IdDataType] = @{0} ORDER BY [StartDateTime];.
        /// </summary>
        internal static string SelectArchiveTablesByDataType {
            get {
                return ResourceManager.GetString("SelectArchiveTablesByDataType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT COUNT ([IdTag]) FROM [SignalValues] WHERE [IdGroupTag] = @{0};.
        /// </summary>
        internal static string SelectCountTagsByGroup {
            get {
                return ResourceManager.GetString("SelectCountTagsByGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT [IdTag], [IdDataType], [IdGroupTag] FROM [SignalValues];.
        /// </summary>
        internal static string SelectDataTypeAndidGroup {
            get {
                return ResourceManager.GetString("SelectDataTypeAndidGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT [ParameterValue] AS DepthXml FROM [InstallsParameters] WHERE [ParameterName] = &apos;DepthStorage&apos;.
        /// </summary>
        internal static string SelectDepthStorage {
            get {
                return ResourceManager.GetString("SelectDepthStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT IdGroupTag, Name, NameGroupTag FROM dbo.GroupTagWT.
        /// </summary>
        internal static string SelectGroupTags {
            get {
                return ResourceManager.GetString("SelectGroupTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT IdTag FROM [SignalValues] WHERE Name = @{0};.
        /// </summary>
        internal static string SelectIdTag {
            get {
                return ResourceManager.GetString("SelectIdTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на WITH SV(CountRow) as
        ///(
        ///	SELECT count(*) FROM [SignalValues] GROUP BY IdGroupTag
        ///)
        ///
        ///SELECT IDENT_CURRENT(&apos;dbo.ArchiveTables&apos;) AS IdGroup, MIN(SV.CountRow) as CountTag from SV.
        /// </summary>
        internal static string SelectIdTagGroups {
            get {
                return ResourceManager.GetString("SelectIdTagGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT * FROM {0} WHERE TimeStamp &lt; @beginIntervalUtc AND Name = @{1} .
        /// </summary>
        internal static string SelectPointByTagLessThenBeginInterval {
            get {
                return ResourceManager.GetString("SelectPointByTagLessThenBeginInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT * FROM {0} WHERE TimeStamp &gt; @endIntervalUtc AND Name = @{1} .
        /// </summary>
        internal static string SelectPointByTagMoreThenEndInterval {
            get {
                return ResourceManager.GetString("SelectPointByTagMoreThenEndInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT * FROM {3}
        ///WHERE [TimeStamp] BETWEEN @{0} AND @{1}
        ///AND [Name] = @{2}.
        /// </summary>
        internal static string SelectPointsByTagAndDataTime {
            get {
                return ResourceManager.GetString("SelectPointsByTagAndDataTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT * FROM {0} WHERE TimeStamp &gt; @beginIntervalUtc AND Name = @{1} .
        /// </summary>
        internal static string SelectPointsMoreStartTime {
            get {
                return ResourceManager.GetString("SelectPointsMoreStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT [IdTag] FROM [SignalValues] WHERE [IdGroupTag] = @{0};.
        /// </summary>
        internal static string SelectTagsByGroupId {
            get {
                return ResourceManager.GetString("SelectTagsByGroupId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT IdTag, Name FROM [SignalValues];.
        /// </summary>
        internal static string SelectTagsViaIdAndName {
            get {
                return ResourceManager.GetString("SelectTagsViaIdAndName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ALTER DATABASE [{0}] SET RECOVERY SIMPLE WITH NO_WAIT.
        /// </summary>
        internal static string SetRecoverySimple {
            get {
                return ResourceManager.GetString("SetRecoverySimple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ALTER DATABASE [{0}] MODIFY FILE (NAME = N&apos;{1}&apos;, FILEGROWTH = 1MB);.
        /// </summary>
        internal static string SetRecoverySimpleSetFilegrowth {
            get {
                return ResourceManager.GetString("SetRecoverySimpleSetFilegrowth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ALTER DATABASE [{0}] MODIFY FILE (NAME = N&apos;{1}&apos;, FILEGROWTH = 1MB).
        /// </summary>
        internal static string SetRecoverySimpleSetFileLogGrowth {
            get {
                return ResourceManager.GetString("SetRecoverySimpleSetFileLogGrowth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UPDATE [dbo].[ConfigurationInfo] SET CommandTextSet = 0;.
        /// </summary>
        internal static string UpdateCurrentValue {
            get {
                return ResourceManager.GetString("UpdateCurrentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UPDATE [dbo].[SignalValues] SET [Name] = @{1}, [IdDataType] = @{2}, [IdGroupTag] = @{3} WHERE [IdTag] = @{0};.
        /// </summary>
        internal static string UpdateTagValue {
            get {
                return ResourceManager.GetString("UpdateTagValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на USE [{0}];.
        /// </summary>
        internal static string UseDataBase {
            get {
                return ResourceManager.GetString("UseDataBase", resourceCulture);
            }
        }
    }
}
