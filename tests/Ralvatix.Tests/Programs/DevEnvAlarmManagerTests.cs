using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>A scheme with an Event viewer in its editor, and an active alarm in Play, as DevEnv's main frame shows them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvAlarmManagerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvalarmmanager-" + Guid.NewGuid().ToString("N"));

        public DevEnvAlarmManagerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SchemeWithAnEventViewerClosesInDesignMode()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmManagerRunner>(runner => runner.CloseSchemeWithEventViewer(folder)));

            Assert.Equal("windowClosed=True", DevEnvTests.Describe(facts, "windowClosed"));
        }

        [Fact]
        public void ActiveAlarmInPlayIsListedAndAcknowledgedInTheAlarmWindow()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmManagerRunner>(runner => runner.AlarmInPlay(folder)));

            Assert.Equal("active=True viewer=True listed=Item1.Tank.T1.Level ackEnabled=True dialog=1 acked=True rowsOnce=True",
                DevEnvTests.Describe(facts, "active", "viewer", "listed", "ackEnabled", "dialog", "acked", "rowsOnce"));
        }
    }

    public class DevEnvAlarmManagerRunner : DevEnvHostRunner
    {
        /// <summary>A scheme with an Event viewer opened in its editor and closed again without Play.</summary>
        public string[] CloseSchemeWithEventViewer(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                scheme.Mnemoscheme.Items.Add(new EventViewer());
                scheme.Save();
                Project.Instance.Save();
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                Application.DoEvents();
                // Closing the editor puts the scheme back in design mode (it never ran).
                Shell.Instance.GetWnd(scheme).Close();
                Fact("windowClosed", Shell.Instance.GetWnd(scheme) == null);
            });
        }

        /// <summary>
        /// A tank's tag with a level alarm, an Event viewer on the tank's scheme open in its editor, Debug / Play, the level crossed:
        /// the viewer lists the alarm's event, the active-alarms window lists the alarm, and its row's context menu acknowledges it.
        /// </summary>
        public string[] AlarmInPlay(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                TaggedObjectHolderTreeNode node = AddLevelTank(library, item);
                ((AlarmManager)item.GetService(typeof(IAlarmManager))).EventsHistorySettings.FilePath = Path.Combine(folder, "events");
                var wizard = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard");
                var scheme = (Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)wizard.AddItem("S1", node.StoredObject);
                scheme.Mnemoscheme.Items.Add(new EventViewer());
                scheme.Save();
                Project.Instance.Save();
                // As in the program's config, the assemblies scripts use are vital; under the test runner the program is the
                // runner, so the condition scripts find them in the local settings folder (as in RuntimeRunner).
                string[] vital = { "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
                    "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces", "Ralvatix.ObjectModel.NotificationServiceInterfaces" };
                System.Reflection.FieldInfo vitalField = typeof(HostConfiguration).GetField("_vitalAssemblies", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                vitalField.SetValue(HostConfiguration.Instance, ((string[])vitalField.GetValue(HostConfiguration.Instance)).Concat(vital).Distinct().ToArray());
                string settings = HostConfiguration.Instance.LocalSettingsPath;
                Directory.CreateDirectory(settings);
                foreach (string name in vital.Concat(new[] { "Ralvatix.Clients.OPCClient" }))
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), Path.Combine(settings, name + ".dll"), true);
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                var viewer = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)Shell.Instance.GetWnd(scheme).Editor).Mnemoscheme.Items.OfType<EventViewer>().Single();
                int message = Enumerable.Range(0, viewer.Columns.Count).First(i => viewer.Columns[i] is EventPrimitiveColumnMessage);
                Func<bool> listsAlarm = () => viewer.Rows.Cast<TableRow>().Any(row => row.Cells[message].Text.Contains("level"));

                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                node.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
                node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
                Func<bool> active = () => node.ConditionsAccess.GetCondition("T1", "Level").Active;
                ModalDriver.PumpUntil(active);
                Fact("active", active());
                ModalDriver.PumpUntil(listsAlarm);
                Fact("viewer", listsAlarm());

                // The window a scheme's Show active alarms reaction opens (the project's active-alarms window manager).
                Type managerType = typeof(Project).Assembly.GetType("Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.ActiveAlarmsWindowManager");
                managerType.GetMethod("ShowWindow", Type.EmptyTypes).Invoke(Project.Instance.GetService(managerType), null);
                Form form = null;
                ModalDriver.PumpUntil(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ActiveAlarmsForm")) != null);
                // A resize flashes the window's caption (user32's FlashWindowEx, which Mono lacks).
                form.Width += 40;
                var grid = AllControls(form).OfType<DataGridView>().First();
                ModalDriver.PumpUntil(() => grid.RowCount > 0);
                // The grid is virtual: each cell's value comes from CellValueNeeded, as when it paints.
                Fact("listed", string.Join(",", Enumerable.Range(0, grid.RowCount).SelectMany(row => grid.Columns.Cast<DataGridViewColumn>().Select(column => Convert.ToString(grid[column.Index, row].Value)))
                    .Where(text => text.EndsWith(".T1.Level"))));
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                var menu = grid.ContextMenuStrip;
                menu.Show(grid, new Point(10, 10));
                ToolStripItem ack = menu.Items.Cast<ToolStripItem>().First();
                Fact("ackEnabled", ack.Enabled);
                // The row's Acknowledge asks who acknowledges (AcknowledgementDialog); OK acknowledges.
                Fact("dialog", ModalDriver.Run(() => ack.PerformClick(), ModalDriver.On("AcknowledgementDialog", dialog => dialog.DialogResult = DialogResult.OK)));
                Func<bool> acked = () => node.ConditionsAccess.GetCondition("T1", "Level").Acked;
                ModalDriver.PumpUntil(acked);
                Fact("acked", acked());
                // The viewer reads the events newer than its newest one: the acknowledgement's rows come, and none twice.
                Func<string[]> rows = () => viewer.Rows.Cast<TableRow>().Select(row => string.Join("|", Enumerable.Range(0, viewer.Columns.Count).Select(i => row.Cells[i].Text)))
                    .Where(text => text.Trim('|').Length > 0).ToArray();
                ModalDriver.PumpUntil(() => rows().Any(text => text.Contains("Acknowledged")));
                Fact("rowsOnce", rows().Any(text => text.Contains("Acknowledged")) && rows().Distinct().Count() == rows().Length);
                form.Close();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            });
        }
    }
}
