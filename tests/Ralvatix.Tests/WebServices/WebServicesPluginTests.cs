/*
 * Starts a host with the Web Services plug-in and checks four things: what its initializer
 * registers, how a project item's manager keeps services, common bindings and behaviors through
 * save and reopen, which manager verbs are enabled in design and run mode, and whether the
 * bindings and behaviors editors commit on OK and roll back on Cancel. Each test passes a scenario
 * name to WebServicesHostRunner through HostRunner.InDomain; Run starts the host with its assembly
 * list and then runs that scenario, which records string facts. Editors run on the UI thread
 * through ModalDriver, and an EditorUndo provider ties undo steps to one editor id so they can be
 * counted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.Wizards;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor;
using Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.WebServices
{
    /// <summary>
    /// The Web Services manager plug-in (039) as the host loads it: its initializer's registrations
    ///, and the manager of a project item with its services, common bindings and behaviors
    /// through the project's save and reopen.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServicesPluginTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance; removed with its contents in Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvcs-" + Guid.NewGuid().ToString("N"));

        public WebServicesPluginTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // Every scenario in this class runs in a WebServicesHostRunner against the same
            // folder.
            return HostRunner.InDomain<WebServicesHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void InitializerRegistersFactoriesWizardsAndScriptHelper()
        {
            IDictionary<string, string> facts = Run("Registration");

            // Factories are looked up by owner type: the manager interface gets the configuration
            // factories, and ServiceDescriptor gets the service-level ones.
            Assert.Equal("BindingConfigurationFactory", facts["managerBindings"]);
            Assert.Equal("BindingFactory", facts["serviceBindings"]);
            Assert.Equal("BehaviorConfigurationFactory", facts["managerBehaviors"]);
            Assert.Equal("BehaviorFactory", facts["serviceBehaviors"]);
            Assert.Equal("BehaviorElementFactory", facts["elements"]);
            Assert.Equal("NewWebServiceWizard", facts["serviceWizards"]);
            // Wizard type names come back sorted, so their registration order does not matter.
            Assert.Equal("NewWebBasicHttpBindingWizard,NewWebNetTcpBindingWizard,NewWebWsHttpBindingWizard", facts["bindingWizards"]);
            Assert.Equal("NewWebCustomBehaviorWizard", facts["behaviorWizards"]);
        }

        [Fact]
        public void ManagerKeepsServicesBindingsAndBehaviorsThroughSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveAndReopen");

            Assert.Equal("WebSvcManager", facts["manager"]);
            // One Add raises ServicesCollectionChanged once.
            Assert.Equal("1", facts["servicesChanged"]);
            Assert.Equal("BasicHttpSystemBindingDescriptor:b", facts["binding"]);
            // A binding created from a type GUID with no name gets the name "binding".
            Assert.Equal("NetTcpSystemBindingDescriptor:binding", facts["noNativeName"]);
            Assert.Equal("Svc1", facts["reopenedServices"]);
            Assert.Equal("BasicHttpSystemBindingDescriptor:b", facts["reopenedBindings"]);
            // Only the count is checked, for the one behavior added before saving.
            Assert.Equal("1", facts["reopenedBehaviors"]);
        }
    }

    /// <summary>
    /// The manager's tree verbs as the designer offers them, its common-bindings editor through
    /// that verb and the find-context strategy the initializer registers.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServicesVerbsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvcv-" + Guid.NewGuid().ToString("N"));

        public WebServicesVerbsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void VerbsFollowTheModeAndTheBindingsEditorCommitsOrRollsBack()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WebServicesHostRunner>(runner => runner.Run(folder, "VerbsAndEditors"));

            // Copy-to-buffer is disabled in both modes; every other verb follows design mode.
            Assert.Equal("create:True,bindings:True,behaviors:True,copy:False,verify:True", facts["design"]);
            Assert.Equal("create:False,bindings:False,behaviors:False,copy:False,verify:False", facts["run"]);
            // From a service, the strategy yields its manager; from the manager itself, it yields
            // null.
            Assert.Equal("WebSvcManager:True,null:True", facts["context"]);
            // OK keeps the binding added in the editor as one undo step; Cancel (its discard question answered Yes) takes it back and leaves the saved manager clean.
            Assert.Equal("ok:1:1", facts["editOk"]);
            // The count 1 is the binding kept by the earlier OK edit.
            Assert.Equal("cancel:1:False", facts["editCancel"]);
            // Delete is enabled, and afterwards the manager holds only the binding kept from the
            // OK edit: Contains is False and the count is 1.
            Assert.Equal("deleteEnabled:True,kept:False/1", facts["delete"]);
        }

        [Fact]
        public void BehaviorsEditorCommitsOrRollsBack()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WebServicesHostRunner>(runner => runner.Run(folder, "BehaviorsEditor"));

            // OK keeps the behavior added in the editor as one undo step; Cancel (its discard question answered Yes) takes it back and leaves the saved manager clean.
            Assert.Equal("ok:1:1", facts["editOk"]);
            // The count 1 is the behavior kept by the earlier OK edit.
            Assert.Equal("cancel:1:False", facts["editCancel"]);
        }
    }

    public class WebServicesHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // A project in run mode reports its start through the alarm service.
            Fact("hostInit", StartHost(folder, "WebSvcs", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.Tools.Scripting", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.WebServices"));
            return RunScenario(folder, scenario);
        }

        private static string Names(string category)
        {
            // Names of every wizard in the category, sorted and joined with commas.
            return string.Join(",", WizardBase.GetWizards(category).Select(w => w.GetType().Name).OrderBy(n => n));
        }

        private void Registration(string file)
        {
            Fact("managerBindings", BaseBindingFactory.GetFactory(typeof(IWebSvcManager)).GetType().Name);
            Fact("serviceBindings", BaseBindingFactory.GetFactory(typeof(ServiceDescriptor)).GetType().Name);
            Fact("managerBehaviors", BaseBehaviorFactory.GetFactory(typeof(IWebSvcManager)).GetType().Name);
            Fact("serviceBehaviors", BaseBehaviorFactory.GetFactory(typeof(ServiceDescriptor)).GetType().Name);
            Fact("elements", BaseBehaviorElementFactory.GetFactory(typeof(ServiceDescriptor)).GetType().Name);
            Fact("serviceWizards", Names("NewWebServiceWizard"));
            Fact("bindingWizards", Names("NewWebBindingWizard"));
            Fact("behaviorWizards", Names("NewWebBehaviorWizard"));
        }

        private static string States(ViewController controller)
        {
            // Each verb id is wrapped in a bare Verb with empty texts, only to ask the controller
            // whether it is enabled.
            Func<Guid, bool> enabled = id => controller.IsVerbEnabled(new Verb(id, "", "", null));
            // The behaviors id here is the same value as EditBehaviors.
            return "create:" + enabled(new Guid("{49A6A62E-AE64-4266-BE1E-64BF156A06C8}")) + ",bindings:" + enabled(EditBindings)
                + ",behaviors:" + enabled(new Guid("{3C69DDB3-BC05-4888-96C1-74A8F44EB1B3}")) + ",copy:" + enabled(ViewController.CopyToBufferVerbId)
                + ",verify:" + enabled(ViewController.VerifyVerbId);
        }

        private static readonly Guid EditBindings = new Guid("{CE453F69-D570-44da-86FE-A8A7679241AC}");

        /// <summary>The common-bindings verb with a binding added through the editor's controller, closed with <paramref name="result"/>.</summary>
        private static void EditBindingsWith(ViewController controller, DialogResult result)
        {
            // ModalDriver runs the verb on the UI thread, handles the simple dialog it opens, and
            // answers Yes to the question that follows, which on Cancel is the discard question.
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => controller.DoVerb(EditBindings), ModalDriver.On<ObjectSheetSimpleDialog>(dialog =>
                {
                    var sheet = (Control)dialog.ActiveSheet;
                    // The sheet's private m_Controller field is read to add a BasicHttp binding at
                    // index 0.
                    ModalDriver.Field<IBindingCollectionController>(sheet, "m_Controller").CreateBinding(typeof(BasicHttpSystemBindingDescriptor).GUID, 0);
                    // Setting DialogResult through BeginInvoke lets this handler return before the
                    // modal dialog closes with the given result.
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = result));
                }), ModalDriver.Answer(DialogResult.Yes));
            });
        }

        private static readonly Guid EditBehaviors = new Guid("{3C69DDB3-BC05-4888-96C1-74A8F44EB1B3}");

        /// <summary>The common-behaviors verb with a custom behavior added through the editor's controller, closed with <paramref name="result"/>.</summary>
        private static void EditBehaviorsWith(ViewController controller, DialogResult result)
        {
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => controller.DoVerb(EditBehaviors), ModalDriver.On<ObjectSheetSimpleDialog>(dialog =>
                {
                    var sheet = (Control)dialog.ActiveSheet;
                    // Same path as the bindings editor, adding a BehaviorDescriptor through the
                    // behaviors sheet's controller.
                    ModalDriver.Field<IWebBehaviorsSheetController>(sheet, "m_Controller").CreateBehavior(typeof(BehaviorDescriptor).GUID, 0);
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = result));
                }), ModalDriver.Answer(DialogResult.Yes));
            });
        }

        private void BehaviorsEditor(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            ViewController controller = ViewController.GetViewController(manager);
            // A new editor id with its own undo policy, so GetUndoNames counts only the steps
            // recorded through this editor.
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            // Saving first leaves the manager clean, so the undo count and IsDirty reflect only
            // the edit.
            Project.Instance.Save();
            EditBehaviorsWith(controller, DialogResult.OK);
            // ok:1:1 means one behavior kept and one undo step.
            Fact("editOk", "ok:" + manager.CommonBehaviorsCollection.Count + ":" + UndoManager.Instance.GetUndoNames(editor).Length);
            // Saved again, so IsDirty after Cancel shows whether the rollback left anything
            // unsaved.
            Project.Instance.Save();
            EditBehaviorsWith(controller, DialogResult.Cancel);
            Fact("editCancel", "cancel:" + manager.CommonBehaviorsCollection.Count + ":" + manager.IsDirty);
        }

        private void VerbsAndEditors(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            ViewController controller = ViewController.GetViewController(manager);
            Fact("design", States(controller));
            // The same controller reports its verb states again with the project out of design
            // mode, and design mode is restored before the edits.
            Project.Instance.IsDesignMode = false;
            Fact("run", States(controller));
            Project.Instance.IsDesignMode = true;

            var service = new ServiceDescriptor(manager, "Svc1");
            manager.ServicesCollection.Add(service);
            // The locator's strategy for finding a manager-descriptor context, starting from a
            // ServiceDescriptor.
            IObjectProvider strategy = Ralvatix.Tools.Binding.Locator.GetFindValidContextStrategy(typeof(ServiceDescriptor), typeof(IWebSvcManagerDescriptor));
            Fact("context", strategy.GetObject(service).GetType().Name + ":" + (strategy.GetObject(service) == manager) + ",null:" + (strategy.GetObject(manager) == null));

            // The designer's editor manager hands the open editor's undo policy to the model.
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            Project.Instance.Save();
            EditBindingsWith(controller, DialogResult.OK);
            Fact("editOk", "ok:" + manager.CommonBindingsCollection.Count + ":" + UndoManager.Instance.GetUndoNames(editor).Length);
            Project.Instance.Save();
            EditBindingsWith(controller, DialogResult.Cancel);
            Fact("editCancel", "cancel:" + manager.CommonBindingsCollection.Count + ":" + manager.IsDirty);

            // A common binding "b" created from a live BasicHttpBinding, used to test its delete
            // verb.
            IWebSvcBindingDescriptor common = BaseBindingFactory.GetFactory(typeof(IWebSvcManager)).Create(new BasicHttpBinding(), manager, "b");
            manager.CommonBindingsCollection.Add(common);
            ViewController bindingController = ViewController.GetViewController(common);
            // Call runs the delete and then reports Contains/Count; if the delete throws, the
            // exception's type and message take their place.
            Fact("delete", "deleteEnabled:" + bindingController.IsVerbEnabled(new Verb(ViewController.DeleteVerbId, "", "", null)) + ",kept:" + Call(() => bindingController.DoVerb(ViewController.DeleteVerbId), () => manager.CommonBindingsCollection.Contains(common) + "/" + manager.CommonBindingsCollection.Count));
        }

        /// <summary>
        /// Hands the model an UndoPolicyNormal bound to one editor id.
        /// </summary>
        private sealed class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy { get; }
        }

        /// <summary>
        /// Runs action and then returns after's value; any exception becomes its type name and
        /// message joined by a colon.
        /// </summary>
        private static object Call(Action action, Func<object> after)
        {
            try
            {
                action();
                return after();
            }
            catch (Exception e)
            {
                return e.GetType().Name + ":" + e.Message;
            }
        }

        private void SaveAndReopen(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            Fact("manager", manager.GetType().Name);

            int changed = 0;
            // Counts change events for the single Add below.
            manager.ServicesCollectionChanged += (sender, e) => changed++;
            manager.ServicesCollection.Add(new ServiceDescriptor(manager, "Svc1"));
            Fact("servicesChanged", changed);

            IBindingDescriptorFactory bindings = BaseBindingFactory.GetFactory(typeof(IWebSvcManager));
            IWebSvcBindingDescriptor binding = bindings.Create(new BasicHttpBinding(), manager, "b");
            Fact("binding", binding.GetType().Name + ":" + binding.Name);
            // Created by type GUID without a name, and never added to the manager.
            IWebSvcBindingDescriptor nameless = bindings.Create(typeof(NetTcpSystemBindingDescriptor).GUID, manager);
            Fact("noNativeName", nameless.GetType().Name + ":" + nameless.Name);
            // Only "b" joins the common bindings, so the reopened list holds just that one.
            manager.CommonBindingsCollection.Add(binding);
            // One common behavior of the BehaviorDescriptor type, counted after reopening.
            manager.CommonBehaviorsCollection.Add(BaseBehaviorFactory.GetFactory(typeof(IWebSvcManager)).Create(typeof(BehaviorDescriptor).GUID, manager));

            // The project is saved and disposed before reopening, so the reopened manager is read
            // back from the saved file.
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            // Item1 is found by its id in the reopened project.
            var reopened = (WebSvcManager)Project.Instance.ProjectItems[item.Id].GetService(typeof(IWebSvcManager));
            Fact("reopenedServices", string.Join(",", reopened.ServicesCollection.Select(s => s.Name)));
            Fact("reopenedBindings", string.Join(",", reopened.CommonBindingsCollection.Select(b => b.GetType().Name + ":" + b.Name)));
            Fact("reopenedBehaviors", reopened.CommonBehaviorsCollection.Count);
        }
    }
}
