/*
 * Saves and loads compound data types with their ordered attributes, and the functions kept in
 * AttributeDictionary, on SQL Server. Each public method wraps a private worker in an
 * InitConnection callback that receives a DBManager. Out and ref results pass through locals,
 * because a lambda cannot capture out or ref parameters. The project-scoped workers first look up
 * the project ID from Project by the manager's ProjectName and then filter DataType by it. Inserts
 * go either through a SqlDataAdapter with a command builder after FillSchema, or through direct
 * SQL. Reads use Fill into the shared dataset or a data reader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Ralvatix.Tools;
using Ralvatix.TDS.Tools;
using DataBase.Tools.Exceptions;
using Ralvatix.TDS.Tools.DataTypes;
using Ralvatix.PPD.DataTypes;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    /// <summary>
    /// The DBManager each worker receives comes from InitConnection, which this class inherits from
    /// SQLCommonDBManager.
    /// </summary>
    class SQLDataTypeDBManager : SQLCommonDBManager, IDataTypeDBManager
    {

        #region Interface implementation

        public void AddDataType(SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos)
        {
            // The null check runs before InitConnection, so a null array never reaches the
            // database.
            if (attributeInfos == null)
                throw new ArgumentNullException("attributeInfos");
            
            InitConnection((dbComp) =>
                AddDataType(ref dataTypeInfo, attributeInfos, dbComp));
        }

        public void RemoveDataType(Guid dataTypeGuid)
        {
            InitConnection((dbComp) =>
                RemoveDataType(dataTypeGuid, dbComp));
        }

        public void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo, out SAttributeInfo[] attributeInfos)
        {
            // The worker fills these locals inside the callback. They are copied to the out
            // parameters afterwards, since the lambda cannot assign out parameters directly.
            SCompoundTypeInfo tmpDataTypeInfo = new SCompoundTypeInfo();
            SAttributeInfo[] tmpAttributeInfos = null;
            InitConnection((dbComp) =>
                GetDataType(dataTypeGuid, out tmpDataTypeInfo, out tmpAttributeInfos, dbComp));
            attributeInfos = tmpAttributeInfos;
            dataTypeInfo = tmpDataTypeInfo;
        }

        public void GetAllDataTypeGuid(out Guid[] dataTypeGuids)
        {
            // The local stays null if the callback never assigns it, and that null is what the
            // caller receives.
            Guid[] tmpList = null;
            InitConnection(bd => GetAllDataTypeGuid(out tmpList, bd));
            dataTypeGuids = tmpList;
        }

        /// <summary>
        /// Метод добавляет функцию в базы данных.
        /// </summary>
        /// <param name="function"> Функция </param>
        public void AddFunction(ref SFunction function)
        {
            // The worker writes the generated FunctionID into the local, and that ID is then
            // copied back onto the caller's function.
            var tmpFunction = function;
            InitConnection(bd => AddFunction(ref tmpFunction, bd));
            function.FunctionID = tmpFunction.FunctionID;
        }

        /// <summary>
        /// Метод заменяет функцию с заданным идентификатором другой функцией.
        /// </summary>
        /// <param name="function"> Функция </param>
        public void SetFunction(ref SFunction function)
        {
            // The worker reads the captured local; nothing is copied back to function afterwards.
            var tmpFunction = function;
            InitConnection(bd => SetFunction(ref tmpFunction, bd));
        }

        /// <summary>
        /// Метод возвращает все имеющиеся функции из базы данных.
        /// </summary>
        /// <param name="functions"> Функции </param>
        public void GetFunctions(out SFunction[] functions)
        {
            SFunction[] tmpFunction = null;
            InitConnection(dbComp => GetFunctions(out  tmpFunction, dbComp));
            functions = tmpFunction;
        }

        #endregion

        #region Appropriates methods

        /// <summary>
        /// Inserts one DataType row and then one DataTypeAttribute row per attribute, each through
        /// its own FillSchema and Update pass over the shared dataset.
        /// </summary>
        private static void AddDataType(ref SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos,
            DBManager dbComp)
        {
            // вынем идентификатор проекта из БД
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@projectName", dbComp.ProjectName ?? string.Empty);
            dbComp._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = @projectName";
            // If no project has this name, ExecuteScalar returns null and Convert.ToInt32 turns it
            // into 0.
            int projId = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            dbComp._sqlCommand.Parameters.Clear();

            // FillSchema only loads the column layout and keys of DataType, not its rows. The
            // table therefore holds just the new row, and Update issues a single INSERT generated
            // by the command builder.
            dbComp._sqlCommand.CommandText = "SELECT * FROM DataType;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
            DataRow dr = dbComp._dataSet.Tables[0].NewRow();
            dr["IDproject"] = projId;
            dr["GUID"] = dataTypeInfo.vID;
            dr["Name"] = dataTypeInfo.sName;
            dr["Type"] = dataTypeInfo.Type;
            dr["LastAccessTime"] = dataTypeInfo.nLastAccess;
            if (dataTypeInfo.vComponentID == Guid.Empty)
                dr["ComponentGuid"] = DBNull.Value;
            else
                dr["ComponentGuid"] = dataTypeInfo.vComponentID;

            // The row must be in the table before Update; only rows in the Added state are sent.
            dbComp._dataSet.Tables[0].Rows.Add(dr);
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
            if (dbComp._sqlDataAdapter != null)
                dbComp._sqlDataAdapter.Dispose();
            
            // A new adapter is attached to the command builder and the dataset is reset. This way
            // the second FillSchema builds DataTypeAttribute as Tables[0] and does not mix it with
            // the DataType schema.
            dbComp._sqlDataAdapter = new SqlDataAdapter();
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            dbComp._dataSet.Reset();

            // добавляем атрибуты типа
            dbComp._sqlCommand.CommandText = "SELECT * FROM DataTypeAttribute;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

            // Offset is taken from the array index, not from nOffset, so input order becomes
            // stored order. Three attributes get offsets 0, 1 and 2, and GetDataType reads them
            // back in that order.
            for (int i = 0; i < attributeInfos.Length; i++)
            {
                dr = dbComp._dataSet.Tables[0].NewRow();
                dr["Name"] = attributeInfos[i].sName;
                dr["Size"] = attributeInfos[i].nSize;
                dr["Type"] = attributeInfos[i].nType;
                dr["DataTypeGuid"] = attributeInfos[i].DataTypeGuid;
                dr["Offset"] = i;
                dr["IsDefaultValue"] = attributeInfos[i].bIsDefault;
                dr["TypeID"] = attributeInfos[i].nId;
                dbComp._dataSet.Tables[0].Rows.Add(dr);
            }
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }

        /// <summary>
        /// Deletes by GUID alone, with no project filter. The Guid is written into the SQL text in
        /// its hyphenated string form.
        /// </summary>
        private static void RemoveDataType(Guid dataTypeGuid, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM DataType WHERE GUID = '{0}';", dataTypeGuid);
            dbComp._sqlCommand.ExecuteNonQuery();
        }

        private static void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo,
            out SAttributeInfo[] attributeInfos, DBManager dbComp)
        {
            dataTypeInfo = new SCompoundTypeInfo();
            // вынем идентификатор проекта из БД
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@projectName", dbComp.ProjectName ?? string.Empty);
            dbComp._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = @projectName";
            int projId = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            dbComp._sqlCommand.Parameters.Clear();

            // Filters by both GUID and project ID. If nothing matches, Read returns false and
            // dataTypeInfo keeps its default values.
            dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM DataType WHERE GUID = '{0}' AND IDproject = {1};", dataTypeGuid, projId);
            dbComp._sqlDataReader = dbComp._sqlCommand.ExecuteReader();
            if (dbComp._sqlDataReader.Read())
            {
                dataTypeInfo.vID = (Guid)dbComp._sqlDataReader["GUID"];
                dataTypeInfo.sName = (string)dbComp._sqlDataReader["Name"];
                dataTypeInfo.Type = (ECompoundTypeType)(dbComp._sqlDataReader["Type"]);
                dataTypeInfo.nLastAccess = (DateTime)dbComp._sqlDataReader["LastAccessTime"];
                // ComponentGuid is NULL when AddDataType stored Guid.Empty, so NULL reads back as
                // Guid.Empty.
                dataTypeInfo.vComponentID = dbComp._sqlDataReader["ComponentGuid"] as Guid? ?? Guid.Empty;
            }
            // The reader is closed before the Fill below runs on the same command.
            dbComp._sqlDataReader.Close();

            // забираем список атрибутов
            dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM DataTypeAttribute WHERE DataTypeGuid = '{0}' ORDER BY Offset;", dataTypeGuid);
            // Attributes are selected by type GUID only, ordered by Offset, so an array index
            // matches the stored offset.
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            // The array length equals the row count, so zero rows give an empty array rather than
            // null.
            attributeInfos = new SAttributeInfo[dbComp._dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                // Columns are read by position: 1 to 7 are Name, Size, Type, DataTypeGuid, Offset,
                // IsDefaultValue and TypeID, and column 0 is skipped. Reordering the table's
                // columns would shift these casts. Type is read as int, narrowed to short, then
                // cast to ETypeCode.
                attributeInfos[i].sName = (string)dbComp._dataSet.Tables[0].Rows[i].ItemArray[1];
                attributeInfos[i].nSize = (int)dbComp._dataSet.Tables[0].Rows[i].ItemArray[2];
                attributeInfos[i].nType = (ETypeCode)((short)(int)dbComp._dataSet.Tables[0].Rows[i].ItemArray[3]);
                attributeInfos[i].DataTypeGuid = (Guid)dbComp._dataSet.Tables[0].Rows[i].ItemArray[4];
                attributeInfos[i].nOffset = (int)dbComp._dataSet.Tables[0].Rows[i].ItemArray[5];
                attributeInfos[i].bIsDefault = (bool)dbComp._dataSet.Tables[0].Rows[i].ItemArray[6];
                attributeInfos[i].nId = (int)dbComp._dataSet.Tables[0].Rows[i].ItemArray[7];
            }
        }

        private static void GetAllDataTypeGuid(out Guid[] dataTypeGuids, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@projectName", dbComp.ProjectName ?? string.Empty);
            dbComp._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = @projectName";
            int projId = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            dbComp._sqlCommand.Parameters.Clear();

            // projId is an int, so only digits are formatted into the query text.
            dbComp._sqlCommand.CommandText = String.Format("SELECT GUID FROM DataType WHERE IDproject = {0};", projId);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            dataTypeGuids = new Guid[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                // GUID is the only selected column, so ItemArray[0] is it.
                dataTypeGuids[i] = (Guid)(dbComp._dataSet.Tables[0].Rows[i].ItemArray[0]);
            }
        }

        /// <summary>
        /// Inserts a function and stores the database-generated identity in function.FunctionID.
        /// </summary>
        private void AddFunction(ref SFunction function, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@functionName", function.Name ?? string.Empty);
            dbComp._sqlCommand.Parameters.AddWithValue("@description", function.Description ?? string.Empty);
            // The INSERT and SELECT run as one batch. The INSERT returns no result set, so
            // ExecuteScalar returns the @@IDENTITY value, which Convert.ToInt32 turns into an int.
            // System is written as the literal 1 or 0.
            dbComp._sqlCommand.CommandText = string.Format("INSERT INTO AttributeDictionary(Name , System, Description) VALUES (@functionName,{0},@description); SELECT @@IDENTITY AS 'Identity';", function.System? "1":"0");

            function.FunctionID = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            dbComp._sqlCommand.Parameters.Clear();
        }

        private void SetFunction(ref SFunction function, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            // @functionID is bound once. It serves the COUNT query and stays on the command for
            // the UPDATE's WHERE clause.
            dbComp._sqlCommand.Parameters.AddWithValue("@functionID", function.FunctionID);
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) FROM AttributeDictionary WHERE TypeID = @functionID ";
            object result = dbComp._sqlCommand.ExecuteScalar();

            if (result != null)
            {
                // The name and description are added next to the @functionID that is already
                // bound, instead of replacing it.
                dbComp._sqlCommand.Parameters.AddWithValue("@functionName", function.Name ?? string.Empty);
                dbComp._sqlCommand.Parameters.AddWithValue("@description", function.Description ?? string.Empty);
                dbComp._sqlCommand.CommandText = string.Format("UPDATE AttributeDictionary SET Name = @functionName, System = {0} , Description = @description WHERE TypeID = @functionID ", function.System?"1":"0");
                // If no row has this TypeID, the UPDATE changes zero rows and raises no error.
                dbComp._sqlCommand.ExecuteNonQuery();
            }
            // Parameters are cleared on both paths, so the shared command carries none afterwards.
            dbComp._sqlCommand.Parameters.Clear();
        }

        /// <summary>
        /// Loads every function in AttributeDictionary, with no project filter, and maps TypeID to
        /// FunctionID.
        /// </summary>
        private static void GetFunctions(out SFunction[] functions, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT * FROM AttributeDictionary";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            functions = new SFunction[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dbComp._dataSet.Tables[0].Rows[i];
                functions[i] = new SFunction();
                functions[i].FunctionID = (int)dr["TypeID"];
                // ToString turns DBNull into an empty string for Name and Description.
                functions[i].Name = dr["Name"].ToString();
                // Convert.ToBoolean accepts the System column whether it arrives as a bool or as a
                // number.
                functions[i].System = Convert.ToBoolean(dr["System"]);
                functions[i].Description = dr["Description"].ToString();
            }
        }

        #endregion
    }
}
