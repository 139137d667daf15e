/*
 * Tests the SQL connector plug-in as the hosted application loads it. Each fact calls Run, which
 * executes SQLConnectorHostRunner.Run in its own domain. That method records whether the host
 * started, then runs the named scenario. Scenarios build projects through
 * CreateProjectWithConnector or AddOdbcGroup, prepare PostgreSQL tables over ODBC with Execute,
 * and record string facts that the facts compare. AddGroupDialogRunner derives from this runner
 * and reuses its ODBC connection string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.ObjectModelSQLConnector
{
    /// <summary>
    /// The SQL connector plug-in as the host loads it: each scenario runs the real ApplicationHost in an AppDomain of
    /// its own with the initializers of Ralvatix.Tools, Ralvatix.ObjectModel and Ralvatix.ObjectModel.SQLConnector.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class SQLConnectorTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form keeps each instance's project files in a folder of their own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sqlconnector-" + Guid.NewGuid().ToString("N"));

        public SQLConnectorTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        /// <summary>
        /// The registration string and trial flag go to the host start; most facts pass an empty
        /// registration and trial true.
        /// </summary>
        private IDictionary<string, string> Run(string scenario, string registration, bool isTrial)
        {
            return HostRunner.InDomain<SQLConnectorHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void InitializerRegistersWizardsProvidersControllersLicenceAndLoaders()
        {
            IDictionary<string, string> facts = Run("Registration", "", true);

            Assert.Equal("True", facts["init"]);
            Assert.Equal("True", facts["connectorWizard"]);
            // Only wizard type names that start with "Sql" are kept, sorted and joined with ";".
            Assert.Equal("SqlConnectorDataSourceWizard;SqlDataGroupDataSourceWizard", facts["dataSourceWizards"]);
            Assert.Equal("MS SQL;ODBC;OLEDB;ORACLE", facts["providers"]);
            Assert.Equal("SQLConnectorViewController", facts["controller"]);
            Assert.Equal("True", facts["loader"]);
            // The provider a freshly created connector carries, read before anything sets it.
            Assert.Equal("OLEDB", facts["defaultProvider"]);
        }

        [Fact]
        public void ConnectorGroupAndTagsSurviveSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveLoad", "", true);

            // The connector's provider and string must come back unchanged after the save and
            // reopen.
            Assert.Equal("SQLConnector/ODBC/" + SQLConnectorHostRunner.OdbcConnectionString, facts["connector"]);
            Assert.Equal("DataGroup/SELECT 1 AS one/250", facts["group"]);
            // The group was never polled before the save, so only the system tag comes back.
            Assert.Equal("System:SQLSystemTagDescriptor", facts["tags"]);
        }

        [Fact]
        public void TrialDemoValueEnablesTheLicence_ARegistrationWithoutItRefusesAProjectWithAConnector()
        {
            // As a trial with no registration, the check passes even with a connector in the
            // project.
            IDictionary<string, string> trial = Run("Licence", "", true);
            Assert.Equal("ok", trial["check"]);

            // With a registration and no trial, the check passes until a connector is added, then
            // throws LicenseException.
            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("LicenseException", registered["check"]);
            Assert.Equal("ok", registered["checkWithoutConnector"]);
        }

        // Needs PostgreSQL on localhost (postgres/postgres) and the ODBC driver "PostgreSQL Unicode" (unixodbc, odbc-postgresql).
        [Fact]
        public void DataGroupPollsItsSelectIntoRowTagsThroughOdbc()
        {
            IDictionary<string, string> facts = Run("Poll", "", true);

            Assert.Equal("System:SQLSystemTagDescriptor;Tag# 0:SQLTagDescriptor;Tag# 1:SQLTagDescriptor", facts["tags"]);
            // After the first poll, the system tag has no "val" and the two row tags hold 10 and
            // 20. After the table's row 1 is changed to 11, the next poll shows 11.
            Assert.Equal("System/;Tag# 0/10;Tag# 1/20", facts["read"]);
            Assert.Equal("2", facts["rowCount"]);
            Assert.Equal("System/;Tag# 0/11;Tag# 1/20", facts["polled"]);
            // A value of 12 set on Tag# 0 reaches the table through the group's update command.
            Assert.Equal("12", facts["writtenBack"]);
            // A write the table refuses shows its error on the system tag; the next write that succeeds clears it.
            Assert.NotEqual("", facts["updateError"]);
            Assert.Equal("", facts["updateErrorAfterWrite"]);
            // A row tag keeps the name its row is read into, also through a plain TagDescriptor.
            Assert.Equal("Tag# 0", facts["renamed"]);
        }

        [Fact]
        public void WizardRefusesAnEmptyName_AddsAnOleDbConnector_MsSqlStringGetsTheApplicationName_ChangesUndo()
        {
            IDictionary<string, string> facts = Run("Create", "", true);

            // The wizard refuses a null name with ArgumentNullException and an empty name with
            // ArgumentEmptyException.
            Assert.Equal("ArgumentNullException", facts["nullName"]);
            Assert.Equal("ArgumentEmptyException", facts["emptyName"]);
            Assert.Equal("SQLConnector/OLEDB", facts["created"]);
            // An MS SQL connection string gains an Application Name part when it is set.
            Assert.Equal("Server=plant;Application Name=DataRate", facts["msSql"]);
            Assert.Equal("ODBC/DSN=x", facts["odbc"]);
            // Two undos take back the ODBC string and the ODBC provider, leaving the MS SQL
            // provider and its string.
            Assert.Equal("MS SQL/Server=plant;Application Name=DataRate", facts["undone"]);
        }

        // Needs PostgreSQL and its ODBC driver, as above.
        [Fact]
        public void GroupTableSourceGivesTheRuntimeTable_VerificationReportsABrokenGroupAndAMissingConnector()
        {
            IDictionary<string, string> facts = Run("GroupSource", "", true);

            // The table name is the descriptor's name, followed by the selected columns and the
            // val of each row.
            Assert.Equal("Src:id,val:10,20", facts["table"]);
            Assert.Equal("True", facts["validPasses"]);
            // "a b" made fit as a column name is "a_b", the name of the next column, which then takes "a_b1".
            Assert.Equal("Clash,a_b,a_b1,", facts["clash"]);
            Assert.Equal("SqlDataGroupTrouble", facts["brokenGroup"]);
            Assert.Equal("DataSourceDescriptorTrouble", facts["missingConnector"]);
        }

        // Needs PostgreSQL and its ODBC driver, as above.
        [Fact]
        public void ReportSourceSavedUnderTheReportsNameLoadsAsSqlDataSourceAndGivesTheGroupTable()
        {
            IDictionary<string, string> facts = Run("LegacyReportSource", "", true);

            // The source written under the reports assembly's names is read back as the connector
            // assembly's SqlDataSource.
            Assert.Equal("SqlDataSource", facts["loaded"]);
            Assert.Equal("Old/id,val/10,20", facts["table"]);
            Assert.Equal("SqlDataGroupDataSourceDescriptor/True", facts["descriptor"]);
        }
    }

    public class SQLConnectorHostRunner : HostRunner
    {

        /// <summary>
        /// The "init" fact records what StartHost returns before the scenario runs. Besides the
        /// connector's own assembly, the host is started with the scripting, database and
        /// alarm-service initializers.
        /// </summary>
        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            Fact("init", StartHost(folder, "SQLConnector", registration, isTrial, "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.SQLConnector"));

            return RunScenario(folder, scenario);
        }

        private static ObjectTreeNode CreateProjectWithConnector(string file, out LocalProjectItem item)
        {
            // The connector keeps the provider SQLConnector.Create gives it, so callers set the
            // provider and string themselves.
            Project.Create(file);
            // Tag types live in the library item: the data group's tags need one.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTree tree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            return tree.RootNode.AddTaggedObject("Sql1", SQLConnector.Create());
        }

        private void Registration(string file)
        {
            Fact("connectorWizard", Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard")
                .Any(wizard => wizard.GetType().Name == "SQLConnectorWizard"));
            Fact("dataSourceWizards", string.Join(";", Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("DataSourceDescriptorWizard")
                .Select(wizard => wizard.GetType().Name).Where(name => name.StartsWith("Sql")).OrderBy(name => name)));
            Fact("providers", string.Join(";", DataProviderBase.InstalledPoviders.OrderBy(name => name)));
            LocalProjectItem item;
            ObjectTreeNode node = CreateProjectWithConnector(file, out item);
            var connector = (SQLConnector)((ITreeNode)node).StoredObject;
            Fact("controller", ViewController.GetViewController(connector).GetType().Name);
            // True when ObjectFactory holds an id for the SQLConnector type, which it needs to
            // load saved connectors.
            Fact("loader", ObjectFactory.GetIdFromType(typeof(SQLConnector)) != null);
            Fact("defaultProvider", connector.DataProviderName);
        }

        /// <summary>
        /// Shared with AddGroupDialogRunner. It reaches a local PostgreSQL server through the
        /// driver named in it.
        /// </summary>
        internal const string OdbcConnectionString =
            "Driver={PostgreSQL Unicode};Server=localhost;Port=5432;Database=postgres;Uid=postgres;Pwd=postgres;";

        /// <summary>
        /// Opens a connection for each call and runs the whole text as one non-query command; the
        /// using blocks close the connection even when the command throws.
        /// </summary>
        private static void Execute(string sql)
        {
            using (var connection = new System.Data.Odbc.OdbcConnection(OdbcConnectionString))
            using (var command = new System.Data.Odbc.OdbcCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private void Poll(string file)
        {
            // The CHECK (val < 100) constraint is what makes the later write of 500 fail. The rows
            // (1,10) and (2,20) become Tag# 0 and Tag# 1.
            Execute("DROP TABLE IF EXISTS sqlconnector_poll; CREATE TABLE sqlconnector_poll (id integer PRIMARY KEY, val integer CHECK (val < 100));"
                + " INSERT INTO sqlconnector_poll VALUES (1, 10), (2, 20);");
            LocalProjectItem item;
            ObjectTreeNode connectorNode = CreateProjectWithConnector(file, out item);
            var connector = (SQLConnector)((ITreeNode)connectorNode).StoredObject;
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;
            DataGroup group = DataGroup.Create(connector);
            ObjectTreeNode groupNode = connectorNode.AddTaggedObject("Group1", group);
            // The command texts, direction, period and parameter lists are set between BeginEdit
            // and EndEdit. The "tags" fact is read only after EndEdit.
            group.BeginEdit();
            group.SelectCommandText = "SELECT id, val FROM sqlconnector_poll ORDER BY id";
            // ODBC binds ? placeholders by position, so the update parameters are listed val then
            // id. Each parameter takes its value from the row column named in SourceColumn.
            group.UpdateCommandText = "UPDATE sqlconnector_poll SET val = ? WHERE id = ?";
            group.DataFlowDirection = DataFlowDirection.ReadAndWrite;
            // The sleeps of 500 and 800 below are meant to span more than one poll at this period.
            group.PoolingPeriod = 200;
            // As the data group form hands them in: no parameters in either text.
            group.SelectCommandParameters = new List<System.Data.IDataParameter>();
            group.UpdateCommandParameters = new List<System.Data.IDataParameter>
            {
                new DbDataParameter(new System.Data.Odbc.OdbcParameter("val", System.Data.Odbc.OdbcType.Int) { SourceColumn = "val" }),
                new DbDataParameter(new System.Data.Odbc.OdbcParameter("id", System.Data.Odbc.OdbcType.Int) { SourceColumn = "id" }),
            };
            group.EndEdit();
            var all = new List<string>();
            foreach (Ralvatix.ObjectModel.TagManaging.TagDescriptor tag in group.TagDescriptors)
                all.Add(tag.Name + ":" + tag.GetType().Name);
            Fact("tags", string.Join(";", all));
            // Leaving design mode starts the runtime that polls the group. The tags are read
            // through the group node's DataAccess.
            Project.Instance.IsDesignMode = false;
            var runtime = (TaggedObjectRuntime)((ITaggedObjectTreeNode)groupNode).DataAccess;
            System.Threading.Thread.Sleep(500);
            Fact("read", string.Join(";", group.TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>()
                .Select(tag => tag.Name + "/" + runtime.GetValue(tag.Name, "val").AsString)));
            // Two selected rows give a row count of "2" on the system tag.
            Fact("rowCount", runtime.GetValue(DataGroup.SystemTagName, DataGroup.RowCountAttributeName).AsString);
            // Changes the table behind the runtime's back; after the 800 sleep the next poll must
            // show 11 on Tag# 0.
            Execute("UPDATE sqlconnector_poll SET val = 11 WHERE id = 1;");
            System.Threading.Thread.Sleep(800);
            Fact("polled", string.Join(";", group.TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>()
                .Select(tag => tag.Name + "/" + runtime.GetValue(tag.Name, "val").AsString)));
            runtime.SetValue("Tag# 0", "val", new Ralvatix.Tools.AttributeValue(12));
            // Reads the row straight from the table over a connection of its own, so the fact
            // shows what the update wrote, not the tag's cached value.
            using (var connection = new System.Data.Odbc.OdbcConnection(OdbcConnectionString))
            using (var command = new System.Data.Odbc.OdbcCommand("SELECT val FROM sqlconnector_poll WHERE id = 1", connection))
            {
                connection.Open();
                Fact("writtenBack", command.ExecuteScalar());
            }
            // 500 breaks the CHECK constraint, so this update fails and its error text is expected
            // on the system tag's update-error attribute.
            runtime.SetValue("Tag# 0", "val", new Ralvatix.Tools.AttributeValue(500));
            Fact("updateError", runtime.GetValue(DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName).AsString);
            // A write that passes, 13, is expected to empty that attribute again.
            runtime.SetValue("Tag# 0", "val", new Ralvatix.Tools.AttributeValue(13));
            Fact("updateErrorAfterWrite", runtime.GetValue(DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName).AsString);
            Project.Instance.IsDesignMode = true;
            Ralvatix.ObjectModel.TagManaging.TagDescriptor row = group.TagDescriptors["Tag# 0"];
            // A refused rename throws ArgumentException, which is swallowed. The fact then shows
            // whether the row tag kept "Tag# 0".
            try { row.Name = "Renamed"; } catch (ArgumentException) { }
            Fact("renamed", row.Name);
        }

        /// <summary>
        /// Gives every change a normal undo policy tied to one editor GUID, so UndoManager.Undo for
        /// that GUID takes those changes back.
        /// </summary>
        private class EditorUndo : Ralvatix.Tools.UndoServices.IUndoPolicyProvider
        {
            public EditorUndo(Guid editor) { UndoPolicy = new Ralvatix.Tools.UndoServices.UndoPolicyNormal(editor); }
            public Ralvatix.Tools.UndoServices.UndoPolicy UndoPolicy { get; }
        }

        /// <summary>
        /// Returns "none" when the action returns, otherwise the short type name of whatever it
        /// threw.
        /// </summary>
        private static string Error(Action action)
        {
            try { action(); return "none"; }
            catch (Exception e) { return e.GetType().Name; }
        }

        private void Create(string file)
        {
            // The wizard is found before the project exists; the scenario creates the project
            // afterwards.
            var wizard = (Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard)Ralvatix.ObjectModel.Wizards.WizardBase
                .GetWizards("NewTaggedObjectWizard").First(w => w.GetType().Name == "SQLConnectorWizard");
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            Fact("nullName", Error(() => wizard.Activate(null, root)));
            Fact("emptyName", Error(() => wizard.Activate("", root)));
            wizard.Activate("Sql1", root);
            // Activate with a valid name adds a node of that name under the root, holding the new
            // connector.
            var connector = (SQLConnector)((ITreeNode)root.Nodes["Sql1"]).StoredObject;
            Fact("created", connector.GetType().Name + "/" + connector.DataProviderName);

            Guid editor = Guid.NewGuid();
            // Installed before the edits so they are recorded under the editor GUID, and reset to
            // null at the end.
            Ralvatix.Tools.UndoServices.UndoPolicy.Provider = new EditorUndo(editor);
            connector.DataProviderName = "MS SQL";
            connector.ConnectionString = "Server=plant";
            Fact("msSql", connector.ConnectionString);
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = "DSN=x";
            Fact("odbc", connector.DataProviderName + "/" + connector.ConnectionString);
            // Four changes follow, but only two undos: the expected result keeps the MS SQL
            // provider and its string.
            Ralvatix.Tools.UndoServices.UndoManager.Instance.Undo(editor);
            Ralvatix.Tools.UndoServices.UndoManager.Instance.Undo(editor);
            Fact("undone", connector.DataProviderName + "/" + connector.ConnectionString);
            Ralvatix.Tools.UndoServices.UndoPolicy.Provider = null;
        }

        /// <summary>
        /// Points the connector at the ODBC string on every call, then creates a group under it
        /// with the given select and empty parameter lists. It returns the group, and its node
        /// through groupNode.
        /// </summary>
        private static DataGroup AddOdbcGroup(ObjectTreeNode connectorNode, string name, string select, out ObjectTreeNode groupNode)
        {
            var connector = (SQLConnector)((ITreeNode)connectorNode).StoredObject;
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;
            DataGroup group = DataGroup.Create(connector);
            groupNode = connectorNode.AddTaggedObject(name, group);
            group.BeginEdit();
            group.SelectCommandText = select;
            group.SelectCommandParameters = new List<System.Data.IDataParameter>();
            group.UpdateCommandParameters = new List<System.Data.IDataParameter>();
            group.EndEdit();
            return group;
        }

        private int Troubles(object descriptor, string kind)
        {
            Ralvatix.Tools.VerificationServices.VerificationManager manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            // Cleared first, so the count covers only what this Verify reports.
            manager.TroubleGroups.Clear();
            manager.Verify(descriptor);
            // Counts troubles across all groups whose short type name equals kind.
            return manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>())
                .Count(trouble => trouble.GetType().Name == kind);
        }

        private void GroupSource(string file)
        {
            Execute("DROP TABLE IF EXISTS sqlconnector_source; CREATE TABLE sqlconnector_source (id integer PRIMARY KEY, val integer);"
                + " INSERT INTO sqlconnector_source VALUES (1, 10), (2, 20);");
            HostConfiguration.Instance.IsUIEnabled = false;
            LocalProjectItem item;
            ObjectTreeNode connectorNode = CreateProjectWithConnector(file, out item);
            ObjectTreeNode groupNode, brokenNode;
            DataGroup group = AddOdbcGroup(connectorNode, "Group1", "SELECT id, val FROM sqlconnector_source ORDER BY id", out groupNode);
            var source = new Ralvatix.ObjectModel.SQLConnector.DataSources.SqlDataGroupDataSourceDescriptor("Src", group);
            source.DataGroupLocator = Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(groupNode);
            // True when verifying the working group yields no SqlDataGroupTrouble.
            Fact("validPasses", Troubles(source, "SqlDataGroupTrouble") == 0);
            ObjectTreeNode clashNode;
            DataGroup clash = AddOdbcGroup(connectorNode, "Group3", "SELECT id AS \"a b\", val AS a_b FROM sqlconnector_source", out clashNode);
            var clashSource = new Ralvatix.ObjectModel.SQLConnector.DataSources.SqlDataGroupDataSourceDescriptor("Clash", clash);
            clashSource.DataGroupLocator = Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(clashNode);
            // The export info lists the source name and then one column per line. With the lines
            // joined by commas, the last line's newline leaves a trailing comma.
            Fact("clash", clashSource.GetInfoExportToExcel().Replace(Environment.NewLine, ","));

            Project.Instance.IsDesignMode = false;
            // The runtime's first poll fills the table; a loaded machine takes longer than a moment.
            System.Data.DataTable table = null;
            // Polls at most 100 times, 100 ms apart (about 10 seconds), stopping as soon as the
            // table has rows.
            for (int i = 0; i < 100 && (table == null || table.Rows.Count == 0); i++)
            {
                System.Threading.Thread.Sleep(100);
                table = source.CreateDataSource(null).QueryTable();
            }
            Fact("table", table.TableName + ":" + string.Join(",", table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName))
                + ":" + string.Join(",", table.Rows.Cast<System.Data.DataRow>().Select(r => r["val"])));
            Project.Instance.IsDesignMode = true;

            // The group is created while the table still exists. The table is dropped only
            // afterwards, so verifying it must report exactly one SqlDataGroupTrouble.
            DataGroup broken = AddOdbcGroup(connectorNode, "Group2", "SELECT id FROM sqlconnector_source", out brokenNode);
            var brokenSource = new Ralvatix.ObjectModel.SQLConnector.DataSources.SqlDataGroupDataSourceDescriptor("Broken", broken);
            brokenSource.DataGroupLocator = Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(brokenNode);
            Execute("DROP TABLE sqlconnector_source;");
            Fact("brokenGroup", Troubles(brokenSource, "SqlDataGroupTrouble") == 1 ? "SqlDataGroupTrouble" : "none");
            // The descriptor type is not public, so reflection creates it, passing "Query" and the
            // data group. Verifying it must report exactly one DataSourceDescriptorTrouble.
            object queryWithoutConnector = Activator.CreateInstance(typeof(SQLConnector).Assembly.GetType("Ralvatix.ObjectModel.SQLConnector.DataSources.SqlConnectorDataSourceDescriptor"),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { "Query", group }, null);
            Fact("missingConnector", Troubles(queryWithoutConnector, "DataSourceDescriptorTrouble") == 1 ? "DataSourceDescriptorTrouble" : "none");
        }

        // Writes the names a project of the reports assembly stored for its SQL source.
        private sealed class ReportsNames : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Writes SqlDataSource under the reports assembly's assembly and type names. For any
            /// other type the names stay null, which makes the formatter use the type's own names.
            /// </summary>
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = typeName = null;
                if (serializedType.Name == "SqlDataSource")
                {
                    assemblyName = "Ralvatix.ObjectModel.Reports, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
                    typeName = "Ralvatix.ObjectModel.Reports.DataSources.SqlDataSource";
                }
            }

            /// <summary>
            /// Returning null leaves type resolution to the formatter; this binder is used only for
            /// writing.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName) { return null; }
        }

        /// <summary>
        /// A service provider that answers only IObjectProvider, with the object given at
        /// construction, and null for every other service.
        /// </summary>
        private sealed class ObjectProviderServices : IServiceProvider
        {
            private readonly object m_objectProvider;

            public ObjectProviderServices(object objectProvider) { m_objectProvider = objectProvider; }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(Ralvatix.Tools.IObjectProvider) ? m_objectProvider : null;
            }
        }

        private void LegacyReportSource(string file)
        {
            Execute("DROP TABLE IF EXISTS sqlconnector_report; CREATE TABLE sqlconnector_report (id integer PRIMARY KEY, val integer);"
                + " INSERT INTO sqlconnector_report VALUES (1, 10), (2, 20);");
            LocalProjectItem item;
            ObjectTreeNode connectorNode = CreateProjectWithConnector(file, out item);
            ObjectTreeNode groupNode;
            AddOdbcGroup(connectorNode, "Group1", "SELECT id, val FROM sqlconnector_report ORDER BY id", out groupNode);
            var locator = Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(groupNode);
            // The connector assembly's non-public SqlDataSource is created with the name "Old" and
            // a locator to the group node.
            object written = Activator.CreateInstance(typeof(SQLConnector).Assembly.GetType("Ralvatix.ObjectModel.SQLConnector.DataSources.SqlDataSource"),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { "Old", locator }, null);
            var stream = new MemoryStream();
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new ReportsNames() }.Serialize(stream, written);
            // Rewinds the stream so Deserialize reads from the start of what was just written.
            stream.Position = 0;
            // As the project reads a report's sources: a BinaryFormatter over the host's Binder.
            var source = (Ralvatix.Reporting.Core.Model.ReportDataSource)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = Binder.Instance }.Deserialize(stream);
            Fact("loaded", source.GetType().Name);
            // The report is built over the connector node as its object provider, and the source
            // is added to it before QueryTable runs.
            var report = new Ralvatix.Reporting.Core.Model.Report(new ObjectProviderServices(connectorNode));
            report.DataSources.Add(source);
            System.Data.DataTable table = source.QueryTable(null);
            Fact("table", table.TableName + "/" + string.Join(",", table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName))
                + "/" + string.Join(",", table.Rows.Cast<System.Data.DataRow>().Select(r => r["val"])));
            var descriptor = (Ralvatix.ObjectModel.SQLConnector.DataSources.SqlDataGroupDataSourceDescriptor)source.ToDataSourceDescriptor();
            // "True" when the converted descriptor's DataGroupLocator equals the locator the
            // source was written with.
            Fact("descriptor", descriptor.GetType().Name + "/" + locator.Equals(descriptor.DataGroupLocator));
        }

        private void SaveLoad(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode connectorNode = CreateProjectWithConnector(file, out item);
            var connector = (SQLConnector)((ITreeNode)connectorNode).StoredObject;
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;
            DataGroup group = DataGroup.Create(connector);
            ObjectTreeNode groupNode = connectorNode.AddTaggedObject("Group1", group);
            // Set without BeginEdit or EndEdit, so the "tags" fact shows what a group saved this
            // way reloads with.
            group.SelectCommandText = "SELECT 1 AS one";
            group.PoolingPeriod = 250;
            // The ids are taken before Dispose, since the node objects belong to the project that
            // is then closed.
            Guid itemId = item.Id, connectorId = connectorNode.Id, groupId = groupNode.Id;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            IProjectItem reopened = Project.Instance.ProjectItems[itemId];
            var nodes = reopened.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap;
            var loadedConnector = (SQLConnector)((ITreeNode)nodes[connectorId]).StoredObject;
            var loadedGroup = (DataGroup)((ITreeNode)nodes[groupId]).StoredObject;
            Fact("connector", loadedConnector.GetType().Name + "/" + loadedConnector.DataProviderName + "/" + loadedConnector.ConnectionString);
            Fact("group", loadedGroup.GetType().Name + "/" + loadedGroup.SelectCommandText + "/" + loadedGroup.PoolingPeriod);
            Fact("tags", string.Join(";", loadedGroup.TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>()
                .Select(tag => tag.Name + ":" + tag.GetType().Name)));
        }

        private void Licence(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // Checked once before the connector is added and once after, within the same project.
            Fact("checkWithoutConnector", Check());
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Sql1", SQLConnector.Create());
            Fact("check", Check());
        }

        /// <summary>
        /// Returns "ok" or the name of the LicenseException; any other exception propagates to the
        /// scenario.
        /// </summary>
        private static string Check()
        {
            try
            {
                LicenseManager.CheckLicense();
                return "ok";
            }
            catch (LicenseException e)
            {
                return e.GetType().Name;
            }
        }
    }
}
