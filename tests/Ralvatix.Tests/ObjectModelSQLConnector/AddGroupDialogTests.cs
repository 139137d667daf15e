using System;
using System.Collections.Generic;
using System.IO;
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
            UiThread.Run(() => facts = HostRunner.InDomain<AddGroupDialogRunner>(runner => runner.Run(folder, "AddGroup", "", true)));

            Assert.Equal("True", facts["opened"]);
        }
    }

    public class AddGroupDialogRunner : SQLConnectorHostRunner
    {
        private void AddGroup(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var connector = SQLConnector.Create();
            // Mono has no OLE DB (the connector's default provider).
            connector.DataProviderName = "ODBC";
            connector.ConnectionString = OdbcConnectionString;
            var node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Sql1", connector);
            bool opened = false;
            ModalDriver.Run(() => ViewController.GetViewController(node).DoVerb(new Guid("{3F7157AE-ED00-4DF0-A8DF-DD955A1BABBA}")),
                ModalDriver.On("AddNewDataGroupFrom", form =>
                {
                    opened = form.Visible;
                    form.DialogResult = DialogResult.Cancel;
                }));
            Fact("opened", opened);
        }
    }
}
