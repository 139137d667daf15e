/*
 * Reads and writes component-type records in the Component table and counts connector instances.
 * Each public member opens its own connection through the inherited InitConnection and runs a
 * matching private method on the DBManager it receives. Results travel out through locals captured
 * by the anonymous delegate. Inserts use a schema-only DataSet with a command builder, while
 * checks and deletes use plain command text. Reads map the columns GUID, Name, Classifer,
 * IsComponentPacked, DllName and ObjectName onto SComponentTypeInfo fields.
 */
using System;
using System.Data;
using Ralvatix.ControlService;
using Ralvatix.ControlService.DBSettingsInterfaces;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    ///<summary>
    /// Класс для работы с типами компонентов в MSSQL.
    ///</summary>
    internal class SQLComponentTypesDBManager : SQLCommonDBManager, IComponentTypesDBManager
    {
        /// <summary>
        /// Свойство - получение кол-ва связанных шлюзов
        /// </summary>
        public int GetValue
        {
            get
            {
                // value starts at 0 and is set inside the delegate. If InitConnection throws, the
                // getter throws too, so 0 is not returned for a failed query.
                int value = 0;
                InitConnection(delegate(SQLCommonDBManager.DBManager _bdComp)
                                    {
                                        GetNewValue(out value, _bdComp);
                                    });
                return value;
            }
        }

        /// <summary>
        /// Свойство - получение общего кол-ва шлюзов
        /// </summary>
        public int GetValue2
        {
            get
            {
                int value = 0;
                InitConnection(delegate(SQLCommonDBManager.DBManager _bdComp)
                                    {
                                        GetNewValue2(out value, _bdComp);
                                    });
                return value;
            }
        }

        /// <summary>
        /// Метод - регистрации компонента
        /// </summary>
        /// <param name="vType"></param>
        public void RegisterComponentType(SComponentTypeInfo vType)
        {
            // Each public call opens a new connection, so registering several types uses one
            // connection per call.
            InitConnection(delegate(SQLCommonDBManager.DBManager _bdComp)
            {
                RegisterComponentType(ref vType, _bdComp);
            });
        }

        /// <summary>
        /// Метод - удаления компонента
        /// </summary>
        /// <param name="vTypeID"></param>
        public void UnregisterComponentType(Guid vTypeID)
        {
            InitConnection(delegate(SQLCommonDBManager.DBManager _bdComp)
            {
                UnregisterComponentType(vTypeID, _bdComp);
            });
        }

        /// <summary>
        /// Метод - получеения типов компонента
        /// </summary>
        /// <param name="pTypes"></param>
        public void EnumComponentTypes(out SComponentTypeInfo[] pTypes)
        {
            // Out parameters can't be used inside an anonymous method, so the result goes into a
            // captured local and is copied to pTypes after InitConnection returns. Because the
            // local starts as an empty array, pTypes is never null.
            SComponentTypeInfo[] tmpTypes = new SComponentTypeInfo[0];
            InitConnection(delegate(SQLCommonDBManager.DBManager _bdComp)
            {
                EnumComponentTypes(out tmpTypes, _bdComp);
            });
            pTypes = tmpTypes;
        }

        /// <summary>
        /// Метод - получения типа компонента
        /// </summary>
        /// <param name="vTypeID"></param>
        /// <param name="vTypeInfo"></param>
        public void GetComponentType(Guid vTypeID, out SComponentTypeInfo vTypeInfo)
        {
            // When no row matches, the caller gets this default SComponentTypeInfo rather than an
            // error.
            SComponentTypeInfo tmpType = new SComponentTypeInfo();
            // Инициализировать подключение
            InitConnection(delegate(SQLCommonDBManager.DBManager _bdComp)
            {
                GetComponentType(vTypeID, out tmpType, _bdComp);
            });
            // Ответ
            vTypeInfo = tmpType;
        }

        private void RegisterComponentType(ref SComponentTypeInfo vType, SQLCommonDBManager.DBManager dbComp)
        {
            // Выполнить запрос
            dbComp._sqlCommand.CommandText = "SELECT * FROM Component;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            // FillSchema with SchemaType.Source loads the Component columns and constraints but no
            // rows. After Add, the table holds just the new row, so Update sends a single INSERT
            // built by the command builder, which needs its DataAdapter set first.
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

            // Построить объект данных
            DataRow dRow = dbComp._dataSet.Tables[0].NewRow();
            dRow["GUID"] = vType.vID;
            dRow["Name"] = vType.sName;
            dRow["Classifer"] = vType.sClassifer;
            dRow["IsComponentPacked"] = vType.bIsComponentPacked;
            dRow["DllName"] = vType.sDllName;
            // Column names must match the table exactly; ObjectName receives vClassName.
            dRow["ObjectName"] = vType.vClassName;

            // Запись...
            dbComp._dataSet.Tables[0].Rows.Add(dRow);
            // Сохранить изменения
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }

        private void UnregisterComponentType(Guid vTypeID, SQLCommonDBManager.DBManager dbComp)
        {
            // Проверяем, есть ли у данного типа компонента созданные компоненты
            dbComp._sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM InstanceOfComponent WHERE GUIDcomp = '{0}';", vTypeID);
            // COUNT(*) comes back as int, so the direct cast holds. The checks run in order,
            // instances first and then data types, and the delete runs only when both counts are
            // 0.
            int count = (int)dbComp._sqlCommand.ExecuteScalar();
            if (count == 0)
            {
                // Проверяем, есть ли у данного типа компонента типы данных
                dbComp._sqlCommand.CommandText = string.Format("SELECT COUNT(*) FROM DataType WHERE ComponentGuid = '{0}';", vTypeID);
                count = (int)dbComp._sqlCommand.ExecuteScalar();
                if (count == 0)
                {
                    dbComp._sqlCommand.CommandText = string.Format("DELETE FROM Component WHERE GUID = '{0}';", vTypeID);
                    // A GUID with no matching row deletes nothing and raises no error.
                    dbComp._sqlCommand.ExecuteScalar();
                }
                else
                    throw new ApplicationException("Сначала необходимо удалить все типы данных!");
            }
            else
                throw new ApplicationException("Сначала необходимо удалить элементы!");
        }

        private void EnumComponentTypes(out SComponentTypeInfo[] pTypes, SQLCommonDBManager.DBManager dbComp)
        {
            // Выполнение запроса
            pTypes = new SComponentTypeInfo[0];
            dbComp._sqlCommand.CommandText = "SELECT * FROM Component;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            // Fill on the fresh DataSet creates Tables[0] even when the query returns no rows, so
            // the Rows check below always finds the table.
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            // Формирование ответа
            if (dbComp._dataSet.Tables[0].Rows.Count > 0)
            {
                pTypes = new SComponentTypeInfo[dbComp._dataSet.Tables[0].Rows.Count];
                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow dRow = dbComp._dataSet.Tables[0].Rows[i];

                    SComponentTypeInfo dInf = new SComponentTypeInfo();
                    // The casts expect non-null values. A NULL in any of these columns throws
                    // InvalidCastException, which InitConnection does not translate.
                    dInf.vID = (Guid)dRow["GUID"];
                    dInf.sName = (string)dRow["Name"];
                    dInf.sClassifer = (string)dRow["Classifer"];
                    dInf.bIsComponentPacked = (bool)dRow["IsComponentPacked"];
                    dInf.sDllName = (string)dRow["DllName"];
                    dInf.vClassName = (string)dRow["ObjectName"];

                    pTypes[i] = dInf;
                }
            }
        }

        private void GetComponentType(Guid vTypeID, out SComponentTypeInfo vTypeInfo, SQLCommonDBManager.DBManager dbComp)
        {
            vTypeInfo = new SComponentTypeInfo();
            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM Component WHERE GUID = '{0}';", vTypeID);
            // Выполняем запрос
            dbComp._sqlDataReader = dbComp._sqlCommand.ExecuteReader();
            // Формируем ответ
            if (dbComp._sqlDataReader.Read())
            {
                vTypeInfo.vID = (Guid)dbComp._sqlDataReader["GUID"];
                vTypeInfo.sName = (string)dbComp._sqlDataReader["Name"];
                vTypeInfo.sClassifer = (string)dbComp._sqlDataReader["Classifer"];
                vTypeInfo.bIsComponentPacked = (bool)dbComp._sqlDataReader["IsComponentPacked"];
                vTypeInfo.sDllName = (string)dbComp._sqlDataReader["DllName"];
                vTypeInfo.vClassName = (string)dbComp._sqlDataReader["ObjectName"];
            }
            dbComp._sqlDataReader.Close();
        }

        private void GetNewValue(out int number, SQLCommonDBManager.DBManager dbComp)
        {
            // Counts Connector instances joined to distinct (GUIDcompoutput, OutputID) pairs from
            // ComponentLink. For example, an instance whose output 1 feeds three links and whose
            // output 2 feeds one link adds 2, and an unlinked instance adds 0. Convert.ToInt32
            // turns the scalar into an int.
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) FROM dbo.InstanceOfComponent INNER JOIN\r\n                         (SELECT DISTINCT GUIDcompoutput, OutputID FROM dbo.ComponentLink) cl ON dbo.InstanceOfComponent.GUID = cl.GUIDcompoutput INNER JOIN\r\n\t\t\t\t\t\t\tdbo.Component ON dbo.InstanceOfComponent.GUIDcomp = dbo.Component.GUID WHERE (dbo.Component.Classifer = 'Connector')";
            number = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
        }

        private void GetNewValue2(out int number, SQLCommonDBManager.DBManager dbComp)
        {
            // Counts every InstanceOfComponent row whose Component has Classifer 'Connector',
            // whether linked or not. With the instance from the example above plus one unlinked
            // connector, the result is 2.
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) FROM dbo.InstanceOfComponent INNER JOIN \r\n\t\t\t\t\t\t\t\t\t\t\tdbo.Component ON dbo.InstanceOfComponent.GUIDcomp = dbo.Component.GUID \r\n\t\t\t\t\t\t\t\t\t\t\tWHERE (dbo.Component.Classifer = 'Connector')";
            number = Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar());
        }
    }
}
