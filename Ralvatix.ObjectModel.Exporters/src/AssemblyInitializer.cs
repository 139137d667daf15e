/*
 * Wires the 80020 exporter types into the host framework's global registries when the framework
 * calls the IInitializable entry point on this class, which carries the Initializer attribute.
 * Initialize first ensures the exporter log exists and registers the exporter license. It then
 * calls six private static helpers, each of which adds entries to a different registry: wizards,
 * view controllers, deserialization factories, verification rules, tree drag-and-drop actions and
 * find types. The class keeps no fields of its own. What links the helpers is that the same
 * descriptor and object types recur across several registries.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using System.Windows.Forms;
using Exporter80020Editor = Ralvatix.ObjectModel.Exporters.Exporter80020.Design.Exporter80020Editor;
using Exporter80020License = Ralvatix.ObjectModel.Exporters.Exporter80020.Exporter80020License;
using Ralvatix.Tools.Security;
using Ralvatix.ObjectModel.Exporters.Exporter80020;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.Exporters.ViewControllers;
using Ralvatix.ObjectModel.Exporters.VerificationService;

#region Using directives

#endregion

namespace Ralvatix.ObjectModel.Exporters
{
    /// <summary>
    /// Assembly initiializer. Initialize loaded objects; for examples, view controllers and 
    /// verification rules.
    /// </summary>
    [Initializer]
    internal sealed class AssemblyInitializer : IInitializable
    {
        #region IInitializable methods

        /// <summary>
        /// Initializes objects.
        /// <para><b>Note</b>This method is used internaly.</para>
        /// </summary>
        public void Initialize()
        {            
            ExportersLog.EnsureCreated();
            
            // The license is registered before any exporter type is exposed through wizards, view
            // controllers or find services.
            LicenseManager.RegisterLicense( new Exporter80020License() ); 

            RegisterWizards();
            RegisterViewControllers();
            RegisterSerializationFactories();
            RegisterVerificationRules();
            RegisterDragDropActions();
            RegisterFindTypes();
        }

        #endregion

        /// <summary>
        /// Registers drag and drop actions
        /// </summary>
        private static void RegisterDragDropActions()
        {
            // Dropping a clipboard-bound object onto a measuring point or consumer node goes to
            // one of the two Pen actions. The source is matched by the IClipboardBoundObject
            // interface, not by a concrete class.
            DragDropActions.RegisterDragDropAction( typeof( Exporter80020Editor.MeasuringPointNode ),
                typeof( IClipboardBoundObject ),
                new Exporter80020.Design.PenToMeasuringPointDropAction(),
                DragDropEffects.Copy );

            DragDropActions.RegisterDragDropAction( typeof( Exporter80020Editor.ConsumerNode ),
                typeof( IClipboardBoundObject ),
                new Exporter80020.Design.PenToConsumerDropAction(),
                DragDropEffects.Copy );

            // Register paste actions
            DragDropActions.RegisterDragDropAction( typeof( Exporter80020Editor.MeasuringPointNode ),
                typeof( Exporter80020.Consumer ),
                new Exporter80020.Design.ConsumerToMeasuringPointPasteAction(),
                DragDropEffects.Copy );

            // A consumer can be pasted onto measuring point, consumer or exporter nodes, so each
            // target node type gets its own action class.
            DragDropActions.RegisterDragDropAction( typeof( Exporter80020Editor.ConsumerNode ),
                typeof( Exporter80020.Consumer ),
                new Exporter80020.Design.ConsumerToConsumerPasteAction(),
                DragDropEffects.Copy );

            DragDropActions.RegisterDragDropAction( typeof( Exporter80020Editor.Exporter80020Node ),
                typeof( Exporter80020.Consumer ),
                new Exporter80020.Design.ConsumerToExporterPasteAction(),
                DragDropEffects.Copy );

            // Measuring points paste only onto measuring point and consumer nodes.
            DragDropActions.RegisterDragDropAction( typeof(Exporter80020Editor.MeasuringPointNode),
                typeof(MeasuringPoint),
                new Exporter80020.Design.MeasuringPointToMeasuringPointPasteAction(),
                DragDropEffects.Copy );

            DragDropActions.RegisterDragDropAction( typeof(Exporter80020Editor.ConsumerNode),
                typeof(MeasuringPoint),
                new Exporter80020.Design.MeasuringPointToConsumerPasteAction(),
                DragDropEffects.Copy );

            // This node and source pair is registered twice, once with Move and once with Copy, so
            // only the DragDropEffects value separates the channel move action from the copy
            // action.
            DragDropActions.RegisterDragDropAction( typeof(Exporter80020Editor.MeasuringPointNode),
                typeof(MeasuringChannel),
                new Exporter80020.Design.MeasuringChannelMoveCustomAction(),
                DragDropEffects.Move );

            DragDropActions.RegisterDragDropAction( typeof( Exporter80020Editor.MeasuringPointNode ), 
                typeof( MeasuringChannel ),
                new Exporter80020.Design.MeasuringChannelCopyCustomAction(),
                DragDropEffects.Copy );
        }

        /// <summary>
        /// Registers wizards
        /// </summary>
        private static void RegisterWizards()
        {
			// The wizard is registered under the "NewTaggedObjectWizard" key string rather than
			// under a type.
			WizardBase.Register("NewTaggedObjectWizard", new Exporter80020Wizard());
		}

        /// <summary>
        /// Registers view controllers.
        /// </summary>
        private static void RegisterViewControllers()
        {
            // Each prototype is keyed by the model type it presents: the 80020 object and four
            // setup tag descriptors.
            ViewController.RegisterPrototype( typeof( Exporter80020Object ), new Exporter80020ViewController() );
            ViewController.RegisterPrototype(typeof(ExporterFileSetupTagDescriptor), new ExporterFileSetupTagViewController());
            ViewController.RegisterPrototype(typeof(ExporterEmailPublicationSetupTagDescriptor), new ExporterEmailPublicationSetupTagViewController());
            ViewController.RegisterPrototype( typeof( ExporterFolderPublicationSetupTagDescriptor ), new ExporterFolderPublicationSetupTagViewController() );
            ViewController.RegisterPrototype( typeof( Exporter80020SetupTagDescriptor ), new ExporterSetupTagViewController() );
        }

        /// <summary>
        /// Registers verification rules.
        /// </summary>
        private static void RegisterVerificationRules()
        {
            // The shared exporter verification support is registered before the folder
            // publication, e-mail publication and 80020 validity rules.
            ExporterVerificationSupport.Register();
            FolderPublicationRule.Register();
            EmailPublicationRule.Register();
            Exporter80020MustValidRule.Register();
        }

        /// <summary>
        /// Register factories for loading tag descriptors (serialization)
        /// </summary>
        private static void RegisterSerializationFactories()
        {
            // Each factory maps a type to its static Load method. For the folder publication
            // descriptor, Load runs a private constructor that reads the base data and then an
            // Int32 that must match its Version of 1. This mirrors Serialize, which writes the
            // base data first and then that version.
            ObjectFactory.Register( typeof( ExporterFileSetupTagDescriptor ), new ObjectFactory.CreateDelegate( ExporterFileSetupTagDescriptor.Load ) );
            ObjectFactory.Register(typeof(ExporterEmailPublicationSetupTagDescriptor), new ObjectFactory.CreateDelegate(ExporterEmailPublicationSetupTagDescriptor.Load));
            ObjectFactory.Register( typeof( ExporterFolderPublicationSetupTagDescriptor ), new ObjectFactory.CreateDelegate( ExporterFolderPublicationSetupTagDescriptor.Load ) );
            ObjectFactory.Register( typeof( Exporter80020SetupTagDescriptor ), new ObjectFactory.CreateDelegate( Exporter80020SetupTagDescriptor.Load ) );
            // Exporter80020Object is the only type here given a factory that is not a setup tag
            // descriptor.
            ObjectFactory.Register( typeof( Exporter80020Object ), new ObjectFactory.CreateDelegate( Exporter80020Object.Load ) );
        }

        /// <summary>
        /// Register find types
        /// </summary>
        private static void RegisterFindTypes()
        {
            // Only Exporter80020Object is made findable, in the Objects group; the setup
            // descriptors are not registered for find.
            FindObjectRegistrator.RegisterType(typeof(Exporter80020.Exporter80020Object), FindTypeGroup.Objects);
        }
    }
}
