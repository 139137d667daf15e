using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.Arguments;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>An aggregate table made in a scheme's "Data sources and parameters..." and shown by a table on the scheme in DevEnv's Play.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvAggregateTableTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvaggregate-" + Guid.NewGuid().ToString("N"));

        public DevEnvAggregateTableTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        [Fact]
        public void AggregateTableOverATagsHistoryShowsItsRowsInASchemesTableInPlay()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAggregateTableRunner>(runner => runner.TableInPlay(folder)));

            Assert.Equal("groups=Default,H3Group rows=1 first=3 period=5", DevEnvTests.Describe(facts, "groups", "rows", "first", "period"));
        }

        [Fact]
        public void UpdatePeriodTypedIntoANewTableIsKeptAfterSaveAll()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAggregateTableRunner>(runner => runner.NewTablePeriod(folder)));

            Assert.Equal("period=9", DevEnvTests.Describe(facts, "period"));
        }

        [Fact]
        public void TableInPlayRefreshesFromHistoryAtItsUpdatePeriod()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAggregateTableRunner>(runner => runner.TableRefreshesInPlay(folder)));

            Assert.Equal("first=3 refreshed=9", DevEnvTests.Describe(facts, "first", "refreshed"));
        }
    }

    public class DevEnvAggregateTableRunner : DevEnvHostRunner
    {
        private Guid m_itemId, m_nodeId;

        private static void Pump(Func<bool> done)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(8); !done() && DateTime.UtcNow < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
        }

        private TaggedObject m_object;
        private ObjectTreeNode m_node;
        private Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation m_scheme;

        /// <summary>Obj1's tag T registered in H3Group and its scheme S1, saved.</summary>
        private void CreateScheme(string file)
        {
            PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.DataSources");
            DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var taggedObject = TaggedObject.Create();
            ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
            m_itemId = item.Id;
            m_nodeId = node.Id;
            m_object = taggedObject;
            m_node = node;
            WizardBase.GetWizards(NewTagDescriptorWizard.WizardCategory).OfType<NewTagDescriptorWizard>().First(w => w.GetType().Name == "NewTagDescriptorSawtoothWizard").AddItem("T", taggedObject);
            var manager = (Ralvatix.ObjectModel.HistoricalService.HistoricalManager)item.GetService(typeof(Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager));
            var group = new Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupBuilder("H3Group") { FlushPeriod = TimeSpan.FromMilliseconds(200) }.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            manager.HistorySources.Add(new Ralvatix.ObjectModel.HistoricalService.HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            m_scheme = (Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory)
                .OfType<NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", taggedObject);
            m_scheme.Save();
            Project.Instance.Save();
        }

        private Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl OpenDataSources()
        {
            Ralvatix.Tools.ViewControllers.ViewController.GetViewController(m_scheme).DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditDataSourcesAndParametersVerbId);
            Application.DoEvents();
            return (Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl)Shell.Instance.GetWnd(m_scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Editor;
        }

        /// <summary>
        /// S1's "Data sources and parameters...", Add, Aggregate table; its Add column with T.Value, From history, H3Group, First.
        /// The editor stays open on the new table's sheet.
        /// </summary>
        private Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl AddTable()
        {
            var editor = OpenDataSources();
            var tree = AllControls(editor).OfType<TreeView>().First();
            tree.SelectedNode = tree.Nodes[0];
            ModalDriver.Run(() => AllControls(editor).OfType<ToolStrip>().First(bar => bar.Name == "m_toolBar").Items[0].PerformClick(),
                ModalDriver.On<AddNewItemDialog>(dialog =>
                {
                    Control control = ModalDriver.Field<Control>(dialog, "m_newObjectControl");
                    ModalDriver.Field<ListView>(control, "_smartSelectionListView").Items.Cast<ListViewItem>().First(entry => entry.Text == "Aggregate table").Selected = true;
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                }));
            Application.DoEvents();
            var sheet = AllControls(editor).First(control => control.GetType().Name == "ComplexDataSourceControl2");
            ModalDriver.Run(() => ((ToolStrip)ModalDriver.Find(sheet, "ToolBar")).Items[0].PerformClick(), ModalDriver.On("ColumnEditorDialog", dialog =>
            {
                ModalDriver.Field<TextBox>(dialog, "m_columnName").Text = "Level";
                // T.Value as the dialog's Add tags lists it.
                dialog.GetType().GetProperty("Locators").SetValue(dialog, new[] { AttributeDescriptorLocator.Load(m_object.TagDescriptors[m_object.TagDescriptors.IndexByName("T")], "Value", m_node, Ralvatix.Tools.Binding.PathType.Absolute) }, null);
                ModalDriver.Field<CheckBox>(dialog, "m_trendColumnCheck").Checked = true;
                var groups = ModalDriver.Field<ComboBox>(dialog, "m_settingsGroupCombo");
                Fact("groups", string.Join(",", groups.Items.Cast<object>()));
                groups.SelectedItem = "H3Group";
                var aggregates = ModalDriver.Field<ComboBox>(dialog, "m_aggregateTypeCombo");
                aggregates.SelectedItem = aggregates.Items.Cast<Ralvatix.Tools.Utilities.EnumBinder>().First(entry => Equals(entry.Value, Ralvatix.ObjectModel.DataSources.AggregateType.First));
                ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
            }));
            return editor;
        }

        /// <summary>The Update period typed into the open sheet's box (its text box, as the keys type it), then Tab, which leaves the box.</summary>
        private static void TypePeriod(Control editor, int seconds)
        {
            var box = AllControls(editor).OfType<NumericUpDown>().First(control => control.Name == "_nudUpdatePeriod");
            box.Controls.OfType<TextBox>().Single().Text = seconds.ToString();
            // The harness's window has no focus to move: the box is left as Tab leaves it.
            typeof(Control).GetMethod("OnLeave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>A table on the scheme whose DataSource argument is bound to the aggregate table, as the data source binding dialog makes it.</summary>
        private void BindTable()
        {
            var table = new Table();
            m_scheme.Mnemoscheme.Items.Add(table);
            ((TableColumn)table.Columns[0]).ColumnName = "Level";
            DataSourceDescriptor descriptor = m_scheme.DataSourceDescriptors.Cast<DataSourceDescriptor>().Single();
            var locator = DataSourceDescriptorLocator.Create(descriptor, table, PresentationLocator.GetPreferredPathType(m_scheme, table));
            table.ScriptModule.ArgumentEngine.Arguments.Add(new ArgumentBuilder(new Argument("Rows", AttributeValue.TypeCode.Object)) { ObjectBinder = new DataSourceBinder(locator, new Ralvatix.Tools.Binding.ExchangeStrategy()) }.ToArgument());
            table.DataSource = "Rows";
            m_scheme.Save();
        }

        /// <summary>Past points of T.Value in H3Group, through the pen's sync update (an append after the emulator's first live value of T is refused as out of order).</summary>
        private void InsertHistory(DateTime now, params double[] minutesBackAndValues)
        {
            var points = new List<AttributeValue>();
            for (int i = 0; i < minutesBackAndValues.Length; i += 2)
                points.Add(new AttributeValue(minutesBackAndValues[i + 1]) { LastChangingTime = now.AddMinutes(-minutesBackAndValues[i]).Ticks, Quality = 0xC0 });
            Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoricalServiceHelper.GetHistorySyncUpdate(m_node, m_node.Id, "T", "Value", "H3Group").InsertRange(points.ToArray());
            Pump(() => Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoricalServiceHelper.ReadRaw(m_node, "T", "Value", "H3Group", now.AddHours(-1), now, false).Length >= points.Count);
        }

        /// <summary>Play; S1 opened: its running table.</summary>
        private Table OpenInPlay()
        {
            var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(m_scheme);
            controller.DoVerb(controller.DefaultVerb);
            return ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)Shell.Instance.GetWnd(m_scheme).Editor).Mnemoscheme.Items.OfType<Table>().Single();
        }

        /// <summary>
        /// A new aggregate table made in S1's data sources editor, its Update period typed (then Tab) before the first save, Save all: a new open
        /// reads the period.
        /// </summary>
        public string[] NewTablePeriod(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                CreateScheme(file);
                TypePeriod(AddTable(), 9);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, ReadPeriod);
        }

        /// <summary>
        /// A new aggregate table with an Update period of 1 s shown by a table on S1 in Play: a point added to T's history after the scheme opened
        /// reaches the table's cell at the next refresh, with no reopening.
        /// </summary>
        public string[] TableRefreshesInPlay(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                CreateScheme(file);
                var editor = AddTable();
                TypePeriod(editor, 1);
                editor.Save();
                Shell.Instance.GetWnd(m_scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Close();
                BindTable();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                DateTime now = DateTime.UtcNow;
                InsertHistory(now, 30, 3.0, 20, 7.0);
                Table running = OpenInPlay();
                Pump(() => running.GetObjectFromDataSource(0, 0) != null);
                Fact("first", running.GetObjectFromDataSource(0, 0));
                // An earlier point: the first of the hour is now 9.
                InsertHistory(now, 50, 9.0);
                Pump(() => !Equals(running.GetObjectFromDataSource(0, 0), 3.0));
                Fact("refreshed", running.GetObjectFromDataSource(0, 0));
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                // Play wrote T into its tag table: saved, so that Exit asks nothing.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            });
        }


        private void ReadPeriod(string file)
        {
            Project.Open(file);
            var reopened = (TaggedObject)((ITaggedObjectTreeNode)Project.Instance.ProjectItems[m_itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[m_nodeId]).PeekObject();
            var scheme = reopened.Presentations.OfType<Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation>().Single();
            Fact("period", scheme.DataSourceDescriptors.Cast<DataSourceDescriptor>().Single().RefreshPeriod);
            Project.Instance.Dispose();
        }

        /// <summary>
        /// Obj1's tag T registered in H3Group; on its scheme S1 "Data sources and parameters...", Add, Aggregate table; its Add column with
        /// T.Value, From history, H3Group, First; a table on the scheme bound to it as the data source binding dialog binds it. Debug / Play
        /// with three points of T's history in the last hour: the scheme's table shows the first of them, also after the data sources were
        /// opened and saved again.
        /// </summary>
        public string[] TableInPlay(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                CreateScheme(file);
                var editor = AddTable();
                editor.Save();
                Shell.Instance.GetWnd(m_scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Close();
                BindTable();
                // The data sources opened and saved again, as when the table is edited later: the binding still finds it.
                editor = OpenDataSources();
                // As an edit in its sheet marks it changed; Save then hands the scheme copies of the edited data sources.
                editor.IsDirty = true;
                editor.Save();
                Shell.Instance.GetWnd(m_scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Close();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);

                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                // The table reads its rows as the scheme opens: the group has written the points by then.
                InsertHistory(DateTime.UtcNow, 30, 3.0, 20, 7.0, 10, 5.0);
                Table running = OpenInPlay();
                Pump(() => running.GetObjectFromDataSource(0, 0) != null);
                Fact("rows", running.DataSourceRowsCount);
                Fact("first", running.GetObjectFromDataSource(0, 0));
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                // The table's sheet: its Update period, in its default unit (seconds), then Save all.
                editor = OpenDataSources();
                var tree = AllControls(editor).OfType<TreeView>().First();
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Application.DoEvents();
                AllControls(editor).OfType<NumericUpDown>().First(box => box.Name == "_nudUpdatePeriod").Value = 5;
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, ReadPeriod);
        }
    }
}
