/*
 * Registers, removes, lists and looks up component types in the Component table, and counts
 * connector instances, through Oracle. Each public member passes a private worker to
 * InitConnection as a delegate taking a DBManager and receives results through locals that the
 * delegate assigns. The workers share that DBManager's command, adapter, command builder, dataset
 * and reader. Inserts go through FillSchema, a new DataRow and an adapter Update. Reads map rows
 * onto SComponentTypeInfo: IsComponentPacked is stored as 1 or 0 and decoded by comparing its text
 * with "1".
 */
using System;
using System.Data;
using System.Data.OracleClient;
using Ralvatix.ControlService;
using Ralvatix.ControlService.DBSettingsInterfaces;
using DataBase.Tools.Exceptions;

namespace DataBase.Tools.WT.Oracle.Managers
{
    internal class OracleComponentTypesDBManager : OracleCommonDBManager, IComponentTypesDBManager
    {
        #region IComponentTypesDBManager Members

        /// <summary>
        /// Counts the distinct output pairs that instances of components classified 'Connector'
        /// appear with in ComponentLink as GUIDcompoutput; an instance listed with outputs 1 and 2
        /// adds 2.
        /// </summary>
        public int GetValue
        {
            get
            {
                Int32 number = 0;
                InitConnection(delegate(DBManager _bdComp) { GetNewValue(out number, _bdComp); });
                return number;
            }
        }
        /// <summary>
        /// Counts every instance whose component is classified 'Connector', whether or not it
        /// appears in ComponentLink.
        /// </summary>
        public int GetValue2
        {
            get
            {
                Int32 number = 0;
                InitConnection(delegate(DBManager _bdComp) { GetNewValue2(out number, _bdComp); });
                return number;
            }
        }
        public void RegisterComponentType(SComponentTypeInfo vType)
        {
            InitConnection(delegate(DBManager _bdComp) { RegisterComponentType(ref vType, _bdComp); });
        }

        public void UnregisterComponentType(Guid vTypeID)
        {
            InitConnection(delegate(DBManager _bdComp) { UnregisterComponentType(vTypeID, _bdComp); });
        }

        public void EnumComponentTypes(out SComponentTypeInfo[] pTypes)
        {
            // Starts as an empty array so that the caller's out parameter is assigned even before
            // the worker sets it.
            SComponentTypeInfo[] tmpTypes = new SComponentTypeInfo[0];
            InitConnection(delegate(DBManager _bdComp) { EnumComponentTypes(out tmpTypes, _bdComp); });
            pTypes = tmpTypes;
        }

        public void GetComponentType(Guid vTypeID, out SComponentTypeInfo vTypeInfo)
        {
            SComponentTypeInfo tmpType = new SComponentTypeInfo();
            InitConnection(delegate(DBManager _bdComp) { GetComponentType(vTypeID, out tmpType, _bdComp); });
            vTypeInfo = tmpType;
        }

        #endregion

        #region Методы работы с БД

        private void RegisterComponentType(ref SComponentTypeInfo vType, DBManager dbComp)
        {
            // FillSchema loads only the Component table's column layout, so NewRow gets the right
            // columns and the command builder can derive the INSERT that Update sends. No existing
            // rows are read.
            dbComp._sqlCommand.CommandText = "SELECT * FROM Component";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
            DataRow r = dbComp._dataSet.Tables[0].NewRow();
            r["GUID"] = vType.vID;
            r["Name"] = vType.sName;
            r["Classifer"] = vType.sClassifer;
            r["IsComponentPacked"] = (vType.bIsComponentPacked) ? 1 : 0;
            r["DllName"] = vType.sDllName;
            r["ObjectName"] = vType.vClassName;

            dbComp._dataSet.Tables[0].Rows.Add(r);
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }

