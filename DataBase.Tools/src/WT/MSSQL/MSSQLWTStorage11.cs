/*
 * Stores tag values for registered keepers in a SQL Server database. It always uses a main table
 * set, and in ODB mode it also uses a second set named with SQLQueryText11.ODBPrefix that has the
 * same layout. A caller sets the connection and settings through Initialize, registers a keeper by
 * Guid, loads that keeper's tags with PrepareForInsertTags, and then calls InsertTag,
 * PrepareForWrite and WritePoint; each step relies on the keeper ID, caches or tag IDs left by the
 * steps before it. Each tag owns Point rows plus value rows keyed by attribute and point, and the
 * tag's IDlastpoint column ties it to its newest point. ReadPoints and ReadLastPoint read only the
 * main set, ModifyPoints edits both sets in ODB mode, and Clear prunes points older than the
 * configured depths after writes or on CleanDB. The private methods at the end create and check
 * the schema.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using DataBase.Tools.Exceptions;
using DataBase.Tools.WT.MSSQL.Design;
using Ralvatix.Tools.Utilities;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.DataKeeper;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.TDS.Tools.LogSupport;
using SortOrder = System.Data.SqlClient.SortOrder;

namespace DataBase.Tools.WT.MSSQL
{
    // ReSharper disable InconsistentNaming
    internal class MSSQLWTStorage11 : MSSQLDBHelper, IWTStorage, IWTStorageVersion
    {
        /// <summary>
        /// Identifies this storage format. LoadSettings ignores any settings whose StorageVersion
        /// differs from it, StorageNumber returns it, and every value table name in this class is
        /// looked up by passing it with a KeeperValueType to WTStorageTools.GetValueTableName.
        /// </summary>
        internal const string KeeperVersion = "MSSQLWT11";
        /// <summary>
        /// The batch size in characters at which statements built in WritePoint are sent.
        /// </summary>
        private const int MaxQueryLength = 32000;

        /// <summary>
        /// Either Standart or ODB, and only LoadSettings assigns it. It decides whether writes,
        /// edits, pruning, table checks and table creation also cover the ODB table set. Until
        /// settings load, it holds the enum's default value.
        /// </summary>
        private KeeperWorkMode _workMode;
        private readonly NumberFormatInfo _numberInfo;
        private int _keeperID;
        /// <summary>
        /// The prune batch used by CleanDB.
        /// </summary>
        private int _deletePointNumber = 1000;
        /// <summary>
        /// Age limit in days for main-set points. Clear deletes points whose TimestampTDS is older
        /// than the current UTC time minus this many days. Zero or below turns main-set pruning
        /// off; a value of 7, for example, removes points stamped more than seven days ago, in
        /// batches.
        /// </summary>
        private int _keepingDepth;
        /// <summary>
        /// The matching age limit for the ODB set. LoadSettings reads it only in ODB mode, and
        /// Clear uses it only in that mode.
        /// </summary>
        private int _keepingDepthODB;
        /// <summary>
        /// Gates both pruning paths, the prune after each WritePoint call and CleanDB. It starts
        /// true and LoadSettings recomputes it from the two depths.
        /// </summary>
        private bool _canDelete = true;
        /// <summary>
        /// Converts every DateTime that goes into SQL text, so stored timestamps and the timestamps
        /// compared in WHERE clauses share one string form.
        /// </summary>
        private readonly MSSQLWTStorageTools _storageTool;
        /// <summary>
        /// Can stay null, for example after Initialize(connectionString) alone; WriteMessageToLog
        /// then drops the message.
        /// </summary>
        private ILogSupport _logSupport;
        /// <summary>
        /// Main-set tags of this keeper keyed by name, built by PrepareForInsertTags. InsertTag
        /// reads it but never adds new tags to it, so a fresh PrepareForInsertTags call is needed
        /// before the cache reflects tags inserted since.
        /// </summary>
        private Dictionary<string, KeeperTag> _keeperTags;
        /// <summary>
        /// Cache of ODB tags by name; it is built only in ODB mode.
        /// </summary>
        private Dictionary<string, KeeperTag> _odbKeeperTags;

        /// <summary>
        /// A new instance has no keeper, no settings and no log. Work mode and both depths stay at
        /// their defaults until an Initialize overload that takes settings runs.
        /// </summary>
        public MSSQLWTStorage11()
        {
            // en-US number format makes Quality use '.' as the decimal separator in SQL text,
            // whatever the machine's culture.
            _numberInfo = new CultureInfo("en-US", false).NumberFormat;
            _storageTool = new MSSQLWTStorageTools();
            // UndefainedInt marks the keeper as not registered. InsertTag and the interface
            // ReadKeeperProperties throw on it, and Clear returns without deleting anything.
            _keeperID = DefaultValue.UndefainedInt;
        }

        /// <summary>
        /// Reads and writes the inherited DBConnectionString, the same value that CreateDB and
        /// CheckStructure depend on.
        /// </summary>
        public string ConnectionString
        {
            set { DBConnectionString = value; }
            get { return DBConnectionString;}
        }

        /// <summary>
        /// This overload does not set a connection string; one has to be set beforehand.
        /// </summary>
        public void Initialize(string settings, ILogSupport logSupport)
        {
            Constraints.CheckNotNullOrEmpty(settings, "settings");
            // Settings written for another storage version pass the empty check and are then
            // skipped inside LoadSettings, so the instance keeps its current mode and depths.
            LoadSettings(settings);
            // The log is set after LoadSettings, so nothing that happens while settings load can
            // be logged through it.
            _logSupport = logSupport;
        }

        public void Initialize(string connectionString, string settings, ILogSupport logSupport)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            Constraints.CheckNotNullOrEmpty(settings, "settings");
            // The connection string is stored before the settings load, so every later call opens
            // connections against this database.
            ConnectionString = connectionString;
            LoadSettings(settings);
            _logSupport = logSupport;
        }

        /// <summary>
        /// Sets only the connection. Work mode, depths and log keep their current values, so on a
        /// new instance Clear deletes nothing because both depths are still zero.
        /// </summary>
        public void Initialize(string connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            ConnectionString = connectionString;
        }

        public void CreateDB()
        {
            // CreateDB needs a connection string that names a database, since that name is what
            // gets created.
            Constraints.CheckNotNullOrEmpty(DBConnectionString, "DBConnectionString");
            // The catalog is cleared so the connection goes to the server itself, because the
            // database may not exist yet. The name is kept for creation.
            var connectionStringBuilder = new SqlConnectionStringBuilder(DBConnectionString);
            if (String.IsNullOrEmpty(connectionStringBuilder.InitialCatalog))
            {
                throw new ApplicationException("Data base name can't be null");
            }
            var databaseName = connectionStringBuilder.InitialCatalog;
            connectionStringBuilder.InitialCatalog = String.Empty;
            // This connection is opened from the catalog-less string, so it does not need the
            // target database to exist yet.
            using (var connection = OpenConnection(connectionStringBuilder.ToString()))
            {
                if (!IsDataBaseExist(connection))
                {
                    // CreateAndUseDataBase receives the name taken from the original string.
                    // CreateTables then opens its own connection from DBConnectionString, which
                    // still names the catalog, while this server connection remains open.
                    CreateAndUseDataBase(connection, databaseName);
                }
                // Tables are created even when the database already existed. This method does not
                // check for existing tables, so a second run will try to create them again.
                CreateTables();
            }
        }

        public bool CheckDB(out bool canCreate)
        {
            // canCreate is true only when the database is missing, or when none of the checked
            // tables exist. A partial table set cannot be created over, so it reports false.
            if (!IsDataBaseExist())
            {
                canCreate = true;
                return false;
            }

            bool allTablesExists;        
            // CheckTables opens a separate connection and reports both whether every table exists
            // and whether any exists.
            if (!CheckTables(out allTablesExists))
            {
                // Example: with the database present but none of the checked tables, the out value
                // is false, so canCreate is true. With three of the eight tables present, it is
                // true, so canCreate is false.
                canCreate = !allTablesExists;
                return false;
            }
            canCreate = false;
            // Only a complete table set reaches the column check, and its result becomes the
            // return value. canCreate is false because the tables already exist.
            return CheckTableStructure();
        }

        public void RegisterDataKeeper(Guid keeperID)
        {
            // Keeper rows are keyed by the Guid. An empty Guid is rejected so it never becomes a
            // keeper name.
            if (keeperID == Guid.Empty)
            {
                throw new ArgumentException("Keeper ID == Guid.Empty");
            }
            // The connection lives only for this call; the keeper ID stored in the field is the
            // only state kept afterwards.
            using (var conneсtion = OpenConnection())
            {
                using (var command = new SqlCommand(String.Empty, conneсtion))
                {
                    // The Guid is placed in the text in its default string form, the same form the
                    // INSERT below uses for KeeperName.
                    command.CommandText = String.Format("SELECT IDKeeper FROM Keeper WHERE KeeperName = '{0}';", keeperID);
                    var readeObject = command.ExecuteScalar();
                    // The keeper is looked up first and inserted only if absent, so calling this
                    // again for the same Guid reuses its ID. @@IDENTITY returns the new IDKeeper.
                    if (CheckValueNull(readeObject))
                    {
                        // The INSERT and the SELECT @@IDENTITY run as one batch, so ExecuteScalar
                        // returns the IDKeeper of the row just added.
                        command.CommandText = String.Format("INSERT INTO Keeper(KeeperName) VALUES('{0}') SELECT @@IDENTITY AS 'Identity'", keeperID);
                        readeObject = command.ExecuteScalar();
                    }
                    // Every later tag, point and property call uses this ID. Until it is set it
                    // holds DefaultValue.UndefainedInt.
                    _keeperID = Convert.ToInt32(readeObject);
                }
            }
        }

        /// <summary>
        /// Must run after RegisterDataKeeper and before InsertTag. It loads this keeper's saved
        /// tags into name-keyed caches, and duplicate tag names in the database make Add throw. The
        /// ODB cache is built only in ODB mode.
        /// </summary>
        public void PrepareForInsertTags()
        {
            // An ID below zero is rejected with an ApplicationException that carries no message.
            if (_keeperID< 0)
            {
                throw new ApplicationException();
            }
            // The empty prefix reads the main table set, loading each tag with every stored
            // attribute.
            List<KeeperTag> savedTags = GetKeeperTags(_keeperID, string.Empty);
            // The cache is rebuilt from scratch on each call and replaces any earlier one.
            _keeperTags = new Dictionary<string, KeeperTag>();
            for (int i = 0; i < savedTags.Count; i++)
            {
                _keeperTags.Add(savedTags[i].Name, savedTags[i]);
            }

            if (_workMode== KeeperWorkMode.ODB)
            {
                // In Standart mode this block is skipped, so the ODB cache keeps whatever it held
                // before, which on a new instance is null.
                List<KeeperTag> savedODBTags = GetKeeperTags(_keeperID, SQLQueryText11.ODBPrefix);
                _odbKeeperTags = new Dictionary<string, KeeperTag>();
                for (int i = 0; i < savedODBTags.Count; i++)
                {
                    _odbKeeperTags.Add(savedODBTags[i].Name, savedODBTags[i]);
                }
            }
        }

        /// <summary>
        /// Creates the tag and its saved attributes, or updates Code and attribute type and trend
        /// on an existing one, and fills in the IDs and last point on savedTag. It always returns
        /// true; database errors are thrown as DBQueryException.
        /// </summary>
        public bool InsertTag(KeeperTag savedTag)
        {
            if (_keeperID == DefaultValue.UndefainedInt)
            {
                throw new ArgumentException("Keeper not registered");
            }
            // A null cache means PrepareForInsertTags has not run for this instance.
            if (_keeperTags == null)
            {
                throw new ApplicationException();
            }
            Constraints.CheckNotNull(savedTag, "savedTag");
            bool status = true;
            // One connection and one command serve every statement below. No transaction is used,
            // so statements that ran before an error stay applied.
            using (var connection = OpenConnection())
            {
                using (var command = new SqlCommand(String.Empty, connection))
                {
                    try
                    {
                        // Whether a tag is new is decided from the cache built by
                        // PrepareForInsertTags, not by querying the database.
                        if (!_keeperTags.ContainsKey(savedTag.Name))
                        {
                            // The INSERT and the SELECT @@IDENTITY form one batch, and
                            // ExecuteScalar returns the new IDtag.
                            command.CommandText = String.Format("INSERT INTO Tag (Name, Code, IDKeeper) VALUES ('{0}','{1}','{2}') SELECT @@IDENTITY AS 'Identity'",
                                                                        EscapeSqlText(savedTag.Name), EscapeSqlText(savedTag.Code), _keeperID);

                            savedTag.ID = Convert.ToInt32(command.ExecuteScalar());
                            // A freshly inserted tag has no points yet, so the next write takes
                            // the first-write path for it.
                            savedTag.IDLastPoint = DefaultValue.UndefainedInt;

                            // Only attributes marked IsSave get rows and IDs; the rest keep
                            // whatever ID they had.
                            for (int i = 0; i < savedTag.AttributesCount; i++)
                            {
                                if (savedTag[i].IsSave)
                                {
                                    command.CommandText = String.Format("INSERT INTO Attribute (IDtag, Name, Trend, Type) VALUES ('{0}','{1}','{2}','{3}') SELECT @@IDENTITY AS 'Identity'",
                                                                        savedTag.ID, EscapeSqlText(savedTag[i].Name), Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type));
                                    // The new IDattr is read from the identity result of the same
                                    // batch.
                                    savedTag[i].ID = ReadInt32Value(command);
                                }
                            }
                        }
                        else
                        {
                            var readTagInfo = _keeperTags[savedTag.Name];
                            // The stored ID replaces any ID the caller put on savedTag.
                            savedTag.ID = readTagInfo.ID;

                            // Code is written only when it differs from the cached value. The new
                            // value goes in as a parameter.
                            if (!readTagInfo.Code.Equals(savedTag.Code))
                            {
                                command.CommandText = String.Format("UPDATE Tag SET Code = @Code WHERE IDtag = {0}", readTagInfo.ID);
                                // The @Code parameter stays attached to the command for the rest
                                // of the call; none of the later main-set statements refer to it.
                                command.Parameters.Add(new SqlParameter("@Code",savedTag.Code));
                                command.ExecuteNonQuery();
                            }

                            // The IDKeeper filter stops the tag ID from matching a row that
                            // belongs to another keeper.
                            command.CommandText = String.Format("SELECT IDlastpoint FROM Tag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                            var readObject = command.ExecuteScalar();
                            // The last point is read from the database rather than the cache, so
                            // points written since PrepareForInsertTags are picked up.
                            if (CheckValueNull(readObject)) savedTag.IDLastPoint = DefaultValue.UndefainedInt; else savedTag.IDLastPoint = Convert.ToInt64(readObject);

                            for (int i = 0; i < savedTag.AttributesCount; i++)
                            {
                                if (savedTag[i].IsSave)
                                {
                                    KeeperTagAttribute readAttribute;
                                    // The attribute is matched by name. A name with no stored
                                    // match leaves readAttribute null and is handled below as a
                                    // new attribute.
                                    readTagInfo.GetAttributeByName(savedTag[i].Name, out readAttribute);

                                    if (readAttribute != null)
                                    {
                                        savedTag[i].ID = readAttribute.ID;

                                        // Only Type and IsTrend are compared. The name is the
                                        // match key, so it is never changed here.
                                        if (readAttribute.Type != savedTag[i].Type || readAttribute.IsTrend != savedTag[i].IsTrend)
                                        {
                                            command.CommandText = String.Format("UPDATE Attribute SET Trend = {0}, Type = {1} WHERE IDattr = {2}",
                                                                                Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type), savedTag[i].ID);
                                            command.ExecuteNonQuery();
                                        }
                                    }
                                    else
                                    {
                                        // An attribute that is new on an existing tag is inserted
                                        // with the same statement used for a new tag.
                                        command.CommandText = String.Format("INSERT INTO Attribute (IDtag, Name, Trend, Type) VALUES ('{0}','{1}','{2}','{3}') SELECT @@IDENTITY AS 'Identity'",
                                                                            savedTag.ID, EscapeSqlText(savedTag[i].Name), Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type));
                                        savedTag[i].ID = ReadInt32Value(command);
                                    }
                                }
                            }
                        }

                        // In ODB mode this overwrites ID and IDLastPoint with the ODBTag values,
                        // so savedTag leaves this method carrying the ODB tag ID.
                        if (_workMode == KeeperWorkMode.ODB)
                        {
                            // Reaching ODB mode without a PrepareForInsertTags call made in ODB
                            // mode leaves this cache null.
                            if (_odbKeeperTags == null)
                            {
                                throw new ApplicationException();
                            }
                            // Whether the tag exists in the ODB set is decided on its own, so a
                            // tag can be new here and old in the main set, or the other way round.
                            if (!_odbKeeperTags.ContainsKey(savedTag.Name))
                            {
                                command.CommandText = String.Format("INSERT INTO ODBTag (Name, Code, IDKeeper) VALUES ('{0}','{1}','{2}') SELECT @@IDENTITY AS 'Identity'",
                                                                        EscapeSqlText(savedTag.Name), EscapeSqlText(savedTag.Code), _keeperID);

                                savedTag.ID = Convert.ToInt32(command.ExecuteScalar());
                                savedTag.IDLastPoint = DefaultValue.UndefainedInt;

                                for (int i = 0; i < savedTag.AttributesCount; i++)
                                {
                                    if (savedTag[i].IsSave)
                                    {
                                        command.CommandText = String.Format("INSERT INTO ODBAttribute (IDtag, Name, Trend, Type) VALUES ('{0}','{1}','{2}','{3}') SELECT @@IDENTITY AS 'Identity'",
                                                                            savedTag.ID, EscapeSqlText(savedTag[i].Name), Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type));
                                        savedTag[i].ID = ReadInt32Value(command);
                                    }
                                }
                            }
                            else
                            {
                                var readTagInfo = _odbKeeperTags[savedTag.Name];
                                savedTag.ID = readTagInfo.ID;
                                if (!readTagInfo.Code.Equals(savedTag.Code))
                                {
                                    command.CommandText = String.Format("UPDATE ODBTag SET Code = @Code WHERE IDtag = {0}", readTagInfo.ID);
                                    // Clears the @Code that the main-set branch may already have
                                    // added, so the command carries a single @Code parameter.
                                    command.Parameters.Clear();
                                    command.Parameters.Add(new SqlParameter("@Code", savedTag.Code));
                                    command.ExecuteNonQuery();
                                }

                                // The last point is read from the ODB tag row, so IDLastPoint now
                                // holds the ODB value.
                                command.CommandText = String.Format("SELECT IDlastpoint FROM ODBTag WHERE IDTag = {0} AND IDKeeper = {1}", savedTag.ID, _keeperID);
                                var readObject = command.ExecuteScalar();
                                if (CheckValueNull(readObject)) savedTag.IDLastPoint = DefaultValue.UndefainedInt; else savedTag.IDLastPoint = Convert.ToInt64(readObject);


                                for (int i = 0; i < savedTag.AttributesCount; i++)
                                {
                                    if (savedTag[i].IsSave)
                                    {
                                        KeeperTagAttribute readAttribute;
                                        readTagInfo.GetAttributeByName(savedTag[i].Name, out readAttribute);
                                        if (readAttribute != null)
                                        {
                                            if (readAttribute.Type != savedTag[i].Type || readAttribute.IsTrend != savedTag[i].IsTrend)
                                            {
                                                command.CommandText = String.Format("UPDATE ODBAttribute SET Trend = {0}, Type = {1} WHERE IDattr = {2}",
                                                                                    Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type), readAttribute.ID);
                                                command.ExecuteNonQuery();
                                            }
                                            // Attribute IDs are also overwritten with the ODB row
                                            // IDs, in line with the tag ID.
                                            savedTag[i].ID = readAttribute.ID;
                                        }
                                        else
                                        {
                                            command.CommandText = String.Format("INSERT INTO ODBAttribute (IDtag, Name, Trend, Type) VALUES ('{0}','{1}','{2}','{3}') SELECT @@IDENTITY AS 'Identity'",
                                                                                savedTag.ID, EscapeSqlText(savedTag[i].Name), Convert.ToInt32(savedTag[i].IsTrend), Convert.ToInt32(savedTag[i].Type));
                                            savedTag[i].ID = ReadInt32Value(command);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (DbException dbEx)
                    {
                        // Only DbException is wrapped, together with the statement that was
                        // running. Other exception types pass through unchanged.
                        throw new DBQueryException(String.Format("{0}; CommandText: {1} ", dbEx.Message, command.CommandText), dbEx);
                    }
                }
            }
            return status;
        }

        public int GetKeeper(Guid keeperID)
        {
            var emptyGuid = Guid.Empty;
            // Unlike RegisterDataKeeper, this never creates a keeper; an unknown Guid throws
            // NotFoundException.
            if (emptyGuid.Equals(keeperID))
            {
                throw new ArgumentException("Keeper ID can't be empty");
            }
            int keeperIDValue;
            using (var connection = OpenConnection())
            {
                // The Guid is sent as a parameter, so it is compared with KeeperName as a
                // uniqueidentifier rather than as text.
                using (var command = new SqlCommand("SELECT IDKeeper FROM Keeper WHERE KeeperName = @KeeperName", connection))
                {
                    command.Parameters.Add(new SqlParameter("@KeeperName", keeperID));
                    object value = command.ExecuteScalar();
                    if (CheckValueNull(value))
                    {
                        throw new NotFoundException(string.Format("Keeper {0} not found", keeperID));
                    }
                    // The stored IDKeeper is converted to int, the type CheckTableStructure
                    // requires for that column.
                    keeperIDValue = Convert.ToInt32(value);
                }
            }
            return keeperIDValue;
        }

        public Dictionary<Guid, int> GetKeeperList()
        {
            var keeperList = new Dictionary<Guid, int>();
            using (var conneсtion = OpenConnection())
            {
                // All keeper rows are read into memory through a DataSet before the dictionary is
                // built.
                using (var dataAdapter = new SqlDataAdapter("SELECT * FROM Keeper", conneсtion))
                {
                    using (var dataSet = new DataSet())
                    {
                        dataAdapter.Fill(dataSet);
                        // Two rows with the same KeeperName would make Dictionary.Add throw
                        // ArgumentException.
                        for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                        {
                            // KeeperName is cast directly to Guid and IDKeeper to int, so the
                            // column types must match what CheckTableStructure expects.
                            keeperList.Add((Guid)dataSet.Tables[0].Rows[i]["KeeperName"], (int)dataSet.Tables[0].Rows[i]["IDKeeper"]);
                        }
                    }
                }
            }
            // Returns an empty dictionary when no keeper has been registered.
            return keeperList;
        }

        /// <summary>
        /// Returns the tags of all keepers, each with all stored attributes marked IsSave. Tags are
        /// read first and attributes afterwards, because only one reader is open on the connection
        /// at a time.
        /// </summary>
        public IEnumerable<KeeperTag> GetTagsEnumerator()
        {
            // As an iterator, nothing runs until the first MoveNext. The connection then stays
            // open across every yield until enumeration ends or the enumerator is disposed.
            using (var connection = OpenConnection())
            {
                using (var command = new SqlCommand("SELECT IDtag, Name, Code FROM Tag", connection))
                {
                    var readTags = new List<KeeperTag>();
                    using (var tagReader = command.ExecuteReader())
                    {
                        if (tagReader != null)
                        {
                            while (tagReader.Read())
                            {
                                KeeperTag keeperTag = new KeeperTag();
                                keeperTag.ID = tagReader.GetInt32(0);
                                keeperTag.Name = tagReader.GetString(1);
                                keeperTag.Code = tagReader.GetString(2);
                                readTags.Add(keeperTag);
                            }
                        }
                    }
                    // The same command object is reused, and its text is replaced for each tag's
                    // attribute query.
                    for (int i = 0; i < readTags.Count; i++)
                    {
                        KeeperTag keeperTag = readTags[i];
                        command.CommandText = string.Format("SELECT IDattr, Name, Trend, Type  FROM Attribute WHERE IDTag = {0}", keeperTag.ID);
                        using (var attrReader = command.ExecuteReader())
                        {
                            if (attrReader != null)
                            {
                                while (attrReader.Read())
                                {
                                    KeeperTagAttribute keeperTagAttributeInfo = new KeeperTagAttribute();
                                    keeperTagAttributeInfo.ID = attrReader.GetInt32(0);
                                    keeperTagAttributeInfo.Name = attrReader.GetString(1);
                                    keeperTagAttributeInfo.IsTrend = attrReader.GetBoolean(2);
                                    keeperTagAttributeInfo.IsSave = true;
                                    // The stored integer is cast to KeeperValueType without a
                                    // range check.
                                    keeperTagAttributeInfo.Type = (KeeperValueType)attrReader.GetInt32(3);
                                    bool status;
                                    keeperTag.AddAttribute(keeperTagAttributeInfo, out status);
                                }
                            }
                        }
                        // Each tag is yielded as soon as its attributes are loaded, so a consumer
                        // gets tags one at a time while the connection is still open.
                        yield return keeperTag;
                    }
                }
            }
        }

        public IEnumerable<KeeperTag> GetTagsEnumerator(int keeperID)
        {
            // Zero is rejected as well as negative values.
            if (keeperID <= 0)
            {
                throw new ArgumentOutOfRangeException("keeperID", keeperID, "Keeper ID can't be small than zero");
            }
            // Unlike the parameterless overload, the whole list is read and the connection closed
            // before the first yield. Because this is an iterator, the keeperID check also runs
            // only on the first MoveNext, not when the method is called.
            List<KeeperTag> tags = GetKeeperTags(keeperID, string.Empty);
            for (int i = 0; i < tags.Count; i++)
            {
                yield return tags[i];
            }
        }

        /// <summary>
        /// tablePrefix chooses the table set: empty for the main set, SQLQueryText11.ODBPrefix for
        /// ODB.
        /// </summary>
        private List<KeeperTag> GetKeeperTags(int keeperID, string tablePrefix)
        {
            var tagsList = new List<KeeperTag>();
            using (var connection = OpenConnection())
            {
                // The keeper ID fills {0} and the prefix fills {1}. With an empty prefix and
                // keeper 7, this gives SELECT IDTag, Name, Code FROM Tag WHERE IDKeeper = 7.
                using (var command = new SqlCommand(string.Format("SELECT IDTag, Name, Code FROM {1}Tag WHERE IDKeeper = {0}", keeperID, tablePrefix), connection))
                {
                    using (var tagReader = command.ExecuteReader())
                    {
                        if (tagReader != null)
                        {
                            while (tagReader.Read())
                            {
                                KeeperTag keeperTag = new KeeperTag();
                                keeperTag.ID = tagReader.GetInt32(0);
                                keeperTag.Name = tagReader.GetString(1);
                                keeperTag.Code = tagReader.GetString(2);
                                tagsList.Add(keeperTag);
                            }
                        }
                    }
                    // Runs one attribute query per tag after the tag reader is disposed, so 5 tags
                    // cost 6 round trips in all.
                    for (int i = 0; i < tagsList.Count; i++)
                    {
                        KeeperTag keeperTag = tagsList[i];
                        command.CommandText = string.Format("SELECT IDattr, Name, Trend, Type  FROM {1}Attribute WHERE IDTag = {0}", keeperTag.ID, tablePrefix);
                        using (var attrReader = command.ExecuteReader())
                        {
                            if (attrReader != null)
                            {
                                while (attrReader.Read())
                                {
                                    KeeperTagAttribute keeperTagAttributeInfo = new KeeperTagAttribute();
                                    keeperTagAttributeInfo.ID = attrReader.GetInt32(0);
                                    keeperTagAttributeInfo.Name = attrReader.GetString(1);
                                    keeperTagAttributeInfo.IsTrend = attrReader.GetBoolean(2);
                                    // Every loaded attribute is marked IsSave because it came from
                                    // a stored row, which makes InsertTag treat it as a stored
                                    // attribute.
                                    keeperTagAttributeInfo.IsSave = true;
                                    keeperTagAttributeInfo.Type = (KeeperValueType)attrReader.GetInt32(3);
                                    bool status;
                                    keeperTag.AddAttribute(keeperTagAttributeInfo,out status);
                                }
                            }
                        }
                    }
                }
            }
            return tagsList;
        }

        public void WritePoint(List<StorageSavedData> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            // An empty list does nothing, not even pruning.
            if (points.Count == 0)
            {
                return;
            }

           
                    // All records go to the main tables first. In ODB mode the same records are
                    // then written again to the ODB tables on the same connection.
                    using (var conneсtion = OpenConnection())
                    {
                        // Records are written in list order. Each one gets its own transaction
                        // inside the private WritePoint.
                        for (int i = 0; i < points.Count; i++)
                        {
                            // The empty prefix selects the main tables and the IDLastPoint field
                            // of each tag.
                            WritePoint(string.Empty, conneсtion, points[i]);
                        }

                        if (_workMode == KeeperWorkMode.ODB)
                        {
                            for (int i = 0; i < points.Count; i++)
                            {
                                // The ODB pass uses the same StorageSavedData objects.
                                // savedData.Tag.IDTag is used unchanged, while the last point
                                // comes from IDLastPointODB.
                                WritePoint(SQLQueryText11.ODBPrefix, conneсtion, points[i]);
                            }
                        }

                        // Pruning errors are logged and not rethrown, so a failed cleanup never
                        // makes a successful write look failed.
                        if (_canDelete)
                        {
                            try
                            {
                                // This new command has no transaction, because each record's
                                // transaction has already committed by this point.
                                using (SqlCommand sqlCommand = new SqlCommand(String.Empty, conneсtion))
                                {
                                    // The number of records written is used as the prune batch
                                    // size, with a minimum of 100 (see Clear).
                                    Clear(sqlCommand, points.Count);
                                }
                            }
                            catch (DbException e)
                            {
                                // Only DbException is caught here. Any other error from pruning
                                // still reaches the caller, even though the writes are committed.
                                WriteMessageToLog(e);
                            }
                        }
                    }
            
        }

        public void PrepareForWrite(List<TagInfo> tagInfo)
        {
            if (tagInfo == null)
            {
                throw new ArgumentNullException("tagInfo");
            }

            // One connection and one transaction cover every tag in the list.
            using (var connection = OpenConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    // The transaction is passed to the command, as SqlClient requires for commands
                    // on a connection that has an open local transaction.
                    using (var command = new SqlCommand(String.Empty, connection, transaction))
                    {
                        try
                        {
                            // An empty list commits an empty transaction and changes nothing.
                            for (int i = 0; i < tagInfo.Count; i++)
                            {
                                // Tags that have no last point yet are skipped; their non-trend
                                // rows are created on the first write. For the others, every
                                // non-trend attribute gets a row at the last point, or has its
                                // Code refreshed if the row already exists.
                                if (tagInfo[i].IDLastPoint != DefaultValue.UndefainedInt)
                                {
                                    // Only non-trend attributes are touched here. Trend values
                                    // belong to individual points and are left alone.
                                    foreach (var attr in tagInfo[i].KeeperTagInfo.NoTrendAttributeEnumerator)
                                    {
                                        // Counts the rows for this attribute at the tag's last
                                        // point to decide between an insert and a Code update.
                                        command.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE IDAttr = {1} AND IDPoint = {2}",
                                            WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPoint);
                                        var count = Convert.ToInt32(command.ExecuteScalar());
                                        if (count == 0)
                                        {
                                            // Missing rows get placeholder values: the current
                                            // local time for DateTime, 0 for Integer and Float,
                                            // and an empty string for String. Types without a case
                                            // here leave the previous CommandText in place.
                                            var convertParamString = _storageTool.ConvertDateTimeToString(DateTime.Now);
                                            // The DateTime case writes the same time string to
                                            // Timestamp, Value and EditedValue.
                                            switch (attr.Type)
                                            {                                                
                                                case KeeperValueType.DateTime:
                                                    command.CommandText = string.Format("INSERT INTO ValueDateTime(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}','{3}','{4}','{5}')",
                                                        attr.ID, tagInfo[i].IDLastPoint, convertParamString, EscapeSqlText(tagInfo[i].Code), convertParamString, convertParamString);
                                                    break;
                                                case KeeperValueType.Integer:
                                                case KeeperValueType.Float:
                                                    // Integer and Float use one statement shape; only
                                                    // the table name, taken from the type, differs.
                                                    command.CommandText = string.Format("INSERT INTO {0}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({1},{2},'{3}','{4}',0,0)",
                                                        WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPoint, convertParamString, EscapeSqlText(tagInfo[i].Code));
                                                    break;
                                                case KeeperValueType.String:
                                                    command.CommandText = string.Format("INSERT INTO ValueString(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}','{3}','','')",
                                                        attr.ID, tagInfo[i].IDLastPoint, convertParamString, EscapeSqlText(tagInfo[i].Code));
                                                    break;
                                            }
                                            command.ExecuteNonQuery();
                                        }
                                        else
                                        {
                                            // An existing row keeps its values and timestamp; only
                                            // Code is changed to the tag's current Code.
                                            command.CommandText = string.Format("UPDATE {0} SET Code = '{1}' WHERE IDAttr = {2} AND IDPoint = {3}",
                                                        WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), EscapeSqlText(tagInfo[i].Code), attr.ID, tagInfo[i].IDLastPoint);
                                           command.ExecuteNonQuery();
                                        }
                                    }

                                    // This is reached only after the main-set work for the same
                                    // tag, inside the same transaction.
                                    if (_workMode == KeeperWorkMode.ODB)
                                    {
                                        // The ODB last point is checked separately. A tag can have
                                        // a main last point without an ODB one, for example when
                                        // ODB mode was enabled later.
                                        if (tagInfo[i].IDLastPointODB != DefaultValue.UndefainedInt)
                                        {
                                            foreach (var attr in tagInfo[i].KeeperTagInfo.NoTrendAttributeEnumerator)
                                            {
                                                // The ODB table name here is the literal text ODB
                                                // placed before the value table name, not
                                                // SQLQueryText11.ODBPrefix.
                                                command.CommandText = string.Format("SELECT COUNT(*) FROM ODB{0} WHERE IDAttr = {1} AND IDPoint = {2}",
                                                    WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPointODB);
                                                var count = Convert.ToInt32(command.ExecuteScalar());
                                                if (count == 0)
                                                {
                                                    var convertParamString = _storageTool.ConvertDateTimeToString(DateTime.Now);
                                                    switch (attr.Type)
                                                    {                                                       
                                                        case KeeperValueType.DateTime:
                                                            command.CommandText = string.Format("INSERT INTO ODBValueDateTime(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}','{3}','{4}','{5}')",
                                                                attr.ID, tagInfo[i].IDLastPointODB, convertParamString, EscapeSqlText(tagInfo[i].Code), convertParamString, convertParamString);
                                                            break;
                                                        case KeeperValueType.Integer:
                                                        case KeeperValueType.Float:
                                                            command.CommandText = string.Format("INSERT INTO ODB{0}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({1},{2},'{3}','{4}',0,0)",
                                                                WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), attr.ID, tagInfo[i].IDLastPointODB, convertParamString, EscapeSqlText(tagInfo[i].Code));
                                                            break;
                                                        case KeeperValueType.String:
                                                            command.CommandText = string.Format("INSERT INTO ODBValueString(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({0},{1},'{2}','{3}','','')",
                                                                attr.ID, tagInfo[i].IDLastPointODB, convertParamString, EscapeSqlText(tagInfo[i].Code));
                                                            break;
                                                    }
                                                    command.ExecuteNonQuery();
                                                }
                                                else
                                                {
                                                    // As in the main set, an existing ODB row changes
                                                    // only its Code.
                                                    command.CommandText = string.Format("UPDATE ODB{0} SET Code = '{1}' WHERE IDAttr = {2} AND IDPoint = {3}",
                                                        WTStorageTools.GetValueTableName(KeeperVersion, attr.Type), EscapeSqlText(tagInfo[i].Code), attr.ID, tagInfo[i].IDLastPointODB);
                                                    command.ExecuteNonQuery();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // All tags commit together; any database error rolls back every tag in
                            // the list.
                            transaction.Commit();
                        }
                        catch (DbException sqlEx)
                        {
                            // Undoes every insert and update made for every tag in this call
                            // before the error is rethrown in wrapped form.
                            transaction.Rollback();
                            throw new DBQueryException(string.Format("{0} CommandText:{1}",sqlEx.Message,command.CommandText), sqlEx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns early when no keeper is registered, so pruning is always limited to one keeper's
        /// tags.
        /// </summary>
        private void Clear(SqlCommand sqlCommand, int deleteNumber)
        {
            if (_keeperID == DefaultValue.UndefainedInt)
            {
                return;
            }
            // Sets the prune batch size. It is never below 100, so a small write still clears a
            // useful amount: 5 written records give 100, 250 give 250.
            var number = deleteNumber < 100 ? 100 : deleteNumber;
            // The cutoff is the current UTC time minus _keepingDepth days and is compared with
            // TimestampTDS. A depth of 7 keeps the last seven days of points, plus each tag's last
            // point however old it is.
            if (_keepingDepth > 0)
            {
                // SET ROWCOUNT caps this DELETE at number rows, so each call removes at most that
                // many old points and a large backlog is pruned over several calls. A point that
                // is still a tag's IDLastPoint is never deleted: Tag.IDlastpoint references Point
                // with ON DELETE NO ACTION, so deleting it would make the whole statement fail.
                // Value rows go with their points through the ON DELETE CASCADE keys on the value
                // tables. Only tags of this keeper are touched.
                sqlCommand.CommandText = string.Format("SET ROWCOUNT {0}; DELETE FROM Point FROM Point AS P INNER JOIN Tag AS T ON T.IDTag = P.IDTag WHERE P.TimestampTDS < '{1}' AND P.IDtag IN (SELECT IDTag FROM Tag WHERE IDKeeper = {2}) AND T.IDLastPoint <>  P.IDPoint",
                    number, _storageTool.ConvertDateTimeToString(DateTime.UtcNow.AddDays(-1 * _keepingDepth)), _keeperID);
                // The number of deleted rows is not read. Any remaining old points are left for
                // later calls.
                sqlCommand.ExecuteNonQuery();
            }
            // ODB pruning also depends on the work mode, so the ODB depth has no effect in
            // Standart mode.
            if (_workMode == KeeperWorkMode.ODB)
            {
                if (_keepingDepthODB > 0)
                {
                    // This is the same pruning for the ODB table set, using its own depth,
                    // _keepingDepthODB. The two sets can keep history for different lengths of
                    // time.
                    sqlCommand.CommandText = string.Format("SET ROWCOUNT {0}; DELETE FROM ODBPoint FROM ODBPoint AS P INNER JOIN ODBTag AS T ON T.IDTag = P.IDTag WHERE P.TimestampTDS < '{1}' AND P.IDtag IN (SELECT IDTag FROM ODBTag WHERE IDKeeper = {2}) AND T.IDLastPoint <>  P.IDPoint",
                        number, _storageTool.ConvertDateTimeToString(DateTime.UtcNow.AddDays(-1 * _keepingDepthODB)), _keeperID);
                    sqlCommand.ExecuteNonQuery();
                }
            }
        }

        private void WritePoint(string tablePrefix, SqlConnection sqlConnection,StorageSavedData savedData)
        {
            // A record with no samples is skipped. The branches below read Points[0] and would
            // fail on an empty list.
            if (savedData.Points.Count == 0)
            {
                return;
            }
            // There is one transaction per tag and table set. A failure rolls back only that tag's
            // write; tags already committed in the same call stay written.
            using (var transaction = sqlConnection.BeginTransaction())
            {
                using (var command = new SqlCommand(String.Empty, sqlConnection, transaction))
                {
                    try
                    {
                        // Collects the statements for one batch. It is replaced with a new builder
                        // after each send, not cleared.
                        StringBuilder sbQuery = new StringBuilder();
                        // Trend tags get a new Point row for every incoming sample. Non-trend tags
                        // keep a single Point row per tag that is rewritten in place (see the else
                        // branch).
                        if (savedData.Tag.KeeperTagInfo.IsTrend)
                        {
                            // Stays 0 only if Points is empty, and the early return above rules
                            // that out.
                            long idPoint = 0;
                            // This is the tag's last point in the table set being written, taken
                            // from IDLastPoint or IDLastPointODB. It decides whether the non-trend
                            // values below are inserted or moved.
                            var currentId = string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB;
                            // Each sample's Point insert runs before its trend values, so those
                            // values can reference the sample's own IDpoint.
                            for (int i = 0; i < savedData.Points.Count; i++)
                            {
                                command.CommandText = String.Format("INSERT INTO {0}Point(IDtag, Timestamp, TimestampTDS, Quality) VALUES ({1},'{2}','{3}','{4}') SELECT @@IDENTITY AS 'Identity'",
                                    tablePrefix, savedData.Tag.IDTag, _storageTool.ConvertDateTimeToString(savedData.Points[i].TimeStamp), _storageTool.ConvertDateTimeToString(savedData.Points[i].TimeStampWT),
                                    savedData.Points[i].Quality.ToString(_numberInfo));
                                // idPoint ends up as the ID of the last sample inserted. The
                                // non-trend values and the tag's IDlastpoint are tied to that
                                // point.
                                idPoint = Convert.ToInt64(command.ExecuteScalar());

                                sbQuery = new StringBuilder();
                                // These are this sample's trend values. The non-trend values in
                                // savedData.Attributes are written once per record, below.
                                for (int j = 0; j < savedData.Points[i].TrendAttribute.Count; j++)
                                {
                                    // Each trend value is stored with its own sample's timestamp
                                    // and the tag's current Code. Value and EditedValue start out
                                    // equal.
                                    sbQuery.AppendLine(string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({2},{3},'{4}','{5}','{6}','{6}')",
                                                tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Points[i].TrendAttribute[j].Type),
                                                savedData.Points[i].TrendAttribute[j].AttributeID, idPoint, _storageTool.ConvertDateTimeToString(savedData.Points[i].TimeStamp),
                                                EscapeSqlText(savedData.Tag.Code), EscapeSqlText(savedData.Points[i].TrendAttribute[j].Value)));
                                    // Statements are joined with line breaks and run as one batch
                                    // once the text passes MaxQueryLength. A batch can therefore
                                    // exceed 32000 characters by one statement. The builder is
                                    // reset after each flush.
                                    if (sbQuery.Length > MaxQueryLength)
                                    {
                                        command.CommandText = sbQuery.ToString();
                                        command.ExecuteNonQuery();
                                        sbQuery = new StringBuilder();
                                    }
                                }

                                // Sends the rest of this sample's trend statements before the next
                                // sample gets its Point row.
                                if (sbQuery.Length > 0)
                                {
                                    command.CommandText = sbQuery.ToString();
                                    command.ExecuteNonQuery();
                                }
                            }

                            // The builder is reset so the non-trend statements start a new batch.
                            sbQuery = new StringBuilder();
                            // If the tag has no last point yet, this is the first write of its
                            // non-trend values, so they are inserted under the newest point.
                            if (currentId == DefaultValue.UndefainedInt)
                            {
                                // With three samples, for example, these rows go under the third
                                // sample's IDpoint but carry the first sample's timestamp.
                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                    sbQuery.AppendLine(string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({2},{3},'{4}','{5}','{6}','{6}')",
                                                        tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type),
                                                        savedData.Attributes[i].AttributeID, idPoint, _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp),
                                                        EscapeSqlText(savedData.Tag.Code), EscapeSqlText(savedData.Attributes[i].Value)));
                                    if (sbQuery.Length > MaxQueryLength)
                                    {
                                        command.CommandText = sbQuery.ToString();
                                        command.ExecuteNonQuery();
                                        sbQuery = new StringBuilder();
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                   // Otherwise the existing non-trend rows are moved from the old
                                   // last point to the new one by rewriting their IDpoint. Each
                                   // attribute keeps exactly one row, always attached to the tag's
                                   // last point. These rows use the first sample's timestamp,
                                   // Points[0], not the last one.
                                   sbQuery.AppendLine(string.Format("UPDATE {0}{1} SET Timestamp = '{2}' , Value = '{3}' , EditedValue = '{3}' , IDpoint = {4} WHERE IDpoint = {5} AND IDattr = {6}",
                                                        tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type),
                                                        _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp), EscapeSqlText(savedData.Attributes[i].Value), idPoint,
                                                        currentId, savedData.Attributes[i].AttributeID));
                                    if (sbQuery.Length > MaxQueryLength)
                                    {
                                        command.CommandText = sbQuery.ToString();
                                        command.ExecuteNonQuery();
                                        sbQuery = new StringBuilder();
                                    }
                                }
                            }
                            // Sends whatever remains of the non-trend batch.
                            if (sbQuery.Length > 0)
                            {
                                command.CommandText = sbQuery.ToString();
                                command.ExecuteNonQuery();
                            }

                            // The tag row is pointed at the newest point only after its value rows
                            // are written, and all of this happens in one transaction. The cached
                            // ID in savedData.Tag is updated afterwards so the next call takes the
                            // update path.
                            command.CommandText = string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", tablePrefix, idPoint, savedData.Tag.IDTag);
                            // Runs inside the record's transaction, so a failure here also rolls
                            // back the Point and value rows written above.
                            command.ExecuteNonQuery();
                            if (string.IsNullOrEmpty(tablePrefix))
                            {
                                savedData.Tag.IDLastPoint = idPoint;
                            }
                            else
                            {
                                savedData.Tag.IDLastPointODB = idPoint;
                            }
                        }
                        else
                        {
                            // True when the tag has no last point in the table set being written,
                            // which means the single Point row for this non-trend tag still has to
                            // be created.
                            var idLastPointCurrentWorkMode = string.IsNullOrEmpty(tablePrefix) ?
                                savedData.Tag.IDLastPoint == DefaultValue.UndefainedInt : savedData.Tag.IDLastPointODB == DefaultValue.UndefainedInt;
                            if (idLastPointCurrentWorkMode)
                            {
                                // The single Point row takes its timestamps and quality from the
                                // first sample.
                                command.CommandText = String.Format("INSERT INTO {0}Point(IDtag, Timestamp, TimestampTDS, Quality) VALUES ({1},'{2}','{3}','{4}') SELECT @@IDENTITY AS 'Identity'",
                                    tablePrefix, savedData.Tag.IDTag, _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp), _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStampWT),
                                    savedData.Points[0].Quality.ToString(_numberInfo));
                                if (string.IsNullOrEmpty(tablePrefix))
                                {
                                    // ExecuteScalar returns the @@IDENTITY of the new Point row.
                                    // It is stored on the tag before the UPDATE text is built,
                                    // because that text embeds the ID.
                                    savedData.Tag.IDLastPoint = Convert.ToInt64(command.ExecuteScalar());
                                    // The tag update is the first statement in the batch, ahead of
                                    // the value inserts that reference the same point.
                                    sbQuery.AppendLine(string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}", 
                                        tablePrefix, savedData.Tag.IDLastPoint, savedData.Tag.IDTag));
                                }
                                else
                                {
                                    savedData.Tag.IDLastPointODB = Convert.ToInt64(command.ExecuteScalar());
                                    sbQuery.AppendLine(string.Format("UPDATE {0}Tag SET IDlastpoint = {1} WHERE IDtag = {2}",
                                        tablePrefix, savedData.Tag.IDLastPointODB, savedData.Tag.IDTag));
                                }

                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                    // Non-trend tags store only the first sample, Points[0]. Any
                                    // further samples in the same record are not written.
                                    sbQuery.AppendLine(string.Format("INSERT INTO {0}{1}(IDattr, IDpoint, Timestamp, Code, Value, EditedValue) VALUES({2},{3},'{4}','{5}','{6}','{6}')",
                                                        tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type),
                                                        savedData.Attributes[i].AttributeID, string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB,
                                                        _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp), EscapeSqlText(savedData.Tag.Code), EscapeSqlText(savedData.Attributes[i].Value)));
                                    if (sbQuery.Length > MaxQueryLength)
                                    {
                                        command.CommandText = sbQuery.ToString();
                                        command.ExecuteNonQuery();
                                        sbQuery = new StringBuilder();
                                    }
                                }
                                // Sends the remaining inserts, together with the tag update if no
                                // earlier flush has sent it.
                                if (sbQuery.Length != 0)
                                {
                                    command.CommandText = sbQuery.ToString();
                                    command.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                // After the first write, the same Point row and its value rows are
                                // overwritten, so a non-trend tag keeps only its latest state.
                                sbQuery.AppendLine(string.Format("UPDATE {0}Point SET Timestamp = '{1}' , TimestampTDS = '{2}' , Quality = '{3}' WHERE IDpoint = {4}",
                                                   tablePrefix, _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp), _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStampWT),
                                                   savedData.Points[0].Quality.ToString(_numberInfo), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB));
                                // The WHERE matches only existing rows at the last point. An
                                // attribute with no row there is not created by this loop;
                                // PrepareForWrite inserts such missing rows.
                                for (int i = 0; i < savedData.Attributes.Count; i++)
                                {
                                    sbQuery.AppendLine(string.Format("UPDATE {0}{1} SET Timestamp = '{2}' , Value = '{3}' , EditedValue = '{3}' WHERE IDpoint = {4} AND IDattr = {5}",
                                               tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedData.Attributes[i].Type),
                                               _storageTool.ConvertDateTimeToString(savedData.Points[0].TimeStamp), EscapeSqlText(savedData.Attributes[i].Value), string.IsNullOrEmpty(tablePrefix) ? savedData.Tag.IDLastPoint : savedData.Tag.IDLastPointODB, 
                                               savedData.Attributes[i].AttributeID));
                                    if (sbQuery.Length > MaxQueryLength)
                                    {
                                        command.CommandText = sbQuery.ToString();
                                        command.ExecuteNonQuery();
                                        sbQuery = new StringBuilder();
                                    }
                                }
                                if (sbQuery.Length > 0)
                                {
                                    command.CommandText = sbQuery.ToString();
                                    command.ExecuteNonQuery();
                                }
                            }
                        }
                        // Commit is reached only when every statement for this record has
                        // succeeded.
                        transaction.Commit();
                    }
                    catch (DbException sqlEx)
                    {
                        // A failed rollback is only logged, so the original database error is
                        // still the one wrapped and thrown. CommandText in the message is the
                        // statement or batch that was running.
                        try
                        {
                            // Rollback is attempted once. Its own DbException is logged so that
                            // the original error is the one thrown.
                            transaction.Rollback();
                        }
                        catch (DbException sqlExEx)
                        {
                            WriteMessageToLog(sqlExEx);
                        }
                        throw new DBQueryException(String.Format("{0}; CommandText: {1} ", sqlEx.Message, command.CommandText), sqlEx);
                    }
                }
            }
        }

        /// <summary>
        /// Returns points from beginTime onward in IDPoint order, with each point's values loaded
        /// during enumeration.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime)
        {
            return ReadPoints(
                string.Format("SELECT * FROM Point WHERE IDtag = {0} AND Timestamp >= '{1}' ORDER BY IDPoint ASC",
                tagID, _storageTool.ConvertDateTimeToString(beginTime)));
        }

        /// <summary>
        /// Both bounds are inclusive. A beginTime later than endTime returns no rows.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime)
        {
            return ReadPoints(
                string.Format("SELECT * FROM Point WHERE IDtag = {0} AND ('{1}' <= Timestamp AND Timestamp <= '{2}') ORDER BY IDPoint ASC",
                tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime)));
        }      

        /// <summary>
        /// count goes straight into TOP. With ascending IDPoint order, count 10 returns the ten
        /// lowest-ID points at or after beginTime.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, int count)
        {
            return ReadPoints(
                string.Format("SELECT TOP {0} * FROM Point WHERE IDtag = {1} AND Timestamp >= '{2}' ORDER BY IDPoint ASC",
                count, tagID, _storageTool.ConvertDateTimeToString(beginTime)));
        }

        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count)
        {
            // There is no ORDER BY here, so which count rows TOP returns and in what order is up
            // to SQL Server.
            return ReadPoints(
                string.Format("SELECT TOP {0} * FROM Point WHERE IDTag = {1} AND Timestamp >= '{2}' AND Timestamp <= '{3}'",
                count, tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime)));
        }

        /// <summary>
        /// Sorting is always by IDPoint, never by Timestamp.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count, SortOrder order)
        {
            string sortExpretion;
            switch (order)
            {
                case SortOrder.Ascending:
                    sortExpretion = " ORDER BY IDPoint ASC";
                    break;
                case SortOrder.Descending:
                    sortExpretion = " ORDER BY IDPoint DESC";
                    break;
                // Any other SortOrder leaves the query unordered, with the same effect on TOP as
                // above.
                default:
                    sortExpretion = string.Empty;
                    break;
            }
            return ReadPoints(
                string.Format("SELECT TOP {0} * FROM Point WHERE IDTag = {1} AND Timestamp >= '{2}' AND Timestamp <= '{3}'{4}",
                           count, tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime), sortExpretion));
        }

        public IEnumerable<StorageSavedPoint> ReadPoints(int tagID, DateTime beginTime, DateTime endTime, int count, SortOrder order, bool captureBorder)
        {
            var queryBilder = new StringBuilder(
                String.Format("SELECT TOP {0} * FROM Point WHERE IDTag = {1} AND Timestamp >= '{2}' AND Timestamp <= '{3}'",
                           count, tagID, _storageTool.ConvertDateTimeToString(beginTime), _storageTool.ConvertDateTimeToString(endTime)));
            // Unspecified, the remaining SortOrder value, adds no ORDER BY.
            switch (order)
            {
                case SortOrder.Ascending:
                    queryBilder.Append(" ORDER BY IDPoint ASC");
                    break;
                case SortOrder.Descending:
                    queryBilder.Append(" ORDER BY IDPoint DESC");
                    break;
            }

            // The bounds are ordered here only for the border lookups. The main query still uses
            // beginTime and endTime as given, so reversed bounds select nothing there.
            DateTime minTime, maxTime;
            // Example: beginTime 12:00 and endTime 10:00 give minTime 10:00 and maxTime 12:00 for
            // the border queries only.
            if (beginTime > endTime)
            {
                minTime = endTime;
                maxTime = beginTime;
            }
            else
            {
                minTime = beginTime;
                maxTime = endTime;
            }

            // This is an iterator, so the connection opens on the first MoveNext and closes when
            // enumeration finishes or the enumerator is disposed.
            using (var connection = OpenConnection())
            {
                // The command starts with the preceding-border query and is reused for every later
                // query in this method.
                using (var command = new SqlCommand(String.Format("SELECT MAX(IDPoint) FROM Point WHERE IDTag = {0} AND Timestamp < '{1}'",
                    tagID, _storageTool.ConvertDateTimeToString(minTime)), connection))
                {
                    List<StorageSavedPoint> savedPoints = new List<StorageSavedPoint>();
                    // With captureBorder, the newest point before the range (highest IDPoint with
                    // Timestamp before minTime) is placed first in the result.
                    if (captureBorder)
                    {
                        // A result equal to UndefainedInt is taken to mean there is no earlier
                        // point for the tag.
                        long value = ReadInt64Value(command);
                        if (value != DefaultValue.UndefainedInt)
                        {
                            command.CommandText = String.Format("SELECT * FROM Point WHERE IDPoint = {0}", value);
                            using (var readerPoint = command.ExecuteReader())
                            {
                                if (readerPoint != null && readerPoint.Read())
                                {
                                    // Rows read here carry only the point columns. Their values
                                    // are loaded in the final loop.
                                    savedPoints.Add(ReadPoint(readerPoint));
                                }
                            }
                        }
                    }

                    // The main range query runs after the border lookup, so the preceding border
                    // point, if found, stays first in the list.
                    command.CommandText = queryBilder.ToString();
                    using (var readerPoints = command.ExecuteReader())
                    {
                        if (readerPoints != null)
                        {
                            while (readerPoints.Read())
                            {
                                savedPoints.Add(ReadPoint(readerPoints));
                            }
                        }
                    }

                    if (captureBorder)
                    {
                        // If the range was empty, the following border is the first point after
                        // maxTime. Otherwise it is the next IDPoint after the last one read. This
                        // assumes IDPoint order follows time order, which holds only for ascending
                        // results.
                        if (savedPoints.Count == 0)
                        {
                            command.CommandText = String.Format("SELECT MIN(IDPoint) FROM Point WHERE IDTag = {0} AND Timestamp > '{1}'", 
                                tagID, _storageTool.ConvertDateTimeToString(maxTime));
                        }
                        else
                        {
                            command.CommandText = String.Format("SELECT MIN(IDPoint) FROM Point WHERE IDTag = {0} AND IDPoint > {1}", 
                                tagID, savedPoints[savedPoints.Count - 1].PointID);
                        }
                        // Example: if the range returned IDs 40 to 45, this looks for the smallest
                        // IDPoint above 45 for the tag and adds that point last.
                        long value = ReadInt64Value(command);
                        if (value != DefaultValue.UndefainedInt)
                        {
                            command.CommandText = String.Format("SELECT * FROM Point WHERE IDPoint = {0}", value);
                            using (var readerPoint = command.ExecuteReader())
                            {
                                if (readerPoint != null && readerPoint.Read())
                                {
                                    savedPoints.Add(ReadPoint(readerPoint));
                                }
                            }
                        }
                    }

                    // Points are buffered and their readers closed before the per-point attribute
                    // queries run on the same connection. The list is filled completely before the
                    // first item is yielded.
                    for (int i = 0; i < savedPoints.Count; i++)
                    {
                        yield return ReadPoint(savedPoints[i], connection);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the first four public overloads. The query must return whole Point rows in
        /// column order, because ReadPoint reads them by position.
        /// </summary>
        private IEnumerable<StorageSavedPoint> ReadPoints(string sqlQuery)
        {
            using (var connection = OpenConnection())
            {
                using (var command = new SqlCommand(sqlQuery, connection))
                {
                    List<StorageSavedPoint> savedPoints = new List<StorageSavedPoint>();
                    using (var readerPoints = command.ExecuteReader())
                    {
                        if (readerPoints != null)
                        {
                            while (readerPoints.Read())
                            {
                                savedPoints.Add(ReadPoint(readerPoints));
                            }
                        }
                    }

                    for (int i = 0; i < savedPoints.Count; i++)
                    {
                        // Each yield triggers the value queries for that point on the open
                        // connection.
                        yield return ReadPoint(savedPoints[i], connection);
                    }
                }
            }
        }

        private StorageSavedPoint ReadPoint(SqlDataReader dataReader)
        {
            // Columns are read by position, so this relies on Point's column order: IDpoint,
            // IDtag, Timestamp, TimestampTDS, Quality. Every query passed in must be SELECT * FROM
            // Point.
            StorageSavedPoint savedPoint = new StorageSavedPoint(dataReader.GetInt64(0));
            savedPoint.TagID = dataReader.GetInt32(1);
            savedPoint.TimeStamp = dataReader.GetDateTime(2);
            savedPoint.TimeStampWT = dataReader.GetDateTime(3);
            savedPoint.Quality = dataReader.GetDouble(4);
            // Attributes stay empty here; ReadPoint(savedPoint, connection) fills them later.
            return savedPoint;
        }

        public StorageSavedPoint ReadLastPoint(int tagID)
        {
            using (var connection = OpenConnection())
            {
                // The command is not disposed here; the connection is closed when the using block
                // ends.
                return ReadLastPoint(tagID, new SqlCommand(String.Empty, connection));
            }
        }

        /// <summary>
        /// Yields one result per ID in the collection's order, nulls included, and keeps the
        /// connection open between yields.
        /// </summary>
        public IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int> tagID)
        {
            using (var connection = OpenConnection())
            {
                // One command is reused for every tag, and ReadLastPoint replaces its text on each
                // call.
                using(var command = new SqlCommand(string.Empty,connection))
                foreach (var i in tagID)
                {
                    yield return ReadLastPoint(i, command);
                }
            }
        }

        private StorageSavedPoint ReadLastPoint(int tagID, SqlCommand sqlCommand)
        {
            // A tag's last point is found through Tag.IDlastpoint, not through the largest
            // timestamp.
            sqlCommand.CommandText = String.Format("SELECT P.IDPoint , P.Quality, P.Timestamp, P.TimestampTDS " +
                                                    "FROM Point AS P INNER JOIN Tag AS T ON P.IDPoint = T.IDlastpoint " +
                                                    "WHERE T.IDtag = {0}", tagID);
            StorageSavedPoint resultSavedPoint;
            using (var dataReader = sqlCommand.ExecuteReader())
            {
                if (dataReader == null || !dataReader.Read())
                {
                    // Returns null when the tag does not exist or has no last point yet. The
                    // collection overload yields these nulls as they are.
                    return null;
                }
                // TagID comes from the argument, not from the row.
                resultSavedPoint = new StorageSavedPoint(dataReader.GetInt64(0));
                resultSavedPoint.TagID = tagID;
                resultSavedPoint.Quality = dataReader.GetDouble(1);
                resultSavedPoint.TimeStamp = dataReader.GetDateTime(2);
                resultSavedPoint.TimeStampWT = dataReader.GetDateTime(3);
            }
            // The reader is disposed before the value queries run on the same connection.
            return ReadPoint(resultSavedPoint, sqlCommand.Connection);
        }

        private StorageSavedPoint ReadPoint(StorageSavedPoint savedPoint, SqlConnection sqlConnection)
        {            
            // Queries the value tables for KeeperValueType values 0 to 3 in turn. Each row found
            // becomes an attribute of that type, and Value and EditedValue are loaded as raw
            // objects.
            for (int i = 0; i < 4; i++)
            {
                // A new command is created for each type, because each one opens its own reader.
                using (var command = new SqlCommand(String.Empty, sqlConnection))
                {
                    command.CommandText = String.Format("SELECT IDattr , Value, EditedValue FROM {0} WHERE IDpoint = {1}",
                                                        WTStorageTools.GetValueTableName(KeeperVersion, (KeeperValueType)i),
                                                        savedPoint.PointID);
                    using (var readAttributes = command.ExecuteReader())
                    {
                        if (readAttributes != null)
                        {
                            while (readAttributes.Read())
                            {
                                // GetValue returns the column's own type, such as Int32 or Double
                                // for the types CheckDataTableStructure expects. Value and
                                // EditedValue are kept separately, so edits made by UpdatePoint
                                // stay visible.
                                var savedAttribute = new StorageSavedAttribute(readAttributes.GetInt32(0), readAttributes.GetValue(1));
                                savedAttribute.LoadedEditValue = readAttributes.GetValue(2);
                                savedAttribute.Type = (KeeperValueType)i;
                                savedPoint.Attributes.Add(savedAttribute);
                            }
                        }
                    }
                }
            }
            // Returns the same object passed in, with the attributes found added to any it already
            // held.
            return savedPoint;
        }

        public bool ModifyPoint(StorageSavedPoint point)
        {
            // Wraps the single point in an array so it gets the same transaction and
            // false-on-error handling as a batch.
            return ModifyPoints(new StorageSavedPoint[] {point});
        }

        public bool ModifyPoints(ICollection<StorageSavedPoint> points)
        {
            // Starts true and becomes false only when a DbException is caught.
            bool status = true;
            using (var conneсtion = OpenConnection())
            {
                // Serializable isolation keeps the edited rows from changing under this batch
                // until it commits. Any database error rolls back every point and is reported as
                // false, not thrown.
                using (var transaction = conneсtion.BeginTransaction(IsolationLevel.Serializable))
                {
                    using (var command = new SqlCommand(String.Empty, conneсtion, transaction))
                    {
                        try
                        {
                            // Points are applied in collection order inside the one transaction,
                            // so either all of them are applied or none.
                            foreach (var point in points)
                            {
                                UpdatePoint(point, string.Empty, command);
                                // In ODB mode the same point ID is also edited in the ODB tables.
                                // This relies on the edited point having the same IDpoint in both
                                // sets.
                                if (_workMode == KeeperWorkMode.ODB)
                                {
                                    UpdatePoint(point, SQLQueryText11.ODBPrefix, command);
                                }
                            }                            
                            transaction.Commit();
                        }
                        catch (DbException)
                        {
                            try
                            {
                                transaction.Rollback();
                            }
                            catch
                            {
                                //ignore
                            }
                            // Only DbException is turned into false. Other exceptions leave the
                            // using blocks, and disposing an uncommitted SqlTransaction rolls it
                            // back.
                            status = false;
                        }
                    }
                }
            }
            return status;
        }

        private void UpdatePoint(StorageSavedPoint savedPoint, string tablePrefix, SqlCommand sqlCommand)
        {
            // Overwrites the point's timestamps and quality with the values on the edited object.
            // IDpoint is passed as a quoted literal, and SQL Server converts it for the
            // comparison.
            sqlCommand.CommandText = String.Format("UPDATE {0}Point SET Timestamp = '{1}' , TimestampTDS = '{2}' , Quality = '{3}' WHERE IDpoint = '{4}'",
                                                   tablePrefix, _storageTool.ConvertDateTimeToString(savedPoint.TimeStamp),
                                                   _storageTool.ConvertDateTimeToString(savedPoint.TimeStampWT), savedPoint.Quality.ToString(_numberInfo),
                                                   savedPoint.PointID);
            sqlCommand.ExecuteNonQuery();

            // Only attributes present on the point are updated. Value rows for other attributes
            // keep their current values.
            for (int j = 0; j < savedPoint.Attributes.Count; j++)
            {
                // An edit changes EditedValue and leaves Value as recorded. The point's Code is
                // written to every value row it updates.
                sqlCommand.CommandText = String.Format("UPDATE {0}{1} SET Timestamp = '{2}' , Code = '{3}' , EditedValue = '{4}' WHERE IDpoint = '{5}' AND IDattr = '{6}'",
                    tablePrefix, WTStorageTools.GetValueTableName(KeeperVersion, savedPoint.Attributes[j].Type), _storageTool.ConvertDateTimeToString(savedPoint.TimeStamp), EscapeSqlText(savedPoint.Code), 
                    EscapeSqlText(savedPoint.Attributes[j].Value), savedPoint.PointID, savedPoint.Attributes[j].ID);
                sqlCommand.ExecuteNonQuery();
            }
        }

        public void CleanDB()
        {
            // Returns without deleting when LoadSettings found both depths at zero or below.
            if (!_canDelete)
            {
                return;
            }

            using (var connection = OpenConnection())
            {
                using (var command = new SqlCommand(String.Empty, connection))
                {
                    try
                    {
                        // Uses the fixed batch of _deletePointNumber (1000). Unlike the prune
                        // after a write, a database error here is thrown.
                        Clear(command, _deletePointNumber);
                    }
                    catch (DbException sqlEx)
                    {
                        throw new DBQueryException(String.Format("{0} CommandText:{1}", sqlEx.Message, command.CommandText), sqlEx);
                    }
                }
            }
        }

        public void WriteKeeperProperties(Dictionary<string, string> options)
        {
            // Rows are written under the current _keeperID, the ID set by RegisterDataKeeper.
            using (var conneсtion = OpenConnection())
            {
                using (var command = new SqlCommand(String.Empty, conneсtion))
                {
                    try
                    {
                        // A null options dictionary throws when Keys is read, before any statement
                        // runs.
                        foreach (var key in options.Keys)
                        {
                            // Writes each option for the current keeper: updates it if a row
                            // exists, inserts it otherwise. Options written before a failure stay
                            // written, because no transaction is used.
                            command.CommandText =  string.Format("SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = '{0}' AND PropertieName = '{1}'",_keeperID,EscapeSqlText(key));
                            // A count above one still takes the update path, which rewrites every
                            // matching row for the key.
                            if (Convert.ToInt32(command.ExecuteScalar()) > 0)
                            {
                                command.CommandText = string.Format("UPDATE KeepersProperties SET PropertieValue = '{0}' WHERE IDKeeper = '{1}' AND PropertieName = '{2}' ",
                                    EscapeSqlText(options[key]),_keeperID,EscapeSqlText(key));
                                command.ExecuteNonQuery();
                            }
                            else
                            {
                                // Insert and update escape both the name and the value with
                                // EscapeSqlText.
                                command.CommandText = string.Format("INSERT INTO KeepersProperties (IDKeeper , PropertieName , PropertieValue) VALUES('{0}','{1}','{2}');",
                                    _keeperID, EscapeSqlText(key), EscapeSqlText(options[key]));
                                command.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (DbException sqlEx)
                    {
                        throw new DBQueryException(String.Format("{0}; CommandText: {1} ", sqlEx.Message, command.CommandText), sqlEx);
                    }
                }
            }
        }

        /// <summary>
        /// Reachable only through IWTStorage. The public overload below accepts any keeper ID.
        /// </summary>
        Dictionary<string, string> IWTStorage.ReadKeeperProperties(ICollection<string> propertiesName)
        {
            // The interface version needs RegisterDataKeeper to have run first.
            if (_keeperID == DefaultValue.UndefainedInt)
            {
                throw new ApplicationException("Keeper not registered");
            }
            // Passes the registered keeper's ID, which RegisterDataKeeper must have set.
            return ReadKeeperProperties(_keeperID, propertiesName);
        }

        /// <summary>
        /// Each requested name must exist; the first missing one throws NotFoundException. Stored
        /// properties that were not requested are ignored.
        /// </summary>
        public Dictionary<string, string> ReadKeeperProperties(int keeperId, ICollection<string> propertiesName)
        {
            if (keeperId <=0)
            {
                throw new ArgumentOutOfRangeException("keeperId", keeperId, "Keeper ID can't be small than zero");
            }
            Constraints.CheckNotNull(propertiesName, "propertiesName");
            var result = new Dictionary<string, string>();
            // A working copy of the requested names. Each name found is removed, so whatever is
            // left at the end is missing.
            var unreadProperties = new List<string>();
            unreadProperties.AddRange(propertiesName);

            using (var connection = OpenConnection())
            {
                using (var dataAdapter = new SqlDataAdapter("SELECT * FROM KeepersProperties WHERE IDKeeper = @KeeperID", connection))
                {
                    using (var dataSet = new DataSet())
                    {
                        // The keeper ID is sent as a parameter to the adapter's select command.
                        dataAdapter.SelectCommand.Parameters.Add(new SqlParameter("@KeeperID", keeperId));
                        dataAdapter.Fill(dataSet);

                        for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                        {
                            string properName = dataSet.Tables[0].Rows[i]["PropertieName"].ToString();
                            // List<string>.Contains compares case-sensitively, so a stored name
                            // that differs only in case counts as missing.
                            if (unreadProperties.Contains(properName))
                            {
                                result.Add(properName, dataSet.Tables[0].Rows[i]["PropertieValue"].ToString());
                                // Remove deletes one occurrence. A name requested twice therefore
                                // leaves one copy behind and ends in NotFoundException.
                                unreadProperties.Remove(properName);
                            }
                        }
                        if (unreadProperties.Count > 0)
                        {
                            // Only the first missing name appears in the message.
                            throw new NotFoundException(string.Format("Parameter {0} not found", unreadProperties[0]));
                        }
                    }
                }
            }
            return result;
        }

        private void WriteMessageToLog(Exception e)
        {
            // When no log was given, the exception is dropped without a trace.
            if (_logSupport!=null)
            {
                SystemLog.Message(_logSupport,LogGravity.Error,e);
            }
        }

        /// <summary>
        /// Example: the text a'b becomes a''b, which SQL Server reads back as a'b inside single
        /// quotes.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal.
            // Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        #region IWTStorageVersion Members

        /// <summary>
        /// Returns KeeperVersion, the same key LoadSettings matches against StorageVersion.
        /// </summary>
        public string StorageNumber
        {
            get { return KeeperVersion; }
        }

        public string StorageVersionName
        {
            get {return Strings.StorageVersion11;}
        }

        #endregion

        #region IWTStorageDesigner Members

        /// <summary>
        /// Also replaces this instance's connection string.
        /// </summary>
        public bool CheckStructure(string connectionString)
        {            
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");
            ConnectionString = connectionString;
            bool canCreate;
            // canCreate is discarded; callers get only the result of the table and column checks.
            return CheckDB(out canCreate);
        }

        #endregion

        #region IWTStorageFactory Members

        /// <summary>
        /// Returns a new, uninitialized storage. The caller must call Initialize before using it.
        /// </summary>
        public IWTStorage GetStorage()
        {
            return new MSSQLWTStorage11();
        }

        #endregion

        #region IDesignableControlProvider Members

        public Control GetSettingsControl()
        {
            // Returns a new control on each call.
            return new WTStorage11SettingsControl();
        }

        #endregion

        private void LoadSettings(string settings)
        {
            // The settings string is parsed by SettingsHelper, which supplies both the version and
            // the option values.
            var helper = new SettingsHelper(settings);
            // Settings written for another storage version are ignored entirely. In that case the
            // work mode, the depths and _canDelete keep their current values, and on a new
            // instance _canDelete stays true.
            if (!helper.StorageVersion.Equals(KeeperVersion))
                return;
            int keeperngWorkMode = Convert.ToInt32(helper.GetOptionsValue("StorageWorkMode"));
            // A StorageWorkMode of 1 selects the main tables only. Any other value selects ODB
            // mode, which also reads KeepingDepthODB.
            if (keeperngWorkMode == 1)
            {
                _workMode = KeeperWorkMode.Standart;
                _keepingDepth = Convert.ToInt32(helper.GetOptionsValue("KeeperngDepth"));
            }
            else
            {
                _workMode = KeeperWorkMode.ODB;
                // The main depth is read in both modes, from the same option name.
                _keepingDepth = Convert.ToInt32(helper.GetOptionsValue("KeeperngDepth"));
                // Example: KeeperngDepth 0 with KeepingDepthODB 14 still turns pruning on, and
                // Clear then prunes only the ODB set.
                _keepingDepthODB = Convert.ToInt32(helper.GetOptionsValue("KeepingDepthODB"));
            }
            // Pruning is switched off only when both depths are zero or negative. In Standart mode
            // _keepingDepthODB keeps its previous value, which is zero on a new instance.
            _canDelete = _keepingDepth > 0 || _keepingDepthODB > 0;
        }

        private bool CheckTables(out bool allTablesExists)
        {
            // Holds one entry per checked table: eight in Standart mode and fourteen in ODB mode.
            var isExistList = new List<bool>();
            using (var conneсtion = OpenConnection())
            {
                // Every check runs on this one connection, in a fixed order that does not affect
                // the result.
                isExistList.Add(IsTableExist("Keeper", conneсtion));
                isExistList.Add(IsTableExist("KeepersProperties", conneсtion));
                isExistList.Add(IsTableExist("Tag", conneсtion));
                isExistList.Add(IsTableExist("Attribute", conneсtion));

                isExistList.Add(IsTableExist("ValueInt", conneсtion));
                isExistList.Add(IsTableExist("ValueFloat", conneсtion));
                isExistList.Add(IsTableExist("ValueString", conneсtion));
                isExistList.Add(IsTableExist("ValueDateTime", conneсtion));
               
                // ODB tables are checked only in ODB mode, so the same database can pass in
                // Standart mode and fail in ODB mode.
                if (_workMode == KeeperWorkMode.ODB)
                {
                    isExistList.Add(IsTableExist(String.Format("{0}Tag", SQLQueryText11.ODBPrefix), conneсtion));
                    isExistList.Add(IsTableExist(String.Format("{0}Attribute", SQLQueryText11.ODBPrefix), conneсtion));

                    isExistList.Add(IsTableExist(String.Format("{0}ValueInt", SQLQueryText11.ODBPrefix), conneсtion));
                    isExistList.Add(IsTableExist(String.Format("{0}ValueFloat", SQLQueryText11.ODBPrefix), conneсtion));
                    isExistList.Add(IsTableExist(String.Format("{0}ValueString", SQLQueryText11.ODBPrefix), conneсtion));
                    isExistList.Add(IsTableExist(String.Format("{0}ValueDateTime", SQLQueryText11.ODBPrefix), conneсtion));
                }
            }
            // Despite its name, the out value is true when at least one checked table exists. The
            // return value is true only when all of them exist.
            allTablesExists = isExistList.Contains(true);
            return !isExistList.Contains(false);
        }

        /// <summary>
        /// Checks columns by name and CLR type, using FillSchema so that no rows are read. The
        /// first mismatch returns false.
        /// </summary>
        private bool CheckTableStructure()
        {
            // Every check runs on one connection, and the first failing check ends it with false.
            using (var connection = OpenConnection())
            {
                using (var command = new SqlCommand(String.Empty, connection))
                {
                    using (var dataAdapter = new SqlDataAdapter(command))
                    {
                        using (var dataSet = new DataSet())
                        {
                            // A new adapter and DataSet are used for each table, so Tables[0]
                            // always holds the current query's schema.
                            command.CommandText = "SELECT * FROM Keeper;";
                            dataAdapter.FillSchema(dataSet, SchemaType.Source);
                            if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
                            {
                                return false;
                            }
                            if (!dataSet.Tables[0].Columns.Contains("KeeperName") || dataSet.Tables[0].Columns["KeeperName"].DataType != Type.GetType("System.Guid"))
                            {
                                return false;
                            }
                        }
                    }

                    using (var dataAdapter = new SqlDataAdapter(command))
                    {
                        using (var dataSet = new DataSet())
                        {
                            command.CommandText = "SELECT * FROM KeepersProperties;";
                            dataAdapter.FillSchema(dataSet, SchemaType.Source);
                            if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
                            {
                                return false;
                            }
                            if (!dataSet.Tables[0].Columns.Contains("PropertieName") || dataSet.Tables[0].Columns["PropertieName"].DataType != Type.GetType("System.String"))
                            {
                                return false;
                            }
                            if (!dataSet.Tables[0].Columns.Contains("PropertieValue") || dataSet.Tables[0].Columns["PropertieValue"].DataType != Type.GetType("System.String"))
                            {
                                return false;
                            }
                        }
                    }

                    // The main set is always checked; the ODB set is checked only in ODB mode.
                    if (!CheckDataTableStructure(String.Empty, command))
                    {
                        return false;
                    }
                    if (_workMode == KeeperWorkMode.ODB && !CheckDataTableStructure(SQLQueryText11.ODBPrefix, command))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the same column checks on one table set, chosen by tablePrefix, reusing the
        /// caller's command.
        /// </summary>
        private bool CheckDataTableStructure(string tablePrefix, SqlCommand sqlCommand)
        {
            using (var dataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (var dataSet = new DataSet())
                {

                    // The command text is set before FillSchema, because the adapter was built on
                    // this command and runs its current text.
                    sqlCommand.CommandText = String.Format("SELECT * FROM {0}Tag", tablePrefix);
                    dataAdapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDtag") || dataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Name") || dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("IDKeeper") || dataSet.Tables[0].Columns["IDKeeper"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    // IDlastpoint must be Int64, the same type as Point.IDpoint, which it
                    // references.
                    if (!dataSet.Tables[0].Columns.Contains("IDlastpoint") || dataSet.Tables[0].Columns["IDlastpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        return false;
                    }
                }
            }

            using (var dataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (var dataSet = new DataSet())
                {
                    sqlCommand.CommandText = String.Format("SELECT * FROM {0}Attribute;", tablePrefix);
                    dataAdapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("IDtag") || dataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Name") || dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Trend") || dataSet.Tables[0].Columns["Trend"].DataType != Type.GetType("System.Boolean"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Type") || dataSet.Tables[0].Columns["Type"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                }
            }
            using (var dataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (var dataSet = new DataSet())
                {
                    sqlCommand.CommandText = String.Format("SELECT * FROM {0}Point", tablePrefix);
                    dataAdapter.FillSchema(dataSet, SchemaType.Source);
                    // IDpoint must be Int64, and the IDpoint column of each value table is checked
                    // against the same type below.
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("IDtag") || dataSet.Tables[0].Columns["IDtag"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("TimestampTDS") || dataSet.Tables[0].Columns["TimestampTDS"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                    // Quality is expected as Double, and ReadPoint reads it with GetDouble.
                    if (!dataSet.Tables[0].Columns.Contains("Quality") || dataSet.Tables[0].Columns["Quality"].DataType != Type.GetType("System.Double"))
                    {
                        return false;
                    }
                }
            }
            using (var dataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (var dataSet = new DataSet())
                {
                    sqlCommand.CommandText = String.Format("SELECT * FROM {0}ValueInt", tablePrefix);
                    dataAdapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                }
            }
            using (var dataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (var dataSet = new DataSet())
                {
                    sqlCommand.CommandText = String.Format("SELECT * FROM {0}ValueFloat", tablePrefix);
                    dataAdapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.Double"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.Double"))
                    {
                        return false;
                    }
                }
            }
            using (var dataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (var dataSet = new DataSet())
                {
                    sqlCommand.CommandText = String.Format("SELECT * FROM {0}ValueString", tablePrefix);
                    dataAdapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                }
            }
            using (var dataAdapter = new SqlDataAdapter(sqlCommand))
            {
                using (var dataSet = new DataSet())
                {
                    sqlCommand.CommandText = String.Format("SELECT * FROM {0}ValueDateTime;", tablePrefix);
                    dataAdapter.FillSchema(dataSet, SchemaType.Source);
                    if (!dataSet.Tables[0].Columns.Contains("IDattr") || dataSet.Tables[0].Columns["IDattr"].DataType != Type.GetType("System.Int32"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("IDpoint") || dataSet.Tables[0].Columns["IDpoint"].DataType != Type.GetType("System.Int64"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Timestamp") || dataSet.Tables[0].Columns["Timestamp"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Code") || dataSet.Tables[0].Columns["Code"].DataType != Type.GetType("System.String"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("Value") || dataSet.Tables[0].Columns["Value"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                    if (!dataSet.Tables[0].Columns.Contains("EditedValue") || dataSet.Tables[0].Columns["EditedValue"].DataType != Type.GetType("System.DateTime"))
                    {
                        return false;
                    }
                }
            }
            // Reached only when every column in all seven tables has the expected name and type.
            return true;
        }

        private void CreateTables()
        {
            using (var conneсtion = OpenConnection())
            {
                using (var command = new SqlCommand(String.Empty, conneсtion))
                {
                    // Keeper is created first because later keys reference it.
                    command.CommandText = SQLQueryText11.CreateKeeperTable;
                    command.ExecuteNonQuery();

                    command.CommandText = SQLQueryText11.CreateKeeperPropertiesTable;
                    command.ExecuteNonQuery();

                    // The key is added after both tables exist.
                    command.CommandText = String.Format("ALTER TABLE KeepersProperties ADD CONSTRAINT FK_KeepersProperties_Keeper FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper)");
                    command.ExecuteNonQuery();

                    // The main set is always created; the empty prefix gives the plain table
                    // names.
                    CreateDataTable(String.Empty, command);
                    // The ODB set is created only in ODB mode. A database created in Standart mode
                    // lacks it, so CheckDB in ODB mode later reports missing tables.
                    if (_workMode == KeeperWorkMode.ODB)
                    {
                        CreateDataTable(SQLQueryText11.ODBPrefix, command);
                    }
                }
            }
        }

        private void CreateDataTable(string tablePrefix, SqlCommand sqlCommand)
        {
            // The second argument of the Tag and Attribute templates is "identity(1,1)" only for
            // the unprefixed set; the ODB set gets an empty string.
            sqlCommand.CommandText = string.Format(SQLQueryText11.CreateTagTable, tablePrefix, (tablePrefix == String.Empty) ? "identity(1,1)" : String.Empty);
            // The Tag template takes the prefix and the identity text as {0} and {1}.
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = string.Format(SQLQueryText11.CreateAttributeTable, tablePrefix, (tablePrefix == String.Empty) ? "identity(1,1)" : String.Empty);
            sqlCommand.ExecuteNonQuery();

            // The Point and value table templates take only the prefix.
            sqlCommand.CommandText = String.Format(SQLQueryText11.CreatePointTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(SQLQueryText11.CreateValueIntTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(SQLQueryText11.CreateValueFloatTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(SQLQueryText11.CreateValueStringTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(SQLQueryText11.CreateValueDateTimeTable, tablePrefix);
            sqlCommand.ExecuteNonQuery();


            // Deleting a keeper removes its tags through ON DELETE CASCADE.
            sqlCommand.CommandText = String.Format("ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_Keepers FOREIGN KEY (IDKeeper) REFERENCES Keeper (IDKeeper) ON DELETE CASCADE",
                                                   tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format("ALTER TABLE {0}Attribute ADD CONSTRAINT FK_{0}Attribute_{0}Tag " +
                                                    "FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
            // This key has no ON DELETE clause, which SQL Server treats as NO ACTION.
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format("ALTER TABLE {0}Point ADD CONSTRAINT FK_{0}Point_{0}Tag " +
                                                    "FOREIGN KEY (IDtag) REFERENCES {0}Tag (IDtag)", tablePrefix);
            // Like the Attribute key, this key has no ON DELETE clause.
            sqlCommand.ExecuteNonQuery();

            // Tag and Point reference each other, so this key can only be added after both tables
            // exist. With NO ACTION, a point that a tag names as its last point cannot be deleted,
            // which is why Clear skips such points.
            sqlCommand.CommandText = String.Format("ALTER TABLE {0}Tag ADD CONSTRAINT FK_{0}Tag_{0}Point " +
                                                    "FOREIGN KEY (IDlastpoint) REFERENCES {0}Point (IDpoint) ON DELETE NO ACTION", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            // Each value table gets two cascading keys, one to its attribute and one to its point,
            // so deleting either one removes the value rows that use it.
            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}ValueDateTime_{0}Attribute " +
                                                    "FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueDateTime ADD CONSTRAINT FK_{0}ValueDateTime_{0}Point " +
                                                   "FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}ValueFloat_{0}Attribute "
                                                    + "FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueFloat ADD CONSTRAINT FK_{0}ValueFloat_{0}Point "
                                                    + "FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}ValueInt_{0}Attribute " +
                                                    "FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueInt ADD CONSTRAINT FK_{0}ValueInt_{0}Point " +
                                                    "FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}ValueString_{0}Attribute " +
                                                    "FOREIGN KEY (IDattr) REFERENCES {0}Attribute (IDattr) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format("ALTER TABLE {0}ValueString ADD CONSTRAINT FK_{0}ValueString_{0}Point " +
                                                    "FOREIGN KEY (IDpoint) REFERENCES {0}Point (IDpoint) ON DELETE CASCADE", tablePrefix);
            sqlCommand.ExecuteNonQuery();
        }
        /// <summary>
        /// Drops the keys only if they exist, so it can be run on a partly built schema.
        /// KeepersProperties is handled only for the unprefixed set, because the ODB set has no
        /// properties table of its own.
        /// </summary>
        private void DeleteRelation(string tablePrefix, SqlCommand sqlCommand)
        {
            // Each statement looks the constraint up by name in sysobjects and drops it only if it
            // is a foreign key.
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Attribute_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                   ALTER TABLE {0}Attribute DROP CONSTRAINT FK_{0}Attribute_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Point_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}Point DROP CONSTRAINT FK_{0}Point_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();


            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Tag_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}Tag DROP CONSTRAINT FK_{0}Tag_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();


            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueDateTime DROP CONSTRAINT FK_{0}ValueDateTime_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueDateTime DROP CONSTRAINT FK_{0}ValueDateTime_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            // CreateDataTable adds no keys with these ValueX_Tag names, so these statements change
            // nothing unless such keys exist.
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueDateTime_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueDateTime DROP CONSTRAINT FK_{0}ValueDateTime_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueFloat DROP CONSTRAINT FK_{0}ValueFloat_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueFloat DROP CONSTRAINT FK_{0}ValueFloat_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueFloat_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueFloat DROP CONSTRAINT FK_{0}ValueFloat_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueInt DROP CONSTRAINT FK_{0}ValueInt_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueInt DROP CONSTRAINT FK_{0}ValueInt_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueInt_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueInt DROP CONSTRAINT FK_{0}ValueInt_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();

            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueString_{0}Attribute') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueString DROP CONSTRAINT FK_{0}ValueString_{0}Attribute", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueString_{0}Point') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueString DROP CONSTRAINT FK_{0}ValueString_{0}Point", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}ValueString_{0}Tag') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
                                                    ALTER TABLE {0}ValueString DROP CONSTRAINT FK_{0}ValueString_{0}Tag", tablePrefix);
            sqlCommand.ExecuteNonQuery();



            // The keeper key of the Tag table is dropped last among the keys of this table set.
            sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_{0}Tag_Keepers') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
													ALTER TABLE {0}Tag DROP CONSTRAINT FK_{0}Tag_Keepers", tablePrefix);
            sqlCommand.ExecuteNonQuery();
            
            // KeepersProperties is shared by both table sets, so its key is dropped only with the
            // main set.
            if (tablePrefix.Length==0)
            {
                sqlCommand.CommandText = String.Format(@"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id('FK_KeepersProperties_Keeper') AND OBJECTPROPERTY(id, 'IsForeignKey') = 1)
													ALTER TABLE KeepersProperties DROP CONSTRAINT FK_KeepersProperties_Keeper");
                sqlCommand.ExecuteNonQuery();
            }
        }
    }
}
