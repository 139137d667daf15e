/*
 * Drives the historical service end to end inside the host. Each xUnit test asks
 * HostRunner.InDomain for a fresh HistoricalServiceHostRunner, whose public entry starts the host
 * with a list of initializers and then runs one named scenario against a temporary folder.
 * Scenarios build a project with CreateProject and AddGroup, set Project.Instance.IsDesignMode to
 * false to record, and set it back to true in a finally block. They report through Fact as named
 * values that the test compares as strings, with point lists joined by ';'. Client-side reads run
 * HistoryClientRunner in a further domain, which connects back to the server over TCP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Xunit;

namespace Ralvatix.Tests.HistoricalService
{
    /// <summary>
    /// The history service as the host loads it: each test runs the real ApplicationHost in an AppDomain of its own
    /// with the initializers of Ralvatix.Tools, Ralvatix.DataBase, Ralvatix.ObjectModel, the alarm service and
    /// Ralvatix.ObjectModel.HistoricalService, creates a project with one item holding a tagged object, and works
    /// through the item's historical manager.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class HistoricalServiceTests : IDisposable
    {
        /// <summary>
        /// A new GUID in the name keeps folders apart. xUnit builds a new instance of the class for
        /// each test, so every test gets its own empty folder, and the project file, storages and
        /// exports all land inside it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "history-" + Guid.NewGuid().ToString("N"));

        public HistoricalServiceTests()
        {
            // The folder must exist before the runner starts the host, because StartHost and the
            // scenarios write into it straight away.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes recursively, so the folder goes along with everything the scenario left in
            // it: history files, stream folders, exports and marker files.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // Each call gets a new runner in its own domain. The runner's facts come back as a
            // dictionary from fact name to its string form, so the asserts compare text such as
            // "True" and "1.5;2.5;3.5".
            return HostRunner.InDomain<HistoricalServiceHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void RuntimeRecordsAttributeChangesInACompoundStorageAndReadsThemBack()
        {
            IDictionary<string, string> facts = Run("RecordCompound");

            // "init" is the value StartHost returned for this domain, so "True" means every listed
            // initializer loaded.
            Assert.Equal("True", facts["init"]);
            Assert.Equal("HistoricalManager", facts["itemService"]);
            // Record sets 1.5, 2.5 and 3.5 in that order and reads them back, so the string also
            // shows the order in which the points were stored.
            Assert.Equal("1.5;2.5;3.5", facts["read"]);
            Assert.Equal("3.5", facts["latest"]);
            // True when at least one *.history file exists anywhere under the project's folder.
            Assert.Equal("True", facts["storageFile"]);
        }

        /// <summary>A file size limit of 2048 MB is far above what three points take, so the group's storage keeps them all.</summary>
        [Fact]
        public void AGroupWithAFileSizeLimitOf2048MegabytesStoresEveryPoint()
        {
            IDictionary<string, string> facts = Run("RecordSizeLimited");

            // Values are read at design time straight from the storage, after the runtime
            // recording has ended.
            Assert.Equal("1.5;2.5;3.5", facts["stored"]);
        }

        [Fact]
        public void AGroupWithAReserveStorageFlushesEachPointIntoItsReserveFileToo()
        {
            IDictionary<string, string> facts = Run("RecordReserve");

            Assert.Equal("1.5;2.5;3.5", facts["read"]);
            // The reserve read uses the same time window as the main read, so both strings must
            // match point for point.
            Assert.Equal("1.5;2.5;3.5", facts["reserve"]);
            Assert.Equal("True", facts["reserveFile"]);
            // The part before the slash is the main storage after its first point, 1.5, was
            // deleted. The part after it is the reserve, which still holds all three points.
            Assert.Equal("2.5;3.5/1.5;2.5;3.5", facts["helper"]);
        }

        [Fact]
        public void FileStorageKeepsTheHistoryInAFolderOfStreams()
        {
            IDictionary<string, string> facts = Run("RecordFile");

            Assert.Equal("1.5;2.5;3.5", facts["read"]);
            // True when any subfolder at all exists under the project's folder, which the
            // folder-of-streams storage creates.
            Assert.Equal("True", facts["storageFolder"]);
        }

        [Fact]
        public void PostgreSqlStorageKeepsTheHistoryInTheProjectsDataBaseConnection()
        {
            // Uses RunPostgreSql rather than Run, because that entry creates the database before
            // the scenario and drops it afterwards.
            IDictionary<string, string> facts = HostRunner.InDomain<HistoricalServiceHostRunner>(runner => runner.RunPostgreSql(folder));

            Assert.Equal("HistorySettingsGroupPostgreSQLStorage", facts["storage"]);
            Assert.Equal("1.5;2.5;3.5", facts["read"]);
            // The design-time read straight from the database finds exactly the three recorded
            // rows.
            Assert.Equal("3", facts["rows"]);
            // "ended" means the watcher saw at least one connection-check thread and none of them
            // was still alive once recording stopped.
            Assert.Equal("ended", facts["checkThread"]);
            // Each flush's free-space check reads the storage's location, the system drive's root.
            Assert.Equal("", facts["exceptions"]);
        }

        [Fact]
        public void ScriptHelperAndWriterAppendPointsThatReadBack_DeleteAndClearRemoveThem()
        {
            IDictionary<string, string> facts = Run("Api");

            // These two points were appended through HistoricalServiceHelper one and two minutes
            // after the start of the window.
            Assert.Equal("10;11", facts["helperRead"]);
            Assert.Equal("11", facts["helperLatest"]);
            Assert.Equal("10;11;20;21", facts["writerRead"]);
            Assert.Equal("10;11;20;21", facts["designRead"]);
            // The deleted point is 20, at start plus three minutes, so the neighbours on either
            // side stay.
            Assert.Equal("10;11;21", facts["afterDelete"]);
            // After ClearDataHistorySources the read gives back no points. A null result is also
            // counted as 0.
            Assert.Equal("0", facts["afterClear"]);
        }

        /// <summary>A pen that holds no point has no last point, on the server's own manager and on a client station's.</summary>
        [Fact]
        public void LatestPointOfAPenWithoutPointsIsReportedMissingLocallyAndRemotely()
        {
            IDictionary<string, string> facts = Run("LatestOfAnEmptyPen");

            // "False" is the return value of GetLatestPointValue. The pen has a group but no point
            // was ever written to it.
            Assert.Equal("False", facts["local"]);
            // The client domain's item hands out a manager of this type instead of
            // HistoricalManager.
            Assert.Equal("RemoteHistoricalManager", facts["remoteManager"]);
            Assert.Equal("False", facts["remote"]);
        }

        /// <summary>Loading history over stored points (as UploadTrend does) replaces the values of equal time stamps.</summary>
        [Fact]
        public void InsertReplaceRangeReplacesTheStoredValuesOfEqualTimeStamps()
        {
            IDictionary<string, string> facts = Run("InsertReplace");

            // Only the point at minute 2 is replaced: 11 becomes 21. The points at minutes 1, 3
            // and 4 stay as they were.
            Assert.Equal("10;21;12;13", facts["onePoint"]);
            // Minutes 3 and 4 are replaced by 32 and 33. Minute 5 had no point, so 14 is inserted
            // as a new one.
            Assert.Equal("10;21;32;33;14", facts["severalPoints"]);
        }

        [Fact]
        public void HistoricalServerServesPackedHistoryOverLoopbackTcp()
        {
            IDictionary<string, string> facts = Run("Remoting");

            // The server returns packed bytes. The fact holds them after
            // RemoteSyncReaderHelper.UnPack has turned them back into points.
            Assert.Equal("1.5;2.5;3.5", facts["remoteRead"]);
            Assert.Equal("G", facts["remoteGroup"]);
            Assert.Equal("False", facts["remoteLoading"]);
        }

        [Fact]
        public void ManagerEditorsListTheSettingsGroupsAndPens_GroupDialogShowsTheGroup()
        {
            IDictionary<string, string> facts = Run("Editors");

            // Contains rather than Equal, because the list can also show groups the manager had
            // before "G" was added.
            Assert.Contains("G", facts["groups"].Split(','));
            // The name text box, then the state of the "do trend" check box, joined by a slash.
            Assert.Equal("G/True", facts["groupDialog"]);
            Assert.Equal("True", facts["pensControl"]);
        }

        [Fact]
        public void SettingsGroupDialogRefusesAnEmptyNameOnOkAndStaysOpen_NoGroupIsAdded()
        {
            IDictionary<string, string> facts = Run("AddGroupWithoutName");

            // The text of the message box shown on OK.
            Assert.Equal("Resolve the errors first.", facts["box"]);
            Assert.Equal("The settings group name is empty.", facts["nameError"]);
            Assert.Equal("True", facts["stillOpen"]);
            // The list of groups still holds only what the fresh manager had, so the nameless
            // group was never added.
            Assert.Equal("Default", facts["groups"]);
        }

        [Fact]
        public void PastedGroupsPensAreAppliedAlsoWhenAnEmptyGroupIsDeletedAfterThePaste()
        {
            IDictionary<string, string> facts = Run("PasteThenDeleteEmptyGroup");

            // E was deleted after the paste. The pasted copy of G, together with its pen, still
            // reaches the manager on apply.
            Assert.DoesNotContain("E", facts["groups"].Split(','));
            // Two pens: G's own pen and the pen carried by the pasted copy of G.
            Assert.Equal("2", facts["sources"]);
        }

        [Fact]
        public void AttributeSettingsOfTwoTagsOpenAlsoWhenOneTagsGroupListsAnAttributeItNoLongerHas()
        {
            IDictionary<string, string> facts = Run("EditTagsWithAGoneAttribute");

            // Row "Value" is ticked for G, which both tags record. Row "Other", which only the
            // second tag's type has, is unticked.
            Assert.Equal("Value:Checked;Other:False", facts["grid"]);
        }

        [Fact]
        public void GroupTrendTagDialogTicksAGroupForTheAttributeEverySelectedTagRecordsInIt()
        {
            IDictionary<string, string> facts = Run("GroupTrendTwoTags");

            // Value is ticked in G because both selected tags record it there. Other lists no
            // group at all.
            Assert.Equal("Value:G=True;Other:", facts["ticks"]);
        }

        [Fact]
        public void PenListInTheProjectBrowserSortsByNameAndFiltersByGroup()
        {
            IDictionary<string, string> facts = Run("PenList");

            // Rows in the order the pens were added, each shown as name/group.
            Assert.Equal("Item1.Obj1:T.Value/G,Item1.A:T.Value/H", facts["listed"]);
            // After the sort click, "Item1.A" comes before "Item1.Obj1".
            Assert.Equal("Item1.A:T.Value/H,Item1.Obj1:T.Value/G", facts["sorted"]);
            Assert.Equal("Item1.Obj1:T.Value/G", facts["filtered"]);
        }

        [Fact]
        public void VerifyReportsThePensWhoseAttributeIsGone()
        {
            IDictionary<string, string> facts = Run("Verify");

            // An empty string: verification reports no trouble while both tagged objects still
            // exist.
            Assert.Equal("", facts["valid"]);
            // The trouble type name followed by the pen that ScanInvalidHistorySources reports,
            // with "Item1." removed from its path.
            Assert.Equal("InvalidHistorySourcesTrouble:Obj2.T.Value", facts["afterDelete"]);
        }

        [Fact]
        public void ADroppedPenIsOfferedAsABindableAttributeOfItsGroup()
        {
            IDictionary<string, string> facts = Run("Binders");

            // The binder factory for history sources is among the factories offered for the
            // dropped pen.
            Assert.Equal("True", facts["offered"]);
            // Binder name, value type, locator type and the locator's group name, joined by ':'.
            // The tag and the attribute are joined with '_' in the name.
            Assert.Equal("T_Value:Double:HistorySourceLocator:G", facts["binders"]);
            // An empty dropped collection offers no history-source factory.
            Assert.Equal("False", facts["offeredForOther"]);
        }

        [Fact]
        public void FindsObjectTypesListBothExporters()
        {
            IDictionary<string, string> facts = Run("FindTypes");

            Assert.Contains("CsvExporter", facts["objects"].Split(','));
            Assert.Contains("XmlExporter", facts["objects"].Split(','));
        }

        [Fact]
        public void IntervalGenerationRepeatsTheLastValueForEachMissedSecond()
        {
            IDictionary<string, string> facts = Run("GapFilling");

            // Only one distinct value appears, because every generated point repeats 5.
            Assert.Equal("5", facts["values"]);
            Assert.Equal("216", facts["generatedQuality"]);
            // At least six points fill the window: the recorded change and the generated points
            // that follow it.
            Assert.True(int.Parse(facts["count"]) >= 6, facts["count"]);
        }

        [Fact]
        public void AGroupWhoseStorageFailsToOpenIsNamedInAWarningAndMakesTheManagerNonoperable_TheOtherGroupStillRecords()
        {
            IDictionary<string, string> facts = Run("Health");

            Assert.Equal("Undefined", facts["statusAtDesignTime"]);
            // The number of message boxes answered, then the last line of each box's text. F is
            // the group whose storage cannot open.
            Assert.Equal("1:F", facts["warnings"]);
            Assert.Equal("Nonoperability", facts["status"]);
            // G's pen still records all three values, although the manager as a whole reports
            // Nonoperability.
            Assert.Equal("1.5;2.5;3.5", facts["read"]);
        }

        /// <summary>The free-space rule: on a root drive of 500 MB free or less a group's flush is refused and a warning event
        /// reaches the item's alarm service through 021's AlarmServiceHelper.</summary>
        [Fact]
        public void AGroupOnADriveWithoutFreeSpaceRefusesItsFlushAndSendsAWarningEvent()
        {
            // When RerunOnASmallRoot returns true the method returns at once with no assert, and
            // only the run on a small root checks the warning.
            if (HostRunner.RerunOnASmallRoot(GetType().FullName + "." + nameof(AGroupOnADriveWithoutFreeSpaceRefusesItsFlushAndSendsAWarningEvent)))
                return;
            IDictionary<string, string> facts = Run("NoFreeSpace");

            // The text of the alarm event raised by the manager, with the drive root it checked.
            Assert.Equal("Not free space on drive: /", facts["warnings"]);
        }

        [Fact]
        public void AHealthyManagerTurnsOperableOnItsStatusTickAndTellsTheReservationManager()
        {
            IDictionary<string, string> facts = Run("HealthyTick");

            // The reservation manager's own map of statuses turned to Operability within the
            // polling limit.
            Assert.Equal("True", facts["notified"]);
            Assert.Equal("Operability", facts["status"]);
        }

        [Fact]
        public void RegisterInHistoryServiceDialogAddsThePenChecked()
        {
            IDictionary<string, string> facts = Run("Register");

            // The attribute rows of the grid, then the header of G's column.
            Assert.Equal("Value:G", facts["grid"]);
            // The number of errors ApplyChanges returned. 0 means the pen was created without
            // complaint.
            Assert.Equal("0", facts["errors"]);
            Assert.Equal("T.Value:G", facts["pens"]);
        }

        [Fact]
        public void LoadingOnRequestBackfillsThePenFromTheOpcHdaServer()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<HistoricalServiceHostRunner>(runner => runner.RunBackfill(folder));

            // IsLoaded after LoadData, once IsLoading has gone false or the 60 s limit has run
            // out.
            Assert.Equal("True", facts["isLoaded"]);
            // The three hourly points that the HDA history file holds, read back from G's own
            // storage at design time.
            Assert.Equal("20.5;21.5;22.5", facts["loaded"]);
        }

        [Fact]
        public void CsvExporterMadeByItsWizardWritesOneFileOfThePensIntervalsWhenMakeIsSet()
        {
            IDictionary<string, string> facts = Run("CsvExport");

            // The exporter's type name, then "SourceSetup" if the exporter has a tag of that name.
            Assert.Equal("CsvExporter:SourceSetup", facts["wizard"]);
            // One file, and its extension. The copied stylesheet is not counted.
            Assert.Equal("1:.csv", facts["files"]);
            // Make is back to false once the exporter has finished its run.
            Assert.Equal("False", facts["makeAfter"]);
            // One row per fetch step, newest first (ToPast), each with the value in force at that time.
            Assert.Equal("6;5;4", facts["values"]);
        }

        [Fact]
        public void CsvExporterQuotesAHeadlineHoldingTheSeparator_AFileNameHeaderKeepsItsExtensionLast()
        {
            IDictionary<string, string> facts = Run("CsvExportWithHeadlineAndFileNameHeader");

            // The first line of the file: an empty first cell, the quoted headline in column 2,
            // then the separator.
            Assert.Equal(",\"Flow, m3/h\",", facts["headline"]);
            // The exporter's name, the base of the header file name, a run of digits and
            // underscores, and then the header's extension.
            Assert.Matches(@"^Exp1_daily_[0-9_]+\.csv$", facts["fileName"]);
        }

        [Fact]
        public void UndoRestoresAnExportersNoDataValueAndXmlFooters()
        {
            IDictionary<string, string> facts = Run("ExporterUndo");

            // The undo put back the enum's value from before the change to EmptyString.
            Assert.Equal("NoDataString", facts["noDataValue"]);
            // True when the footer list after undo is the very same object as before the change.
            Assert.Equal("True", facts["footers"]);
        }

        [Fact]
        public void XmlExporterWritesThePensPointsAndReferencesItsStylesheet()
        {
            IDictionary<string, string> facts = Run("XmlExport");

            Assert.Equal("XmlExporter:SourceSetup", facts["wizard"]);
            Assert.Equal("1:.xml", facts["files"]);
            Assert.Equal("6;5;4", facts["values"]);
            // The data of the file's first processing instruction names the stylesheet.
            Assert.Contains("simple.xsl", facts["stylesheet"]);
            // The built-in stylesheet, installed in the global settings' Templates, is copied beside the file and shows its values.
            Assert.Equal("6;5;4", facts["view"]);
        }

        /// <summary>
        /// An empty registration on a trial passes. A named registration without the exporter flag
        /// throws LicenseException. The same name with Exporter.Enabled=1 passes.
        /// </summary>
        [Theory]
        [InlineData("", true, "ok")]
        [InlineData("Name=Plant", false, "LicenseException")]
        [InlineData("Name=Plant,Exporter.Enabled=1", false, "ok")]
        public void ExporterLicenceRefusesAnExporterInAnItemUnlessTheRegistrationEnablesIt(string registration, bool isTrial, string expected)
        {
            // RunLicensed hands the registration and the trial flag to StartHost, so the licence
            // state is fixed before the scenario runs.
            IDictionary<string, string> facts = HostRunner.InDomain<HistoricalServiceHostRunner>(
                runner => runner.RunLicensed(folder, registration, isTrial, "ExporterLicence"));

            // With no exporter in the item, the licence check passes whatever the registration is.
            Assert.Equal("ok", facts["withoutExporter"]);
            Assert.Equal(expected, facts["withExporter"]);
        }

        /// <summary>
        /// The same three cases as the exporter licence, with DBHistoryStorage.Enabled as the flag
        /// that turns the check on.
        /// </summary>
        [Theory]
        [InlineData("", true, "ok")]
        [InlineData("Name=Plant", false, "LicenseException")]
        [InlineData("Name=Plant,DBHistoryStorage.Enabled=1", false, "ok")]
        public void DataBaseStorageLicenceRefusesAPostgreSqlGroupUnlessTheRegistrationEnablesIt(string registration, bool isTrial, string expected)
        {
            IDictionary<string, string> facts = HostRunner.InDomain<HistoricalServiceHostRunner>(
                runner => runner.RunLicensed(folder, registration, isTrial, "DataBaseLicence"));

            // With only the compound-storage group G in the item, the database-storage licence
            // check passes.
            Assert.Equal("ok", facts["withoutDataBaseGroup"]);
            Assert.Equal(expected, facts["withDataBaseGroup"]);
        }
    }

    /// <summary>
    /// Runs inside the host's domain. Each public entry starts the host with its initializers and
    /// hands the folder to a scenario, which records facts through Fact. The fields below carry
    /// values from an entry to its scenario, because RunScenario takes only the folder and the
    /// scenario's name.
    /// </summary>
    public class HistoricalServiceHostRunner : HostRunner
    {
        /// <summary>The type id of the folder-of-streams storage (HistorySettingsGroupFileStorage.StorageTypeId).</summary>
        private static readonly Guid FileStorageTypeId = new Guid("{74FD420F-F423-4d90-A998-222AB55112EC}");

        /// <summary>The type id of the PostgreSQL storage (HistorySettingsGroupPostgreSQLStorage.StorageTypeId).</summary>
        private static readonly string PostgreSql = Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER")
            ?? "Host=localhost;Username=postgres;Password=postgres";

        /// <summary>
        /// Passed to HistorySettingsGroupStorageManager.CreateStorage through AddGroup to give a
        /// group the PostgreSQL storage.
        /// </summary>
        private static readonly Guid PostgreSqlStorageTypeId = new Guid("{20A0D381-C597-491B-A649-0BF75602C89F}");

        public string[] Run(string folder, string scenario)
        {
            // The initializer list includes Ralvatix.Tools.Scripting, which the other entries
            // leave out.
            Fact("init", StartHost(folder, "HistoricalService", "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService"));

            return RunScenario(folder, scenario);
        }

        /// <summary>Creates the history database (and its user) with the superuser, as the IDE's storage setup does, records
        /// into it and drops it (all inside this domain: Npgsql is used in no other).</summary>
        public string[] RunPostgreSql(string folder)
        {
            // This entry has the same initializer list as Run, without the scripting initializer.
            Fact("init", StartHost(folder, "HistoricalService", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService"));
            // "rhist_" plus ten lowercase hex digits. A fresh name for each run keeps databases
            // and roles of different runs apart, and the name also serves as an unquoted
            // PostgreSQL identifier.
            m_dataBase = "rhist_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            try
            {
                return RunScenario(folder, "RecordPostgreSql");
            }
            finally
            {
                // In the finally block, so the database and its role go away even when the
                // scenario throws.
                DropDataBase(m_dataBase);
            }
        }

        /// <summary>
        /// Set by RunPostgreSql before the scenario runs. RecordPostgreSql and DropDataBase both
        /// work on this name.
        /// </summary>
        private string m_dataBase;

        /// <summary>
        /// Takes host and port from the superuser's connection string, then names the new database
        /// and its own user, which is the database name plus "_User". RecordPostgreSql creates the
        /// database with this string.
        /// </summary>
        private static string StorageConnectionString(string dataBase)
        {
            // Parses the superuser's connection string only to borrow its host and port. Its
            // credentials are not used here.
            var super = new Npgsql.NpgsqlConnectionStringBuilder(PostgreSql);
            return new Npgsql.NpgsqlConnectionStringBuilder
            {
                Host = super.Host, Port = super.Port, Database = dataBase, Username = dataBase + "_User", Password = "history"
            }.ConnectionString;
        }

        private static void DropDataBase(string dataBase)
        {
            // Clears Npgsql's pools first, so no pooled connection to the test database stays
            // open.
            Npgsql.NpgsqlConnection.ClearAllPools();
            // Connects to the "postgres" database, because PostgreSQL cannot drop the database a
            // session is connected to.
            using (var connection = new Npgsql.NpgsqlConnection(new Npgsql.NpgsqlConnectionStringBuilder(PostgreSql) { Database = "postgres" }.ConnectionString))
            {
                connection.Open();
                // The database is dropped before its user role. WITH (FORCE) ends any other
                // sessions still connected to it. IF EXISTS keeps the drop from failing when setup
                // stopped before creating one of them.
                foreach (string sql in new[] { "DROP DATABASE IF EXISTS \"" + dataBase + "\" WITH (FORCE)", "DROP ROLE IF EXISTS \"" + dataBase + "_User\"" })
                    using (var command = new Npgsql.NpgsqlCommand(sql, connection))
                        command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets up the database with its trend storage, a connection named "Pg" and a group "Db" on
        /// PostgreSQL storage. It then records through Record while watching the storage's
        /// connection-check threads and collecting logged exceptions, and reads the rows back at
        /// design time.
        /// </summary>
        private void RecordPostgreSql(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var super = new Npgsql.NpgsqlConnectionStringBuilder(PostgreSql);
            // The superuser's name and password, as the pair that the storage utilities use to
            // create the database, its user and the trend storage.
            var superUser = new KeyValuePair<string, string>(super.Username, super.Password);
            string storage = StorageConnectionString(m_dataBase);
            Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage.PostgreSQLStorageUtilities.CreateStorageDataBaseWithUser(storage, superUser);
            // The trend storage is made for this item's Id, and that must happen before the
            // group's storage opens it at runtime.
            Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage.PostgreSQLStorageUtilities.CreateTrendStorage(storage, superUser, item.Id);
            var connections = (Ralvatix.ObjectModel.ConnectionManaging.StorageConnectionCollection)((Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager)
                item.GetService(typeof(Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager))).Connections;
            // The connection is registered under the storage's own connection string.
            connections.Add(new Ralvatix.ObjectModel.ConnectionManaging.StorageConnection("Pg", storage, "", Ralvatix.ObjectModel.ConnectionManaging.ProviderType.PostgreSql));
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "Db", PostgreSqlStorageTypeId);
            // Records the runtime type of the storage that CreateStorage produced for the
            // PostgreSQL type id.
            Fact("storage", group.HistorySettingsGroupStorage.GetType().Name);
            var source = new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id);
            manager.HistorySources.Add(source);
            Project.Instance.Save();
            // In Play each opened container of the storage checks its connection on a timer thread, which its close ends.
            var checks = new HashSet<Thread>();
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            bool recording = true;
            // Polls every 5 ms while recording is true. It reads the private field chain
            // m_storage, then m_connectionTimerThread, then m_workerThread. The null checks let it
            // skip polls made while no container is open.
            var watcher = new Thread(() =>
            {
                for (; recording; Thread.Sleep(5))
                {
                    object container = typeof(HistorySettingsGroupDataBaseStorage).GetField("m_storage", flags).GetValue(group.HistorySettingsGroupStorage);
                    object timer = container?.GetType().GetField("m_connectionTimerThread", flags).GetValue(container);
                    if (timer != null)
                        checks.Add((Thread)timer.GetType().GetField("m_workerThread", flags).GetValue(timer));
                }
            });
            watcher.Start();
            var listener = new ExceptionListener();
            // Listens to every log trace while recording runs, and is removed straight after, so
            // later logging is not counted.
            Ralvatix.Tools.Logging.Log.All.Listeners.Add(listener);
            Fact("read", Record(node, manager, "Db"));
            Ralvatix.Tools.Logging.Log.All.Listeners.Remove(listener);
            Fact("exceptions", listener.Names);
            // Cleared only after Record has returned design mode to true, so the watcher's last
            // polls still see the containers being closed.
            recording = false;
            // Waits for the watcher, so checks is no longer written when it is read.
            watcher.Join();
            // "none" when no thread was ever seen, "alive" when any is still running, and
            // otherwise "ended".
            Fact("checkThread", checks.Count == 0 ? "none" : checks.Any(thread => thread.IsAlive) ? "alive" : "ended");
            // Back at design time the pen is read from the database itself.
            AttributeValue[] stored;
            // The window of five minutes back to one minute ahead covers the points that Record
            // wrote about a second earlier.
            manager.GetDataFromHistorySources(source, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1), 0, false, out stored);
            Fact("rows", stored == null ? 0 : stored.Length);
        }

        /// <summary>An OPC HDA connector (031) on the stand-in HDA server whose history file holds three hourly points of
        /// Plant.Boiler.Temperature from 4 hours ago; its tag is a pen of group G (start loading one day back, all at once).</summary>
        public string[] RunBackfill(string folder)
        {
            // Fixed id of the HDA server. The servers file lists it, and the connector refers to
            // it through m_historian.
            var historian = new Guid("5C0F3A10-7D2B-4E61-9A8C-2B7E4D1F0A03");
            // One tab-separated line: the class id in braces, a program id, a description, and the
            // HDA 1.0 category in braces. It is read through OPCENUM_SERVERS.
            File.WriteAllLines(Path.Combine(folder, "servers"), new[] { "{" + historian + "}\tPlant.Historian.2\tPlant historian\t{"
                + Ralvatix.Clients.OPCHDAClient.OPCHDAServer.CATID_OPCHDAServer10 + "}" });
            // The start of the hour four hours back. At 13:27 UTC that is 09:00 today. At 02:15
            // UTC Hour−4 is −2, so AddHours goes back to 22:00 the day before.
            m_t0 = DateTime.UtcNow.Date.AddHours(DateTime.UtcNow.Hour - 4);
            // Three lines at t0, t0+1h and t0+2h holding 20.5, 21.5 and 22.5 in invariant culture,
            // each with quality 192.
            File.WriteAllLines(Path.Combine(folder, "history"), new[] { 20.5, 21.5, 22.5 }.Select((value, i) =>
                "Plant.Boiler.Temperature\t" + m_t0.AddHours(i).ToString("yyyy-MM-ddTHH:mm:ssZ") + "\t" + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t192"));
            // Set before StartHost, so the HDA initializer and the server find the two files when
            // the host loads.
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", Path.Combine(folder, "servers"));
            Environment.SetEnvironmentVariable("OPCHDA_HISTORY", Path.Combine(folder, "history"));
            Fact("init", StartHost(folder, "HistoricalService", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCHDAConnector", "Ralvatix.ObjectModel.HistoricalService"));
            // Kept in fields, because the Backfill scenario receives only the folder and the file.
            m_historian = historian;
            return RunScenario(folder, "Backfill");
        }

        private Guid m_historian;
        private DateTime m_t0;

        /// <summary>
        /// Builds its own project instead of using CreateProject, because the pen's tag belongs to
        /// an OPC HDA connector node rather than a plain tagged object. It loads on request at
        /// runtime, then reads what reached G's storage at design time.
        /// </summary>
        private void Backfill(string folder, string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            // The connector points at the server id written to the servers file.
            var connector = Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorObject.Create(m_historian, "Ralvatix.Opc.HdaSim", "Simulation", string.Empty);
            ObjectTreeNode connectorNode = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add(connectorNode);
            // The item id matches the name in the history file, so a load of this tag finds the
            // three points.
            var tag = Ralvatix.ObjectModel.OPCHDAConnector.TagManaging.OPCHDATagDescriptor.Create(connector,
                new Ralvatix.Clients.OPCHDAClient.OPCHDATagItem { Id = "Plant.Boiler.Temperature", FullId = "Plant.Boiler.Temperature", RequestedDataType = 5 },
                Ralvatix.Clients.OPCHDAClient.OPCItemType.Double);
            connector.TagDescriptors.Add(tag);

            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            // StartLoadingInDays 1 with DownloadMode.AllDays reaches back one day, which covers t0
            // four hours ago. TryUseAsyncForLoading false keeps the load off the asynchronous
            // path.
            var builder = new HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200), StartLoadingInDays = 1, StartDownloadMode = DownloadMode.AllDays, TryUseAsyncForLoading = false };
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            var source = new HistorySource(ObjectTreeNodeLocator.Create(connectorNode), tag.Name, "Value", group.Id);
            manager.HistorySources.Add(source);
            Project.Instance.Save();
            // Going to runtime starts the group's loading, so the save comes first.
            Project.Instance.IsDesignMode = false;
            try
            {
                // The controller is asked for by group name. "G" is the group the pen belongs to.
                IExternalResourcesLoadingController loading = manager.QueryExternalResourcesLoadingController("G");
                loading.LoadData();
                // The loading timer's first load, started once the item is in Runtime, may still run: LoadData then starts
                // none, and IsLoading stays true until that load ends.
                for (int i = 0; i < 600 && loading.IsLoading; i++)
                    Thread.Sleep(100);
                // Read after the loop, so a timed-out wait still reports the current IsLoaded.
                Fact("isLoaded", loading.IsLoaded);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
                // Cleared in finally, so the environment variables don't leak into later scenarios
                // in this domain.
                Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
                Environment.SetEnvironmentVariable("OPCHDA_HISTORY", null);
            }
            // Back at design time the group's own storage holds what was loaded.
            AttributeValue[] stored;
            // The window runs from a minute before t0 to t0+3h, which covers all three hourly
            // points.
            manager.GetDataFromHistorySources(source, m_t0.AddMinutes(-1), m_t0.AddHours(3), 0, false, out stored);
            Fact("loaded", stored == null ? "" : Values(stored));
        }

        public string[] RunLicensed(string folder, string registration, bool isTrial, string scenario)
        {
            // The registration string and the trial flag go to StartHost along with the
            // initializers.
            Fact("init", StartHost(folder, "HistoricalService", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase",
                "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService"));

            return RunScenario(folder, scenario);
        }

        /// <summary>Runs the licence's own check (as LicenseManager.CheckLicense does for each registered licence).</summary>
        private static string CheckLicence(string typeName)
        {
            // Loads the licence type by name from the service's assembly. The true argument makes
            // GetType throw when the name does not resolve.
            Type type = typeof(HistoricalManager).Assembly.GetType(typeName, true);
            // The true argument lets a non-public constructor be used.
            object licence = Activator.CreateInstance(type, true);
            try
            {
                // Looks up CheckLicense whether it is public or not, then calls it with no
                // arguments.
                type.GetMethod("CheckLicense", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                    .Invoke(licence, null);
                return "ok";
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Reflection wraps what CheckLicense throws, so the fact holds the inner
                // exception's type name, such as LicenseException.
                return e.InnerException.GetType().Name;
            }
        }

        /// <summary>
        /// Checks the exporter licence twice: once on an item with no exporter, then again after a
        /// CSV exporter made by its non-public static Create has been added to the item's tree.
        /// </summary>
        private void ExporterLicence(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            Fact("withoutExporter", CheckLicence("Ralvatix.ObjectModel.HistoricalService.ExporterTagsLicense"));
            object exporter = typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Export.CsvExport.CsvExporter", true)
                .GetMethod("Create", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Csv1", (TaggedObject)exporter);
            Fact("withExporter", CheckLicence("Ralvatix.ObjectModel.HistoricalService.ExporterTagsLicense"));
        }

        /// <summary>
        /// An undo policy provider that gives every change an UndoPolicyNormal bound to one editor
        /// id, so Undo(editor) can find the changes later.
        /// </summary>
        private class EditorUndo : Ralvatix.Tools.UndoServices.IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new Ralvatix.Tools.UndoServices.UndoPolicyNormal(editor);
            }

            public Ralvatix.Tools.UndoServices.UndoPolicy UndoPolicy { get; private set; }
        }

        /// <summary>A CSV exporter's NoDataValue and an XML exporter's footer list changed in an editor, each change then undone.</summary>
        private void ExporterUndo(string file)
        {
            ObjectTreeNode node;
            ObjectTreeNode root = CreateProject(file, out node).GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            Func<string, Ralvatix.ObjectModel.HistoricalService.Export.ExporterBase> create = name =>
            {
                // Both exporters are made through their non-public static Create method, looked up
                // by name within the Export namespace.
                var exporter = (Ralvatix.ObjectModel.HistoricalService.Export.ExporterBase)typeof(HistoricalManager).Assembly
                    .GetType("Ralvatix.ObjectModel.HistoricalService.Export." + name, true)
                    .GetMethod("Create", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
                // The node is named after the part behind the dot, such as "CsvExporter" from
                // "CsvExport.CsvExporter".
                root.AddTaggedObject(name.Split('.')[1], exporter);
                return exporter;
            };
            var csv = create("CsvExport.CsvExporter");
            var xml = create("XmlExport.XmlExporter");
            Guid editor = Guid.NewGuid();
            // Set before the changes, so they are recorded under this editor id. Undo later uses
            // the same id.
            Ralvatix.Tools.UndoServices.UndoPolicy.Provider = new EditorUndo(editor);
            csv.NoDataValue = Ralvatix.ObjectModel.HistoricalService.Export.ExporterNoDataValue.EmptyString;
            Ralvatix.Tools.UndoServices.UndoManager.Instance.Undo(editor);
            Fact("noDataValue", csv.NoDataValue);
            System.Reflection.PropertyInfo footers = xml.GetType().GetProperty("Footers");
            // The list from before the change, kept to check later by reference.
            object before = footers.GetValue(xml, null);
            // A new empty list of the same type, built with the exporter as its constructor
            // argument, replaces the old one.
            footers.SetValue(xml, Activator.CreateInstance(before.GetType(), xml), null);
            Ralvatix.Tools.UndoServices.UndoManager.Instance.Undo(editor);
            // ReferenceEquals is needed, because an equal but new list would mean the undo did not
            // restore the very same object.
            Fact("footers", ReferenceEquals(before, footers.GetValue(xml, null)));
        }

        /// <summary>
        /// Reads a private instance field by name. GetField on the runtime type with these flags
        /// does not find private fields declared in a base class.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>The editors the "Historical manager" node's verbs open (settings groups, pens, one group's dialog), built
        /// from their resources under Xvfb.</summary>
        private void Editors(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            // A group as the IDE makes it (the dialog shows the flush period in whole seconds).
            IHistorySettingsGroup group = new HistorySettingsGroupBuilder("G").CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            System.Reflection.Assembly service = typeof(HistoricalManager).Assembly;
            // Creates a Design type by name. The binding flags let its constructor be non-public.
            Func<string, object[], System.Windows.Forms.Control> create = (name, args) => (System.Windows.Forms.Control)Activator.CreateInstance(
                service.GetType("Ralvatix.ObjectModel.HistoricalService.Design." + name, true),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, args, null);
            UiThread.Run(delegate
            {
                using (var groups = create("HistorySettingsGroupsControl", new object[] { manager }))
                {
                    var list = Field<System.Windows.Forms.ListView>(groups, "m_listView");
                    Fact("groups", string.Join(",", list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text)));
                    // Each list row carries its group's builder in Tag. Single throws unless
                    // exactly one builder is named "G".
                    var builder = list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => (HistorySettingsGroupBuilder)i.Tag).Single(b => b.Name == "G");
                    using (var dialog = create("HistorySettingsGroupDialog", new object[] { builder, groups, true, false }))
                    {
                        // Creates the dialog's handle, so its fields hold their shown values
                        // without the dialog being shown.
                        dialog.CreateControl();
                        Fact("groupDialog", Field<System.Windows.Forms.TextBox>(dialog, "m_nameTextBox").Text + "/" + Field<System.Windows.Forms.CheckBox>(dialog, "m_doTrendCheckBox").Checked);
                    }
                }
                using (var pens = create("HistorySourcesControl", new object[] { manager }))
                {
                    // Without a handle the pens control would not have built its child controls,
                    // and the count would say nothing.
                    pens.CreateControl();
                    Fact("pensControl", pens.Controls.Count > 0);
                }
            });
        }

        /// <summary>Trend manager > Edit settings groups... > Add: the new group's dialog with its name emptied, OK.</summary>
        private void AddGroupWithoutName(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            UiThread.Run(delegate
            {
                using (var groups = (System.Windows.Forms.Control)Activator.CreateInstance(typeof(HistoricalManager).Assembly.GetType(
                    "Ralvatix.ObjectModel.HistoricalService.Design.HistorySettingsGroupsControl", true), flags | System.Reflection.BindingFlags.Public, null, new object[] { manager }, null))
                {
                    // The same event arguments a click on the Add toolbar button produces.
                    var add = new System.Windows.Forms.ToolBarButtonClickEventArgs(Field<System.Windows.Forms.ToolBarButton>(groups, "m_addButton"));
                    // OnToolBarButton opens a modal dialog, so it runs under the driver. The
                    // handlers act on the forms named in order as each one appears.
                    Programs.ModalDriver.Run(() => groups.GetType().GetMethod("OnToolBarButton", flags).Invoke(groups, new object[] { null, add }),
                        Programs.ModalDriver.On("HistorySettingsGroupDialog", dialog =>
                        {
                            Field<System.Windows.Forms.TextBox>(dialog, "m_nameTextBox").Text = "";
                            Programs.ModalDriver.Click(Field<System.Windows.Forms.Button>(dialog, "m_OKButton"));
                        }),
                        Programs.ModalDriver.On("MessageBoxForm", box =>
                        {
                            Fact("box", box.GetType().GetField("msgbox_text", flags).GetValue(box));
                            box.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }),
                        Programs.ModalDriver.OnTop("HistorySettingsGroupDialog", dialog =>
                        {
                            Fact("nameError", Field<System.Windows.Forms.ErrorProvider>(dialog, "m_errorProvider").GetError(Field<System.Windows.Forms.TextBox>(dialog, "m_nameTextBox")));
                            Fact("stillOpen", dialog.Visible);
                            // Cancel closes the dialog without adding a group.
                            dialog.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        }));
                    Fact("groups", string.Join(",", Field<System.Windows.Forms.ListView>(groups, "m_listView").Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text)));
                }
            });
        }

        /// <summary>Trend manager > Edit settings groups...: G (one pen) copied and pasted, the empty group E deleted, then applied.</summary>
        private void PasteThenDeleteEmptyGroup(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = new HistorySettingsGroupBuilder("G").CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            manager.HistorySettingsGroups.Add(new HistorySettingsGroupBuilder("E").CreateSettingsGroup());
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            UiThread.Run(delegate
            {
                using (var groups = (System.Windows.Forms.Control)Activator.CreateInstance(typeof(HistoricalManager).Assembly.GetType(
                    "Ralvatix.ObjectModel.HistoricalService.Design.HistorySettingsGroupsControl", true), flags | System.Reflection.BindingFlags.Public, null, new object[] { manager }, null))
                {
                    // The list and its toolbar need a handle before selection and button handlers
                    // work on them.
                    groups.CreateControl();
                    var list = Field<System.Windows.Forms.ListView>(groups, "m_listView");
                    Action<string> press = name => groups.GetType().GetMethod("OnToolBarButton", flags).Invoke(groups,
                        new object[] { null, new System.Windows.Forms.ToolBarButtonClickEventArgs(Field<System.Windows.Forms.ToolBarButton>(groups, name)) });
                    // Selects the named row and clears every other one, so each button acts on
                    // that row alone.
                    Action<string> select = name => list.Items.Cast<System.Windows.Forms.ListViewItem>().ToList().ForEach(i => i.Selected = i.Text == name);
                    select("G");
                    press("m_copyItemButton");
                    press("m_pasteItemButton");
                    select("E");
                    Programs.ModalDriver.Run(() => press("m_deleteItemButton"),
                        Programs.ModalDriver.On("MessageBoxForm", box => box.DialogResult = System.Windows.Forms.DialogResult.Yes));
                    Fact("groups", string.Join(",", list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text)));
                    // ApplyChanges commits the edits to the manager, including the pen of the
                    // pasted group.
                    Programs.ModalDriver.Run(() => groups.GetType().GetMethod("ApplyChanges").Invoke(groups, null));
                }
            });
            Fact("sources", manager.HistorySources.Count);
        }

        /// <summary>The attribute settings of Obj1.T and Obj2.T opened together (the tags' "history settings" verb): both record
        /// "Value" in G, but Obj2.T's type has no "Value" (its attribute was removed).</summary>
        private void EditTagsWithAGoneAttribute(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            // This type has "Other" as its only attribute, so the "Value" listed for Obj2 has
            // nothing to match.
            var otherType = new TagDescriptorType();
            otherType.AttributeDescriptors.Add(new AttributeDescriptor("Other", "Other", AttributeValue.TypeCode.Double, 0.0));
            TaggedObject second = TaggedObject.Create();
            second.TagDescriptors.Add(new TagDescriptor("T", otherType));
            ObjectTreeNode secondNode = node.Parent.AddTaggedObject("Obj2", second);
            // Pairs each builder with its index, 0 for Obj1 and 1 for Obj2, as the dialog's
            // constructor takes them.
            var builders = new[] { node, secondNode }.Select((owner, i) => new KeyValuePair<int, Ralvatix.ObjectModel.HistoricalService.Design.TagHistorySourceBuilder>(i, new Ralvatix.ObjectModel.HistoricalService.Design.TagHistorySourceBuilder(
                (ITaggedObjectTreeNode)owner, "T", new[] { new KeyValuePair<Guid, string[]>(group.Id, new[] { "Value" }) }))).ToList();
            UiThread.Run(delegate
            {
                using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(typeof(HistoricalManager).Assembly.GetType(
                    "Ralvatix.ObjectModel.HistoricalService.Design.EditHistorySourcesForTagDialog", true), new object[] { builders }))
                {
                    Programs.ModalDriver.Run(() => dialog.ShowDialog(), Programs.ModalDriver.On("EditHistorySourcesForTagDialog", form =>
                    {
                        var grid = Field<System.Windows.Forms.DataGridView>(form, "m_dataGridView");
                        // The first cell holds the attribute name. The last column is the one for
                        // group G.
                        Fact("grid", string.Join(";", grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>()
                            .Select(row => row.Cells[0].Value + ":" + row.Cells[grid.Columns.Count - 1].Value)));
                        form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }));
                }
            });
        }

        /// <summary>A group trend data source's tag dialog with two tags selected whose type has Value and Other, both recording
        /// Value (only) in G.</summary>
        private void GroupTrendTwoTags(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            AddGroup((HistoricalManager)item.GetService(typeof(IHistoricalManager)), "G", Guid.Empty);
            List<TagDescriptor> tags = new[] { "A", "B" }.Select(name =>
            {
                var type = new TagDescriptorType();
                type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
                type.AttributeDescriptors.Add(new AttributeDescriptor("Other", "Other", AttributeValue.TypeCode.Double, 0.0));
                TaggedObject taggedObject = TaggedObject.Create();
                taggedObject.TagDescriptors.Add(new TagDescriptor("T", type));
                node.Parent.AddTaggedObject(name, taggedObject);
                // Returns the tag descriptor taken from the tagged object after it was added to
                // the tree, rather than the one passed to Add.
                return taggedObject.TagDescriptors["T"];
            }).ToList();
            // One builder per tag, each naming G and an absolute locator of the tag's Value
            // attribute.
            var builders = tags.Select(tag => new Ralvatix.ObjectModel.HistoricalService.DataSources.HistoryItemSettingsBuilder
                { Context = item, HistoryGroup = "G", Locator = AttributeDescriptorLocator.Load(tag, "Value", node, PathType.Absolute) }).ToList();
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
            Type formType = typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Design.GroupTrendTagsDataSourceSelectTagForm", true);
            UiThread.Run(delegate
            {
                using (var form = (System.Windows.Forms.Form)Activator.CreateInstance(formType, builders, item, false))
                {
                    // Sets the private selection directly, because MakeTagsSelectedData works from
                    // it rather than from a shown form.
                    formType.GetField("m_SelectedObjects", flags).SetValue(form, tags.Cast<object>().ToList());
                    var infos = ((System.Collections.IEnumerable)formType.GetMethod("MakeTagsSelectedData", flags).Invoke(form, null)).Cast<object>();
                    // Each entry gives the attribute's name, then group=ticked pairs from its
                    // SettingsGroupNames dictionary.
                    Fact("ticks", string.Join(";", infos.Select(info => ((AttributeDescriptor)info.GetType().GetField("AttrDescriptor", flags).GetValue(info)).Name + ":" +
                        string.Join(",", ((IDictionary<string, bool>)info.GetType().GetField("SettingsGroupNames", flags).GetValue(info)).Select(pair => pair.Key + "=" + pair.Value)))));
                }
            });
        }

        /// <summary>Pen sort/filter: the pens of the "Historical manager" node in the project browser's list pane (019's
        /// collection view); a left click on the Name column's sort button orders them by the pen sorter, one on the group column's
        /// filter button keeps the pens whose group matches the mask its filter holds.</summary>
        private void PenList(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            TaggedObject other = TaggedObject.Create();
            // A shares Obj1's tag type, so both pens record the same T.Value.
            other.TagDescriptors.Add(new TagDescriptor("T", ((ITaggedObjectTreeNode)node).StoredObject.TagDescriptors["T"].TagDescriptorType));
            ObjectTreeNode second = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("A", other);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", AddGroup(manager, "G", Guid.Empty).Id));
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(second), "T", "Value", AddGroup(manager, "H", Guid.Empty).Id));
            UiThread.Run(delegate
            {
                using (var form = new System.Windows.Forms.Form { Width = 900, Height = 600 })
                {
                    var browser = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl(Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Editor) { Dock = System.Windows.Forms.DockStyle.Fill };
                    form.Controls.Add(browser);
                    // The form is shown and DoEvents is pumped, so the browser builds its list
                    // pane before the grid is looked up.
                    form.Show();
                    browser.SelectedNode = manager;
                    System.Windows.Forms.Application.DoEvents();
                    var grid = (Ralvatix.ObjectModel.Trees.Design.CollectionEditorDataGridView)Programs.ModalDriver.Find(browser, "CollectionEditorDataGridView");
                    Func<string> rows = () => string.Join(",", Enumerable.Range(0, grid.RowCount)
                        .Select(i => grid.Rows[i].Cells["Name"].Value + "/" + grid.Rows[i].Cells["HistSettingsGroupName"].Value));
                    Fact("listed", rows());
                    // Button 3 from the right is the sort button of the Name column.
                    ClickHeaderButton(grid, grid.Columns["Name"], 3);
                    Fact("sorted", rows());
                    System.Windows.Forms.DataGridViewColumn group = grid.Columns["HistSettingsGroupName"];
                    ((Ralvatix.ObjectModel.SortingFiltering.TextFilterAction)((Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewSortFilterColumnHeaderCell)group.HeaderCell).Filter).Pattern = "G";
                    ClickHeaderButton(grid, group, 2);
                    Fact("filtered", rows());
                }
            });
        }

        /// <summary>A left click on the header's n-th button from the right (1 selector, 2 filter, 3 sort), handed to the header cell as
        /// the .NET grid hands it on (Mono's grid gives a header click to OnColumnHeaderMouseClick only, never to the cell).</summary>
        private static void ClickHeaderButton(System.Windows.Forms.DataGridView grid, System.Windows.Forms.DataGridViewColumn column, int n)
        {
            int x = column.HeaderCell.Size.Width - (16 * n + 2) + 8;
            // Calls the cell's non-public OnMouseClick directly with row index −1, the header row,
            // and a single left click.
            typeof(System.Windows.Forms.DataGridViewCell).GetMethod("OnMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(column.HeaderCell, new object[] { new System.Windows.Forms.DataGridViewCellMouseEventArgs(column.Index, -1, x, 8,
                    new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, 8, 0)) });
        }

        /// <summary>The Find dialog's type tree (019's SelectTypeTreeControl, under Xvfb): its first group, the objects, offers
        /// the types the initializer registers for Find.</summary>
        private void FindTypes(string folder, string file)
        {
            UiThread.Run(delegate
            {
                using (var types = new Ralvatix.ObjectModel.Trees.Design.SelectTypeTreeControl())
                {
                    var tree = Field<System.Windows.Forms.TreeView>(types, "_treeView");
                    // Each child node carries its Type in Tag, so the fact lists class names.
                    Fact("objects", string.Join(",", tree.Nodes[0].Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => ((Type)n.Tag).Name)));
                }
            });
        }

        /// <summary>A pen dropped (as the clipboard carries it) on a screen element: the factory the initializer registers offers
        /// it as one bindable attribute, named tag_attribute, bound through a HistorySourceLocator of the pen's group.</summary>
        private void Binders(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            var source = new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id);
            manager.HistorySources.Add(source);
            var dropped = new Ralvatix.Tools.ViewControllers.Trees.ClipboardBoundObjectCollection();
            ((System.Collections.IList)dropped).Add(source);
            ObjectBinderFactory[] factories = ObjectBinderFactory.GetFactories(dropped, node);
            ObjectBinderFactory factory = factories.FirstOrDefault(f => f is HistorySourceBinderFactory);
            Fact("offered", factory != null);
            // The factory is used without a null check, so it has to be offered for the binders
            // fact to be reached.
            Fact("binders", string.Join(",", factory.CreateBinders(dropped, node).Select(binder => binder.Name + ":" + binder.TypeCode + ":"
                + binder.Binder.Locator.GetType().Name + ":" + manager.HistorySettingsGroups[((HistorySourceLocator)binder.Binder.Locator).HistoryGroupId].Name)));
            Fact("offeredForOther", ObjectBinderFactory.GetFactories(new Ralvatix.Tools.ViewControllers.Trees.ClipboardBoundObjectCollection(), node).Any(f => f is HistorySourceBinderFactory));
        }

        /// <summary>A group with interval generation (current value, every second): one change recorded, and the group's
        /// 10 s generation timer fills the missed seconds with the last value (quality "good, local override").</summary>
        private void GapFilling(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            // TypeIntervalGenerate 1 with a value of 1 and the unit Second give one generated
            // point per second. The flush period of 200 ms stores them quickly.
            var builder = new HistorySettingsGroupBuilder("G")
            {
                FlushPeriod = TimeSpan.FromMilliseconds(200),
                UseIntervalGenerate = true,
                TypeIntervalGenerate = 1,
                ValueIntervalGenerate = 1,
                UnitIntervalGenerate = IntervalTimeUnits.Second
            };
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            try
            {
                // Starts a second early, so the read window surely holds the point set just after.
                DateTime start = DateTime.UtcNow.AddSeconds(-1);
                ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Value", new AttributeValue(5.0));
                // 11.5 s is longer than the 10 s generation timer, so at least one generation pass
                // has run before the read.
                Thread.Sleep(11500);
                var locator = ObjectTreeNodeLocator.Create(node, node, PathType.Absolute);
                AttributeValue[] values;
                using (var reader = manager.QueryHistorySyncReader(locator, node, "T", "Value", "G"))
                    reader.ReadRaw(start, DateTime.UtcNow.AddSeconds(1), 0, false, out values);
                Fact("values", string.Join(",", values.Select(v => v.AsString).Distinct()));
                // The quality of the last point, which is a generated one. −1 stands for "no
                // generated point" when one point or none came back.
                Fact("generatedQuality", values.Length > 1 ? values[values.Length - 1].Quality : -1);
                Fact("count", values.Length);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>"Register in history service" on a tag (TagDescriptorViewControllerExtension): the dialog lists the tag's
        /// attributes against the settings groups; checking Value under G and OK, then ApplyChanges, makes the pen.</summary>
        private void Register(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            UiThread.Run(delegate
            {
                Type dialogType = typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Design.EditHistorySourcesForTagDialog", true);
                using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(dialogType, Private | System.Reflection.BindingFlags.Public, null,
                    new object[] { new Ralvatix.ObjectModel.HistoricalService.Design.TagHistorySourceBuilder(manager, (ITaggedObjectTreeNode)node, "T") }, null))
                {
                    dialog.Show();
                    System.Windows.Forms.Application.DoEvents();
                    var grid = Field<System.Windows.Forms.DataGridView>(dialog, "m_dataGridView");
                    // G's column is the one whose Tag is the group object itself.
                    System.Windows.Forms.DataGridViewColumn column = grid.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Single(c => c.Tag == group);
                    var rows = grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().ToList();
                    Fact("grid", string.Join(",", rows.Select(r => r.Cells["m_nameColumn"].Value)) + ":" + column.HeaderText);
                    rows.Single(r => (string)r.Cells["m_nameColumn"].Value == "Value").Cells[column.Index].Value = true;
                    // OnOKButton is what fills the dialog's Builders from the grid, so Builders is
                    // read only after it.
                    dialog.GetType().GetMethod("OnOKButton", Private).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    var builders = (IList<KeyValuePair<int, Ralvatix.ObjectModel.HistoricalService.Design.TagHistorySourceBuilder>>)dialogType.GetProperty("Builders").GetValue(dialog, null);
                    // ApplyChanges returns the errors it met. Only their number is recorded.
                    Fact("errors", Ralvatix.ObjectModel.HistoricalService.Design.TagHistorySourceBuilder.ApplyChanges(manager, builders.Select(pair => pair.Value).ToList()).Count);
                    dialog.Close();
                }
            });
            Fact("pens", string.Join(",", manager.HistorySources.Cast<IHistorySource>().Select(source => source.Tag + "." + source.Attribute + ":"
                + manager.HistorySettingsGroups[source.SettingsGroupId].Name)));
        }

        /// <summary>Two groups: G (compound file) and F, a folder of streams under a path that a plain file blocks. Going to
        /// runtime, the manager warns in a message box (answered from a timer) naming F, and reports itself Nonoperability
        /// at once (IWorkingStatusAccess, as the reservation manager reads it); G's pen still records.</summary>
        private void Health(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup good = AddGroup(manager, "G", Guid.Empty);
            IHistorySettingsGroup broken = AddGroup(manager, "F", FileStorageTypeId);
            // A plain file with this name stands where F's storage expects a directory.
            File.WriteAllText(Path.Combine(folder, "blocker"), "");
            broken.HistorySettingsGroupStorage.SetStoragePath(Path.Combine(folder, "blocker", "F"));
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", good.Id));
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", broken.Id));
            Project.Instance.Save();
            // Read before going to runtime.
            Fact("statusAtDesignTime", manager.GetCurrentStatus().Value);
            var warnings = new List<string>();
            UiThread.Run(delegate
            {
                // Every 50 ms the timer finds visible message boxes, keeps the last line of each
                // text and closes it with OK. It has to be running before the mode switch, because
                // the switch shows the box.
                using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                {
                    timer.Tick += delegate
                    {
                        foreach (System.Windows.Forms.Form box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                            .Where(form => form.GetType().Name == "MessageBoxForm" && form.Visible).ToArray())
                        {
                            string text = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box);
                            // Keeps only the last line of the box's text, where the group's name
                            // is.
                            warnings.Add(text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Last());
                            box.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                    };
                    timer.Start();
                    // Switched inside the UI thread while the timer is running, so the message box
                    // raised by the switch is answered.
                    Project.Instance.IsDesignMode = false;
                }
            });
            try
            {
                Fact("warnings", warnings.Count + ":" + string.Join(",", warnings));
                Fact("status", manager.GetCurrentStatus().Value);
                Fact("read", Record(node, manager, "G"));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>
        /// Records one value in group G at runtime and then reads the item's alarm events raised by
        /// the manager. On a root with too little free space, the flush is refused with a warning
        /// event.
        /// </summary>
        private void NoFreeSpace(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            try
            {
                DateTime start = DateTime.UtcNow.AddSeconds(-1);
                ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Value", new AttributeValue(1.5));
                // One second leaves time for several 200 ms flushes, each of which checks free
                // space first.
                Thread.Sleep(1000);
                // Only events whose SourceID is the manager's FullName are kept, and only their
                // messages are joined.
                Fact("warnings", string.Join(";", Ralvatix.ObjectModel.AlarmServiceInterfaces.AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1))
                    .Where(e => e.SourceID == manager.FullName).Select(e => e.Message)));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>One healthy group. The manager's status timer (a TimerThread whose handler recomputes once 30 s have passed
        /// since start, a constant) gets a 100 ms period after its start time is set back 30 s, so its real tick runs: the manager
        /// turns Operability and the project item's reservation manager, subscribed at start, hears of it.</summary>
        private void HealthyTick(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            // Fetched before the switch to runtime, because the reservation manager subscribes to
            // statuses at start.
            var reservation = item.GetService(typeof(Ralvatix.ObjectModel.ReservationManaging.ReservationManager));
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            Project.Instance.IsDesignMode = false;
            try
            {
                // The status just after the switch to runtime. The test class does not assert this
                // fact.
                Fact("statusAtStart", manager.GetCurrentStatus().Value);
                // 31 s back is past the 30 s the timer's handler waits since start, so its next
                // tick recomputes.
                typeof(HistoricalManager).GetField("m_lastStatusTime", flags).SetValue(manager, DateTime.UtcNow.AddSeconds(-31));
                var timer = (Ralvatix.Tools.Synchronization.TimerThread)typeof(HistoricalManager).GetField("m_workingStatusTimerThread", flags).GetValue(manager);
                // A 100 ms period makes the next tick come soon.
                timer.Period = 100;
                // The reservation manager's map of the statuses it subscribed to at start.
                var statuses = (IDictionary<string, Ralvatix.ObjectModel.ReservationManaging.WorkingStatus>)reservation.GetType().GetField("m_workingStatusMap", flags).GetValue(reservation);
                Func<string> reserved = () => statuses[manager.StatusAccessName].Value.ToString();
                // Polls for up to 50 × 100 ms = 5 s.
                for (int i = 0; i < 50 && reserved() != "Operability"; i++)
                    Thread.Sleep(100);
                Fact("notified", reserved() == "Operability");
                Fact("status", manager.GetCurrentStatus().Value);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>
        /// Verifies the manager with two valid pens, then removes Obj2's node and verifies again.
        /// The trouble type is shown next to the pens that ScanInvalidHistorySources reports.
        /// </summary>
        private void Verify(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            TaggedObject second = TaggedObject.Create();
            second.TagDescriptors.Add(new TagDescriptor("T", ((ITaggedObjectTreeNode)node).StoredObject.TagDescriptors[0].TagDescriptorType));
            ObjectTreeNode secondNode = node.Parent.AddTaggedObject("Obj2", second);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(secondNode), "T", "Value", group.Id));
            Func<string> troubles = () =>
            {
                var verification = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
                // Trouble groups are cleared before each run, so the second result does not carry
                // over the first run's troubles.
                verification.TroubleGroups.Clear();
                verification.Verify(manager);
                return string.Join(",", verification.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                    .SelectMany(g => g.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>())
                    .Select(trouble => trouble.GetType().Name + ":" + string.Join(";", manager.ScanInvalidHistorySources()
                        .Select(source => source.Node.SavedHintPath.Replace("Item1.", "") + "." + source.Tag + "." + source.Attribute))));
            };
            Fact("valid", troubles());
            // Removing the node leaves Obj2's pen pointing at an attribute that is gone.
            secondNode.Parent.Nodes.Remove(secondNode);
            Fact("afterDelete", troubles());
        }

        /// <summary>
        /// Sets a public property by name through reflection.
        /// </summary>
        private static void Set(object target, string property, object value)
        {
            target.GetType().GetProperty(property).SetValue(target, value, null);
        }

        private void CsvExport(string folder, string file)
        {
            // Export returns null when no file appeared, and then no values fact is recorded.
            string output = Export(folder, file, "CsvExporterWizard");
            if (output != null)
                // Rows: time, then the pen's value (the leading row is the empty headline).
                Fact("values", string.Join(";", File.ReadAllLines(output).Select(line => line.Split(',')).Where(cells => cells[0].Length > 0).Select(cells => cells[1])));
        }

        /// <summary>As CsvExport, with a static headline holding a comma (the separator) above the pen's column and the
        /// file name header "daily.csv".</summary>
        private void CsvExportWithHeadlineAndFileNameHeader(string folder, string file)
        {
            string output = Export(folder, file, "CsvExporterWizard", exporter =>
            {
                // Adds to the headers list through the non-generic IList.
                var headers = (System.Collections.IList)exporter.GetType().GetProperty("Headers").GetValue(exporter, null);
                // The headline is created with the headers list as its constructor argument.
                object headline = Activator.CreateInstance(headers.GetType().Assembly.GetType(
                    "Ralvatix.ObjectModel.HistoricalService.Export.CsvExport.CsvHeadline", true), headers);
                Set(headline, "Row", 1);
                Set(headline, "Column", 2);
                Set(headline, "Value", "Flow, m3/h");
                headers.Add(headline);
                Set(exporter, "FileNameHeader", "daily.csv");
            });
            if (output == null)
                return;
            // The headline is the file's first line.
            Fact("headline", File.ReadLines(output).First());
            Fact("fileName", Path.GetFileName(output));
        }

        /// <summary>
        /// Copies the built-in stylesheet into the global settings' Templates, runs the XML
        /// exporter, and then checks the pens' values in the file, its stylesheet instruction, and
        /// the values the stylesheet renders in HTML.
        /// </summary>
        private void XmlExport(string folder, string file)
        {
            // The programs' install step: bin/Templates goes to <global settings>/Templates.
            string templates = Path.Combine(Ralvatix.Tools.HostFramework.HostConfiguration.Instance.GlobalSettingsPath, "Templates", "en-US");
            Directory.CreateDirectory(templates);
            // File.Copy throws if the target already exists, so this relies on a fresh global
            // settings folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "en-US", "simple.xsl"), Path.Combine(templates, "simple.xsl"));
            string output = Export(folder, file, "XmlExporterWizard");
            if (output == null)
                return;
            // Returns without facts when no file was written, which the test then sees as missing
            // facts.
            var document = System.Xml.Linq.XDocument.Load(output);
            Fact("values", string.Join(";", document.Descendants("pen").Select(pen => pen.Value)));
            Fact("stylesheet", document.Nodes().OfType<System.Xml.Linq.XProcessingInstruction>().Select(pi => pi.Data).FirstOrDefault());
            var view = new System.Xml.Xsl.XslCompiledTransform();
            // Loads the copy that sits beside the output file.
            view.Load(Path.Combine(Path.GetDirectoryName(output), "simple.xsl"));
            var html = new StringWriter();
            view.Transform(output, null, html);
            // Picks the only table that has th cells, skips its header row, and takes the last
            // cell of each remaining row.
            Fact("view", string.Join(";", System.Xml.Linq.XDocument.Parse(html.ToString()).Descendants("table")
                .Single(table => table.Descendants("th").Any()).Elements("tr").Skip(1)
                .Select(row => row.Elements("td").Last().Value)));
        }

        /// <summary>An exporter made by the named wizard over the pen T.Value/G (interval technique, 1-minute step, 3 rows);
        /// 4, 5, 6 appended half a minute apart before now, then SourceSetup.Make set at runtime. Returns the file it wrote.</summary>
        private string Export(string folder, string file, string wizardName, Action<Ralvatix.ObjectModel.HistoricalService.Export.ExporterBase> setUp = null)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));

            // Finds the wizard among the new-tagged-object wizards by the name of its class.
            var wizard = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard")
                .OfType<Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard>().First(w => w.GetType().Name == wizardName);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            wizard.AddItem("Exp1", root);
            ObjectTreeNode exporterNode = root.Nodes["Exp1"];
            // The node's stored object is the exporter the wizard made.
            var exporter = (Ralvatix.ObjectModel.HistoricalService.Export.ExporterBase)((ITreeNode)exporterNode).StoredObject;
            Fact("wizard", exporter.GetType().Name + ":" + string.Join(",", exporter.TagDescriptors.Cast<TagDescriptor>().Select(t => t.Name).Where(n => n == "SourceSetup")));
            string output = Path.Combine(folder, "export");
            Directory.CreateDirectory(output);
            Set(exporter, "PathToSaveData", output);
            exporter.IsVisibleProgress = false;
            exporter.FetchingTechnique = Ralvatix.ObjectModel.HistoricalService.Export.ExporterFetchingTechnique.Interval;
            exporter.FetchStepUnit = Ralvatix.Tools.DateTimeTools.DateTimeUnit.Minute;
            exporter.MaxFetchRowCount = 3;
            ITaggedObject taggedObject = ((ITaggedObjectTreeNode)node).StoredObject;
            // The pen reads T.Value of Obj1 in group G through an absolute locator built from the
            // exporter's node.
            var pen = new Ralvatix.ObjectModel.HistoricalService.Export.ExporterPenInfo(exporter.Pens)
            {
                Source = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.PenSourceInfo(
                    new Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.BindingToAttribute(
                        AttributeDescriptorLocator.Load(taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")], "Value", exporterNode, PathType.Absolute), "G"))
            };
            exporter.Pens.Add(pen);
            if (setUp != null)
                setUp(exporter);
            // Saved after any extra setup, so the runtime project includes it.
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            try
            {
                DateTime now = DateTime.UtcNow;
                // Points 4, 5 and 6 lie 2.5, 1.5 and 0.5 minutes back. With rows about a minute
                // apart ending near now, the values in force are 6, 5 and 4, newest first.
                HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[]
                {
                    Point(4.0, now.AddMinutes(-2.5)), Point(5.0, now.AddMinutes(-1.5)), Point(6.0, now.AddMinutes(-0.5))
                });
                var setup = ((ITaggedObjectTreeNode)exporterNode).DataAccess;
                setup.SetValue("SourceSetup", "Make", new AttributeValue(true));
                var watch = System.Diagnostics.Stopwatch.StartNew();
                string[] files;
                // (the XML's stylesheet copied beside it is not one of the files of the run)
                while ((files = Directory.GetFiles(output).Where(f => Path.GetExtension(f) != ".xsl").ToArray()).Length == 0
                    || setup.GetValue("SourceSetup", "Make").AsBoolean)
                {
                    if (watch.Elapsed > TimeSpan.FromSeconds(20))
                        break;
                    Thread.Sleep(100);
                }
                Fact("files", files.Length + ":" + string.Join(",", files.Select(Path.GetExtension)));
                Fact("makeAfter", setup.GetValue("SourceSetup", "Make").AsBoolean);
                // The first file, or null when none was written in time.
                return files.FirstOrDefault();
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>
        /// Checks the database-storage licence with only a compound group, then again after a
        /// connection and a group on PostgreSQL storage have been added.
        /// </summary>
        private void DataBaseLicence(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            AddGroup(manager, "G", Guid.Empty);
            Fact("withoutDataBaseGroup", CheckLicence("Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.DataBaseStorageLicense"));
            var connections = (Ralvatix.ObjectModel.ConnectionManaging.StorageConnectionCollection)((Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager)
                item.GetService(typeof(Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager))).Connections;
            // The connection uses the superuser's string as it stands. Only the licence check
            // reads the group here.
            connections.Add(new Ralvatix.ObjectModel.ConnectionManaging.StorageConnection("Pg", PostgreSql, "", Ralvatix.ObjectModel.ConnectionManaging.ProviderType.PostgreSql));
            AddGroup(manager, "Db", PostgreSqlStorageTypeId);
            Fact("withDataBaseGroup", CheckLicence("Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.DataBaseStorageLicense"));
        }

        /// <summary>
        /// Starts the project as a server on a free port with remote access, and asks the local
        /// manager for the latest point of an empty pen. A client domain then asks the same through
        /// the server, and its facts are copied into this domain's facts.
        /// </summary>
        private void LatestOfAnEmptyPen(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            int port = Ralvatix.Tests.WebControl.ServedProject.FreePort();
            // The port must be set, and remote access enabled, before runtime starts, because the
            // client connects to this port.
            Project.Instance.Port = port;
            Project.Instance.IsRemoteAccessEnabled = true;
            Project.Instance.IsDesignMode = false;
            try
            {
                AttributeValue latest;
                Fact("local", manager.GetLatestPointValue(ObjectTreeNodeLocator.Create(node, node, PathType.Absolute), node, "T", "Value", "G", out latest));
                // The client runs in a further domain while this one stays at runtime and serves
                // it.
                foreach (KeyValuePair<string, string> fact in InDomain<HistoryClientRunner>(client => client.Client(folder, port)))
                    Fact(fact.Key, fact.Value);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>
        /// Works through the helper and the sync writer at runtime, then through the design-time
        /// calls: read, delete one point, and clear the pen. Every read uses a window starting ten
        /// minutes back.
        /// </summary>
        private void Api(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            var source = new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id);
            manager.HistorySources.Add(source);
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            // All point times are whole minutes after start, which lies ten minutes before now, so
            // they all fall in the past.
            DateTime start = DateTime.UtcNow.AddMinutes(-10);
            try
            {
                HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[]
                {
                    Point(10.0, start.AddMinutes(1)), Point(11.0, start.AddMinutes(2))
                });
                // Reads up to start+3 min, which covers the two points at 1 and 2 minutes.
                Fact("helperRead", Values(HistoricalServiceHelper.ReadRaw(node, "T", "Value", "G", start, start.AddMinutes(3), false)));
                AttributeValue latest;
                HistoricalServiceHelper.GetLatestPointValue(node, "T", "Value", "G", out latest);
                Fact("helperLatest", latest.AsString);

                var locator = ObjectTreeNodeLocator.Create(node, node, PathType.Absolute);
                IHistorySyncWriter writer = manager.QueryHistorySyncWriter(locator, node, "T", "Value", "G");
                // Appends after the helper's points, at 3 and 4 minutes.
                writer.AppendRange(new[] { Point(20.0, start.AddMinutes(3)), Point(21.0, start.AddMinutes(4)) });
                Fact("writerRead", Values(HistoricalServiceHelper.ReadRaw(node, "T", "Value", "G", start, start.AddMinutes(5), false)));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }

            // Design time, as "Manually load history" does it: read the pen, delete one point, then clear the pen.
            AttributeValue[] stored;
            // Back at design time the same four points come from the storage.
            manager.GetDataFromHistorySources(source, start, start.AddMinutes(5), 0, false, out stored);
            Fact("designRead", Values(stored));
            // Deleted by value and time: the point at start+3 min.
            manager.DeletePointFormTrendStorage(source, Point(20.0, start.AddMinutes(3)));
            manager.GetDataFromHistorySources(source, start, start.AddMinutes(5), 0, false, out stored);
            Fact("afterDelete", Values(stored));
            manager.ClearDataHistorySources(new List<IHistorySource> { source });
            manager.GetDataFromHistorySources(source, start, start.AddMinutes(5), 0, false, out stored);
            Fact("afterClear", stored == null ? 0 : stored.Length);
        }

        /// <summary>
        /// Writes four points one minute apart, then replaces through IHistorySyncUpdate, first a
        /// single point and then three points of which the last is new.
        /// </summary>
        private void InsertReplace(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            DateTime start = DateTime.UtcNow.AddMinutes(-10);
            try
            {
                var locator = ObjectTreeNodeLocator.Create(node, node, PathType.Absolute);
                IHistorySyncWriter writer = manager.QueryHistorySyncWriter(locator, node, "T", "Value", "G");
                writer.AppendRange(new[] { Point(10.0, start.AddMinutes(1)), Point(11.0, start.AddMinutes(2)), Point(12.0, start.AddMinutes(3)), Point(13.0, start.AddMinutes(4)) });
                // The writer the manager hands out also implements IHistorySyncUpdate.
                var update = (IHistorySyncUpdate)writer;
                update.InsertReplaceRange(new[] { Point(21.0, start.AddMinutes(2)) });
                Fact("onePoint", Values(HistoricalServiceHelper.ReadRaw(node, "T", "Value", "G", start, start.AddMinutes(5), false)));
                update.InsertReplaceRange(new[] { Point(32.0, start.AddMinutes(3)), Point(33.0, start.AddMinutes(4)), Point(14.0, start.AddMinutes(5)) });
                // The window is widened to start+6 min so that the inserted point at 5 minutes is
                // read.
                Fact("severalPoints", Values(HistoricalServiceHelper.ReadRaw(node, "T", "Value", "G", start, start.AddMinutes(6), false)));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>
        /// Runs the server object on a TCP channel at port 0, so any free port is used. It records
        /// three values, reads them through a proxy as packed bytes and unpacks them, then asks the
        /// server about the group and its loading state.
        /// </summary>
        private void Remoting(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            var channel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(0);
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel, false);
            Type serverType = typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Server.HistoricalServer", true);
            // The true argument lets a non-public constructor be used.
            var server = (MarshalByRefObject)Activator.CreateInstance(serverType, true);
            // Publishes the object under the URI that the proxy's address ends with.
            System.Runtime.Remoting.RemotingServices.Marshal(server, "HistoricalServer.rem");
            try
            {
                var access = ((ITaggedObjectTreeNode)node).DataAccess;
                DateTime start = DateTime.UtcNow.AddSeconds(-1);
                foreach (double value in new[] { 1.5, 2.5, 3.5 })
                {
                    access.SetValue("T", "Value", new AttributeValue(value));
                    Thread.Sleep(20);
                }
                // One second lets the 200 ms flushes store the three values before the read.
                Thread.Sleep(1000);
                // The port the channel got for port 0, read from its first URI.
                int port = new Uri(((System.Runtime.Remoting.Channels.ChannelDataStore)channel.ChannelData).ChannelUris[0]).Port;
                object proxy = Activator.GetObject(serverType, "tcp://localhost:" + port + "/HistoricalServer.rem");
                var packed = (byte[])serverType.GetMethod("ReadRaw").Invoke(proxy, new object[]
                {
                    item.Id, ObjectTreeNodeLocator.Create(node), "T", "Value", "G", start, DateTime.UtcNow.AddSeconds(1), 0, false
                });
                var values = (AttributeValue[])typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Server.RemoteSyncReaderHelper", true)
                    .GetMethod("UnPack").Invoke(null, new object[] { packed });
                Fact("remoteRead", Values(values));
                Fact("remoteGroup", ((IHistorySettingsGroup)serverType.GetMethod("CheckSetingsGroupExists").Invoke(proxy, new object[] { "G", item.Id })).Name);
                Fact("remoteLoading", serverType.GetMethod("IsLoadingDataFromExternalResources").Invoke(proxy, new object[] { item.Id, "G" }));
            }
            finally
            {
                // Disconnects the object and unregisters the channel, so neither stays registered
                // in this domain.
                System.Runtime.Remoting.RemotingServices.Disconnect(server);
                System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>
        /// Every scenario's starting point: a library Lib with a type "Analog" that has a Double
        /// attribute Value defaulting to 0.0, and an item Item1 holding tagged object Obj1 with tag
        /// T of that type. Returns the item, and returns Obj1's node through the out parameter.
        /// </summary>
        private static LocalProjectItem CreateProject(string file, out ObjectTreeNode objectNode)
        {
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);

            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTree tree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            TaggedObject taggedObject = TaggedObject.Create();
            // The tag refers to the type stored in the library node, so every scenario's T.Value
            // is a Double.
            taggedObject.TagDescriptors.Add(new TagDescriptor("T", typeNode.StoredObject));
            objectNode = tree.RootNode.AddTaggedObject("Obj1", taggedObject);
            return item;
        }

        /// <summary>
        /// Adds a group with a 200 ms flush. Guid.Empty keeps the builder's default storage. Any
        /// other id gets a storage from HistorySettingsGroupStorageManager, built for a group made
        /// from the builder's state at that point.
        /// </summary>
        private static IHistorySettingsGroup AddGroup(HistoricalManager manager, string name, Guid storageType)
        {
            var builder = new HistorySettingsGroupBuilder(name);
            if (storageType != Guid.Empty)
                builder.SettingsGroupStorage = HistorySettingsGroupStorageManager.CreateStorage(storageType, builder.CreateSettingsGroup());
            builder.FlushPeriod = TimeSpan.FromMilliseconds(200);
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            return group;
        }

        /// <summary>The type names of the exceptions a trace source logs.</summary>
        private sealed class ExceptionListener : System.Diagnostics.TraceListener
        {
            /// <summary>
            /// Starts empty. Each logged exception adds its type name and a ';', so an empty string
            /// means no exceptions were logged.
            /// </summary>
            public string Names = "";

            public override void TraceData(System.Diagnostics.TraceEventCache eventCache, string source, System.Diagnostics.TraceEventType eventType, int id, object data)
            {
                // Only exception payloads count. Other trace data and plain messages are ignored.
                if (data is Exception)
                    Names += data.GetType().Name + ";";
            }

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
            }
        }

        /// <summary>
        /// A point whose time is given by its LastChangingTime ticks. Every point built here gets
        /// the same quality, 0xC0.
        /// </summary>
        private static AttributeValue Point(double value, DateTime time)
        {
            var point = new AttributeValue(value);
            point.LastChangingTime = time.Ticks;
            point.Quality = 0xC0;
            return point;
        }

        private static string Values(AttributeValue[] values)
        {
            // Joins each point's AsString with ';', so 1.5, 2.5 and 3.5 become "1.5;2.5;3.5".
            return string.Join(";", values.Select(v => v.AsString));
        }

        /// <summary>
        /// Sets the three values at runtime 20 ms apart, waits a second for the 200 ms flushes,
        /// reads the window from a second before the first set to a second after now, and records
        /// the latest point. Returns the values read, and is back at design time on return.
        /// </summary>
        private string Record(ObjectTreeNode node, HistoricalManager manager, string groupName)
        {
            Project.Instance.IsDesignMode = false;
            try
            {
                var access = ((ITaggedObjectTreeNode)node).DataAccess;
                // A second early, so the first value's time is surely inside the window.
                DateTime start = DateTime.UtcNow.AddSeconds(-1);
                foreach (double value in new[] { 1.5, 2.5, 3.5 })
                {
                    access.SetValue("T", "Value", new AttributeValue(value));
                    Thread.Sleep(20);
                }
                // One second covers several 200 ms flush periods before the read.
                Thread.Sleep(1000);
                var locator = ObjectTreeNodeLocator.Create(node, node, PathType.Absolute);
                AttributeValue[] values;
                using (var reader = manager.QueryHistorySyncReader(locator, node, "T", "Value", groupName))
                    reader.ReadRaw(start, DateTime.UtcNow.AddSeconds(1), 0, false, out values);
                AttributeValue latest;
                manager.GetLatestPointValue(locator, node, "T", "Value", groupName, out latest);
                // The latest fact comes from the same group after the read. The scenarios that use
                // Record all share the fact name "latest".
                Fact("latest", latest.AsString);
                return Values(values);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private void RecordCompound(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            Fact("itemService", manager.GetType().Name);
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Fact("read", Record(node, manager, "G"));
            // Searches the project's folder and all its subfolders for the compound storage's
            // *.history file.
            Fact("storageFile", Directory.GetFiles(Path.GetDirectoryName(file), "*.history", SearchOption.AllDirectories).Any());
        }

        private void RecordSizeLimited(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            // The 2048 limit goes into TrendFileSize with ConstrainTrendFileSize on. The test's
            // name calls it a limit in MB.
            IHistorySettingsGroup group = new HistorySettingsGroupBuilder("G")
                { FlushPeriod = TimeSpan.FromMilliseconds(200), ConstrainTrendFileSize = true, TrendFileSize = 2048 }.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            var source = new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id);
            manager.HistorySources.Add(source);
            Project.Instance.Save();
            Record(node, manager, "G");
            // Back at design time the pen is read from the storage itself.
            AttributeValue[] stored;
            manager.GetDataFromHistorySources(source, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(1), 0, false, out stored);
            Fact("stored", Values(stored));
        }

        /// <summary>Group G with the reserve storage its factory offers ("Reserve\\G.history" beside the item): the flush timer
        /// checks the free space of both storages and flushes the pen into each; the reserve is read back at design time.</summary>
        private void RecordReserve(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            var builder = new HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200), UseReserveStorage = true };
            // The reserve storage is created for the main storage's type id and built for a group
            // made from the builder so far, as CreateStorage is in AddGroup.
            builder.SettingsGroupReserveStorage = HistorySettingsGroupStorageManager.CreateReserveStorage(builder.SettingsGroupStorage.TypeId, builder.CreateSettingsGroup());
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            var source = new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id);
            manager.HistorySources.Add(source);
            Project.Instance.Save();
            // Taken before Record, whose own start lies a second earlier. The reserve read goes
            // back five seconds, which covers it.
            DateTime start = DateTime.UtcNow;
            Fact("read", Record(node, manager, "G"));
            AttributeValue[] reserve;
            manager.GetDataFromHistorySourcesFromReserveStorage(source, start.AddSeconds(-5), DateTime.UtcNow.AddSeconds(1), 0, false, out reserve);
            Fact("reserve", Values(reserve));
            // Exactly two *.history files: the main storage and the reserve.
            Fact("reserveFile", Directory.GetFiles(Path.GetDirectoryName(file), "*.history", SearchOption.AllDirectories).Count() == 2);
            // A point deleted from the main storage stays in the reserve, which the pen's load helper reads as its reserve.
            manager.DeletePointFormTrendStorage(source, reserve[0]);
            var helper = new Ralvatix.ObjectModel.HistoricalService.ViewControllers.HistorySourceLoadHistoryHelper(source, manager);
            AttributeValue[] main;
            // The helper's main read reflects the deletion. LoadReserveHistory reads the reserve
            // over the same window.
            helper.LoadHistory(start.AddSeconds(-5), DateTime.UtcNow.AddSeconds(1), 0, false, out main, true, "Value");
            helper.LoadReserveHistory(start.AddSeconds(-5), DateTime.UtcNow.AddSeconds(1), 0, false, out reserve, true, "Value");
            Fact("helper", Values(main) + "/" + Values(reserve));
        }

        private void RecordFile(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "F", FileStorageTypeId);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            // Records through F, the group on the folder-of-streams storage.
            Fact("read", Record(node, manager, "F"));
            // True when any subfolder exists under the project's folder, as the storage keeps its
            // streams in a folder.
            Fact("storageFolder", Directory.GetDirectories(Path.GetDirectoryName(file), "*", SearchOption.AllDirectories).Length > 0);
        }
    }

    /// <summary>A client station (as 050 connects one): its remote project item's historical manager reads through the server.</summary>
    public class HistoryClientRunner : HostRunner
    {
        /// <summary>
        /// Starts a client host, connects to the server's ProjectServer over TCP on the given port,
        /// and adds the single non-library item as a remote item. It then asks that item's manager
        /// for the latest point of Obj1's pen. Returns this domain's facts for the server domain to
        /// copy.
        /// </summary>
        public string[] Client(string folder, int port)
        {
            StartHost(folder, "HistoryClient", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService");
            // A client-only TCP channel is enough for calling the server.
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(new System.Runtime.Remoting.Channels.Tcp.TcpClientChannel(), false);
            var server = (Ralvatix.ObjectModel.Server.ProjectServer)System.Runtime.Remoting.RemotingServices.Connect(typeof(Ralvatix.ObjectModel.Server.ProjectServer),
                "tcp://127.0.0.1:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId);
            // The server is given a new client id before any service is asked for.
            server.ClientId = Guid.NewGuid();
            var structure = (Ralvatix.ObjectModel.Server.ProjectStructure)server.GetService(typeof(Ralvatix.ObjectModel.Server.ProjectStructure));
            // Single throws unless exactly one item other than a library is listed, which is Item1
            // here.
            Ralvatix.ObjectModel.Server.ProjectItemInfo info = structure.ListProjectItems().Single(i => i.ProjectItemType != ProjectItemType.Library);
            var item = new RemoteProjectItem(server, info.Id, "127.0.0.1", 1);
            Project.CreateRemote(server, false);
            try
            {
                Project.Instance.ServerIPAddress = "127.0.0.1";
                Project.Instance.IsDesignMode = false;
                Project.Instance.ProjectItems.Add(item);
                // The root's first node, which is Obj1 on the server.
                ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes[0];
                var manager = (IHistoricalManager)item.GetService(typeof(IHistoricalManager));
                Fact("remoteManager", manager.GetType().Name);
                AttributeValue latest;
                Fact("remote", manager.GetLatestPointValue(ObjectTreeNodeLocator.Create(node, node, PathType.Absolute), node, "T", "Value", "G", out latest));
                Project.Instance.IsDesignMode = true;
            }
            finally
            {
                // Disposing the remote project in finally closes it even when a call fails.
                Project.Instance.Dispose();
            }
            return Facts;
        }
    }
}
