/*
 * Hooks the web service connector types into the host at load time. Initialize is the
 * IInitializable entry point of a class marked with the host's Initializer attribute. It first
 * makes sure the module's error trace exists, then calls seven static helpers in turn. Each helper
 * passes type keys and freshly built handler instances to a static registry of the tools layer:
 * wizards, view controller prototypes, find types, deserialization factories, verification rules,
 * drag-and-drop rules, and licensing with tag sources. The class keeps no state of its own, so all
 * its effects live in those registries.
 */
namespace Ralvatix.ObjectModel.WebServiceConnector
{
	[Ralvatix.Tools.HostFramework.Initializer]
	public sealed class AssemblyInitializer : Ralvatix.Tools.IInitializable
	{
		#region IInitializable Members

		/// <summary>
		/// Has no guard against a second call, so every call repeats every registration and builds
		/// new handler, rule and licence objects each time.
		/// </summary>
		public void Initialize()
		{
			// The trace is built here rather than on the first read of
			// WebServiceConnectorLog.Trace. EnsureCreated only creates it while the field is still
			// null, so later reads of Trace find it already built.
			WebServiceConnectorLog.EnsureCreated();

			RegisterWizards();
			RegisterViewControllers();
			RegisterFindTypes();
			RegisterSerializationFactories();
			RegisterVerificationRules();
			RegisterDragDropActions();
			// Licensing is the last step, so if an earlier registration throws, Initialize stops
			// and neither the licence nor the tag source is registered.
			RegisterTagSources();
		}

		#endregion IInitializable Members

		#region Private Methods

		/// <summary>
		/// Registers the licence for the project-wide check and the connector type as a tag source
		/// under its own licence object, so tags it owns are counted against that licence.
		/// </summary>
		private static void RegisterTagSources()
		{
			// Two separate WebServiceConnectorLicense instances are built. This one goes to the
			// licence manager and the one on the next line is tied to the connector type, so the
			// two registries do not share one licence object.
			Ralvatix.Tools.Security.LicenseManager.RegisterLicense(new Ralvatix.ObjectModel.WebServiceConnector.Licensing.WebServiceConnectorLicense());
			Ralvatix.Tools.Security.TagsSourceRegistrator.RegisterSource(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject), new Ralvatix.ObjectModel.WebServiceConnector.Licensing.WebServiceConnectorLicense());
		}

