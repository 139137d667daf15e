/*
 * Hooks the SCADA core types into the static registries of the shared libraries when the host
 * calls Initialize. Managers become project item services. View controllers, filters, tree
 * actions, serialization factories, binders, locator strategies, algorithms, verification rules
 * and wizards are each tied to the type or category they serve. The class keeps no state of its
 * own, and Initialize is the single entry point. It runs the groups in the listed order, beginning
 * with the two shared registrators.
 */
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.SCADA.Core.Binding;
using Ralvatix.SCADA.Core.DataSources;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Emulator;
using Ralvatix.SCADA.Core.LegacyCode;
using Ralvatix.SCADA.Core.Macros;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.SCADA.Core.Server;
using Ralvatix.SCADA.Core.Trees.Design;
using Ralvatix.SCADA.Core.VerificationServices;
using Ralvatix.SCADA.Core.ViewControllers;
using Ralvatix.SCADA.Core.Wizards;
using Ralvatix.SCADA.Core.Wizards.LibraryWizard;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using WizardBase = Ralvatix.ObjectModel.Wizards.WizardBase;

namespace Ralvatix.SCADA.Core
{
	/// <summary>
	/// Missing from the first commit: registers what the SCADA core adds to the object model when
	/// the host loads it (named by the assembly's AssemblyInitializer attribute).
	/// </summary>
	[Initializer]
	public sealed class AssemblyInitializer : IInitializable
	{
		/// <summary>
		/// Has no guard against a second call, so calling it again repeats every registration
		/// below.
		/// </summary>
		public void Initialize()
		{
			UICommandsRegistrator.Register();
			UIPrimitivesRegistrator.Register();
			RegisterLocalProjectItemServices();
			RegisterViewControllers();
			RegisterFilters();
			RegisterTreeNodeActions();
			RegisterScriptClients();
			RegisterSerializationFactories();
			RegisterBinderFactories();
			RegisterProjectServerServices();
			RegisterFindValidContextStrategies();
			RegisterAlgorithms();
			RegisterVerification();
			RegisterWizards();
			RegisterDataSources();
		}

		/// <summary>
		/// Three managers become local services, each registered by its Id and type with the Normal
		/// project item kind. Remote project items are offered only the desktop manager, and they
		/// get it through a factory object instead of a type.
		/// </summary>
		private static void RegisterLocalProjectItemServices()
		{
			LocalProjectItem.AddCustomServiceType(EmulatorManager.Id, typeof(EmulatorManager), ProjectItemTypes.Normal);
			LocalProjectItem.AddCustomServiceType(DesktopManager.Id, typeof(DesktopManager), ProjectItemTypes.Normal);
			LocalProjectItem.AddCustomServiceType(MacroManager.Id, typeof(MacroManager), ProjectItemTypes.Normal);
			RemoteProjectItem.AddCustomServiceFactory(new RemoteDesktopManagerFactory());
		}

		/// <summary>
		/// Each view controller instance is a prototype keyed by the model type it shows:
		/// DesktopManager, Desktop and Macro.
		/// </summary>
		private static void RegisterViewControllers()
		{
			ViewController.RegisterPrototype(typeof(DesktopManager), new DesktopManagerViewController());
			ViewController.RegisterPrototype(typeof(Desktop), new DesktopViewController());
			ViewController.RegisterPrototype(typeof(Macro), new MacroViewController());
		}

		private static void RegisterFilters()
		{
			// DesktopManager and MnemoSchemePresentation each get one filter instance, keyed by
			// type.
			Filter.RegisterFilter(typeof(DesktopManager), new DesktopManagerFilter());
			Filter.RegisterFilter(typeof(MnemoSchemePresentation), new MnemoSchemePresentationFilter());
		}

		private static void RegisterTreeNodeActions()
		{
			// Desktop manager nodes get their own root node builder in the project tree, and
			// desktop nodes get their context actions on the next line.
			ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(new ProjectItemTreeControlDesktopManagerNodeBuilder());
			TreeNodeActions.RegisterActions(typeof(Desktop), new DesktopTreeNodeActions());
			// Two actions are registered for the same pair of types, dropping a Desktop onto a
			// DesktopManager. They differ only by the drag effect: Copy runs DesktopCopyAction and
			// Move runs DesktopMoveAction.
			DragDropActions.RegisterDragDropAction(typeof(DesktopManager), typeof(Desktop), new DesktopCopyAction(), DragDropEffects.Copy);
			DragDropActions.RegisterDragDropAction(typeof(DesktopManager), typeof(Desktop), new DesktopMoveAction(), DragDropEffects.Move);
		}

		private static void RegisterScriptClients()
		{
			// Macros get a script client helper, keyed by the Macro type.
			ScriptClientRegistrator.RegisterType(typeof(Macro), new MacroScriptShowHelper());
		}

