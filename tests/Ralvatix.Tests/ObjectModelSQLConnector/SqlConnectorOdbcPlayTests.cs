/*
 * Drives the SQL connector's Add group dialog the way a user would, then reads the new group's
 * table in Play mode. The test class runs the scenario on the UI thread, inside the host domain
 * through the runner. It compares the facts the runner records with one expected line. The runner
 * rebuilds a two-row PostgreSQL table and creates a project with an ODBC connector. It opens the
 * dialog, types a query, presses Run and then OK, and records the tag names. It then switches the
 * project out of design mode and reads each row tag.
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
    /// <summary>
    /// An ODBC connector's Create > Add group as a user fills it: the query typed into the Select tab's editor (which must
    /// stand clear of the tab's buttons to be seen), Run, OK; the group's row tags then read the table in Play.
    /// Needs PostgreSQL on localhost (postgres/postgres) and the ODBC driver "PostgreSQL Unicode".
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class SqlConnectorOdbcPlayTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder, so parallel or repeated runs do not share
        /// project files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sqlodbcplay-" + Guid.NewGuid().ToString("N"));

        public SqlConnectorOdbcPlayTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive because the runner's project leaves files inside the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void GroupTypedInTheAddGroupDialogReadsItsTableInPlay()
        {
            IDictionary<string, string> facts = null;
            // The scenario runs in the host domain on the UI thread. The runner reports named
            // facts, which come back as the returned dictionary.
            UiThread.Run(() => facts = HostRunner.InDomain<SqlConnectorOdbcPlayRunner>(runner => runner.Run(folder, "AddGroupAndPlay", "", true)));

            // One row tag per table row follows the System tag, and each read is temp/name in row
            // order: 21.5/pump, then 37.25/boiler.
            Assert.Equal("editorClear=True tags=System;Tag# 0;Tag# 1 read=21.5/pump;37.25/boiler",
                DevEnvTests.Describe(facts, "editorClear", "tags", "read"));
        }
    }

    /// <summary>
    /// The base runner supplies OdbcConnectionString and Fact, which records a named value for the
    /// test to check.
    /// </summary>
    public class SqlConnectorOdbcPlayRunner : SQLConnectorHostRunner
    {
        /// <summary>
        /// The test hands this method's name to Run. The file argument is where the project is
        /// created.
        /// </summary>
        private void AddGroupAndPlay(string file)
        {
            // Dropping and recreating the table gives every run the same two rows, whatever an
            // earlier run left behind.
            using (var connection = new System.Data.Odbc.OdbcConnection(OdbcConnectionString))
            using (var command = new System.Data.Odbc.OdbcCommand("DROP TABLE IF EXISTS sqlconnector_play; CREATE TABLE sqlconnector_play (id integer PRIMARY KEY,"
                + " temp double precision, name text); INSERT INTO sqlconnector_play VALUES (1, 21.5, 'pump'), (2, 37.25, 'boiler');", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var connector = SQLConnector.Create();
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;
            // The connector is added as a tagged object under the root of the item's primary tree.
            // The dialog is opened from that node.
            var node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Sql1", connector);
            // The verb opens the dialog modally, so ModalDriver runs the verb and handles the form
            // named AddNewDataGroupFrom while it is open.
            ModalDriver.Run(() => ViewController.GetViewController(node).DoVerb(new Guid("{3F7157AE-ED00-4DF0-A8DF-DD955A1BABBA}")),
                ModalDriver.On("AddNewDataGroupFrom", form =>
                {
                    var editor = ModalDriver.Field<Control>(form, "m_selectQueryScintilla");
                    var commandType = ModalDriver.Field<ComboBox>(form, "m_selectCommandTypeComboBox");
                    // editorClear is true only when the editor's top edge is at or below the
                    // command-type combo's bottom edge, so the editor does not overlap it.
                    Fact("editorClear", editor.Top >= commandType.Bottom);
                    editor.Text = "SELECT id, temp, name FROM sqlconnector_play ORDER BY id";
                    ModalDriver.Click(ModalDriver.Field<Button>(form, "m_RunButton"));
                    ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKbutton"));
                }));
            // OK must have added exactly one child node; Single throws if there is none or more
            // than one.
            var groupNode = (ObjectTreeNode)node.Nodes.Cast<object>().Single();
            var group = (DataGroup)((ITreeNode)groupNode).StoredObject;
            var tags = group.TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>().ToList();
            Fact("tags", string.Join(";", tags.Select(tag => tag.Name)));
            // Turning design mode off starts Play. The one-second sleep gives the runtime time to
            // read the table before the values are fetched.
            Project.Instance.IsDesignMode = false;
            var runtime = (TaggedObjectRuntime)((ITaggedObjectTreeNode)groupNode).DataAccess;
            System.Threading.Thread.Sleep(1000);
            // The first tag is System, so it is skipped; each remaining tag reads the temp and
            // name columns of its row.
            Fact("read", string.Join(";", tags.Skip(1).Select(tag => runtime.GetValue(tag.Name, "temp").AsString + "/" + runtime.GetValue(tag.Name, "name").AsString)));
            // Design mode is switched back on after the reads.
            Project.Instance.IsDesignMode = true;
        }
    }
}