		/// <summary>
		/// Registers one rule per type: the connector object and the ordinary tag descriptor get
		/// rules, while WebServiceGroup and WebServiceSystemTagDescriptor get none from this
		/// method.
		/// </summary>
		private static void RegisterVerificationRules()
		{
			Ralvatix.Tools.VerificationServices.VerificationManager.RegisterRule(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject), new Ralvatix.ObjectModel.WebServiceConnector.VerificationService.WebServiceConnectorObjectRule());
			Ralvatix.Tools.VerificationServices.VerificationManager.RegisterRule(typeof(Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceTagDescriptor), new Ralvatix.ObjectModel.WebServiceConnector.VerificationService.WebServiceTagRule());
		}

		private static void RegisterWizards()
		{
			// The wizard is registered under the literal key NewTaggedObjectWizard; a single
			// instance is built here at load time and handed to WizardBase.
			Ralvatix.ObjectModel.Wizards.WizardBase.Register("NewTaggedObjectWizard", new Ralvatix.ObjectModel.WebServiceConnector.Wizards.NewWebServiceConnectorWizard());
		}

		/// <summary>
		/// Maps each of five persisted types to its static Load method, wrapped as an
		/// ObjectFactory.CreateDelegate. For the connector, Load runs the private constructor that
		/// reads the base data, a version and three Guids in the order Serialize writes them, so
		/// those two must change together.
		/// </summary>
		private static void RegisterSerializationFactories()
		{
			Ralvatix.Tools.CustomSerialize.ObjectFactory.Register(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject), new Ralvatix.Tools.CustomSerialize.ObjectFactory.CreateDelegate(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject.Load));
			Ralvatix.Tools.CustomSerialize.ObjectFactory.Register(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup), new Ralvatix.Tools.CustomSerialize.ObjectFactory.CreateDelegate(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup.Load));
			Ralvatix.Tools.CustomSerialize.ObjectFactory.Register(typeof(Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceSystemTagDescriptor), new Ralvatix.Tools.CustomSerialize.ObjectFactory.CreateDelegate(Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceSystemTagDescriptor.Load));
			Ralvatix.Tools.CustomSerialize.ObjectFactory.Register(typeof(Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceTagDescriptor), new Ralvatix.Tools.CustomSerialize.ObjectFactory.CreateDelegate(Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceTagDescriptor.Load));
			Ralvatix.Tools.CustomSerialize.ObjectFactory.Register(typeof(Ralvatix.ObjectModel.WebServiceConnector.Scripting.WebServiceTagScriptModule), new Ralvatix.Tools.CustomSerialize.ObjectFactory.CreateDelegate(Ralvatix.ObjectModel.WebServiceConnector.Scripting.WebServiceTagScriptModule.Load));
		}

		/// <summary>
		/// Only the connector type is registered with the find service, under the Objects group;
		/// groups and tag descriptors are not registered here.
		/// </summary>
		private static void RegisterFindTypes()
		{
			Ralvatix.Tools.FindServices.FindObjectRegistrator.RegisterType(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject), Ralvatix.Tools.FindServices.FindTypeGroup.Objects);
		}

		/// <summary>
		/// Each of the four types gets one prototype controller built here: the connector, the
		/// group and both tag descriptor kinds each have their own controller class.
		/// </summary>
		private static void RegisterViewControllers()
		{
			Ralvatix.Tools.ViewControllers.ViewController.RegisterPrototype(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject), new Ralvatix.ObjectModel.WebServiceConnector.ViewControllers.WebServiceConnectorViewController());
			Ralvatix.Tools.ViewControllers.ViewController.RegisterPrototype(typeof(Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceSystemTagDescriptor), new Ralvatix.ObjectModel.WebServiceConnector.ViewControllers.WebServiceSystemTagDescriptorViewController());
			Ralvatix.Tools.ViewControllers.ViewController.RegisterPrototype(typeof(Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceTagDescriptor), new Ralvatix.ObjectModel.WebServiceConnector.ViewControllers.WebServiceTagDescriptorViewController());
			Ralvatix.Tools.ViewControllers.ViewController.RegisterPrototype(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup), new Ralvatix.ObjectModel.WebServiceConnector.ViewControllers.WebServiceGroupViewController());
		}

		/// <summary>
		/// Registers rules keyed by dragged type, drop target type and effect. Drops onto a
		/// WebServiceGroup from tagged objects and from trees or tree nodes get DisabledAction with
		/// DragDropEffects.All, while dragging a connector onto a group uses
		/// MoveWebServiceGroupCustomAction for Move only. Drops onto a connector get three rule
		/// sets, Copy, Link and Move, each covering the same five source types with its own helper
		/// class.
		/// </summary>
		private static void RegisterDragDropActions()
		{
			// Do not allow drop of verything into the WebServiceGroup
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.TaggedObject), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup),
				new Ralvatix.Tools.ViewControllers.DisabledAction(), System.Windows.Forms.DragDropEffects.All);

			// Primary and library trees and their nodes are blocked the same way as plain tagged
			// objects, passing DragDropEffects.All rather than a single effect.
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup),
				new Ralvatix.Tools.ViewControllers.DisabledAction(), System.Windows.Forms.DragDropEffects.All);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup),
				new Ralvatix.Tools.ViewControllers.DisabledAction(), System.Windows.Forms.DragDropEffects.All);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup),
				new Ralvatix.Tools.ViewControllers.DisabledAction(), System.Windows.Forms.DragDropEffects.All);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup),
				new Ralvatix.Tools.ViewControllers.DisabledAction(), System.Windows.Forms.DragDropEffects.All);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup),
				new Ralvatix.Tools.ViewControllers.DisabledAction(), System.Windows.Forms.DragDropEffects.All);

			// WebServiceConnectorObject
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup),
				new Ralvatix.ObjectModel.WebServiceConnector.CastomActions.MoveWebServiceGroupCustomAction(), System.Windows.Forms.DragDropEffects.Move);

			// Copy onto a connector: every registration in this block builds its own
			// CopyTaggedObjectHelper rather than sharing one instance.
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.TaggedObject), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.CopyTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Copy);

			// Link
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.TaggedObject), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);

			// Link rules repeat the copy block's source types with LinkTaggedObjectHelper and
			// DragDropEffects.Link.
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.LinkTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Link);

			//Move
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.TaggedObject), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);

			// Move rules complete the set for the same sources with MoveTaggedObjectHelper. A
			// connector dropped onto a group uses the custom group action registered above
			// instead.
			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectLibraryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);

			Ralvatix.Tools.ViewControllers.DragDropActions.RegisterDragDropAction(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode), typeof(Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject),
				new Ralvatix.ObjectModel.Design.MoveTaggedObjectHelper(), System.Windows.Forms.DragDropEffects.Move);
		}

		#endregion Private Methods
	}
}
