/*
 * Drives the development environment through its real host, the way a user would, and checks the
 * outcome. Each test method runs one DevEnvHostRunner scenario through HostRunner.InDomain, most
 * of them inside UiThread.Run. It gets back a dictionary of named facts and compares them, joined
 * by Describe, with one expected string. Most scenarios go through RunInMainFrame: it writes a
 * host configuration into the test's temporary folder and creates an empty project P.krproj. It
 * then starts the host's message loop, runs the scenario from a one-shot timer once the main frame
 * is shown, and leaves through File / Exit. Modal dialogs raised on the way are answered by
 * ModalDriver steps, and private fields and internal types are reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The development environment as its host program starts it: the real ApplicationHost with the
    /// DevEnvApplication startup class and a UI, in an AppDomain of its own, on a window thread.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvTests : IDisposable
    {
        /// <summary>
        /// A folder of its own under the temp path for each test instance; xUnit makes a new
        /// instance per test, so every test writes its configuration, settings, project and backups
        /// into a fresh folder. The "N" format gives the Guid as 32 hex digits with no dashes or
        /// braces.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenv-" + Guid.NewGuid().ToString("N"));

        public DevEnvTests()
        {
            // Must exist before a scenario starts, because StartDevEnv writes DevEnv.config into
            // it and RunInMainFrame creates the project folder below it.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive, so the settings, project, new-project and backup folders the scenarios
            // made under it go too.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HostStartsOpensTheProjectOfTheCommandLineInTheProjectTreeAndExitsOnExit()
        {
            IDictionary<string, string> facts = null;
            // facts stays null until the domain returns; the scenario's own work happens in the
            // other domain, and only the dictionary comes back.
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.StartOpenAndExit(folder)));

            // init comes from StartDevEnv, exited and closed are recorded by RunInMainFrame after
            // the message loop ends, and the rest come from the scenario. If the scenario throws,
            // Describe appends its error fact, so the comparison fails with the exception text
            // shown.
            Assert.Equal("init=True opened=True nodes=P windows=1 firstMenu=File viewMenus=1 exited=True closed=True", Describe(facts, "init", "opened", "nodes", "windows", "firstMenu", "viewMenus", "exited", "closed"));
        }

        [Fact]
        public void SecondStartHandsItsProjectOver_SaveAllSavesIt_PlayRunsAndStopDesigns()
        {
            IDictionary<string, string> facts = null;
            // The scenario sets Port to 4444 before Save all; RunInMainFrame's after step reopens
            // the file once the host has exited, so savedPort shows what reached the disk.
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.RunCommands(folder)));

            Assert.Equal("sent=True received=True dirtyAfterSave=False addInDesign=True designAfterPlay=False addInRun=False designAfterStop=True scriptBrowser=True savedPort=4444",
                Describe(facts, "sent", "received", "dirtyAfterSave", "addInDesign", "designAfterPlay", "addInRun", "designAfterStop", "scriptBrowser", "savedPort"));
        }

        [Fact]
        public void AppliedProjectsFolderIsReadBack_RecentProjectsAndBackupPeriodFollowTheirRules()
        {
            // No UiThread.Run here: Settings starts the host with StartHost and only works with
            // configuration objects, without the main frame or its message loop.
            IDictionary<string, string> facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.Settings(folder));

            Assert.Equal(Path.Combine(folder, "projects"), facts["folderReadBack"]);
            // SetRecentProject is called with C, B, A, B in turn; the last B moves to the front
            // instead of appearing twice, giving B, then A, then C.
            Assert.Equal("B,A,C", facts["recent"]);
            // Periods 10, 3600, 3601 and 9 are set in that order: the first two read back as
            // given, while 3601 and 9 both read back as 10.
            Assert.Equal("10,3600,10,10", facts["periods"]);
        }

        [Fact]
        public void ProjectOpenedWithAutoBackupOnWritesItsBackup_RestoreFromBackupListsAndOpensIt()
        {
            IDictionary<string, string> facts = null;
            // The scenario itself waits up to 90 seconds for the first backup file, which is why
            // this run gets its own, larger argument.
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.AutoBackup(folder)), 150000);
            // Mono's file dialog keeps the Backup folder, which goes with this test, as its last one: a later test's file dialog would
            // open there and its domain could not be unloaded (README's Mono list).
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mono", "mwf_config"));

            // restored is the project's path with the test folder cut off, so it starts with the
            // separator; the expected text uses '/' separators.
            Assert.Equal("backup=P.krproj.backup1 listed=Item1,P.krproj.backup1 restored=/project/Backup/P.krproj Item1", Describe(facts, "backup", "listed", "restored"));
        }

        [Fact]
        public void LocationValidatorTakesAnAbsolutePathAndRefusesOthersWithTheirErrors()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.ValidateLocations(folder));

            // "True|" means valid and an empty error list: nothing follows the bar.
            Assert.Equal("True|", facts["absolute"]);
            Assert.Equal("False|The path must be written like /folder/name or \\\\Computer\\Share\\Folder.", facts["relative"]);
            // Only the failure is fixed for a blank path, not the wording of its message.
            Assert.StartsWith("False|", facts["empty"]);
        }

        [Fact]
        public void ProjectLockedWithAPasswordUnlocksWithIt_AWrongOneKeepsItLocked()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.LockAndUnlock(folder)));

            // afterWrong=False: a wrong password followed by Cancel leaves the project still
            // locked; afterRight=True: the right password unlocks it for the session.
            Assert.Equal("lockOffered=True locked=True unlockEnabled=True afterWrong=False afterRight=True", Describe(facts, "lockOffered", "locked", "unlockEnabled", "afterWrong", "afterRight"));
        }

        [Fact]
        public void ClosingAChangedSchemeAsks_NoDrops_CancelKeepsOpen_YesSaves()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.CloseChangedScheme(folder)));

            // afterNo is empty because the scheme was saved with no primitives, and No dropped R1.
            // afterYes shows R2 only, which was added after the editor reopened and saved by Yes.
            Assert.Equal("editorOpened=True afterNo= openAfterCancel=True afterYes=R2", Describe(facts, "editorOpened", "afterNo", "openAfterCancel", "afterYes"));
        }

        [Fact]
        public void ExportRtdbVerbWritesTheItemsTags_ImportRtdbBringsThemBack_OnlyInDesignMode()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.ExportAndImportRtdb(folder)));

            // boxes=2 is one completion box from the export plus one from the import. imported=5
            // shows the import restored the exported value over the 9 set after the export.
            Assert.Equal("exportInDesign=True file=True boxes=2 imported=5 exportInRun=False importInRun=False",
                Describe(facts, "exportInDesign", "file", "boxes", "imported", "exportInRun", "importInRun"));
        }

        [Fact]
        public void NewProjectDialogOffersTheBlankProjectWizard_CancelMakesNoProject()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.NewBlankProject(folder)));

            // OK is enabled once the blank wizard, a name and a location are given, but the dialog
            // is cancelled, so no project is open afterwards.
            Assert.Equal("okEnabled=True project=none", Describe(facts, "okEnabled", "project"));
        }

        [Fact]
        public void NewBlankProjectDialogsOkMakesAProjectWithTheSystemLibrary()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.NewBlankProjectOk(folder)));

            // The expected path matches what NewBlankProjectDialog types: name NewP under
            // folder/new. reopened proves the library item was written into the saved project
            // file.
            Assert.Equal("project=" + Path.Combine(folder, "new", "NewP.krproj") + " items=System library41:Library reopened=System library41:Library",
                Describe(facts, "project", "items", "reopened"));
        }

        [Fact]
        public void NewProjectDialogsDefaultsMakeAnItemWithOneExtensionInItsFolder_AnObjectIsAddedAndSaved()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.NewProjectWithDefaults(folder)));

            // file is the item's path relative to the projects folder: the dialog's defaults put
            // the item in folders named after it.
            Assert.Equal("file=Project item/Project item/Project item/Project item.kritem name=Project item saved=True",
                Describe(facts, "file", "name", "saved"));
        }

        [Fact]
        public void LibraryProjectCommandOpensTheDialogOnTheLibraryTemplate_OkAddsALibrary()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.NewLibraryProjectItem(folder)));

            Assert.Equal("selected=Project items/Library items=Library:Library", Describe(facts, "selected", "items"));
        }

        [Fact]
        public void CloseWithTheProjectTreeShowingAsksToSaveAndReturns()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.CloseProject(folder)));

            // selected is the text of the node chosen before File / Close, and boxes=1 is the
            // single save question, answered No.
            Assert.Equal("selected=Objects boxes=1 project=none", Describe(facts, "selected", "boxes", "project"));
        }

        [Fact]
        public void VerificationWindowListsTheTroublesOfAnObjectsVerify()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.VerifyIntoWindow(folder)));

            // groups shows the object path of the group and trouble the message for a tag whose
            // type was removed from the library.
            Assert.Equal("shown=True groups=Item1.Tank trouble=The type of tag NoType was not found.", Describe(facts, "shown", "groups", "trouble"));
        }

        [Fact]
        public void FixOfAReactionScriptTroubleOpensTheSchemeWithThePrimitiveSelected()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.FixScriptTrouble(folder)));

            // editorBefore=False makes sure that the editor opened by Fix is not one left over
            // from earlier steps.
            Assert.Equal("trouble=PrimitiveTrouble editorBefore=False editor=True selected=B1", Describe(facts, "trouble", "editorBefore", "editor", "selected"));
        }

        [Fact]
        public void ViewSettingsListsItsPages_AButtonAddedTakesItsCommandsState_AFolderChangedIsReadAgainAfterOk()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvHostRunner>(runner => runner.SettingsPages(folder)));

            // pages lists the settings tree in depth-first order; button gives the added command's
            // own state and its button's state, both False because no project is open.
            Assert.Equal("pages=Logging,Script editor,Folders,Environment,Menus and toolbars button=Close False/False folder=" + Path.Combine(folder, "projects"),
                Describe(facts, "pages", "button", "folder"));
        }

        /// <summary>
        /// Builds the comparison text: each requested name in order as name=value, separated by
        /// spaces, with ? for a fact that was never recorded. An error fact, when present, is
        /// appended last. For example, names init and exited with facts {init=True} give "init=True
        /// exited=?".
        /// </summary>
        internal static string Describe(IDictionary<string, string> facts, params string[] names)
        {
            return string.Join(" ", names.Concat(facts.ContainsKey("error") ? new[] { "error" } : new string[0])
                .Select(name => name + "=" + (facts.ContainsKey(name) ? facts[name] : "?")));
        }
    }

    /// <summary>
    /// Scenarios that run inside the test's AppDomain. Each public method starts the host, acts and
    /// records facts with Fact, then returns Facts to HostRunner. The protected helpers reach host
    /// internals through reflection and answer modal dialogs through ModalDriver.
    /// </summary>
    public class DevEnvHostRunner : HostRunner
    {
        /// <summary>The item's Verify verb with scripts compiled: they compile against the product's assemblies in the local settings folder (as in SCADACoreTests), when the verify options say so.</summary>
        protected static void VerifyCompilingScripts(object item)
        {
            // Script compilation looks for the product's assemblies in the local settings folder,
            // so that folder is created and filled before Verify runs.
            string settings = HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            // Every Ralvatix.*.dll beside the test assemblies is copied; overwrite is true, so a
            // second call in the same domain does not fail on files already there.
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Ralvatix.*.dll"))
                File.Copy(dll, Path.Combine(settings, Path.GetFileName(dll)), true);
            // A static switch: it stays on for the rest of this AppDomain, so later verifications
            // in the same domain also compile scripts.
            Ralvatix.Tools.VerificationServices.TroubleManager.DoScriptsCompilation = true;
            // Verify first shows its options form; the step accepts it with OK so that the
            // verification runs.
            ModalDriver.Run(() => Ralvatix.Tools.ViewControllers.ViewController.GetViewController(item).DoVerb(Ralvatix.Tools.ViewControllers.ViewController.VerifyVerbId),
                ModalDriver.On("VerificationOptionsForm", options => options.DialogResult = DialogResult.OK));
        }

        /// <summary>Loads plug-ins of DevEnv's host configuration after the start, running their initializers as ApplicationHost does.</summary>
        protected static void PlugIn(params string[] names)
        {
            // The host keeps its assembly list in a private instance field; it is read and
            // replaced by reflection, with the new names appended after the configured ones.
            var vital = typeof(HostConfiguration).GetField("_vitalAssemblies", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The configuration is updated before any assembly loads, so each plug-in is already
            // listed when its initializer runs.
            vital.SetValue(HostConfiguration.Instance, ((string[])vital.GetValue(HostConfiguration.Instance)).Concat(names).ToArray());
            foreach (string name in names)
            {
                // Each plug-in must be a file named <name>.dll in the domain's base directory.
                var assembly = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"));
                // Only attributes declared on the assembly itself are read (inherit is false).
                // Each one names a factory type that is created and initialized in declaration
                // order.
                foreach (AssemblyInitializerAttribute attribute in assembly.GetCustomAttributes(typeof(AssemblyInitializerAttribute), false))
                    ((Ralvatix.Tools.IInitializable)assembly.CreateInstance(attribute.FactoryType)).Initialize();
            }
        }

        /// <summary>
        /// Walks a tree depth-first, each node before its children. For root A with children B and
        /// C, where C has child D, it yields A, B, C, D. It is lazy, so the tree must not change
        /// while the result is being enumerated.
        /// </summary>
        protected static IEnumerable<System.Windows.Forms.TreeNode> AllNodes(System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (System.Windows.Forms.TreeNode node in nodes)
            {
                yield return node;
                foreach (System.Windows.Forms.TreeNode child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        protected static void Pump(int milliseconds)
        {
            // The end time is taken once, in UTC; messages are processed about every 20 ms until
            // it passes, so a 500 ms call makes roughly 25 passes.
            for (DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds); DateTime.UtcNow < end; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
        }

        internal static bool StartDevEnv(string folder)
        {
            // A configuration of its own in the test folder. Its settingsPath points to
            // folder/settings, so the host's settings stay inside the test folder.
            string config = Path.Combine(folder, "DevEnv.config");
            // startupType makes DevEnvApplication the program the host runs, and isUIEnable turns
            // the UI on. The assemblies element lists what the host loads at start, in order.
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""DevEnvTest"" groupNameFull=""DevEnv test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""true"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.SCADA.Devenv.DevEnvApplication, Ralvatix.SCADA.DevEnv"">
    <assemblies>
      <add name=""Ralvatix.Tools.Scripting"" />
      <add name=""Ralvatix.DataBase"" />
      <add name=""Ralvatix.SCADA.DevEnv"" />
      <add name=""Ralvatix.ObjectModel"" />
      <add name=""Ralvatix.ObjectModel.AlarmService"" />
      <add name=""Ralvatix.GraphicEngine.Manager"" />
      <add name=""Ralvatix.GraphicEngine.Primitives"" />
      <add name=""Ralvatix.SCADA.Core"" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            // The configuration has to exist before ApplicationHost is built, because the host
            // reads it from HostConfiguration.Instance.
            HostConfiguration.Create(config);
            // Init's result is returned as is; RunInMainFrame records it as the init fact and
            // stops the scenario if it is false.
            return new ApplicationHost("", "", true, 30, 30, "", false).Init();
        }

        /// <summary>
        /// Same depth-first walk as AllNodes, over child controls; the starting control itself is
        /// not yielded.
        /// </summary>
        protected static IEnumerable<Control> AllControls(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>The first window of a project tree view type (ProjectTreeView, LibrariesTreeView), as ProjectTreeViewBase lists it.</summary>
        protected static Ralvatix.InterfaceProvider.Interfaces.IWnd ProjectWindow(string view = "ProjectTreeView")
        {
            // Expects at least one window of that view type to be listed already; the first one is
            // taken.
            return ProjectWindows(view)[0] as Ralvatix.InterfaceProvider.Interfaces.IWnd;
        }

        /// <summary>The windows of a project tree view type, as ProjectTreeViewBase lists them.</summary>
        protected static System.Collections.IList ProjectWindows(string view = "ProjectTreeView")
        {
            // ProjectTreeViewBase keeps a private static dictionary from view Type to the list of
            // its open windows; the types are internal, so they are looked up by name in DevEnv's
            // assembly.
            var windows = (System.Collections.IDictionary)typeof(DevEnvApplication).Assembly.GetType("Ralvatix.SCADA.Devenv.Views.ProjectTreeViewBase")
                .GetField("_activeWindowsTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // The view name is appended to the Views namespace: the default gives
            // Ralvatix.SCADA.Devenv.Views.ProjectTreeView.
            return (System.Collections.IList)windows[typeof(DevEnvApplication).Assembly.GetType("Ralvatix.SCADA.Devenv.Views." + view)];
        }

        public string[] StartOpenAndExit(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The command line is passed as the host passes it, program name first, then the
                // project file.
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // The project counts as opened only if the instance is the same file as the one
                // created by RunInMainFrame.
                Fact("opened", Project.Instance != null && Project.Instance.FileName == file);
                // The project window (ProjectTreeView, opened with the main frame) and the nodes of its tree.
                Fact("nodes", string.Join(",", AllControls(ProjectWindow().Control).OfType<TreeView>().SelectMany(tree => tree.Nodes.Cast<TreeNode>()).Select(node => node.Text)));
                // Opening the project showed the project window again: the open one is reused.
                Fact("windows", ProjectWindows().Count);
                // The program, initialized first as its host lists it, leads the bar; the program's View group and the scheme
                // editor's zoom group (its own id) share one View menu.
                var menus = Shell.Instance.BarManager.MainMenu.Items.Cast<TD.SandBar.ToolbarItemBase>().Select(item => item.Text).ToList();
                // Taken from the main menu in order; the expected value is File.
                Fact("firstMenu", menus[0]);
                // Counts menus by their text, so one means the two View groups were merged.
                Fact("viewMenus", menus.Count(text => text == "View"));
            });
        }

        public string[] RunCommands(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // A second start hands its command line over the IPC receiver; it arrives on the UI thread.
                Fact("sent", CommandLineReceiverSend(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file }));
                // Up to 50 passes of 100 ms, about 5 seconds, processing messages until the
                // handed-over command line has opened the project.
                for (int i = 0; i < 50 && Project.Instance == null; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                Fact("received", Project.Instance != null && Project.Instance.FileName == file);
                // Changing Port makes the project dirty, so Save all has something to write, and
                // the after step can check that 4444 reached the file.
                Project.Instance.Port = 4444;
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("dirtyAfterSave", Project.Instance.IsDirty);
                // ProjectViewController2's "Add new item" verb, registered for Project by the DevEnv initializer.
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(Project.Instance);
                // Single throws unless exactly one of the new-item verbs has this id, so the verb
                // being missing fails the scenario with an error.
                var addNewItem = controller.GetNewCommandVerbs().Single(verb => verb.Id == new Guid("{ED020146-5E4F-443c-8486-194F9A4AE3E8}"));
                Fact("addInDesign", controller.IsVerbEnabled(addNewItem));
                // Play leaves design mode and Stop returns to it; each state is recorded right
                // after its command.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                Fact("designAfterPlay", Project.Instance.IsDesignMode);
                Fact("addInRun", controller.IsVerbEnabled(addNewItem));
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                Fact("designAfterStop", Project.Instance.IsDesignMode);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewShowScriptBrowserCommandId);
                Fact("scriptBrowser", Application.OpenForms.Count > 0);
            }, file =>
            {
                // Runs after the host's loop has ended. The saved file is opened afresh and
                // disposed, so the read port comes from the disk, not from the edited instance.
                Project.Open(file);
                Fact("savedPort", Project.Instance.Port);
                Project.Instance.Dispose();
            });
        }

        /// <summary>
        /// 050's server-error window in a shell main frame: an error published by the project's remote
        /// error publisher opens it and is listed.
        /// </summary>
        public string[] PublishServerError(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // RemoteErrorsForm is not public; it is found by name in the runtime client's
                // assembly, and its static Initialize is called with no target.
                Type errorsForm = typeof(Ralvatix.SCADA.RuntimeClient.RuntimeClientApplication).Assembly.GetType("Ralvatix.SCADA.RuntimeClient.RemoteErrorsForm");
                errorsForm.GetMethod("Initialize").Invoke(null, null);
                // This runner is passed as the sender; publishing happens here, and the form is
                // expected to appear only after messages are processed.
                Ralvatix.ObjectModel.Server.RemoteErrorPublisher.Publish(this, new InvalidOperationException("Server lost"));
                Form errors = null;
                // Up to 50 passes of 50 ms, about 2.5 seconds, until a form of exactly that type
                // is open.
                for (int i = 0; i < 50 && errors == null; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                    errors = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType() == errorsForm);
                }
                Fact("shown", errors != null);
                // The form's private m_messages list is read. Each entry's public Error field
                // holds the published exception, and its Message is recorded.
                var messages = (System.Collections.IEnumerable)errors.GetType().GetField("m_messages", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(errors);
                Fact("listed", string.Join(",", messages.Cast<object>().Select(message => ((Exception)message.GetType().GetField("Error").GetValue(message)).Message)));
            });
        }

        /// <summary>A rectangle added to a scheme's or group's items, with a reaction Start whose script is <paramref name="code"/>.</summary>
        protected static Ralvatix.GraphicEngine.Primitives.Rectangle AddScriptedRectangle(Ralvatix.GraphicEngine.PrimitiveCollection items, string name, string code)
        {
            var rectangle = new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = name };
            // The rectangle joins the collection before its reaction is added; the reaction's
            // script is the code string, stored unchanged.
            items.Add(rectangle);
            rectangle.Reactions.Add(new Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction { Name = "Start", Algorithm = new Ralvatix.GraphicEngine.Algorithms.AlgorithmUserScript { Expression = code } });
            return rectangle;
        }

        protected static Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation AddScheme(string name)
        {
            // Always named Item1 and added to the open project, so Project.Instance must be set
            // before the call.
            var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // A tagged object Obj1 under the root of the item's primary tree; the scheme is
            // created for its stored object.
            var node = (Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode)Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(
                item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", Ralvatix.ObjectModel.TaggedObject.Create());
            // The mnemoscheme wizard is picked by its class name among the presentation wizards;
            // First throws if no such wizard is registered.
            var wizard = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard");
            return (Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)wizard.AddItem(name, node.StoredObject);
        }

        /// <summary>047's project verbs (ProjectViewController, as 048's ProjectViewController2 registers it for Project) through their password dialogs.</summary>
        public string[] LockAndUnlock(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(Project.Instance);
                // The protection service is taken from the project; its flags show the state after
                // each verb.
                var service = (Ralvatix.Tools.IProtectionService)Project.Instance.GetService(typeof(Ralvatix.Tools.IProtectionService));
                // Writes text into a dialog's text box that is reached through the private field
                // of that name.
                Action<Form, string, string> type = (form, box, text) => ModalDriver.Field<TextBox>(form, box).Text = text;
                // The lock verb is offered on the tasks menu of an unprotected project.
                Fact("lockOffered", controller.GetTasksCommandVerbs().Any(verb => verb.Id == Ralvatix.SCADA.Core.ViewControllers.ProjectViewController.LockVerbId && controller.IsVerbEnabled(verb)));
                // The same password goes into both boxes, so the new-password dialog accepts it
                // when OK is clicked.
                ModalDriver.Run(() => controller.DoVerb(Ralvatix.SCADA.Core.ViewControllers.ProjectViewController.LockVerbId),
                    ModalDriver.On<Ralvatix.Tools.UIBlocks.InputNewPasswordDialog>(dialog =>
                    {
                        type(dialog, "m_newPasswordTextBox", "secret");
                        type(dialog, "m_confirmPasswordTextBox", "secret");
                        ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                    }));
                Fact("locked", service.IsProtected);
                // Single throws unless the unlock verb is listed exactly once.
                Fact("unlockEnabled", controller.IsVerbEnabled(controller.GetTasksCommandVerbs().Single(verb => verb.Id == Ralvatix.SCADA.Core.ViewControllers.ProjectViewController.UnlockVerbId)));
                // A wrong password: the dialog says so and stays; cancelled, the project stays locked.
                ModalDriver.Run(() => controller.DoVerb(Ralvatix.SCADA.Core.ViewControllers.ProjectViewController.UnlockVerbId),
                    ModalDriver.On<Ralvatix.Tools.UIBlocks.InputPasswordDialog>(dialog =>
                    {
                        type(dialog, "m_newPasswordTextBox", "wrong");
                        ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                    }),
                    ModalDriver.Answer(DialogResult.OK),
                    ModalDriver.On<Ralvatix.Tools.UIBlocks.InputPasswordDialog>(dialog => dialog.DialogResult = DialogResult.Cancel));
                Fact("afterWrong", service.IsTemporaryUnlocked);
                // Here one step is enough: the right password closes the dialog without a message.
                ModalDriver.Run(() => controller.DoVerb(Ralvatix.SCADA.Core.ViewControllers.ProjectViewController.UnlockVerbId),
                    ModalDriver.On<Ralvatix.Tools.UIBlocks.InputPasswordDialog>(dialog =>
                    {
                        type(dialog, "m_newPasswordTextBox", "secret");
                        ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                    }));
                Fact("afterRight", service.IsTemporaryUnlocked);
                // Saved, so the exit asks nothing.
                Project.Instance.Save();
            });
        }

        /// <summary>048's scheme view controller: Edit opens the editor; closing a changed scheme asks Yes/No/Cancel.</summary>
        public string[] CloseChangedScheme(string folder)
        {
            // Every step runs on the scheme's view controller; Project.Instance.Save before exit
            // keeps the File / Exit of RunInMainFrame free of a save question.
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                // The scheme is saved with no primitives, and that empty state is what the No
                // answer should leave behind.
                scheme.Save();
                Project.Instance.Save();
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                // Opens the editor with the scheme's default verb, then adds a rectangle so the
                // scheme has a change; it returns the editor window, or null if none is open.
                Func<string, Ralvatix.InterfaceProvider.Interfaces.IWnd> editWith = name =>
                {
                    controller.DoVerb(controller.DefaultVerb);
                    scheme.Mnemoscheme.Items.Add(new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = name });
                    return Shell.Instance.GetWnd(scheme);
                };
                // Reads the primitive names after ResetAllReferences; as the expected facts show,
                // this gives the state last saved rather than the edited one.
                Func<string> stored = () =>
                {
                    scheme.ResetAllReferences();
                    return string.Join(",", scheme.Mnemoscheme.Items.Cast<Ralvatix.GraphicEngine.Primitive>().Select(p => p.Name));
                };
                var window = editWith("R1");
                Fact("editorOpened", window != null);
                // Closing a changed scheme asks a question; No closes it without saving.
                ModalDriver.Run(() => window.Close(), ModalDriver.Answer(DialogResult.No));
                Fact("afterNo", stored());
                window = editWith("R2");
                // Cancel keeps the editor, so the same window is closed again below, this time
                // with Yes.
                ModalDriver.Run(() => window.Close(), ModalDriver.Answer(DialogResult.Cancel));
                Fact("openAfterCancel", Shell.Instance.GetWnd(scheme) != null);
                ModalDriver.Run(() => window.Close(), ModalDriver.Answer(DialogResult.Yes));
                Fact("afterYes", stored());
                Project.Instance.Save();
            });
        }

        /// <summary>ProjectViewController2's Export and Import RTDB verbs over the project's local items, each ending with its box.</summary>
        public string[] ExportAndImportRtdb(string folder)
        {
            // The scenario needs a library with a tag type, and an item whose object has a tag of
            // that type, so the export has a value to write.
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                // Tag type Analog with one attribute, Value, of type Single; the tag T1 below uses
                // it.
                var typeNode = new Ralvatix.ObjectModel.Trees.TagDescriptorTypeTreeNode("Analog", new Ralvatix.ObjectModel.TagManaging.TagDescriptorType());
                library.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
                typeNode.StoredObject.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Value", Ralvatix.Tools.AttributeValue.TypeCode.Single));
                var node = (Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode)Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(
                    item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", Ralvatix.ObjectModel.TaggedObject.Create());
                node.StoredObject.TagDescriptors.Add(new Ralvatix.ObjectModel.TagManaging.TagDescriptor("T1", typeNode.StoredObject));
                // Saved, then a value the item has not saved yet: the export writes the whole item all the same.
                Project.Instance.Save();
                // 5 is set after the save, so the file written by the export can only contain 5 if
                // it writes the item as it is in memory.
                node.DataAccess.SetValue("T1", "Value", new Ralvatix.Tools.AttributeValue(5f));

                // ProjectViewController2's verb ids (the class is internal).
                Guid exportRtdb = new Guid("{55E4E20D-AF83-49d4-BE83-F3C5D3FAF7FF}"), importRtdb = new Guid("{E98FCBDE-785D-4e30-B89E-3341FD3B320B}");
                // The project node of the project window, selected; the shell's UI update (as before a context menu) puts the tree's builder in its controller's context.
                var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
                // The project's root node is selected before the UI update, so the controller
                // taken from its tag is the one that has its context.
                tree.SelectedNode = tree.Nodes[0];
                Shell.Instance.ForcedUIUpdate();
                var controller = ((Ralvatix.Tools.ViewControllers.Trees.TreeNodeViewControllerTag)tree.Nodes[0].Tag).Controller;
                // Offered verbs: the context menu lists the enabled ones.
                Func<Guid, bool> enabled = id => controller.GetTasksCommandVerbs().Any(verb => verb.Id == id);
                Fact("exportInDesign", enabled(exportRtdb));
                // Each verb runs in LongProcessUI2 and ends with its completion box.
                int boxes = ModalDriver.Run(() => controller.DoVerb(exportRtdb), ModalDriver.Answer(DialogResult.OK));
                // The export file is named after the item and written beside the project file.
                Fact("file", File.Exists(Path.Combine(Path.GetDirectoryName(file), "Item1.rtdb")));
                // 9 is set between export and import; reading 5 afterwards proves the import
                // replaced it with the exported value.
                node.DataAccess.SetValue("T1", "Value", new Ralvatix.Tools.AttributeValue(9f));
                boxes += ModalDriver.Run(() => controller.DoVerb(importRtdb), ModalDriver.Answer(DialogResult.OK));
                Fact("boxes", boxes);
                Fact("imported", node.DataAccess.GetValue("T1", "Value").AsSingle);
                // Design mode is turned off directly, to check the verbs in run mode, and turned
                // back on before the final save.
                Project.Instance.IsDesignMode = false;
                Fact("exportInRun", enabled(exportRtdb));
                Fact("importInRun", enabled(importRtdb));
                Project.Instance.IsDesignMode = true;
                Project.Instance.Save();
            });
        }

        /// <summary>File / New blank project: the dialog lists the project wizards; the blank one with a name and a location can be accepted.</summary>
        public string[] NewBlankProject(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The dialog is filled in by NewBlankProjectDialog; this callback only reads the
                // OK button's state and cancels.
                NewBlankProjectDialog(folder, dialog =>
                {
                    Fact("okEnabled", ModalDriver.Field<Button>(dialog, "m_OKButton").Enabled);
                    dialog.DialogResult = DialogResult.Cancel;
                });
                // Records none when no project is open, otherwise its file name.
                Fact("project", Project.Instance == null ? "none" : Project.Instance.FileName);
            });
        }

        /// <summary>File / New blank project: the blank wizard chosen, the name NewP and the location folder/new typed, then <paramref name="close"/>.</summary>
        protected static void NewBlankProjectDialog(string folder, Action<Form> close)
        {
            // The blank-project wizard is found by its class name among the new-project wizards;
            // its Category selects it in the dialog.
            var blank = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewProjectWizard.WizardCategory).First(wizard => wizard.GetType().Name == "NewBlankProjectWizard");
            ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCreateBlankProjectCommandId),
                ModalDriver.On("AddNewProjectForm", dialog =>
                {
                    // SelectWizard is called by reflection on the form; the name and the location
                    // are typed only after it, into the boxes of the wizard now selected.
                    dialog.GetType().GetMethod("SelectWizard").Invoke(dialog, new object[] { blank.Category });
                    ModalDriver.Field<TextBox>(dialog, "m_projectNameText").Text = "NewP";
                    ModalDriver.Field<TextBox>(dialog, "m_locationText").Text = Path.Combine(folder, "new");
                    // The caller decides how the dialog ends: clicking OK or setting DialogResult.
                    close(dialog);
                }));
        }

        /// <summary>File / New blank project, OK: the new project takes the system library from the shared items folder (as installed from bin/).</summary>
        public string[] NewBlankProjectOk(string folder)
        {
            // The path the dialog should produce from NewP and folder/new; the after step reopens
            // it.
            string project = Path.Combine(folder, "new", "NewP.krproj");
            // Defined outside both phases, so the check inside the host and the one after the
            // reopen use the same format, name:type.
            Func<string> items = () => string.Join(",", Project.Instance.ProjectItems.Select(item => item.Name + ":" + item.ProjectItemType));
            return RunInMainFrame(folder, file =>
            {
                // The new project takes its shared items from the global settings path, so they
                // are copied there from the SharedProjectItems folder beside the Project assembly
                // first.
                string shared = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, "SharedProjectItems");
                Directory.CreateDirectory(shared);
                foreach (string item in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(Project).Assembly.Location), "SharedProjectItems")))
                    File.Copy(item, Path.Combine(shared, Path.GetFileName(item)));
                NewBlankProjectDialog(folder, dialog => ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton")));
                Fact("project", Project.Instance == null ? "none" : Project.Instance.FileName);
                Fact("items", items());
                // Saved, so the after step can read the items back from the file and the exit asks
                // nothing.
                Project.Instance.Save();
            }, file =>
            {
                // Runs after the host has exited; opening the file and then disposing the project
                // leaves no open project behind.
                Project.Open(project);
                Fact("reopened", items());
                Project.Instance.Dispose();
            });
        }

        /// <summary>File / New project with the dialog's defaults (the project item wizard, both folder boxes checked) under the projects folder, OK; an object added, Save all.</summary>
        public string[] NewProjectWithDefaults(string folder)
        {
            string projects = Path.Combine(folder, "projects");
            return RunInMainFrame(folder, file =>
            {
                // Applying the projects folder first makes the new-project dialog offer a location
                // under it, which the file fact below relies on.
                new Ralvatix.SCADA.Devenv.Settings.FoldersGlobalConfigurationItem { ProjectsFolder = projects }.ApplyChanges();
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCreateBlankProjectCommandId),
                    ModalDriver.On("AddNewProjectForm", dialog => ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"))));
                // Single throws unless the new project has exactly one normal item.
                var item = Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single(i => i.ProjectItemType == ProjectItemType.Normal);
                // Cuts off the projects folder and one separator: "<projects>/Project item/…"
                // becomes "Project item/…".
                Fact("file", item.FileName.Substring(projects.Length + 1));
                Fact("name", item.Name);
                Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode,
                    "Obj1", Ralvatix.ObjectModel.TaggedObject.Create());
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                // Both conditions must hold: the item's file exists and the project has no unsaved
                // change.
                Fact("saved", File.Exists(item.FileName) && !Project.Instance.IsDirty);
            });
        }

        /// <summary>File / Library project over the open project: the template the dialog opens on, then OK.</summary>
        public string[] NewLibraryProjectItem(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCreateLibraryProjectItemCommandId),
                    ModalDriver.On("AddNewProjectForm", dialog =>
                    {
                        // Recorded while the dialog is open: the path of the template it opened
                        // on, before OK is clicked.
                        Fact("selected", ModalDriver.Field<Ralvatix.Tools.UIBlocks.NewObjectControl>(dialog, "m_newObjectControl").SelectedNewObject.Path);
                        ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                    }));
                Fact("items", string.Join(",", Project.Instance.ProjectItems.Select(item => item.Name + ":" + item.ProjectItemType)));
                Project.Instance.Save();
            });
        }

        /// <summary>File / Close of a changed project with an item's folder selected in the project tree, the save question answered No.</summary>
        public string[] CloseProject(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // A new item makes the project changed, so File / Close asks to save.
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Item1", ProjectItemType.Normal));
                var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
                // The tree is filled after messages are processed, so the loop waits until the
                // project node has at least one child.
                ModalDriver.PumpUntil(() => tree.Nodes.Count > 0 && tree.Nodes[0].Nodes.Count > 0);
                // A folder of the item selected (Mono's tree forgets a selected node only when that node itself is removed).
                tree.Nodes[0].Nodes[0].Expand();
                // The item node is expanded and its last child selected.
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Last();
                Fact("selected", tree.SelectedNode.Text);
                // boxes counts the dialogs answered during Close: the save question, answered No.
                Fact("boxes", ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId), ModalDriver.Answer(DialogResult.No)));
                // The property window shown, the libraries window active, then the project window again: the property window asks its emptied tree for the selected nodes.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewPROPERTYCommandId);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewCreateLibraryEditorCommandId);
                ProjectWindow("LibrariesTreeView").Activate();
                ProjectWindow().Activate();
                Fact("project", Project.Instance == null ? "none" : Project.Instance.FileName);
            });
        }

        /// <summary>047's script trouble of a scheme's reaction (Verify verb of the scheme, scripts compiled), fixed: 048's scheme controller opens the editor, the primitive selected.</summary>
        public string[] FixScriptTrouble(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // A scheme with one rectangle B1 whose Start reaction has a script that does not
                // compile.
                var scheme = AddScheme("S1");
                AddScriptedRectangle(scheme.Mnemoscheme.Items, "B1", "undefinedName = 1;");
                scheme.Save();
                Project.Instance.Save();
                // Verify runs with scripts compiled, so the compile error becomes a trouble.
                VerifyCompilingScripts(scheme);
                // The compile trouble of the button's reaction script.
                var trouble = Ralvatix.Tools.VerificationServices.VerificationManager.Instance.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                    .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).First(t => t.Details.Contains(".Reaction.Start"));
                Fact("trouble", trouble.GetType().Name);
                Fact("editorBefore", Shell.Instance.GetWnd(scheme) != null);
                trouble.Fix();
                var window = Shell.Instance.GetWnd(scheme);
                Fact("editor", window != null);
                // The editor's control is cast to the scheme control; its host is only taken when
                // it is a HostOnControlDesign, otherwise selected reads none.
                var host = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)window.Editor).Mnemoscheme.Host as Ralvatix.GraphicEngine.HostOnControlDesign;
                Fact("selected", host == null || host.Selected == null ? "none" : host.Selected.Name);
                Project.Instance.Save();
            });
        }

        /// <summary>View / Verification window, then the Verify verb of an object whose tag type is gone: the window lists the trouble.</summary>
        public string[] VerifyIntoWindow(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var types = library.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TagDescriptorTypeTree.TreeId).RootNode;
                // The tag type node is added, the tag is created against its type, and then the
                // node is removed, so the tag's type can no longer be found.
                var gone = new Ralvatix.ObjectModel.Trees.TagDescriptorTypeTreeNode("Gone", new Ralvatix.ObjectModel.TagManaging.TagDescriptorType());
                types.Nodes.Add(gone);
                var node = (Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode)Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(
                    item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", Ralvatix.ObjectModel.TaggedObject.Create());
                node.StoredObject.TagDescriptors.Add(new Ralvatix.ObjectModel.TagManaging.TagDescriptor("NoType", gone.StoredObject));
                types.Nodes.Remove(gone);
                Project.Instance.Save();

                // The verification window is opened before Verify, so the troubles are listed in
                // it.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewCreateVerificationWindowCommandId);
                // Verify first asks its options in a dialog.
                ModalDriver.Run(() => Ralvatix.Tools.ViewControllers.ViewController.GetViewController(node).DoVerb(Ralvatix.Tools.ViewControllers.ViewController.VerifyVerbId),
                    ModalDriver.On("VerificationOptionsForm", options => options.DialogResult = DialogResult.OK));
                // The viewer and its two grids are private fields, reached by name.
                var viewer = ModalDriver.Field<Control>(Ralvatix.SCADA.Devenv.Views.VerificationView.Instance, "m_troublesViewerControl");
                var groups = ModalDriver.Field<DataGridView>(viewer, "m_troubleGroupGrid");
                var troubles = ModalDriver.Field<DataGridView>(viewer, "m_troubleGrid");
                // Rows appear only after messages are processed, so the loop waits for them before
                // anything is read.
                ModalDriver.PumpUntil(() => groups.RowCount > 0);
                Fact("shown", viewer.Visible);
                // Column 1 of each row is recorded, joined by commas.
                Fact("groups", string.Join(",", Enumerable.Range(0, groups.RowCount).Select(row => groups[1, row].Value)));
                // The group clicked: its troubles are listed.
                groups.Rows[0].Selected = true;
                ModalDriver.PumpUntil(() => troubles.RowCount > 0);
                Fact("trouble", string.Join(",", Enumerable.Range(0, troubles.RowCount).Select(row => troubles[1, row].Value)));
            });
        }

        private static object Create(string typeName)
        {
            // nonPublic is true, so types with a non-public parameterless constructor can be
            // created too; the type is looked up by name in DevEnv's assembly.
            return Activator.CreateInstance(typeof(DevEnvApplication).Assembly.GetType(typeName), true);
        }

        public string[] Settings(string folder)
        {
            // Starts the host without its message loop; the settings below only need the
            // configuration.
            StartHost(folder, "DevEnvSettings", "Ralvatix.Tools");
            var item = new Ralvatix.SCADA.Devenv.Settings.FoldersGlobalConfigurationItem { ProjectsFolder = Path.Combine(folder, "projects") };
            item.ApplyChanges();
            // A fresh instance reads the folder from the configuration, not from the item applied
            // above.
            Fact("folderReadBack", new Ralvatix.SCADA.Devenv.Settings.FoldersGlobalConfigurationItem().ProjectsFolder);

            // Recent projects are kept by an internal class, reached through reflection by method
            // and property names.
            object recent = Create("Ralvatix.SCADA.Devenv.Settings.LastOpenedProjectFolder");
            foreach (string name in new[] { "C", "B", "A", "B" })
                recent.GetType().GetMethod("SetRecentProject").Invoke(recent, new object[] { name });
            Fact("recent", string.Join(",", new[] { "RecentProject1", "RecentProject2", "RecentProject3" }.Select(p => recent.GetType().GetProperty(p).GetValue(recent))));

            object backup = Create("Ralvatix.SCADA.Devenv.Settings.AutoBackupProjectConfigurationSection");
            var periods = new List<string>();
            foreach (int period in new[] { 10, 3600, 3601, 9 })
            {
                // Each period is set with autosave on and read back from SavingPeriod as a string,
                // one after another on the same object.
                backup.GetType().GetMethod("SetAutosaveBackupSettings").Invoke(backup, new object[] { true, period });
                periods.Add((string)backup.GetType().GetProperty("SavingPeriod").GetValue(backup));
            }
            Fact("periods", string.Join(",", periods));
            // Returns the facts directly: no main frame was started, so there is no exit step.
            return Facts;
        }

        /// <summary>
        /// View / Settings...: on Menus and toolbars the File toolbar takes a button of Close (disabled: no project is open), on
        /// Folders a projects folder is typed, then OK and Yes. A new settings form, the folders item registered again as a new
        /// start does, shows the folder read back from the configuration.
        /// </summary>
        public string[] SettingsPages(string folder)
        {
            // The Folders page is found by its control's class name and is expected to hold
            // exactly one TextBox.
            Func<Form, TextBox> foldersBox = dialog => ((Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.PropertySheetsDialog)dialog).PropertySheetContainerControl
                .PropertySheets.First(page => page.GetType().Name == "FoldersSettingsControl").Controls.OfType<TextBox>().Single();
            return RunInMainFrame(folder, file =>
            {
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewShowSettingsEditorFormCommandId),
                    ModalDriver.On<Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.PropertySheetsDialog>(dialog =>
                    {
                        // The settings tree is walked depth-first, so page names come in the order
                        // the tree shows them.
                        var pages = AllNodes(dialog.PropertySheetContainerControl.PropertySheetTree.Nodes).ToList();
                        Fact("pages", string.Join(",", pages.Select(node => node.Text)));
                        // The last page in that order is selected, so the Menus and toolbars
                        // control is created before it is looked for.
                        dialog.PropertySheetContainerControl.PropertySheetTree.SelectedNode = pages.Last();
                        var page = dialog.PropertySheetContainerControl.PropertySheets.OfType<Ralvatix.InterfaceProvider.Settings.ShellSettingsControl>().Single();
                        var bars = ModalDriver.Field<TreeView>(page, "treeBars");
                        var commands = ModalDriver.Field<TreeView>(page, "_treeCommands");
                        // The File toolbar is picked under the Toolbars node and the Close command
                        // under the File node, so nodes with the same text elsewhere are not
                        // taken.
                        bars.SelectedNode = AllNodes(bars.Nodes).First(node => node.Text == "File" && node.Parent?.Text == "Toolbars");
                        commands.SelectedNode = AllNodes(commands.Nodes).First(node => node.Text == "Close" && node.Parent?.Text == "File");
                        ModalDriver.Field<Button>(page, "btnAddCommand").PerformClick();
                        foldersBox(dialog).Text = Path.Combine(folder, "projects");
                        // OK asks a question that the next step answers Yes.
                        ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                    }),
                    ModalDriver.Answer(DialogResult.Yes));
                // Half a second of messages so the bars are rebuilt before the new button is read.
                Pump(500);
                // The added button is taken as the last item of the File toolbar.
                var button = Shell.Instance.BarManager.GetToolBars().First(bar => bar.Text == "File").Items.Cast<TD.SandBar.ToolbarItemBase>().Last();
                // The button's tag holds its command; the command's enabled state and the button's
                // own are recorded together.
                Fact("button", ((Command)button.Tag).Text + " " + ((Command)button.Tag).Enabled + "/" + button.Enabled);
                // The folders item is registered again, as a new start would, so the next settings
                // form reads the folder anew from the configuration.
                GlobalConfiguration.RegisterItem(typeof(Ralvatix.SCADA.Devenv.Settings.FoldersGlobalConfigurationItem), Ralvatix.SCADA.Devenv.Settings.FoldersGlobalConfigurationItem.Create);
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewShowSettingsEditorFormCommandId),
                    ModalDriver.On<Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.PropertySheetsDialog>(dialog =>
                    {
                        Fact("folder", foldersBox(dialog).Text);
                        dialog.DialogResult = DialogResult.Cancel;
                    }));
            });
        }

        public string[] ValidateLocations(string folder)
        {
            // Only the host's configuration is needed; no main frame is started.
            StartHost(folder, "DevEnvValidate", "Ralvatix.Tools");
            object validator = Create("Ralvatix.SCADA.Devenv.LocalUncPathValidator");
            // Three cases: an absolute path under the test folder, a relative path, and a path of
            // a single space.
            foreach (var pair in new[] { new[] { "absolute", Path.Combine(folder, "new") }, new[] { "relative", "projects/new" }, new[] { "empty", " " } })
            {
                // The second slot receives the validator's out parameter: reflection writes it
                // back into the arguments array after the call.
                object[] args = { pair[1], null };
                bool valid = (bool)validator.GetType().GetMethod("Validate").Invoke(validator, args);
                // Recorded as valid|errors, with the errors joined by semicolons.
                Fact(pair[0], valid + "|" + string.Join(";", (string[])args[1]));
            }
            return Facts;
        }

        /// <summary>
        /// DevEnv's settings as shipped, with auto-backup turned on every minute (the file beside the host's config), and a
        /// project opened: its backup is written into the project's Backup folder, where File > Restore from backup lists it and
        /// opens it with its item restored beside it.
        /// </summary>
        public string[] AutoBackup(string folder)
        {
            const string settings = "Ralvatix.SCADA.DevEnv.dll.config";
            // The shipped settings file is copied beside the host's configuration with autosave
            // turned on. If the exact attribute text is not in the file, Replace changes nothing
            // and auto-backup stays off.
            File.WriteAllText(Path.Combine(folder, settings), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings))
                .Replace(@"isAutosave=""False"" savingPeriod=""10""", @"isAutosave=""True"" savingPeriod=""1"""));
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // An item in a folder of its own name, as the new-item wizard makes it.
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create(Path.Combine(Path.GetDirectoryName(file), "Item1", "Item1.kritem"), ProjectItemType.Normal));
                Project.Instance.Save();
                string backup = Path.Combine(Path.GetDirectoryName(file), "Backup");
                // Up to 90 seconds of messages, every 100 ms, until the first backup file appears
                // in the project's Backup folder.
                for (DateTime end = DateTime.UtcNow.AddSeconds(90); !File.Exists(Path.Combine(backup, "P.krproj.backup1")) && DateTime.UtcNow < end; System.Threading.Thread.Sleep(100))
                    Application.DoEvents();
                Fact("backup", string.Join(",", Directory.GetFiles(backup, "*.krproj*").Select(Path.GetFileName)));
                // The restore command opens a file dialog; the step finds it as the last open form
                // that contains a control named MWFFileView.
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileRestoreFromBackUpCommandId), new ModalDriver.Step
                {
                    Find = () => Application.OpenForms.Cast<Form>().LastOrDefault(form => ModalDriver.Find(form, "MWFFileView") != null),
                    Act = dialog =>
                    {
                        // The dialog's file name box, given the Backup folder, goes there.
                        AllControls(dialog).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = backup;
                        AllControls(dialog).OfType<Button>().First(button => button.Text.Replace("&", "") == "Open").PerformClick();
                        var files = (ListView)ModalDriver.Find(dialog, "MWFFileView");
                        // The file list fills only after messages are processed, so the step waits
                        // for at least one entry.
                        ModalDriver.PumpUntil(() => files.Items.Count > 0);
                        Fact("listed", string.Join(",", files.Items.Cast<ListViewItem>().Select(item => item.Text)));
                        // Typing the backup file's name and clicking Open again restores that
                        // backup.
                        AllControls(dialog).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = "P.krproj.backup1";
                        AllControls(dialog).OfType<Button>().First(button => button.Text.Replace("&", "") == "Open").PerformClick();
                    },
                });
                // The path is cut by the test folder's length, so it keeps its leading separator.
                Fact("restored", Project.Instance.FileName.Substring(folder.Length) + " " + string.Join(",", Project.Instance.ProjectItems.Select(item => item.Name)));
            });
        }

        private static bool CommandLineReceiverSend(string[] commandLine)
        {
            // CommandLineReceiver is internal; its static SendCommandLine is called by reflection,
            // and its result is cast to bool.
            return (bool)typeof(DevEnvApplication).Assembly.GetType("Ralvatix.SCADA.Devenv.CommandLineReceiver")
                .GetMethod("SendCommandLine").Invoke(null, new object[] { commandLine });
        }

        protected string[] RunInMainFrame(string folder, Action<string> work, Action<string> after = null)
        {
            // Starts the host; if Init returns false, only the init fact comes back.
            bool init = StartDevEnv(folder);
            Fact("init", init);
            if (!init)
                return Facts;

            // Each run gets an empty project file at folder/project/P.krproj; the scenarios open
            // it with the command line.
            string file = Path.Combine(folder, "project", "P.krproj");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Project.Create(file);
            Project.Instance.Save();
            // Disposed after the save, so the host starts with no project open and the scenario
            // decides when to open it.
            Project.Instance.Dispose();

            // The scenario runs from a timer tick on the UI thread, 300 ms after the main frame is
            // shown.
            var timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                // Stopped first, so the tick runs once even while the scenario pumps messages or
                // shows modal dialogs.
                timer.Stop();
                bool done = false;
                try
                {
                    work(file);
                    done = true;
                }
                catch (Exception e)
                {
                    // '=' is replaced by ':' so the exception text cannot be mistaken for another
                    // name=value pair in Describe's output.
                    Fact("error", e.ToString().Replace("=", ":"));
                }
                // Only a finished scenario exits plainly; after an exception the exit is run with
                // any save question answered No.
                if (done)
                    Shell.Instance.InvokeCommand(UICommandsRegistrator.FileExitCommandId);
                else // a scenario stopped half way may leave the project changed: its save question is answered No
                    ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileExitCommandId), ModalDriver.Answer(DialogResult.No));
            };
            // Mono shows the main frame (and raises Load) only once the loop runs.
            Shell.Instance.MainFrame.Shown += delegate { timer.Start(); };
            // Blocks until the host's loop ends, which is after the File / Exit command above.
            ApplicationHost.Instance.Run();
            // Exited means the main frame is gone or hidden.
            Fact("exited", Shell.Instance.MainFrame.IsDisposed || !Shell.Instance.MainFrame.Visible);
            // Closed means the exit left no open project.
            Fact("closed", Project.Instance == null);
            // The after step runs outside the host's loop, once the main frame has closed.
            after?.Invoke(file);
            return Facts;
        }
    }
}
