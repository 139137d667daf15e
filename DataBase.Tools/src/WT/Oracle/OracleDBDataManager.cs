/*
 * Moves data between an Oracle schema and an XML file in both directions. Export reads each listed
 * table and writes Tables/Table/Row/Filed elements, turning listed flag columns into true/false.
 * Import parses such a file into Cell and TableRows records and types the values against the live
 * column definitions in a DataSet. It then loads them into z$ staging tables made by a stored
 * procedure, and a second procedure merges them into the live tables. Each public method returns
 * true or false and reports its outcome only through the optional SendMessageFunction callback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using System.Xml;
using DataBase.Tools.Resources;
using DataBase.Tools.Exceptions;
using DataBase.Tools.Oracle;
using Ralvatix.TDS.Tools.CSManager;
using MessageType = Ralvatix.TDS.Tools.CSManager.MessageType;

namespace DataBase.Tools.WT.Oracle
{
    public class OracleDBDataManager : IDBDataManager
    {
        /// <summary>
        /// Optional; when it is null, SendMessage drops every message.
        /// </summary>
        private SendMessageDelegate _sendMessageFunction;
        private string _connectionString;
        /// <summary>
        /// The constructor puts the same OracleTools instance in both fields. WriteXML uses it
        /// through the ISqlQueryCallback view, while WriteDB creates its own instance.
        /// </summary>
        private OracleTools oracleTools;
        private ISqlQueryCallback sqlQueryTools;
        /// <summary>
        /// One Filed element read from the XML file: the column name and its raw text value, which
        /// is converted later according to the column type.
        /// </summary>
        private class Cell
        {
            private string _fieldName;
            private string _value;

            public Cell(string name, string value)
            {
                _fieldName = name;
                _value = value;
            }

            public string FieldName
            {
                get { return _fieldName; }
            }

            public string FieldValue
            {
                get { return _value; }
            }
        }

        /// <summary>
        /// One Row element: the table name in force when the row closed, paired with the cells read
        /// since the previous row ended.
        /// </summary>
        private class TableRows
        {
            private string _tableName;
            private List<Cell> _tableRow;

            public TableRows(string tableName, List<Cell> tableRow)
            {
                _tableName = tableName;
                _tableRow = tableRow;
            }

            public string TableName
            {
                get { return _tableName; }
            }

            public List<Cell> TableRow
            {
                get { return _tableRow; }
            }
        }

        public OracleDBDataManager()
        {
            oracleTools = new OracleTools();
            sqlQueryTools = oracleTools;
        }

        /// <summary>
        /// Import path. Each stage must finish before the next one starts: parse the whole file,
        /// build and fill the typed DataSet, create the staging tables, insert every row, merge,
        /// then drop the staging tables. Any exception inside the try is reported as an error
        /// message and makes the method return false.
        /// </summary>
        public bool WriteDB(string connectionString, string fileName)
        {
            OracleConnection connection;
            bool result = false;

            ISqlQueryCallback queryTools = new OracleTools();

            // Called before the try, so a failure while listing tables reaches the caller as an
            // exception rather than as a message. The list sets which tables get DataTables and
            // the order in which their rows are inserted.
            List<string> tablesNames = queryTools.GetTablesNames(connectionString);
            try
            {
                string tableName = string.Empty;
                Cell parametr;
                // Holds the cells of the row being read. It is replaced with a fresh list each
                // time a row closes, so records never share a list.
                List<Cell> tableParams = new List<Cell>();
                TableRows record;
                List<TableRows> tableRecords = new List<TableRows>();

                try
                {
                    using (XmlReader reader = XmlReader.Create(fileName))
                    {
                        while (reader.Read())
                        {
                                //Получение имени таблицы
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Table" && reader.HasAttributes)
                                {
                                    // Get attributes.
                                    while (reader.MoveToNextAttribute())
                                    {
                                        // Every attribute is visited and the last one's value
                                        // wins. That value stays the table name for all following
                                        // rows until the next Table element.
                                        tableName = reader.Value.ToString();
                                    }
                                    // Move back to containing element.
                                    reader.MoveToElement();
                                }

                                // Получение данных таблицы
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Row")
                                {
                                    // The row is recorded when its end tag is seen, so the cells
                                    // read since the last row closed belong to it.
                                    record = new TableRows(tableName, tableParams);
                                    tableRecords.Add(record);
                                    tableParams = new List<Cell>();
                                }

                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Filed" && reader.HasAttributes)
                                {
                                    // Names that begin with SIZE, in any case, are stored as
                                    // SIZES. Export writes a column beginning with SIZES as SIZE,
                                    // so such a column survives the round trip. All other names
                                    // keep their case.
                                    if (reader.GetAttribute("Name").ToUpper().IndexOf("SIZE") != 0)
                                    {
                                        parametr = new Cell(reader.GetAttribute("Name"), reader.GetAttribute("Value"));
                                    }
                                    else
                                    {
                                        parametr = new Cell("SIZES", reader.GetAttribute("Value"));
                                    }
                                    tableParams.Add(parametr);
                                }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any XML reading error is wrapped together with the file name. This includes
                    // a Filed element without a Name attribute, whose null value fails at ToUpper.
                    // The outer catch then reports the message.
                    throw new ApplicationException(Strings.ErrImportDBLoad + " -> " + fileName, ex);
                }

                #region Create data

                // The schema comes from the database, not the file: one DataTable per listed
                // table, with columns and .NET types from GetTableInfo. File values are therefore
                // checked against the live column types.
                DataSet dataSet = new DataSet("WTRACK");
                DataTable dataTable;
                Tools.Data.TableInfo tableInfo;

                foreach (string item in tablesNames)
                {
                    dataTable = new DataTable(item);
                    tableInfo = queryTools.GetTableInfo(connectionString, item);

                    foreach (Tools.Data.ColumnInfo column in tableInfo.Columns)
                    {
                        dataTable.Columns.Add(new DataColumn(column.Name, column.DataType));
                    }
                    dataSet.Tables.Add(dataTable);
                }

                DataRow lineTable;
                foreach (TableRows lineRecord in tableRecords)
                {
                    // The row's table name must be one of the listed tables, and each field name
                    // must be a column of that table. An unknown field throws inside the try below
                    // and is reported with the field and table names.
                    lineTable = dataSet.Tables[lineRecord.TableName].NewRow();
                    foreach (Cell cell in lineRecord.TableRow)
                    {
                        try
                        {
                            // Numeric columns accept the exported "true"/"false" flags as 1/0, and
                            // an empty value as 0. Other values must parse as a number.
                            if (dataSet.Tables[lineRecord.TableName].Columns[cell.FieldName].DataType.Equals(typeof(decimal)))
                            {
                                if (cell.FieldValue.ToLower().Equals("true") || cell.FieldValue.ToLower().Equals("false"))
                                {
                                    lineTable[cell.FieldName] = (cell.FieldValue.ToLower().Equals("true")) ? 1 : 0;
                                }
                                else if (cell.FieldValue != string.Empty)
                                {
                                    lineTable[cell.FieldName] = decimal.Parse(cell.FieldValue);
                                }
                                else
                                {
                                    lineTable[cell.FieldName] = 0;
                                }
                            }
                            else if (dataSet.Tables[lineRecord.TableName].Columns[cell.FieldName].DataType.Equals(typeof(DateTime)))
                            {
                                // An empty date leaves the cell DBNull, unlike an empty number,
                                // which becomes 0. DateTime.Parse uses the current culture, so
                                // dates must be in a format that culture accepts.
                                if (!string.IsNullOrEmpty(cell.FieldValue))
                                    lineTable[cell.FieldName] = DateTime.Parse(cell.FieldValue);
                            }
                            else
                            {
                                lineTable[cell.FieldName] = cell.FieldValue;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException(Strings.ErrImportDBType + " " + cell.FieldName + " " + lineRecord.TableName, ex);
                        }
                    }
                    // Columns that have no Filed element in the row stay DBNull.
                    dataSet.Tables[lineRecord.TableName].Rows.Add(lineTable);
                }

                #endregion


                #region Connection
                using (connection = new OracleConnection(connectionString))
                {
                    connection.Open();

                    // Creates the z$ staging tables. Output vh_isError 1 raises the delete error
                    // and 2 raises the create error, both before any insert; any other value lets
                    // the import continue.
                    OracleCommand command = new OracleCommand("sys_setting.createtemp", connection);
                    command.CommandType = CommandType.StoredProcedure;
                    OracleParameter param = command.Parameters.Add("vh_isError", OracleType.Number);
                    param.Direction = ParameterDirection.Output;

                    int result_operation = 0;

                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (OracleException ex)
                    {
                        throw new DBQueryException(Strings.ErrImpDBCreateInner, ex);
                    }

                    result_operation = int.Parse(command.Parameters["vh_isError"].Value.ToString());

                    if (result_operation == 1)
                    {
                        throw new DBQueryException(Strings.ErrImportDBdelete);
                    }
                    else if (result_operation == 2)
                    {
                        throw new DBQueryException(Strings.ErrImportDBcreate);
                    }
                    else
                    {
                        // hasLongValue, column and val carry a value longer than 4000 characters
                        // from the column loop to the LOB write after the insert. hasLongValue is
                        // cleared after each write.
                        bool hasLongValue = false;
                        string column = string.Empty;
                        string val = string.Empty;
                        string insertString;
                        foreach (string item in tablesNames)
                            foreach (DataRow line in dataSet.Tables[item].Rows)
                            {
                                // Per row, fColumn and fVal build the insert lists, while fWhere
                                // and whereParams build a condition that finds the same row again
                                // for the LOB write. Placeholder numbers come from each list's
                                // count before the add. Example: NUM decimal 5 and NAME 'a' give
                                // (NUM,NAME ) values (:v0,:v1 ) and, spacing aside, where NUM =
                                // :w0 and NAME = :w1 and.
                                StringBuilder fColumn = new StringBuilder();
                                StringBuilder fVal = new StringBuilder();
                                StringBuilder fWhere = new StringBuilder();
                                List<OracleParameter> valParams = new List<OracleParameter>();
                                List<OracleParameter> whereParams = new List<OracleParameter>();
                                int len;
                                foreach (DataColumn colName in dataSet.Tables[item].Columns)
                                {
                                    fColumn.AppendFormat("{0},", colName.ColumnName);
                                    fWhere.AppendFormat(" {0} ", colName.ColumnName);
                                    // len covers the column name plus the space after it, so the
                                    // long-value branch can take the column name back out of
                                    // fWhere.
                                    len = colName.ColumnName.Length + 1;

                                    if (colName.DataType.Equals(typeof(decimal)))
                                    {
                                        fVal.AppendFormat(":v{0},", valParams.Count);
                                        valParams.Add(new OracleParameter("v" + valParams.Count, line[colName, DataRowVersion.Current]));
                                        // A null never matches with =, so a null number or date is
                                        // written as is null and gets no where parameter.
                                        if (line.IsNull(colName))
                                        {
                                            fWhere.AppendFormat(" is null and");
                                        }
                                        else
                                        {
                                            fWhere.AppendFormat(" = :w{0} and", whereParams.Count);
                                            whereParams.Add(new OracleParameter("w" + whereParams.Count, line[colName, DataRowVersion.Current]));
                                        }
                                    }
                                    else if (colName.DataType.Equals(typeof(DateTime)))
                                    {
                                        fVal.AppendFormat(":v{0},", valParams.Count);
                                        valParams.Add(new OracleParameter("v" + valParams.Count, line[colName, DataRowVersion.Current]));
                                        if (line.IsNull(colName))
                                        {
                                            fWhere.AppendFormat(" is null and");
                                        }
                                        else
                                        {
                                            fWhere.AppendFormat(" = :w{0} and", whereParams.Count);
                                            whereParams.Add(new OracleParameter("w" + whereParams.Count, line[colName, DataRowVersion.Current]));
                                        }
                                    }
                                    else if (line[colName, DataRowVersion.Current].ToString().Length > 4000)
                                    {
                                        hasLongValue = true;
                                        fVal.AppendFormat("'{0}',", " ");
                                        fWhere.Remove(fWhere.Length - len, len);
                                        column = colName.ColumnName;
                                        val = line[colName, DataRowVersion.Current].ToString();
                                    }
                                    else
                                    {
                                        fVal.AppendFormat(":v{0},", valParams.Count);
                                        valParams.Add(new OracleParameter("v" + valParams.Count, line[colName, DataRowVersion.Current]));
                                        // Oracle stores an empty string as NULL, so empty text is
                                        // matched with is null.
                                        if (line[colName, DataRowVersion.Current].ToString().Length == 0)
                                        {
                                            fWhere.AppendFormat(" is null and");
                                        }
                                        else
                                        {
                                            fWhere.AppendFormat("  = :w{0} and", whereParams.Count);
                                            whereParams.Add(new OracleParameter("w" + whereParams.Count, line[colName, DataRowVersion.Current]));
                                        }

                                    }
                                }
                                // Turns the trailing comma of each list into a space so the SQL
                                // lists close cleanly.
                                fVal.Replace(',', ' ', fVal.Length - 1, 1);
                                fColumn.Replace(',', ' ', fColumn.Length - 1, 1);

                                // Rows go into the z$ copy of each table, each in its own
                                // committed transaction. Rows inserted before a failing row are
                                // therefore already committed.
                                insertString = string.Format("insert into z${0} ({1}) values ({2})", item, fColumn, fVal);
                                command = new OracleCommand(insertString, connection);
                                command.Parameters.AddRange(valParams.ToArray());
                                OracleTransaction trans1 = connection.BeginTransaction();
                                command.Transaction = trans1;
                                command.ExecuteNonQuery();
                                trans1.Commit();

                                #region Если в строке длина более 4000 символов перезаписываем на PL/SQL

                                if (hasLongValue)
                                {
                                    // Strips the final three characters, the and left after the
                                    // last condition, before the where clause is used.
                                    fWhere.Remove(fWhere.Length - 3, 3);
                                    // for update locks the matched row so its LOB can be written.
                                    // The where clause relies on the other columns to identify the
                                    // row just inserted.
                                    string query = string.Format("select {0} from z${1} where {2} for update", column, item, fWhere.ToString());
                                    command = new OracleCommand(query, connection);
                                    command.Parameters.AddRange(whereParams.ToArray());
                                    trans1 = connection.BeginTransaction();
                                    command.Transaction = trans1;
                                    using (OracleDataReader reader = command.ExecuteReader())
                                    {
                                        // The first matching row is taken. The text is written as
                                        // UTF-16 bytes from Encoding.Unicode, starting at the
                                        // LOB's beginning over the one-space placeholder, and then
                                        // committed.
                                        reader.Read();
                                        OracleLob lob = reader.GetOracleLob(0);
                                        byte[] buffer = System.Text.Encoding.Unicode.GetBytes(val);
                                        lob.Write(buffer, 0, buffer.Length);
                                        trans1.Commit();
                                    }
                                    hasLongValue = false;
                                }


                                #endregion

                            }

                            // Merges the z$ data into the live tables. A status other than 0
                            // means the merge failed, and the import stops with an error.
                            command = new OracleCommand("import_setting.import_db", connection);
                            command.CommandType = CommandType.StoredProcedure;
                            param = command.Parameters.Add("vh_isError", OracleType.Number);
                            param.Direction = ParameterDirection.Output;
                            command.ExecuteNonQuery();
                            result_operation = int.Parse(command.Parameters["vh_isError"].Value.ToString());
                            if (result_operation != 0)
                            {
                                throw new DBQueryException(Strings.ErrImportDBcreate);
                            }

                            // Drops the staging tables. Its vh_isError value is read back, and
                            // result is then set to true.
                            command = new OracleCommand("sys_setting.deletetemp", connection);
                            command.CommandType = CommandType.StoredProcedure;
                            param = command.Parameters.Add("vh_isError", OracleType.Number);
                            param.Direction = ParameterDirection.Output;
                            OracleString err;
                            result_operation = int.Parse(command.ExecuteOracleNonQuery(out err).ToString());

                            result_operation = int.Parse(command.Parameters["vh_isError"].Value.ToString());
                            result = true;
                            connection.Close();
                        }
                }

                #endregion

                #region Отправка сообщения

                // Sent only when every stage above has succeeded; any failure goes to the catch
                // below instead.
                SendMessage(Strings.ImportComplete, MessageType.Information);

                #endregion
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message, MessageType.Error);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Export path. One connection and one writer stay open for the whole export, and the table
        /// list comes from sqlQueryTools. Any exception is reported as an error message and makes
        /// the method return false.
        /// </summary>
        public bool WriteXML(string connectionString, string fileName, bool exportEvent)
        {
            bool result;
            List<string> tablesNames = sqlQueryTools.GetTablesNames(connectionString);
            // Column names, compared in upper case, whose values are exported as flags: 1 becomes
            // true and anything else, null included, becomes false. Import reads true/false back
            // into numeric columns as 1/0.
            string[] arrTrue = { "SYSTEM", "ENABLE", "ISCOMPONENTPACKED", "ISDEFAULTVALUE", "ISCLOSED", "ISAUTOEXITSUPPORT", "ISUSERTCPACCESS", "ISUSERHTTPACCESS", "STARTED", "AUTOSTART", "AUTOSTOP", "REPEAT" };
            bool isBooleanColumn = false;
            try
            {
                string str;
                using (OracleConnection connection = new OracleConnection(connectionString))
                {
                    connection.Open();

                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.NewLineOnAttributes = true;
                    using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                    {

                    writer.WriteStartDocument();
                    writer.WriteStartElement("Tables");

                    OracleCommand command;
                    OracleDataReader reader;

                    foreach (string name in tablesNames)
                    {
                        // The event table is exported only when exportEvent is set; the name match
                        // ignores case.
                        if ( name.ToLower()=="event" && !exportEvent)
                            continue;

                        // Tables whose names start with x$, in any case, are skipped.
                        if (name.ToLower().IndexOf("x$", 0) != 0)
                        {
                            command = new OracleCommand("select * from " + name, connection);
                            using (reader = command.ExecuteReader())
                            {
                                // A table with no rows writes no Table element, so an import adds
                                // no rows for it.
                                if (reader.HasRows)
                                {
                                    writer.WriteStartElement("Table");
                                    writer.WriteAttributeString("Name", name);
                                    while (reader.Read())
                                    {
                                        writer.WriteStartElement("Row");
                                        for (int i = 0; i < reader.FieldCount; ++i)
                                        {
                                            writer.WriteStartElement("Filed");
                                            // The reverse of the import rename: a column whose
                                            // name begins with SIZES is written as SIZE.
                                            if (reader.GetName(i).ToUpper().IndexOf("SIZES") != 0)
                                            {
                                                writer.WriteAttributeString("Name", reader.GetName(i));
                                            }
                                            else
                                            {
                                                writer.WriteAttributeString("Name", "SIZE");
                                            }
                                            for (int j = 0; j < arrTrue.Length; ++j)
                                            {
                                                if (reader.GetName(i).ToUpper() == arrTrue[j])
                                                {
                                                    isBooleanColumn = true;
                                                    break;
                                                }
                                            }
                                            if (isBooleanColumn)
                                            {

                                                str = (reader.GetValue(i).ToString() == "1") ? "true" : "false";
                                                writer.WriteAttributeString("Value", str);
                                                // Reset so the flag does not carry over to the next
                                                // column.
                                                isBooleanColumn = false;
                                            }
                                            else
                                            {
                                                // Values are written with ToString, so a database
                                                // null becomes an empty string, which import turns
                                                // into 0 for numbers and DBNull for dates. Numbers
                                                // and dates take the current culture's format, which
                                                // import parses under the same culture.
                                                writer.WriteAttributeString("Value", reader.GetValue(i).ToString());
                                            }
                                            writer.WriteEndElement();
                                        }
                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();
                                }
                            }
                        }
                    }
                    // Closes the root Tables element before the document is ended and flushed.
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                    }
                    result = true;
                    connection.Close();
                }

                SendMessage(Strings.ExportComplete, MessageType.Information);
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message, MessageType.Error);
                result = false;
            }
            return result;
        }

        public SendMessageDelegate SendMessageFunction
        {
            get { return _sendMessageFunction; }
            set { _sendMessageFunction = value; }
        }

        public string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                // A null value or the current value is ignored, so this setter never clears the
                // stored string.
                if (value != null && !value.Equals(_connectionString))
                    _connectionString = value;
            }
        }
        
        #region IDBDataManager Members

        /// <summary>
        /// Interface overload that uses the stored ConnectionString. When clearDB is set, it first
        /// clears the database through OracleDBEditor, which is given this instance's connection
        /// string and message callback.
        /// </summary>
        public bool WriteDB(string fileName,bool clearDB)
        {
            if (clearDB)
            {
                OracleDBEditor dbEditor = new OracleDBEditor();
                dbEditor.ConnectionString = this.ConnectionString;
                dbEditor.SendMessageFunction = this.SendMessageFunction;
                dbEditor.ClearDB();
            }
            return WriteDB(ConnectionString, fileName);
        }

        /// <summary>
        /// Interface overload that exports using the stored ConnectionString.
        /// </summary>
        public bool WriteXML(string fileName, bool exportEvent)
        {
            return WriteXML(ConnectionString, fileName, exportEvent);
        }

        #endregion

        /// <summary>
        /// Every status and error message goes through here; it does nothing when no callback is
        /// set.
        /// </summary>
        private void SendMessage(string messageText, MessageType messageType)
        {
            if (_sendMessageFunction != null)
            {
                _sendMessageFunction(messageText, messageType);
            }
        }

    }
}