		/// <summary>
		/// Pairs each serializable type with the static method that rebuilds it from a stream. Four
		/// entries also give a name string besides the type: "Scene", "Scene2", "RollingOld" and
		/// "TabularTrendOld".
		/// </summary>
		private static void RegisterSerializationFactories()
		{
			ObjectFactory.Register(typeof(MnemoSchemePresentation), MnemoSchemePresentation.Load);
			ObjectFactory.Register(typeof(Mnemoscheme), Mnemoscheme.Create);
			ObjectFactory.Register("Scene", typeof(Scene), Scene.Create);
			ObjectFactory.Register("Scene2", typeof(Scene2), Scene2.Create);
			ObjectFactory.Register("RollingOld", typeof(RollingOld), RollingOld.Create);
			ObjectFactory.Register("TabularTrendOld", typeof(TabularTrendOld), TabularTrendOld.Create);
			// The seven emulated tag descriptor kinds are registered here: digital noise,
			// increment, random, sawtooth, sinus, square and triangle. RegisterWizards adds a
			// creation wizard for each of the same seven kinds.
			ObjectFactory.Register(typeof(TagDescriptorDigitalNoise), TagDescriptorDigitalNoise.Load);
			ObjectFactory.Register(typeof(TagDescriptorIncrement), TagDescriptorIncrement.Load);
			ObjectFactory.Register(typeof(TagDescriptorRandom), TagDescriptorRandom.Load);
			ObjectFactory.Register(typeof(TagDescriptorSawtooth), TagDescriptorSawtooth.Load);
			ObjectFactory.Register(typeof(TagDescriptorSinus), TagDescriptorSinus.Load);
			ObjectFactory.Register(typeof(TagDescriptorSquare), TagDescriptorSquare.Load);
			ObjectFactory.Register(typeof(TagDescriptorTriangle), TagDescriptorTriangle.Load);
			// OpenedPresentationBinder is registered here for loading, and its factory is handed
			// to ObjectBinderFactory in RegisterBinderFactories.
			ObjectFactory.Register(typeof(OpenedPresentationBinder), OpenedPresentationBinder.Load);
			ObjectFactory.Register(typeof(MnemoschemeDataSource2Descriptor), MnemoschemeDataSource2Descriptor.Load);
		}

		private static void RegisterBinderFactories()
		{
			ObjectBinderFactory.RegisterFactory(new OpenedPresentationBinderFactory());
		}

		private static void RegisterProjectServerServices()
		{
			// The project server gets one shared MnemoschemeProvider instance, and
			// MnemoSchemePresentation is mapped to MnemoschemePresentationProxy as its proxy type.
			ProjectServer.RegisterService(typeof(MnemoschemeProvider), new MnemoschemeProvider());
			PresentationProxy.RegisterProxyType(typeof(MnemoSchemePresentation), typeof(MnemoschemePresentationProxy));
		}

