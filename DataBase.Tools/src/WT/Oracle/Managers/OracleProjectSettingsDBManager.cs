/*
 * Stores and reads a project's settings in an Oracle database: the project header, component
 * instances, the links between them, input, output and register tags, and extra named data for
 * components or for the whole project. Each public method of the outer manager captures its
 * arguments in a lambda and passes it to InitConnection, which hands the private worker a
 * DBManager carrying the shared command, reader, data adapter, command builder, data set,
 * connection and transaction. The nested transaction class records write calls as a queue of
 * operations and serves reads straight from the outer manager. Its Commit replays the queue in
 * order through the same private workers inside one Oracle transaction, and rolls back if a
 * database error occurs.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using Ralvatix.PPD;
using Ralvatix.PPD.DataTypes;
using Ralvatix.TDS.Tools;

namespace DataBase.Tools.WT.Oracle.Managers
{
    /// <summary>
    /// Implements IProjectFile directly against the database, so each write below takes effect as
    /// soon as its call returns; use GetTransaction to group writes that must succeed or fail
    /// together.
    /// </summary>
    class OracleProjectSettingsDBManager : OracleCommonDBManager, IProjectFile
    {
        /// <summary>
        /// Data type manager created with this object and initialised with the same connection rule
        /// in IProjectFile.Init; it is exposed through TypeManager to both this class and its
        /// transaction wrapper.
        /// </summary>
        readonly OracleDataTypeDBManager _oDataTypeDBManager;

        public OracleProjectSettingsDBManager()
        {
            _oDataTypeDBManager = new OracleDataTypeDBManager();
        }

        /// <summary>
        /// Each call returns a new wrapper with an empty operation queue that sends its work back
        /// through this manager.
        /// </summary>
        public ITransactionSaver GetTransaction()
        {
            return new COracleTransactionSettings(this);
        }

        /// <summary>
        /// The base class and the data type manager both get the same rule, passed by reference to
        /// their Init methods; call this before any other method, since every method below relies
        /// on what the base Init sets up.
        /// </summary>
        void IProjectFile.Init(SBDConnectionSets sDataConnectRule)
        {
            Init(ref sDataConnectRule);
            _oDataTypeDBManager.Init(ref sDataConnectRule);
        }

        /// <summary>
        /// A lambda cannot capture an out or ref parameter, so the header is built in a local and
        /// copied to sHead only after InitConnection returns; if no project row matches, sHead
        /// keeps the default values.
        /// </summary>
        public void GetProjectHeader(out SProjectHeader sHead)
        {
            var tmpHead = new SProjectHeader();
            InitConnection(bdComp =>
                               {
                                   // Вызов работы с БД.
                                   getProjectHeader(ref tmpHead, bdComp);
                               });
            sHead = tmpHead;
        }
        /// <summary>
        /// Like the other write methods of this class, it only forwards to the private worker
        /// inside InitConnection; nothing is queued, and there is no transaction unless
        /// InitConnection supplies one.
        /// </summary>
        public void AddComponent(SComponentInfo compInfo)
        {
            InitConnection(bdComp=> addComponent(compInfo, bdComp));            
        }

        public void SetComponent(SComponentInfo compInfo)
        {
            InitConnection(bdComp=> setComponent(compInfo, bdComp));
        }

        public void DeleteComponent(Guid vComponentID)
        {
            InitConnection(bdComp=> deleteComponent(vComponentID, bdComp));
        }
        /// <summary>
        /// The local starts as null and is filled by the worker; it ends up as a list, empty when
        /// the project has no components.
        /// </summary>
        public void EnumComponents(out IEnumerable<SComponentInfo> pSetsList)
        {
            IEnumerable<SComponentInfo> compList = null;
            InitConnection(bdComp => enumComponents(out compList, bdComp));
            pSetsList = compList;
        }
        /// <summary>
        /// The local copy exists for the same out-parameter reason as in GetProjectHeader; its
        /// empty-string start value is replaced by whatever the worker reads.
        /// </summary>
        public void GetComponentData(Guid vComponentID, out string pData)
        {
            string tmpData = string.Empty;
            InitConnection(bdComp => getComponentData(vComponentID, out tmpData, bdComp));
            pData = tmpData;
        }

        public void SetComponentData(Guid vComponentID, string pData)
        {
            InitConnection(bdComp => setComponentData(vComponentID, pData, bdComp));
        }
        public void AddLink(SLinkInfo sLink)
        {
            InitConnection(bdComp => addLink(sLink, bdComp));
        }
        public void DeleteLink(SLinkInfo sLink)
        {
            InitConnection(bdComp => deleteLink(sLink, bdComp));
        }
        public void EnumLinks(out IEnumerable<SLinkInfo> pLinks)
        {
            IEnumerable<SLinkInfo> tmpLinks = null;
            InitConnection(bdComp => enumLinks(out tmpLinks, bdComp));
            pLinks = tmpLinks;
        }
        /// <summary>
        /// The tag type selects the table the row goes into; see GetTagTableName.
        /// </summary>
        public void AddTag(ETagType eType, Guid vComponentID, string sName, Guid nID)
        {
            InitConnection(bdComp => addTag(eType, vComponentID, sName, nID, bdComp));
        }
        public void RenameTag(ETagType eType, Guid vComponentID, Guid nID, string sNewName)
        {
            InitConnection(bdComp => renameTag(eType, vComponentID, nID, sNewName, bdComp));                     
        }
        public void DeleteTag(ETagType eType, Guid vComponentID, Guid nID)
        {
            InitConnection(bdComp => deleteTag(eType, vComponentID, nID, bdComp));
        }
        /// <summary>
        /// Yields only the names of the component's tags of the given type, not their IDs or saved
        /// data.
        /// </summary>
        public void EnumTags(ETagType eType, Guid vComponentID, out IEnumerable<string> piEnum)
        {
            IEnumerable<string> tmpEnum = null;
            InitConnection(bdComp => enumTags(eType, vComponentID, out tmpEnum, bdComp));
            piEnum = tmpEnum;
        }
        public void GetTagData(ETagType eType, Guid nID, out string pData)
        {
            string tmpData = string.Empty;
            InitConnection(bdComp => getTagData(eType, nID, out tmpData, bdComp));
            pData = tmpData;
        }

        public void SetTagData(ETagType eType, Guid nID, string pData)
        {
            InitConnection(bdComp => setTagData(eType, nID, pData, bdComp));
        }
        public void GetTagDataList(ETagType eType, Guid vComponentID, out IEnumerable<STagInfo> pTagInfo)
        {
            IEnumerable<STagInfo> tmpTagInfo = null;
            InitConnection(bdComp => getTagDataList(eType, vComponentID, out tmpTagInfo, bdComp));
            pTagInfo = tmpTagInfo;
        }
        
        /// <summary>
        /// This overload works on data tied to one component (table AdditionalInformation); the
        /// overload that takes no GUID works on project-wide data (table AdditionalProjectInfo).
        /// </summary>
        public void GetAdditionInformation(Guid vComponentID, string sInfoID, out string pData)
        {
            string tmpData = string.Empty;
            InitConnection(bdComp => getAdditionInformation(vComponentID, sInfoID, out tmpData, bdComp));
            pData = tmpData;
        }

        public void SetAdditionInformation(Guid vComponentID, string sInfoID, string pData)
        {
            InitConnection(bdComp => setAdditionInformation(vComponentID, sInfoID, pData, bdComp));
        }
        /// <summary>
        /// Project-wide variant; the key is only the info name, with no component GUID.
        /// </summary>
        public void GetAdditionInformation(string sInfoID, out string pData)
        {
            string tmpData = string.Empty;
            InitConnection(bdComp => getAdditionInformation(sInfoID, out tmpData, bdComp));
            pData = tmpData;
        }

        public void SetAdditionInformation(string sInfoID, string pData)
        {
            InitConnection(bdComp => setAdditionInformation(sInfoID, pData, bdComp));
        }
        /// <summary>
        /// Maps a tag type to the table that holds tags of that type; any other value yields an
        /// empty string, which callers then format into their SQL unchanged.
        /// </summary>
        private string GetTagTableName(ETagType eType)
        {
            switch (eType)
            {
                case ETagType.Input:
                    return "tblInput";
                case ETagType.Output:
                    return "tblOutput";
                case ETagType.Register:
                    return "tblRegister";
            }
            return "";
            
        }

        #region Private methods

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null, which string.Format then writes as an empty string.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads the first Project row whose Name matches the project name from the base class;
        /// later rows with the same name are ignored.
        /// </summary>
        private void getProjectHeader(ref SProjectHeader sHead, DBManager bdWork)
        {
            // Информация о проекте
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM Project WHERE Name = '{0}'", EscapeSqlString(ProjectName));
            bdWork._sqlDataReader = bdWork._sqlCommand.ExecuteReader();
            if (bdWork._sqlDataReader.Read())
            {
                sHead.sName = bdWork._sqlDataReader["Name"].ToString();
                // The flag is true only when the column's text is exactly "1"; any other value,
                // including an empty one from DBNull, gives false.
                sHead.bIsAutoExitSupport = (bdWork._sqlDataReader["IsAutoExitSupport"].ToString().Equals("1"));
            }
            // The reader is stored on the shared DBManager, so it is closed here and not left open
            // for the next method that uses the same objects.
            bdWork._sqlDataReader.Close();
        }

        /// <summary>
        /// Inserts a row into InstanceOfComponent through the data adapter; a component whose GUID
        /// equals its parent GUID is rejected before any database access.
        /// </summary>
        private void addComponent(SComponentInfo compInfo, DBManager bdWork)
        {
            // Чтобы компонент не ссылался на самого себя в качестве родителя
            if (compInfo.vID == compInfo.vParent)
            {
                throw new ArgumentException("GUID компанента равен компоненту родителя!");
            }
            // ID проекта для сохранения
            bdWork._sqlCommand.CommandText = string.Format("SELECT ID FROM Project WHERE Name = '{0}'", EscapeSqlString(ProjectName));
            // If no project has that name, ExecuteScalar returns null and Convert.ToInt32 turns it
            // into 0, so the row is written with project ID 0.
            int nProjectID = Convert.ToInt32(bdWork._sqlCommand.ExecuteScalar());
            // Добавление в Компонент
            bdWork._sqlCommand.CommandText = "SELECT * FROM InstanceOfComponent";
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            // Binding the command builder to the adapter lets it produce the INSERT for the added
            // row from the SELECT text set above.
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            // FillSchema loads only the table's columns and no rows, so Tables[0] is an empty
            // table whose NewRow has every column named below.
            bdWork._sqlDataAdapter.FillSchema(bdWork._dataSet, System.Data.SchemaType.Source);
            var workRow = bdWork._dataSet.Tables[0].NewRow();
            workRow["GUID"] = compInfo.vID;
            workRow["Name"] = compInfo.sName;
            workRow["GUIDcomp"] = compInfo.vComponentType;
            workRow["IDproject"] = nProjectID;
            workRow["EditSessionGUID"] = compInfo.vEditSession;
            // Guid.Empty stands for no parent and is stored as NULL; enumComponents turns NULL
            // back into Guid.Empty.
            workRow["ParentGUID"] = compInfo.vParent == Guid.Empty ? (object)DBNull.Value : compInfo.vParent;
            workRow["LastEditUserSessionId"] = compInfo.vLastEditUserSessionId;
            bdWork._dataSet.Tables[0].Rows.Add(workRow);            
            // The adapter writes the single added row as an INSERT through the builder's generated
            // command.
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Loads the component row by GUID, changes its name, parent, edit session and last editing
        /// session in memory, then lets the adapter write the change back; its type and project are
        /// left untouched.
        /// </summary>
        private void setComponent(SComponentInfo compInfo, DBManager bdWork)
        {
            // Редактирование компонента
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM InstanceOfComponent WHERE GUID = '{0}'", compInfo.vID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            // Changes are made only when exactly one row matches; with zero rows Update finds
            // nothing changed and writes nothing.
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                var tmpRow = bdWork._dataSet.Tables[0].Rows[0];
                tmpRow["Name"] = compInfo.sName;
                tmpRow["ParentGUID"] = compInfo.vParent == Guid.Empty ? (object)DBNull.Value : compInfo.vParent;
                tmpRow["EditSessionGUID"] = compInfo.vEditSession;
                tmpRow["LastEditUserSessionId"] = compInfo.vLastEditUserSessionId;
            }
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }
        /// <summary>
        /// Runs three statements in this order so that no remaining row still refers to the removed
        /// GUID: children lose their parent, links at either end are deleted, and only then is the
        /// component row itself deleted.
        /// </summary>
        private void deleteComponent(Guid vComponentID, DBManager bdWork)
        {
            // Обнулить родителя у дочерних компонентов
            bdWork._sqlCommand.CommandText =
                string.Format("UPDATE InstanceOfComponent SET ParentGUID = NULL WHERE ParentGUID = '{0}'", vComponentID);
            bdWork._sqlCommand.ExecuteNonQuery();

            // Удалить линки
            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM ComponentLink WHERE GUIDcompinput = '{0}' OR GUIDcompoutput = '{0}'", vComponentID);
            bdWork._sqlCommand.ExecuteNonQuery();

            // Удалить компонент
            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM InstanceOfComponent WHERE GUID = '{0}'", vComponentID);
            bdWork._sqlCommand.ExecuteNonQuery();
        }
        /// <summary>
        /// Lists every component of the current project, converting each row by column position
        /// rather than by name, so the order of columns in InstanceOfComponent matters.
        /// </summary>
        private void enumComponents(out IEnumerable<SComponentInfo> pSetsList, DBManager bdWork)
        {
            var setsList = new List<SComponentInfo>();
            SComponentInfo tmpComponentInfo;

            bdWork._sqlCommand.CommandText = string.Format("SELECT ID FROM Project WHERE Name = '{0}'", EscapeSqlString(ProjectName));
            int nID = Convert.ToInt32(bdWork._sqlCommand.ExecuteScalar());

            // The numeric project ID is written inside quotes, so the comparison relies on Oracle
            // converting the text to a number.
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM InstanceOfComponent WHERE IDproject = '{0}'", nID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < bdWork._dataSet.Tables[0].Rows.Count; i++)
                {
                    tmpComponentInfo = new SComponentInfo();

                    // Positions 0, 1 and 2 hold the GUID, name and component type; each GUID
                    // column is read as text and parsed, so a value that is not GUID text throws
                    // FormatException.
                    tmpComponentInfo.vID = new System.Guid(bdWork._dataSet.Tables[0].Rows[i].ItemArray[0].ToString());
                    tmpComponentInfo.sName = bdWork._dataSet.Tables[0].Rows[i].ItemArray[1].ToString();
                    tmpComponentInfo.vComponentType = new System.Guid(bdWork._dataSet.Tables[0].Rows[i].ItemArray[2].ToString());
                    // Начало правки параметра
                    tmpComponentInfo.vEditSession = new System.Guid(bdWork._dataSet.Tables[0].Rows[i].ItemArray[4].ToString());
                    //Сам ID компонента родителя
                    if (!bdWork._dataSet.Tables[0].Rows[i].ItemArray[6].Equals(DBNull.Value))
                    {
                        tmpComponentInfo.vParent = new System.Guid(bdWork._dataSet.Tables[0].Rows[i].ItemArray[6].ToString());
                    }
                    else
                    {
                        tmpComponentInfo.vParent = System.Guid.Empty;
                    }
                    // Position 7 is the last editing user session, parsed the same way as the
                    // other GUID columns.
                    tmpComponentInfo.vLastEditUserSessionId =
                        new System.Guid(bdWork._dataSet.Tables[0].Rows[i].ItemArray[7].ToString());
                    setsList.Add(tmpComponentInfo);
                }
            }
            pSetsList = setsList;
        }

        /// <summary>
        /// Returns the SavedData text of the component with the given GUID.
        /// </summary>
        private void getComponentData(Guid vComponentID, out string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT SavedData FROM InstanceOfComponent WHERE GUID = '{0}'", vComponentID);
            pData = bdWork._sqlCommand.ExecuteScalar().ToString();
        }

        /// <summary>
        /// Writes SavedData only when exactly one component row has this GUID; otherwise the
        /// adapter has no changed row and nothing is written.
        /// </summary>
        private void setComponentData(Guid vComponentID, string pData, DBManager bdWork)
        {
            // Редактирование SavedData
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM InstanceOfComponent WHERE GUID = '{0}'", vComponentID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                var tmpRow = bdWork._dataSet.Tables[0].Rows[0];
                tmpRow["SavedData"] = pData;
            }
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Inserts one ComponentLink row connecting an output of one component to an input of
        /// another, using the same FillSchema and NewRow steps as addComponent.
        /// </summary>
        private void addLink(SLinkInfo sLink, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM ComponentLink");
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.FillSchema(bdWork._dataSet, System.Data.SchemaType.Source);
            var workRow = bdWork._dataSet.Tables[0].NewRow();
            workRow["OutputID"] = sLink.vOutputID;
            workRow["GUIDcompoutput"] = sLink.vOutComponentID;
            workRow["InputID"] = sLink.vInputID;
            workRow["GUIDcompinput"] = sLink.vInputComponentID;
            bdWork._dataSet.Tables[0].Rows.Add(workRow);
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }
        /// <summary>
        /// Deletes only rows whose output ID, output component, input ID and input component all
        /// match sLink.
        /// </summary>
        private void deleteLink(SLinkInfo sLink, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText =
                string.Format(
                    "DELETE FROM ComponentLink WHERE OutputID = '{0}' AND GUIDcompoutput = '{1}' AND InputID = '{2}' AND GUIDcompinput = '{3}'",
                    sLink.vOutputID, sLink.vOutComponentID, sLink.vInputID, sLink.vInputComponentID);
            bdWork._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the links whose output component belongs to the current project; the project ID
        /// is looked up by name first, as in enumComponents.
        /// </summary>
        private void enumLinks(out IEnumerable<SLinkInfo> pLinks, DBManager bdWork)
        {
            var setsList = new List<SLinkInfo>();
            SLinkInfo tmpLinkInfo;

            bdWork._sqlCommand.CommandText = string.Format("SELECT ID FROM Project WHERE Name = '{0}'", EscapeSqlString(ProjectName));
            int nID = Convert.ToInt32(bdWork._sqlCommand.ExecuteScalar());

            // The join is on GUIDcompoutput, so a link is selected by the project of its output
            // component; the input component's project is not checked.
            string strQuery =
                string.Format(
                    "SELECT ComponentLink.OutputID, ComponentLink.GUIDcompoutput, ComponentLink.InputID, ComponentLink.GUIDcompinput FROM InstanceOfComponent INNER JOIN ComponentLink ON InstanceOfComponent.GUID = ComponentLink.GUIDcompoutput WHERE InstanceOfComponent.IDproject = {0}", nID);

            bdWork._sqlCommand.CommandText = strQuery;
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                foreach (System.Data.DataRow rowData in bdWork._dataSet.Tables[0].Rows)
                {
                    tmpLinkInfo = new SLinkInfo();

                    tmpLinkInfo.vInputID = new System.Guid(rowData["InputID"].ToString());
                    tmpLinkInfo.vOutputID = new System.Guid(rowData["OutputID"].ToString());
                    tmpLinkInfo.vInputComponentID = new System.Guid(rowData["GUIDcompinput"].ToString());
                    tmpLinkInfo.vOutComponentID = new System.Guid(rowData["GUIDcompoutput"].ToString());

                    setsList.Add(tmpLinkInfo);
                }
            }
            pLinks = setsList;	// Удачный возврат из функции
        }

        /// <summary>
        /// Inserts one tag row into the table for eType with its ID, name and owning component
        /// GUID.
        /// </summary>
        private void addTag(ETagType eType, Guid vComponentID, string sName, Guid nID, DBManager bdWork)
        {
            string strTableName = GetTagTableName(eType);
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0}", strTableName);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.FillSchema(bdWork._dataSet, System.Data.SchemaType.Source);
            var workRow = bdWork._dataSet.Tables[0].NewRow();
            workRow["ID"] = nID;
            // Names longer than 255 characters are cut to their first 255, e.g. a 300-character
            // name is stored as characters 0 to 254.
            workRow["Name"] = sName.Length > 255 ? sName.Substring(0, 255) : sName;
            workRow["GUIDcomp"] = vComponentID;
            bdWork._dataSet.Tables[0].Rows.Add(workRow);
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }
        /// <summary>
        /// Deletes the tag row and, for input and output tags, the links that use that tag at the
        /// matching end.
        /// </summary>
        private void deleteTag(ETagType eType, Guid vComponentID, Guid nID, DBManager bdWork)
        {
            string strTableName = GetTagTableName(eType);
            string strIDField = string.Empty;
            string strGUIDField = string.Empty;
            // Only Input and Output set the link column names; for Register both stay empty and no
            // link delete runs.
            switch (eType)
            {
                case ETagType.Input:
                    strGUIDField = "GUIDcompinput";
                    strIDField = "InputID";
                    break;
                case ETagType.Output:
                    strGUIDField = "GUIDcompoutput";
                    strIDField = "OutputID";
                    break;
            }
            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM ComponentLink WHERE {0} = '{1}' AND {2} = '{3}'", strIDField, nID, strGUIDField, vComponentID);
            // The link DELETE runs only when both column names were set by the switch above.
            if (strIDField != string.Empty && strGUIDField != string.Empty)
            {
                bdWork._sqlCommand.ExecuteScalar();
            }
            // The tag row is matched by both its ID and its component GUID.
            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE ID = '{1}' AND GUIDcomp = '{2}'", strTableName, nID, vComponentID);
            bdWork._sqlCommand.ExecuteScalar();
        }
        /// <summary>
        /// Loads the tag row by ID in the table for eType and changes its name; the component GUID
        /// does not enter the query.
        /// </summary>
        private void renameTag(ETagType eType, Guid vComponentID, Guid nID, string sNewName, DBManager bdWork)
        {
            string strTableName = GetTagTableName(eType);
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE ID = '{1}'", strTableName, nID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                var workRow = bdWork._dataSet.Tables[0].Rows[0];
                workRow["Name"] = sNewName;
            }
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Collects the Name column of every tag of this type on the component, in the order the
        /// rows come back.
        /// </summary>
        private void enumTags(ETagType eType, Guid vComponentID, out IEnumerable<string> piEnum, DBManager bdWork)
        {
            var enumList = new List<string>();
            string strTableName = GetTagTableName(eType);
            bdWork._sqlCommand.CommandText = string.Format("SELECT Name FROM {0} WHERE GUIDcomp = '{1}'", strTableName, vComponentID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                for (int iRow = 0; iRow < bdWork._dataSet.Tables[0].Rows.Count; iRow++)
                {
                    string sEnum = bdWork._dataSet.Tables[0].Rows[iRow].ItemArray[0].ToString();
                    enumList.Add(sEnum);
                }
            }
            piEnum = enumList;
        }

        /// <summary>
        /// Reads SavedData of the tag with this ID from the table for eType.
        /// </summary>
        private void getTagData(ETagType eType, Guid nID, out string pData, DBManager bdWork)
        {
            // Тэг 
            string strTableName = GetTagTableName(eType);
            bdWork._sqlCommand.CommandText = string.Format("SELECT SavedData FROM {0} WHERE ID = '{1}'", strTableName, nID);
            object sqlResult = bdWork._sqlCommand.ExecuteScalar();
            // No matching row gives null from ExecuteScalar and so an empty string; a NULL column
            // gives DBNull, whose text is also empty.
            pData = sqlResult == null ? string.Empty : sqlResult.ToString();
        }

        /// <summary>
        /// Loads the tag row by ID and overwrites SavedData when exactly one row matches; otherwise
        /// nothing is written.
        /// </summary>
        private void setTagData(ETagType eType, Guid nID, string pData, DBManager bdWork)
        {
            // Редактирование тэга
            string strTableName = GetTagTableName(eType);
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE ID = '{1}'", strTableName, nID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                var workRow = bdWork._dataSet.Tables[0].Rows[0];
                workRow["SavedData"] = pData;
            }
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }
        /// <summary>
        /// Builds an STagInfo with ID, name and data for each tag of this type on the component.
        /// </summary>
        private void getTagDataList(ETagType eType, Guid vComponentID, out IEnumerable<STagInfo> pTagInfo, DBManager bdWork)
        {


            var setsList = new List<STagInfo>();
            STagInfo tmpTagInfo;
            string strTableName = GetTagTableName(eType);
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE GUIDcomp = '{1}'", strTableName, vComponentID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                foreach (System.Data.DataRow rowTag in bdWork._dataSet.Tables[0].Rows)
                {
                    tmpTagInfo = new STagInfo();
                    tmpTagInfo.nID = new System.Guid(rowTag["ID"].ToString());
                    tmpTagInfo.sName = rowTag["Name"].ToString();
                    //SavedData может быть пустым значением после установки, а также для существующих компонентов после 
                    //проставления дополнительной инфорнмации для тэгов (см. таблицу TagAdditionInformation)
                    tmpTagInfo.sDataDamp = (rowTag["SavedData"] != DBNull.Value) ? (string)rowTag["SavedData"] : string.Empty;
                    // The value read from SavedData above is then replaced by the item at position
                    // 2 of the same row, found again through IndexOf; DBNull there gives an empty
                    // string.
                    if (!bdWork._dataSet.Tables[0].Rows[bdWork._dataSet.Tables[0].Rows.IndexOf(rowTag)].ItemArray[2].Equals(DBNull.Value))
                    {
                        tmpTagInfo.sDataDamp = bdWork._dataSet.Tables[0].Rows[bdWork._dataSet.Tables[0].Rows.IndexOf(rowTag)].ItemArray[2].ToString();
                    }
                    else
                    {
                        tmpTagInfo.sDataDamp = string.Empty;
                    }
                    setsList.Add(tmpTagInfo);
                }
            }
            pTagInfo = setsList;
        }

        /// <summary>
        /// Reads the component's named entry; a missing row gives an empty string.
        /// </summary>
        private void getAdditionInformation(Guid vComponentID, string sInfoID, out string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT SavedData FROM AdditionalInformation WHERE GUIDcomp = '{0}' AND InfoName = '{1}'", vComponentID, EscapeSqlString(sInfoID));
            object sqlResult = bdWork._sqlCommand.ExecuteScalar();
            pData = sqlResult == null ? string.Empty : sqlResult.ToString();
        }

        /// <summary>
        /// Updates the entry in place when exactly one row matches the component and name; any
        /// other count, including zero, adds a new row, and the adapter then writes whichever
        /// change was made.
        /// </summary>
        private void setAdditionInformation(Guid vComponentID, string sInfoID, string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM AdditionalInformation WHERE GUIDcomp = '{0}' AND InfoName = '{1}'", vComponentID, EscapeSqlString(sInfoID));
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            System.Data.DataRow workRow;
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                workRow = bdWork._dataSet.Tables[0].Rows[0];
                workRow["SavedData"] = pData;
            }
            else
            {
                workRow = bdWork._dataSet.Tables[0].NewRow();
                workRow["GUIDcomp"] = vComponentID;
                workRow["InfoName"] = sInfoID;
                workRow["SavedData"] = pData;
                bdWork._dataSet.Tables[0].Rows.Add(workRow);
            }
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Project-wide read; a missing entry gives an empty string.
        /// </summary>
        private void getAdditionInformation(string sInfoID, out string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT SavedData FROM AdditionalProjectInfo WHERE InfoName = '{0}'", EscapeSqlString(sInfoID));
            object sqlResult = bdWork._sqlCommand.ExecuteScalar();
            pData = sqlResult == null ? string.Empty : sqlResult.ToString();
        }

        /// <summary>
        /// Same update-or-insert pattern as the component variant, but a new row is tied to the
        /// project's numeric ID, which has to be looked up first.
        /// </summary>
        private void setAdditionInformation(string sInfoID, string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM AdditionalProjectInfo WHERE InfoName = '{0}'", EscapeSqlString(sInfoID));
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                var workRow = bdWork._dataSet.Tables[0].Rows[0];
                workRow["SavedData"] = pData;
            }
            else
            {
                // A separate command is used because the shared command's text was already used
                // for the SELECT that the adapter relies on. This command takes the open
                // transaction, which Oracle requires while a transaction is open on the connection.
                var tmpCommand = new OracleCommand{CommandText = string.Format("SELECT ID FROM Project WHERE Name = '{0}'", EscapeSqlString(ProjectName)), Connection = bdWork._sqlConnection, Transaction = bdWork._sqlTransaction};
                // As in addComponent, a project name with no match yields ID 0.
                int projectId = Convert.ToInt32(tmpCommand.ExecuteScalar());
                var workRow = bdWork._dataSet.Tables[0].NewRow();
                workRow["IDproject"] = projectId;
                workRow["InfoName"] = sInfoID;
                workRow["SavedData"] = pData;
                bdWork._dataSet.Tables[0].Rows.Add(workRow);
            }
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        #endregion

        /// <summary>
        /// Hands out the data type manager set up in IProjectFile.Init.
        /// </summary>
        public IDataTypeDBManager TypeManager
        {
            get { return _oDataTypeDBManager; }
        }

        /// <summary>
        /// Класс по реализации просмотра проекта через транзакцию
        /// </summary>
        class COracleTransactionSettings : OracleCommonDBManager, IProjectFile, ITransactionSaver, IDisposable
        {
            #region Implementation data

            /// <summary>
            /// One value for each write method that the transaction wrapper records; Commit maps
            /// each value back to its private worker.
            /// </summary>
            enum EOperationType
            {
                AddComponent,
                SetComponent,
                DeleteComponent,
                SetComponentData,
                AddLink,
                DeleteLink,
                AddTag,
                DeleteTag,
                SetTagData,
                SetProjectAdditionInformation,
                SetComponentAdditionInformation,
                RenameTag
            }

            /// <summary>
            /// A recorded call: which worker to run and its arguments, boxed in the same order as
            /// the worker's parameters so that Commit can cast them back by index.
            /// </summary>
            struct SOperation
            {
                public EOperationType operationType;
                public object[] functionParameters;
            }

            /// <summary>
            /// Pending writes in the order they were requested; filled by the write methods and
            /// emptied only by Dispose.
            /// </summary>
            private readonly List<SOperation> _operationList;

            #endregion
            
            /// <summary>
            /// Keeps the owning manager, whose connection settings and private workers Commit uses.
            /// </summary>
            public COracleTransactionSettings(OracleProjectSettingsDBManager sqlSettings)
            {
                _operationList = new List<SOperation>();
                _sqlSettings = sqlSettings;
            }

            /// <summary>
            /// The owning manager; every read and the whole Commit go through it.
            /// </summary>
            private OracleProjectSettingsDBManager _sqlSettings;

            /// <summary>
            /// Left empty because the wrapper uses the owning manager's connection settings and
            /// holds none of its own.
            /// </summary>
            void IProjectFile.Init(SBDConnectionSets sDataConnectRule)
            {
            }

            /// <summary>
            /// Reads go straight to the database through the owning manager and do not see writes
            /// still waiting in the queue.
            /// </summary>
            public void GetProjectHeader(out SProjectHeader sHead)
            {
                _sqlSettings.GetProjectHeader(out sHead);
            }

            /// <summary>
            /// Nothing reaches the database here; the call is only recorded and runs when Commit is
            /// called.
            /// </summary>
            public void AddComponent(SComponentInfo compInfo)
            {
                // Добавляем операцию на выполнение
                SOperation tmpOperation = new SOperation{operationType = EOperationType.AddComponent, functionParameters = new object[] { compInfo}};
                _operationList.Add(tmpOperation);
            }

            public void SetComponent(SComponentInfo compInfo)
            {
                // Добавляем операцию на выполнение
                SOperation tmpOperation = new SOperation { operationType = EOperationType.SetComponent, functionParameters = new object[] { compInfo } };
                _operationList.Add(tmpOperation);
            }

            public void DeleteComponent(Guid vComponentID)
            {
                // Добавляем операцию на выполнение
                SOperation tmpOperation = new SOperation { operationType = EOperationType.DeleteComponent, functionParameters = new object[] { vComponentID } };
                _operationList.Add(tmpOperation);
            }

            public void EnumComponents(out IEnumerable<SComponentInfo> pSetsList)
            {
                _sqlSettings.EnumComponents(out pSetsList);
            }

            public void GetComponentData(Guid vComponentID, out string pData)
            {
                // Данные компонента
                _sqlSettings.GetComponentData(vComponentID, out pData);
            }

            public void SetComponentData(Guid vComponentID, string pData)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.SetComponentData, functionParameters = new object[] { vComponentID, pData } };
                _operationList.Add(tmpOperation);
            }

            public void AddLink(SLinkInfo sLink)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.AddLink, functionParameters = new object[] { sLink } };
                _operationList.Add(tmpOperation);
            }

            public void DeleteLink(SLinkInfo sLink)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.DeleteLink, functionParameters = new object[] { sLink } };
                _operationList.Add(tmpOperation);
            }

            public void EnumLinks(out IEnumerable<SLinkInfo> pLinks)
            {
                _sqlSettings.EnumLinks(out pLinks);
            }

            public void AddTag(ETagType eType, Guid vComponentID, string sName, Guid nID)
            {
                // The argument order in this array must match the casts at indexes 0 to 3 in
                // Commit's AddTag case.
                SOperation tmpOperation = new SOperation { operationType = EOperationType.AddTag, functionParameters = new object[] { eType, vComponentID, sName, nID } };
                _operationList.Add(tmpOperation);
            }

            public void DeleteTag(ETagType eType, Guid vComponentID, Guid nID)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.DeleteTag, functionParameters = new object[] { eType, vComponentID, nID } };
                _operationList.Add(tmpOperation);
            }

            public void RenameTag(ETagType eType, Guid vComponentID, Guid nID, string sNewName)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.RenameTag, functionParameters = new object[] { eType, vComponentID, nID, sNewName } };
                _operationList.Add(tmpOperation);
            }

            public void EnumTags(ETagType eType, Guid vComponentID, out IEnumerable<string> piEnum)
            {
                _sqlSettings.EnumTags(eType, vComponentID, out piEnum);
            }

            public void GetTagData(ETagType eType, Guid nID, out string pData)
            {
                _sqlSettings.GetTagData(eType, nID, out pData);
            }

            public void SetTagData(ETagType eType, Guid nID, string pData)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.SetTagData, functionParameters = new object[] { eType, nID, pData } };
                _operationList.Add(tmpOperation);
            }

            public void GetTagDataList(ETagType eType, Guid vComponentID, out IEnumerable<STagInfo> pTagInfo)
            {
                _sqlSettings.GetTagDataList(eType, vComponentID, out pTagInfo);
            }
            public void GetAdditionInformation(Guid vComponentID, string sInfoID, out string pData)
            {
                _sqlSettings.GetAdditionInformation(vComponentID, sInfoID, out pData);
            }

            public void SetAdditionInformation(Guid vComponentID, string sInfoID, string pData)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.SetComponentAdditionInformation, functionParameters = new object[] { vComponentID, sInfoID, pData } };
                _operationList.Add(tmpOperation);
            }
            public void GetAdditionInformation(string sInfoID, out string pData)
            {
                _sqlSettings.GetAdditionInformation(sInfoID, out pData);
            }

            public void SetAdditionInformation(string sInfoID, string pData)
            {
                SOperation tmpOperation = new SOperation { operationType = EOperationType.SetProjectAdditionInformation, functionParameters = new object[] { sInfoID, pData } };
                _operationList.Add(tmpOperation);
            }

            /// <summary>
            /// Выполняем записанные заранее операции по транзакции
            /// </summary>
            public void Commit()
            {
                // All queued operations run in one InitConnection call and one Oracle transaction,
                // so either every write is committed or, on a database error, all are rolled back.
                _sqlSettings.InitConnection(bdWork=>
                                   {
                                       try
                                       {
                                           // The transaction is put on the DBManager and on its
                                           // shared command, so the workers' statements and the
                                           // extra command in the project setAdditionInformation
                                           // run inside it.
                                           bdWork._sqlTransaction = bdWork._sqlConnection.BeginTransaction();
                                           bdWork._sqlCommand.Transaction = bdWork._sqlTransaction;
                                           // Operations run in the order they were queued, so for
                                           // example a component added before its links exists
                                           // when the links are inserted.
                                           for (int i = 0; i < _operationList.Count; i++)
                                           {
                                               // A new adapter and command builder per operation
                                               // keep generated commands from one table being
                                               // reused for the next operation's table.
                                               bdWork._sqlDataAdapter = new OracleDataAdapter();
                                               bdWork._sqlCmdBuilder = new OracleCommandBuilder();
                                               // Reset removes the previous operation's tables, so
                                               // each worker finds its own rows at Tables[0].
                                               bdWork._dataSet.Reset();
                                               // Each case casts the boxed arguments back to the
                                               // types the matching recording method stored; a
                                               // mismatch throws InvalidCastException.
                                               switch (_operationList[i].operationType)
                                               {
                                                   case EOperationType.AddComponent:
                                                       _sqlSettings.addComponent((SComponentInfo)_operationList[i].functionParameters[0],bdWork);
                                                       break;
                                                   case EOperationType.AddLink:
                                                       _sqlSettings.addLink((SLinkInfo)_operationList[i].functionParameters[0], bdWork);
                                                       break;
                                                   case EOperationType.AddTag:
                                                       _sqlSettings.addTag((ETagType) _operationList[i].functionParameters[0],
                                                                           (Guid) _operationList[i].functionParameters[1],
                                                                           (string) _operationList[i].functionParameters[2],
                                                                           (Guid) _operationList[i].functionParameters[3], bdWork);
                                                       break;
                                                   case EOperationType.DeleteComponent:
                                                       _sqlSettings.deleteComponent((Guid)_operationList[i].functionParameters[0], bdWork);
                                                       break;
                                                   case EOperationType.DeleteLink:
                                                       _sqlSettings.deleteLink((SLinkInfo)_operationList[i].functionParameters[0], bdWork);
                                                       break;
                                                   case EOperationType.DeleteTag:
                                                       _sqlSettings.deleteTag((ETagType)_operationList[i].functionParameters[0],
                                                                           (Guid)_operationList[i].functionParameters[1],
                                                                           (Guid)_operationList[i].functionParameters[2], bdWork);
                                                       break;
                                                   case EOperationType.SetComponent:
                                                       _sqlSettings.setComponent((SComponentInfo)_operationList[i].functionParameters[0], bdWork);
                                                       break;
                                                    case EOperationType.SetComponentAdditionInformation:
                                                       _sqlSettings.setAdditionInformation((Guid)_operationList[i].functionParameters[0],
                                                                                           (string)_operationList[i].functionParameters[1],
                                                                                           (string)_operationList[i].functionParameters[2], bdWork);
                                                       break;
                                                   case EOperationType.SetComponentData:
                                                       _sqlSettings.setComponentData((Guid)_operationList[i].functionParameters[0],
                                                                           (string)_operationList[i].functionParameters[1], bdWork);
                                                       break;
                                                    case EOperationType.SetProjectAdditionInformation:
                                                       _sqlSettings.setAdditionInformation((string)_operationList[i].functionParameters[0],
                                                                                           (string)_operationList[i].functionParameters[1], bdWork);
                                                       break;
                                                   case EOperationType.SetTagData:
                                                       _sqlSettings.setTagData((ETagType)_operationList[i].functionParameters[0],
                                                                           (Guid)_operationList[i].functionParameters[1],
                                                                           (string)_operationList[i].functionParameters[2], bdWork);
                                                       break;
                                                   case EOperationType.RenameTag:
                                                       _sqlSettings.renameTag((ETagType)_operationList[i].functionParameters[0],
                                                                           (Guid)_operationList[i].functionParameters[1],
                                                                           (Guid)_operationList[i].functionParameters[2],
                                                                           (string)_operationList[i].functionParameters[3], bdWork);
                                                       break;
                                               }
                                           }
                                           // Reached only after every queued operation has run
                                           // without an exception.
                                           bdWork._sqlTransaction.Commit();
                                       }
                                       catch (System.Data.Common.DbException sqlEr)
                                       {
                                           // Only database exceptions are caught: the transaction
                                           // is rolled back and the error is rethrown as
                                           // DBQueryException with the original as its inner
                                           // exception.
                                           bdWork._sqlTransaction.Rollback();
                                           throw new DataBase.Tools.Exceptions.DBQueryException(sqlEr.Message, sqlEr);
                                       }
                                   });
            }

            /// <summary>
            /// Only clears the queue, so operations not yet committed are discarded; Commit itself
            /// leaves the queue as it is.
            /// </summary>
            public void Dispose()
            {
                _operationList.Clear();
            }

            /// <summary>
            /// Returns the same wrapper, so writes made through it join the queue that is already
            /// open.
            /// </summary>
            public ITransactionSaver GetTransaction()
            {
                return this;
            }

            /// <summary>
            /// Uses the owning manager's data type manager, so both objects share one instance.
            /// </summary>
            public IDataTypeDBManager TypeManager
            {
                get { return _sqlSettings.TypeManager; }
            }
        }
    }
}
