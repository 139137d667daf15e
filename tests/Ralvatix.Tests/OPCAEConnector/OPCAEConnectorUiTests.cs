using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tests.OPCDAConnector;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.OPCAEConnector
{
    /// <summary>
    /// The OPC AE connector's windows and verbs as the designer runs them, against the AE stand-in (stubs/OPCServer):
    /// the Edit verb's sheets and the Refresh verb of a subscription in imitation. Modal dialogs are answered by <see cref="ModalDriver"/>.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCAEConnectorUiTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcaeui-" + Guid.NewGuid().ToString("N"));

        public OPCAEConnectorUiTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            IDictionary<string, string> facts = null;
            OPCAEClient.OPCAEClientTests.WithServer(sources => facts = HostRunner.InDomain<OPCAEUiRunner>(runner => runner.Run(folder, scenario)));
            return facts;
        }

        [Fact]
        public void EditSheetsApplyReinitializationSettingsAsOneUndoStep()
        {
            IDictionary<string, string> facts = Run("Settings");

            Assert.Equal("PropertySheetsDialog,MessageBoxForm", facts["dialogs"]);
            Assert.Equal("5000/7", facts["applied"]);
            Assert.Equal("1000/3", facts["undone"]);
        }

        [Fact]
        public void RefreshVerbOfASubscriptionInImitationBringsTheActiveConditions()
        {
            IDictionary<string, string> facts = Run("Refresh");

            Assert.Equal("0", facts["before"]);
            Assert.Equal("192/True/OFF", facts["refreshed"]);
        }
    }

    public class OPCAEUiRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.OPCAEConnector.";
        private readonly List<string> m_dialogs = new List<string>();

        private class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy { get; }
        }

        public string[] Run(string folder, string scenario)
        {
            StartHost(folder, "OPCAEUi", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCAEConnector");
            HostConfiguration.Instance.IsUIEnabled = true;
            return RunScenario(folder, scenario);
        }

        private static Assembly Connector => AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCAEConnector");

        private static ObjectTreeNode NewProject(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        private static ObjectTreeNode AddConnector(ObjectTreeNode root, params string[] sources)
        {
            var connector = (TaggedObject)Connector.GetType(Namespace + "OPCAEConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { "Conn1", OPCAEClient.OPCAEClientTests.ServerId, "Plant.AE.1", "Plant AE server", "" });
            connector.GetType().GetProperty("Attributes").GetSetMethod(true).Invoke(connector, new object[] { Attributes() });
            ObjectTreeNode node = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add(node);
            connector.GetType().GetMethod("SetOPCItems").Invoke(connector, new object[] { sources.Select(s => new KeyValuePair<string, string>(s, "")).ToList() });
            return node;
        }

        private static Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>> Attributes() => new Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>>
        {
            { 1, new List<Ralvatix.Tools.Alarms.EventAttribute>() }, { 2, new List<Ralvatix.Tools.Alarms.EventAttribute>() }
        };

        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        /// <summary>Runs the UI work on a UI thread whose modal dialogs the action answers; their type names are the fact "dialogs".</summary>
        private void WithDialogs(Action work, Action<Form> act)
        {
            UiThread.Run(delegate
            {
                using (new ModalDriver(form =>
                {
                    if (form.GetType().Name == "WaitAsyncOperationDialog")
                        return;
                    m_dialogs.Add(form.GetType().Name);
                    act(form);
                }))
                {
                    work();
                }
            });
            Fact("dialogs", string.Join(",", m_dialogs));
        }

        // Job 3: the connector's Edit verb; a change on the reinitialization sheet, OK, Yes to save, then undo.
        private void Settings(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            object connector = ((ITaggedObjectTreeNode)node).PeekObject();
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            ViewController controller = ViewController.GetViewController(node);
            Func<string> settings = () => Get(connector, "CheckServerPeriod") + "/" + Get(connector, "AttemptsToReinitializeServer");
            WithDialogs(() => controller.DoVerb(new Guid("31665b00-3cd4-4a08-bf14-37861f2bfc81")), form =>
            {
                if (form.GetType().Name == "PropertySheetsDialog")
                {
                    Control reinitialization = ModalDriver.Find(form, "OPCAEServerReinitializationSettingsControl");
                    ModalDriver.Field<NumericUpDown>(reinitialization, "m_checkServerPeriodUpDown").Value = 5000;
                    ModalDriver.Field<NumericUpDown>(reinitialization, "m_attemptsBeforeReinitUpDown").Value = 7;
                    ModalDriver.Field<Button>(form, "m_OKButton").PerformClick();
                }
                else
                    form.DialogResult = DialogResult.Yes;
            });
            Fact("applied", settings());
            UndoManager.Instance.Undo(editor);
            Fact("undone", settings());
            UndoPolicy.Provider = null;
        }

        // Job 7: in imitation, the Refresh verb of a subscription under the connector refreshes its server subscription:
        // the condition that was already active when the run began reaches the subscription's tag.
        private void Refresh(string file)
        {
            ObjectTreeNode connectorNode = AddConnector(NewProject(file));
            object subscription = Connector.GetType(Namespace + "OPCAESubscription").GetMethod("Create").Invoke(null, new object[]
            {
                "S1", new Ralvatix.Clients.OPCAEClient.AEAPI.SubscriptionState { Name = "S1" }, new Ralvatix.Clients.OPCAEClient.AEAPI.SubscriptionFilter(), Attributes()
            });
            var node = (ITaggedObjectTreeNode)((TaggedObjectTree)connectorNode.Tree).CreateNode("S1", (TaggedObject)subscription);
            connectorNode.Nodes.Add((ObjectTreeNode)node);
            subscription.GetType().GetMethod("SetOPCItems").Invoke(subscription, new object[] { new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Path.Combine("Plant.Boiler", "Plant.Boiler.Flame"), "") } });
            const string tag = "Plant_Boiler_Flame";
            Project.Instance.IsImitation = true;
            try
            {
                System.Threading.Thread.Sleep(300);
                Fact("before", node.DataAccess.GetValue(tag, "QualityN").AsString);
                ViewController.GetViewController((ObjectTreeNode)node).DoVerb(ViewController.RefreshVerbId);
                DateTime end = DateTime.UtcNow.AddSeconds(15);
                while (node.DataAccess.GetValue(tag, "QualityN").AsInt32 != 192 && DateTime.UtcNow < end)
                    System.Threading.Thread.Sleep(50);
                var condition = node.ConditionsAccess.GetCondition(tag, "FlameAlarm");
                Fact("refreshed", node.DataAccess.GetValue(tag, "QualityN").AsString + "/" + condition.Active + "/" + condition.ActiveSubCondition?.Name);
            }
            finally
            {
                Project.Instance.IsImitation = false;
            }
        }
    }
}
