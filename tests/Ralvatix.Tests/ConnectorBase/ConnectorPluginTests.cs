/*
 * Drives a connector plug-in end to end inside the host. The constructor compiles PluginSource
 * into Test.Plugin.dll beside the object model assembly, where the host's plug-in discovery looks;
 * Dispose deletes the DLL and the temp folder. Each test runs ConnectorHostRunner in a separate
 * AppDomain through HostRunner.InDomain and checks the string facts it returns. The plug-in
 * reports what the host did to it through AppDomain data slots (services, connector, started,
 * read, stopped). The runner steers the plug-in through two other slots (editFails, tagCount). Run
 * covers wizard creation, tags, undo of a plug-in property, runtime start and stop, and save and
 * reopen; RunVerbs covers the Edit and Edit tags verbs.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConnectorBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.ConnectorBase
{
    /// <summary>
    /// The connector SDK host (022) through the real ApplicationHost: a third-party plug-in (test data, compiled
    /// here into bin/ as Test.Plugin.dll, as a plug-in maker would ship it) is found by the initializer, its wizard
    /// creates a connector with the plug-in's tags, and the project's runtime starts and stops the plug-in.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ConnectorPluginTests : IDisposable
    {
        /// <summary>
        /// The plug-in is compiled at test time and references only framework libraries and the
        /// connector base assembly. The assembly-level ConnectorPlugin attribute names its factory
        /// type, and the factory's WizardName is what the runners search wizard categories for.
        /// </summary>
        private const string PluginSource = @"
using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.ObjectModel.ConnectorBase;
[assembly: ConnectorPlugin(""TestPlugin.Factory"")]
namespace TestPlugin
{
    public class Factory : IConnectorFactory
    {
        public Guid Id { get { return new Guid(""6C1A5E55-0B8B-4C55-9D0A-3E7A1A2B1C01""); } }
        public Icon Icon { get { return SystemIcons.Application; } }
        public string WizardName { get { return ""TestConn""; } }
        public string WizardDescription { get { return ""Test connector""; } }
        public IConnector CreateConnector() { return new Connector(); }
    }
    [Serializable]
    public class Tag : IConnectorTag
    {
        private readonly string m_name;
        public Tag(string name) { m_name = name; }
        public string QueryName() { return m_name; }
        public AttributeInfo[] QueryAttributes() { return new[] { new AttributeInfo(""Value"", typeof(int)) }; }
    }
    [Serializable]
    public class Connector : IConnector
    {
        [NonSerialized] private IServiceProvider m_services;
        public IServiceProvider Services { get { return m_services; } set { m_services = value; AppDomain.CurrentDomain.SetData(""services"", value); AppDomain.CurrentDomain.SetData(""connector"", this); } }
        public int Port { get; set; }
        public bool IsDirty { get; set; }
        public bool Edit() { if (AppDomain.CurrentDomain.GetData(""editFails"") != null) throw new InvalidOperationException(""edit failed""); return true; }
        public bool EditTags(ref IConnectorTag[] items)
        {
            object count = AppDomain.CurrentDomain.GetData(""tagCount"");
            items = new IConnectorTag[] { new Tag(""a.b""), new Tag(""c"") };
            if (count != null)
            {
                items = new IConnectorTag[(int)count];
                for (int i = 0; i < items.Length; i++) items[i] = new Tag(""t"" + i);
            }
            return true;
        }
        public AttributeInfo[] QuerySystemTagAttributes() { return new AttributeInfo[0]; }
        public IConnectorRuntime CreateRuntime(IConnectorDataAccess access, IDictionary<string, IConnectorTag> tags) { return new Runtime(access); }
    }
    public class Runtime : IConnectorRuntime
    {
        private readonly IConnectorDataAccess m_access;
        public Runtime(IConnectorDataAccess access) { m_access = access; }
        public void Start() { AppDomain.CurrentDomain.SetData(""started"", true); m_access.SetValue(""a_b"", ""Value"", 42); AppDomain.CurrentDomain.SetData(""read"", m_access.GetValue(""a_b"", ""Value"")); }
        public void Stop() { AppDomain.CurrentDomain.SetData(""stopped"", true); }
        public void SetValue(string tagName, string attributeName, object value) { }
        public void Dispose() { }
    }
}";

        /// <summary>
        /// Unique for each test instance, so runs never share a project folder; the constructor
        /// creates it and Dispose removes it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "con-" + Guid.NewGuid().ToString("N"));
        private readonly string plugin;

        public ConnectorPluginTests()
        {
            Directory.CreateDirectory(folder);
            // The output goes next to the assembly that defines ConnectorPluginAttribute, not into
            // the temp folder.
            string bin = Path.GetDirectoryName(typeof(ConnectorPluginAttribute).Assembly.Location);
            plugin = Path.Combine(bin, "Test.Plugin.dll");
            // System supplies Guid and AppDomain, System.Drawing supplies Icon and SystemIcons,
            // and the connector base assembly supplies the plug-in interfaces.
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll",
                typeof(ConnectorPluginAttribute).Assembly.Location }, plugin);
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, PluginSource);
            // Compiler errors are joined into the assertion message, so a broken PluginSource
            // shows its exact errors.
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
        }

        public void Dispose()
        {
            File.Delete(plugin);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PluginWizardCreatesConnectorWithItsTags_RuntimeStartsAndStopsThePlugin_PluginChangeUndoes_SaveAndReopenKeepsThem()
        {
            // Facts come back keyed by name, each value the string the runner wrote after the
            // equals sign.
            IDictionary<string, string> facts = HostRunner.InDomain<ConnectorHostRunner>(runner => runner.Run(folder));

            Assert.Equal("True", facts["init"]);
            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("True", facts["servicesIsObject"]);
            Assert.Equal("True", facts["transactionService"]);
            // The plug-in's tag "a.b" comes back as a_b while "c" is unchanged, so the host
            // replaces the dot in tag names; Start writes to a_b for the same reason.
            Assert.Equal("a_b,c", facts["tags"]);
            Assert.Equal("True", facts["undoEnabled"]);
            // Port is changed to 5 in one transaction; undoing it gives 0 and redoing it gives 5
            // again.
            Assert.Equal("0", facts["undone"]);
            Assert.Equal("5", facts["redone"]);
            Assert.Equal("True", facts["started"]);
            // 42 is the value the plug-in's Start wrote to a_b and then read back through the data
            // access it was given.
            Assert.Equal("42", facts["read"]);
            Assert.Equal("True", facts["stopped"]);
            Assert.Equal("a_b,c", facts["reopenedTags"]);
            Assert.Equal("True", facts["reopenedServices"]);
        }

        [Fact]
        public void EditVerbLogsAPluginError_EditTagsIsOffInRuntime_TagsPastTheTrialLimitAnsweredNoStayAsTheyWere()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ConnectorHostRunner>(runner => runner.RunVerbs(folder));

            Assert.Equal("True", facts["editEnabled"]);
            Assert.Equal("True", facts["editErrorLogged"]);
            Assert.Equal("False", facts["editTagsInRuntime"]);
            Assert.Equal("True", facts["editTagsInDesign"]);
            Assert.Equal("True", facts["asked"]);
            Assert.Equal("a_b,c", facts["tagsAfterNo"]);
        }
    }

    /// <summary>
    /// Runs inside the host's AppDomain. RunVerbs records its results through the inherited Fact
    /// and returns Facts, while Run builds its own list of name=value strings.
    /// </summary>
    public class ConnectorHostRunner : HostRunner
    {
        /// <summary>
        /// Gives the undo manager a normal policy bound to one editor id, so Undo and Redo called
        /// with that id act on the transaction the test commits.
        /// </summary>
        private class EditorUndo : IUndoPolicyProvider
        {
            private readonly UndoPolicy m_policy;

            public EditorUndo(Guid editor)
            {
                m_policy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy => m_policy;
        }

        /// <summary>
        /// Collects everything written to the trace source, so the test can search it for the
        /// plug-in's exception text.
        /// </summary>
        private class ErrorListener : System.Diagnostics.TraceListener
        {
            public string Text = "";
            public override void Write(string message) { Text += message; }
            public override void WriteLine(string message) { Text += message; }
        }

        /// <summary>The connector's Edit and Edit tags verbs as the project tree runs them.</summary>
        public string[] RunVerbs(string folder)
        {
            StartHost(folder, "Connector", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ConnectorBase");
            try
            {
                // The plug-in's wizard is found by a category containing the factory's WizardName,
                // TestConn.
                var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").First(w => w.Category.Contains("TestConn"));
                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                // A library item is added before the normal item, as in Run; the tagged object
                // tree is taken from the normal item.
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                wizard.Activate("Conn1", root);
                var node = (ITaggedObjectTreeNode)root.Nodes["Conn1"];
                var connector = (TaggedObject)node.PeekObject();
                ViewController controller = ViewController.GetViewController(node);
                Ralvatix.Tools.Verb[] verbs = controller.GetTasksCommandVerbs();
                // Both verbs are picked out of the controller's task verbs by their fixed ids.
                Ralvatix.Tools.Verb edit = verbs.First(v => v.Id == new Guid("31660B00-3CD4-4a08-BF14-37861F2BFC81"));
                Ralvatix.Tools.Verb editTags = verbs.First(v => v.Id == new Guid("352C13E9-9462-4259-BAA3-974144A0B057"));

                var listener = new ErrorListener();
                // Listening at level All, so the error logged for a failing Edit is not filtered
                // out before it reaches the listener.
                ObjectModelLog.Trace.Listeners.Add(listener);
                ObjectModelLog.Trace.Switch.Level = System.Diagnostics.SourceLevels.All;
                // With this slot set, the plug-in's Edit throws "edit failed"; DoVerb is expected
                // to log the exception, not let it escape.
                AppDomain.CurrentDomain.SetData("editFails", true);
                Fact("editEnabled", controller.IsVerbEnabled(edit));
                controller.DoVerb(edit.Id);
                Fact("editErrorLogged", listener.Text.Contains("edit failed"));

                // Edit tags is expected to be disabled once design mode is left, and enabled again
                // when design mode returns.
                Project.Instance.IsDesignMode = false;
                Fact("editTagsInRuntime", controller.IsVerbEnabled(editTags));
                Project.Instance.IsDesignMode = true;
                Fact("editTagsInDesign", controller.IsVerbEnabled(editTags));

                // Makes EditTags return 10001 tags named t0 onward; the host is expected to ask
                // about them in a message box.
                AppDomain.CurrentDomain.SetData("tagCount", 10001);
                bool asked = false;
                // Runs on a UI thread so the message box has a message loop, and the timer ticks
                // on that same thread while DoVerb waits.
                UiThread.Run(delegate
                {
                    var timer = new System.Windows.Forms.Timer { Interval = 50 };
                    // Every 50 ms, any visible form whose type is named MessageBoxForm is answered
                    // No; setting its DialogResult closes the modal box.
                    timer.Tick += delegate
                    {
                        // ToArray takes a snapshot of OpenForms, because answering a form can
                        // close it and change the collection during the loop.
                        foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToArray())
                        {
                            if (form.GetType().Name == "MessageBoxForm" && form.Visible)
                            {
                                asked = true;
                                form.DialogResult = System.Windows.Forms.DialogResult.No;
                            }
                        }
                    };
                    timer.Start();
                    controller.DoVerb(editTags.Id);
                    timer.Dispose();
                });
                Fact("asked", asked);
                // Only connector tag descriptors are listed; after the No they are still the two
                // tags the wizard created.
                Fact("tagsAfterNo", string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>()
                    .Where(t => t.GetType().Name == "ConnectorTagDescriptor").Select(t => t.Name)));
            }
            finally
            {
                // The project is disposed even when a step throws, so no open project is left in
                // the domain.
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return Facts;
        }

        public string[] Run(string folder)
        {
            var facts = new List<string>();
            // StartHost's result is kept as the init fact, so a failed start shows up among the
            // facts.
            facts.Add("init=" + StartHost(folder, "Connector", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ConnectorBase"));
            try
            {
                WizardBase[] wizards = WizardBase.GetWizards("NewTaggedObjectWizard")
                    .Where(w => w.Category.Contains("TestConn")).ToArray();
                facts.Add("wizards=" + wizards.Length);

                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                ((NewTaggedObjectWizard)wizards[0]).Activate("Conn1", root);

                var node = (ITaggedObjectTreeNode)root.Nodes["Conn1"];
                var connector = (TaggedObject)node.PeekObject();
                // The plug-in stored the provider it was given in this slot when the host set its
                // Services property.
                var services = (IServiceProvider)AppDomain.CurrentDomain.GetData("services");
                facts.Add("servicesIsObject=" + ReferenceEquals(services, connector));
                // The connector object itself is expected to serve as the ITransactionService.
                facts.Add("transactionService=" + ReferenceEquals(services.GetService(typeof(ITransactionService)), connector));
                facts.Add("tags=" + string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>()
                    .Where(t => t.GetType().Name == "ConnectorTagDescriptor").Select(t => t.Name)));

                Guid editor = Guid.NewGuid();
                // The editor's policy applies only around the undo and redo checks and is set back
                // to null right after them.
                UndoPolicy.Provider = new EditorUndo(editor);
                var transactions = (ITransactionService)services.GetService(typeof(ITransactionService));
                // The plug-in's Connector is reached only through the slot and reflection, because
                // the test assembly does not reference Test.Plugin.dll.
                object plugin = AppDomain.CurrentDomain.GetData("connector");
                System.Reflection.PropertyInfo port = plugin.GetType().GetProperty("Port");
                facts.Add("undoEnabled=" + transactions.IsEnabled);
                // The transaction is created before Port changes and committed after the change,
                // so the change becomes one undo step for the editor.
                using (ITransaction transaction = transactions.Create("Port", plugin, "Port", 0))
                {
                    port.SetValue(plugin, 5);
                    transaction.Commit();
                }
                UndoManager.Instance.Undo(editor);
                facts.Add("undone=" + port.GetValue(plugin));
                UndoManager.Instance.Redo(editor);
                facts.Add("redone=" + port.GetValue(plugin));
                UndoPolicy.Provider = null;

                // Leaving design mode starts the connector runtime, which sets started and read;
                // returning to design mode stops it and sets stopped.
                Project.Instance.IsDesignMode = false;
                facts.Add("started=" + (AppDomain.CurrentDomain.GetData("started") != null));
                facts.Add("read=" + AppDomain.CurrentDomain.GetData("read"));
                Project.Instance.IsDesignMode = true;
                facts.Add("stopped=" + (AppDomain.CurrentDomain.GetData("stopped") != null));

                // The ids are kept so the same item and node can be found again in the reopened
                // project through its NodeMap.
                Guid itemId = item.Id, nodeId = ((ObjectTreeNode)node).Id;
                Project.Instance.Save();
                Project.Instance.Dispose();
                Project.Open(Path.Combine(folder, "project", "P.krproj"));
                var reopened = (ITaggedObjectTreeNode)Project.Instance.ProjectItems[itemId]
                    .GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[nodeId];
                var reopenedConnector = (TaggedObject)reopened.PeekObject();
                facts.Add("reopenedTags=" + string.Join(",", reopenedConnector.TagDescriptors.Cast<TagDescriptor>()
                    .Where(t => t.GetType().Name == "ConnectorTagDescriptor").Select(t => t.Name)));
                // After Open the reloaded connector is handed Services again, so the slot now
                // points at the new object.
                facts.Add("reopenedServices=" + ReferenceEquals(AppDomain.CurrentDomain.GetData("services"), reopenedConnector));
            }
            finally
            {
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return facts.ToArray();
        }
    }
}
