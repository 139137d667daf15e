/*
 * Runs scenarios of the SCADA core inside a host started from a generated configuration, then
 * checks the facts each scenario records. Each xUnit test in SCADACoreTests names a scenario and
 * passes it, with the instance's own temporary folder, to HostRunner.InDomain, whose lambda calls
 * SCADACoreHostRunner.Run. The test fails if an "error" fact comes back; otherwise it compares the
 * named facts as text. The runner writes a host configuration into the folder, starts the host,
 * and hands the folder and scenario name to RunScenario, turning any exception into the "error"
 * fact. Most scenarios start from CreateOwner and AddScheme; the ones that check persistence save
 * the project, dispose it and read it back through Open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Macros;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Server;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.SCADACore
{
    /// <summary>
    /// The SCADA core (047) loaded by the real ApplicationHost, which runs its initializer, on a
    /// project made through Project.Create().
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class SCADACoreTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, named "scada-" plus the 32
        /// hex digits of a new Guid, so concurrent or leftover runs never share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "scada-" + Guid.NewGuid().ToString("N"));

        public SCADACoreTests()
        {
            // The folder must exist before the runner writes Scada.config and the project file
            // into it.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive delete removes the config, settings and project files that the scenario
            // left behind.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // The lambda runs the named scenario against this instance's folder, and the facts
            // come back keyed by name.
            IDictionary<string, string> facts = HostRunner.InDomain<SCADACoreHostRunner>(runner => runner.Run(folder, scenario));
            string error;
            // Any "error" fact fails the test at once, with the recorded exception text as the
            // assertion message, before any expected fact is looked up.
            Assert.False(facts.TryGetValue("error", out error), error);
            return facts;
        }

        [Fact]
        public void InitializerRegistersTheSchemeLoaderAndTheSchemeProvider()
        {
            IDictionary<string, string> facts = Run("Registration");

            // "S1" shows the scheme survived a serializer round trip, and the second fact shows
            // the project server hands out a MnemoschemeProvider.
            Assert.Equal("S1", facts["roundTrip"]);
            Assert.Equal("MnemoschemeProvider", facts["provider"]);
        }

        [Fact]
        public void SchemeSavedInAProjectIsEqualAfterReopen()
        {
            IDictionary<string, string> facts = Run("SchemeSaveReload");

            Assert.Equal("True", facts["stamped"]);
            Assert.Equal("640x480", facts["sizeAfterReopen"]);
            Assert.Equal("R1", facts["primitiveAfterReopen"]);
            // The fact is the reaction's full name, a '|', then the script text it yields after
            // the reopen.
            Assert.Equal("R1.Reaction.Start|int started = 1;", facts["reactionAfterReopen"]);
            // Four parts joined by '|': full name, the algorithm's property name, the generated
            // script, and whether the primitive still finds the same algorithm by id with itself
            // as client.
            Assert.Equal("R1.Transformation.Width|Width|Width = 10;|True", facts["animationAfterReopen"]);
        }

        [Fact]
        public void DesktopWithTwoRegionsSurvivesSaveAndReload_CheckerGivesTheDefault_CopyAndMove()
        {
            IDictionary<string, string> facts = Run("Desktops");

            Assert.Equal("D1,D2", facts["namesAfterReopen"]);
            Assert.Equal("True", facts["splitAfterReopen"]);
            Assert.Equal("S1", facts["regionPresentation"]);
            Assert.Equal("D1", facts["defaultDesktop"]);
            // Copying D1 under the name "D1copy" appends a third desktop after the two saved ones.
            Assert.Equal("D1,D2,D1copy", facts["afterCopy"]);
            // The registered move action refuses a desktop dropped onto the manager that already
            // holds it.
            Assert.Equal("False", facts["moveWithinSameManager"]);
        }

        [Fact]
        public void ControlShowsTheScheme_PrintDocumentGivesOnePage()
        {
            IDictionary<string, string> facts = Run("Printing");

            Assert.Equal("True", facts["shown"]);
            // A 400 by 300 scheme with one small rectangle is expected to render as exactly one
            // preview page.
            Assert.Equal("1", facts["pages"]);
        }

        [Fact]
        public void MacroRunsItsScriptAndEndsStopped()
        {
            IDictionary<string, string> facts = Run("Macros");

            Assert.Equal("yes", facts["ran"]);
            // Right after Start returns, the macro's script must already have run and the macro
            // must be Stopped.
            Assert.Equal("Stopped", facts["state"]);
        }

        [Fact]
        public void SchemeDroppedOnAReportGivesASchemeDataSource_OtherObjectsNone()
        {
            IDictionary<string, string> facts = Run("ReportSource");

            Assert.Equal("S1", facts["sourceName"]);
            Assert.Equal("S1", facts["locatorFinds"]);
            // Dropping a tree node instead of a scheme makes the factory return an empty array.
            Assert.Equal("0", facts["forOtherObject"]);
        }

        [Fact]
        public void PrimitiveOfAnObjectsSchemeResolvesToTheObjectsNode()
        {
            IDictionary<string, string> facts = Run("Binding");

            Assert.Equal("Obj1", facts["fromPrimitive"]);
            Assert.Equal("Obj1", facts["fromScene"]);
            // Both the rectangle and the scene resolve to Obj1, even though the scene embeds S2;
            // the rectangle's presentation is S1.
            Assert.Equal("S1", facts["presentationFromPrimitive"]);
        }

        [Fact]
        public void EmulatedSawtoothTagChangesWhileTheProjectRuns()
        {
            IDictionary<string, string> facts = Run("Emulator");

            Assert.Equal("0", facts["valueInDesign"]);
            Assert.Equal("True", facts["valueMovesAtRuntime"]);
            Assert.Equal("True", facts["withinAmplitude"]);
            // With amplitude 3 reached in 180 samples, each step is 3/180 = 0.01666…, which rounds
            // to 0.0167 at four places.
            Assert.Equal("0.0167", facts["stepAtAmplitude3"]);
        }

        [Fact]
        public void CrossingOpensAnotherDesktopsRegion_AMissingTargetIsATrouble()
        {
            IDictionary<string, string> facts = Run("Navigation");

            Assert.Equal("D2", facts["currentDesktop"]);
            Assert.Equal("True", facts["targetOpened"]);
            Assert.Equal("1", facts["troubles"]);
            Assert.Equal("1", facts["reactionWithoutAlgorithm"]);
            // The mimic-arguments rule reports one trouble of the plain Trouble type.
            Assert.Equal("Trouble", facts["argumentOfAMimicWithoutScheme"]);
        }

        [Fact]
        public void VerifyingAnItemResavesAnOversizeScheme_AFittingOneIsKept()
        {
            IDictionary<string, string> facts = Run("SizeRule");

            Assert.Equal("True", facts["oversizeResaved"]);
            Assert.Equal("True", facts["fittingKept"]);
        }

        [Fact]
        public void AReactionScriptThatDoesNotCompileIsATroubleOfItsPrimitive()
        {
            IDictionary<string, string> facts = Run("ScriptTrouble");

            // Empty text means that no trouble mentioning ".Reaction.Start" was found while the
            // script compiles.
            Assert.Equal("", facts["troublesWhileValid"]);
            Assert.StartsWith("PrimitiveTrouble:True:Obj1.S1.B1.", facts["trouble"]);
            Assert.Contains("undefinedName", facts["trouble"]);
            // A comma would mean more than one matching trouble was joined, so exactly one is
            // required.
            Assert.DoesNotContain(",", facts["trouble"]);
        }

        [Fact]
        public void SharedLibraryWizardAddsALibraryItemToTheOpenProject()
        {
            IDictionary<string, string> facts = Run("SharedLibrary");

            // Each entry is name:type; the wizard adds "Shared" as a Library item beside the open
            // project's Item1.
            Assert.Equal("Item1:Normal,Shared:Library", facts["items"]);
        }

        [Fact]
        public void TuningSchemesPlacesTheChildsSchemeAsASceneOnTheParentsScheme()
        {
            IDictionary<string, string> facts = Run("Transform");

            Assert.Equal("C1.S", facts["offered"]);
            Assert.Equal("3", facts["steps"]);
            Assert.Equal("S", facts["scenes"]);
            Assert.Equal("Obj2.C1.S", facts["grouped"]);
            // H is listed once, followed by S once, even though S is embedded twice.
            Assert.Equal("H,S", facts["stamps"]);
        }

        [Fact]
        public void ToolbarsFileIsCopiedOnceFromTheGlobalSettingsAndKeptAfter()
        {
            IDictionary<string, string> facts = Run("Toolbars");

            Assert.Equal("<Customize version=\"1\" />", facts["copied"]);
            // The local copy still holds version 1 after the global file changes to version 2, so
            // the copy happens only once.
            Assert.Equal("<Customize version=\"1\" />", facts["kept"]);
        }
    }

    public class SCADACoreHostRunner : HostRunner
    {
        /// <summary>
        /// Returns the facts gathered by the scenario, or, on failure, the facts so far plus
        /// "error".
        /// </summary>
        public string[] Run(string folder, string scenario)
        {
            // Every listed assembly is written into the config as vital, so scripts such as macros
            // compile against all of them.
            StartScadaHost(folder, "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
                "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces",
                "Ralvatix.ObjectModel.NotificationServiceInterfaces", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService",
                "Ralvatix.GraphicEngine", "Ralvatix.GraphicEngine.Primitives", "Ralvatix.SCADA.Core");
            try
            {
                return RunScenario(folder, scenario);
            }
            catch (Exception e)
            {
                // The inner exception is preferred when present, and each '=' in its text becomes
                // ':' before it is stored.
                Fact("error", (e.InnerException ?? e).ToString().Replace("=", ":"));
                return Facts;
            }
        }

        /// <summary>
        /// As HostRunner.StartHost, with every assembly marked vital: scripts (macros) are compiled
        /// against the vital assemblies of the host.
        /// </summary>
        private static void StartScadaHost(string folder, params string[] assemblies)
        {
            string config = Path.Combine(folder, "Scada.config");
            // The settings path points into the test folder, the UI is switched off, and one add
            // element is emitted per assembly name.
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""ScadaTest"" groupNameFull=""Scada test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.ObjectModel.ObjectModelHostControl, Ralvatix.Tests"">
    <assemblies>
" + string.Concat(assemblies.Select(assembly => "      <add name=\"" + assembly + "\" vital=\"true\" />\n")) + @"    </assemblies>
  </hostConfiguration>
</configuration>");
            // A fresh instance name per host start keeps one run's host control from meeting
            // another's.
            Ralvatix.Tests.ObjectModel.ObjectModelHostControl.InstanceName = "Ralvatix.Tests.Scada." + Guid.NewGuid().ToString("N");
            // The configuration must be loaded from the written file before the ApplicationHost is
            // built and initialized.
            Ralvatix.Tools.HostFramework.HostConfiguration.Create(config);
            new Ralvatix.Tools.HostFramework.ApplicationHost("", "", true, 30, 30, "", false).Init();
        }

        protected static ITaggedObject CreateOwner(string file, out LocalProjectItem item, out ObjectTreeNode node)
        {
            // Creates a new project at the given path with one Normal item "Item1" and a tagged
            // object "Obj1" under the root of its primary tree. It returns that object, with the
            // item and node through the out parameters.
            Project.Create(file);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            node = root.AddTaggedObject("Obj1", TaggedObject.Create());
            // The node returned by AddTaggedObject is a holder node, and its stored object is the
            // owner that schemes are added to.
            return ((TaggedObjectHolderTreeNode)node).StoredObject;
        }

        protected static MnemoSchemePresentation AddScheme(ITaggedObject owner, string name)
        {
            // The wizard is picked by its runtime type name; First throws if none is registered,
            // and the scenario then ends with an "error" fact.
            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewMnemoschemeWizard");
            return (MnemoSchemePresentation)wizard.AddItem(name, owner);
        }

        protected static void Open(string file)
        {
            try
            {
                // A CompoundException is flattened into one exception whose message joins every
                // inner exception with " | ", so the "error" fact shows them all.
                Project.Open(file);
            }
            catch (Ralvatix.Tools.Logging.CompoundException e)
            {
                throw new Exception(string.Join(" | ", e.Exceptions.Select(x => x.ToString())), e);
            }
        }

        private void Registration(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            MnemoSchemePresentation scheme = AddScheme(CreateOwner(file, out item, out node), "S1");
            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, scheme);
            // The stream is rewound after writing; otherwise Deserialize would start reading at
            // its end.
            stream.Position = 0;
            var copy = (MnemoSchemePresentation)new CustomSerializer().Deserialize<MnemoSchemePresentation>(stream);
            Fact("roundTrip", copy.Name);
            // A new ProjectServer is asked for the provider, and only the type name of what it
            // returns is recorded.
            Fact("provider", new ProjectServer().GetService(typeof(MnemoschemeProvider)).GetType().Name);
        }

        private void SchemeSaveReload(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            MnemoSchemePresentation scheme = AddScheme(CreateOwner(file, out item, out node), "S1");
            // Ids are captured because the objects are disposed with the project, and after the
            // reopen the item is found again by its id.
            Guid itemId = item.Id, nodeId = node.Id;
            scheme.Mnemoscheme.Width = 640;
            scheme.Mnemoscheme.Height = 480;
            var r1 = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "R1" };
            scheme.Mnemoscheme.Items.Add(r1);
            // R1 gets a reaction named Start whose algorithm is a user script, and then a Width
            // transformation whose algorithm is also a user script.
            r1.Reactions.Add(new Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction { Name = "Start", Algorithm = new Ralvatix.GraphicEngine.Algorithms.AlgorithmUserScript { Expression = "int started = 1;" } });
            Transformation animation = Transformation.Create(r1, "Width");
            r1.Transformations.Add(animation);
            animation.Algorithm = new Ralvatix.GraphicEngine.Algorithms.AlgorithmUserScript { Expression = "Width = 10;" };
            // The scheme is saved before the project, so that the project save writes the scheme's
            // current data.
            scheme.Save();
            Project.Instance.Save();
            // A saved scheme carries a timestamp later than DateTime.MinValue.
            Fact("stamped", scheme.GetTimeStamp() > DateTime.MinValue);
            // Disposing the project drops everything in memory, so Open must read the scheme back
            // from the file.
            Project.Instance.Dispose();

            Open(file);
            // Obj1 is the only child of the root, so it is Nodes[0] of the reopened primary tree.
            ObjectTreeNode reopened = (ObjectTreeNode)Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes[0];
            var again = (MnemoSchemePresentation)((TaggedObjectHolderTreeNode)reopened).StoredObject.Presentations["S1"];
            Fact("sizeAfterReopen", again.Mnemoscheme.Width + "x" + again.Mnemoscheme.Height);
            Fact("primitiveAfterReopen", string.Join(",", again.Mnemoscheme.Items.Select(p => p.Name)));
            // The single item read back is cast to DynamicPrimitive to reach its reactions and
            // transformations.
            var primitive = (DynamicPrimitive)again.Mnemoscheme.Items[0];
            Fact("reactionAfterReopen", primitive.Reactions[0].FullName + "|" + primitive.Reactions[0].GetScript());
            // The animation's script (what the runtime compiles for the primitive) is built for its client again, and finds its algorithm by id.
            Transformation reopenedAnimation = primitive.Transformations[0];
            Fact("animationAfterReopen", reopenedAnimation.FullName + "|" + reopenedAnimation.Algorithm.PropertyName + "|" + reopenedAnimation.GetScript()
                + "|" + (primitive.GetAlgorithm(reopenedAnimation.Algorithm.Id) == reopenedAnimation.Algorithm && reopenedAnimation.Algorithm.Client == primitive));
        }

        private void Desktops(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            MnemoSchemePresentation scheme = AddScheme(CreateOwner(file, out item, out node), "S1");
            Guid itemId = item.Id;
            // The desktop manager is a service of the project item, so the desktops are saved and
            // reopened with that item.
            var manager = (DesktopManager)item.GetService(typeof(DesktopManager));
            var d1 = new Desktop("D1", Guid.NewGuid());
            manager.Desktops.Add(d1);
            manager.Desktops.Add(new Desktop("D2", Guid.NewGuid()));
            manager.DefaultDesktop = d1;
            // D1's root splits vertically at 300, its first region shows S1 through an absolute
            // locator, and the second region stays empty.
            d1.RootRegion = new DesktopRegion
            {
                IsVerticalSplitter = true,
                SplitterPosition = 300,
                FirstRegion = new DesktopRegion { Locator = PresentationLocator.Create(scheme, item, PathType.Absolute) },
                SecondRegion = new DesktopRegion()
            };
            Project.Instance.Save();
            Project.Instance.Dispose();

            Open(file);
            IProjectItem reopened = Project.Instance.ProjectItems[itemId];
            manager = (DesktopManager)reopened.GetService(typeof(DesktopManager));
            Fact("namesAfterReopen", string.Join(",", manager.Desktops.ToArray().Select(d => d.Name)));
            Desktop desktop = manager.Desktops["D1"];
            Fact("splitAfterReopen", desktop.RootRegion.FirstRegion != null && desktop.RootRegion.SecondRegion != null);
            // The locator stored in the region is resolved against the reopened item, proving it
            // still reaches S1.
            Fact("regionPresentation", ((IPresentation)desktop.RootRegion.FirstRegion.Locator.Find(reopened)).Name);
            // The checker is disposed by using, and it is expected to report D1, the manager's
            // default desktop.
            using (var checker = new DesktopPermissionChecker())
            {
                Fact("defaultDesktop", checker.DefaultDesktop == null ? "none" : checker.DefaultDesktop.Name);
            }

            // The copy action is the one registered for a Desktop dropped on a DesktopManager with
            // Copy; the last argument gives the copy's name.
            var copyAction = DragDropActions.GetRegisteredDragDropAction(typeof(DesktopManager), typeof(Desktop), System.Windows.Forms.DragDropEffects.Copy);
            copyAction.DoAction(manager, desktop, "D1copy");
            Fact("afterCopy", string.Join(",", manager.Desktops.ToArray().Select(d => d.Name)));
            var moveAction = DragDropActions.GetRegisteredDragDropAction(typeof(DesktopManager), typeof(Desktop), System.Windows.Forms.DragDropEffects.Move);
            // CheckAction only asks whether the move is allowed and changes nothing.
            Fact("moveWithinSameManager", moveAction.CheckAction(manager, desktop));
        }
            private void Printing(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            MnemoSchemePresentation scheme = AddScheme(CreateOwner(file, out item, out node), "S1");
            scheme.Mnemoscheme.Width = 400;
            scheme.Mnemoscheme.Height = 300;
            scheme.Mnemoscheme.Items.Add(new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "R1", Width = 50, Height = 40 });
            // The project leaves design mode before the control is made, so the scheme is shown as
            // at runtime.
            Project.Instance.IsDesignMode = false;
            UiThread.Run(() =>
            {
                // The control is created with a null argument and disposed by using after it has
                // opened S1 and its shown scheme has been compared.
                using (var control = (System.Windows.Forms.Control)scheme.CreateControl(null))
                {
                    ((IPresentationControl)control).OpenPresentation(scheme);
                    Fact("shown", ((MnemoschemePresentationControl)control).Mnemoscheme == scheme.Mnemoscheme);
                }
                // The print document type is found by its full name in the scheme's assembly and
                // built with the scheme and the title "S1".
                Type documentType = typeof(MnemoSchemePresentation).Assembly.GetType("Ralvatix.SCADA.Core.Printing.MnemoschemePrintDocument");
                using (var document = (System.Drawing.Printing.PrintDocument)Activator.CreateInstance(documentType, scheme.Mnemoscheme, "S1"))
                {
                    // PreviewPrintController renders pages to images instead of a printer, and
                    // GetPreviewPageInfo returns one entry per rendered page.
                    var controller = new System.Drawing.Printing.PreviewPrintController();
                    document.PrintController = controller;
                    document.Print();
                    Fact("pages", controller.GetPreviewPageInfo().Length);
                }
            });
        }

        private void Macros(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            CreateOwner(file, out item, out node);
            var manager = (MacroManager)item.GetService(typeof(MacroManager));
            // The macro's user code stores "yes" under "macroRan" in the current AppDomain's data,
            // so the run can be seen from here.
            var macro = new Macro("M1");
            manager.Macros.Add(macro);
            ((Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)macro.ScriptModule).UserCode =
                "System.AppDomain.CurrentDomain.SetData(\"macroRan\", \"yes\");";
            // Scripts find the product's assemblies beside the program or in the local settings
            // folder; under the test runner the program is the runner, so they are put there.
            string settings = Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            // Every Ralvatix.*.dll beside the runner is copied into the local settings folder,
            // replacing any earlier copy.
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Ralvatix.*.dll"))
                File.Copy(dll, Path.Combine(settings, Path.GetFileName(dll)), true);
            macro.Start();
            // "no" is recorded when the script never set the value.
            Fact("ran", AppDomain.CurrentDomain.GetData("macroRan") ?? "no");
            Fact("state", macro.CurrentState);
        }

        private void ReportSource(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            MnemoSchemePresentation scheme = AddScheme(CreateOwner(file, out item, out node), "S1");
            // The registered factories are read from the private static field s_factories by
            // reflection, and the scheme factory is chosen by type name.
            var factories = (System.Collections.IEnumerable)typeof(Ralvatix.Reporting.Core.Model.ReportDataSourceFactory)
                .GetField("s_factories", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            var factory = factories.Cast<Ralvatix.Reporting.Core.Model.ReportDataSourceFactory>().First(f => f.GetType().Name == "MnemoschemeDataSourceFactory");
            var dragged = new ClipboardBoundObjectCollection();
            dragged.Add(scheme);
#pragma warning disable 618
            // Single requires exactly one source for one dropped scheme and throws otherwise.
            var source = (MnemoschemeDataSource)factory.CreateDataSources(dragged, node).Single();
#pragma warning restore 618
            Fact("sourceName", source.Name);
            // The source's locator resolves from Obj1's node to S1.
            Fact("locatorFinds", ((IPresentation)source.MnemoschemeLocator.Find(node)).Name);
            var other = new ClipboardBoundObjectCollection();
            other.Add(node);
            Fact("forOtherObject", factory.CreateDataSources(other, node).Length);
        }

        private void Binding(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner = CreateOwner(file, out item, out node);
            MnemoSchemePresentation s1 = AddScheme(owner, "S1");
            MnemoSchemePresentation s2 = AddScheme(owner, "S2");
            var rectangle = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "R1" };
            s1.Mnemoscheme.Items.Add(rectangle);
            // The scene is 100 by 80 and embeds S2 through a locator taken absolute from Obj1's
            // node.
            var scene = new Ralvatix.SCADA.Core.Primitives.Scene2(new System.Drawing.SizeF(100, 80));
            s1.Mnemoscheme.Items.Add(scene);
            scene.EmbeddedMnemoschemeLocator = PresentationLocator.Create(s2, node, PathType.Absolute);
            // AdjustContext climbs from a primitive to the nearest context of the asked type: a
            // tree node gives Obj1, a presentation gives S1.
            Fact("fromPrimitive", ((ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), rectangle)).Name);
            Fact("fromScene", ((ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), scene)).Name);
            Fact("presentationFromPrimitive", ((IPresentation)Locator.AdjustContext(typeof(Presentation), rectangle)).Name);
        }

        private void Emulator(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner = CreateOwner(file, out item, out node);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library1", ProjectItemType.Library));
            // The sawtooth tag wizard is picked by type name and adds tag T1 to Obj1.
            NewTagDescriptorWizard wizard = WizardBase.GetWizards(NewTagDescriptorWizard.WizardCategory).OfType<NewTagDescriptorWizard>()
                .First(w => w.GetType().Name == "NewTagDescriptorSawtoothWizard");
            wizard.AddItem("T1", owner);
            ITaggedObjectDataAccess access = ((ITaggedObjectTreeNode)node).DataAccess;
            // In design mode the emulated value is read as 0.
            Fact("valueInDesign", access.GetValue("T1", "Value").AsDouble);
            Project.Instance.IsDesignMode = false;
            double first = access.GetValue("T1", "Value").AsDouble;
            // Two reads 1.5 seconds apart at runtime must differ, and the later one must lie
            // within ±1.
            System.Threading.Thread.Sleep(1500);
            double later = access.GetValue("T1", "Value").AsDouble;
            Fact("valueMovesAtRuntime", later != first);
            Fact("withinAmplitude", Math.Abs(later) <= 1.0);
            // Amplitude 3: the saw reaches it after 180 samples, so it rises by 3/180 a sample.
            access.SetValue("T1", "Amplitude", new Ralvatix.Tools.AttributeValue(3.0));
            // For about two seconds (100 polls, 20 ms apart) only values that differ from the last
            // recorded one are kept, so the list holds distinct steps.
            var seen = new List<double> { access.GetValue("T1", "Value").AsDouble };
            for (int i = 0; i < 100; i++)
            {
                System.Threading.Thread.Sleep(20);
                double value = access.GetValue("T1", "Value").AsDouble;
                if (value != seen[seen.Count - 1])
                    seen.Add(value);
            }
            // Differences start from the third recorded value, leaving out the first changes,
            // which may still belong to the old amplitude. Min needs at least four recorded
            // values; with fewer, the zipped sequence is empty and Min throws.
            Fact("stepAtAmplitude3", Math.Round(seen.Skip(2).Zip(seen.Skip(3), (a, b) => b - a).Min(), 4));
            // Design mode is restored once the sampling ends.
            Project.Instance.IsDesignMode = true;
        }

        private void Navigation(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner = CreateOwner(file, out item, out node);
            MnemoSchemePresentation s1 = AddScheme(owner, "S1");
            MnemoSchemePresentation s2 = AddScheme(owner, "S2");
            var manager = (DesktopManager)item.GetService(typeof(DesktopManager));
            var d1 = new Desktop("D1", Guid.NewGuid());
            var d2 = new Desktop("D2", Guid.NewGuid());
            manager.Desktops.Add(d1);
            manager.Desktops.Add(d2);
            var target = new DesktopRegion();
            // D2 is split, and its second region, target, is the one the crossing must open S2 in.
            d2.RootRegion = new DesktopRegion { FirstRegion = new DesktopRegion(), SecondRegion = target, SplitterPosition = 200 };

            var button = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "B1" };
            s1.Mnemoscheme.Items.Add(button);
            var crossing = new AlgorithmCrossing();
            // The reaction holding the crossing is on the button in S1 before the crossing's
            // context is asked for its locator.
            button.Reactions.Add(new Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction { Algorithm = crossing });
            // The crossing names its destination by three ids, item, desktop D2 and region target,
            // plus a locator to S2.
            crossing.Behavior = AlgorithmCrossingBehavior.OpenPresentationInOtherRegion;
            crossing.ProjectItemId = item.Id;
            crossing.DesktopId = d2.Id;
            crossing.RegionId = target.Id;
            crossing.PresentationLocator = PresentationLocator.Create(s2, crossing.GetContext(), PathType.Absolute);

            Project.Instance.IsDesignMode = false;
            // At runtime D1 is opened first; running the crossing by id must switch to D2 and open
            // S2 there.
            DesktopManager.OpenDesktop(d1);
            AlgorithmCrossing.FunctionExpression(button, crossing.Id);
            Fact("currentDesktop", DesktopWindowManager.GetCurrentDesktop().Name);
            Fact("targetOpened", DesktopWindowManager.IsPresentationOpened(s2));
            // The desktop is closed before the rule check, so the opened windows do not carry
            // over.
            DesktopWindowManager.CloseDesktop();

            // A fresh Guid matches no desktop, so the validity rule must report exactly one
            // trouble.
            crossing.DesktopId = Guid.NewGuid();
            // The rule's constructor is non-public, hence the second argument, and its Check is
            // non-public too, so both are reached by reflection.
            var rule = Activator.CreateInstance(typeof(AlgorithmCrossing).Assembly.GetType("Ralvatix.SCADA.Core.VerificationServices.AlgorithmCrossingShouldBeValidRule"), true);
            var group = new Troubles();
            rule.GetType().GetMethod("Check", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(rule, new object[] { crossing, group });
            Fact("troubles", group.Troubles.Count);

            // The check of the mimic (047 registers 014's ReactionRule) reports a reaction without algorithm under its button.
            button.Reactions.Add(new Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction());
            var verification = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            // Groups are cleared first, so only troubles from this Verify are counted.
            verification.TroubleGroups.Clear();
            verification.Verify(s1.Mnemoscheme);
            // The expected trouble name is the localized resource string read by reflection, and
            // its details must start with the button's name path plus ".Reaction: ".
            object noAlgorithm = typeof(Ralvatix.GraphicEngine.Algorithms.ReactionRule).Assembly.GetType("Ralvatix.GraphicEngine.Resources.Strings")
                .GetProperty("Trouble_ReactionNoHaveAlgorithm", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            Fact("reactionWithoutAlgorithm", verification.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(g => g.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>())
                .Count(t => t.Name == (string)noAlgorithm && t.Details.StartsWith(button.GetPath(Ralvatix.Tools.Scripting.PathType.Name) + ".Reaction: ")));

            // A mimic that no scheme holds, whose primitive's argument is bound to a property of a primitive taken off it.
            var mimic = new Mnemoscheme { Name = "Copy" };
            var gone = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "Gone" };
            var bound = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "B2" };
            mimic.Items.Add(gone);
            mimic.Items.Add(bound);
            // B2 gets a Single argument "Level" whose binder reads Width of Gone through an
            // absolute locator within the mimic.
            bound.ScriptModule.ArgumentEngine.Arguments.Add(new Ralvatix.Tools.Scripting.Arguments.ArgumentBuilder(new Ralvatix.Tools.Scripting.Arguments.Argument("Level", Ralvatix.Tools.AttributeValue.TypeCode.Single))
            {
                ObjectBinder = new Ralvatix.GraphicEngine.Bindings.PrimitivePropertyBinder(Ralvatix.GraphicEngine.Bindings.PrimitivePropertyLocator.Create(gone, "Width", mimic, PathType.Absolute), new ExchangeStrategy())
            }.ToArgument());
            // Removing Gone leaves the binding pointing at a primitive the mimic no longer holds.
            mimic.Items.Remove(gone);
            var argumentRule = Activator.CreateInstance(typeof(AlgorithmCrossing).Assembly.GetType("Ralvatix.SCADA.Core.VerificationServices.MnemoSchemeArgumentsValidRule"), true);
            var argumentTroubles = new Troubles();
            argumentRule.GetType().GetMethod("Check", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(argumentRule, new object[] { mimic, argumentTroubles });
            // Only the type names of the reported troubles are joined.
            Fact("argumentOfAMimicWithoutScheme", string.Join(",", argumentTroubles.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>().Select(t => t.GetType().Name)));
        }

        private void SizeRule(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner = CreateOwner(file, out item, out node);
            MnemoSchemePresentation s1 = AddScheme(owner, "S1");
            MnemoSchemePresentation s2 = AddScheme(owner, "S2");
            // S1 is saved with two rectangles and S2 empty, and both are written into the project.
            s1.Mnemoscheme.Items.Add(new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "R1" });
            s1.Mnemoscheme.Items.Add(new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "R2" });
            s1.Save();
            s2.Save();
            Project.Instance.Save();
            // S1's stored data now holds more than the scheme: the rule writes it again, S2 stays.
            s1.Mnemoscheme.Items.RemoveAt(1);
            // After one rectangle is removed, ResetDirty clears the changed flag, so the stored
            // data is larger than the scheme now is, with no pending edit.
            s1.Mnemoscheme.ResetDirty();
            int storedBefore = s1.GetMnemoschemeRawData().Length;
            DateTime stamp2 = s2.GetTimeStamp();
            var verification = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            verification.TroubleGroups.Clear();
            // Verifying the whole item is expected to rewrite S1's stored data smaller, while S2's
            // timestamp stays as it was.
            verification.Verify(item);
            Fact("oversizeResaved", s1.GetMnemoschemeRawData().Length < storedBefore);
            Fact("fittingKept", s2.GetTimeStamp() == stamp2);
        }

        /// <summary>A button's reaction runs a user script; verifying the scheme (with compilation on, as the IDE's verify does)
        /// compiles it: none while it compiles, one trouble for the button once it does not.</summary>
        private void ScriptTrouble(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            MnemoSchemePresentation s1 = AddScheme(CreateOwner(file, out item, out node), "S1");
            var button = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "B1" };
            s1.Mnemoscheme.Items.Add(button);
            var script = new Ralvatix.GraphicEngine.Algorithms.AlgorithmUserScript { Expression = "int started = 1;" };
            button.Reactions.Add(new Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction { Name = "Start", Algorithm = script });
            // Scripts find the product's assemblies beside the program or in the local settings folder (see Macros).
            string settings = Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Ralvatix.*.dll"))
                File.Copy(dll, Path.Combine(settings, Path.GetFileName(dll)), true);
            // Compilation of scripts during verification is switched on through this static flag.
            Ralvatix.Tools.VerificationServices.TroubleManager.DoScriptsCompilation = true;
            var verification = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            // Each call clears the groups, verifies S1's scheme and joins, with commas, the
            // troubles whose details mention ".Reaction.Start", as type:IsHasFix:details with '='
            // turned into ':'.
            Func<string> troubles = () =>
            {
                verification.TroubleGroups.Clear();
                verification.Verify(s1.Mnemoscheme);
                return string.Join(",", verification.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                    .SelectMany(g => g.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Where(t => t.Details.Contains(".Reaction.Start"))
                    .Select(t => t.GetType().Name + ":" + t.IsHasFix + ":" + t.Details.Replace("=", ":")));
            };
            Fact("troublesWhileValid", troubles());
            // The new script assigns to a name that does not exist, so it cannot compile.
            script.Expression = "undefinedName = 1;";
            Fact("trouble", troubles());
        }

        /// <summary>The new-project wizard 047 registers for shared libraries, as the New dialog activates it without closing the project.</summary>
        private void SharedLibrary(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            CreateOwner(file, out item, out node);
            // Single requires exactly one registered wizard with this type name.
            NewProjectWizard wizard = WizardBase.GetWizards(NewProjectWizard.WizardCategory).OfType<NewProjectWizard>()
                .Single(w => w.GetType().Name == "NewSharedLibraryProjectItemWizard");
            wizard.Activate(file, "Shared", false);
            // Items are listed as name:type in collection order.
            Fact("items", string.Join(",", Project.Instance.ProjectItems.Cast<IProjectItem>().Select(i => i.Name + ":" + i.ProjectItemType)));
        }

        /// <summary>019's "Tuning schemes" verb on Obj1 (scheme H) opens 047's transform wizard: the object page keeps Obj1, the
        /// scenes page offers the child's scheme C1.S for H (ticked in the row's relation list), Next places it on H as a scene.</summary>
        private void Transform(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner = CreateOwner(file, out item, out node);
            // Host H, 800 by 600, belongs to Obj1, and child C1 under Obj1 owns scheme S, 200 by
            // 100.
            MnemoSchemePresentation host = AddScheme(owner, "H");
            host.Mnemoscheme.Width = 800;
            host.Mnemoscheme.Height = 600;
            ObjectTreeNode child = node.AddTaggedObject("C1", TaggedObject.Create());
            MnemoSchemePresentation scene = AddScheme(((TaggedObjectHolderTreeNode)child).StoredObject, "S");
            scene.Mnemoscheme.Width = 200;
            scene.Mnemoscheme.Height = 100;
            // The find lambda is declared null first so it can call itself: depth first, it
            // returns the control whose type name matches, or the first match among its children,
            // or null.
            Func<System.Windows.Forms.Control, string, System.Windows.Forms.Control> find = null;
            find = (parent, typeName) => parent.GetType().Name == typeName ? parent
                : parent.Controls.Cast<System.Windows.Forms.Control>().Select(c => find(c, typeName)).FirstOrDefault(c => c != null);
            // The wizard's buttons take their actions by position: the enabled one tagged with the action is pressed.
            Action<System.Windows.Forms.Form, Ralvatix.Tools.UIBlocks.Wizard.WizardAction> press = (form, action) => new[] { "_btnBack", "_btnNext", "_btnOK", "_btnCancel" }
                .Select(name => (System.Windows.Forms.Button)form.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form))
                .First(button => button.Visible && button.Enabled && Equals(button.Tag, action)).PerformClick();
            int steps = 0;
            // ModalDriver.Run performs the verb, named by its fixed Guid, and deals with each
            // WizardBaseForm on top through the handler whose condition matches; the test expects
            // 3, one per handler given.
            UiThread.Run(() => steps = Ralvatix.Tests.Programs.ModalDriver.Run(
                () => ViewController.GetViewController(node).DoVerb(new Guid("{1ECB0ADB-3D72-42ED-82F0-FFF369421C56}")),
                Ralvatix.Tests.Programs.ModalDriver.OnTop("WizardBaseForm", form => press(form, Ralvatix.Tools.UIBlocks.Wizard.WizardAction.Next), form => find(form, "SelectTaggedObjectControl") != null),
                Ralvatix.Tests.Programs.ModalDriver.OnTop("WizardBaseForm", form =>
                {
                    var grid = (System.Windows.Forms.DataGridView)find(find(form, "SelectSceneMnemoschemeControl"), "DataGridView");
                    // Row 0, column 1 is made current, and the protected OnCellClick is invoked by
                    // reflection to act as a click on it.
                    grid.CurrentCell = grid.Rows[0].Cells[1];
                    typeof(System.Windows.Forms.DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(grid, new object[] { new System.Windows.Forms.DataGridViewCellEventArgs(1, 0) });
                    // The relation list records what is offered, and its first entry is ticked
                    // before Next.
                    var list = (System.Windows.Forms.ListView)find(find(form, "RelationInfoControl"), "ListView");
                    Fact("offered", string.Join(",", list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text)));
                    list.Items[0].Checked = true;
                    press(form, Ralvatix.Tools.UIBlocks.Wizard.WizardAction.Next);
                }, form => find(form, "SelectSceneMnemoschemeControl") != null),
                Ralvatix.Tests.Programs.ModalDriver.OnTop("WizardBaseForm", form => press(form, Ralvatix.Tools.UIBlocks.Wizard.WizardAction.Ok), form => find(form, "SelectInformationControl") != null)));
            Fact("steps", steps);
            // The name of each Scene2 on H is found by resolving its embedded locator from H's
            // context.
            Fact("scenes", string.Join(",", host.Mnemoscheme.Items.OfType<Ralvatix.SCADA.Core.Primitives.Scene2>()
                .Select(s => ((IPresentation)s.EmbeddedMnemoschemeLocator.Find(host.Mnemoscheme.Context)).Name)));
            // Embedded twice, the scene's scheme is listed once after the host's own.
            host.Mnemoscheme.Items.Add(new Ralvatix.SCADA.Core.Primitives.Scene2 { EmbeddedMnemoschemeLocator = host.Mnemoscheme.Items.OfType<Ralvatix.SCADA.Core.Primitives.Scene2>().First().EmbeddedMnemoschemeLocator });
            // The provider is asked by item id, tree id, node id and scheme name "H".
            Fact("stamps", string.Join(",", new MnemoschemeProvider().GetMnemoschemeAndScenesTimeStamps(item.Id, TaggedObjectPrimaryTree.TreeId, node.Id, "H").Select(info => info.Name)));
            // Grouped, a host child gets one band of the source's schemes that stand under it by the same relative names.
            ObjectTreeNode other = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj2", TaggedObject.Create());
            AddScheme(((TaggedObjectHolderTreeNode)other.AddTaggedObject("C1", TaggedObject.Create())).StoredObject, "S");
            var grouped = new MnemoschemeScenesRelation(host, new CreatePrimitivesOptions { GroupBy = true });
            grouped.AddBand(new MnemoschemePresentationCollection(new List<MnemoSchemePresentation> { scene }));
            // Obj1's node is the source, the grouped relation is placed, and Obj2 is the host
            // child; flattening relation, band and presentation gives full names.
            Fact("grouped", string.Join(",", Ralvatix.SCADA.Core.TransformMnemoschemeHelper.MakeTransformHostChildRelations((TaggedObjectHolderTreeNode)node,
                new[] { grouped }, new[] { (TaggedObjectHolderTreeNode)other }).SelectMany(relation => relation).SelectMany(band => band).Select(p => p.FullName)));
        }

        private void Toolbars(string folder, string file)
        {
            // The machine-wide and per-user settings folders of this host, pointed into the test folder.
            var host = Ralvatix.Tools.HostFramework.HostConfiguration.Instance;
            // The private settings path fields are pointed, by reflection, at folders named after
            // themselves inside the test folder.
            foreach (string name in new[] { "_globalSettingsPath", "_localSettingsPath" })
                typeof(Ralvatix.Tools.HostFramework.HostConfiguration).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(host, Path.Combine(folder, name));
            // The file name is the module name's file part plus ".Toolbars.config".
            string toolbars = Path.GetFileName(Ralvatix.Tools.HostFramework.HostConfiguration.GetModuleName()) + ".Toolbars.config";
            string global = host.GetGlobalSettingsFileName(toolbars, true);
            // The global folder may not exist yet, and WriteAllText needs it.
            Directory.CreateDirectory(Path.GetDirectoryName(global));
            File.WriteAllText(global, "<Customize version=\"1\" />");
            // The first Load copies the global file to the local settings, and the copied text is
            // recorded.
            Ralvatix.SCADA.Core.InterfaceProviderConfiguration.Load();
            string local = host.GetLocalSettingsFileName(toolbars, true);
            Fact("copied", File.ReadAllText(local));
            // Changing the global file and loading again shows whether an existing local copy is
            // replaced.
            File.WriteAllText(global, "<Customize version=\"2\" />");
            Ralvatix.SCADA.Core.InterfaceProviderConfiguration.Load();
            Fact("kept", File.ReadAllText(local));
        }

        /// <summary>
        /// A trouble group with a new Guid and the fixed name "Crossing" collects the troubles that
        /// a rule's Check writes when the rule is called directly rather than through the
        /// verification manager.
        /// </summary>
        private sealed class Troubles : Ralvatix.Tools.VerificationServices.TroubleGroup
        {
            public Troubles() : base(Guid.NewGuid()) { }

            public override string Name => "Crossing";
        }
    }
}
