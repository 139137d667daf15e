/*
 * Registers the OPC DA connector with the host framework's static registries when the assembly is
 * initialized. The registrations cover a log, a license, a tag source, a wizard, view controllers,
 * drag-and-drop rules, a find type, load factories and a project item service. Initialize is the
 * single entry point, and each private Register method passes fixed type-to-handler pairs to one
 * registry. OPCDAConnectorObject appears in five of these tables, OPCDAGroup in three, and the two
 * tag descriptor types only in the view controller and serialization tables.
 */
using Ralvatix.ObjectModel.OPCDAConnector.Design;
using Ralvatix.ObjectModel.OPCDAConnector.TagManaging;
using Ralvatix.ObjectModel.OPCDAConnector.Wizards;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.OPCDAConnector.ViewControllers;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
	/// <summary>
	/// Carries the Initializer attribute and implements IInitializable; the class keeps no state,
	/// and all its work happens in Initialize.
	/// </summary>
	[Initializer]
	public class AssemblyInitializer: IInitializable
    {
        public void Initialize()
		{
            // The client log is ensured before the license and every other registration call.
            OPCClientLog.EnsureCreated();

            // This license instance is separate from the one paired with the tag source in
            // RegisterTagsSources.
            LicenseManager.RegisterLicense(new OPCDAConnectorLicense());
            RegisterTagsSources();
            RegisterWizards();
            RegisterViewControllers();
            RegisterDragDropActions();
            RegisterFindTypes();
			RegisterSerializationFactories();
            RegisterLocalProjectItemServices();
        }

        private static void RegisterFindTypes()
        {
            // Only connector objects are made findable, under the Objects group; groups and tag
            // descriptors are not registered with the find service.
            FindObjectRegistrator.RegisterType(typeof(OPCDAConnectorObject), FindTypeGroup.Objects);
        }
        private static void RegisterDragDropActions()
		{
			// Drops of a tagged object, a tagged object tree node or a tagged object tree onto an
			// OPCDAGroup are bound to DisabledAction. The binding uses DragDropEffects.All, so one
			// registration covers copy, move and link together rather than one helper per effect.
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(OPCDAGroup), new DisabledAction(), DragDropEffects.All);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectHolderTreeNode), typeof(OPCDAGroup), new DisabledAction(), DragDropEffects.All);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectTree), typeof(OPCDAGroup), new DisabledAction(), DragDropEffects.All);

            // For drops onto a connector, five source types get their own helper for each effect:
            // the object itself, the library tree and its node, and the primary tree and its node.
            // Copy is registered here, and link and move follow. Each registration creates a fresh
            // helper instance.
            DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), DragDropEffects.Copy);

            // Link registrations for the same five source types, each with its own
            // LinkTaggedObjectHelper.
            DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), DragDropEffects.Link);

            // Move registrations for the same five source types, each with its own
            // MoveTaggedObjectHelper.
            DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode), typeof(OPCDAConnectorObject), new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), DragDropEffects.Move);
        }

        /// <summary>
        /// Registers wizards.
        /// </summary>
        private static void RegisterWizards()
        {
            // The connector wizard is registered under the generic key NewTaggedObjectWizard
            // rather than a connector-specific name.
            WizardBase.Register("NewTaggedObjectWizard", new NewOPCDAConnectorWizard());
        }

        /// <summary>
        /// Registers view controllers prototypes.
        /// </summary>
        private static void RegisterViewControllers()
        {
            // Each instance is stored as a prototype keyed by the model type it displays; four
            // types get one each.
            ViewController.RegisterPrototype(typeof(OPCDAConnectorObject), new OPCDAConnectorViewController());
            ViewController.RegisterPrototype(typeof(OPCDAGroup), new OPCDAGroupViewController());
            ViewController.RegisterPrototype(typeof(OPCDASystemTagDescriptor), new OPCDACSystemTagDescriptorViewController());
            ViewController.RegisterPrototype(typeof(OPCDATagDescriptor), new OPCDATagDescriptorViewController());
        }

        /// <summary>
        /// Registers custom serialization factories.
        /// </summary>
        private static void RegisterSerializationFactories()
        {
            // Each model type is paired with its own static Load method as its factory for custom
            // deserialization.
            ObjectFactory.Register(typeof(OPCDAGroup), OPCDAGroup.Load);
            ObjectFactory.Register(typeof(OPCDAConnectorObject), OPCDAConnectorObject.Load);
            ObjectFactory.Register(typeof(OPCDATagDescriptor), OPCDATagDescriptor.Load);
            ObjectFactory.Register(typeof(OPCDASystemTagDescriptor), OPCDASystemTagDescriptor.Load);
        }

        private static void RegisterLocalProjectItemServices()
        {
            // The manager's static Id is the key that ties OPCDAConnectorManager to project items
            // as a Normal item type. The manager then answers GetService for
            // IOPCDAConnectorManager.
            LocalProjectItem.AddCustomServiceType(OPCDAConnectorManager.Id, typeof(OPCDAConnectorManager), Ralvatix.ObjectModel.ProjectManaging.ProjectItemTypes.Normal);
        }

        private static void RegisterTagsSources()
        {
            // The connector type becomes a tag source, paired with a newly created license
            // instance.
            TagsSourceRegistrator.RegisterSource(typeof(OPCDAConnectorObject), new OPCDAConnectorLicense());
        }
    }
}
