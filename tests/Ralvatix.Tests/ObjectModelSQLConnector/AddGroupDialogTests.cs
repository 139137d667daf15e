/*
 * Drives the SQL connector's add-group dialog and its connection-string editor inside a hosted app
 * domain. Each fact runs a named AddGroupDialogRunner scenario on the UI thread through
 * HostRunner.InDomain, then checks the string facts the scenario recorded with Fact. The runner
 * builds a project whose second item holds an ODBC connector. It uses ModalDriver to run a verb or
 * an editor and to act on the modal form it opens, found by form name. Scenarios that save and
 * reopen find the group again through the item id kept in a field and the group node's id. Each
 * test instance works in a temp folder of its own, created in the constructor and deleted with
 * everything in it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tests.Programs;

using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.ObjectModelSQLConnector
{
    /// <summary>The connector's Create > Add group verb opens its dialog (Mono's error provider added its window to the tab pages' TabControl).</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class AddGroupDialogTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form (32 hex digits) gives every instance its own folder, so no run
        /// reads project files left by another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sqlgroup-" + Guid.NewGuid().ToString("N"));

        public AddGroupDialogTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AddGroupVerbOpensTheGroupDialog()
        {
            IDictionary<string, string> facts = null;
            // Runs the "AddGroup" scenario with an empty registration and as a trial; facts is
            // keyed by the names the scenario handed to Fact.
            UiThread.Run(() => facts = HostRunner.InDomain<AddGroupDialogRunner>(runner => runner.Run(folder, "AddGroup", "", true)));

            // The handler stored form.Visible, so "True" means the dialog was on screen when the
            // handler ran.
            Assert.Equal("True", facts["opened"]);
        }

        // Needs PostgreSQL and its ODBC driver (see SqlConnectorOdbcPlayTests).
        [Fact]
        public void GroupReopenedAndCancelledKeepsItsQueryAtSave()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<AddGroupDialogRunner>(runner => runner.Run(folder, "CancelReopenedGroup", "", true)));

            // Both later openings of the group ended in Cancel, so the saved and reopened group
            // must still carry the query given when it was first added.
            Assert.Equal("SELECT 1 AS a", facts["reopened"]);
        }

        // Mono's grid dropped the Value row (its category bore its name) and took no typed text for it.
        [Fact]
        public void ParameterValueTypedInTheParametersGridIsKeptAndSelectsItsRow()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<AddGroupDialogRunner>(runner => runner.Run(folder, "TypeParameterValue", "", true)));

            // "run" is the rows label after Run in the dialog, "reopened" the parameter value read
            // back after the save, and "read" the runtime value of column a for Tag# 0.
            Assert.Equal("run=Rows: 1 reopened=1 read=1", DevEnvTests.Describe(facts, "run", "reopened", "read"));
        }

        // The connection string's editor on an MS SQL connector with no string yet: Cancel gives no string.
        [Fact]
        public void NewMsSqlConnectionStringCancelledLeavesTheConnectorWithoutOne()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<AddGroupDialogRunner>(runner => runner.Run(folder, "CancelNewMsSqlString", "", true)));

            // The connector's ConnectionString, read after the editor's dialog was cancelled, must
            // come back as an empty fact.
            Assert.Equal("", facts["cancelled"]);
        }
    }

    public class AddGroupDialogRunner : SQLConnectorHostRunner
    {
        /// <summary>
        /// Set by CreateConnector; SaveAndReopen needs it because the reopened project holds new
        /// item objects.
        /// </summary>
        private Guid itemId;

        /// <summary>
        /// Creates the project at file with a Library item and Item1, then hangs an ODBC connector
        /// named "Sql1" under Item1's primary-tree root and returns that node.
        /// </summary>
        private ObjectTreeNode CreateConnector(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            itemId = item.Id;
            var connector = SQLConnector.Create();
            // Mono has no OLE DB (the connector's default provider).
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Sql1", connector);
        }

        /// <summary>The connector's Add group with the query typed, <paramref name="parameters"/> acting on the dialog before Run and OK.</summary>
        private ObjectTreeNode AddGroupWithQuery(ObjectTreeNode node, string query, Action<Form> parameters)
        {
            // The verb's GUID is the one AddGroup also runs on the connector node. Inside the
            // handler the order matters: the query text and parameters come first, then Run, so
            // the rows label reflects that query before OK closes the form.
            ModalDriver.Run(() => ViewController.GetViewController(node).DoVerb(new Guid("{3F7157AE-ED00-4DF0-A8DF-DD955A1BABBA}")),
                ModalDriver.On("AddNewDataGroupFrom", form =>
                {
                    ModalDriver.Field<Control>(form, "m_selectQueryScintilla").Text = query;
                    parameters(form);
                    ModalDriver.Field<Button>(form, "m_RunButton").PerformClick();
                    Fact("run", ModalDriver.Field<ToolStripStatusLabel>(form, "_toolStripStatusLabel_rows").Text);
                    ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKbutton"));
                }));
            // Single throws unless the connector node has exactly one child, so this works only
            // for a connector holding just the group OK created.
            return (ObjectTreeNode)node.Nodes.Cast<object>().Single();
        }

        /// <summary>Saves the project and opens it again; gives the group's node as it was read back.</summary>
        private ITreeNode SaveAndReopen(string file, ObjectTreeNode groupNode)
        {
            // The save must come before Dispose. After Open, Project.Instance is a new project, so
            // the group is looked up by id in the reopened item's NodeMap.
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            return (ITreeNode)Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[groupNode.Id];
        }

        private void CancelReopenedGroup(string file)
        {
            // The empty callback adds the group with no parameter changes.
            ObjectTreeNode groupNode = AddGroupWithQuery(CreateConnector(file), "SELECT 1 AS a", form => { });
            // The first reopening of the group through this verb is cancelled at once, with no
            // edits.
            ModalDriver.Run(() => ViewController.GetViewController(groupNode).DoVerb(new Guid("{8D6FC6E3-CDBC-4198-A491-AFEF8F29F5DF}")),
                ModalDriver.On("AddNewDataGroupFrom", form => form.DialogResult = DialogResult.Cancel));
            // OK on a query that does not run keeps the dialog open; twice, then Cancel.
            Func<Form, bool> refused = form => form.DialogResult == DialogResult.None;
            // The second reopening types a query that fails. The two OnTop handlers then act only
            // while refused holds, meaning the OK before them left DialogResult at None. The
            // second OK is refused too, and then Cancel closes the form.
            ModalDriver.Run(() => ViewController.GetViewController(groupNode).DoVerb(new Guid("{8D6FC6E3-CDBC-4198-A491-AFEF8F29F5DF}")),
                ModalDriver.On("AddNewDataGroupFrom", form =>
                {
                    ModalDriver.Field<Control>(form, "m_selectQueryScintilla").Text = "SELECT nope";
                    ModalDriver.Field<Button>(form, "m_OKbutton").PerformClick();
                }),
                ModalDriver.OnTop("AddNewDataGroupFrom", form => ModalDriver.Field<Button>(form, "m_OKbutton").PerformClick(), refused),
                ModalDriver.OnTop("AddNewDataGroupFrom", form => form.DialogResult = DialogResult.Cancel, refused));
            // Expected "SELECT 1 AS a": neither the cancelled reopening nor the refused query
            // changed the saved text.
            Fact("reopened", ((DataGroup)SaveAndReopen(file, groupNode).StoredObject).SelectCommandText);
        }

        private void TypeParameterValue(string file)
        {
            // The ? placeholder is what Fill parameters turns into the one parameter whose Value
            // row is typed into below.
            ObjectTreeNode groupNode = AddGroupWithQuery(CreateConnector(file), "SELECT 1 AS a WHERE 1 = ?", form =>
            {
                ModalDriver.Field<Button>(form, "m_fillParametersButton").PerformClick();
                var grid = ModalDriver.Field<PropertyGrid>(ModalDriver.Field<Control>(form, "m_iDataParameterEditorControl"), "m_propertyGrid");
                GridItem root = grid.SelectedGridItem;
                // SelectedGridItem can be a nested row. Climbing to the root lets the search run
                // over every category and the rows under it.
                while (root.Parent != null)
                    root = root.Parent;
                // First throws if no row is labelled "Value", so a grid that drops that row fails
                // the scenario here.
                grid.SelectedGridItem = root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).First(row => row.Label == "Value");
                Control view = ModalDriver.Find(grid, "PropertyGridView"), box = ModalDriver.Find(view, "PropertyGridTextBox");
                // Waits until the grid's edit box is shown, because typing into a hidden box would
                // not reach the row.
                ModalDriver.PumpUntil(() => box.Visible);
                ModalDriver.Find(box, "PGTextBox").Text = "1";
                // Enter, as the grid's view takes it from its text box.
                view.GetType().GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(view, new object[] { Keys.Enter });
            });
            ITreeNode reopened = SaveAndReopen(file, groupNode);
            Fact("reopened", ((DataGroup)reopened.StoredObject).SelectCommandParameters.Single().Value);
            // Leaving design mode starts the runtime. The one-second sleep gives the group time to
            // poll before Tag# 0's column a is read, and design mode is restored afterwards.
            Project.Instance.IsDesignMode = false;
            System.Threading.Thread.Sleep(1000);
            var runtime = (TaggedObjectRuntime)((ITaggedObjectTreeNode)reopened).DataAccess;
            Fact("read", runtime.GetValue("Tag# 0", "a").AsString);
            Project.Instance.IsDesignMode = true;
        }

        private void CancelNewMsSqlString(string file)
        {
            // The connector is first created with the ODBC provider and string, then switched to
            // MS SQL before the editor runs.
            var connector = (SQLConnector)((ITreeNode)CreateConnector(file)).StoredObject;
            connector.DataProviderName = "MS SQL";
            // What the property grid does with the string the connector's ConnectionStringEditor gives back.
            ModalDriver.Run(() => connector.ConnectionString = connector.DataProvider.EditConnectionString(connector.ConnectionString),
                ModalDriver.On("SQLConnectionStringDialog", form => form.DialogResult = DialogResult.Cancel));
            Fact("cancelled", connector.ConnectionString);
        }

        private void AddGroup(string file)
        {
            var node = CreateConnector(file);
            bool opened = false;
            ModalDriver.Run(() => ViewController.GetViewController(node).DoVerb(new Guid("{3F7157AE-ED00-4DF0-A8DF-DD955A1BABBA}")),
                ModalDriver.On("AddNewDataGroupFrom", form =>
                {
                    // Recorded before Cancel, while the dialog is still showing.
                    opened = form.Visible;
                    form.DialogResult = DialogResult.Cancel;
                }));
            Fact("opened", opened);
        }
    }
}
