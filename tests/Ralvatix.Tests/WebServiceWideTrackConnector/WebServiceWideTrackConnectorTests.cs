/*
 * Runs the WideTrack connector plug-in inside a started host in a separate domain and turns each
 * scenario into named string facts that the xUnit tests then assert on. Each test class instance
 * creates its own temp folder, deletes it on dispose, and passes it to HostRunner.InDomain with a
 * scenario name, a registration string and a trial flag. The runner starts the host with the
 * listed assemblies, finds the connector assembly by name and hands the folder and scenario to
 * RunScenario. The private methods SaveAndReopen, Checks, ChangedTags and Licence carry the
 * scenario names the tests pass, and they record their results with Fact. Connector types are
 * reached only by reflection through the assembly field, so Run must set that field before any
 * scenario calls Create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.WebServiceWideTrackConnector
{
    /// <summary>
    /// The WideTrack web service connectors (042) as the host loads them: the initializer's registrations and the
    /// connectors, group and tag kept through the project's save and reopen, the connection check's first
    /// missing choice, the rule that reports a connector without its service and the licences.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServiceWideTrackConnectorTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every instance gets a fresh
        /// folder and no two runs share project files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "wtconn-" + Guid.NewGuid().ToString("N"));

        public WebServiceWideTrackConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete removes the project files that the scenarios wrote; it throws
            // if any of them is still open.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario, string registration, bool isTrial)
        {
            // The lambda runs inside the domain that HostRunner.InDomain sets up, and the facts it
            // records come back here keyed by fact name.
            return HostRunner.InDomain<WebServiceWideTrackConnectorHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void HostRegistersPlugIn_ConnectorsGroupAndTagSurviveSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveAndReopen", "", true);

            // Counts the wizard types on NewTaggedObjectWizard whose names start with
            // NewWebServiceWideTrack.
            Assert.Equal("2", facts["wizards"]);
            // Both the DA and the HDA connector types register a licence whose ComponentName is
            // WebService.Client.
            Assert.Equal("WebService.Client,WebService.Client", facts["tagSources"]);
            // The three ids are joined with "|" in the order WebServiceId, MetadataEndPointId,
            // OperationalEndPointId, as SaveAndReopen reads them back.
            Assert.Equal(WebServiceWideTrackConnectorHostRunner.ServiceId + "|" + WebServiceWideTrackConnectorHostRunner.MetadataId + "|"
                + WebServiceWideTrackConnectorHostRunner.OperationalId, facts["da"]);
            // ReadInterval 2500 and Enabled false were set before saving; "False" is how bool
            // formats as a string.
            Assert.Equal("2500|False", facts["group"]);
            Assert.Equal(WebServiceWideTrackConnectorHostRunner.TagId + "|Area.T1", facts["tag"]);
            Assert.Equal(WebServiceWideTrackConnectorHostRunner.OperationalId.ToString(), facts["hda"]);
        }

        [Fact]
        public void ConnectionCheck_ReportsTheFirstMissingChoice_RuleReportsAConnectorWithoutItsService()
        {
            IDictionary<string, string> facts = Run("Checks", "", true);

            Assert.Equal("No web service selected.", facts["noService"]);
            Assert.Equal("No metadata endpoint selected.", facts["noMetadata"]);
            Assert.Equal("No web service set for 'Conn1'.", facts["trouble"]);
            // Once WebServiceId points at an id the manager does not hold, the rule's message
            // quotes an empty service name.
            Assert.Equal("Web service '' not found.", facts["removedService"]);
        }

        [Fact]
        public void EditTags_ATagWhoseRemoteAttributeGotAUniqueLocalNameIsNotReportedChanged()
        {
            IDictionary<string, string> facts = Run("ChangedTags", "", true);

            // The remote "ErrorMessage" is named "ErrorMessage1" in the tag, beside the tag's own "ErrorMessage".
            Assert.Equal("False|False", facts["changed"]);
        }

        [Fact]
        public void TrialIsLicensed_ARegistrationWithoutWebServiceClientRefusesAProjectWithAConnector()
        {
            // With an empty registration and the trial flag set, the connector's licence reports
            // itself licensed and the project-wide check passes.
            IDictionary<string, string> trial = Run("Licence", "", true);
            Assert.Equal("True", trial["isLicenced"]);
            Assert.Equal("ok", trial["check"]);

            // A registration without the component makes the check pass on an empty project and
            // throw only after a connector is added.
            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("False", registered["isLicenced"]);
            Assert.Equal("ok", registered["checkWithoutConnector"]);
            Assert.Equal("LicenseException", registered["check"]);
        }
    }

    public class WebServiceWideTrackConnectorHostRunner : HostRunner
    {
        /// <summary>
        /// The trailing dot lets type names such as
        /// "TagManaging.WebServiceWideTrackDATagDescriptor" be appended directly before
        /// assembly.GetType.
        /// </summary>
        private const string Namespace = "Ralvatix.ObjectModel.WebServiceWideTrackConnector.";
        /// <summary>
        /// Includes non-public and static members, so reflection reaches properties, factories and
        /// rule methods that are not public.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Fixed ids let the test class compare reopened values; none of these scenarios imports a
        /// service carrying them.
        /// </summary>
        public static readonly Guid ServiceId = new Guid("3e7f6d41-a280-4d74-c241-508d9fa0b1c4");
        public static readonly Guid MetadataId = new Guid("4f807e52-b391-4e85-d352-619ea0b1c2d5");
        public static readonly Guid OperationalId = new Guid("50918f63-c4a2-4f96-e463-72afb1c2d3e6");
        public static readonly Guid TagId = new Guid("61a29074-d5b3-4087-f574-83b0c2d3e4f7");

        /// <summary>
        /// Set in Run after the host starts; Create and the reflection lookups fail with
        /// NullReferenceException until then.
        /// </summary>
        private Assembly assembly;

        /// <summary>
        /// GetProperty returns null for an unknown name, so a mistyped property fails here with
        /// NullReferenceException.
        /// </summary>
        private static object Get(object target, string property) => target.GetType().GetProperty(property, Any).GetValue(target);

        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property, Any).SetValue(target, value);

        /// <summary>
        /// Calls the type's parameterless static Create factory; an unknown type name makes GetType
        /// return null and fails the same way.
        /// </summary>
        private object Create(string type) => assembly.GetType(Namespace + type).GetMethod("Create", Type.EmptyTypes).Invoke(null, null);

        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            // The connector assembly comes last in this list, which the Licence scenario depends
            // on for which WebService.Client licence wins.
            StartHost(folder, "WebSvcWt", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.WebServiceBase", "Ralvatix.ObjectModel.WebServices", "Ralvatix.ObjectModel.WebServiceWideTrack",
                "Ralvatix.ObjectModel.WebServiceWideTrackConnector");
            // First throws InvalidOperationException if the host did not load the connector
            // assembly.
            assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceWideTrackConnector");
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Creates the global Project.Instance at the file, adds a library item and a normal item,
        /// and returns the normal item, whose tagged-object tree the scenarios fill.
        /// </summary>
        private static LocalProjectItem CreateProject(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item;
        }

        private void SaveAndReopen(string file)
        {
            Fact("wizards", WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name.StartsWith("NewWebServiceWideTrack")));
            // GetTypesList is indexed by connector Type; the cast to LicenseBase exposes the
            // ComponentName that each registered licence carries.
            Fact("tagSources", string.Join(",", new[] { "WebServiceWideTrackDAConnectorObject", "WebServiceWideTrackHDAConnectorObject" }
                .Select(t => ((LicenseBase)TagsSourceRegistrator.GetTypesList()[assembly.GetType(Namespace + t)]).ComponentName)));

            LocalProjectItem item = CreateProject(file);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            // The cast is needed for CreateNode, which binds the new node to a connector or group
            // object.
            var tree = (TaggedObjectTree)root.Tree;

            object connector = Create("WebServiceWideTrackDAConnectorObject");
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", (ProjectItemBoundObject)connector);
            root.Nodes.Add(connectorNode);
            // The ids are set only after the node joins the tree, as a user would after adding the
            // connector.
            Set(connector, "WebServiceId", ServiceId);
            Set(connector, "MetadataEndPointId", MetadataId);
            Set(connector, "OperationalEndPointId", OperationalId);

            object group = Create("WebServiceWideTrackDAGroup");
            ObjectTreeNode groupNode = tree.CreateNode("G1", (ProjectItemBoundObject)group);
            connectorNode.Nodes.Add(groupNode);
            Set(group, "ReadInterval", 2500);
            Set(group, "Enabled", false);

            // A tag picked from the service's tree, as the tag-picking page adds it.
            Type tagItemType = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceWideTrack")
                .GetType("Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagItem");
            // The path { "Area", "T1" } comes back from the reopened tag as WideTrackTagFullName
            // "Area.T1".
            object tagItem = Activator.CreateInstance(tagItemType, TagId, new[] { "Area", "T1" });
            Type attributeType = tagItemType.Assembly.GetType("Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagAttributeItem");
            Array attributes = Array.CreateInstance(attributeType, 1);
            attributes.SetValue(Activator.CreateInstance(attributeType, "Value", 3, false), 0);
            // Picks the three-parameter Create overload (owner, tag item, attribute array) among
            // the type's Create methods.
            object tag = assembly.GetType(Namespace + "TagManaging.WebServiceWideTrackDATagDescriptor").GetMethods(Any)
                .First(m => m.Name == "Create" && m.GetParameters().Length == 3).Invoke(null, new[] { group, tagItem, attributes });
            ((TaggedObject)group).TagDescriptors.Add((Ralvatix.ObjectModel.TagManaging.TagDescriptor)tag);
            // Kept so the reopened group's descriptor can be looked up by name.
            string tagName = ((Ralvatix.ObjectModel.TagManaging.TagDescriptor)tag).Name;

            object history = Create("WebServiceWideTrackHDAConnectorObject");
            ObjectTreeNode historyNode = tree.CreateNode("Hist1", (ProjectItemBoundObject)history);
            root.Nodes.Add(historyNode);
            Set(history, "HistoricalEndPointId", OperationalId);

            // Node ids are captured before Dispose, because the reopened tree returns new objects
            // that can be found only through NodeMap by these ids.
            Guid connectorId = connectorNode.Id, groupId = groupNode.Id, historyId = historyNode.Id;
            Project.Instance.Save();
            Project.Instance.Dispose();
            // Reopening reads the saved file, so every value read below has gone through
            // serialization.
            Project.Open(file);
            ObjectTree reopenedTree = Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            object reopened = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[connectorId]).PeekObject();
            object reopenedGroup = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[groupId]).PeekObject();
            object reopenedTag = ((TaggedObject)reopenedGroup).TagDescriptors[tagName];
            Fact("da", Get(reopened, "WebServiceId") + "|" + Get(reopened, "MetadataEndPointId") + "|" + Get(reopened, "OperationalEndPointId"));
            Fact("group", Get(reopenedGroup, "ReadInterval") + "|" + Get(reopenedGroup, "Enabled"));
            Fact("tag", Get(reopenedTag, "WideTrackTagId") + "|" + Get(reopenedTag, "WideTrackTagFullName"));
            Fact("hda", Get(((ITaggedObjectTreeNode)reopenedTree.NodeMap[historyId]).PeekObject(), "HistoricalEndPointId"));
        }

        /// <summary>The DA and HDA tags of a remote tag with the attributes "Value" and "ErrorMessage", checked against the same attributes as tag editing does.</summary>
        private void ChangedTags(string file)
        {
            LocalProjectItem item = CreateProject(file);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;
            object connector = Create("WebServiceWideTrackDAConnectorObject");
            root.Nodes.Add(tree.CreateNode("Conn1", (ProjectItemBoundObject)connector));
            object history = Create("WebServiceWideTrackHDAConnectorObject");
            root.Nodes.Add(tree.CreateNode("Hist1", (ProjectItemBoundObject)history));
            Assembly wideTrack = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceWideTrack");
            object tagItem = Activator.CreateInstance(wideTrack.GetType("Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagItem"), TagId, new[] { "Area", "T1" });
            Type attributeType = wideTrack.GetType("Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagAttributeItem");
            // Two attributes, "Value" and "ErrorMessage"; the second clashes with the tag's own
            // ErrorMessage, the case the test asserts is not reported as changed.
            Array attributes = Array.CreateInstance(attributeType, 2);
            attributes.SetValue(Activator.CreateInstance(attributeType, "Value", 3, false), 0);
            attributes.SetValue(Activator.CreateInstance(attributeType, "ErrorMessage", 3, false), 1);
            // Pairs the DA tag type with the DA connector and the HDA tag type with the HDA
            // connector as owners; each yields one bool, joined as "False|False".
            Fact("changed", string.Join("|", new[] { Tuple.Create("WebServiceWideTrackDATagDescriptor", connector), Tuple.Create("WebServiceWideTrackHDATagDescriptor", history) }.Select(t =>
            {
                Type tagType = assembly.GetType(Namespace + "TagManaging." + t.Item1);
                object tag = tagType.GetMethods(Any).First(m => m.Name == "Create" && m.GetParameters().Length == 3).Invoke(null, new[] { t.Item2, tagItem, attributes });
                // IsWideTrackTagChanged gets the same attribute array the tag was created from, so
                // any true result comes only from how names were assigned.
                return tagType.GetMethod("IsWideTrackTagChanged", Any).Invoke(tag, new object[] { attributes });
            })));
        }

        private void Checks(string file)
        {
            // The check is static and public, so it is invoked with a null target.
            MethodInfo check = assembly.GetType(Namespace + "WebServiceWideTrackConnectorUtilites").GetMethod("CheckConnectionToWebService");
            // With all three arguments null, the message names the first missing choice, the web
            // service.
            Fact("noService", Message(() => check.Invoke(null, new object[] { null, null, null })));
            // The transparent proxy implements IWebSvcService, but any call on it throws
            // NotSupportedException, so the message here shows that the check stops at the null
            // metadata endpoint.
            object service = new ServiceProxy().GetTransparentProxy();
            Fact("noMetadata", Message(() => check.Invoke(null, new object[] { service, null, null })));

            LocalProjectItem item = CreateProject(file);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            object connector = Create("WebServiceWideTrackDAConnectorObject");
            root.Nodes.Add(((TaggedObjectTree)root.Tree).CreateNode("Conn1", (ProjectItemBoundObject)connector));
            // The rule is constructed with a single true argument.
            object rule = Activator.CreateInstance(assembly.GetType(Namespace + "VerificationService.WebServiceWideTrackDAConnectorObjectRule"), true);
            // Resolves the Check overload taking (object, TroubleGroup) even when it is not
            // public.
            MethodInfo verify = rule.GetType().GetMethod("Check", Any, null, new[] { typeof(object), typeof(Ralvatix.Tools.VerificationServices.TroubleGroup) }, null);
            // A fresh group for each verification keeps the first run's troubles out of the second
            // result; the trouble names are joined with ";".
            var group = new Group();
            verify.Invoke(rule, new[] { connector, group });
            Fact("trouble", string.Join(";", group.Troubles.Cast<object>().Select(t => Get(t, "Name"))));
            // A service the project's manager no longer holds.
            Set(connector, "WebServiceId", ServiceId);
            group = new Group();
            verify.Invoke(rule, new[] { connector, group });
            Fact("removedService", string.Join(";", group.Troubles.Cast<object>().Select(t => Get(t, "Name"))));
        }

        /// <summary>
        /// Returns "none" if the action does not throw. MethodInfo.Invoke wraps the target's
        /// exception in TargetInvocationException, so the inner message is the check's own text;
        /// other exception types propagate.
        /// </summary>
        private static string Message(Action action)
        {
            try
            {
                action();
                return "none";
            }
            catch (TargetInvocationException e)
            {
                return e.InnerException.Message;
            }
        }

        private void Licence(string file)
        {
            // 037, 039 and 042 register licences under the one key WebService.Client: the last one registered (042's, as
            // the host starts 042 last here) is the one the project-wide check runs.
            Type connectorType = assembly.GetType(Namespace + "WebServiceWideTrackDAConnectorObject");
            // Reads IsLicenced from the licence object registered for the DA connector type.
            Fact("isLicenced", Get(TagsSourceRegistrator.GetTypesList()[connectorType], "IsLicenced"));
            LocalProjectItem item = CreateProject(file);
            // Checked before any connector exists, so the failure below comes from adding the
            // connector alone.
            Fact("checkWithoutConnector", Check());
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Wt1", (TaggedObject)connectorType.GetMethod("Create").Invoke(null, null));
            Fact("check", Check());
        }

        /// <summary>
        /// Returns "ok" when the check passes, or the exception's type name for a LicenseException;
        /// any other exception propagates.
        /// </summary>
        private static string Check()
        {
            try
            {
                LicenseManager.CheckLicense();
                return "ok";
            }
            catch (LicenseException e)
            {
                return e.GetType().Name;
            }
        }

        /// <summary>
        /// A trouble group with a new id and the fixed name "Conn1"; the rule adds its troubles to
        /// Troubles, which Checks reads.
        /// </summary>
        private class Group : Ralvatix.Tools.VerificationServices.TroubleGroup
        {
            public Group() : base(Guid.NewGuid()) { }

            public override string Name => "Conn1";
        }

        /// <summary>A service of the manager, for the connection check's argument (only its presence is read).</summary>
        private class ServiceProxy : System.Runtime.Remoting.Proxies.RealProxy
        {
            public ServiceProxy() : base(typeof(Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcService)) { }

            /// <summary>
            /// Every call through the proxy fails, so the check must not call any member of the
            /// service to produce its messages.
            /// </summary>
            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
            {
                throw new NotSupportedException();
            }
        }
    }
}
