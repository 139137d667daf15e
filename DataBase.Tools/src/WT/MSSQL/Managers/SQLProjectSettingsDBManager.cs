/*
 * Stores and reads a project's component tree, the links between components, per-type tags and
 * named text values in SQL Server tables, finding the project row through ProjectName. Each public
 * method of the outer manager hands one private helper to InitConnection as a delegate, and that
 * helper works through the DBManager it receives: its shared command, data adapter, command
 * builder and DataSet. The nested transaction class records write calls as queued operations. When
 * Commit runs, it replays them in call order through the same helpers inside one SqlTransaction,
 * while its read calls go straight to the outer manager. A second manager, created in the
 * constructor and given the same connection settings, is exposed through TypeManager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Ralvatix.TDS.Tools;
using Ralvatix.PPD;
using Ralvatix.PPD.DataTypes;
using DataBase.Tools.Exceptions;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    /// <summary>
    /// Implements IProjectFile directly against the database. Each public write runs on its own
    /// through InitConnection, and none of these methods begins a transaction, so writes that must
    /// succeed or fail together go through GetTransaction instead.
    /// </summary>
    internal class SQLProjectSettingsDBManager : SQLCommonDBManager, IProjectFile
    {
        /// <summary>
        /// Deferred-write view of the outer manager: Add, Set, Delete and Rename calls only append
        /// an SOperation, so nothing reaches the database until Commit. Reads are forwarded to the
        /// outer manager and therefore see the stored state, not the pending queue. For example,
        /// EnumComponents called after a queued AddComponent does not list the new component until
        /// Commit has run.
        /// </summary>
        private class CSQLTransactionSettings : SQLCommonDBManager, IProjectFile, ITransactionSaver
        { 
            /// <summary>
            /// Outer manager whose InitConnection, ProjectName and private helpers Commit uses;
            /// this class's own Init is empty, so connection settings come only from here.
            /// </summary>
            private SQLProjectSettingsDBManager _sqlSettings;
            /// <summary>
            /// Pending writes in call order. Commit replays them by index, so a queued
            /// DeleteComponent followed by AddComponent for the same GUID runs in that order.
            /// </summary>
            private List<SOperation> _operationList; 

            public CSQLTransactionSettings(SQLProjectSettingsDBManager sqlSettings)
            {
                _operationList = new List<SOperation>();
                _sqlSettings = sqlSettings;
            }

            /// <summary>
            /// Left empty because every database call of this class goes through the outer manager
            /// passed to the constructor, which was initialised separately.
            /// </summary>
            void IProjectFile.Init(SBDConnectionSets sDataConnectRule)
            {
            }

            public void GetProjectHeader(out SProjectHeader sHead)
            {
                // Reads bypass the queue and query the database at once through the outer manager.
                _sqlSettings.GetProjectHeader(out sHead);
            }

            public void AddComponent(SComponentInfo compInfo)
            {
                // The SComponentInfo is stored as one boxed element, and Commit's AddComponent
                // case casts functionParameters[0] back to SComponentInfo, so the array layout
                // here must match that case.
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.AddComponent;
                nOper.functionParameters = new object[] { compInfo };
                _operationList.Add(nOper);
            }

            public void SetComponent(SComponentInfo compInfo)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.SetComponent;
                nOper.functionParameters = new object[] { compInfo };
                _operationList.Add(nOper);
            }

            public void DeleteComponent(Guid vComponentID)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.DeleteComponent;
                // A single Guid element; at commit time deleteComponent also detaches children and
                // removes links of this component.
                nOper.functionParameters = new object[] { vComponentID };
                _operationList.Add(nOper);
            }

            public void EnumComponents(out IEnumerable<SComponentInfo> pSetsList)
            {
                _sqlSettings.EnumComponents(out pSetsList);
            }

            public void GetComponentData(Guid vComponentID, out string pData)
            {
                _sqlSettings.GetComponentData(vComponentID, out pData);
            }

            public void SetComponentData(Guid vComponentID, string pData)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.SetComponentData;
                // Parameter order is component GUID, then data, matching the casts of slots 0 and
                // 1 in Commit's SetComponentData case.
                nOper.functionParameters = new object[] { vComponentID, pData };
                _operationList.Add(nOper);
            }

            public void AddLink(SLinkInfo sLink)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.AddLink;
                // The whole SLinkInfo is queued; at commit time addLink inserts all four of its
                // identifiers as one ComponentLink row.
                nOper.functionParameters = new object[] { sLink };
                _operationList.Add(nOper);
            }

            public void DeleteLink(SLinkInfo sLink)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.DeleteLink;
                nOper.functionParameters = new object[] { sLink };
                _operationList.Add(nOper);
            }

            public void EnumLinks(out IEnumerable<SLinkInfo> pLinks)
            {
                _sqlSettings.EnumLinks(out pLinks);
            }

            public void AddTag(ETagType eType, Guid vComponentID, string sName, Guid nID)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.AddTag;
                // Four positional slots: tag type, component GUID, name and tag ID. Commit's
                // AddTag case casts them in exactly this order, so reordering either side makes
                // the casts fail only when Commit runs.
                nOper.functionParameters = new object[] { eType, vComponentID, sName, nID };
                _operationList.Add(nOper);
            }

            public void DeleteTag(ETagType eType, Guid vComponentID, Guid nID)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.DeleteTag;
                // Three slots: tag type, component GUID, then tag ID, matching the DeleteTag case
                // in Commit.
                nOper.functionParameters = new object[] { eType, vComponentID, nID };
                _operationList.Add(nOper);
            }

            public void RenameTag(ETagType eType, Guid vComponentID, Guid nID, string sNewName)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.RenameTag;
                // Slot order is type, component, tag ID, then new name; Commit's RenameTag case
                // casts slot 3 to String.
                nOper.functionParameters = new object[] { eType, vComponentID, nID, sNewName };
                _operationList.Add(nOper);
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
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.SetTagData;
                // Slots are type, tag ID, then data; there is no component GUID here, because
                // setTagData finds the tag by ID alone.
                nOper.functionParameters = new object[] { eType, nID, pData };
                _operationList.Add(nOper);
            }

            public void GetTagDataList(ETagType eType, Guid vComponentID, out IEnumerable<STagInfo> pTagInfo)
            {
                _sqlSettings.GetTagDataList(eType, vComponentID, out pTagInfo);
            }

            public void GetAdditionInformation(Guid vComponentID, string sInfoID, out string pData)
            {
                _sqlSettings.GetAdditionInformation(vComponentID,sInfoID, out pData);
            }

            public void SetAdditionInformation(Guid vComponentID, string sInfoID, string pData)
            {
                SOperation nOper = new SOperation();
                nOper.operationType = EOperationType.SetComponentAdditionInformation;
                // Component-level value with three slots (component, name, data); Commit routes it
                // by operation type to the three-argument setAdditionInformation overload.
                nOper.functionParameters = new object[] { vComponentID, sInfoID, pData };
                _operationList.Add(nOper);
            }

            public void GetAdditionInformation(string sInfoID, out string pData)
            {
                _sqlSettings.GetAdditionInformation(sInfoID, out pData);
            }

            public void SetAdditionInformation(string sInfoID, string pData)
            {
                SOperation nOper = new SOperation();
                // Project-level value with two slots (name, data), dispatched to the overload that
                // writes AdditionalProjectInfo.
                nOper.operationType = EOperationType.SetProjectAdditionInformation;
                nOper.functionParameters = new object[] { sInfoID, pData };
                _operationList.Add(nOper);
            }

            /// <summary>
            /// Replays the whole queue inside one transaction on the DBManager that InitConnection
            /// passes to the delegate. Only a DbException leads to Rollback here, and it is
            /// rethrown as DBQueryException with the original as the inner exception. Other
            /// exceptions, such as the ArgumentException from addComponent, leave this block
            /// without reaching Rollback. The queue is not cleared afterwards and keeps its
            /// operations until Dispose.
            /// </summary>
            public void Commit()
            {
                _sqlSettings.InitConnection(delegate(DBManager bdWork)
                {
                    try
                    {
                        // The transaction is stored on bdWork and set on the shared command,
                        // because SqlClient rejects a command run on a connection with a pending
                        // local transaction unless that command carries the transaction. The
                        // helper that builds its own SqlCommand copies it from there.
                        bdWork._sqlTransaction = bdWork._sqlConnection.BeginTransaction();
                        bdWork._sqlCommand.Transaction = bdWork._sqlTransaction;
                        for (int i = 0; i < _operationList.Count; i++)
                        {
                            // A fresh adapter and command builder, plus a DataSet reset, are
                            // needed for each operation. The helpers read Tables[0] and call
                            // Update on the whole DataSet, so leftovers from the previous
                            // operation would otherwise become the table read or be written again.
                            bdWork._sqlDataAdapter = new SqlDataAdapter();
                            bdWork._sqlCmdBuilder = new SqlCommandBuilder();
                            bdWork._dataSet.Reset();
                            // Each case unpacks functionParameters in the order the matching
                            // queueing method stored them and passes bdWork, so the helper runs on
                            // the command that carries the transaction.
                            switch (_operationList[i].operationType)
                            {
                                case EOperationType.AddComponent:
                                    _sqlSettings.addComponent((SComponentInfo)_operationList[i].functionParameters[0], bdWork);
                                    break;

                                case EOperationType.AddLink:
                                    _sqlSettings.addLink((SLinkInfo)_operationList[i].functionParameters[0], bdWork);
                                    break;

                                case EOperationType.AddTag:
                                    _sqlSettings.addTag((ETagType)_operationList[i].functionParameters[0], (Guid)_operationList[i].functionParameters[1],
                                        (string)_operationList[i].functionParameters[2], (Guid)_operationList[i].functionParameters[3], bdWork);
                                    break;

                                case EOperationType.DeleteComponent:
                                    _sqlSettings.deleteComponent((Guid)_operationList[i].functionParameters[0], bdWork);
                                    break;

                                case EOperationType.DeleteLink:
                                    _sqlSettings.deleteLink((SLinkInfo)_operationList[i].functionParameters[0], bdWork);
                                    break;

                                case EOperationType.DeleteTag:
                                    _sqlSettings.deleteTag((ETagType)_operationList[i].functionParameters[0], (Guid)_operationList[i].functionParameters[1],
                                        (Guid)_operationList[i].functionParameters[2], bdWork);
                                    break;

                                case EOperationType.SetComponent:
                                    _sqlSettings.setComponent((SComponentInfo)_operationList[i].functionParameters[0], bdWork);
                                    break;

                                case EOperationType.SetComponentAdditionInformation:
                                    _sqlSettings.setAdditionInformation((Guid)_operationList[i].functionParameters[0], (String)_operationList[i].functionParameters[1], (String)_operationList[i].functionParameters[2], bdWork);
                                    break;

                                case EOperationType.SetComponentData:
                                    _sqlSettings.setComponentData((Guid)_operationList[i].functionParameters[0], (String)_operationList[i].functionParameters[1], bdWork);
                                    break;

                                case EOperationType.SetProjectAdditionInformation:
                                    _sqlSettings.setAdditionInformation((String)_operationList[i].functionParameters[0], (String)_operationList[i].functionParameters[1], bdWork);
                                    break;

                                case EOperationType.SetTagData:
                                    _sqlSettings.setTagData((ETagType)_operationList[i].functionParameters[0], (Guid)_operationList[i].functionParameters[1],
                                        (string)_operationList[i].functionParameters[2], bdWork);
                                    break;

                                case EOperationType.RenameTag:
                                    _sqlSettings.renameTag((ETagType)_operationList[i].functionParameters[0], (Guid)_operationList[i].functionParameters[1],
                                        (Guid)_operationList[i].functionParameters[2], (String)_operationList[i].functionParameters[3], bdWork);
                                    break; 

                                default:
                                    break;
                            }
                        }

                        // Reached only after every queued operation ran without an exception. A
                        // DbException in, for example, the third operation therefore rolls back
                        // the first two as well.
                        bdWork._sqlTransaction.Commit();
                    }
                    catch (System.Data.Common.DbException err)
                    {
                        // Rollback comes before the rethrow so the connection is not left inside
                        // an open transaction when the exception reaches the caller.
                        bdWork._sqlTransaction.Rollback();
                        throw new DBQueryException(err.Message, err);
                    }
                });
            }

            public void Dispose()
            {
                // Only empties the queue; it does not touch a connection, because Commit obtains
                // one per call through InitConnection.
                _operationList.Clear();
            }

            public ITransactionSaver GetTransaction()
            {
                // Returns this same object, so a transaction taken from a transaction shares its
                // queue and is committed by the same single Commit.
                return this;
            }

            public IDataTypeDBManager TypeManager
            {
                // Delegates to the outer manager, so both views share one data type manager.
                get { return _sqlSettings.TypeManager; }
            }

            /// <summary>
            /// One value per kind of queued write; Commit's switch maps each one to the private
            /// helper of the same name.
            /// </summary>
            private enum EOperationType
            { AddComponent, SetComponent, DeleteComponent, SetComponentData, 
              AddLink, DeleteLink, AddTag, DeleteTag, SetTagData, 
              SetProjectAdditionInformation, SetComponentAdditionInformation, RenameTag };

            /// <summary>
            /// Queue entry whose functionParameters is an untyped positional array. The meaning of
            /// each slot is fixed only by the queueing method that fills it and by the cast in
            /// Commit that reads it.
            /// </summary>
            private struct SOperation
            {
                public EOperationType operationType;
                public object[] functionParameters;
            }
        }

        /// <summary>
        /// Created in the constructor and initialised in Init with the same connection settings as
        /// this manager; TypeManager returns it.
        /// </summary>
        private SQLDataTypeDBManager _oDataTypeDBManager;

        public SQLProjectSettingsDBManager()
        {
            _oDataTypeDBManager = new SQLDataTypeDBManager();
        }

        public ITransactionSaver GetTransaction()
        {
            // Each call returns a new, empty queue bound to this manager, so separate transactions
            // do not see each other's pending writes.
            return new CSQLTransactionSettings(this);
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through IProjectFile. Both this manager
        /// and the data type manager are initialised from the same settings value.
        /// </summary>
        void IProjectFile.Init(SBDConnectionSets sDataConnectRule)
        {
            Init(ref sDataConnectRule);
            _oDataTypeDBManager.Init(ref sDataConnectRule);
        }

        /// <summary>
        /// The result goes through a local because C# does not allow an out parameter inside an
        /// anonymous method. The same pattern recurs in every reading method below. If no Project
        /// row has this name, the header keeps its default values.
        /// </summary>
        public void GetProjectHeader(out SProjectHeader sHead)
        {
            SProjectHeader tmpHead = new SProjectHeader();
                InitConnection(delegate(DBManager _bdComp)
                {
                    getProjectHeader(ref tmpHead, _bdComp);
                });
                sHead = tmpHead;
        }

        public void AddComponent(SComponentInfo compInfo)
        {
                // Runs immediately in its own InitConnection call; the transaction class calls the
                // same addComponent helper from Commit instead.
                InitConnection(delegate(DBManager _bdComp)
                {
                    addComponent(compInfo, _bdComp);
                });
        }

        public void SetComponent(SComponentInfo compInfo)
        {
                InitConnection(delegate( DBManager _bdComp)
                {
                    setComponent(compInfo, _bdComp);
                });

        }

        public void DeleteComponent(Guid vComponentID)
        {
                // Detaches children, removes links and deletes the row as three separate
                // statements, with no transaction started here.
                InitConnection( delegate ( DBManager _bdComp)
                {
                    deleteComponent(vComponentID, _bdComp);
                });
        }

        public void EnumComponents(out IEnumerable<SComponentInfo> pSetsList)
        {
            // Starts as null but is always replaced, because enumComponents returns a list even
            // when it is empty.
            IEnumerable<SComponentInfo> compList = null;
                InitConnection(delegate( DBManager _bdComp)
                {
                    enumComponents(out compList, _bdComp);
                });
                pSetsList = compList;
        }

        public void GetComponentData(Guid vComponentID, out string pData)
        {
            // The initial empty string is overwritten by the helper, which yields null when no row
            // matches the GUID.
            string tmpData = string.Empty;
                InitConnection( delegate (DBManager _bdComp)
                {
                    getComponentData(vComponentID, out tmpData, _bdComp);
                });
                pData = tmpData;

        }

        public void SetComponentData(Guid vComponentID, string pData)
        {
                InitConnection( delegate(DBManager _bdComp)
                {
                    setComponentData(vComponentID, pData, _bdComp);
                });            
        }

        public void AddLink(SLinkInfo sLink)
        {
                InitConnection(delegate(DBManager _bdComp)
                {
                    addLink(sLink, _bdComp);
                });

        }

        public void DeleteLink(SLinkInfo sLink)
        {
                InitConnection(delegate(DBManager _bdComp)
                {
                    deleteLink(sLink, _bdComp);
                });

        }

        public void EnumLinks(out IEnumerable<SLinkInfo> pLinks)
        {
            IEnumerable<SLinkInfo> tmpLinks = null;
                InitConnection(delegate(DBManager _bdComp)
                {
                    enumLinks(out tmpLinks, _bdComp);
                });
                pLinks = tmpLinks;
        }

        public void AddTag(ETagType eType, Guid vComponentID, string sName, Guid nID)
        {
                // Goes to addTag, which truncates names longer than 255 characters.
                InitConnection(delegate(DBManager _bdComp)
                {
                    addTag(eType, vComponentID, sName, nID, _bdComp);
                });

        }

        /// <summary>
        /// The rename matches the tag by ID within the type's table; see renameTag.
        /// </summary>
        public void RenameTag(ETagType eType, Guid vComponentID, Guid nID, string sNewName)
        {
                InitConnection(delegate(DBManager _bdComp)
                {
                    renameTag(eType, vComponentID, nID, sNewName, _bdComp);
                });
        }

        public void DeleteTag(ETagType eType, Guid vComponentID, Guid nID)
        {
                InitConnection(delegate(DBManager _bdComp)
                {
                    deleteTag(eType, vComponentID, nID, _bdComp);
                });

        }

        public void EnumTags(ETagType eType, Guid vComponentID, out IEnumerable<string> piEnum)
        {
            IEnumerable<string> tmpEnum = null;
                InitConnection(delegate(DBManager _bdComp)
                {
                    enumTags(eType, vComponentID, out tmpEnum, _bdComp);
                });
                piEnum = tmpEnum;
        }

        public void GetTagData(ETagType eType, Guid nID, out string pData)
        {
            string tmpData = string.Empty;
                InitConnection(delegate(DBManager _bdComp)
                {
                    getTagData(eType, nID, out tmpData, _bdComp);
                });
                pData = tmpData;
        }

        public void SetTagData(ETagType eType, Guid nID, string pData)
        {
                InitConnection(delegate(DBManager _bdComp)
                {
                    setTagData(eType, nID, pData, _bdComp);
                });
        }

        public void GetTagDataList(ETagType eType, Guid vComponentID, out IEnumerable<STagInfo> pTagInfo)
        {
            IEnumerable<STagInfo> tmpTagInfo = null;
                InitConnection(delegate(DBManager _bdComp)
                {
                    getTagDataList(eType, vComponentID, out tmpTagInfo, _bdComp);
                });
                pTagInfo = tmpTagInfo;
        }

        public void GetAdditionInformation(Guid vComponentID, string sInfoID, out string pData)
        {
            string tmpData = string.Empty;

                InitConnection(delegate(DBManager _bdComp)
                {
                    getAdditionInformation(vComponentID, sInfoID, out tmpData, _bdComp);
                });
                pData = tmpData;
        }

        public void SetAdditionInformation(Guid vComponentID, string sInfoID, string pData)
        {
                InitConnection(delegate(DBManager _bdComp)
                {
                    setAdditionInformation(vComponentID, sInfoID, pData, _bdComp);
                });
        }

        public void GetAdditionInformation(string sInfoID, out string pData)
        {
            string tmpData = string.Empty;

                InitConnection(delegate(DBManager _bdComp)
                {
                    getAdditionInformation(sInfoID, out tmpData, _bdComp);
                });
                pData = tmpData;
        }

        public void SetAdditionInformation(string sInfoID, string pData)
        {
                InitConnection(delegate(DBManager _bdComp)
                {
                    setAdditionInformation(sInfoID, pData, _bdComp);
                });
        }

        /// <summary>
        /// Maps a tag type to its table name. Any other value yields an empty string, which every
        /// tag helper inserts into its SQL as is.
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
                default:
                    return "";
            }
        }

        /// <summary>
        /// Clears every parameter first, because the command object is shared and reused from one
        /// statement to the next; afterwards it carries only sParamName. A null value is sent as an
        /// empty string, not as DBNull.
        /// </summary>
        private static void setTextParameter(SqlCommand command, string sParamName, string sValue)
        {
            command.Parameters.Clear();
            command.Parameters.AddWithValue(sParamName, sValue ?? string.Empty);
        }

        /// <summary>
        /// Reads only the first matching row. The reader is closed before returning because the
        /// same connection and command serve the next statement, and SqlClient allows only one open
        /// reader per connection by default.
        /// </summary>
        private void getProjectHeader(ref SProjectHeader sHead, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = "SELECT * FROM Project WHERE Name = @projectName;";
            setTextParameter(bdWork._sqlCommand, "@projectName", ProjectName);
            bdWork._sqlDataReader = bdWork._sqlCommand.ExecuteReader();
            if (bdWork._sqlDataReader.Read())
            {
                sHead.sName = (string)bdWork._sqlDataReader["Name"];
                sHead.bIsAutoExitSupport = (Boolean)bdWork._sqlDataReader["IsAutoExitSupport"];
            }
            bdWork._sqlDataReader.Close();
        }

        /// <summary>
        /// Rejects a component that names itself as its parent, then resolves the project ID.
        /// FillSchema loads only the column definitions, so NewRow has the table's shape without
        /// reading existing rows. The SqlCommandBuilder attached to the adapter generates the
        /// INSERT that Update runs for the added row.
        /// </summary>
        private void addComponent(SComponentInfo compInfo, DBManager bdWork)
        {
            if (compInfo.vID == compInfo.vParent)
                throw (new ArgumentException("GUID компанента равен компоненту родителя!"));
            bdWork._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = @projectName;";
            setTextParameter(bdWork._sqlCommand, "@projectName", ProjectName);
            // The cast expects the project row to exist; ExecuteScalar returns null when no row
            // matches.
            Int32 nIDProj = (Int32)bdWork._sqlCommand.ExecuteScalar();

            bdWork._sqlCommand.CommandText = "SELECT * FROM InstanceOfComponent;";
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.FillSchema(bdWork._dataSet, SchemaType.Source);

            DataRow compRow = bdWork._dataSet.Tables[0].NewRow();
            compRow["GUID"] = compInfo.vID;
            compRow["Name"] = compInfo.sName;
            compRow["GUIDcomp"] = compInfo.vComponentType;
            compRow["IDproject"] = nIDProj;
            compRow["EditSessionGUID"] = compInfo.vEditSession;
            // Guid.Empty means "no parent" and is stored as NULL; enumComponents maps NULL back to
            // Guid.Empty, so the value survives a round trip.
            compRow["ParentGUID"] = (compInfo.vParent == Guid.Empty) ? DBNull.Value : (Object)compInfo.vParent;
            compRow["LastEditUserSessionId"] = compInfo.vLastEditUserSessionId;
            bdWork._dataSet.Tables[0].Rows.Add(compRow);

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Loads the row by GUID and changes it only when exactly one row is found. With no match,
        /// Update finds no modified rows and writes nothing. GUIDcomp and IDproject are left
        /// untouched, so a component keeps its type and project.
        /// </summary>
        private void setComponent(SComponentInfo compInfo, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM InstanceOfComponent WHERE GUID = '{0}';", compInfo.vID); ;
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);

            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow compRow = bdWork._dataSet.Tables[0].Rows[0];
                compRow["Name"] = compInfo.sName;
                compRow["ParentGUID"] = (compInfo.vParent == Guid.Empty) ? DBNull.Value : (Object)compInfo.vParent;
                compRow["EditSessionGUID"] = compInfo.vEditSession;
                compRow["LastEditUserSessionId"] = compInfo.vLastEditUserSessionId;
            }

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Order of steps: children become roots (ParentGUID NULL), then every link with this
        /// component on either side is removed, then its own row is deleted. Afterwards no
        /// InstanceOfComponent or ComponentLink row refers to the GUID. Children are kept: deleting
        /// A whose child is B leaves B listed by enumComponents with vParent Guid.Empty.
        /// </summary>
        private void deleteComponent(Guid vComponentID, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("UPDATE InstanceOfComponent SET ParentGUID = NULL WHERE ParentGUID = '{0}';", vComponentID);
            bdWork._sqlCommand.ExecuteNonQuery();
            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM ComponentLink WHERE GUIDcompinput = '{0}' OR GUIDcompoutput = '{0}';", vComponentID);
            bdWork._sqlCommand.ExecuteNonQuery();
            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM InstanceOfComponent WHERE GUID = '{0}';", vComponentID);
            bdWork._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Lists only components whose IDproject is the current project's ID and returns an empty
        /// list, not null, when there are none.
        /// </summary>
        private void enumComponents(out IEnumerable<SComponentInfo> pSetsList, DBManager bdWork)
        {
            List<SComponentInfo> compList = new List<SComponentInfo>();

            bdWork._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = @projectName;";
            setTextParameter(bdWork._sqlCommand, "@projectName", ProjectName);
            Int32 nIDProj = (Int32)bdWork._sqlCommand.ExecuteScalar();

            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM InstanceOfComponent WHERE IDproject = '{0}'", nIDProj);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                SComponentInfo compInfo;
                for (int i = 0; i < bdWork._dataSet.Tables[0].Rows.Count; i++)
                {
                    compInfo = new SComponentInfo();
                    // Positions 0, 1, 2, 4, 6 and 7 fill vID, sName, vComponentType, vEditSession,
                    // vParent and vLastEditUserSessionId, so this depends on the column order of
                    // InstanceOfComponent; positions 3 and 5 are not read.
                    compInfo.vID = (Guid)bdWork._dataSet.Tables[0].Rows[i].ItemArray[0];
                    compInfo.sName = (String)bdWork._dataSet.Tables[0].Rows[i].ItemArray[1];
                    compInfo.vComponentType = (Guid)bdWork._dataSet.Tables[0].Rows[i].ItemArray[2];
                    compInfo.vEditSession = (Guid)bdWork._dataSet.Tables[0].Rows[i].ItemArray[4];
                    if (bdWork._dataSet.Tables[0].Rows[i].ItemArray[6] != DBNull.Value)
                        compInfo.vParent = (Guid)bdWork._dataSet.Tables[0].Rows[i].ItemArray[6];
                    else
                        compInfo.vParent = Guid.Empty;
                    compInfo.vLastEditUserSessionId = (Guid)bdWork._dataSet.Tables[0].Rows[i].ItemArray[7];
                    compList.Add(compInfo);
                }
            }

            pSetsList = compList;
        }

        /// <summary>
        /// Reads one text column by GUID. ExecuteScalar returns null when no row matches, and the
        /// cast passes that null through.
        /// </summary>
        private void getComponentData(Guid vComponentID, out string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT SavedData FROM InstanceOfComponent WHERE GUID = '{0}';", vComponentID);
            pData = (String)bdWork._sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Same load-modify-Update pattern as setComponent; only SavedData changes, and nothing is
        /// written unless exactly one row matches.
        /// </summary>
        private void setComponentData(Guid vComponentID, string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM InstanceOfComponent WHERE GUID = '{0}';", vComponentID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);

            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow compRow = bdWork._dataSet.Tables[0].Rows[0];
                compRow["SavedData"] = pData;
            }

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Same FillSchema pattern as addComponent. Each row ties an output tag of one component to
        /// an input tag of another, with both tag IDs and both component GUIDs.
        /// </summary>
        private void addLink(SLinkInfo sLink, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = "SELECT * FROM ComponentLink;";
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.FillSchema(bdWork._dataSet, SchemaType.Source);

            DataRow linkRow = bdWork._dataSet.Tables[0].NewRow();
            linkRow["OutputID"] = sLink.vOutputID;
            linkRow["GUIDcompoutput"] = sLink.vOutComponentID;
            linkRow["InputID"] = sLink.vInputID;
            linkRow["GUIDcompinput"] = sLink.vInputComponentID;
            bdWork._dataSet.Tables[0].Rows.Add(linkRow);

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// All four identifiers must match, so only this exact link is removed. ExecuteScalar just
        /// runs the DELETE and its result is not used.
        /// </summary>
        private void deleteLink(SLinkInfo sLink, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM ComponentLink WHERE OutputID = '{0}' AND GUIDcompoutput = '{1}' AND InputID = '{2}' AND GUIDcompinput = '{3}';",
                sLink.vOutputID, sLink.vOutComponentID, sLink.vInputID, sLink.vInputComponentID);
            bdWork._sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// A link counts as belonging to the project when its output-side component does, because
        /// the join uses GUIDcompoutput. An empty list is returned when there are none.
        /// </summary>
        private void enumLinks(out IEnumerable<SLinkInfo> pLinks, DBManager bdWork)
        {
            List<SLinkInfo> tmpLinks = new List<SLinkInfo>();

            bdWork._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = @projectName";
            setTextParameter(bdWork._sqlCommand, "@projectName", ProjectName);
            Int32 nIDProj = (Int32)bdWork._sqlCommand.ExecuteScalar();
            bdWork._sqlCommand.CommandText = string.Format("SELECT c.OutputID, c.GUIDcompoutput, c.InputID, c.GUIDcompinput FROM InstanceOfComponent AS i JOIN ComponentLink AS c ON i.GUID = c.GUIDcompoutput WHERE i.IDproject = {0}", nIDProj);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < bdWork._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow linkRow = bdWork._dataSet.Tables[0].Rows[i];
                    SLinkInfo tmpInfo = new SLinkInfo();
                    tmpInfo.vInputID = (Guid)linkRow["InputID"];
                    tmpInfo.vOutputID = (Guid)linkRow["OutputID"];
                    tmpInfo.vInputComponentID = (Guid)linkRow["GUIDcompinput"];
                    tmpInfo.vOutComponentID = (Guid)linkRow["GUIDcompoutput"];
                    tmpLinks.Add(tmpInfo);
                }
            }

            pLinks = tmpLinks;
        }

        /// <summary>
        /// Adds a tag row to the table chosen by type, using the same FillSchema and command
        /// builder pattern. Names longer than 255 characters are cut, so a 300-character name is
        /// stored as its first 255.
        /// </summary>
        private void addTag(ETagType eType, Guid vComponentID, string sName, Guid nID, DBManager bdWork)
        {
            string tableName = GetTagTableName(eType);

            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0};", tableName);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.FillSchema(bdWork._dataSet, SchemaType.Source);


            DataRow newTagRow = bdWork._dataSet.Tables[0].NewRow();
            newTagRow["ID"] = nID;
            if (sName.Length > 255)
                newTagRow["Name"] = sName.Substring(0, 255);
            else
                newTagRow["Name"] = sName;
            newTagRow["GUIDcomp"] = vComponentID;
            bdWork._dataSet.Tables[0].Rows.Add(newTagRow);
            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Input and Output tags can be ends of links, so matching ComponentLink rows are deleted
        /// before the tag itself. For Register, both column names stay empty, and the link DELETE
        /// text is set but not executed before the next CommandText replaces it. The tag row is
        /// removed only when both ID and component match.
        /// </summary>
        private void deleteTag(ETagType eType, Guid vComponentID, Guid nID, DBManager bdWork)
        {
            string tableName = GetTagTableName(eType);
            string strIDColumn = string.Empty;
            string strGUIDColumn = string.Empty;

            switch (eType)
            {
                case ETagType.Input: strGUIDColumn = "GUIDcompinput"; strIDColumn = "InputID"; break;
                case ETagType.Output: strGUIDColumn = "GUIDcompoutput"; strIDColumn = "OutputID"; break;
                default: break;
            }

            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM ComponentLink WHERE {0} = '{1}' AND {2} = '{3}';",
                strIDColumn, nID, strGUIDColumn, vComponentID);
            if (strIDColumn != string.Empty && strGUIDColumn != string.Empty)
                bdWork._sqlCommand.ExecuteScalar();

            bdWork._sqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE ID = '{1}' AND GUIDcomp = '{2}';", tableName, nID, vComponentID);
            bdWork._sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Matches the tag by ID alone within the type's table; vComponentID does not appear in the
        /// query. Only an exactly single match is renamed; otherwise Update writes nothing.
        /// </summary>
        private void renameTag(ETagType eType, Guid vComponentID, Guid nID, string sNewName, DBManager bdWork)
        {
            string tableName = GetTagTableName(eType);

            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE ID = '{1}';", tableName, nID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);

            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow newTagRow = bdWork._dataSet.Tables[0].Rows[0];
                newTagRow["Name"] = sNewName;
            }

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Only Name is selected, so ItemArray[0] is that column. The result is an empty list, not
        /// null, when the component has no tags of this type.
        /// </summary>
        private void enumTags(ETagType eType, Guid vComponentID, out IEnumerable<string> piEnum, DBManager bdWork)
        {
            List<String> tagList = new List<string>();
            string strTableName = GetTagTableName(eType);

            bdWork._sqlCommand.CommandText = string.Format("SELECT Name FROM {0} WHERE GUIDcomp = '{1}';", strTableName, vComponentID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < bdWork._dataSet.Tables[0].Rows.Count; i++)
                {
                    string name = (string)bdWork._dataSet.Tables[0].Rows[i].ItemArray[0];
                    tagList.Add(name);
                }
            }

            piEnum = tagList;
        }

        /// <summary>
        /// Looks up by tag ID within the type's table; a missing row gives null.
        /// </summary>
        private void getTagData(ETagType eType, Guid nID, out string pData, DBManager bdWork)
        {
            string strTableName = GetTagTableName(eType);

            bdWork._sqlCommand.CommandText = string.Format("SELECT SavedData FROM {0} WHERE ID = '{1}';", strTableName, nID);
            pData = (String)bdWork._sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Like setComponentData, but on the tag table for eType; the tag is found by ID alone.
        /// </summary>
        private void setTagData(ETagType eType, Guid nID, string pData, DBManager bdWork)
        {
            string tableName = GetTagTableName(eType);

            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE ID = '{1}';", tableName, nID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);

            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow tagRow = bdWork._dataSet.Tables[0].Rows[0];
                tagRow["SavedData"] = pData;
            }

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Returns ID, name and saved data of every tag of one type on one component, with NULL
        /// data turned into an empty string. The sDataDamp value read by name is replaced by the
        /// value at column position 2, so the final value depends on that column order.
        /// </summary>
        private void getTagDataList(ETagType eType, Guid vComponentID, out IEnumerable<STagInfo> pTagInfo, DBManager bdWork)
        {
            List<STagInfo> tmpDataList = new List<STagInfo>();
            string tableName = GetTagTableName(eType);

            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE GUIDcomp = '{1}';", tableName, vComponentID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < bdWork._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow dataRow = bdWork._dataSet.Tables[0].Rows[i];
                    STagInfo tmpInfo = new STagInfo();
                    tmpInfo.nID = (Guid)dataRow["ID"];
                    tmpInfo.sName = (string)dataRow["Name"];
                    tmpInfo.sDataDamp = ( dataRow["SavedData"] != DBNull.Value ) ? (string)dataRow["SavedData"] : string.Empty;
                    
                    if (bdWork._dataSet.Tables[0].Rows[i].ItemArray[2] != DBNull.Value)
                        tmpInfo.sDataDamp = (string)bdWork._dataSet.Tables[0].Rows[i].ItemArray[2];
                    else
                        tmpInfo.sDataDamp = string.Empty;
                    tmpDataList.Add(tmpInfo);
                }
            }

            pTagInfo = tmpDataList;
        }

        private void getAdditionInformation(Guid vComponentID, string sInfoID, out string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT SavedData FROM AdditionalInformation WHERE GUIDcomp = '{0}' AND InfoName = @infoName;", vComponentID);
            setTextParameter(bdWork._sqlCommand, "@infoName", sInfoID);
            pData = (String)bdWork._sqlCommand.ExecuteScalar();
        }

        /// <summary>
        /// Insert-or-update keyed by component and name. With exactly one matching row, its
        /// SavedData is replaced; with any other count, a new row is added. For example, the first
        /// call for a name inserts a row and a second call updates it.
        /// </summary>
        private void setAdditionInformation(Guid vComponentID, string sInfoID, string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = string.Format("SELECT * FROM AdditionalInformation WHERE GUIDcomp = '{0}' AND InfoName = @infoName;", vComponentID);
            setTextParameter(bdWork._sqlCommand, "@infoName", sInfoID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow tagRow = bdWork._dataSet.Tables[0].Rows[0];
                tagRow["SavedData"] = pData;
            }
            else
            {
                DataRow tagRow = bdWork._dataSet.Tables[0].NewRow();
                tagRow["GUIDcomp"] = vComponentID;
                tagRow["InfoName"] = sInfoID;
                tagRow["SavedData"] = pData;
                bdWork._dataSet.Tables[0].Rows.Add(tagRow);
            }

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Filters by InfoName only; no project ID appears in this query.
        /// </summary>
        private void getAdditionInformation(string sInfoID, out string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = "SELECT SavedData FROM AdditionalProjectInfo WHERE InfoName = @infoName;";
            setTextParameter(bdWork._sqlCommand, "@infoName", sInfoID);
            pData = (String)bdWork._sqlCommand.ExecuteScalar();

        }

        /// <summary>
        /// Insert-or-update for project-level values. An update matches by name alone, while an
        /// insert also needs the current project's ID for IDproject.
        /// </summary>
        private void setAdditionInformation(string sInfoID, string pData, DBManager bdWork)
        {
            bdWork._sqlCommand.CommandText = "SELECT * FROM AdditionalProjectInfo WHERE InfoName = @infoName;";
            setTextParameter(bdWork._sqlCommand, "@infoName", sInfoID);
            bdWork._sqlDataAdapter.SelectCommand = bdWork._sqlCommand;
            bdWork._sqlCmdBuilder.DataAdapter = bdWork._sqlDataAdapter;
            bdWork._sqlDataAdapter.Fill(bdWork._dataSet);
            if (bdWork._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow tagRow = bdWork._dataSet.Tables[0].Rows[0];
                tagRow["SavedData"] = pData;
            }
            else
            {
                // A separate command is used so that _sqlCommand, which is the adapter's
                // SelectCommand, keeps its text and @infoName parameter for the Update below. It
                // shares the connection and copies the transaction, which SqlClient requires
                // inside a pending transaction.
                SqlCommand projCmd = new SqlCommand();
                projCmd.CommandText = "SELECT ID FROM Project WHERE Name = @projectName;";
                setTextParameter(projCmd, "@projectName", ProjectName);
                projCmd.Connection = bdWork._sqlConnection;
                projCmd.Transaction = bdWork._sqlCommand.Transaction;
                int idProj = (int)projCmd.ExecuteScalar();

                DataRow tagRow = bdWork._dataSet.Tables[0].NewRow();
                tagRow["IDproject"] = idProj;
                tagRow["InfoName"] = sInfoID;
                tagRow["SavedData"] = pData;
                bdWork._dataSet.Tables[0].Rows.Add(tagRow);
            }

            bdWork._sqlDataAdapter.Update(bdWork._dataSet);
        }

        /// <summary>
        /// Returns the data type manager created in the constructor; the transaction view forwards
        /// to this property.
        /// </summary>
        public IDataTypeDBManager TypeManager
        {
            get { return _oDataTypeDBManager; }
        }
    }
}
