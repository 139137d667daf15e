using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.OPCDAConnector
{
    /// <summary>
    /// The OPC DA connector's windows as the designer runs them, against the DA stand-in (stubs/OPCServer):
    /// the Edit verb's three sheets and the tag check after a server change.
    /// Modal dialogs are answered by <see cref="ModalDriver"/>.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCDAConnectorUiTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcdaui-" + Guid.NewGuid().ToString("N"));

        public OPCDAConnectorUiTests()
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
            OPCDAClient.OPCDAClientTests.WithServer(items => facts = HostRunner.InDomain<OPCDAUiRunner>(runner => runner.Run(folder, scenario)));
            return facts;
        }

        [Fact]
        public void EditSheetsApplyServerGroupAndReinitializationSettingsAsOneUndoStep()
        {
            IDictionary<string, string> facts = Run("Settings");

            Assert.Equal("PropertySheetsDialog,MessageBoxForm", facts["dialogs"]);
            Assert.Equal("5000/7/2500/P9|.", facts["applied"]);
            Assert.Equal("1000/3/1000/", facts["undone"]);
        }

        [Fact]
        public void ServerChangeChecksTheTags_InvalidOnesAreCopiedAndRemovedInOneUndoStep()
        {
            IDictionary<string, string> facts = Run("CheckTags");

            Assert.Equal("QuestionToDeleteInvalidTagsDialog", facts["dialogs"]);
            Assert.Equal("1:Plant.Boiler.State/0xC0040007", facts["listed"]);
            Assert.StartsWith("Plant.Boiler.State\t0xC0040007\t", facts["clipboard"]);
            Assert.Equal("Plant_Pump", facts["tags"]);
            Assert.Equal("Plant_Pump,Plant_Boiler_State", facts["undone"]);
        }
    }

    /// <summary>
    /// Answers each modal form that the UI thread shows (once per form, from a WinForms timer): the action
    /// gets the form and acts on it as a user would.
    /// </summary>
    internal sealed class ModalDriver : IDisposable
    {
        private readonly Timer m_timer = new Timer { Interval = 50 };
        private readonly HashSet<Form> m_handled = new HashSet<Form>();
        // Progress and wait windows, which close themselves when their work ends.
        private static readonly string[] SelfClosing = { "LongProcessForm", "WaitAsyncOperationDialog" };

        public ModalDriver(Action<Form> act)
        {
            m_timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Acted on from a posted message, not inside the tick: Mono fires no tick while one runs,
                    // and the act may open a nested modal dialog. A failed act closes its form.
                    if (form.Visible && !form.InvokeRequired && !SelfClosing.Contains(form.GetType().Name) && m_handled.Add(form))
                        form.BeginInvoke(new Action(delegate
                        {
                            try
                            {
                                act(form);
                            }
                            catch (Exception exception)
                            {
                                Error = Error ?? exception;
                                form.Close();
                            }
                        }));
                }
            };
            m_timer.Start();
        }

        /// <summary>The first exception an act threw.</summary>
        public Exception Error { get; private set; }

        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Runs the UI thread's messages until the condition holds (10 s at most).</summary>
        public static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public static Control Find(Control root, string typeName)
        {
            if (root.GetType().Name == typeName)
                return root;
            return root.Controls.Cast<Control>().Select(child => Find(child, typeName)).FirstOrDefault(found => found != null);
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }
    }

    public class OPCDAUiRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.OPCDAConnector.";
        private static readonly Guid SecondServerId = new Guid("7A3C1E52-40B1-4D8E-9F26-3E5B7C9D1A03");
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
            StartHost(folder, "OPCDAUi", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCDAConnector");
            HostConfiguration.Instance.IsUIEnabled = true;
            return RunScenario(folder, scenario);
        }

        private static Assembly Connector => AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCDAConnector");

        private static ObjectTreeNode NewProject(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        private static ObjectTreeNode AddConnector(ObjectTreeNode root)
        {
            var connector = (TaggedObject)Connector.GetType(Namespace + "OPCDAConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { OPCDAClient.OPCDAClientTests.ServerId, "Plant.DA.1", "Plant DA server", "" });
            ObjectTreeNode node = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add(node);
            return node;
        }

        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        private static string Tags(TaggedObject connector) => string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>().Where(t => t.Name != "System").Select(t => t.Name));

        /// <summary>Runs the UI work on a UI thread whose modal dialogs the action answers; their type names are the fact "dialogs".</summary>
        private void WithDialogs(Action work, Action<Form> act)
        {
            UiThread.Run(delegate
            {
                using (var driver = new ModalDriver(form =>
                {
                    m_dialogs.Add(form.GetType().Name);
                    act(form);
                }))
                {
                    work();
                    if (driver.Error != null)
                        throw new InvalidOperationException("A dialog's act failed", driver.Error);
                }
            });
            Fact("dialogs", string.Join(",", m_dialogs));
        }

        // Job 3: the connector's Edit verb; one change on each of its three sheets, OK, Yes to save.
        private void Settings(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            object connector = ((ITaggedObjectTreeNode)node).PeekObject();
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            ViewController controller = ViewController.GetViewController(node);
            Guid edit = new Guid("CCB9C4F5-502F-41c3-A171-91FEF272B49D");
            Func<string> settings = () => Get(connector, "CheckServerPeriod") + "/" + Get(connector, "AttemptsToReinitializeServer") + "/" + Get(connector, "ReadInterval") + "/"
                + string.Join(",", ((KeyValuePair<string, string>[])Get(connector, "TagNamesChangeSettings")).Select(p => p.Key + "|" + p.Value));
            WithDialogs(() => controller.DoVerb(edit), form =>
            {
                if (form.GetType().Name == "PropertySheetsDialog")
                {
                    Control reinitialization = ModalDriver.Find(form, "OPCDAServerReinitializationSettingsControl");
                    ModalDriver.Field<NumericUpDown>(reinitialization, "m_checkServerPeriodUpDown").Value = 5000;
                    ModalDriver.Field<NumericUpDown>(reinitialization, "m_attemptsBeforeReinitUpDown").Value = 7;
                    ModalDriver.Field<NumericUpDown>(ModalDriver.Find(form, "OPCDAGroupSettingsControl"), "m_refreshIntervalUpDown").Value = 2500;
                    ModalDriver.Field<DataGridView>(ModalDriver.Find(form, "OPCDAServerConnectionSettingsControl"), "m_changeTagNameSettingsGrid").Rows.Add("P9", ".");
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

        // Job 8: the server id changes (outside undo/redo); the item the new server lacks is listed, copied and removed.
        private void CheckTags(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            var connector = (TaggedObject)((ITaggedObjectTreeNode)node).PeekObject();
            connector.GetType().GetMethod("UpdateTagDescriptorsFromOPCDATags").Invoke(connector, new object[]
            {
                new[] { new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Pump", AccessPath = "" }, new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Boiler.State", AccessPath = "" } }
            });
            File.AppendAllLines(Environment.GetEnvironmentVariable("OPCENUM_SERVERS"), new[] { "{" + SecondServerId + "}\tPlant.DA.2\tSecond DA server\t{" + Clients.OPCDAClient.OPCServer.CATID_OPCDAServer20 + "}" });
            // Another item file restarts the stand-in with its items: the second server lacks Plant.Boiler.State.
            string items = Path.Combine(Path.GetDirectoryName(file), "items2");
            File.WriteAllLines(items, OPCDAClient.OPCDAClientTests.Items.Where(i => !i.StartsWith("Plant.Boiler.State")));
            Environment.SetEnvironmentVariable("OPCDA_ITEMS", items);
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            WithDialogs(() => connector.GetType().GetProperty("ServerId").SetValue(connector, SecondServerId), form =>
            {
                if (form.GetType().Name != "QuestionToDeleteInvalidTagsDialog")
                {
                    form.Close();
                    return;
                }
                ListView list = ModalDriver.Field<ListView>(form, "m_listView");
                Fact("listed", list.VirtualListSize + ":" + list.Items[0].Text + "/" + list.Items[0].SubItems[1].Text);
                ToolBar toolBar = ModalDriver.Field<ToolBar>(form, "m_commandsToolBar");
                typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(ModalDriver.Field<ToolBarButton>(form, "m_copyToolBarButton")) });
                Fact("clipboard", Clipboard.GetText());
                ModalDriver.Field<Button>(form, "m_OKButton").PerformClick();
            });
            Fact("tags", Tags(connector));
            UndoManager.Instance.Undo(editor);
            Fact("undone", Tags(connector));
            UndoPolicy.Provider = null;
        }
    }
}