        private void UnregisterComponentType(Guid vTypeID, DBManager dbComp)
        {
            // Removal is refused while anything references the type. Instances in
            // InstanceOfComponent are checked first, then data types whose ComponentGuid matches,
            // and either raises ApplicationException. Only when both counts are zero is the
            // Component row deleted. The Guid goes into the SQL as its hyphenated text.
            dbComp._sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM InstanceOfComponent WHERE GUIDcomp = '{0}'", vTypeID);
            int countComponent = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
            if (countComponent == 0)
            {
                dbComp._sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM DataType WHERE ComponentGuid = '{0}'", vTypeID);
                countComponent = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
                if (countComponent == 0)
                {
                    dbComp._sqlCommand.CommandText = String.Format("DELETE FROM Component WHERE GUID = '{0}'", vTypeID);
                    dbComp._sqlCommand.ExecuteScalar();
                }
                else
                {
                    throw new ApplicationException("Сначала необходимо удалить все типы данных!");
                }
            }
            else
            {
                throw new ApplicationException("Сначала необходимо удалить элементы!");
            }
        }

        private void EnumComponentTypes(out SComponentTypeInfo[] pTypes, DBManager dbComp)
        {
            pTypes = new SComponentTypeInfo[0];
            dbComp._sqlCommand.CommandText = "SELECT * FROM Component";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            // With no rows the empty array above is returned; otherwise there is one entry per
            // row, in table order.
            if (dbComp._dataSet.Tables[0].Rows.Count > 0)
            {
                pTypes = new SComponentTypeInfo[dbComp._dataSet.Tables[0].Rows.Count];
                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow r = dbComp._dataSet.Tables[0].Rows[i];
                    SComponentTypeInfo ar = new SComponentTypeInfo();
                    ar.vID = new Guid(r["GUID"].ToString());
                    // The direct string casts throw InvalidCastException when Name, Classifer,
                    // DllName or ObjectName holds DBNull.
                    ar.sName = (string)r["Name"];
                    ar.sClassifer = (string)r["Classifer"];
                    ar.bIsComponentPacked = (r["IsComponentPacked"].ToString().Equals("1")) ? true : false;
                    ar.sDllName = (string)r["DllName"];
                    ar.vClassName = (string)r["ObjectName"];
                    pTypes[i] = ar;
                }
            }
        }
        private void GetComponentType(Guid vTypeID, out SComponentTypeInfo vTypeInfo, DBManager dbComp)
        {
            vTypeInfo = new SComponentTypeInfo();
            // Reads at most the first matching row; when no row has the GUID, vTypeInfo stays as
            // freshly constructed.
            dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM Component WHERE GUID = '{0}'", vTypeID);
            dbComp._sqlDataReader = dbComp._sqlCommand.ExecuteReader();
            if (dbComp._sqlDataReader.Read())
            {
                vTypeInfo.vID = new Guid(dbComp._sqlDataReader["GUID"].ToString());
                vTypeInfo.sName = (string)dbComp._sqlDataReader["Name"];
                vTypeInfo.sClassifer = (string)dbComp._sqlDataReader["Classifer"];
                vTypeInfo.bIsComponentPacked = (dbComp._sqlDataReader["IsComponentPacked"].ToString().Equals("1")) ? true : false;
                vTypeInfo.sDllName = (string)dbComp._sqlDataReader["DllName"];
                vTypeInfo.vClassName = (string)dbComp._sqlDataReader["ObjectName"];
            }
            dbComp._sqlDataReader.Close();
        }

        private void GetNewValue(out int number, DBManager dbComp)
        {
            // The subquery reduces ComponentLink to distinct (GUIDcompoutput, OutputID) pairs, so
            // several links from the same output count once.
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) FROM InstanceOfComponent INNER JOIN\r\n                         (SELECT DISTINCT GUIDcompoutput, OutputID FROM ComponentLink) cl ON InstanceOfComponent.GUID = cl.GUIDcompoutput INNER JOIN\r\n\t\t\t\t\t\t\tComponent ON InstanceOfComponent.GUIDcomp = Component.GUID WHERE (Component.Classifer = 'Connector')";
            number = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
        }

        private void GetNewValue2(out int number, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) FROM InstanceOfComponent INNER JOIN Component ON InstanceOfComponent.GUIDcomp = Component.GUID WHERE (Component.Classifer = 'Connector')";
            number = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
        }

        #endregion
    }
}