		private static void RegisterFindValidContextStrategies()
		{
			// Each strategy is keyed by a source type and a target type. Primitive has three
			// strategies, one for each target: ObjectTreeNode, Presentation and the runtime
			// provider interface. Scene and Scene2 each get their own class for the same
			// ObjectTreeNode target.
			Locator.RegisterFindValidContextStrategy(typeof(Primitive), typeof(ObjectTreeNode), new FindValidContexFromPrimitiveToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Scene), typeof(ObjectTreeNode), new FindValidContexFromSceneToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Scene2), typeof(ObjectTreeNode), new FindValidContexFromSceneToObjectTreeNodeStrategy2());
			Locator.RegisterFindValidContextStrategy(typeof(Primitive), typeof(Presentation), new FindValidContextFromPrimitiveToPresentationStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Primitive), typeof(IDataSourcesAndParametersRuntimeProvider), new FindValidContextFromPrimitiveToDataSourcesAndParamsRuntimeProvider());
			Locator.RegisterFindValidContextStrategy(typeof(MnemoSchemePresentation), typeof(IDataSourcesAndParametersRuntimeProvider), new FindValidContexFromMnemoschemePresentationToRuntimeProviderStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(MnemoschemePresentationProxy), typeof(ObjectTreeNode), new FindValidContextFromPresentationProxyToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(MnemoschemeDataSource2Descriptor), typeof(ObjectTreeNode), new FindValidContextFromDataSourceDescriptorToObjectTreeNodeStrategy());
		}

		private static void RegisterAlgorithms()
		{
			// AlgorithmCrossing goes into the general registry.
			AlgorithmsRegistry.Register(new AlgorithmCrossing());
			// The acknowledgement areas are registered by Id with a lambda that ignores its
			// argument and builds a new area on each call.
			AlarmAcknowledgementAlgorithm.Register(MnemoschemeAcknowledgementArea.Id, algorithm => new MnemoschemeAcknowledgementArea());
			AlarmAcknowledgementAlgorithm.Register(DesktopAcknowledgementArea.Id, algorithm => new DesktopAcknowledgementArea());
		}

		private static void RegisterVerification()
		{
			// Rules are keyed by the type they check, and the two support Register calls run in
			// between them. The visitor extensions at the end are keyed by
			// MnemoSchemePresentation, Scene and Scene2.
			ReactionVerificationSupport.Register();
			VerificationManager.RegisterRule(typeof(Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction), new Ralvatix.GraphicEngine.Algorithms.ReactionRule());
			TransformationVerificationSupport.Register();
			VerificationManager.RegisterRule(typeof(AlgorithmCrossing), new AlgorithmCrossingShouldBeValidRule());
			VerificationManager.RegisterRule(typeof(Ralvatix.Tools.Scripting.Algorithms.Algorithm), new AlgorithmMustCompileRule());
			VerificationManager.RegisterRule(typeof(Mnemoscheme), new MnemoSchemeArgumentsValidRule());
			VerificationManager.RegisterRule(typeof(MnemoSchemePresentation), new MnemoschemePresentationMustBeCorrectSizeRule());
			VerificationManager.RegisterRule(typeof(MnemoschemeDataSource2Descriptor), new MnemoschemeDataSourceDescriptorShouldBeValidRule());
#pragma warning disable 618
			VerificationManager.RegisterRule(typeof(MnemoschemeDataSource), new MnemoschemeDataSourceShouldBeValidRule());
#pragma warning restore 618
			VerificationManager.RegisterRule(typeof(DesktopManager), new UserDesktopShouldBeValidRule());
			VerificationVisitor.RegisterExtention(typeof(MnemoSchemePresentation), new MnemoschemePresentationVerificationVisitorExtention());
			VerificationVisitor.RegisterExtention(typeof(Scene), new SceneVerificationVisitorExtention());
			VerificationVisitor.RegisterExtention(typeof(Scene2), new Scene2VerificationVisitorExtention());
		}

		private static void RegisterWizards()
		{
			// New mnemoscheme diagrams come from the presentation category, and shared library
			// items come from the project category.
			WizardBase.Register(NewPresentationWizard.WizardCategory, new NewMnemoschemeWizard());
			WizardBase.Register(NewProjectWizard.WizardCategory, new NewSharedLibraryProjectItemWizard());
			// Seven wizards share the tag descriptor category. Five have their own classes. Sinus
			// and increment use the generic NewEmulatedTagDescriptorWizard, given a name and a
			// lambda that builds the descriptor from the item and the name.
			WizardBase.Register(NewTagDescriptorWizard.WizardCategory, new NewTagDescriptorSquareWizard());
			WizardBase.Register(NewTagDescriptorWizard.WizardCategory, new NewTagDescriptorTriangleWizard());
			WizardBase.Register(NewTagDescriptorWizard.WizardCategory, new NewTagDescriptorSawtoothWizard());
			WizardBase.Register(NewTagDescriptorWizard.WizardCategory, new NewTagDescriptorRandomWizard());
			WizardBase.Register(NewTagDescriptorWizard.WizardCategory, new NewTagDescriptorDigitalNoiseWizard());
			WizardBase.Register(NewTagDescriptorWizard.WizardCategory, new NewEmulatedTagDescriptorWizard("Sinus", (item, name) => new TagDescriptorSinus(item, name)));
			WizardBase.Register(NewTagDescriptorWizard.WizardCategory, new NewEmulatedTagDescriptorWizard("Increment", (item, name) => new TagDescriptorIncrement(item, name)));
			// The newer diagram data source descriptor is added through the data source descriptor
			// category.
			WizardBase.Register(DataSourceDescriptorWizard.WizardCategory, new MnemoschemeDataSource2Wizard());
			// The library transform wizard is tied to the ILibraryObjectTransformSupport interface
			// through a creation method rather than an instance.
			WizardExtension.Register(typeof(ILibraryObjectTransformSupport), LibraryObjectTransformWizard.Create);
		}

		private static void RegisterDataSources()
		{
#pragma warning disable 618
			// The older MnemoschemeDataSource keeps its own report wizard and factory, separate
			// from the descriptor wizard registered in RegisterWizards.
			ReportDataSourceWizard.Register(new MnemoschemeDataSourceWizard(), typeof(MnemoschemeDataSource));
#pragma warning restore 618
			ReportDataSourceFactory.RegisterFactory(new MnemoschemeDataSourceFactory());
		}
	}
}
