/*
 * Registers the schedule service's types and instances with the host framework's static
 * registries. Initialize calls one private static method per registry, in a fixed sequence. Most
 * registrations key a handler, prototype or factory by the object type it serves. The rest go by a
 * service id, a wizard category or the service type. The class holds no state of its own, so all
 * effects live in the registries it calls.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.ScheduleService.Binding;
using Ralvatix.ObjectModel.ScheduleService.Server;
using Ralvatix.ObjectModel.ScheduleService.ViewControllers;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleService.Trees.Design;
using Ralvatix.ObjectModel.ScheduleService.Wizards;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.ScheduleService
{
    [Initializer]
    // ReSharper disable once UnusedMember.Global
    public class AssemblyInitializer: IInitializable
    {
        #region IInitializable Members

        /// <summary>
        /// Runs every registration once, in the order listed; each helper below is independent of
        /// the others' results.
        /// </summary>
        public void Initialize()
        {
            RegisterLocalProjectItemServices();
            RegisterViewControllers();
            RegisterTypeProviders();
            RegisterTreeNodeActions();
            RegisterWizards();
            RegisterCustomActions();
            RegisterBinderEditors();
            RegisterFilters();
            RegisterBinderFactories();
            RegisterRemoteServices();
            RegisterProjectServerServices();
        }

        #endregion

        private static void RegisterRemoteServices()
        {
            // The factory is added once here and applies to remote project items in general, not
            // to a particular item.
            RemoteProjectItem.AddCustomServiceFactory(new RemoteScheduleManagerFactory());
        }

        private static void RegisterProjectServerServices()
        {
            // One ScheduleServer instance is created here and registered under its own type.
            ProjectServer.RegisterService(typeof(ScheduleServer), new ScheduleServer());
        }

        private static void RegisterFilters()
        {
            // The same filter class serves both the descriptor base type and tree nodes, with a
            // separate instance for each.
            Filter.RegisterFilter(typeof(ScheduleDescriptorBase), new SchedulesFilter());
            Filter.RegisterFilter(typeof(ScheduleTreeNode), new SchedulesFilter());
        }

        private static void RegisterBinderEditors()
        {
            // This maps a binder type to an editor control type; no instance of the editor is
            // created here.
            ObjectBinderEditors.Register(typeof(ScheduleBinder),
                                         typeof(Binding.Design.ScheduleBindingEditorControl));
        }

        private static void RegisterCustomActions()
        {
            // Four registrations cover move and copy for both drop targets (a schedule node and
            // the schedule tree), each with ScheduleDescriptor as the dragged type. The
            // DragDropEffects value is what tells the move entry from the copy entry for the same
            // pair of types.
            DragDropActions.RegisterDragDropAction(typeof(ScheduleTreeNode), typeof(ScheduleDescriptor),
                                                   new CustomActions.MoveScheduleCustomAction(), System.Windows.Forms.DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(ScheduleTree), typeof(ScheduleDescriptor),
                                                   new CustomActions.MoveScheduleCustomAction(), System.Windows.Forms.DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(ScheduleTreeNode), typeof(ScheduleDescriptor),
                                                   new CustomActions.CopyScheduleCustomAction(), System.Windows.Forms.DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(ScheduleTree), typeof(ScheduleDescriptor),
                                                   new CustomActions.CopyScheduleCustomAction(), System.Windows.Forms.DragDropEffects.Copy);
        }

        private static void RegisterTypeProviders()
        {
            ViewController.RegisterTypeProvider(typeof(ScheduleTreeNode), new ScheduleTreeNodeTypeProvider());
        }

        private static void RegisterWizards()
        {
            WizardBase.Register(NewScheduleWizard.WizardCategory, new CreateScheduleFromScratchWizard());
        }

        private static void RegisterTreeNodeActions()
        {
            // Adds the node builder that contributes the schedule manager's root node to project
            // item trees.
            ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(
                new ProjectItemTreeControlScheduleManagerNodeBuilder());
            TreeNodeActions.RegisterActions(typeof(ScheduleTree), new ScheduleTreeTreeNodeActions());
            TreeNodeActions.RegisterActions(typeof(ScheduleTreeNode), new ScheduleTreeNodeTreeNodeActions());
            // Descriptors reuse the node action class, with their own instance, so a descriptor
            // and its tree node offer the same actions.
            TreeNodeActions.RegisterActions(typeof(ScheduleDescriptor), new ScheduleTreeNodeTreeNodeActions());
        }

        private static void RegisterLocalProjectItemServices()
        {
            // ScheduleManager.Id is the fixed key that ties the local service to the
            // ScheduleManager type.
            LocalProjectItem.AddCustomServiceType(ScheduleManager.Id, typeof(ScheduleManager), ProjectItemTypes.Normal);
        }

        private static void RegisterViewControllers()
        {
            ViewController.RegisterPrototype(typeof(ScheduleTree), new ScheduleTreeViewController());
            ViewController.RegisterPrototype(typeof(ScheduleTreeNode), new ScheduleTreeNodeViewController());
            ViewController.RegisterPrototype(typeof(ScheduleDescriptorBase), new ScheduleViewController()); //apply to derived types
            ViewController.RegisterPrototype(typeof(ScheduleTypeTreeNode), new ScheduleTypeTreeNodeViewController());
            ViewController.RegisterPrototype(typeof(ScheduleTypeTree), new ScheduleTypeTreeViewController());
            // ScheduleType comes from the Tools namespace, not from this assembly.
            ViewController.RegisterPrototype(typeof(Tools.ScheduleManaging.ScheduleType), new ScheduleTypeViewController());
        }
        private static void RegisterBinderFactories()
        {
            // The binder factory is registered on its own, with no key type.
            ObjectBinderFactory.RegisterFactory(new ScheduleBinderFactory());
        }
    }
}
