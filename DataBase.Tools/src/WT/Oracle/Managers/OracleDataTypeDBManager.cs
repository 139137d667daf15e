/*
 * Stores compound data types with their attributes, and a dictionary of functions, in Oracle
 * tables scoped by project. Public members check input where needed and pass private workers to
 * InitConnection as delegates taking a DBManager, then copy out parameters back from the locals
 * that the delegates assign. Data-type workers first turn DBManager.ProjectName into a Project ID;
 * a missing project gives 0, because Convert.ToInt32 maps a null scalar to 0. New rows are built
 * from FillSchema and written with adapter Update. New attribute IDs and function TypeIDs are
 * taken as the current maximum plus one.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using Ralvatix.TDS.Tools.DataTypes;
using Ralvatix.TDS.Tools;
using Ralvatix.PPD.DataTypes;
using DataBase.Tools.Exceptions;

namespace DataBase.Tools.WT.Oracle.Managers
{
	internal class OracleDataTypeDBManager : OracleCommonDBManager, IDataTypeDBManager
	{
        #region IDataTypeDBManager Members

        public void AddDataType(SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos)
        {
            // The null check runs before InitConnection is called. An empty array is allowed and
            // adds the data type with no attributes.
            if (attributeInfos == null)
                throw new ArgumentNullException("attributeInfos");
            InitConnection(delegate(DBManager dbComp) { AddDataType(ref dataTypeInfo, attributeInfos, dbComp); });
        }

        public void RemoveDataType(Guid dataTypeGuid)
        {
            InitConnection(delegate(DBManager dbComp) { RemoveDataType(dataTypeGuid, dbComp); });
        }

        public void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo, out SAttributeInfo[] attributeInfos)
        {
            SCompoundTypeInfo tmpDataTypeInfo = new SCompoundTypeInfo();
            SAttributeInfo[] tmpAttributeInfos = null;
            InitConnection(delegate(DBManager dbComp) { GetDataType(dataTypeGuid, out tmpDataTypeInfo, out tmpAttributeInfos, dbComp); });
            attributeInfos = tmpAttributeInfos;
            dataTypeInfo = tmpDataTypeInfo;
        }

        public void GetAllDataTypeGuid(out Guid[] dataTypeGuids)
        {
            Guid[] tmpList = null;
            InitConnection(delegate(DBManager bd) { GetAllDataTypeGuid(out tmpList, bd); });
            dataTypeGuids = tmpList;
        }

        public void AddFunction(ref SFunction function)
        {
            // An anonymous method can't capture a ref parameter, so a copy is passed in and only
            // FunctionID, the one field the worker assigns, is copied back.
            SFunction tmpFunction = function;
            InitConnection(delegate(DBManager bd) {AddFunction(ref tmpFunction, bd);});
            function.FunctionID = tmpFunction.FunctionID;
        }

        public void SetFunction(ref SFunction function)
        {
            SFunction tmpFunction = function;
            // Nothing is copied back, because the worker only reads the function.
            InitConnection(delegate (DBManager bd) { SetFunction(ref tmpFunction,bd); });
        }

        public void GetFunctions(out SFunction[] functions)
        {
            SFunction[] tmpFunction = null;
            InitConnection(delegate(DBManager dbComp) { GetFunctions(out tmpFunction, dbComp); });
            functions = tmpFunction;
        }

		#endregion

		#region Методы работы с БД

        private static void AddDataType(ref SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = :projectName";
            dbComp._sqlCommand.Parameters.AddWithValue("projectName", (object)dbComp.ProjectName ?? DBNull.Value);
            int projID = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.CommandText = "SELECT * FROM DataType";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            // FillSchema gives the DataType column layout without loading rows, so the command
            // builder can derive the INSERT that Update sends for the single new row.
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
            DataRow r = dbComp._dataSet.Tables[0].NewRow();
            r["ProjectID"] = projID;
            r["GUID"] = dataTypeInfo.vID;
            r["Name"] = dataTypeInfo.sName;
            r["Type"] = dataTypeInfo.Type;
            r["LastAccessTime"] = dataTypeInfo.nLastAccess;
            // Guid.Empty is stored as DBNull, and GetDataType maps DBNull back to Guid.Empty, so a
            // type with no component round-trips.
            if (dataTypeInfo.vComponentID == Guid.Empty)
                r["ComponentGuid"] = DBNull.Value;
            else
                r["ComponentGuid"] = dataTypeInfo.vComponentID;
            dbComp._dataSet.Tables[0].Rows.Add(r);
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
            // A fresh adapter bound to the command builder, plus a Reset dataset, makes
            // DataTypeAttribute become Tables[0] for the FillSchema and Update that follow.
            if (dbComp._sqlDataAdapter != null)
                dbComp._sqlDataAdapter.Dispose();
            dbComp._sqlDataAdapter = new OracleDataAdapter();
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            dbComp._dataSet.Reset();
            dbComp._sqlCommand.CommandText = "SELECT MAX(ID) FROM DataTypeAttribute";
            object result = dbComp._sqlCommand.ExecuteScalar();
            int currId;
            // MAX over an empty table yields DBNull, so numbering starts at 0; otherwise it
            // continues after the highest ID, so MAX 41 gives the first new attribute ID 42.
            if (DBNull.Value.Equals(result) || (result == null))
                currId = 0;
            else currId = Convert.ToInt32(result) + 1;

            dbComp._sqlCommand.CommandText = "SELECT * FROM DataTypeAttribute";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
            // Attributes get consecutive IDs and their array index as Offset. Three attributes
            // after MAX 41 become IDs 42, 43 and 44 with Offsets 0, 1 and 2. Any nOffset on the
            // input is not used.
            for (int i = 0; i < attributeInfos.Length; i++)
            {
                r = dbComp._dataSet.Tables[0].NewRow();
                r["ID"] = currId;
                r["Name"] = attributeInfos[i].sName;
                r["Sizes"] = attributeInfos[i].nSize;
                r["Type"] = attributeInfos[i].nType;
                r["DataTypeGuid"] = attributeInfos[i].DataTypeGuid;
                r["Offset"] = i;
                r["IsDefaultValue"] = (attributeInfos[i].bIsDefault) ? 1 : 0;
                r["TypeID"] = attributeInfos[i].nId;
                dbComp._dataSet.Tables[0].Rows.Add(r);
                currId++;
            }
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }

        private static void RemoveDataType(Guid dataTypeGuid, DBManager dbComp)
        {
            // Only the DataType row is targeted, by GUID, with no project filter.
            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM DataType WHERE GUID = '{0}'", dataTypeGuid);
            dbComp._sqlCommand.ExecuteNonQuery();
        }

        private static void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo, out SAttributeInfo[] attributeInfos, DBManager dbComp)
        {
            dataTypeInfo = new SCompoundTypeInfo();
            dbComp._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = :projectName";
            dbComp._sqlCommand.Parameters.AddWithValue("projectName", (object)dbComp.ProjectName ?? DBNull.Value);
            int projID = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM DataType WHERE GUID = '{0}' AND ProjectID = {1}", dataTypeGuid, projID);
            dbComp._sqlDataReader = dbComp._sqlCommand.ExecuteReader();
            // When no row matches in the current project, dataTypeInfo keeps its freshly
            // constructed value, and attributes are still read below.
            if (dbComp._sqlDataReader.Read())
            {
                dataTypeInfo.vID = new Guid(dbComp._sqlDataReader["GUID"].ToString());
                dataTypeInfo.sName = dbComp._sqlDataReader["Name"].ToString();
                dataTypeInfo.Type = (ECompoundTypeType)Convert.ToInt32(dbComp._sqlDataReader["Type"]);
                // LastAccessTime is cast straight to DateTime, so a DBNull there throws
                // InvalidCastException.
                dataTypeInfo.nLastAccess = (DateTime)dbComp._sqlDataReader["LastAccessTime"];
                object componentGuid = dbComp._sqlDataReader["ComponentGuid"];
                dataTypeInfo.vComponentID = DBNull.Value.Equals(componentGuid) ? Guid.Empty : new Guid(componentGuid.ToString());
            }
            dbComp._sqlDataReader.Close();

            // Attributes are matched by DataTypeGuid alone, and ORDER BY Offset makes array
            // position follow the stored Offset.
            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM DataTypeAttribute WHERE DataTypeGuid = '{0}' ORDER BY Offset", dataTypeGuid);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            attributeInfos = new SAttributeInfo[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                // Columns are read by position, with 0 the ID, then 1 Name, 2 Sizes, 3 Type, 4
                // DataTypeGuid, 5 Offset, 6 IsDefaultValue and 7 TypeID. This depends on the
                // table's column order matching the names AddDataType writes.
                attributeInfos[i].sName = dbComp._dataSet.Tables[0].Rows[i].ItemArray[1].ToString();
                attributeInfos[i].nSize = Convert.ToInt32(dbComp._dataSet.Tables[0].Rows[i].ItemArray[2]);
                attributeInfos[i].nType = (ETypeCode)Convert.ToInt16(dbComp._dataSet.Tables[0].Rows[i].ItemArray[3]);
                attributeInfos[i].DataTypeGuid = new Guid(dbComp._dataSet.Tables[0].Rows[i].ItemArray[4].ToString());
                attributeInfos[i].nOffset = Convert.ToInt32(dbComp._dataSet.Tables[0].Rows[i].ItemArray[5]);
                // IsDefaultValue is written as 1 or 0, and only the text "1" reads back as true.
                attributeInfos[i].bIsDefault = (dbComp._dataSet.Tables[0].Rows[i].ItemArray[6].ToString().Equals("1")) ? true : false;
                attributeInfos[i].nId = Convert.ToInt32(dbComp._dataSet.Tables[0].Rows[i].ItemArray[7]);
            }
        }

        private static void GetAllDataTypeGuid(out Guid[] dataTypeGuids, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = :projectName";
            dbComp._sqlCommand.Parameters.AddWithValue("projectName", (object)dbComp.ProjectName ?? DBNull.Value);
            int projID = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.CommandText = string.Format("SELECT GUID FROM DataType WHERE ProjectID = {0}", projID);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            // A project with no data types, or a missing project mapped to ID 0, yields an empty
            // array unless rows carry that ID.
            dataTypeGuids = new Guid[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                dataTypeGuids[i] = new Guid(dbComp._dataSet.Tables[0].Rows[i].ItemArray[0].ToString());
        }

        private void AddFunction(ref SFunction function, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT MAX(TypeID) FROM AttributeDictionary";
            object result = dbComp._sqlCommand.ExecuteScalar();
            int currId;
            // MAX over an empty AttributeDictionary is DBNull, giving TypeID 0; otherwise the next
            // TypeID is one past the highest, so 7 gives 8.
            if (DBNull.Value.Equals(result))
                currId = 0;
            else currId = Convert.ToInt32(result) + 1;
            function.FunctionID = currId;
      
            // Format argument {1} is the new TypeID and {0} is the System flag as a literal 1 or
            // 0, both written into the SQL text. Name and Description go in as bound parameters,
            // with null stored as DBNull.
            dbComp._sqlCommand.CommandText = string.Format("INSERT INTO AttributeDictionary(TypeID, Name , System, Description) VALUES ({1} , :name,{0},:description)", (function.System ? "1" : "0"), function.FunctionID);
            dbComp._sqlCommand.Parameters.AddWithValue("name", (object)function.Name ?? DBNull.Value);
            dbComp._sqlCommand.Parameters.AddWithValue("description", (object)function.Description ?? DBNull.Value);
            dbComp._sqlCommand.ExecuteNonQuery();
            dbComp._sqlCommand.Parameters.Clear();
         }

        private void SetFunction(ref SFunction function, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM AttributeDictionary WHERE TypeID = '{0}' ", function.FunctionID);
            object result = dbComp._sqlCommand.ExecuteScalar();
            // COUNT(*) returns one row even when nothing matches, so result is not null and the
            // UPDATE runs; for an unknown FunctionID it changes no rows.
            if (result != null)
            {
                dbComp._sqlCommand.CommandText = String.Format("UPDATE AttributeDictionary SET Name = :name, System = {1} , Description = :description WHERE TypeID = '{0}' ", function.FunctionID, (function.System ? "1" : "0"));
                dbComp._sqlCommand.Parameters.AddWithValue("name", (object)function.Name ?? DBNull.Value);
                dbComp._sqlCommand.Parameters.AddWithValue("description", (object)function.Description ?? DBNull.Value);
                dbComp._sqlCommand.ExecuteNonQuery();
                dbComp._sqlCommand.Parameters.Clear();
            }
        }

        private static void GetFunctions(out SFunction[] functions, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT * FROM AttributeDictionary";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            functions = new SFunction[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                DataRow r = dbComp._dataSet.Tables[0].Rows[i];
                functions[i] = new SFunction();
                functions[i].FunctionID = Convert.ToInt32(r["TypeID"]);
                functions[i].Name = r["Name"].ToString();
                // System reads back as true only for the text "1", and ToString turns a DBNull
                // Name or Description into an empty string.
                functions[i].System = (r["System"].ToString().Equals("1")) ? true : false;
                functions[i].Description = r["Description"].ToString();
            }
        }

		#endregion
	}
}
