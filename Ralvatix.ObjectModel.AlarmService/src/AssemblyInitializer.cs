/*
 * Plugs the alarm service into the host at startup through one Initialize call. Each step is a
 * static call that hands the host's registries a type, a prototype, a factory or a rule, including
 * project items, view controllers, tree builders, primitives, remote and server services,
 * algorithms and wizards. It also covers helper implementations, legacy type names, a path macro,
 * load factories, a data-source proxy and verification rules. The steps share no state except
 * those registries and run once, in the order listed in Initialize.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.AlarmService.RemotingWork;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms;
using Ralvatix.ObjectModel.AlarmService.Trees.Design;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.ViewControllers;

namespace Ralvatix.ObjectModel.AlarmService
{
	[Initializer]
	public class AssemblyInitializer : IInitializable
	{
		/// <summary>
		/// Order matters: the log is created first so later steps can write to it, and the helpers
		/// are installed after the algorithms and services they call into.
		/// </summary>
		public void Initialize()
		{
            AlarmServiceLog.EnsureCreated();

            UIPrimitivesRegistrator.Register();
			RegisterLocalProjectItemServices();
			RegisterViewControllers();
		    RegisterViewControllerExtensions();
			RegisterTreeNodeActions();
			RegisterPrimitives();
			RegisterRemoteServices();
			RegisterProjectServerServices();
			RegisterAlgorithms();
			InitializeHelpers();
			// Maps type names saved in older formats to current types, so old projects still
			// deserialize. Removing an entry breaks loading of files that use that name.
			RegisterTypeBingings();
			RegisterPathMacroses();
			RegisterWizards();
            RegisterSerializationFactories();
			RegisterDataSourceProxy();
			RegisterVerificationRules();
		}

		/// <summary>
		/// Attaches a validity rule to Mnemoscheme and another to AlarmManager, then lets the alarm
		/// manager's own verification support register itself.
		/// </summary>
		private void RegisterVerificationRules()
		{
			Ralvatix.Tools.VerificationServices.VerificationManager.RegisterRule(typeof(Mnemoscheme), new Ralvatix.ObjectModel.AlarmService.GraphicalElement.Verification.MnemoschemeEventLogFiltresValidRule());
			Ralvatix.Tools.VerificationServices.VerificationManager.RegisterRule(typeof(AlarmManager), new Ralvatix.ObjectModel.AlarmService.Verification.EventsDictionaryGroupsValidRule());
		    Verification.AlarmManagerVerificationSupport.Register();
		}

        /// <summary>
        /// Installs the implementations behind two static helpers. AlgorithmHelper receives
        /// AlgorithmExecuteHelper, which is what the events-protocol reaction opens through.
        /// </summary>
        private static void InitializeHelpers()
        {
            AlarmServiceHelper.InitializeHelper(new AlarmHelperImpl());
            AlgorithmHelper.InitializeHelper(new AlgorithmExecuteHelper());
    
        }

		/// <summary>
		/// AlarmManager becomes a normal local project item under its own Id.
		/// </summary>
		private static void RegisterLocalProjectItemServices()
		{
			LocalProjectItem.AddCustomServiceType(
				AlarmManager.Id, typeof(AlarmManager), ProjectItemTypes.Normal);
		}

        /// <summary>
        /// Registers one prototype controller per model type; IEventSeverity is registered by its
        /// interface type.
        /// </summary>
        private static void RegisterViewControllers()
        {
            ViewController.RegisterPrototype(typeof(AlarmManager), new AlarmManagerViewController());
            ViewController.RegisterPrototype(typeof(DictionaryEvent), new DictionaryEventViewController());
            ViewController.RegisterPrototype(typeof(EventType), new EventTypeController());
            ViewController.RegisterPrototype(typeof(DictionaryEventGroup), new EventGroupsController());
            ViewController.RegisterPrototype(typeof(IEventSeverity), new EventSeverityController());
        }

        /// <summary>
        /// TagDescriptor belongs to tag management. Here it only gains an alarm-access extension
        /// instead of a controller prototype.
        /// </summary>
        private static void RegisterViewControllerExtensions()
        {
            ViewController.RegisterExtension(typeof(TagDescriptor), new TagDescriptorAlarmAccessExtension());
        }

		private static void RegisterTreeNodeActions()
		{
            ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(
				new ProjectItemTreeControlAlarmManagerNodeBuilder());
		}

		/// <summary>
		/// The primitive is keyed by the string "EventViewer" and built through EventViewer.Create.
		/// </summary>
		private static void RegisterPrimitives()
		{
			ObjectFactory.Register("EventViewer", typeof (EventViewer), EventViewer.Create);
		}

		/// <summary>
		/// Remote project items get their alarm manager from this factory, while server-side
		/// service comes from the AlarmServer registered next.
		/// </summary>
		private static void RegisterRemoteServices()
		{
			RemoteProjectItem.AddCustomServiceFactory(new AlarmManagerFactory());
		}

        private static void RegisterProjectServerServices()
        {
            ProjectServer.RegisterService(typeof(AlarmServer), new AlarmServer());
        }

		/// <summary>
		/// Each registered object is a default-constructed instance. For the events protocol that
		/// means window mode, unification on and no filters.
		/// </summary>
		private static void RegisterAlgorithms()
		{
			AlgorithmsRegistry.Register(new Algorithms.AlgorithmEventsProtocol.AlgorithmEventsProtocol());
            AlgorithmsRegistry.Register(new Algorithms.AlgorithmAlarmLog.AlgorithmAlarmLog());
		}

		private static void RegisterTypeBingings()
		{
            //Нужно оставить, т.к. могут быть сохранены в старом формате
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmService",
				"Ralvatix.ObjectModel.AlarmService.AlgorithmEventsProtocol", 
                typeof(Algorithms.AlgorithmEventsProtocol.AlgorithmEventsProtocol));

            // Two old full names both resolve to the current events-protocol algorithm type.
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmService",
                "Ralvatix.ObjectModel.AlarmServiceInterfaces.AlgorithmEventsProtocol",
                typeof(Algorithms.AlgorithmEventsProtocol.AlgorithmEventsProtocol));

            // FilterInfo is bound under the interfaces assembly name. The column bindings that
            // follow fold three old column types (object path, tag and attribute) into
            // EventPrimitiveColumnSourceID, and map the old number column to
            // EventPrimitiveColumnTime.
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmServiceInterfaces",
                "Ralvatix.ObjectModel.AlarmService.Filtration.FilterInfo",
                typeof(FilterInfo));

			// Время сообщения
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmService",
				"Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventPrimitiveColumnNumber",
				typeof(EventPrimitiveColumnTime));

			// Источник
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmService",
				"Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventPrimitiveColumnObjectPath",
				typeof(EventPrimitiveColumnSourceID));

			// Объект технологического программного обеспечения связанный с событием
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmService",
				"Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventPrimitiveColumnTag",
				typeof(EventPrimitiveColumnSourceID));

			// Атрибут объекта технологического программного обеспечения
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmService",
				"Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventPrimitiveColumnAttribute",
				typeof(EventPrimitiveColumnSourceID));

			// Тип события
			Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.AlarmService",
				"Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventPrimitiveColumnType",
				typeof(EventPrimitiveColumnEventType));
		}

		/// <summary>
		/// The macro resolves to a SoundLibrary folder inside the host's global settings path. For
		/// example, a settings path of Settings gives Settings\SoundLibrary.
		/// </summary>
		private static void RegisterPathMacroses()
		{
			// The indexer overwrites any earlier value for this macro rather than throwing.
			PathMacroses.Macroses["%SoundLibrary%"] = System.IO.Path.Combine(
				HostConfiguration.Instance.GlobalSettingsPath, "SoundLibrary");
		}

		private static void RegisterWizards()
		{
			// All three wizards register under the same key, so the registry has to keep several
			// wizards per key for all three to be offered.
			WizardBase.Register("DataSourceDescriptorWizard", new ActiveAlarmDataSourceWizard());
            WizardBase.Register("DataSourceDescriptorWizard", new DataSources.EventsReport.EventsReportDataSourceWizard());
            WizardBase.Register("DataSourceDescriptorWizard", new DataSources.AlarmsLog.AlarmsLogDataSourceWizard());
		}

		private static void RegisterSerializationFactories()
		{
			// Without these load factories, saved data-source descriptors of these types cannot be
			// restored.
			ObjectFactory.Register(typeof(ActiveAlarmDataSourceDescriptor),
				ActiveAlarmDataSourceDescriptor.Load);
            ObjectFactory.Register(typeof(DataSources.EventsReport.EventsReportDataSourceDescriptor), 
                DataSources.EventsReport.EventsReportDataSourceDescriptor.Load);
            ObjectFactory.Register(typeof(DataSources.AlarmsLog.AlarmsLogDataSourceDescriptor),
                DataSources.AlarmsLog.AlarmsLogDataSourceDescriptor.Load);
		}

        /// <summary>
        /// The events report descriptor is paired with two types: a descriptor proxy and a
        /// data-source proxy.
        /// </summary>
        private static void RegisterDataSourceProxy()
        {
            // Only the events report has a proxy; the active-alarm and alarm-log descriptors
            // register none.
            DataSourceProxyRegistrator.RegisterProxy(typeof (DataSources.EventsReport.EventsReportDataSourceDescriptor),
                typeof(DataSources.EventsReport.EventsReportDataSourceDescriptorProxy),
                typeof(DataSources.EventsReport.EventsReportDataSourceProxy));
        }
    }
}
