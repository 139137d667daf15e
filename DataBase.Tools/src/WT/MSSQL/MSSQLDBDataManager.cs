/*
 * Copies a fixed set of SQL Server tables into an XML file and loads such a file back into the
 * database. WriteXML writes a Tables root and calls WriteTableToXML once per table, in a fixed
 * order, to emit Table/Row/field elements that carry Name and Value attributes. WriteDB runs
 * everything in one transaction. It calls MSSQLDBEditor.DropRelation first and CreateRelation
 * last, and handles the Table elements in document order. Project and Schedule rows go to
 * dedicated writers that fill the _projectID and _scheduleID maps (file ID to stored ID). Every
 * other table goes through WriteTableToDB, which rewrites its project and schedule reference
 * columns through those maps, so both tables must come before the tables that reference them in
 * the file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Collections.Generic;
using Ralvatix.TDS.Tools;
using CSManager = Ralvatix.TDS.Tools.CSManager;
using DataBase.Tools;
using Ralvatix.PPD;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Менеджер для записи в БД из XML и наоборот
    /// </summary>
    public class MSSQLDBDataManager : IDBDataManager
    {
        /// <summary>
        /// Делегат для отправки сообщения
        /// </summary>
        private CSManager.SendMessageDelegate _sendFunction;

        /// <summary>
        /// Maps a project ID as written in the file to the ID the Project row has in the database
        /// after insertion. WriteProject fills it and WriteTableToDB reads it, and it is rebuilt at
        /// the start of every WriteDB call.
        /// </summary>
        private Dictionary<int, int> _projectID;
        /// <summary>
        /// Same kind of map for schedules: file ID to stored ID, filled by WriteSchedule and read
        /// by WriteTableToDB for the IDschedule and ScheduleID columns.
        /// </summary>
        private Dictionary<int, int> _scheduleID;

        /// <summary>
        /// Both WriteXML and WriteDB open their own SqlConnection with this string, so it must be
        /// set before either is called.
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Делегат для отправки сообщения
        /// </summary>
        public CSManager.SendMessageDelegate SendMessageFunction
        {
            set
            {
                // When null, SendMessage drops all progress and error messages silently.
                _sendFunction = value;
            }
            get
            {
                return _sendFunction;
            }
        }


        /// <summary>
        /// Стоки соединения
        /// </summary>
        public string ConnectionString
        {
            set
            {
                // A null or empty assignment is ignored and the previous connection string is
                // kept.
                if (value != null && value.Length > 0)
                {
                    _connectionString = value;
                }
            }

            get
            {
                return _connectionString;
            }
        }

        /// <summary>
        /// Переписываем БД в XML с адресом filename
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="exportEvent">Флаг, указывающий нужно ли экспровать сообщения</param>
        /// <returns>Истина - если все хорошо, иначе - ложь</returns>
        public bool WriteXML(string fileName, bool exportEvent)
        {
            // Stays true unless an exception reaches the catch below, so any failed table turns
            // the whole export into false.
            bool result = true;

            // The connection and writer are created outside the try, so an invalid connection
            // string or an unwritable file path throws to the caller instead of producing false.
            using (SqlConnection sqlConnection = new SqlConnection(_connectionString))
            {
                using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection))
                {
                    // new UTF8Encoding() with no arguments writes no byte order mark. The file is
                    // created or overwritten here, before the database is opened.
                    using (XmlTextWriter writer = new XmlTextWriter(fileName, new System.Text.UTF8Encoding()))
                    {
                        try
                        {
                            // Opening inside the try means an unreachable server is reported
                            // through SendMessage and returns false.
                            sqlConnection.Open();

                            writer.WriteStartDocument();
                            // Import handles Table elements in document order, so this export
                            // order matters. Project and Schedule are written before every table
                            // whose IDproject or IDschedule/ScheduleID values WriteTableToDB
                            // remaps through the maps those two fill.
                            writer.WriteStartElement("Tables");

                            //Начало записи основных таблиц
                            WriteTableToXML(sqlCommand, writer, "Component");
                            // The progress message is sent only after the table has been written.
                            // An exception stops the remaining tables and jumps to the catch.
                            SendMessage(string.Format(Strings.ExportTable, "Component"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "Project");
                            SendMessage(string.Format(Strings.ExportTable, "Project"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "Schedule");
                            SendMessage(string.Format(Strings.ExportTable, "Schedule"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "DataType");
                            SendMessage(string.Format(Strings.ExportTable, "DataType"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "DataTypeAttribute");
                            SendMessage(string.Format(Strings.ExportTable, "DataTypeAttribute"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "ComponentUI");
                            SendMessage(string.Format(Strings.ExportTable, "ComponentUI"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "Configurator");
                            SendMessage(string.Format(Strings.ExportTable, "Configurator"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "Role");
                            SendMessage(string.Format(Strings.ExportTable, "Role"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "tblUser");
                            SendMessage(string.Format(Strings.ExportTable, "tblUser"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "UserRole");
                            SendMessage(string.Format(Strings.ExportTable, "UserRole"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "EditSession");
                            SendMessage(string.Format(Strings.ExportTable, "EditSession"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "ActionPermission");
                            SendMessage(string.Format(Strings.ExportTable, "ActionPermission"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "AdditionalProjectInfo");
                            SendMessage(string.Format(Strings.ExportTable, "AdditionalProjectInfo"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "ProjectSchedule");
                            SendMessage(string.Format(Strings.ExportTable, "ProjectSchedule"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "InstanceOfComponent");
                            SendMessage(string.Format(Strings.ExportTable, "InstanceOfComponent"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "tblRegister");
                            SendMessage(string.Format(Strings.ExportTable, "tblRegister"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "tblOutput");
                            SendMessage(string.Format(Strings.ExportTable, "tblOutput"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "tblInput");
                            SendMessage(string.Format(Strings.ExportTable, "tblInput"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "AdditionalInformation");
                            SendMessage(string.Format(Strings.ExportTable, "AdditionalInformation"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "VisualService");
                            SendMessage(string.Format(Strings.ExportTable, "VisualService"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "Hierarchy");
                            SendMessage(string.Format(Strings.ExportTable, "Hierarchy"),
                                CSManager.MessageType.Information);

                            // Without the flag no Event element is written, so a later import of
                            // this file leaves the Event table untouched.
                            if (exportEvent)
                            {
                                WriteTableToXML(sqlCommand, writer, "Event");
                                SendMessage(string.Format(Strings.ExportTable, "Event"),
                                    CSManager.MessageType.Information);
                            }

                            WriteTableToXML(sqlCommand, writer, "ComponentLink");
                            SendMessage(string.Format(Strings.ExportTable, "ComponentLink"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "CSSettings");
                            SendMessage(string.Format(Strings.ExportTable, "CSSettings"),
                                CSManager.MessageType.Information);

                            WriteTableToXML(sqlCommand, writer, "AttributeDictionary");
                            SendMessage(string.Format(Strings.ExportTable, "AttributeDictionary"),
                                CSManager.MessageType.Information);

                            //Закрыли элемент Tables
                            writer.WriteEndElement();

                            // If an exception occurs earlier, this is skipped and the writer is
                            // disposed by the using, so a truncated file stays on disk while the
                            // method returns false.
                            writer.WriteEndDocument();
                            SendMessage(Strings.ExportComplete, CSManager.MessageType.Information);
                        }
                        catch (System.Exception ex)
                        {
                            // Every exception type is caught here: the provider's text is sent
                            // first, then the generic export error string.
                            result = false;
                            SendMessage(ex.Message, CSManager.MessageType.Error);
                            SendMessage(Strings.ExportError, CSManager.MessageType.Error);
                        }
                    }
                }

                return result;
            }
        }
        
        /// <summary>
        /// Переписываем данные из XML в БД
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="clearDB">Очищать или нет БД перед импортом</param>
        /// <returns>Истина - если все хорошо, иначе - ложь</returns>
        public bool WriteDB(string fileName, bool clearDB)
        {
            // Becomes false in either catch below; a true result means the transaction was
            // committed.
            bool result = true;

            using (SqlConnection sqlConnection = new SqlConnection(_connectionString))
            {
                try
                {
                    // Failures here and in BeginTransaction fall to the outer catch, because the
                    // inner catch only covers work done inside the transaction.
                    sqlConnection.Open();

                    // The editor receives the same transactional command as the row writers, so
                    // its relation and clearing work is rolled back together with the inserts.
                    MSSQLDBEditor dbEditor = new MSSQLDBEditor();

                    // Every statement of the import runs on this one transaction, and nothing is
                    // committed until all tables and CreateRelation succeed.
                    using (SqlTransaction myTransaction = sqlConnection.BeginTransaction())
                    {
                        using (SqlCommand sqlCommand = new SqlCommand(string.Empty, sqlConnection, myTransaction))
                        {
                            try
                            {
                                // Runs before any row is written; CreateRelation is called only
                                // after every table has been loaded.
                                dbEditor.DropRelation(sqlCommand);

                                // With clearDB false, rows from the file are added to whatever the
                                // tables already hold.
                                if (clearDB)
                                {
                                    dbEditor.ClearTable(sqlCommand);
                                }

                                // New maps on every call keep IDs from an earlier import out of
                                // this one. A duplicate file ID in Project or Schedule makes
                                // Dictionary.Add throw and rolls everything back.
                                _projectID = new Dictionary<int, int>();
                                _scheduleID = new Dictionary<int, int>();

                                XmlDocument doc = new XmlDocument();
                                // With a null resolver, external DTDs and entities referenced by
                                // the file are not fetched during Load.
                                doc.XmlResolver = null;

                                doc.Load(fileName);

                                // Each child of the root is treated as a table element. Every
                                // child must carry a Name attribute, otherwise the attribute
                                // lookup yields null, the Value access throws, and the import
                                // rolls back.
                                XmlNodeList tables = doc.DocumentElement.ChildNodes;

                                for (int i = 0; i < tables.Count; i++)
                                {
                                    // The Name attribute picks the writer. Project and Schedule
                                    // need special handling because their stored IDs are looked up
                                    // afterwards and recorded for later tables.
                                    if (tables[i].Attributes["Name"].Value == "Project")
                                    {
                                        WriteProject(sqlCommand, tables[i]);
                                        SendMessage(string.Format(Strings.ImportTable, "Project"),
                                            CSManager.MessageType.Information);
                                    }
                                    else if (tables[i].Attributes["Name"].Value == "Schedule")
                                    {
                                        WriteSchedule(sqlCommand, tables[i]);
                                        SendMessage(string.Format(Strings.ImportTable, "Schedule"),
                                            CSManager.MessageType.Information);
                                    }
                                    else
                                    {
                                        // Generic path: any IDproject, IDschedule or ScheduleID
                                        // value here must already be a key in the maps. Otherwise
                                        // a KeyNotFoundException rolls back the whole import.
                                        WriteTableToDB(sqlCommand, tables[i]);
                                        SendMessage(string.Format(Strings.ImportTable,
                                            tables[i].Attributes["Name"].Value),
                                            CSManager.MessageType.Information);
                                    }
                                }

                                // Called after all rows exist, so it sees the complete imported
                                // data.
                                dbEditor.CreateRelation(sqlCommand);

                                // The only commit point; the Import complete message is sent only
                                // after it succeeds.
                                myTransaction.Commit();
                                SendMessage(Strings.ImportComplete, CSManager.MessageType.Information);
                            }
                            catch (System.Exception ex)
                            {
                                if (myTransaction != null)
                                {
                                    // Undoes every statement executed through sqlCommand since
                                    // BeginTransaction, including the editor calls and all
                                    // inserts. If Rollback itself throws, the outer catch reports
                                    // that instead.
                                    myTransaction.Rollback();
                                }

                                // The provider message is reported first, then the generic import
                                // error string.
                                result = false;
                                SendMessage(ex.Message, CSManager.MessageType.Error);
                                SendMessage(Strings.ImportError, CSManager.MessageType.Error);
                            }
                        }
                    }
                }

                catch (System.Exception ex)
                {
                    // Reached for failures outside the inner try, such as opening the connection
                    // or starting the transaction.
                    result = false;
                    SendMessage(ex.Message, CSManager.MessageType.Error);
                    SendMessage(Strings.ImportError, CSManager.MessageType.Error);
                }

                return result;
            }
        }

        /// <summary>
        /// Every progress and error report goes through here, so a missing delegate just suppresses
        /// output without affecting the result.
        /// </summary>
        private void SendMessage(string messageText, CSManager.MessageType messageType)
        {
            if (_sendFunction != null)
            {
                _sendFunction(messageText, messageType);
            }
        }

        /// <summary>
        /// Метод для записи определенной таблицы в XML
        /// </summary>
        /// <param name="sqlCommand">Команда sql</param>
        /// <param name="textWriter">Обработчик текста</param>
        /// <param name="tableName">Имя таблицы</param>
        private void WriteTableToXML(SqlCommand sqlCommand, XmlTextWriter textWriter, string tableName)
        {
            // The table name comes from WriteXML's fixed list and is inserted as written, without
            // the quoting WriteTableToDB applies.
            sqlCommand.CommandText = string.Format("SELECT * FROM {0};", tableName);
            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (DataSet dataSet = new DataSet())
                {
                    // The single SELECT produces exactly one DataTable, which is why Tables[0] is
                    // used below.
                    sqlDataAdapter.Fill(dataSet);

                    // A table with no rows produces no Table element at all, so a later import
                    // neither reads nor clears it through this path.
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        textWriter.WriteStartElement("Table");
                        textWriter.WriteStartAttribute("Name");
                        textWriter.WriteValue(tableName);
                        textWriter.WriteEndAttribute();

                        for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                        {
                            textWriter.WriteStartElement("Row");

                            for (int j = 0; j < dataSet.Tables[0].Columns.Count; j++)
                            {
                                // The element name is not checked on import, because
                                // WriteTableToDB reads any child of a Row and uses only its Name
                                // and Value attributes.
                                textWriter.WriteStartElement("Filed");
                                textWriter.WriteStartAttribute("Name");
                                textWriter.WriteValue(dataSet.Tables[0].Columns[j].ColumnName);
                                textWriter.WriteEndAttribute();
                                textWriter.WriteStartAttribute("Value");
                                // Every value is stored as ToString() text, so a DBNull becomes
                                // "". For example, a NULL integer column is written as Value=""
                                // and on import becomes DBNull again if the column allows nulls. A
                                // NULL string column comes back as an empty string.
                                textWriter.WriteValue(dataSet.Tables[0].Rows[i].ItemArray[j].ToString());
                                textWriter.WriteEndAttribute();
                                textWriter.WriteEndElement();
                            }
                            textWriter.WriteEndElement();
                        }
                        textWriter.WriteEndElement();
                    }
                }
            }     
        }

        /// <summary>
        /// Запись таблицы в БД
        /// </summary>
        /// <param name="sqlCommand">Выражение SQL</param>
        /// <param name="tableNode">XmlNode, т.е. таблица</param>
        private void WriteTableToDB(SqlCommand sqlCommand, XmlNode tableNode)
        {
            // The builder attached to this adapter supplies the INSERT command that Update uses
            // for the added rows.
            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (SqlCommandBuilder builder = new SqlCommandBuilder(sqlDataAdapter))
                {
                    using (DataSet dataSet = new DataSet())
                    {
                        // The adapter already holds this command object, so setting CommandText
                        // here changes what FillSchema runs. The bracket quoting lets names from
                        // the file be used as identifiers.
                        sqlCommand.CommandText = string.Format("SELECT * FROM {0};", builder.QuoteIdentifier(tableNode.Attributes["Name"].Value));
                        // Only the schema is loaded, with source column types and AllowDBNull, and
                        // no existing rows, so every row added below is an insert.
                        sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);

                        // Each child of the table element is one row, and each child of a row is
                        // one field; fields missing from the XML keep the new row's defaults.
                        for (int tmpRow = 0; tmpRow < tableNode.ChildNodes.Count; tmpRow++)
                        {
                            DataRow dataRow = dataSet.Tables[0].NewRow();

                            XmlNodeList fields = tableNode.ChildNodes[tmpRow].ChildNodes;

                            for (int i = 0; i < fields.Count; i++)
                            {
                                // An empty value in a non-string column means NULL. Because this
                                // check comes first, an empty IDproject or IDschedule becomes
                                // DBNull without any map lookup.
                                if (fields[i].Attributes["Value"].Value == string.Empty &&
                                    dataSet.Tables[0].Columns[fields[i].Attributes["Name"].Value].DataType !=
                                    System.Type.GetType("System.String"))
                                {
                                    if (dataSet.Tables[0].Columns[fields[i].Attributes["Name"].Value].AllowDBNull)
                                    {
                                        dataRow[fields[i].Attributes["Name"].Value] = System.DBNull.Value;
                                    }
                                    else
                                    {
                                        // A non-nullable non-string column still receives ""; for
                                        // numeric types the DataRow conversion of "" throws, which
                                        // rolls back the import.
                                        dataRow[fields[i].Attributes["Name"].Value] = fields[i].Attributes["Value"].Value;
                                    }
                                }
                                else if (fields[i].Attributes["Name"].Value.ToUpper() == "IDproject".ToUpper())
                                {
                                    // The column name is matched case-insensitively, so IDProject
                                    // also matches. For example, with _projectID[5] = 12, a file
                                    // value of 5 is stored as 12.
                                    dataRow[fields[i].Attributes["Name"].Value] = _projectID[Convert.ToInt32(fields[i].Attributes["Value"].Value)];
                                }
                                else if (fields[i].Attributes["Name"].Value == "IDschedule" || fields[i].Attributes["Name"].Value == "ScheduleID")
                                {
                                    // Unlike the project column, these two names are matched
                                    // case-sensitively, so a differently cased column is copied
                                    // unchanged.
                                    dataRow[fields[i].Attributes["Name"].Value] = _scheduleID[Convert.ToInt32(fields[i].Attributes["Value"].Value)];
                                }
                                else
                                {
                                    // The text is assigned as is, and the DataRow converts it to
                                    // the column's type, so a value that cannot be converted
                                    // throws here.
                                    dataRow[fields[i].Attributes["Name"].Value] = fields[i].Attributes["Value"].Value;
                                }
                            }
                            dataSet.Tables[0].Rows.Add(dataRow);
                        }
                        // Sends one INSERT per added row through the builder-generated command,
                        // inside the shared transaction.
                        sqlDataAdapter.Update(dataSet);
                    }
                }
            }
        }

        /// <summary>
        /// Метод специально для добавления нового расписания
        /// </summary>
        /// <param name="sqlCommand">Команда SQL</param>
        /// <param name="tableNode">Таблица</param>
        private void WriteSchedule(SqlCommand sqlCommand, XmlNode tableNode)
        {
            //Формирование переданного расписания
            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
            {
                // The builder is never referenced again, but creating it on the adapter provides
                // the INSERT command Update needs.
                using (SqlCommandBuilder builder = new SqlCommandBuilder(sqlDataAdapter))
                {
                    using (DataSet dataSet = new DataSet())
                    {
                        // The name is used without quoting here; on this path it is always
                        // Schedule, since WriteDB only routes that name here.
                        sqlCommand.CommandText = string.Format("SELECT * FROM {0};", tableNode.Attributes["Name"].Value);
                        sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);

                        DataRow dataRow;
                        XmlNodeList fields;

                        for (int tmpRow = 0; tmpRow < tableNode.ChildNodes.Count; tmpRow++)
                        {
                            dataRow = dataSet.Tables[0].NewRow();

                            fields = tableNode.ChildNodes[tmpRow].ChildNodes;

                            for (int i = 0; i < fields.Count; i++)
                            {
                                // Same empty-to-NULL rule as WriteTableToDB, but without any ID
                                // remapping, because schedule rows are the source of the mapping.
                                if (fields[i].Attributes["Value"].Value == string.Empty &&
                                    dataSet.Tables[0].Columns[fields[i].Attributes["Name"].Value].DataType !=
                                    System.Type.GetType("System.String"))
                                {
                                    if (dataSet.Tables[0].Columns[fields[i].Attributes["Name"].Value].AllowDBNull)
                                    {
                                        dataRow[fields[i].Attributes["Name"].Value] = System.DBNull.Value;
                                    }
                                    else
                                    {
                                        dataRow[fields[i].Attributes["Name"].Value] = fields[i].Attributes["Value"].Value;
                                    }
                                }
                                else
                                {
                                    dataRow[fields[i].Attributes["Name"].Value] = fields[i].Attributes["Value"].Value;
                                }
                            }
                            dataSet.Tables[0].Rows.Add(dataRow);
                        }
                        // Rows must be inserted before the lookup pass below, because the SELECT
                        // by Name has to find them.
                        sqlDataAdapter.Update(dataSet);

                        //Кастомная часть
                        int id = 0;
                        // id and name keep their values from the previous row, so a row lacking an
                        // ID or Name field reuses the old value. A reused ID then makes Add throw.
                        string name = string.Empty;

                        for (int tmpRow = 0; tmpRow < tableNode.ChildNodes.Count; tmpRow++)
                        {
                            fields = tableNode.ChildNodes[tmpRow].ChildNodes;

                            for (int i = 0; i < fields.Count; i++)
                            {
                                if (fields[i].Attributes["Name"].Value == "ID")
                                {
                                    id = Convert.ToInt32(fields[i].Attributes["Value"].Value);
                                }
                                else if (fields[i].Attributes["Name"].Value == "Name")
                                {
                                    name = fields[i].Attributes["Value"].Value;
                                }
                            }
                            // The stored ID is found by Name, so it can differ from the ID in the
                            // file. For example, file ID 3 named A stored as 17 gives
                            // _scheduleID[3] = 17.
                            sqlCommand.CommandText = "SELECT ID FROM Schedule WHERE Name = @name";
                            // The same command object is reused for the following tables, so the
                            // parameter is cleared before and after to keep @name out of their
                            // queries.
                            sqlCommand.Parameters.Clear();
                            sqlCommand.Parameters.AddWithValue("@name", name);
                            // ExecuteScalar returns null when no row matches, and
                            // Convert.ToInt32(null) gives 0. With several rows of the same name,
                            // the first row returned is used.
                            int newID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                            sqlCommand.Parameters.Clear();
                            // Add throws if two rows in the file share an ID, which rolls back the
                            // whole import.
                            _scheduleID.Add(id, newID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Метод для записи новых проектов в БД
        /// </summary>
        /// <param name="sqlCommand">Команда SQL</param>
        /// <param name="tableNode">XmlNode</param>
        private void WriteProject(SqlCommand sqlCommand, XmlNode tableNode)
        {
            //Формирование переданных проектов
            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
            {
                // As in WriteSchedule, the builder exists only to give the adapter its INSERT
                // command.
                using (SqlCommandBuilder builder = new SqlCommandBuilder(sqlDataAdapter))
                {
                    using (DataSet dataSet = new DataSet())
                    {
                        // Reached only for the Project table, whose name is used unquoted.
                        sqlCommand.CommandText = string.Format("SELECT * FROM {0};", tableNode.Attributes["Name"].Value);
                        sqlDataAdapter.FillSchema(dataSet, SchemaType.Source);

                        DataRow dataRow;
                        XmlNodeList fields;

                        for (int tmpRow = 0; tmpRow < tableNode.ChildNodes.Count; tmpRow++)
                        {
                            dataRow = dataSet.Tables[0].NewRow();

                            fields = tableNode.ChildNodes[tmpRow].ChildNodes;

                            for (int i = 0; i < fields.Count; i++)
                            {
                                // Empty non-string values become NULL where the column allows it;
                                // project rows are copied without remapping.
                                if (fields[i].Attributes["Value"].Value == string.Empty &&
                                    dataSet.Tables[0].Columns[fields[i].Attributes["Name"].Value].DataType !=
                                    System.Type.GetType("System.String"))
                                {
                                    if (dataSet.Tables[0].Columns[fields[i].Attributes["Name"].Value].AllowDBNull)
                                    {
                                        dataRow[fields[i].Attributes["Name"].Value] = System.DBNull.Value;
                                    }
                                    else
                                    {
                                        dataRow[fields[i].Attributes["Name"].Value] = fields[i].Attributes["Value"].Value;
                                    }
                                }
                                else
                                {
                                    dataRow[fields[i].Attributes["Name"].Value] = fields[i].Attributes["Value"].Value;
                                }
                            }
                            dataSet.Tables[0].Rows.Add(dataRow);
                        }
                        // The inserts happen first so that the lookup by Name below can find each
                        // new project.
                        sqlDataAdapter.Update(dataSet);

                        //Кастомная часть
                        int id = 0;
                        // As in WriteSchedule, values carry over between rows, so every project
                        // row needs both an ID and a Name field.
                        string name = string.Empty;

                        for (int tmpRow = 0; tmpRow < tableNode.ChildNodes.Count; tmpRow++)
                        {
                            fields = tableNode.ChildNodes[tmpRow].ChildNodes;

                            for (int i = 0; i < fields.Count; i++)
                            {
                                if (fields[i].Attributes["Name"].Value == "ID")
                                {
                                    id = Convert.ToInt32(fields[i].Attributes["Value"].Value);
                                }
                                else if (fields[i].Attributes["Name"].Value == "Name")
                                {
                                    name = fields[i].Attributes["Value"].Value;
                                }
                            }
                            // The lookup is by project Name: an unmatched name maps to 0 and a
                            // duplicate name takes the first row returned.
                            sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = @name";
                            sqlCommand.Parameters.Clear();
                            sqlCommand.Parameters.AddWithValue("@name", name);
                            int newID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                            sqlCommand.Parameters.Clear();
                            // Later tables translate their IDproject values through this entry; a
                            // duplicate file ID throws and rolls back the import.
                            _projectID.Add(id, newID);
                        }
                    }
                }
            }
        }
    }
}
