/*
 * Exercises the web service connector plug-in inside a started host, one scenario per test. Each
 * test calls Run, which has a WebServiceConnectorHostRunner start the host with the plug-in
 * assemblies and run the private method named by the scenario. The scenario records string facts
 * under keys, and the test reads them back by key and asserts on them. Scenarios reach the
 * plug-in's internal types, verb ids and dialog fields by reflection, and drive its modal dialogs
 * on the UI thread through ModalDriver. Each test instance gets its own temporary folder, which
 * Dispose deletes with everything the scenario wrote into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServiceConnector;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.WebServiceConnector
{
    /// <summary>
    /// The web service connector (038) as the host loads it: its initializer registers the wizard and the
    /// connector as a licensed tag source, and a connector with a child group keeps its service,
    /// endpoint and contract ids and the group's call settings through the project's save and reopen.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServiceConnectorTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so a project file saved by one scenario is never
        /// opened by another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvc-" + Guid.NewGuid().ToString("N"));

        public WebServiceConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deleted recursively, because the scenario leaves a saved project inside it.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario, string registration, bool isTrial)
        {
            // The runner's string array comes back here as a dictionary keyed by fact name, which
            // is how the tests below index it.
            return HostRunner.InDomain<WebServiceConnectorHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void HostRegistersPlugIn_ConnectorAndGroupSettingsSurviveSaveAndReopen()
        {
            // Empty registration with isTrial true, so the connector is licensed and the project
            // can be built and saved.
            IDictionary<string, string> facts = Run("SaveAndReopen", "", true);

            // Exactly one NewWebServiceConnectorWizard is registered among the
            // "NewTaggedObjectWizard" wizards.
            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("WebService.Client", facts["tagSource"]);
            Assert.Equal(WebServiceConnectorHostRunner.ServiceId.ToString(), facts["service"]);
            Assert.Equal(WebServiceConnectorHostRunner.EndpointId.ToString(), facts["endpoint"]);
            Assert.Equal(WebServiceConnectorHostRunner.ContractId.ToString(), facts["contract"]);
            // False and True are the values SaveAndReopen gave Enabled and RunAsynchronously
            // before saving, read back from the reopened group.
            Assert.Equal("False", facts["enabled"]);
            Assert.Equal("True", facts["async"]);
        }

        [Fact]
        public void CreateGroupVerbAddsTheNamedGroupOnOkAndNothingOnCancel_EditGroupSetsItsCallSettings()
        {
            IDictionary<string, string> facts = Run("CreateGroup", "", true);

            // OK adds the group under the typed name as one undo step; Cancel rolls the new group back.
            Assert.Equal("Pumps:1", facts["ok"]);
            // After Cancel the children are still only "Pumps" and the undo count is still 1, so
            // "Valves" left neither a node nor an undo step.
            Assert.Equal("Pumps:1", facts["cancel"]);
            // "Edit group" writes the ticked call setting into the group as one more undo step.
            Assert.Equal("True:2", facts["edit"]);
        }

        [Fact]
        public void ConnectorWizardBindsTheNewConnectorToThePickedServiceEndpointAndContract()
        {
            IDictionary<string, string> facts = Run("CreateConnector", "", true);

            // The connection sheet opens with the manager's only service, "Calc", and its only
            // endpoint, "ep", already shown in its combo boxes.
            Assert.Equal("Calc/ep", facts["picked"]);
            // Service, endpoint and contract ids of the new connector each equal those of the
            // single service built by CreateProjectWithService.
            Assert.Equal("True:True:True", facts["connector"]);
        }

        [Fact]
        public void VerifyTagsListsTagsWhoseOperationIsGoneAndDeleteRemovesThemFromConnectorAndGroups()
        {
            IDictionary<string, string> facts = Run("VerifyTags", "", true);

            // The connector's "Gone" tag and the group's "Gone" tag, listed in that order.
            Assert.Equal("Gone,Gone", facts["listed"]);
            // Connector tags, then "/", then group tags: only the connector's "Add" is left, and
            // the group has none.
            Assert.Equal("Add/", facts["left"]);
            // The verification trouble of the group's tag whose operation is gone: its fix opens the group's tag editor.
            Assert.Equal("PropertySheetSimpleDialog", facts["fix"]);
        }

        [Fact]
        public void EditTagsVerbListsTheContractsOperationsAndOkMakesATagOfEachTickedOne()
        {
            IDictionary<string, string> facts = Run("EditTags", "", true);

            // The group's tag of "Add" comes in ticked; "Check all" ticks "Sub" too, whose row the selected tags' grid paints
            // with its status image, and OK adds its tag as one undo step.
            Assert.Equal("Add:True,Sub:False", facts["listed"]);
            // After "Check all" both operations are selected, in contract order.
            Assert.Equal("Add,Sub", facts["selected"]);
            Assert.Equal("Add:True,Sub:True", facts["shown"]);
            // Both tags on the group, with one undo step in the editor's history.
            Assert.Equal("Add,Sub:1", facts["tags"]);
            // The new "Sub" tag points at the "Sub" operation by id.
            Assert.Equal("True", facts["subOperation"]);
            // The unchanged operation's tag, whose parameter was renamed, is kept rather than removed and made anew.
            Assert.Equal("True", facts["addKept"]);
        }

        [Fact]
        public void TrialIsLicensed_ARegistrationWithoutWebServiceClientRefusesAProjectWithAConnector()
        {
            IDictionary<string, string> trial = Run("Licence", "", true);
            // Trial mode licenses the connector type as a tag source.
            Assert.Equal("True", trial["isLicenced"]);
            Assert.Equal("ok", trial["check"]);

            // A registration of "Name=Plant" with isTrial false does not include the connector's
            // component.
            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("False", registered["isLicenced"]);
            // Without a connector in the project the check still passes; adding one is what makes
            // it throw.
            Assert.Equal("ok", registered["checkWithoutConnector"]);
            Assert.Equal("LicenseException", registered["check"]);
        }
    }

    /// <summary>
    /// Runs inside the host's domain. Run starts the host, finds the connector assembly and hands
    /// the scenario name to RunScenario. Each scenario method records its results with Fact.
    /// </summary>
    public class WebServiceConnectorHostRunner : HostRunner
    {
        /// <summary>
        /// Prefix for the full names of the connector plug-in's types, which are looked up by
        /// string in the loaded assembly.
        /// </summary>
        private const string Namespace = "Ralvatix.ObjectModel.WebServiceConnector.";
        /// <summary>
        /// Fixed ids that SaveAndReopen writes into a connector and the test compares after
        /// reopening. No service with these ids is created; they only have to come back unchanged.
        /// </summary>
        public static readonly Guid ServiceId = new Guid("0b4c3a1e-7f6d-4a41-9f1e-2d5a6c7b8e91");
        public static readonly Guid EndpointId = new Guid("1c5d4b2f-806e-4b52-a02f-3e6b7d8c9fa2");
        public static readonly Guid ContractId = new Guid("2d6e5c30-917f-4c63-b130-4f7c8e9da0b3");

        /// <summary>
        /// Reads a public instance property by name on the runtime type. GetProperty returns null
        /// for a wrong name, so a typo shows up as a NullReferenceException.
        /// </summary>
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        /// <summary>
        /// Writes a public instance property by name, boxing the value, as SaveAndReopen does for
        /// ids and flags.
        /// </summary>
        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

        /// <summary>
        /// Set by Run before any scenario runs; every scenario that looks up a plug-in type reads
        /// it.
        /// </summary>
        private Assembly assembly;

        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            // These three scenarios build services, contracts and operations, so the host also
            // loads the scripting and web services assemblies. The others load only the base set
            // with the connector.
            if (scenario == "VerifyTags" || scenario == "CreateConnector" || scenario == "EditTags")
                StartHost(folder, "WebSvc", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.Tools.Scripting", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.WebServices", "Ralvatix.ObjectModel.WebServiceConnector");
            else
                StartHost(folder, "WebSvc", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.WebServiceConnector");
            // The plug-in is found by simple name among the loaded assemblies. First throws if
            // StartHost did not load it.
            assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceConnector");
            return RunScenario(folder, scenario);
        }

        private void Licence(string file)
        {
            Type connectorType = assembly.GetType(Namespace + "WebServiceConnectorObject");
            // The license object registered for the connector type in the tag source registry says
            // whether this registration covers it.
            Fact("isLicenced", Get(TagsSourceRegistrator.GetTypesList()[connectorType], "IsLicenced"));
            // A project with a library item and a normal item, the layout every scenario here
            // starts from.
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // Checked before any connector exists, so a failure here would not come from the
            // connector.
            Fact("checkWithoutConnector", Check());
            // The connector is made through its static Create by reflection and placed as "Ws1"
            // under the item's primary tree root.
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Ws1", (TaggedObject)connectorType.GetMethod("Create").Invoke(null, null));
            Fact("check", Check());
        }

        private static string Check()
        {
            // Success maps to "ok" and a LicenseException to its type name. Any other exception is
            // not caught and ends the scenario.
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

        /// <summary>The connector's "Create group" verb, its group dialog closed with <paramref name="result"/> after the name is typed.</summary>
        private static string CreateGroupWith(ObjectTreeNode connectorNode, Guid verb, string name, DialogResult result)
        {
            // The verb opens a modal dialog, so it runs on the UI thread under ModalDriver, which
            // gives the handler the PropertySheetSimpleDialog once it is shown.
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => ViewController.GetViewController(connectorNode).DoVerb(verb), ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    // The group name box is found by control name anywhere in the dialog. Single
                    // throws if it is missing or appears twice.
                    dialog.Controls.Find("_textBox_groupName", true).Single().Text = name;
                    // The result is set through BeginInvoke, so the dialog closes from its own
                    // message loop after the handler has returned.
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = result));
                }), ModalDriver.Answer(DialogResult.Yes));
            });
            // Child names of the connector node after the dialog closed, joined with commas.
            // "Pumps" after OK, and still "Pumps" after a cancelled "Valves".
            return string.Join(",", connectorNode.Nodes.Cast<ObjectTreeNode>().Select(n => n.Name));
        }

        private void CreateGroup(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            // Made by reflection through the static Create, then cast to ProjectItemBoundObject to
            // get a tree node.
            object connector = assembly.GetType(Namespace + "WebServiceConnectorObject").GetMethod("Create").Invoke(null, null);
            ObjectTreeNode connectorNode = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", (ProjectItemBoundObject)connector);
            root.Nodes.Add(connectorNode);
            // The designer's editor manager hands the open editor's undo policy to the model.
            Guid editor = Guid.NewGuid();
            // Set before any verb, so the steps the verbs record go into this editor's undo
            // history. GetUndoNames(editor).Length then counts them.
            UndoPolicy.Provider = new EditorUndo(editor);
            // The verb id is a private static field of the connector's view controller, read so
            // DoVerb can be called with it.
            var verb = (Guid)assembly.GetType(Namespace + "ViewControllers.WebServiceConnectorViewController").GetField("CREATE_GROUP_VERB_ID", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Fact("ok", CreateGroupWith(connectorNode, verb, "Pumps", DialogResult.OK) + ":" + UndoManager.Instance.GetUndoNames(editor).Length);
            // The second call reuses the same connector node, so its result shows whether the
            // cancelled group was rolled back.
            Fact("cancel", CreateGroupWith(connectorNode, verb, "Valves", DialogResult.Cancel) + ":" + UndoManager.Instance.GetUndoNames(editor).Length);

            // The group's "Edit group" verb: its call settings sheet, "run asynchronously" ticked, then OK.
            ObjectTreeNode groupNode = connectorNode.Nodes.Cast<ObjectTreeNode>().Single();
            // The group object behind the node, read after the verb to see the setting the sheet
            // wrote.
            object group = ((ITaggedObjectTreeNode)groupNode).PeekObject();
            // The group's own view controller holds the "Edit group" verb id.
            var edit = (Guid)assembly.GetType(Namespace + "ViewControllers.WebServiceGroupViewController").GetField("EDIT_GROUP_VERB_ID", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => ViewController.GetViewController(groupNode).DoVerb(edit), ModalDriver.On<PropertySheetsDialog>(dialog =>
                {
                    ((CheckBox)dialog.Controls.Find("_checkBox_asyncRun", true).Single()).Checked = true;
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                }), ModalDriver.Answer(DialogResult.Yes));
            });
            // Expected "True:2": the ticked setting is on the group and the edit adds a second
            // undo step after the group's creation.
            Fact("edit", Get(group, "RunAsynchronously") + ":" + UndoManager.Instance.GetUndoNames(editor).Length);
        }

        /// <summary>
        /// A connector bound to the manager's service, with a tag of its contract's "Add" and, on itself and in its group,
        /// a tag of an operation the contract no longer has; the "verify tags" verb, its dialog answered "delete tags".
        /// </summary>
        /// <summary>A project whose manager has the service "Calc": contract ICalculator with "Add", binding and endpoint "ep".</summary>
        private static ServiceDescriptor CreateProjectWithService(string file, out LocalProjectItem item, out OperationDescriptor gone)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The item's web service manager, cast to its concrete type to reach
            // ServicesCollection.
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            var service = new ServiceDescriptor(manager, "Calc");
            var contract = new ContractDescriptor(service, "ICalculator");
            service.ContractsCollection.Add(contract);
            var add = new OperationDescriptor(contract, "Add");
            contract.OperationsCollection.Add(add);
            // Created on the contract but never added to OperationsCollection, so tags made from
            // it point at an operation the contract does not have.
            gone = new OperationDescriptor(contract, "Gone");
            // The binding descriptor comes from the factory registered for ServiceDescriptor,
            // wrapping a WCF BasicHttpBinding named "basic".
            IWebSvcBindingDescriptor binding = BaseBindingFactory.GetFactory(typeof(ServiceDescriptor)).Create(new BasicHttpBinding(), service, "basic");
            service.BindingsCollection.Add(binding);
            // The endpoint refers to its contract and binding by their native names and uses the
            // default behavior id.
            var endpoint = new EndpointDescriptor(service, "ep") { ContractId = contract.NativeName, BindingId = binding.NativeName, BehaviorId = DefaultBehaviorDescriptor.DefaultId };
            service.EndpointsCollection.Add(endpoint);
            // The service is added to the manager only after its contract, binding and endpoint
            // are filled in.
            manager.ServicesCollection.Add(service);
            return service;
        }

        /// <summary>The connector wizard as the designer's "new tagged object" runs it: the connection sheet with the manager's service and endpoint picked, then OK.</summary>
        private void CreateConnector(string file)
        {
            LocalProjectItem item;
            OperationDescriptor gone;
            ServiceDescriptor service = CreateProjectWithService(file, out item, out gone);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            // The connector's wizard is the one of type name "NewWebServiceConnectorWizard" among
            // the "NewTaggedObjectWizard" wizards. Single throws unless there is exactly one.
            var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").Single(w => w.GetType().Name == "NewWebServiceConnectorWizard");
            UiThread.Run(delegate
            {
                // Activate gets the new object's name and the parent node, as the designer gives
                // them.
                ModalDriver.Run(() => wizard.Activate("Ws1", root), ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    // The combo box texts are recorded before OK, to show what the sheet
                    // preselected.
                    Fact("picked", ((ComboBox)dialog.Controls.Find("_comboBox_webServices", true).Single()).Text + "/" + ((ComboBox)dialog.Controls.Find("_comboBox_endPoint", true).Single()).Text);
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                }));
            });
            // The new connector is found as the root child named "Ws1".
            var connector = (WebServiceConnectorObject)((ITaggedObjectTreeNode)root.Nodes.Cast<ObjectTreeNode>().Single(n => n.Name == "Ws1")).PeekObject();
            // Service index 0 is enough, because CreateProjectWithService adds exactly one
            // endpoint and one contract.
            Fact("connector", (connector.WebServiceId == service.Id) + ":" + (connector.EndPointId == service.Endpoints[0].Id) + ":" + (connector.ContractId == service.Contracts[0].Id));
        }

        /// <summary>
        /// A connector bound to the manager's service, with a tag of its contract's "Add" and, on itself and in its group,
        /// a tag of an operation the contract no longer has; the "verify tags" verb, its dialog answered "delete tags".
        /// </summary>
        private void VerifyTags(string file)
        {
            LocalProjectItem item;
            OperationDescriptor gone;
            ServiceDescriptor service = CreateProjectWithService(file, out item, out gone);
            ContractDescriptor contract = (ContractDescriptor)service.Contracts[0];
            var add = (OperationDescriptor)contract.Operations[0];
            var endpoint = service.Endpoints[0];
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;
            // Built directly rather than through the wizard; only service and endpoint ids are
            // set, and the "verify tags" verb gets its contract from the endpoint.
            WebServiceConnectorObject connector = WebServiceConnectorObject.Create();
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", connector);
            root.Nodes.Add(connectorNode);
            connector.WebServiceId = service.Id;
            connector.EndPointId = endpoint.Id;
            WebServiceGroup group = WebServiceGroup.Create();
            connectorNode.Nodes.Add(tree.CreateNode("G1", group));
            // "Add" exists in the contract; the two "Gone" tags, one on the connector and one on
            // the group, do not.
            connector.TagDescriptors.Add(WebServiceTagDescriptor.Create(connector, "Add", false, add));
            connector.TagDescriptors.Add(WebServiceTagDescriptor.Create(connector, "Gone", false, gone));
            group.TagDescriptors.Add(WebServiceTagDescriptor.Create(group, "Gone", false, gone));

            // The tag rule type is created through a non-public constructor, hence the true
            // argument.
            var rule = (Ralvatix.Tools.VerificationServices.Rule)Activator.CreateInstance(assembly.GetType(Namespace + "VerificationService.WebServiceTagRule"), true);
            var troubles = new Troubles();
            // The rule's non-public Check runs on the group's single tag and writes its troubles
            // into the Troubles group.
            rule.GetType().GetMethod("Check", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rule, new object[] { group.TagDescriptors.OfType<WebServiceTagDescriptor>().Single(), troubles });
            UiThread.Run(delegate
            {
                // The first trouble's Fix runs under ModalDriver. Whatever dialog comes on top is
                // recorded by type name and cancelled, so nothing is changed.
                ModalDriver.Run(((Ralvatix.Tools.VerificationServices.Trouble)troubles.Troubles[0]).Fix, ModalDriver.OnTop("PropertySheetSimpleDialog", dialog =>
                {
                    Fact("fix", dialog.GetType().Name);
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.Cancel));
                }));
            });

            var verify = (Guid)assembly.GetType(Namespace + "ViewControllers.WebServiceConnectorViewController").GetField("VERIFY_TAGS_VERB_ID", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            UiThread.Run(delegate
            {
                // The "verify tags" dialog's WrongTags property lists the tags whose operation is
                // gone.
                ModalDriver.Run(() => ViewController.GetViewController(connectorNode).DoVerb(verify), ModalDriver.On("ValidateTagsDialog", dialog =>
                {
                    Fact("listed", string.Join(",", ((IEnumerable<WebServiceTagDescriptor>)dialog.GetType().GetProperty("WrongTags").GetValue(dialog)).Select(t => t.Name)));
                    // Set directly inside the handler: OK is the dialog's "delete tags" answer,
                    // and the tags left afterwards are read below.
                    dialog.DialogResult = DialogResult.OK;
                }));
            });
            Fact("left", Tags(connector) + "/" + Tags(group));
        }

        /// <summary>
        /// The group's "Edit tags" verb on a connector bound to the manager's service, whose contract has "Add" (already a
        /// tag of the group) and "Sub": the tags sheet's "Check all", then OK.
        /// </summary>
        private void EditTags(string file)
        {
            LocalProjectItem item;
            OperationDescriptor gone;
            ServiceDescriptor service = CreateProjectWithService(file, out item, out gone);
            var contract = (ContractDescriptor)service.Contracts[0];
            var add = (OperationDescriptor)contract.Operations[0];
            // A parameter renamed in the service editor: the tag's attribute takes the new name, not the native one.
            add.ParametersCollection.Add(new ParameterDescriptor(add, "a", typeof(int).FullName, WebParameterDirection.In, 0) { Name = "First" });
            // "Sub" is added to the contract but gets no tag, so the sheet lists it unticked.
            var sub = new OperationDescriptor(contract, "Sub");
            contract.OperationsCollection.Add(sub);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;
            WebServiceConnectorObject connector = WebServiceConnectorObject.Create();
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", connector);
            root.Nodes.Add(connectorNode);
            connector.WebServiceId = service.Id;
            connector.EndPointId = service.Endpoints[0].Id;
            WebServiceGroup group = WebServiceGroup.Create();
            ObjectTreeNode groupNode = tree.CreateNode("G1", group);
            connectorNode.Nodes.Add(groupNode);
            // The tag object is kept so its identity can be checked after OK.
            WebServiceTagDescriptor addTag = WebServiceTagDescriptor.Create(group, "Add", false, add);
            group.TagDescriptors.Add(addTag);

            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            var edit = (Guid)assembly.GetType(Namespace + "ViewControllers.WebServiceGroupViewController").GetField("EDIT_TAGS_VERB_ID", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            UiThread.Run(delegate
            {
                // The sheet fills its grids when it loads.
                Func<Form, DataGridView> operations = form => ModalDriver.Field<DataGridView>(ModalDriver.Find(form, "WebServiceTagsControl"), "_dataGridView_operations");
                // The last argument holds the handler back until some operations row has a Tag,
                // which happens once the sheet has filled its grids.
                ModalDriver.Run(() => ViewController.GetViewController(groupNode).DoVerb(edit), ModalDriver.OnTop("PropertySheetSimpleDialog", dialog =>
                {
                    var control = (Ralvatix.ObjectModel.WebServiceConnector.Design.WebServiceTagsControl)ModalDriver.Find(dialog, "WebServiceTagsControl");
                    // Each row gives cell 1, the operation name, then cell 0, its tick. Only "Add"
                    // comes in ticked, because the group already has its tag.
                    Fact("listed", string.Join(",", operations(dialog).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value + ":" + r.Cells[0].Value)));
                    // Clicking "Check all" ticks every operation, so SelectedTags gains "Sub".
                    ModalDriver.Field<ToolStripButton>(control, "_toolStripButton_checkAll").PerformClick();
                    Fact("selected", string.Join(",", control.SelectedTags.Select(t => t.Name)));
                    // The selected tags' grid is painted with each row's status image (an icon gave InvalidCastException).
                    var grid = ModalDriver.Field<DataGridView>(control, "_dataGridView_selected");
                    // Drawing the selected tags' grid into a bitmap makes it format every cell.
                    // FormattedValue is read only after that.
                    using (var bitmap = new System.Drawing.Bitmap(grid.Width, grid.Height))
                        grid.DrawToBitmap(bitmap, grid.ClientRectangle);
                    // Each selected row's name with whether cell 0 formats to an Image.
                    Fact("shown", string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value + ":" + (r.Cells[0].FormattedValue is System.Drawing.Image))));
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                }, dialog => operations(dialog).Rows.Cast<DataGridViewRow>().Any(r => r.Tag != null)));
            });
            Fact("tags", Tags(group) + ":" + UndoManager.Instance.GetUndoNames(editor).Length);
            // If no "Sub" tag exists, the null-conditional gives null, which is not equal to
            // sub.Id, so the fact is False.
            Fact("subOperation", group.TagDescriptors.OfType<WebServiceTagDescriptor>().FirstOrDefault(t => t.Name == "Sub")?.WebSvcOperationId == sub.Id);
            // Contains on the collection, against the same tag object made before the verb,
            // showing it was kept rather than replaced by a new one.
            Fact("addKept", group.TagDescriptors.Contains(addTag));
        }

        /// <summary>
        /// Tag names of the group in collection order, comma-joined. VerifyTags also calls it with
        /// the connector.
        /// </summary>
        private static string Tags(WebServiceGroup group) => string.Join(",", group.TagDescriptors.OfType<WebServiceTagDescriptor>().Select(t => t.Name));

        /// <summary>
        /// A minimal trouble group with a fresh id, named "G1", that receives what the rule's Check
        /// reports.
        /// </summary>
        private sealed class Troubles : Ralvatix.Tools.VerificationServices.TroubleGroup
        {
            public Troubles() : base(Guid.NewGuid()) { }

            public override string Name => "G1";
        }

        /// <summary>
        /// Gives the model a normal undo policy bound to one editor id, so UndoManager can count
        /// that editor's steps.
        /// </summary>
        private sealed class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy { get; }
        }

        private void SaveAndReopen(string file)
        {
            // Counted rather than looked up with Single, so a missing or doubled registration
            // shows in the fact instead of throwing.
            Fact("wizards", WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "NewWebServiceConnectorWizard"));

            Type connectorType = assembly.GetType(Namespace + "WebServiceConnectorObject");
            // The tag source license registered for the connector type reports its component name.
            Fact("tagSource", ((LicenseBase)TagsSourceRegistrator.GetTypesList()[connectorType]).ComponentName);

            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;

            object connector = connectorType.GetMethod("Create").Invoke(null, null);
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", (ProjectItemBoundObject)connector);
            root.Nodes.Add(connectorNode);
            // Set by reflection on the boxed connector, with the fixed ids the test compares after
            // reopening.
            Set(connector, "WebServiceId", ServiceId);
            Set(connector, "EndPointId", EndpointId);
            Set(connector, "ContractId", ContractId);

            object group = assembly.GetType(Namespace + "WebServiceGroup").GetMethod("Create").Invoke(null, null);
            ObjectTreeNode groupNode = tree.CreateNode("G1", (ProjectItemBoundObject)group);
            connectorNode.Nodes.Add(groupNode);
            // The group's call settings are set to Enabled false and RunAsynchronously true, and
            // the test expects exactly these back.
            Set(group, "Enabled", false);
            Set(group, "RunAsynchronously", true);

            // Node ids are kept because the objects themselves are gone after Dispose, and the
            // reopened tree is searched by id.
            Guid connectorId = connectorNode.Id, groupId = groupNode.Id;
            Project.Instance.Save();
            // Disposed before Open, so the values read next come from the saved file and not from
            // the objects in memory.
            Project.Instance.Dispose();
            Project.Open(file);
            // The reopened item is found by the same id, and its primary tree's NodeMap gives the
            // nodes by their kept ids.
            ObjectTree reopenedTree = Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            object reopened = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[connectorId]).PeekObject();
            object reopenedGroup = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[groupId]).PeekObject();
            Fact("service", Get(reopened, "WebServiceId"));
            Fact("endpoint", Get(reopened, "EndPointId"));
            Fact("contract", Get(reopened, "ContractId"));
            Fact("enabled", Get(reopenedGroup, "Enabled"));
            Fact("async", Get(reopenedGroup, "RunAsynchronously"));
        }
    }
}
