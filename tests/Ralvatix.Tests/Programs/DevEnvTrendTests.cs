/*
 * Checks that a trend on a scheme, whose pen is bound to an emulated sawtooth tag recorded by the
 * history service, gets changing points once DevEnv plays the project. The xunit test runs the
 * runner's PenInPlay on the UI thread inside a host domain and compares the two facts it records,
 * points and moves, against one expected string. PenInPlay builds the project step by step:
 * plug-ins, project items, the tagged object and its tag, the history group and source, and then
 * the scheme with the trend. It saves and opens the scheme, and reads the trend and pen from the
 * open editor rather than using the ones it built. It then plays, polls that pen through Pump, and
 * stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>A trend on a scheme, its pen bound to a tag registered in the history service, as DevEnv's Play shows it.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvTrendTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder, named with a GUID in N format (32 hex
        /// digits, no dashes), so repeated runs do not share files; the constructor creates it and
        /// Dispose deletes it with everything inside.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvtrend-" + Guid.NewGuid().ToString("N"));

        public DevEnvTrendTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TrendsPenBoundToARegisteredTagShowsItsValuesInPlay()
        {
            IDictionary<string, string> facts = null;
            // facts stays null unless the lambda runs; the runner's work happens in a host domain,
            // driven from the UI thread.
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvTrendRunner>(runner => runner.PenInPlay(folder)));

            // Both facts must be True: points shows that the pen got any data, and moves shows
            // that the data changed over time.
            Assert.Equal("points=True moves=True", DevEnvTests.Describe(facts, "points", "moves"));
        }
    }

    public class DevEnvTrendRunner : DevEnvHostRunner
    {
        /// <summary>
        /// Used to reach the Trend's non-public instance properties PenCommonStyle and
        /// PenCollection through reflection.
        /// </summary>
        private const System.Reflection.BindingFlags Internal = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        private static void Pump(Func<bool> done)
        {
            // Pumps the WinForms message loop every 20 ms until done returns true or 8 seconds
            // pass. It returns quietly in both cases, so the caller's next Fact records whether
            // the condition was met.
            for (DateTime end = DateTime.UtcNow.AddSeconds(8); !done() && DateTime.UtcNow < end; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>Object Obj1's emulated tag T (Value) registered in group G; a trend on its scheme with a pen bound to T.Value/G, open in its
        /// editor; Debug / Play: T (an emulated sawtooth) changes by itself, and the running trend's pen takes its new values.</summary>
        public string[] PenInPlay(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
                // The sawtooth wizard is picked by its type name from the tag descriptor wizards;
                // First throws if no such wizard is registered.
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard>().First(w => w.GetType().Name == "NewTagDescriptorSawtoothWizard").AddItem("T", taggedObject);
                var manager = (Ralvatix.ObjectModel.HistoricalService.HistoricalManager)item.GetService(typeof(Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager));
                var group = new Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupBuilder("G").CreateSettingsGroup();
                manager.HistorySettingsGroups.Add(group);
                // Registers node's tag T, attribute Value, with group G through the group's Id; G
                // is the same group name that the pen's binding uses below.
                manager.HistorySources.Add(new Ralvatix.ObjectModel.HistoricalService.HistorySource(Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
                var wizard = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard");
                var scheme = (Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)wizard.AddItem("S1", taggedObject);
                var trend = new Trend { X = 10, Y = 10, Width = 300, Height = 200 };
                // The pen as the pens editor adds it, bound as its Pen binding dialog binds it.
                var pen = new TrendPenInfo("P1", (IPenCommonStyle)typeof(Trend).GetProperty("PenCommonStyle", Internal).GetValue(trend, null));
                // Binds the pen to the absolute path of T's Value under node, in group G, which
                // matches the history source registered above.
                pen.Source.Binding = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.BindingToAttribute(
                    Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator.Load(taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")], "Value", node, Ralvatix.Tools.Binding.PathType.Absolute), "G");
                ((IList<TrendPenInfo>)typeof(Trend).GetProperty("PenCollection", Internal).GetValue(trend, null)).Add(pen);
                scheme.Mnemoscheme.Items.Add(trend);
                scheme.Save();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                // Single throws unless the open scheme holds exactly one trend, and the pen lookup
                // that follows likewise needs exactly one pen.
                var running = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)Shell.Instance.GetWnd(scheme).Editor).Mnemoscheme.Items.OfType<Trend>().Single();
                var runningPen = ((IList<TrendPenInfo>)typeof(Trend).GetProperty("PenCollection", Internal).GetValue(running, null)).Single();
                // Counts the distinct Y values among the running pen's points. For example, points
                // with Y values 1, 2 and 2 give 2, so a rise in this count means the sawtooth has
                // moved.
                Func<int> values = () => Enumerable.Range(0, runningPen.PointCount).Select(i => runningPen.GetPointAt(i).Y).Distinct().Count();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                Pump(() => runningPen.PointCount > 0);
                Fact("points", runningPen.PointCount > 0);
                // first is taken only after the first points have arrived, so moves needs at least
                // one Y value not seen among them.
                int first = values();
                Pump(() => values() > first);
                Fact("moves", values() > first);
                // Play is stopped before the project is saved.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                Project.Instance.Save();
            });
        }
    }
}
