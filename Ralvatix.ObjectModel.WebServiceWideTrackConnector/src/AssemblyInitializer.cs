/*
 * Registers this assembly's DA and HDA web service connector types with the application's shared
 * static registries when Initialize runs. Initialize first makes sure the two connector log
 * objects exist. It then calls seven private registration methods in a fixed order: wizards, view
 * controllers, find types, serialization factories, verification rules, drag-and-drop actions and
 * tag sources. Each method maps a type from this assembly to an instance or delegate that the host
 * uses later, such as the static Load factories of the tag descriptors or the rule classes that
 * report a missing group or object type. The class keeps no state of its own.
 */
using Ralvatix.ObjectModel.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Licensing;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using System.Linq;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    /// <summary>
    /// Sealed and without fields, so all of its work happens through Initialize, the IInitializable
    /// member; calling it twice would submit every registration a second time.
    /// </summary>
    public sealed class AssemblyInitializer : IInitializable
    {
        public void Initialize()
        {
            // 1.Ensure that all loggers for this assembly are created
            WebServiceWideTrackDAConnectorLog.EnsureCreated();
            WebServiceWideTrackHDAConnectorLog.EnsureCreated();

            // 2.Register wizards
            RegisterWizards();
            // 3.Register view controllers
            RegisterViewControllers();
            // 4.Register FindTypes
            RegisterFindTypes();
            // 5.Register serialization factories
            RegisterSerializationFactories();
            // 6.Register verification rules
            RegisterVerificationRules();
            // 7.Register Drag&Drop actions
            RegisterDragDropActions();
            // 8.Register Tags Sources
            RegisterTagSources();
        }

        /// <summary>
        /// Each connector type is registered together with the license object that governs it as a
        /// tag source; the licences also go to the project-wide check (they share one key, so the
        /// last one registered is the one checked).
        /// </summary>
        private static void RegisterTagSources()
        {
            // LicenseManager receives one licence instance per connector kind, while
            // RegisterSource below gets its own fresh instances, so the two registries never share
            // a licence object.
            LicenseManager.RegisterLicense(new WebServiceWideTrackDAConnectorLicense());
            LicenseManager.RegisterLicense(new WebServiceWideTrackHDAConnectorLicense());
            // The DA and HDA connector objects are the only types registered as tag sources; their
            // groups and descriptors are not.
            TagsSourceRegistrator.RegisterSource(typeof(WebServiceWideTrackDAConnectorObject),
                                                 new WebServiceWideTrackDAConnectorLicense());
            TagsSourceRegistrator.RegisterSource(typeof(WebServiceWideTrackHDAConnectorObject), new WebServiceWideTrackHDAConnectorLicense());
        }

        private static void RegisterWizards()
        {
            // The same name string is passed for both wizards, DA first and HDA second, so a
            // change to that name has to be made on both lines to keep them registered under one
            // name.
            Ralvatix.ObjectModel.Wizards.WizardBase.Register("NewTaggedObjectWizard", new Wizards.NewWebServiceWideTrackDAConnectorWizard());
            Ralvatix.ObjectModel.Wizards.WizardBase.Register("NewTaggedObjectWizard", new Wizards.NewWebServiceWideTrackHDAConnectorWizard());
        }

        private static void RegisterViewControllers()
        {
            // There is one prototype controller per type. The DA side covers the connector, its
            // system tag descriptor, its tag descriptor and its group. The HDA side below covers
            // only the connector and its two descriptor types, since no HDA group type appears in
            // these registrations.
            ViewController.RegisterPrototype(typeof(WebServiceWideTrackDAConnectorObject), new ViewControllers.WebServiceWideTrackDAConnectorViewController());
            ViewController.RegisterPrototype(typeof(TagManaging.WebServiceWideTrackDASystemTagDescriptor), new ViewControllers.WebServiceWideTrackDASystemTagDescriptorViewController());
            ViewController.RegisterPrototype(typeof(TagManaging.WebServiceWideTrackDATagDescriptor), new ViewControllers.WebServiceWideTrackDATagDescriptorViewController());
            ViewController.RegisterPrototype(typeof(WebServiceWideTrackDAGroup), new ViewControllers.WebServiceWideTrackDAGroupViewController());


            ViewController.RegisterPrototype(typeof(WebServiceWideTrackHDAConnectorObject), new ViewControllers.WebServiceWideTrackHDAConnectorViewController());
            ViewController.RegisterPrototype(typeof(TagManaging.WebServiceWideTrackHDASystemTagDescriptor), new ViewControllers.WebServiceWideTrackHDASystemTagDescriptorViewController());
            ViewController.RegisterPrototype(typeof(TagManaging.WebServiceWideTrackHDATagDescriptor), new ViewControllers.WebServiceWideTrackHDATagDescriptorViewController());
        }

        private static void RegisterVerificationRules()
        {
            // Three rules are registered: the DA connector rule reports a connector with no
            // attached DA group, and the DA tag rule reports a descriptor whose object type is
            // None. HDA tag descriptors get no rule here.
            VerificationManager.RegisterRule(typeof(WebServiceWideTrackDAConnectorObject), new VerificationService.WebServiceWideTrackDAConnectorObjectRule());
            VerificationManager.RegisterRule(typeof(TagManaging.WebServiceWideTrackDATagDescriptor), new VerificationService.WebServiceWideTrackDATagRule());
            VerificationManager.RegisterRule(typeof(WebServiceWideTrackHDAConnectorObject), new VerificationService.WebServiceWideTrackHDAConnectorObjectRule());
        }

        private static void RegisterSerializationFactories()
        {
            // Each entry pairs a type with its static Load, which builds an empty instance and
            // hands it the node. The seven entries cover every connector, group and descriptor
            // type registered elsewhere in this file.
            ObjectFactory.Register(typeof(WebServiceWideTrackDAConnectorObject), new ObjectFactory.CreateDelegate(WebServiceWideTrackDAConnectorObject.Load));
            ObjectFactory.Register(typeof(WebServiceWideTrackDAGroup), new ObjectFactory.CreateDelegate(WebServiceWideTrackDAGroup.Load));
            ObjectFactory.Register(typeof(TagManaging.WebServiceWideTrackDASystemTagDescriptor), new ObjectFactory.CreateDelegate(TagManaging.WebServiceWideTrackDASystemTagDescriptor.Load));
            ObjectFactory.Register(typeof(TagManaging.WebServiceWideTrackDATagDescriptor), new ObjectFactory.CreateDelegate(TagManaging.WebServiceWideTrackDATagDescriptor.Load));

            ObjectFactory.Register(typeof(WebServiceWideTrackHDAConnectorObject), new ObjectFactory.CreateDelegate(WebServiceWideTrackHDAConnectorObject.Load));
            ObjectFactory.Register(typeof(TagManaging.WebServiceWideTrackHDASystemTagDescriptor), new ObjectFactory.CreateDelegate(TagManaging.WebServiceWideTrackHDASystemTagDescriptor.Load));
            ObjectFactory.Register(typeof(TagManaging.WebServiceWideTrackHDATagDescriptor), new ObjectFactory.CreateDelegate(TagManaging.WebServiceWideTrackHDATagDescriptor.Load));

        }

        private static void RegisterFindTypes()
        {
            // Only the two connector objects are made findable, both under FindTypeGroup.Objects;
            // groups and tag descriptors are left out.
            FindObjectRegistrator.RegisterType(typeof(WebServiceWideTrackDAConnectorObject), FindTypeGroup.Objects);
            FindObjectRegistrator.RegisterType(typeof(WebServiceWideTrackHDAConnectorObject), FindTypeGroup.Objects);
        }

        private static void RegisterDragDropActions()
        {
            // Tagged objects, trees and tree nodes dropped onto a DA group are mapped to
            // DisabledAction for DragDropEffects.All. The only drop onto a group with its own
            // action is a DA connector with Move, registered below.
            DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(WebServiceWideTrackDAGroup), new DisabledAction(), System.Windows.Forms.DragDropEffects.All);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(WebServiceWideTrackDAGroup), new DisabledAction(), System.Windows.Forms.DragDropEffects.All);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode), typeof(WebServiceWideTrackDAGroup), new DisabledAction(), System.Windows.Forms.DragDropEffects.All);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode), typeof(WebServiceWideTrackDAGroup), new DisabledAction(), System.Windows.Forms.DragDropEffects.All);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(WebServiceWideTrackDAGroup), new DisabledAction(), System.Windows.Forms.DragDropEffects.All);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree), typeof(WebServiceWideTrackDAGroup), new DisabledAction(), System.Windows.Forms.DragDropEffects.All);

            // Dragging a DA connector onto a DA group with the Move effect runs the group-moving
            // custom action.
            DragDropActions.RegisterDragDropAction(typeof(WebServiceWideTrackDAConnectorObject), typeof(WebServiceWideTrackDAGroup), new CustomActions.MoveWebServiceWideTrackGroupCustomAction(), System.Windows.Forms.DragDropEffects.Move);

            // For drops onto a DA connector, the same five source types are registered three
            // times, once per effect, each effect with its own helper. For example, a
            // TaggedObjectLibraryTreeNode dropped with Copy goes to CopyTaggedObjectHelper, with
            // Link to LinkTaggedObjectHelper, and with Move to MoveTaggedObjectHelper.
            DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(WebServiceWideTrackDAConnectorObject), new CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree), typeof(WebServiceWideTrackDAConnectorObject), new CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode), typeof(WebServiceWideTrackDAConnectorObject), new CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(WebServiceWideTrackDAConnectorObject), new CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode), typeof(WebServiceWideTrackDAConnectorObject), new CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);

            DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(WebServiceWideTrackDAConnectorObject), new LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree), typeof(WebServiceWideTrackDAConnectorObject), new LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode), typeof(WebServiceWideTrackDAConnectorObject), new LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(WebServiceWideTrackDAConnectorObject), new LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode), typeof(WebServiceWideTrackDAConnectorObject), new LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);

            // The HDA connector gets no drag-and-drop entries; in this method only DA groups and
            // DA connectors are drop targets.
            DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(WebServiceWideTrackDAConnectorObject), new MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree), typeof(WebServiceWideTrackDAConnectorObject), new MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode), typeof(WebServiceWideTrackDAConnectorObject), new MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree), typeof(WebServiceWideTrackDAConnectorObject), new MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);
            DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode), typeof(WebServiceWideTrackDAConnectorObject), new MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);
        }
    }
}
