/*
 * Exercises the scripting library end to end: compiling and running events-based and bound-value
 * script assemblies, the argument engine under undo and serialization, the script verificator,
 * trouble-script browsing, the Krugol wrapper assembly built from a catalogue, and the debugger
 * and editor controls. Every test that needs the host calls TestHost.Start first, whose static
 * constructor creates the log and runs the library's initializer once per process.
 * ScriptAssemblyTests.NewAssembly and NewModule are the shared builders that the other classes
 * reuse. Scripts report what they saw through AppDomain data slots, because the generated code
 * cannot name test types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.Scripting.DebugScript;
using Ralvatix.Tools.Scripting.EventsBasedScripting;
using Ralvatix.Tools.Scripting.KrugolSupport;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.VerificationServices;
using Xunit;

namespace Ralvatix.Tests.Scripting
{
    /// <summary>
    /// Script client of the tests: hands out its event sources by name; the generated code sees
    /// it as System.Object, so the script assembly needs no reference to the test assembly.
    /// </summary>
    public class TestScriptClient : IScriptModuleClient, IScriptClientTypeProvider
    {
        public readonly Dictionary<string, object> Sources = new Dictionary<string, object>();

        /// <summary>
        /// Apart from ScriptModule and Sources the client holds no state: each other member returns
        /// a fixed value, and subscriptions to this event are dropped because IsReadOnly never
        /// changes.
        /// </summary>
        public event PropertyChangedEventHandler IsReadOnlyChanged { add { } remove { } }
        public bool IsReadOnly { get { return false; } }
        public bool GetPropertyReadOnlyState(string propertyName) { return false; }
        public object OwnerObject { get { return null; } }
        public object Context { get { return null; } }
        /// <summary>
        /// NewModule and the bound-value test set this right after setting the module's Client, so
        /// client and module point at each other.
        /// </summary>
        public ScriptModule ScriptModule { get; set; }
        public bool NoScriptInvoke { get { return false; } }
        public string GetPath(Ralvatix.Tools.Scripting.PathType type) { return string.Empty; }
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a name that was never put in
        /// Sources, so a test that runs a module must first fill Sources["Source"].
        /// </summary>
        public object GetEventSourceInstance(string itemName) { return Sources[itemName]; }
        public void OnArgumentsChanged() { }
        public bool IsLibraryStatus() { return false; }
        public Type ScriptClientType { get { return typeof(object); } }
    }

    // The undo manager, the undo policy provider and the script verificator are process-wide, so the
    // scripting tests run one at a time.
    /// <summary>
    /// What the host does once at start before scripts run: the log, then the assembly's initializer.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// A static constructor runs only once per AppDomain, on first use of the class. Because
        /// the log is created before the initializer runs, the initializer can log.
        /// </summary>
        static TestHost()
        {
            Ralvatix.Tools.Logging.Log.Create();
            new Ralvatix.Tools.Scripting.AssemblyInitializer().Initialize();
        }

        /// <summary>
        /// Its body is empty on purpose. Calling it is what triggers the static constructor, so
        /// each test calls it before touching the library.
        /// </summary>
        internal static void Start() { }
    }

    [Collection("Scripting")]
    public class ScriptAssemblyTests
    {
        /// <summary>
        /// Also used by the verification and debugger tests. It gives a fresh assembly with no
        /// modules, which Compile accepts.
        /// </summary>
        internal static EventsBasedScriptAssembly NewAssembly()
        {
            var assembly = new EventsBasedScriptAssembly();
            // Under the test runner the host folder is not bin/, so the libraries are given by path.
            assembly.AddReference(typeof(ScriptModule).Assembly.Location);
            // BoundValueScriptTests adds these same two references by hand to its bound-value
            // assembly.
            assembly.AddReference(typeof(AttributeValue).Assembly.Location);
            return assembly;
        }

        /// <summary>
        /// A module with one handler of the Disposed event of the client's "Source" component.
        /// </summary>
        internal static EventsBasedScriptModule NewModule(TestScriptClient client, string script)
        {
            // Client is set before the back-link client.ScriptModule, so both sides refer to each
            // other before any import or handler is added.
            var module = new EventsBasedScriptModule(new ArgumentEngine()) { Client = client };
            client.ScriptModule = module;
            // The object model's namespaces are not part of this test run.
            foreach (string import in module.GetImports().Where(i => i.StartsWith("Ralvatix.ObjectModel")))
            {
                module.RemoveImport(import);
            }
            // The order matters: the source is declared first, then a handler name is tied to its
            // Disposed event, then that handler gets its body. The script text becomes the body of
            // OnSourceDisposed, and compiler errors are reported by line within that body.
            module.AddEventSource("Source", typeof(Component));
            module.AddEventHandler("Source", "Disposed", "OnSourceDisposed");
            module.SetEventHandlerScript("Source", "Disposed", "OnSourceDisposed", script);
            return module;
        }

        [Fact]
        public void CompileLoadsAGoodModuleAndMapsErrorsOfABrokenOneToTheHandlerLine()
        {
            TestHost.Start();
            var assembly = NewAssembly();
            // An assembly with no modules still compiles successfully.
            Assert.True(assembly.Compile(false, false));   // empty assembly

            assembly.AddModule(NewModule(new TestScriptClient(), "int a = 1;"));
            Assert.True(assembly.Compile(false, false));
            Assert.True(assembly.IsCompiled);

            // The second module's handler has two lines, and the second assigns a string to an
            // int. That fails with CS0029 while the first module stays valid.
            assembly.AddModule(NewModule(new TestScriptClient(), "int a = 1;\nint b = \"text\";"));
            Assert.False(assembly.Compile(false, true));
            ErrorInfo error = assembly.ScriptError.GetErrors().Single(e => !e.IsWarning);
            Assert.Equal("CS0029", error.ErrorNumber);
            Assert.Equal(ScriptCodePart.Script, error.ScriptCodePart);
            Assert.Equal(2, error.LineInPart);
        }

        [Fact]
        public void RunBindsHandlersToEventSourcesAndStopUnbindsThem()
        {
            TestHost.Start();
            var client = new TestScriptClient();
            var source = new Component();
            client.Sources["Source"] = source;
            var assembly = NewAssembly();
            // The handler stores its sender in an AppDomain slot, which is how the test learns
            // which object the handler was bound to.
            assembly.AddModule(NewModule(client, "AppDomain.CurrentDomain.SetData(\"ScriptingTests.Run\", sender);"));
            Assert.True(assembly.Compile(false, false));

            Assert.True(assembly.Run());
            Assert.True(assembly.IsRunning);
            // Compile still returns true on a running assembly, and the existing comment notes
            // that nothing is rebuilt.
            Assert.True(assembly.Compile(false, false));   // a running assembly is not recompiled
            // Component.Dispose raises Disposed on every call and runs the handler synchronously,
            // so the slot is set before the next line reads it.
            source.Dispose();
            Assert.Same(source, AppDomain.CurrentDomain.GetData("ScriptingTests.Run"));

            assembly.Stop();
            // The slot is cleared after Stop so that any run of the handler on the next Dispose
            // would show up as a non-null value.
            AppDomain.CurrentDomain.SetData("ScriptingTests.Run", null);
            source.Dispose();
            Assert.Null(AppDomain.CurrentDomain.GetData("ScriptingTests.Run"));
        }

        [Fact]
        public void AScriptThatThrowsIsDisabled()
        {
            TestHost.Start();
            var client = new TestScriptClient();
            var source = new Component();
            client.Sources["Source"] = source;
            var assembly = NewAssembly();
            // The first line increments a counter slot and the second throws. The first run turns
            // null into 0 + 1 = 1; a second run would give 2.
            assembly.AddModule(NewModule(client,
                "AppDomain.CurrentDomain.SetData(\"ScriptingTests.Throw\", (int)(AppDomain.CurrentDomain.GetData(\"ScriptingTests.Throw\") ?? 0) + 1);\n" +
                "throw new InvalidOperationException(\"boom\");"));
            Assert.True(assembly.Compile(false, false));
            Assert.True(assembly.Run());

            // Dispose is called twice. The exception must not escape the first call, or the test
            // would fail here.
            source.Dispose();
            source.Dispose();
            assembly.Stop();

            // A count of 1 shows that the handler ran once and was not invoked again after
            // throwing.
            Assert.Equal(1, AppDomain.CurrentDomain.GetData("ScriptingTests.Throw"));
        }

        [Fact]
        public void AClonedModuleKeepsItsOwnSystemReferences()
        {
            TestHost.Start();
            var module = NewModule(new TestScriptClient(), "int a = 1;");
            var clone = (ScriptModule)module.Clone();
            // The clone gets its own SystemReferences collection, so adding "System.Xml" to it
            // must leave the original module's list unchanged.
            clone.SystemReferences.Add("System.Xml");

            Assert.DoesNotContain("System.Xml", module.SystemReferences.Cast<string>());
        }
    }

    /// <summary>
    /// Each instance draws a new Guid for its policy. The tests pass that same id to
    /// UndoManager.Instance.Undo to undo what was recorded while this provider was installed.
    /// </summary>
    internal class UndoProvider : IUndoPolicyProvider
    {
        public readonly Guid EditorId = Guid.NewGuid();
        private readonly UndoPolicy m_policy;
        public UndoProvider() { m_policy = new UndoPolicyNormal(EditorId); }
        public UndoPolicy UndoPolicy { get { return m_policy; } }
    }

    [Collection("Scripting")]
    public class ArgumentEngineTests
    {
        [Fact]
        public void ArgumentsAreAddedMovedAndRemovedUnderUndoAndEmittedIntoTheClass()
        {
            TestHost.Start();
            var provider = new UndoProvider();
            IUndoPolicyProvider old = UndoPolicy.Provider;
            // The provider is process-wide, so it is swapped in here and the previous one is
            // restored in the finally block even if an assertion fails.
            UndoPolicy.Provider = provider;
            try
            {
                var engine = new ArgumentEngineWithBoundValues();
                engine.Arguments.Add(new Argument("Speed", AttributeValue.TypeCode.Double));
                engine.Arguments.Add(new Argument("Name", AttributeValue.TypeCode.String));
                // Each argument becomes a public member of the generated class, typed by its type
                // code: Double gives System.Double.
                Assert.Contains("public System.Double Speed", engine.GenerateClassBodyCode());
                // The generated constructor reads each argument's bound value by that argument's
                // Id Guid, so the Id must survive save and load.
                Assert.Contains("GetBoundValue(new Guid(\"" + engine.GetArgument("Speed").Id + "\"))", engine.GenerateConstructorCode());

                // Index 0 is "Speed", the first argument added. The removal is recorded under the
                // installed undo policy, so Undo brings it back.
                engine.Arguments.RemoveAt(0);
                Assert.Null(engine.GetArgument("Speed"));
                UndoManager.Instance.Undo(provider.EditorId);
                Assert.NotNull(engine.GetArgument("Speed"));
                // Names must be unique whatever the type: a second "Name", even as Int32, is
                // refused with ArgumentException.
                Assert.Throws<ArgumentException>(() => engine.Arguments.Add(new Argument("Name", AttributeValue.TypeCode.Int32)));

                var stream = new System.IO.MemoryStream();
                // Round-trips the engine through CustomSerializer. The loaded copy keeps each
                // argument's type code and Id.
                new Ralvatix.Tools.CustomSerialize.CustomSerializer().Serialize(stream, engine);
                stream.Position = 0;
                var loaded = new Ralvatix.Tools.CustomSerialize.CustomSerializer().Deserialize<ArgumentEngineWithBoundValues>(stream);
                Assert.Equal(AttributeValue.TypeCode.Double, loaded.GetArgument("Speed").TypeCode);
                Assert.Equal(engine.GetArgument("Name").Id, loaded.GetArgument("Name").Id);

                // The serializer's binder resolves the type name
                // Ralvatix.Tools.Scripting.ArgumentInfo to Argument, so a stream naming that type
                // loads as Argument.
                Assert.Equal(typeof(Argument), Ralvatix.Tools.CustomSerialize.Binder.Instance.BindToType("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.ArgumentInfo"));
            }
            finally
            {
                UndoPolicy.Provider = old;
            }
        }
    }

    [Collection("Scripting")]
    public class ScriptVerificationTests
    {
        [Fact]
        public void InitializerMakesScriptVerifyManagerTheVerificatorThatFilesErrorsPerModule()
        {
            TestHost.Start();
            // TestHost's initializer is what installs the manager as the verification manager's
            // scripts verificator.
            Assert.Same(ScriptVerifyManager.Instance, VerificationManager.Instance.ScriptsVerificator);

            var manager = ScriptVerifyManager.Instance;
            // The manager is a singleton, so modules left by another test are removed before
            // registering this test's two modules.
            manager.RemoveScriptModules();
            var assembly = ScriptAssemblyTests.NewAssembly();
            var good = ScriptAssemblyTests.NewModule(new TestScriptClient(), "int a = 1;");
            var broken = ScriptAssemblyTests.NewModule(new TestScriptClient(), "undefinedName = 1;");
            assembly.AddModule(good);
            assembly.AddModule(broken);
            // Modules are registered by Id, which is also the key used to look up their errors.
            manager.AddScriptModule(good.Id, good);
            manager.AddScriptModule(broken.Id, broken);

            // The result is false as soon as any registered module fails. The good module then has
            // null, not an empty list, as its errors.
            Assert.False(manager.CompileScriptModules());
            Assert.Null(manager.GetErrorsByModuleId(good.Id));
            ErrorInfo error = Assert.Single(manager.GetErrorsByModuleId(broken.Id));
            // CS0103 is the compiler's error for a name that does not exist in the current
            // context.
            Assert.Equal("CS0103", error.ErrorNumber);
            // Cleared again so the singleton does not carry these modules into later tests.
            manager.RemoveScriptModules();
        }

        [Fact]
        public void ABraceLeftOpenIsAnErrorOfItsModule()
        {
            TestHost.Start();
            var manager = ScriptVerifyManager.Instance;
            manager.RemoveScriptModules();
            // The unclosed brace sits inside the handler body yet is still filed under this
            // module's Id.
            var broken = ScriptAssemblyTests.NewModule(new TestScriptClient(), "if (true) {");
            ScriptAssemblyTests.NewAssembly().AddModule(broken);
            manager.AddScriptModule(broken.Id, broken);

            Assert.False(manager.CompileScriptModules());
            Assert.NotNull(manager.GetErrorsByModuleId(broken.Id));
            manager.RemoveScriptModules();
        }
    }

    [Collection("Scripting")]
    public class BrowseScriptsTests
    {
        /// <summary>
        /// Records the arguments of the last ShowScript call so the test can check what was passed.
        /// </summary>
        private class Helper : IShowScriptHelper
        {
            public IScriptModuleClient Client;
            public object Param;
            public void ShowScript(IScriptModuleClient client, object addParam) { Client = client; Param = addParam; }
        }

        /// <summary>
        /// Has no registration of its own, so finding its helper requires a lookup through its base
        /// type.
        /// </summary>
        private class DerivedClient : TestScriptClient { }

        [Fact]
        public void TroubleScriptIsShownThroughTheHelperOfTheClientsBaseType()
        {
            TestHost.Start();
            var helper = new Helper();
            ScriptClientRegistrator.RegisterType(typeof(TestScriptClient), helper);
            // A second registration for the same type keeps the first helper.
            ScriptClientRegistrator.RegisterType(typeof(TestScriptClient), new Helper());   // first wins
            var client = new DerivedClient();

            // The helper receives the text before the colon ("Objects.Pump.OnStart") as its
            // parameter; the ":12" suffix is not passed on.
            ShowTroubleScript.SetActiveFocusTroubleScript(client, "Objects.Pump.OnStart:12");

            Assert.Same(helper, ScriptClientRegistrator.GetHelper(typeof(DerivedClient)));
            Assert.Same(client, helper.Client);
            Assert.Equal("Objects.Pump.OnStart", helper.Param);
        }
    }

    [Collection("Scripting")]
    public class KrugolTests
    {
        /// <summary>
        /// A catalogue with one library, whose implementation file is klmath.dll, containing one
        /// function, Add, with arguments a and b and a return named sum.
        /// </summary>
        private const string Catalogue =
            "<catalogue><library name=\"Math\" implFile=\"klmath.dll\">" +
            "<function number=\"1\" name1=\"Add\" executeName=\"KL_ADD\" description=\"Sum\">" +
            "<arg name=\"a\" type=\"5\"/><arg name=\"b\" type=\"5\"/><ret name=\"sum\" type=\"5\"/></function>" +
            "</library></catalogue>";

        [Fact]
        public void KrugolAssemblyIsBuiltFromTheCatalogueAndAMissingCatalogueIsAKrugolSupportException()
        {
            TestHost.Start();
            string file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, Catalogue);
            string old = Environment.GetEnvironmentVariable("KRUGOL_CATALOGUE");
            try
            {
                // The manager finds its catalogue through this variable, so pointing it at the
                // temp file selects the catalogue above.
                Environment.SetEnvironmentVariable("KRUGOL_CATALOGUE", file);
                new KrugolSupportManager().InitializeKrugolAssembly();
                // Loading from bytes leaves the file at KrugolAssemblyPath unlocked, so a later
                // test can delete and rebuild it.
                var built = System.Reflection.Assembly.Load(System.IO.File.ReadAllBytes(KrugolSupportManager.KrugolAssemblyPath));
                Assert.NotNull(built.GetType("Ralvatix.Krugol.Utilites").GetField("KrugolHashCode"));
                // Each library's implFile is recorded in NotInitizlizedLibraries once the assembly
                // has been built.
                Assert.True(KrugolSupportManager.NotInitizlizedLibraries.ContainsKey("klmath.dll"));

                Environment.SetEnvironmentVariable("KRUGOL_CATALOGUE", null);
                // With the variable unset there is no catalogue, and initialization throws
                // KrugolSupportException.
                Assert.Throws<KrugolSupportException>(() => new KrugolSupportManager().InitializeKrugolAssembly());
            }
            finally
            {
                // Restores the variable and deletes the temp file even if an assertion failed.
                Environment.SetEnvironmentVariable("KRUGOL_CATALOGUE", old);
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void ArgumentsNamedLikeTheWrappersLocalsAreRenamedAndTheAssemblyBuilds()
        {
            TestHost.Start();
            string file = System.IO.Path.GetTempFileName();
            // The quoted replacements match only the attribute values "a" and "sum", so argument a
            // becomes result and the return becomes dir.
            System.IO.File.WriteAllText(file, Catalogue.Replace("\"a\"", "\"result\"").Replace("\"sum\"", "\"dir\""));
            string old = Environment.GetEnvironmentVariable("KRUGOL_CATALOGUE");
            try
            {
                Environment.SetEnvironmentVariable("KRUGOL_CATALOGUE", file);
                // Deletes the assembly left by an earlier build so the one loaded below is
                // generated from this catalogue.
                System.IO.File.Delete(KrugolSupportManager.KrugolAssemblyPath);
                new KrugolSupportManager().InitializeKrugolAssembly();
                var built = System.Reflection.Assembly.Load(System.IO.File.ReadAllBytes(KrugolSupportManager.KrugolAssemblyPath));
                var add = built.GetTypes().SelectMany(t => t.GetMethods()).Single(m => m.Name == "Add");
                // The argument named "result" comes out as "result1", while "b" keeps its name.
                // The return value is not a parameter.
                Assert.Equal(new[] { "result1", "b" }, add.GetParameters().Select(p => p.Name));
            }
            finally
            {
                Environment.SetEnvironmentVariable("KRUGOL_CATALOGUE", old);
                System.IO.File.Delete(file);
            }
        }
    }

    [Collection("Scripting")]
    public class ScriptDebuggerTests
    {
        [Fact]
        public void NoDebuggerStartsWithoutBreakpointsAndTheFormTakesItsConfiguration()
        {
            TestHost.Start();
            var module = ScriptAssemblyTests.NewModule(new TestScriptClient(), "int a = 1;");
            ScriptAssemblyTests.NewAssembly().AddModule(module);
            // A module with no breakpoints does not start the debugger, so StartDebug returns
            // false.
            Assert.False(DebugScriptManager.StartDebug(module, "Ralvatix.Debugger.ScriptDebugger.exe"));

            using (var form = new ScriptDebuggerForm())
            {
                var presenter = new ScriptDebuggerPresenter(form);
                // LoadConfigInfo takes four strings; the first, the application to debug, is shown
                // by the form as ApplicationForDebug.
                presenter.LoadConfigInfo(new[] { "/opt/host.exe", System.IO.Path.GetTempPath(), Guid.NewGuid().ToString(), "modules.debuginfo" });
                Assert.Equal("/opt/host.exe", form.ApplicationForDebug);
            }
        }

        // A variable named with punctuation shows as its cleaned name; loading the watches again keeps one row
        // for it and shows its new value.
        [Fact]
        public void WatchesLoadedAgainKeepOneRowPerVariableWithItsNewValue()
        {
            using (var watch = new Ralvatix.Tools.Scripting.DebugScript.Design.WatchControl())
            {
                // Loading the same variable twice must update its row rather than add a second
                // one.
                watch.LoadWatches(new List<DebugVariable> { new DebugVariable { Name = "total.Count", Value = "1" } });
                watch.LoadWatches(new List<DebugVariable> { new DebugVariable { Name = "total.Count", Value = "2" } });
                // "total.Count" is listed under its cleaned name "total".
                Assert.Equal(new[] { "total" }, watch.GetActualVarNames());
                // The grid is a private field, so it is read by reflection. grid[1, 0] is column 1
                // of the only row, which now holds "2".
                var grid = (System.Windows.Forms.DataGridView)typeof(Ralvatix.Tools.Scripting.DebugScript.Design.WatchControl)
                    .GetField("m_watchGridView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(watch);
                Assert.Equal("2", grid[1, 0].Value);
            }
        }
    }

    /// <summary>
    /// Bound-value plumbing of the test: a binder whose bound value holds its value in memory and
    /// reports each SetValue through the exchange strategy, as the object model's values do.
    /// </summary>
    public class MemoryBinder : ObjectBinder
    {
        /// <summary>
        /// Keeps its value in memory. SetValue both stores the value and raises OnValueChanged,
        /// which is what the bound-value script reacts to.
        /// </summary>
        public class MemoryValue : BoundValue
        {
            private AttributeValue m_value = new AttributeValue(AttributeValue.TypeCode.Double);
            public MemoryValue(ObjectBinder binder) : base(binder) { }
            public override void SetValue(AttributeValue value) { m_value = value; OnValueChanged(null); }
            public override AttributeValue GetValue() { return m_value; }
            protected override void AdviseToDataSource() { }
            protected override void UnadviseFromDataSource() { }
        }

        /// <summary>
        /// A locator that resolves nothing: every lookup returns null or the locator itself, since
        /// MemoryBinder hands out its value directly.
        /// </summary>
        private class NoLocator : Locator
        {
            public NoLocator() : base(Ralvatix.Tools.Binding.PathType.Absolute) { }
            public override Type ValidContextType { get { return typeof(object); } }
            public override Type GetObjectType(object context) { return typeof(object); }
            public override string GetHintPathFromItem(object locatedEntity, object context) { return string.Empty; }
            protected override object FindAbsolute(object context) { return null; }
            protected override object FindRelative(object context) { return null; }
            protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context) { return this; }
            protected override Locator ConvertToRelativeImpl(object locatedEntity, object context) { return this; }
        }

        /// <summary>
        /// Set on each ConnectToBindManager, so after the assembly runs it is the value the script
        /// is connected to.
        /// </summary>
        public MemoryValue Value;
        public MemoryBinder() : base(new NoLocator(), new ExchangeStrategy()) { }
        /// <summary>
        /// The assignment both stores and returns the new MemoryValue.
        /// </summary>
        public override BoundValue ConnectToBindManager(object context) { return Value = new MemoryValue(this); }
        public override void DisconnectFromBindManager(object context) { }
    }

    [Collection("Scripting")]
    public class BoundValueScriptTests
    {
        [Fact]
        public void BoundValueScriptRunsOnEachChangeAndReadsItsBoundArgument()
        {
            TestHost.Start();
            var binder = new MemoryBinder();
            var engine = new ArgumentEngineWithBoundValues();
            // The argument is bound to the in-memory binder and marked IsStartScript; the test
            // expects the script to run when that value changes.
            engine.Arguments.Add(new ArgumentBuilder("Level", AttributeValue.TypeCode.Double) { ObjectBinder = binder, IsStartScript = true }.ToArgument());
            var client = new TestScriptClient();
            var module = new BoundValueBasedScriptModule(engine) { Client = client, UserCode = "AppDomain.CurrentDomain.SetData(\"ScriptingTests.Bound\", Level * 2);" };
            client.ScriptModule = module;
            foreach (string import in module.GetImports().Where(i => i.StartsWith("Ralvatix.ObjectModel")))
            {
                module.RemoveImport(import);
            }
            var assembly = new BoundValueBasedScriptAssembly();
            assembly.AddReference(typeof(ScriptModule).Assembly.Location);
            assembly.AddReference(typeof(AttributeValue).Assembly.Location);
            // An events-based module is refused by a bound-value assembly with ArgumentException,
            // so module and assembly kinds must match.
            Assert.Throws<ArgumentException>(() => assembly.AddModule(ScriptAssemblyTests.NewModule(new TestScriptClient(), "")));
            assembly.AddModule(module);

            Assert.True(assembly.Compile(false, false));
            Assert.True(assembly.Run());
            // Setting 21.0 runs the script, which stores Level * 2 = 42.0 in the slot.
            binder.Value.SetValue(new AttributeValue(21.0));
            assembly.Stop();

            Assert.Equal(42.0, AppDomain.CurrentDomain.GetData("ScriptingTests.Bound"));
        }
    }

    [Collection("Scripting")]
    public class ScriptEditorTests
    {
        /// <summary>
        /// Searches depth first in Controls order, checking each child before its descendants. It
        /// returns the first match, or null if there is none.
        /// </summary>
        private static T Find<T>(System.Windows.Forms.Control parent) where T : System.Windows.Forms.Control
        {
            foreach (System.Windows.Forms.Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void EditsInTheScriptEditorMakeItDirtyAndUndoRestoresTheText()
        {
            TestHost.Start();
            var provider = new UndoProvider();
            IUndoPolicyProvider old = UndoPolicy.Provider;
            UndoPolicy.Provider = provider;
            try
            {
                using (var editor = new ScriptEditorControlEx())
                {
                    // The tabs are loaded before any text is set.
                    editor.LoadScriptInTabs();
                    // Setting ScriptCode from code does not mark the editor dirty.
                    editor.ScriptCode = "int a = 1;";
                    Assert.False(editor.Dirty);

                    // Text inserted directly into the inner Scintilla control counts as an edit:
                    // it sets Dirty, shows up in ScriptCode and is recorded for undo.
                    Find<ScintillaNET.Scintilla>(editor).InsertText(0, "// note\n");
                    Assert.True(editor.Dirty);
                    Assert.Equal("// note\nint a = 1;", editor.ScriptCode);

                    // Undo under this provider's editor id removes the inserted line.
                    UndoManager.Instance.Undo(provider.EditorId);
                    Assert.Equal("int a = 1;", editor.ScriptCode);
                }
            }
            finally
            {
                UndoPolicy.Provider = old;
            }
        }
    
        [Fact]
        public void ScriptTextBoxColoursKeywordsAndCommentsOnEveryLine()
        {
            TestHost.Start();
            using (var box = new ScriptEditorTextBox())
            {
                box.Text = "int a; // note\nstring b; /* c */";
                box.Select(0, 1);
                Assert.Equal(System.Drawing.Color.Blue.ToArgb(), box.SelectionColor.ToArgb());
                box.Select(4, 1);
                Assert.NotEqual(System.Drawing.Color.Blue.ToArgb(), box.SelectionColor.ToArgb());
                box.Select(8, 1);
                Assert.Equal(System.Drawing.Color.DarkGreen.ToArgb(), box.SelectionColor.ToArgb());
                box.Select(15, 1);
                Assert.Equal(System.Drawing.Color.Blue.ToArgb(), box.SelectionColor.ToArgb());
                box.Select(26, 1);
                Assert.Equal(System.Drawing.Color.DarkGreen.ToArgb(), box.SelectionColor.ToArgb());
            }
        }
    }
}
