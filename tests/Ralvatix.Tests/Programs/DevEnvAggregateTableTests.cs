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
    }

    public class DevEnvAggregateTableRunner : DevEnvHostRunner
    {
        private Guid m_itemId, m_nodeId;

        private static void Pump(Func<bool> done)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(8); !done() && DateTime.UtcNow < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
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
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.DataSources");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
                m_itemId = item.Id;
                m_nodeId = node.Id;
                WizardBase.GetWizards(NewTagDescriptorWizard.WizardCategory).OfType<NewTagDescriptorWizard>().First(w => w.GetType().Name == "NewTagDescriptorSawtoothWizard").AddItem("T", taggedObject);
                var manager = (Ralvatix.ObjectModel.HistoricalService.HistoricalManager)item.GetService(typeof(Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager));
                var group = new Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupBuilder("H3Group") { FlushPeriod = TimeSpan.FromMilliseconds(200) }.CreateSettingsGroup();
                manager.HistorySettingsGroups.Add(group);
                manager.HistorySources.Add(new Ralvatix.ObjectModel.HistoricalService.HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
                var scheme = (Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory)
                    .OfType<NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", taggedObject);
                scheme.Save();
                Project.Instance.Save();

                Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme).DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditDataSourcesAndParametersVerbId);
                Application.DoEvents();
                var editor = (Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl)Shell.Instance.GetWnd(scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Editor;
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
                    dialog.GetType().GetProperty("Locators").SetValue(dialog, new[] { AttributeDescriptorLocator.Load(taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")], "Value", node, Ralvatix.Tools.Binding.PathType.Absolute) }, null);
                    ModalDriver.Field<CheckBox>(dialog, "m_trendColumnCheck").Checked = true;
                    var groups = ModalDriver.Field<ComboBox>(dialog, "m_settingsGroupCombo");
                    Fact("groups", string.Join(",", groups.Items.Cast<object>()));
                    groups.SelectedItem = "H3Group";
                    var aggregates = ModalDriver.Field<ComboBox>(dialog, "m_aggregateTypeCombo");
                    aggregates.SelectedItem = aggregates.Items.Cast<Ralvatix.Tools.Utilities.EnumBinder>().First(entry => Equals(entry.Value, Ralvatix.ObjectModel.DataSources.AggregateType.First));
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                }));
                editor.Save();
                Shell.Instance.GetWnd(scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Close();

                // A table on the scheme whose DataSource argument is bound to the aggregate table, as the data source binding dialog makes it.
                var table = new Table();
                scheme.Mnemoscheme.Items.Add(table);
                ((TableColumn)table.Columns[0]).ColumnName = "Level";
                DataSourceDescriptor descriptor = scheme.DataSourceDescriptors.Cast<DataSourceDescriptor>().Single();
                var locator = DataSourceDescriptorLocator.Create(descriptor, table, PresentationLocator.GetPreferredPathType(scheme, table));
                table.ScriptModule.ArgumentEngine.Arguments.Add(new ArgumentBuilder(new Argument("Rows", AttributeValue.TypeCode.Object)) { ObjectBinder = new DataSourceBinder(locator, new Ralvatix.Tools.Binding.ExchangeStrategy()) }.ToArgument());
                table.DataSource = "Rows";
                scheme.Save();
                // The data sources opened and saved again, as when the table is edited later: the binding still finds it.
                Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme).DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditDataSourcesAndParametersVerbId);
                Application.DoEvents();
                editor = (Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl)Shell.Instance.GetWnd(scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Editor;
                // As an edit in its sheet marks it changed; Save then hands the scheme copies of the edited data sources.
                editor.IsDirty = true;
                editor.Save();
                Shell.Instance.GetWnd(scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Close();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);

                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                DateTime now = DateTime.UtcNow;
                // Past points go in through the pen's sync update: an append after the emulator's first live value of T is refused as out of order.
                Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoricalServiceHelper.GetHistorySyncUpdate(node, node.Id, "T", "Value", "H3Group").InsertRange(
                    new[] { 3.0, 7.0, 5.0 }.Select((value, i) => new AttributeValue(value) { LastChangingTime = now.AddMinutes(-30 + 10 * i).Ticks, Quality = 0xC0 }).ToArray());
                // The table reads its rows once, as the scheme opens: the group has written the points by then.
                Pump(() => Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoricalServiceHelper.ReadRaw(node, "T", "Value", "H3Group", now.AddHours(-1), now, false).Length >= 3);
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                var running = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)Shell.Instance.GetWnd(scheme).Editor).Mnemoscheme.Items.OfType<Table>().Single();
                Pump(() => running.GetObjectFromDataSource(0, 0) != null);
                Fact("rows", running.DataSourceRowsCount);
                Fact("first", running.GetObjectFromDataSource(0, 0));
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                // The table's sheet: its Update period, in its default unit (seconds), then Save all.
                Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme).DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditDataSourcesAndParametersVerbId);
                Application.DoEvents();
                editor = (Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl)Shell.Instance.GetWnd(scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Editor;
                tree = AllControls(editor).OfType<TreeView>().First();
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Application.DoEvents();
                AllControls(editor).OfType<NumericUpDown>().First(box => box.Name == "_nudUpdatePeriod").Value = 5;
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, file =>
            {
                Project.Open(file);
                var reopened = (TaggedObject)((ITaggedObjectTreeNode)Project.Instance.ProjectItems[m_itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[m_nodeId]).PeekObject();
                var scheme = reopened.Presentations.OfType<Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation>().Single();
                Fact("period", scheme.DataSourceDescriptors.Cast<DataSourceDescriptor>().Single().RefreshPeriod);
                Project.Instance.Dispose();
            });
        }
    }
}
