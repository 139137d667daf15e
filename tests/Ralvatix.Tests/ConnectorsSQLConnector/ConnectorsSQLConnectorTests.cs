/*
 * Tests the SQL connector inside a hosted application domain. Most tests call Run, which starts
 * ConnectorsSQLConnectorHostRunner through HostRunner.InDomain with a scenario name and asserts on
 * the name/value facts that scenario records. The scenario names match private methods of the
 * runner, such as AddGroup or Poll, each taking the project file. Scenarios build a project with
 * CreateProject, add an ODBC connector and its data groups, and recreate their own tables with
 * Execute. UI steps run on a UI thread, where WithDialog and ShowWizard use WinForms timers to
 * find the modal forms and drive their controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LicenseException = Ralvatix.Tools.Security.LicenseException;
using LicenseManager = Ralvatix.Tools.Security.LicenseManager;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Connectors.SQLConnector;
using Ralvatix.Connectors.SQLConnector.DataAccess;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.ConnectorsSQLConnector
{
    /// <summary>
    /// The older SQL connector plug-in as the host loads it: each scenario runs the real ApplicationHost in an AppDomain
    /// of its own with the initializers of Ralvatix.Tools, Ralvatix.ObjectModel and Ralvatix.Connectors.SQLConnector.
    /// The ODBC scenarios need PostgreSQL on localhost (postgres/postgres) and the "PostgreSQL Unicode" ODBC driver.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ConnectorsSQLConnectorTests : IDisposable
    {
        /// <summary>
        /// A temp folder for each test instance; Dispose removes it together with everything the
        /// scenario wrote.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "connectors-sql-" + Guid.NewGuid().ToString("N"));

        public ConnectorsSQLConnectorTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        /// <summary>
        /// registration and isTrial pass through to StartHost; by default the host is a trial with
        /// an empty registration.
        /// </summary>
        private IDictionary<string, string> Run(string scenario, string registration = "", bool isTrial = true)
        {
            return HostRunner.InDomain<ConnectorsSQLConnectorHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void InitializerRegistersWizardProvidersConvertersControllersReportSourceAndLoaders()
        {
            IDictionary<string, string> facts = Run("Registration");

            Assert.Equal("True", facts["init"]);
            Assert.Equal("True", facts["wizard"]);
            // The scenario sorts the installed provider names, so this order does not depend on
            // the order they were registered in.
            Assert.Equal("MS SQL;ODBC;OLEDB;ORACLE", facts["providers"]);
            Assert.Equal("CommandTypeTypeConverter", facts["converter"]);
            Assert.Equal("SqlDataSourceWizard", facts["reportWizard"]);
            Assert.Equal("SQLConnectorViewController", facts["controller"]);
            Assert.Equal("True", facts["loader"]);
        }

        [Fact]
        public void AddDataGroupFormBuildsOneTagPerRow_CancelledEditKeepsTheGroup()
        {
            IDictionary<string, string> facts = Run("AddGroup");

            Assert.Equal("SQLConnector", facts["wizardAdded"]);
            Assert.Equal("Parameter1,Parameter2", facts["updateParameters"]);
            // The group holds a System tag plus one SQLTagDescriptor for each row of the two-row
            // table, named Tag# 0 and Tag# 1.
            Assert.Equal("System:SQLSystemTagDescriptor;Tag# 0:SQLTagDescriptor;Tag# 1:SQLTagDescriptor", facts["tags"]);
            Assert.Equal("id,val", facts["attributes"]);
            // Matches the UPDATE's placeholders in order: the first ? is bound to val, the second
            // to id.
            Assert.Equal("val;id", facts["sourceColumns"]);
            Assert.Equal("SELECT id, val FROM connectors_sql_group ORDER BY id", facts["afterCancel"]);
            // OK on a query that fails twice, then Cancel: the group keeps its query.
            Assert.Equal("SELECT id, val FROM connectors_sql_group ORDER BY id", facts["afterFailedOk"]);
            // A row tag keeps the name its row is read into, also through a plain TagDescriptor.
            Assert.Equal("Tag# 0", facts["renamed"]);
        }

        [Fact]
        public void DataGroupPollsItsSelectIntoRowTagsAndWritesBackThroughOdbc()
        {
            IDictionary<string, string> facts = Run("Poll");

            // Each row tag's val after the first polls: row 1 holds 10 and row 2 holds 20.
            Assert.Equal("Tag# 0/10;Tag# 1/20", facts["read"]);
            Assert.Equal("2", facts["rowCount"]);
            // The table changed row 1 to 11, and the next poll brought that to Tag# 0 while Tag# 1
            // stayed at 20.
            Assert.Equal("Tag# 0/11;Tag# 1/20", facts["polled"]);
            // Setting Tag# 0's val to 12 ran the UPDATE, so the table now holds 12 for id 1.
            Assert.Equal("12", facts["writtenBack"]);
            // Reading was paused before the table went back to 11, so the tag still shows 12.
            Assert.Equal("Tag# 0/12", facts["paused"]);
            // A write the table refuses shows its error on the system tag; the next write that succeeds clears it.
            Assert.NotEqual("", facts["updateError"]);
            Assert.Equal("", facts["updateErrorAfterWrite"]);
        }

        [Fact]
        public void ParameterGridShowsDirectionAndVersionUnderTheirLocalizedNamesAndReadsThemBack()
        {
            // Wraps a bare ODBC parameter outside any host, to check the property descriptors a
            // grid would see.
            var wrapper = new Ralvatix.Connectors.SQLConnector.Design.DBDataParameterCustomTypeDescriptorWrapper(
                new DbDataParameter(new System.Data.Odbc.OdbcParameter()), false);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(wrapper);

            TypeConverter direction = properties["Direction"].Converter;
            // The direction converter shows enum values with a space between the words and parses
            // that text back.
            Assert.Equal("Input Output", direction.ConvertTo(ParameterDirection.InputOutput, typeof(string)));
            Assert.Equal(ParameterDirection.InputOutput, direction.ConvertFrom("Input Output"));
            TypeConverter version = properties["SourceVersion"].Converter;
            Assert.Equal("Defaults", version.ConvertTo(DataRowVersion.Default, typeof(string)));
            Assert.Equal(DataRowVersion.Default, version.ConvertFrom("Defaults"));
            // The wrapper hides what a parameter grid does not edit.
            Assert.Null(properties["IsNullable"]);
        }

        [Fact]
        public void ReportFactoryGivesOneSourcePerDataGroupOfAConnector_NoneForATargetWithoutGroups()
        {
            IDictionary<string, string> facts = Run("ReportSource");

            Assert.Equal("Group1;Group2", facts["sources"]);
            // A plain tagged object with no data groups gives an empty array of sources.
            Assert.Equal("0", facts["noGroups"]);
            Assert.Equal("SqlDataGroupDataSourceDescriptor", facts["descriptor"]);
            // Group1 selects id three times: the table names the columns id, id1 and my_id (from
            // the alias "my id"), and holds its one row.
            Assert.Equal("Group1/id,id1,my_id/1", facts["table"]);
            // A second QuerySchema call returns the same cached table, which has no rows.
            Assert.Equal("True/0", facts["schema"]);
            // After ClearCache the next QuerySchema builds a new table.
            Assert.Equal("True", facts["cleared"]);
            Assert.Equal("", facts["troublesWithGroup"]);
            Assert.Equal("DataSourceTrouble", facts["troublesWithoutGroup"]);
        }

        [Fact]
        public void ReportDesignerWizardPicksADataGroup_EditPreselectsTheSourcesGroupAndRepointsIt()
        {
            IDictionary<string, string> facts = Run("ReportWizard");

            // Finish is offered once a data group is picked.
            Assert.Equal("False", facts["okBeforePick"]);
            Assert.Equal("OK", facts["created"]);
            Assert.Equal("Group1", facts["preselected"]);
            // Edit returned OK, and the source's locator now finds Group2.
            Assert.Equal("OK/Group2", facts["edited"]);
        }

        [Fact]
        public void ConnectorGroupAndTagsSurviveSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveLoad");

            // The connection string comes back unchanged after save and reopen.
            Assert.Equal("SQLConnector/ODBC/" + ConnectorsSQLConnectorHostRunner.OdbcConnectionString, facts["connector"]);
            // Reads as type/select/polling period/data flow direction/number of update parameters
            // bound to id.
            Assert.Equal("DataGroup/SELECT id, val FROM connectors_sql_save ORDER BY id/300/OnlyRead/1", facts["group"]);
            Assert.Equal("System:SQLSystemTagDescriptor;Tag# 0:SQLTagDescriptor", facts["tags"]);
        }

        [Fact]
        public void TrialDemoValueEnablesTheLicence_ARegistrationWithoutItRefusesAProjectWithAConnector()
        {
            IDictionary<string, string> trial = Run("Licence");
            // On a trial host, a project holding a connector passes the licence check.
            Assert.Equal("ok", trial["check"]);

            // A registration without the trial flag: a project with no connector passes, and
            // adding a connector makes CheckLicense throw LicenseException.
            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("ok", registered["checkWithoutConnector"]);
            Assert.Equal("LicenseException", registered["check"]);
        }

        [Fact]
        public void SqlServerEditRunsTheConnectionStringDialog_CancelKeepsTheString()
        {
            string edited = null, cancelled = null;
            const string Plant = "Data Source=plant;Initial Catalog=scada;Integrated Security=True";
            // Both dialogs run on one UI thread, so the timer inside WithDialog can tick while the
            // modal dialog pumps messages.
            UiThread.Run(delegate
            {
                edited = ConnectorsSQLConnectorHostRunner.WithDialog("SQLConnectionStringDialog", delegate(Form form)
                {
                    form.DialogResult = DialogResult.OK;
                }, () => new SqlDataProvider().EditConnectionString(Plant));
                cancelled = ConnectorsSQLConnectorHostRunner.WithDialog("SQLConnectionStringDialog",
                    delegate(Form form) { form.DialogResult = DialogResult.Cancel; }, () => new SqlDataProvider().EditConnectionString("Data Source=old"));
            });
            Assert.Contains("Data Source=plant", edited);
            Assert.Contains("Initial Catalog=scada", edited);
            // Cancel returns the string that was passed in, unchanged.
            Assert.Equal("Data Source=old", cancelled);
        }

        // interop.adodb's job: the Data Links stand-in hands back an object implementing _Connection.
        [Fact]
        public void OleDbPromptNewReturnsTheDataLinkConnectionString_CancelGivesEmpty()
        {
            string typed = null, cancelled = null;
            UiThread.Run(delegate
            {
                // The Data Link form is found by its caption; its single TextBox takes the typed
                // string.
                typed = ConnectorsSQLConnectorHostRunner.WithDialog("Data Link Properties", delegate(Form form)
                {
                    form.Controls.OfType<TextBox>().Single().Text = "Provider=SQLOLEDB;Data Source=plant";
                    form.DialogResult = DialogResult.OK;
                }, OleDbDataProvider.PromptNew);
                cancelled = ConnectorsSQLConnectorHostRunner.WithDialog("Data Link Properties",
                    delegate(Form form) { form.DialogResult = DialogResult.Cancel; }, OleDbDataProvider.PromptNew);
            });
            Assert.Equal("Provider=SQLOLEDB;Data Source=plant", typed);
            // Cancel gives an empty string, not null.
            Assert.Equal(string.Empty, cancelled);
        }
    }

    /// <summary>
    /// The in-domain side of these tests. Run starts the host with the connector's initializers and
    /// runs one scenario; static helpers drive dialogs and build projects, connectors and data
    /// groups.
    /// </summary>
    public class ConnectorsSQLConnectorHostRunner : HostRunner
    {
        internal const string OdbcConnectionString =
            "Driver={PostgreSQL Unicode};Server=localhost;Port=5432;Database=postgres;Uid=postgres;Pwd=postgres;";

        /// <summary>
        /// Records whether the host started under the given registration and trial flag, then
        /// passes the scenario name to RunScenario, whose facts are returned.
        /// </summary>
        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            Fact("init", StartHost(folder, "ConnectorsSQLConnector", registration, isTrial,
                "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService",
                "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService", "Ralvatix.Reporting.Core",
                "Ralvatix.ObjectModel.Reports", "Ralvatix.Connectors.SQLConnector"));
            return RunScenario(folder, scenario);
        }

        /// <summary>Runs the call while a timer hands the first open form whose caption or type is that name to the action.</summary>
        internal static T WithDialog<T>(string name, Action<Form> action, Func<T> call)
        {
            // A WinForms timer ticks on the thread that created it. This must therefore be called
            // on a UI thread whose modal loop keeps running while call blocks.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Matches a form by caption or by type name, and only if it is visible, so a form
                // still being built or already hidden is skipped.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => (f.Text == name || f.GetType().Name == name) && f.Visible);
                if (form != null)
                {
                    // Stopped before the action, so the same dialog is not handled twice while it
                    // closes.
                    timer.Stop();
                    action(form);
                }
            };
            timer.Start();
            try
            {
                return call();
            }
            finally
            {
                // Disposing the timer also stops it when call returns without the dialog ever
                // appearing.
                timer.Dispose();
            }
        }

        /// <summary>
        /// Opens a fresh ODBC connection for each call and runs one batch; scenarios use it to
        /// recreate their own table, so every run starts from known rows.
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

        private static ObjectTreeNode CreateProject(string file, out LocalProjectItem item)
        {
            // Creates a project at the given path with a library item and a normal item, and
            // returns the root of the normal item's tagged object tree.
            Project.Create(file);
            // Tag types live in the library item: the data group's tags need one.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        private static ObjectTreeNode CreateOdbcConnector(string file, out SQLConnector connector)
        {
            LocalProjectItem item;
            ObjectTreeNode root = CreateProject(file, out item);
            connector = SQLConnector.Create();
            ObjectTreeNode node = root.AddTaggedObject("Sql1", connector);
            // The provider and connection string are set only after the connector is already in
            // the tree.
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;
            return node;
        }

        private static DataGroup CreateGroup(ObjectTreeNode connectorNode, SQLConnector connector, string name, string select, string update,
            params string[] sourceColumns)
        {
            // The commands are set between BeginEdit and EndEdit. Each source column becomes an
            // Int ODBC parameter named after its column and bound to it, in the order given, to
            // match the UPDATE's placeholders. With no columns the update parameter list is empty.
            DataGroup group = DataGroup.Create(connector);
            connectorNode.AddTaggedObject(name, group);
            group.BeginEdit();
            group.SelectCommandText = select;
            group.UpdateCommandText = update;
            group.SelectCommandParameters = new List<IDataParameter>();
            group.UpdateCommandParameters = sourceColumns.Select(column => (IDataParameter)new DbDataParameter(
                new System.Data.Odbc.OdbcParameter(column, System.Data.Odbc.OdbcType.Int) { SourceColumn = column })).ToList();
            group.EndEdit();
            return group;
        }

        private static string Tags(TaggedObject taggedObject)
        {
            // Gives name:type pairs, such as System:SQLSystemTagDescriptor;Tag#
            // 0:SQLTagDescriptor.
            return string.Join(";", taggedObject.TagDescriptors.Cast<TagDescriptor>().Select(tag => tag.Name + ":" + tag.GetType().Name));
        }

        private void Registration(string file)
        {
            Fact("wizard", Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard")
                .Any(wizard => wizard.GetType().FullName == "Ralvatix.Connectors.SQLConnector.Wizards.SQLConnectorWizard"));
            Fact("providers", string.Join(";", DataProviderBase.InstalledPoviders.OrderBy(name => name)));
            Fact("converter", Ralvatix.Tools.TypeConverters.TypeConverters.GetTypeConverter(typeof(CommandType)).GetType().Name);
            // The data source type is looked up by name through the connector assembly, not
            // referenced directly.
            Type sqlDataSource = typeof(SQLConnector).Assembly.GetType("Ralvatix.Connectors.SQLConnector.DataSources.SqlDataSource");
            Fact("reportWizard", Ralvatix.Reporting.Core.Wizards.ReportDataSourceWizard.GetWizard(sqlDataSource).GetType().Name);
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item).AddTaggedObject("Sql1", SQLConnector.Create());
            Fact("controller", ViewController.GetViewController(node).GetType().Name);
            // A non-null id shows that the object factory knows the SQLConnector type.
            Fact("loader", ObjectFactory.GetIdFromType(typeof(SQLConnector)) != null);
        }

        private void AddGroup(string file)
        {
            // Drops and recreates the table, so each run starts with the rows (1, 10) and (2, 20).
            Execute("DROP TABLE IF EXISTS connectors_sql_group; CREATE TABLE connectors_sql_group (id integer PRIMARY KEY, val integer);"
                + " INSERT INTO connectors_sql_group VALUES (1, 10), (2, 20);");
            LocalProjectItem item;
            ObjectTreeNode root = CreateProject(file, out item);
            var wizard = (Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard)Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard")
                .First(w => w.GetType().FullName == "Ralvatix.Connectors.SQLConnector.Wizards.SQLConnectorWizard");
            var connector = (SQLConnector)wizard.AddItem("Sql1", root);
            Fact("wizardAdded", connector.GetType().Name);
            ObjectTreeNode connectorNode = root.Nodes.Cast<ObjectTreeNode>().Single(n => n.Name == "Sql1");
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;

            // Verb ids are read by reflection from static fields on the controller types.
            Guid addDataGroup = VerbId("SQLConnectorViewController", "AddDataGroupVerbId");
            UiThread.Run(delegate
            {
                WithDialog("AddNewDataGroupFrom", delegate(Form form)
                {
                    Find<TextBox>(form, "m_selectQueryTextBox").Text = "SELECT id, val FROM connectors_sql_group ORDER BY id";
                    Find<TextBox>(form, "m_updateQueryTextBox").Text = "UPDATE connectors_sql_group SET val = ? WHERE id = ?";
                    ListBox parameters = Find<ListBox>(form, "m_updateParametersListBox");
                    // Read after the update query is typed: the list shows one entry for each ?
                    // placeholder.
                    Fact("updateParameters", string.Join(",", parameters.Items.Cast<string>()));
                    // Each parameter is bound to its column through the property grid, as the user does.
                    string[] columns = { "val", "id" };
                    for (int i = 0; i < columns.Length; i++)
                    {
                        // Selecting a list entry puts that parameter into the property grid;
                        // SourceColumn is then set through its descriptor, as the grid itself
                        // would do it.
                        parameters.SelectedIndex = i;
                        object shown = Find<PropertyGrid>(form, "m_parameterPropertyGrid").SelectedObject;
                        TypeDescriptor.GetProperties(shown)["SourceColumn"].SetValue(shown, columns[i]);
                    }
                    form.DialogResult = DialogResult.OK;
                }, () => { ViewController.GetViewController(connectorNode).DoVerb(addDataGroup); return 0; });
            });
            // The dialog's OK added exactly one data group under the connector.
            ObjectTreeNode groupNode = connectorNode.Nodes.Cast<ObjectTreeNode>().Single();
            var group = (DataGroup)((ITreeNode)groupNode).StoredObject;
            Fact("tags", Tags(group));
            Fact("attributes", string.Join(",", group.TagDescriptors["Tag# 0"].AttributeDescriptors.Cast<Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor>().Select(a => a.Name)));
            Fact("sourceColumns", string.Join(";", group.UpdateCommandParameters.Select(p => p.SourceColumn)));

            Guid editVerb = VerbId("DataGroupViewController", "EditVerbId");
            UiThread.Run(delegate
            {
                WithDialog("AddNewDataGroupFrom", delegate(Form form)
                {
                    // The changed query is typed and then the dialog is cancelled; the group's
                    // query is read afterwards.
                    Find<TextBox>(form, "m_selectQueryTextBox").Text = "SELECT val FROM connectors_sql_group";
                    form.DialogResult = DialogResult.Cancel;
                }, () => { ViewController.GetViewController(groupNode).DoVerb(editVerb); return 0; });
            });
            Fact("afterCancel", group.SelectCommandText);

            // The dialog's OK with a query that does not run, twice, then its Cancel.
            group.BeginEdit();
            // Each failing EndEdit is caught so the next query can be tried; CancelEdit then
            // brings back the query from before BeginEdit.
            foreach (string select in new[] { "SELECT nope FROM connectors_sql_group", "SELECT none FROM connectors_sql_group" })
            {
                group.SelectCommandText = select;
                try { group.EndEdit(); } catch (Exception) { }
            }
            group.CancelEdit();
            Fact("afterFailedOk", group.SelectCommandText);

            TagDescriptor row = group.TagDescriptors["Tag# 0"];
            // The rename is refused: the ArgumentException is caught and the name read back.
            try { row.Name = "Renamed"; } catch (ArgumentException) { }
            Fact("renamed", row.Name);
        }

        private static Guid VerbId(string controller, string field)
        {
            // Reads a static field of any visibility from a controller type in the connector
            // assembly's ViewControllers namespace, and unboxes it as a Guid.
            return (Guid)typeof(SQLConnector).Assembly.GetType("Ralvatix.Connectors.SQLConnector.ViewControllers." + controller)
                .GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // With a null name, searches depth first in child order for the first control of type
            // T and returns null if there is none. With a name, Controls.Find searches all
            // descendants and Single demands exactly one match.
            if (name == null)
                return parent.Controls.Cast<Control>().SelectMany(child => child is T ? new[] { (T)child } : new[] { Find<T>(child, null) })
                    .Where(found => found != null).FirstOrDefault();
            return (T)parent.Controls.Find(name, true).Single();
        }

        private void Poll(string file)
        {
            // The CHECK (val < 100) constraint makes the later write of 500 fail, which gives the
            // group an update error.
            Execute("DROP TABLE IF EXISTS connectors_sql_poll; CREATE TABLE connectors_sql_poll (id integer PRIMARY KEY, val integer CHECK (val < 100));"
                + " INSERT INTO connectors_sql_poll VALUES (1, 10), (2, 20);");
            SQLConnector connector;
            ObjectTreeNode connectorNode = CreateOdbcConnector(file, out connector);
            DataGroup group = CreateGroup(connectorNode, connector, "Group1", "SELECT id, val FROM connectors_sql_poll ORDER BY id",
                "UPDATE connectors_sql_poll SET val = ? WHERE id = ?", "val", "id");
            // The group polls every 200 ms; the sleeps below leave several periods for a change to
            // arrive.
            group.PoolingPeriod = 200;
            ObjectTreeNode groupNode = connectorNode.Nodes.Cast<ObjectTreeNode>().Single();
            // Reads each row tag's val through the group's runtime data access, skipping the
            // system tag, and joins the name/value pairs with semicolons.
            Func<string> rows = () => string.Join(";", group.TagDescriptors.Cast<TagDescriptor>().Where(tag => tag.Name != DataGroup.SystemTagName)
                .Select(tag => tag.Name + "/" + ((TaggedObjectRuntime)((ITaggedObjectTreeNode)groupNode).DataAccess).GetValue(tag.Name, "val").AsString));

            // Leaving design mode starts the runtime that polls the group.
            Project.Instance.IsDesignMode = false;
            var runtime = (TaggedObjectRuntime)((ITaggedObjectTreeNode)groupNode).DataAccess;
            System.Threading.Thread.Sleep(600);
            Fact("read", rows());
            Fact("rowCount", runtime.GetValue(DataGroup.SystemTagName, DataGroup.RowCountAttributeName).AsString);
            Execute("UPDATE connectors_sql_poll SET val = 11 WHERE id = 1;");
            System.Threading.Thread.Sleep(800);
            Fact("polled", rows());
            // Writing a row tag's val runs the group's UPDATE with that row's values.
            runtime.SetValue("Tag# 0", "val", new Ralvatix.Tools.AttributeValue(12));
            using (var connection = new System.Data.Odbc.OdbcConnection(OdbcConnectionString))
            using (var command = new System.Data.Odbc.OdbcCommand("SELECT val FROM connectors_sql_poll WHERE id = 1", connection))
            {
                connection.Open();
                Fact("writtenBack", command.ExecuteScalar());
            }
            // A poll under way during the write may still give the tag the old value; the next one reads 12 back.
            System.Threading.Thread.Sleep(800);
            // With reading paused, a change in the table does not reach the tags.
            runtime.SetValue(DataGroup.SystemTagName, DataGroup.IsRefreshEnabledAttributeName, new Ralvatix.Tools.AttributeValue(false));
            System.Threading.Thread.Sleep(1000); // a poll already under way when reading paused ends first
            Execute("UPDATE connectors_sql_poll SET val = 11 WHERE id = 1;");
            System.Threading.Thread.Sleep(800);
            // Only Tag# 0 is checked, since only row 1 changed in the table.
            Fact("paused", rows().Split(';')[0]);
            runtime.SetValue("Tag# 0", "val", new Ralvatix.Tools.AttributeValue(500));
            // 500 breaks the CHECK constraint, so the UPDATE fails and the system tag's error
            // attribute is set.
            Fact("updateError", runtime.GetValue(DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName).AsString);
            runtime.SetValue("Tag# 0", "val", new Ralvatix.Tools.AttributeValue(13));
            Fact("updateErrorAfterWrite", runtime.GetValue(DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName).AsString);
            // Returning to design mode stops the runtime before the scenario ends.
            Project.Instance.IsDesignMode = true;
        }

        private void ReportSource(string file)
        {
            Execute("DROP TABLE IF EXISTS connectors_sql_report; CREATE TABLE connectors_sql_report (id integer PRIMARY KEY); INSERT INTO connectors_sql_report VALUES (1);");
            SQLConnector connector;
            ObjectTreeNode connectorNode = CreateOdbcConnector(file, out connector);
            // Empty update text: report sources use only the select.
            CreateGroup(connectorNode, connector, "Group1", "SELECT id, id, id AS \"my id\" FROM connectors_sql_report", "");
            CreateGroup(connectorNode, connector, "Group2", "SELECT id FROM connectors_sql_report", "");
            // A plain tagged object at the tree root with no data groups, for the case where no
            // sources are expected.
            ObjectTreeNode other = connectorNode.Tree.RootNode.AddTaggedObject("Plain", TaggedObject.Create());

            // Passing true to CreateInstance lets a non-public constructor be used for the factory
            // type found by name.
            var factory = (ReportDataSourceFactory)Activator.CreateInstance(
                typeof(SQLConnector).Assembly.GetType("Ralvatix.Connectors.SQLConnector.DataSources.SqlDataSourceFactory"), true);
            // Sources are made from the connector node's data groups, one for each group.
            ReportDataSource[] sources = factory.CreateDataSources(new ClipboardBoundObjectCollection { connectorNode }, connectorNode);
            Fact("sources", string.Join(";", sources.Select(source => source.Name)));
            Fact("noGroups", factory.CreateDataSources(new ClipboardBoundObjectCollection { other }, connectorNode).Length);
            Fact("descriptor", sources[0].ToDataSourceDescriptor().GetType().Name);

            // The report gets a service provider that answers IObjectProvider with the connector
            // node.
            var report = new Report(new ObjectProviderServices(connectorNode));
            report.DataSources.Add(sources[0]);
            DataTable table = sources[0].QueryTable();
            Fact("table", table.TableName + "/" + string.Join(",", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)) + "/" + table.Rows.Count);
            DataTable schema = sources[0].QuerySchema();
            Fact("schema", (schema == sources[0].QuerySchema()) + "/" + schema.Rows.Count);
            sources[0].ClearCache();
            Fact("cleared", schema != sources[0].QuerySchema());

            // The project check's rule, on a source of a report presentation: a source whose data group is gone is reported.
            var presentation = (Ralvatix.ObjectModel.Reports.ReportPresentation)Ralvatix.ObjectModel.Wizards.WizardBase
                .GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory).OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewReportPresentationWizard").AddItem("Rep1", (ITaggedObject)((ITreeNode)connectorNode).StoredObject);
            presentation.Report.DataSources.Add(sources[1]);
            ObjectTreeNode second = connectorNode.Nodes.Cast<ObjectTreeNode>().First(node => node.Name == "Group2");
            Ralvatix.Tools.HostFramework.HostConfiguration.Instance.IsUIEnabled = false;
            Fact("troublesWithGroup", Troubles(sources[1]));
            // Removing Group2's node leaves sources[1] without its data group, which verification
            // then reports.
            second.Parent.Nodes.Remove(second);
            Fact("troublesWithoutGroup", Troubles(sources[1]));
        }

        private void ReportWizard(string file)
        {
            Execute("DROP TABLE IF EXISTS connectors_sql_wizard; CREATE TABLE connectors_sql_wizard (id integer PRIMARY KEY); INSERT INTO connectors_sql_wizard VALUES (1);");
            SQLConnector connector;
            ObjectTreeNode connectorNode = CreateOdbcConnector(file, out connector);
            CreateGroup(connectorNode, connector, "Group1", "SELECT id FROM connectors_sql_wizard", "");
            CreateGroup(connectorNode, connector, "Group2", "SELECT id FROM connectors_sql_wizard", "");
            // Group1 and Group2 in tree order: the first is picked when creating, the second when
            // repointing.
            ObjectTreeNode[] groups = connectorNode.Nodes.Cast<ObjectTreeNode>().ToArray();
            var report = new Report(new ObjectProviderServices(connectorNode));
            // The wizard's Name is the key of the SQL entry in the first page's kind list.
            string sqlKind = Ralvatix.Reporting.Core.Wizards.ReportDataSourceWizard.GetWizard(
                typeof(SQLConnector).Assembly.GetType("Ralvatix.Connectors.SQLConnector.DataSources.SqlDataSource")).Name;

            // The designer's "new data source": the SQL kind, then a data group picked in the project browser's list.
            DialogResult created = ShowWizard(new Ralvatix.Reporting.Core.Wizards.DataSourceWizard("New", report),
                form =>
                {
                    // Find with a null name returns the first ListView in the form.
                    Find<ListView>(form, null).Items[sqlKind].Selected = true;
                    Press(form, "_btnNext");
                },
                form =>
                {
                    Fact("okBeforePick", Find<Button>(form, "_btnOK").Enabled);
                    PickInList(form, groups[0]);
                    Press(form, "_btnOK");
                });
            // (The new source goes to the report's obsolete DataSources, a fresh list on each read, so it is not kept.)
            Fact("created", created);

            // 032's fix of a data source opens the edit wizard: the source's group comes preselected, another pick repoints it.
            var factory = (ReportDataSourceFactory)Activator.CreateInstance(
                typeof(SQLConnector).Assembly.GetType("Ralvatix.Connectors.SQLConnector.DataSources.SqlDataSourceFactory"), true);
            ReportDataSource source = factory.CreateDataSources(new ClipboardBoundObjectCollection { groups[0] }, connectorNode).Single();
            DialogResult edited = ShowWizard(new Ralvatix.Reporting.Core.Wizards.DataSourceWizard("Edit", report) { DataSource = source },
                form =>
                {
                    Fact("preselected", ((ObjectTreeNode)Find<Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl>(form, "m_projectViewerControl").SelectedNode).Name);
                    PickInList(form, groups[1]);
                    Press(form, "_btnOK");
                });
            var locator = (Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator)source.GetType().GetProperty("TreeNodeLocator").GetValue(source);
            Fact("edited", edited + "/" + ((ObjectTreeNode)locator.Find(connectorNode)).Name);
        }

        // A data group is an item of its connector's list in the browser: the connector is selected in the tree, then the
        // group's row is clicked.
        private static void PickInList(Form form, ObjectTreeNode group)
        {
            // The browser shows a data group as a row of its parent's grid, so the connector node
            // is selected before the grid is searched.
            var browser = Find<Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl>(form, "m_projectViewerControl");
            browser.SelectedNode = group.Parent;
            DataGridView grid = Find<DataGridView>(browser, null);
            // The row is the one with a cell showing the group's name; the click lands in the
            // middle of column 1 of that row.
            int row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells.Cast<DataGridViewCell>().Any(c => Equals(c.FormattedValue, group.Name))).Index;
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(1, row, false);
            var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            // The protected mouse handlers are invoked by reflection, in the order a real click
            // raises them, so the grid's own selection logic runs.
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                typeof(DataGridView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });
        }

        /// <summary>Shows the wizard on a UI thread and hands its form, once shown, to each step in turn.</summary>
        private static DialogResult ShowWizard(Ralvatix.Tools.UIBlocks.Wizard.WizardBase wizard, params Action<Form>[] steps)
        {
            DialogResult result = DialogResult.None;
            Exception error = null;
            UiThread.Run(delegate
            {
                // step counts the actions already run; the timer stops once all of them have run
                // or one has failed.
                int step = 0;
                using (var timer = new Timer { Interval = 300 })
                {
                    timer.Tick += delegate
                    {
                        // Ticks that come before the wizard form is open just return and wait for
                        // the next tick.
                        Form form = Application.OpenForms.OfType<Ralvatix.Tools.UIBlocks.Wizard.WizardBaseForm>().FirstOrDefault();
                        if (form == null)
                            return;
                        try
                        {
                            steps[step++](form);
                        }
                        catch (Exception exception)
                        {
                            // The exception is kept and the form closed so that Show returns; the
                            // error is rethrown once the UI thread has finished.
                            error = exception;
                            form.Close();
                        }
                        if (error != null || step == steps.Length)
                            timer.Stop();
                    };
                    timer.Start();
                    // Show blocks in its modal loop while the timer feeds the steps to the form.
                    result = wizard.Show();
                }
            });
            if (error != null)
                throw new InvalidOperationException("Wizard step failed", error);
            return result;
        }

        private static void Press(Form form, string button)
        {
            var target = Find<Button>(form, button);
            // A disabled or hidden button fails the assertion with its name as the message,
            // instead of a click that does nothing.
            Assert.True(target.Enabled && target.Visible, button);
            target.PerformClick();
        }

        /// <summary>
        /// Clears earlier results and verifies only the one target. Lists the type name of every
        /// trouble found, and gives an empty string when there is none.
        /// </summary>
        private static string Troubles(object target)
        {
            var manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            manager.TroubleGroups.Clear();
            manager.Verify(target);
            return string.Join(";", manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Select(trouble => trouble.GetType().Name));
        }

        /// <summary>
        /// Answers only IObjectProvider, with the object it was given; every other service is null.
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

        private void SaveLoad(string file)
        {
            Execute("DROP TABLE IF EXISTS connectors_sql_save; CREATE TABLE connectors_sql_save (id integer PRIMARY KEY, val integer); INSERT INTO connectors_sql_save VALUES (1, 5);");
            SQLConnector connector;
            ObjectTreeNode connectorNode = CreateOdbcConnector(file, out connector);
            DataGroup group = CreateGroup(connectorNode, connector, "Group1", "SELECT id, val FROM connectors_sql_save ORDER BY id",
                "UPDATE connectors_sql_save SET val = ? WHERE id = ?", "val", "id");
            group.PoolingPeriod = 300;
            group.DataFlowDirection = DataFlowDirection.OnlyRead;
            // The ids are kept so the nodes can be found again in the reopened project's NodeMap.
            Guid itemId = connectorNode.ProjectItem.Id, connectorId = connectorNode.Id, groupId = connectorNode.Nodes.Cast<ObjectTreeNode>().Single().Id;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            var nodes = Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap;
            var loadedConnector = (SQLConnector)((ITreeNode)nodes[connectorId]).StoredObject;
            var loadedGroup = (DataGroup)((ITreeNode)nodes[groupId]).StoredObject;
            Fact("connector", loadedConnector.GetType().Name + "/" + loadedConnector.DataProviderName + "/" + loadedConnector.ConnectionString);
            Fact("group", loadedGroup.GetType().Name + "/" + loadedGroup.SelectCommandText + "/" + loadedGroup.PoolingPeriod + "/"
                + loadedGroup.DataFlowDirection + "/" + loadedGroup.UpdateCommandParameters.Count(p => p.SourceColumn == "id"));
            Fact("tags", Tags(loadedGroup));
        }

        private void Licence(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode root = CreateProject(file, out item);
            // Checked once before and once after a connector is added, so any difference comes
            // from the connector.
            Fact("checkWithoutConnector", Check());
            root.AddTaggedObject("Sql1", SQLConnector.Create());
            Fact("check", Check());
        }

        /// <summary>
        /// Returns "ok" when CheckLicense passes, or the exception's type name when it throws
        /// LicenseException; any other exception propagates.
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
