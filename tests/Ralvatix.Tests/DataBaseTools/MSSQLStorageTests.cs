/*
 * Integration tests for the storage and configuration database code, run against a TDS server that
 * SqlServer.TdsServer starts in-process over a local PostgreSQL. SqlServerStandIn lazily starts
 * one server for the whole run and hands out one database per test, dropping any copy left by an
 * earlier run. WT12Historian lazily builds one version-12 storage with a pump and a valve tag, and
 * records their IDs and the base time for the historian tests that share it. The tests build tags
 * with NewTag and points with Point, then drive a storage, reader, editor or manager and check
 * what reads back. On each storage they call Initialize, then CreateDB, RegisterDataKeeper and
 * PrepareForInsertTags, before any InsertTag or WritePoint.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using DataBase.Tools;
using DataBase.Tools.WT;
using DataBase.Tools.WT.Data;
using DataBase.Tools.WT.MSSQL;
using DataBase.Tools.WT.MSSQL.StrorageEnergyCity;
using TagInfo = DataBase.Tools.WT.Data.TagInfo;
using AttributeInfo = DataBase.Tools.WT.Data.AttributeInfo;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.DataBaseTools
{
    /// <summary>The SQL Server stand-in (stubs/SqlServer) over the local PostgreSQL, started once for the test run.</summary>
    public static class SqlServerStandIn
    {
        /// <summary>
        /// Stays null until the first read of Server, which creates it; every later read returns
        /// the same instance.
        /// </summary>
        private static SqlServer.TdsServer s_server;

        public static SqlServer.TdsServer Server
        {
            get
            {
                // The lock makes test classes that xUnit runs in parallel share a single server
                // instead of each starting one.
                lock (typeof(SqlServerStandIn))
                {
                    if (s_server == null)
                        s_server = new SqlServer.TdsServer(0, Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER") ?? SqlServer.Program.DefaultPostgres);
                    return s_server;
                }
            }
        }

        /// <summary>The connection string of a database that does not exist yet (dropped if an earlier run left it), or that
        /// exists empty.</summary>
        public static string NewDataBase(string name, bool create = false)
        {
            // The connection goes to master because the named database may not exist yet, and a
            // database cannot be dropped over a connection to itself.
            using (var connection = new SqlConnection(Server.ConnectionString("master")))
            {
                connection.Open();
                // Dropping first means each run starts from a new database, whatever an earlier
                // run left behind.
                new SqlCommand("IF EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = '" + name + "') DROP DATABASE " + name, connection).ExecuteNonQuery();
                // Tests that need an existing database without tables pass create as true. The
                // others leave the creation to the storage's CreateDB.
                if (create)
                    new SqlCommand("CREATE DATABASE " + name, connection).ExecuteNonQuery();
            }
            // The returned string points at the named database, not at master.
            return Server.ConnectionString(name);
        }
    }

    /// <summary>A WideTrack storage of version 12 on the stand-in with two tags, the first with two points, made through
    /// the storage's own calls; shared by the historian-reading tests of 001 and 017.</summary>
    public static class WT12Historian
    {
        /// <summary>
        /// Set only at the end of a successful setup. If the setup throws, it stays null and the
        /// next read drops the database and builds it again.
        /// </summary>
        private static string s_connection;
        /// <summary>
        /// PumpId, ValveId and Time are filled inside the Connection getter, so they hold their
        /// values only after Connection has been read.
        /// </summary>
        public static int PumpId;
        public static int ValveId;
        public static DateTime Time;

        public static string Connection
        {
            get
            {
                lock (typeof(WT12Historian))
                {
                    if (s_connection == null)
                    {
                        if (Log.LogFileFolder == null) Log.Create();
                        // The database is not created here; storage.CreateDB below creates it with
                        // its tables.
                        string connection = SqlServerStandIn.NewDataBase("WT12Historian");
                        IWTStorage storage = new MSSQLWTFactory().GetWTStorageVersion("MSSQLWT12").GetStorage();
                        storage.Initialize(connection);
                        storage.CreateDB();
                        storage.RegisterDataKeeper(Guid.NewGuid());
                        storage.PrepareForInsertTags();
                        KeeperTag pump = MSSQLStorageTests.NewTag("Pump1.Pressure");
                        KeeperTag valve = MSSQLStorageTests.NewTag("Valve7.State");
                        storage.InsertTag(pump);
                        storage.InsertTag(valve);
                        // Midnight UTC of today plus one hour, for example 01:00 UTC. The tests
                        // read it back through windows from one minute before to five minutes
                        // after.
                        Time = DateTime.UtcNow.Date.AddHours(1);
                        // Two pump points one minute apart, with trend values 1.5 and 2.5 and
                        // quality 192. The valve gets no points.
                        storage.WritePoint(new List<StorageSavedData> { MSSQLStorageTests.Point(pump, Time, 192, "1.5"), MSSQLStorageTests.Point(pump, Time.AddMinutes(1), 192, "2.5") });
                        // The IDs are read after InsertTag, which fills in tag.ID.
                        PumpId = pump.ID;
                        ValveId = valve.ID;
                        // Assigned last, so a reader never sees a connection whose tags and points
                        // are not all written yet.
                        s_connection = connection;
                    }
                    return s_connection;
                }
            }
        }

        /// <summary>Writes one more point of the pump into the storage of that connection.</summary>
        public static void WritePump(string connection, DateTime time, string value)
        {
            // Each call builds and initializes a new storage over the given connection. It finds
            // the pump again by its exact name and takes the first match.
            IWTStorage storage = new MSSQLWTFactory().GetWTStorageVersion("MSSQLWT12").GetStorage();
            storage.Initialize(connection);
            KeeperTag pump = storage.GetTagsOnMask("Pump1.Pressure")[0];
            storage.WritePoint(new List<StorageSavedData> { MSSQLStorageTests.Point(pump, time, 192, value) });
        }
    }

    public class MSSQLStorageTests
    {
        /// <summary>
        /// xUnit runs the constructor before every test. It creates the log only while no log
        /// folder is set.
        /// </summary>
        public MSSQLStorageTests()
        {
            if (Log.LogFileFolder == null) Log.Create();
        }

        /// <summary>
        /// Every tag gets the same two attributes. "Item Value" is the one later read back as the
        /// trend attribute, and "Unit" is a plain string attribute.
        /// </summary>
        internal static KeeperTag NewTag(string name)
        {
            var tag = new KeeperTag { Name = name, Code = name + ".code", IsSave = true };
            tag.AddAttribute(new KeeperTagAttribute("Item Value", KeeperValueType.Float, true, true, 0) { IsSave = true });
            tag.AddAttribute(new KeeperTagAttribute("Unit", KeeperValueType.String, true, false, 1) { IsSave = true });
            return tag;
        }

        /// <summary>
        /// The trend value goes on the point, and the "Unit" value "bar" goes on the data, not on
        /// the point. Both attributes are looked up by name, so the tag must come from NewTag.
        /// </summary>
        internal static StorageSavedData Point(KeeperTag tag, DateTime time, double quality, string value)
        {
            var data = new StorageSavedData(new TagInfo(tag));
            var point = new PointInfo(time, time, quality);
            point.TrendAttribute.Add(new AttributeInfo(tag.GetAttributeByName("Item Value")) { Value = value });
            data.Points.Add(point);
            data.Attributes.Add(new AttributeInfo(tag.GetAttributeByName("Unit")) { Value = "bar" });
            return data;
        }

        [Fact]
        public void WTStorage12_CreatesTheDataBase_KeepsTagsAndPoints_AndModifiesThem()
        {
            // The database has not been created, so CheckDB must report it missing but creatable,
            // and version detection finds no version.
            string connection = SqlServerStandIn.NewDataBase("WT12Storage");
            var factory = new MSSQLWTFactory();
            IWTStorage storage = factory.GetWTStorageVersion("MSSQLWT12").GetStorage();
            storage.Initialize(connection);
            bool canCreate;
            Assert.False(storage.CheckDB(out canCreate));
            Assert.True(canCreate);
            Assert.Null(factory.CheckWTStorageVersion(connection));
            // The EnergyCity check logs in to the missing database; SqlClient then refuses that database for its blocking period.
            SqlConnection.ClearAllPools();
            // After CreateDB, CheckDB succeeds and version detection names MSSQLWT12.
            storage.CreateDB();
            Assert.True(storage.CheckDB(out canCreate));
            Assert.Equal("MSSQLWT12", factory.CheckWTStorageVersion(connection).StorageNumber);

            Guid keeper = Guid.NewGuid();
            storage.RegisterDataKeeper(keeper);
            storage.PrepareForInsertTags();
            KeeperTag pump = NewTag("Pump1.Pressure");
            Assert.True(storage.InsertTag(pump));
            storage.InsertTag(NewTag("Valve7.State"));
            // The lowercase mask "pump%" matches "Pump1.Pressure" and not "Valve7.State", so mask
            // matching here ignores case.
            Assert.Equal(new[] { "Pump1.Pressure" }, storage.GetTagsOnMask("pump%").Select(t => t.Name).ToArray());
            Assert.Equal(2, storage.GetCountTagsInStorage());

            // Today's 01:00 UTC. The read window from 00:59 to 01:05 holds both points, which come
            // back in time order.
            DateTime time = DateTime.UtcNow.Date.AddHours(1);
            var points = new List<StorageSavedData> { Point(pump, time, 192, "1.5"), Point(pump, time.AddMinutes(1), 192, "2.5") };
            Assert.Equal(WriteResult.Done, storage.WritePoint(points));

            StorageSavedPoint[] read = storage.ReadPoints(pump.ID, time.AddMinutes(-1), time.AddMinutes(5)).ToArray();
            Assert.Equal(new[] { 1.5, 2.5 }, read.Select(p => Convert.ToDouble(p.Attributes.Single(a => a.Trend).Value)).ToArray());
            // The last point is the later one, at 01:01 with value "2.5". Its Value is read
            // directly, not through the attributes.
            StorageSavedPoint last = storage.ReadLastPoint(pump.ID);
            Assert.Equal(time.AddMinutes(1), last.TimeStamp);
            Assert.Equal("2.5", last.Value);

            // To modify a point, its trend attribute gets an EditedValue and both timestamps are
            // set to the point's time, and the point's quality is set to 0. Reading back shows 9.5
            // as the edited value and quality 0.
            StorageSavedAttribute edited = read[0].Attributes.Single(a => a.Trend);
            edited.EditedValue = 9.5;
            edited.Timestamp = edited.TimestampWT = read[0].TimeStamp;
            read[0].Quality = 0;
            Assert.True(storage.ModifyPoint(read[0]));
            StorageSavedPoint modified = storage.ReadPoints(pump.ID, time.AddMinutes(-1), time.AddMinutes(5)).First();
            Assert.Equal(9.5, Convert.ToDouble(modified.Attributes.Single(a => a.Trend).EditedValue));
            Assert.Equal(0, modified.Quality);

            // Keeper properties go in and come back as a name-to-value dictionary.
            storage.WriteKeeperProperties(new Dictionary<string, string> { { "Owner", "Line 2" } });
            Assert.Equal("Line 2", storage.ReadKeeperProperties(new[] { "Owner" })["Owner"]);

            // A tag without a main value is left out of the tag list and lends its attributes to no later tag.
            var gate = new KeeperTag { Name = "Gate3.Position", Code = "Gate3.code", IsSave = true };
            // The gate's only attribute, "Unit", sits at index 0, where NewTag puts "Item Value".
            gate.AddAttribute(new KeeperTagAttribute("Unit", KeeperValueType.String, true, false, 0) { IsSave = true });
            storage.InsertTag(gate);
            // Pump2 is inserted right after the gate, so a leak of the gate's attributes would
            // show up on it.
            storage.InsertTag(NewTag("Pump2.Pressure"));
            var manager = new WTTagsContainersManager();
            // The manager lists the tags through the database's root container with the mask "*".
            // Key holds each WTTag.
            WTTag[] listed = manager.GetTagsByMask("*", manager.GetRootContainer(connection), true).Select(t => t.Key).ToArray();
            // The listing follows insertion order and leaves out the gate. Pump2 is at index 2 and
            // has exactly its own two attributes.
            Assert.Equal(new[] { "Pump1.Pressure", "Valve7.State", "Pump2.Pressure" }, listed.Select(t => t.Name).ToArray());
            Assert.Equal(new[] { "Item Value", "Unit" }, listed[2].Attributes.Select(a => a.Name).ToArray());
        }

        [Fact]
        public void HistorianReader_PicksVersion12_ReadsPoints_AndTheManagerFindsAndVerifiesTags()
        {
            // Every test that reads this property uses the same shared database, so this test only
            // reads.
            string connection = WT12Historian.Connection;
            IWTReadContainer reader = WTTagsContainersManager.GetIWTReadContainer(connection);
            // The reader is picked from the storage's structure; for this database it is the
            // version-12 container.
            Assert.IsType<global::DataBase.Tools.WT.MSSQL.StorageVersion12.WT12ReadContainer>(reader);
            Assert.True(reader.CheckDB());
            ReadPointData[] points = reader.ReadPoints(WT12Historian.PumpId, WT12Historian.Time.AddMinutes(-1), WT12Historian.Time.AddMinutes(5), false).ToArray();
            Assert.Equal(new[] { 1.5, 2.5 }, points.Select(p => Convert.ToDouble(p.Attributes.Single(a => a.Trend).Value)).ToArray());
            // The first timestamp equals the written Time exactly, so no time-zone shift happens
            // between write and read.
            Assert.Equal(WT12Historian.Time, points[0].TimeStamp);
            // Under a Finnish culture times format with dots (10.05.03); the SQL text of the history read takes none of it.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
            try
            {
                // The attribute ID comes from the point just read, so the next read selects the
                // same "Item Value" attribute.
                int attribute = points[0].Attributes.Single(a => a.Trend).ID;
                // The count of 2 shows that the 00:59 to 01:05 window still holds both points
                // under the dotted time format.
                Assert.Equal(2, reader.ReadPointsByAttributeId(WT12Historian.PumpId, attribute, WT12Historian.Time.AddMinutes(-1), WT12Historian.Time.AddMinutes(5), 10, false).Count());
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            var manager = new WTTagsContainersManager();
            WTTagsContainer root = manager.GetRootContainer(connection);
            // The root container carries the database's name.
            Assert.Equal("WT12Historian", root.Name);
            // The mask matches the pump only, not the valve.
            Assert.Equal(new[] { "Pump1.Pressure" }, manager.GetTagsByMask("*.Pump*", root, true).Select(t => t.Key.Name).ToArray());
            // Tag 999 was never inserted, so it is the only tag reported; the pump with its
            // correct name passes.
            List<WTTagError> errors = manager.VerifyTags(new Dictionary<int, string> { { WT12Historian.PumpId, "Pump1.Pressure" }, { 999, "Ghost" } });
            Assert.Equal(new[] { 999 }, errors.Select(e => e.TagId).ToArray());

            // This database exists but has no tables, so getting a reader must fail with the
            // message checked below.
            string empty = SqlServerStandIn.NewDataBase("WTNoSchema", true);
            var error = Assert.Throws<ApplicationException>(() => WTTagsContainersManager.GetIWTReadContainer(empty));
            Assert.Equal("The storage has no valid structure.", error.Message);
        }

        [Fact]
        public void EnergyCityStorage_IsCreated_WritesTrendPoints_AndTheHistorianReadsThem()
        {
            string connection = SqlServerStandIn.NewDataBase("EnergyCity", true);
            string error;
            // The new, empty database fails the structure check. ComplexCheckAndUpdateDataBase
            // then builds the structure, and the error text becomes the assertion message if it
            // fails.
            Assert.False(EnergyCityStorage.IsCorrectStructureEC(connection, out error));
            Assert.True(EnergyCityStorage.ComplexCheckAndUpdateDataBase(false, true, false, connection, out error), error);
            // After the build, version detection names StorageEnergyCity instead of a WT version.
            Assert.Equal("StorageEnergyCity", new MSSQLWTFactory().CheckWTStorageVersion(connection).StorageNumber);
            // The tag groups and their storage depth come from the EnergyCity configuration, not from this library.
            using (var sql = new SqlConnection(connection))
            {
                sql.Open();
                new SqlCommand("INSERT INTO GroupTagWT (IdGroupTag, Name, TimeDepth, MeasurementDepth) VALUES (1, 'Boilers', 30, 12)", sql).ExecuteNonQuery();
                new SqlCommand("INSERT INTO GroupTagWT (IdGroupTag, Name, TimeDepth, MeasurementDepth) VALUES (2, 'Meters', 0, 0)", sql).ExecuteNonQuery();
            }

            var storage = new EnergyCityStorage();
            // Collects every batch of points the storage sends to its file cache. The empty list
            // asserted after Dispose shows that no write fell back to the cache.
            var cached = new List<SendPointsToBackFileCacheEventArgs>();
            storage.SendPointsToFileCacheEvent += (sender, e) => cached.Add(e);
            // The settings are the defaults saved by a new settings control.
            storage.Initialize(connection, new EnergyCitySettingControl().SaveSettings());
            var tag = new KeeperTag { Name = "Boiler1.Temperature", IsTrend = true, IdDataTypeInDb = 1, IdGroupTagWt = 1 };
            // InsertTag returns the new ID, which is stored back on the tag. GetTag finds it again
            // by name.
            tag.ID = (int)storage.InsertTag(tag);
            Assert.Equal(tag.ID, storage.GetTag("Boiler1.Temperature").Value.IdTag);
            // Two hours before today's midnight UTC, that is 22:00 UTC of the day before.
            DateTime time = DateTime.UtcNow.Date.AddHours(-2);
            storage.AddDataForWrite(new EnergyCityData(tag, time, time, 192, 1.5, 1.5, time, 0, 0));
            storage.AddDataForWrite(new EnergyCityData(tag, time.AddMinutes(1), time.AddMinutes(1), 192, 2.5, 2.5, time, 0, 0));
            // A meter of a group kept without limit, with one point in each of three archive tables (40 days apart).
            var meter = new KeeperTag { Name = "Meter1.Energy", IsTrend = true, IdDataTypeInDb = 1, IdGroupTagWt = 2 };
            meter.ID = (int)storage.InsertTag(meter);
            // old is 80 days before time. The loop writes at old, old plus 40 days and old plus 80
            // days (equal to time), with values 10, 11 and 12.
            DateTime old = time.AddDays(-80);
            for (int i = 0; i < 3; i++)
                storage.AddDataForWrite(new EnergyCityData(meter, old.AddDays(40 * i), old.AddDays(40 * i), 192, 10.0 + i, 10.0 + i, old, 0, 0));
            // The reads come after Dispose, which is expected to have stored every point queued by
            // AddDataForWrite.
            storage.Dispose();
            Assert.Empty(cached);

            IWTReadContainer reader = WTTagsContainersManager.GetIWTReadContainer(connection);
            Assert.IsType<EnergyCityReadContainer>(reader);
            ReadPointData[] points = reader.ReadPoints(tag.ID, time.AddMinutes(-1), time.AddMinutes(5), false).ToArray();
            // EnergyCity points are checked through Value rather than through a trend attribute.
            Assert.Equal(new[] { 1.5, 2.5 }, points.Select(p => Convert.ToDouble(p.Value)).ToArray());
            Assert.Equal(time.AddMinutes(1), points[1].TimeStamp);
            Assert.Equal(2.5, Convert.ToDouble(reader.ReadLastPoint(tag.ID).Value));
            // With bounds, the point of the first table is followed by the one next point, not by one of each later table.
            Assert.Equal(new[] { 10.0, 11.0 }, reader.ReadPoints(meter.ID, old.AddMinutes(-1), old.AddMinutes(1), true).Select(p => Convert.ToDouble(p.Value)).ToArray());
        }

        [Fact]
        public void ControlServiceDataBase_IsCreatedChecked_ExportedAndImportedBack()
        {
            // The database is only dropped, not created, so the first DeleteDB below reports
            // NotExists.
            string connection = SqlServerStandIn.NewDataBase("CSConfig");
            // The control service that opens the editor is not in the repository; it is made the shortest way.
            var editor = (IDBEditor)Activator.CreateInstance(typeof(IDBEditor).Assembly.GetType("DataBase.Tools.WT.MSSQL.MSSQLDBEditor"), true);
            editor.ConnectionString = connection;
            var messages = new List<string>();
            // Every message is kept as "type: text". The check at the end fails on any whose type
            // text starts with "Error".
            editor.SendMessageFunction = (text, type) => messages.Add(type + ": " + text);
            Assert.Equal(WorkResult.NotExists, editor.DeleteDB());
            Assert.Equal(WorkResult.Complete, editor.CreateDB());
            Assert.Equal(WorkResult.Complete, editor.CheckDB(false));

            // A new GUID per run keeps the temporary file name unique.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "csconfig-" + Guid.NewGuid().ToString("N") + ".xml");
            IDBDataManager manager = new MSSQLDBDataManager { ConnectionString = connection };
            manager.SendMessageFunction = (text, type) => messages.Add(type + ": " + text);
            try
            {
                // Exports the configuration to the file, then loads the same file back into the
                // database.
                Assert.True(manager.WriteXML(file, true));
                Assert.True(manager.WriteDB(file, true));
            }
            finally
            {
                // The file is deleted even when an assertion above fails.
                System.IO.File.Delete(file);
            }
            Assert.Equal(WorkResult.Complete, editor.ClearDB());
            Assert.DoesNotContain(messages, m => m.StartsWith("Error"));

            // A table whose column is missing fails the check.
            using (var sql = new SqlConnection(connection))
            {
                sql.Open();
                // Dropping one known column is enough to make CheckDB(false) return Error.
                new SqlCommand("ALTER TABLE AttributeDictionary DROP COLUMN Description", sql).ExecuteNonQuery();
            }
            Assert.Equal(WorkResult.Error, editor.CheckDB(false));
        }

        [Fact]
        public void ControlServiceDataBase_ManagersKeepWhatTheControlServiceWrites()
        {
            string connection = SqlServerStandIn.NewDataBase("CSManagers");
            var editor = (IDBEditor)Activator.CreateInstance(typeof(IDBEditor).Assembly.GetType("DataBase.Tools.WT.MSSQL.MSSQLDBEditor"), true);
            editor.ConnectionString = connection;
            // The editor creates the tables before the control service database uses them.
            Assert.Equal(WorkResult.Complete, editor.CreateDB());
            // The control service (not in the repository) starts its database the shortest way.
            var sets = new Ralvatix.TDS.Tools.SBDConnectionSets { sPatch = connection, sParam1 = "Plant" };
            var db = new MSSQLControlServiceDB();
            // Init takes the connection sets by reference. sPatch carries the connection string.
            db.Init(ref sets);

            db.GetSettingaManager().WriteOptions("Port", "8080");
            Assert.Equal("8080", db.GetSettingaManager().ReadOptions("Port"));

            var info = new Ralvatix.TDS.Tools.SEventInfo { DateTime = DateTime.Now, Text = "Started", ProjectName = "Plant", AppName = "CS", CompName = "Pump", CompStructUnitName = "Line" };
            // AddEvent fills info.EventId, which the next call uses to read the event back.
            db.GetEventLoggerBD().AddEvent(ref info, true, 100);
            Ralvatix.TDS.Tools.SEventInfo read;
            db.GetEventLoggerBD().GetEventById(info.EventId, out read);
            Assert.Equal("Started", read.Text);
            Assert.Equal(1, db.GetEventLoggerBD().Count);
            // An event added without a project name is listed with an empty one.
            info = new Ralvatix.TDS.Tools.SEventInfo { DateTime = DateTime.Now, Text = "Login", AppName = "CS", CompName = "Security", CompStructUnitName = "" };
            db.GetEventLoggerBD().AddEvent(ref info, true, 100);
            Ralvatix.TDS.Tools.SEventInfo[] events;
            // Both events come back, the later "Login" event first with an empty project name,
            // then "Started" with "Plant".
            db.GetEventLoggerBD().GetEvents(-1, null, 0, out events);
            Assert.Equal(new[] { "", "Plant" }, events.Select(e => e.ProjectName).ToArray());
            // The range call with the Login event's ID minus one and 1 returns just that event,
            // again with an empty project name.
            db.GetEventLoggerBD().GetEventsByRange(info.EventId - 1, 1, out events);
            Assert.Equal("", events.Single().ProjectName);

            // AddSchedule returns the new ID. After it, the name "Night" is no longer unique and
            // the list holds only that schedule.
            int schedule = db.GetScheduleDBManager().AddSchedule("Night");
            Assert.False(db.GetScheduleDBManager().IsUniqueName("Night"));
            Assert.Equal(new[] { schedule }, db.GetScheduleDBManager().GetScheduleList().Select(s => s.ID).ToArray());

            var project = new Ralvatix.TDS.Tools.SProjectInfoFull("Plant", "op") { sDescription = "Line 2" };
            db.GetProjectManagerBD().AddProject(ref project);
            Assert.Equal(new[] { "Plant" }, db.GetProjectManagerBD().GetAllProjectName());

            // The security manager is used through ISecurityManagerDB.
            var security = (OBRETIX.SecurityModule.Server.Interfaces.ISecurityManagerDB)db.GetSecurityManagerDB();
            var user = new OBRETIX.SecurityModule.Common.UserInfo { ID = Guid.NewGuid(), Login = "op", Password = "pw", FullName = "Operator", Enable = true };
            var role = new OBRETIX.SecurityModule.Common.RoleInfo { ID = Guid.NewGuid(), Name = "Operators" };
            security.AddUser(user);
            security.AddRole(role);
            security.AssignUserRole(user.ID, role.ID);
            Guid[] roles;
            security.GetUserRolesIds(user.ID, out roles);
            Assert.Equal(new[] { role.ID }, roles);
            var session = new OBRETIX.SecurityModule.Common.SessionInfo { ID = Guid.NewGuid(), UserID = user.ID, IPaddress = "127.0.0.1", BeginDateTime = DateTime.Now };
            security.CreateSession(session);
            // Closing the session marks it closed; it is the only session in the list.
            security.CloseSession(session.ID, DateTime.Now);
            OBRETIX.SecurityModule.Common.SessionInfo[] sessions;
            security.GetSessionInfosList(out sessions);
            Assert.True(sessions.Single().IsClosed);

            // The project file is stored as one transaction batch.
            var file = (Ralvatix.PPD.IProjectFile)Activator.CreateInstance(typeof(IDBEditor).Assembly.GetType("DataBase.Tools.WT.MSSQL.Managers.SQLProjectSettingsDBManager"), true);
            file.Init(sets);
            // A data type of no component is stored with a NULL component and read back.
            var dataType = new Ralvatix.TDS.Tools.DataTypes.SCompoundTypeInfo { vID = Guid.NewGuid(), sName = "Flow", nLastAccess = DateTime.Now };
            file.TypeManager.AddDataType(dataType, new Ralvatix.TDS.Tools.DataTypes.SAttributeInfo[0]);
            Ralvatix.TDS.Tools.DataTypes.SCompoundTypeInfo dataTypeRead;
            Ralvatix.TDS.Tools.DataTypes.SAttributeInfo[] dataTypeAttributes;
            // The read fills both outputs; only the name is checked.
            file.TypeManager.GetDataType(dataType.vID, out dataTypeRead, out dataTypeAttributes);
            Assert.Equal("Flow", dataTypeRead.sName);
            var type = new Ralvatix.ControlService.SComponentTypeInfo { vID = Guid.NewGuid(), sName = "Pump", sClassifer = "Units", sDllName = "Pumps.dll", vClassName = "Pumps.Pump" };
            // The component type is registered first, so the component below can refer to it by
            // vComponentType.
            db.GetComponentTypesBD().RegisterComponentType(type);
            Ralvatix.ControlService.SComponentTypeInfo typeRead;
            db.GetComponentTypesBD().GetComponentType(type.vID, out typeRead);
            Assert.Equal("Pumps.Pump", typeRead.vClassName);
            var component = new Ralvatix.TDS.Tools.SComponentInfo { sName = "Pump", vID = Guid.NewGuid(), vComponentType = type.vID };
            // The saver is also an IProjectFile. Adds made through it are part of the batch, and
            // Commit runs before Dispose, so EnumTags afterwards finds the tag.
            using (Ralvatix.TDS.Tools.ITransactionSaver saver = file.GetTransaction())
            {
                var batch = (Ralvatix.PPD.IProjectFile)saver;
                batch.AddComponent(component);
                batch.AddTag(Ralvatix.TDS.Tools.ETagType.Input, component.vID, "Pressure", Guid.NewGuid());
                saver.Commit();
            }
            IEnumerable<string> tags;
            file.EnumTags(Ralvatix.TDS.Tools.ETagType.Input, component.vID, out tags);
            Assert.Equal(new[] { "Pressure" }, tags.ToArray());
        }


        [Fact]
        public void StorageEditControl_ListsTheKeepersTags_AndDeletesTheSelectedOne()
        {
            // The storage gets one keeper and two tags before the control opens, so the control
            // should show 1 keeper and 2 tags.
            string connection = SqlServerStandIn.NewDataBase("WT12Editor");
            IWTStorage storage = new MSSQLWTFactory().GetWTStorageVersion("MSSQLWT12").GetStorage();
            storage.Initialize(connection);
            storage.CreateDB();
            storage.RegisterDataKeeper(Guid.NewGuid());
            storage.PrepareForInsertTags();
            storage.InsertTag(NewTag("Pump1.Pressure"));
            storage.InsertTag(NewTag("Valve7.State"));
            // Flags for the control's private instance members, which the test reaches by
            // reflection.
            const System.Reflection.BindingFlags Hidden = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            string shown = null;
            // ModalDriver.Answer answers the delete confirmation dialog with Yes, so the deletion
            // goes ahead.
            UiThread.Run(() => Programs.ModalDriver.Run(() =>
            {
                using (var control = new global::DataBase.Tools.WT.Design.StorageEditControl())
                {
                    // CreateControl creates the control's handle before its lists and grid are
                    // filled.
                    control.CreateControl();
                    // As after the connection wizard's OK (tsbCreateConnection_Click).
                    typeof(global::DataBase.Tools.WT.Design.StorageEditControl).GetField("m_connectionInfo", Hidden).SetValue(control, new ConnectionInfo("MSSQL", connection));
                    control.GetType().GetMethod("FillTagList", Hidden).Invoke(control, null);
                    var keepers = Programs.ModalDriver.Field<ListBox>(control, "lbKeepers");
                    // Selecting the last keeper, here the only one, fills the grid with its two
                    // tags.
                    keepers.SelectedIndex = keepers.Items.Count - 1;
                    var grid = Programs.ModalDriver.Field<DataGridView>(control, "dgvTags");
                    // The counts are recorded before the delete and the remaining row count after
                    // it, so one string checks both.
                    shown = keepers.Items.Count + " keeper(s), " + grid.RowCount + " tags";
                    grid.ClearSelection();
                    // Only the first row, Pump1.Pressure, is selected for deletion.
                    grid.Rows[0].Selected = true;
                    // The click handler is invoked directly, with a null sender.
                    control.GetType().GetMethod("tsbDeleteTags_Click", Hidden).Invoke(control, new object[] { null, EventArgs.Empty });
                    shown += ", then " + grid.RowCount;
                }
            }, Programs.ModalDriver.Answer(DialogResult.Yes)));
            Assert.Equal("1 keeper(s), 2 tags, then 1", shown);
            // The deletion reached the database: only the valve remains.
            Assert.Equal(new[] { "Valve7.State" }, storage.GetTagsOnMask("*").Select(t => t.Name).ToArray());
        }
    }
}
