/*
 * Hands this assembly's types to host-wide registries, with one private static method per family
 * of registrations. Each method is a flat list of calls keyed by a type, a filter instance, a
 * wizard category or an id. No method returns a value or shares state through fields of this
 * class. The only order the code sets is the sequence in Initialize, where services are attached
 * to ProjectServer and ReservationServer before PublishServers hands those types to remoting. Most
 * calls create a fresh instance, so two keys that name the same helper class still get separate
 * objects.
 */
using System;
using System.Runtime.Remoting;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools.Parameters.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.ReBindingTemplates;
using Ralvatix.ObjectModel.Design;
using Ralvatix.ObjectModel.TagManaging.Design;
using Ralvatix.ObjectModel.ScriptManaging.Design;
using Ralvatix.ObjectModel.NotificationManaging.Design;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.ConditionManaging.Server;
using Ralvatix.ObjectModel.ConditionManaging.Wizards;
using Ralvatix.ObjectModel.ConnectionManaging;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.ObjectModel.DataSources.ScriptDataSource;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSms;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.NotificationManaging.Server;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Scripting;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptHandlers;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.ObjectModel.GroupCommands;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Server.RemoteLicense;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// Registers what the object model brings to the host: the item services, the view controllers,
	/// the readers of saved objects, the verification supports, the wizards, the storages and the
	/// services of the runtime and reservation servers.
	/// </summary>
	[Initializer]
	public class AssemblyInitializer : IInitializable
	{
		/// <summary>
		/// Each step is a plain call on a static registry, made once per call of Initialize. An
		/// exception from any step propagates and skips every later step, including the license
		/// subscription and the path macro at the end.
		/// </summary>
		public void Initialize()
		{
			RegisterStorageNames();
			RegisterExtendedProperties();
			RegisterLocalProjectItemServices();
			RegisterViewControllers();
			RegisterViewControllerExtensions();
			RegisterFilters();
			RegisterSortFilterActions();
			RegisterFindTypes();
			RegisterSerializationFactories();
			RegisterVerificationSupports();
			RegisterWizards();
			RegisterDataSourceFactories();
			RegisterStorages();
			// The project and reservation server services are attached here, before PublishServers
			// on the next lines registers those server types with remoting.
			RegisterProjectServerServices();
			RegisterReservationServerServices();
			PublishServers();
			RegisterFindValidContextStrategies();
			RegisterDragDropActions();
			RegisterTreeNodeActions();
			RegisterBinderEditors();
			RegisterShowScriptHelpers();
			// The acknowledgement algorithm's default area (the conditions of the scheme's object); SCADA.Core registers the others.
			ConditionManaging.Algorithms.AlarmAcknowledgementAlgorithm.Register(TaggedObjectAcknowledgementArea.Id, algorithm => new TaggedObjectAcknowledgementArea());
			// Sets the compression manager's singleton as the verification manager's packer,
			// replacing any packer set before.
			VerificationManager.Instance.ProjectItemsPacker = CompressionManager.Instance;
			// The name template dialog loads and saves its templates through this helper (<project>/NameTemplates.tmpls).
			Tools.NameTemplates.LoadSaveTemplateHelperRegistrator.RegisterType(new NameTemplates.LoadSaveTemplatesHelper());
			LicenseChecker.Subscribe();
			RegisterPathMacroses();
		}

		/// <summary>
		/// %SharedProjectItems% expands to GlobalSettingsPath\SharedProjectItems, the folder of the shared library
		/// items (the system library a blank project takes among them).
		/// </summary>
		private static void RegisterPathMacroses()
		{
			// With a GlobalSettingsPath of <settings>, the macro maps to
			// <settings>\SharedProjectItems. The path is computed once here, so the stored value
			// does not follow later changes of GlobalSettingsPath.
			PathMacroses.Macroses[Project.SharedProjectItemsPathMacros] = System.IO.Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, "SharedProjectItems");
		}

		/// <summary>
		/// Lets the locator (and so the verification's trouble groups) go from a bound object to its tree node
		/// or presentation.
		/// </summary>
		private static void RegisterFindValidContextStrategies()
		{
			// The remote item's own strategies go in first. Each Locator call below pairs a source
			// type and a target type with a strategy instance.
			RemoteProjectItem.RegisterFindValidContextStrategies();
			// The services a remote client's items ask the server through (acks, data sources and their timer).
			RemoteProjectItem.AddCustomServiceFactory(new RemoteAlarmConditionServicesFactory());
			RemoteProjectItem.AddCustomServiceFactory(new RemoteDataSourceServiceFactory());
			RemoteProjectItem.AddCustomServiceFactory(new RemoteDataSourceUpdateTimerFactory());
			// LocalProjectItem and RemoteProjectItem use the same strategy class, each with its
			// own instance, so both kinds of project item reach an ObjectTreeNode through the same
			// logic.
			Locator.RegisterFindValidContextStrategy(typeof(LocalProjectItem), typeof(ObjectTreeNode), new FindValidContextFromProjectItemToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(RemoteProjectItem), typeof(ObjectTreeNode), new FindValidContextFromProjectItemToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(TaggedObject), typeof(ObjectTreeNode), new FindValidContextFromTaggedObjectToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(TaggedObjectRuntime), typeof(ObjectTreeNode), new FindValidContextFromTaggedObjectRuntimeToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(TagDescriptor), typeof(ObjectTreeNode), new FindValidContextFromTagDescriptorToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(TagDescriptorType), typeof(ObjectTreeNode), new FindValidContextFromTagDescriptorTypeToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(ScriptDescriptor), typeof(ObjectTreeNode), new FindValidContextFromScriptDescriptorToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(ScriptDescriptorType), typeof(ObjectTreeNode), new FindValidContextFromScriptDescriptorTypeToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Notification), typeof(ObjectTreeNode), new FindValidContextFromNotificationToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Presentation), typeof(ObjectTreeNode), new FindValidContextFromPresentationToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(PresentationProxy), typeof(ObjectTreeNode), new FindValidContextFromPresentationProxyToObjectTreeNodeStrategy());
			// DataSourceDescriptor is registered for two target types: ObjectTreeNode here and
			// Presentation on the next line, each with its own strategy class.
			Locator.RegisterFindValidContextStrategy(typeof(Ralvatix.Tools.DataSources.DataSourceDescriptor), typeof(ObjectTreeNode), new FindValidContextFromDataSourceDescriptorToObjectTreeNodeStrategy());
			Locator.RegisterFindValidContextStrategy(typeof(Ralvatix.Tools.DataSources.DataSourceDescriptor), typeof(Presentation), new FindValidContextFromDataSourceDescriptorToPresentationStrategy());
		}

		/// <summary>
		/// Copy, link and move of objects and folders onto the object trees, their folders and objects (the
		/// tree's drag and drop and the "Make library" verb ask for these); tags, scripts, notifications and
		/// presentations onto objects; types onto objects and type folders; a tag onto a tag binds it; and
		/// rebinding templates dropped on tags.
		/// </summary>
		private static void RegisterDragDropActions()
		{
			// Every target is paired with every dragged type. 5 targets by 3 dragged types give 15
			// pairs, and each pair gets a copy, a link and a move helper, 45 registrations in all.
			// TaggedObject is in both arrays, so an object can be dropped onto another object.
			Type[] targets = { typeof(TaggedObject), typeof(TaggedObjectLibraryTree), typeof(TaggedObjectLibraryTreeNode), typeof(TaggedObjectPrimaryTree), typeof(TaggedObjectPrimaryTreeNode) };
			Type[] dragged = { typeof(TaggedObject), typeof(TaggedObjectLibraryTreeNode), typeof(TaggedObjectPrimaryTreeNode) };
			foreach (Type target in targets)
				foreach (Type item in dragged)
				{
					// The three calls for one pair differ only in the helper and the
					// DragDropEffects value. Each call creates a new helper instance.
					DragDropActions.RegisterDragDropAction(target, item, new CopyTaggedObjectHelper(), DragDropEffects.Copy);
					DragDropActions.RegisterDragDropAction(target, item, new LinkTaggedObjectHelper(), DragDropEffects.Link);
					DragDropActions.RegisterDragDropAction(target, item, new MoveTaggedObjectHelper(), DragDropEffects.Move);
				}
			// A tag dropped on an object can be copied or moved. A tag dropped on another tag
			// registers only the Link effect, handled by TagBindHelper.
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(TagDescriptor), new CopyTagToObjectHelper(), DragDropEffects.Copy);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(TagDescriptor), new MoveTagToObjectHelper(), DragDropEffects.Move);
			DragDropActions.RegisterDragDropAction(typeof(TagDescriptor), typeof(TagDescriptor), new TagBindHelper(), DragDropEffects.Link);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(ScriptDescriptor), new CopyScriptToObjectHelper(), DragDropEffects.Copy);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(ScriptDescriptor), new MoveScriptToObjectHelper(), DragDropEffects.Move);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(INotification), new CopyNotificationToObjectHelper(), DragDropEffects.Copy);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(INotification), new MoveNotificationToObjectHelper(), DragDropEffects.Move);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(IPresentation), new CopyPresentationToObjectHelper(), DragDropEffects.Copy);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(IPresentation), new MovePresentationToObjectHelper(), DragDropEffects.Move);
			// Tag and script types dropped on an object register only Copy, so there is no move of
			// a type onto an object.
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(TagDescriptorType), new AddTagTypeToObjectHelper(), DragDropEffects.Copy);
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject), typeof(ScriptDescriptorType), new AddScriptTypeToObjectHelper(), DragDropEffects.Copy);
			// Both the tag type tree itself and its nodes are targets, so a type can be dropped on
			// the tree root as well as on a folder node. The script type loop below does the same
			// for script types.
			foreach (Type folder in new[] { typeof(TagDescriptorTypeTree), typeof(TagDescriptorTypeTreeNode) })
			{
				DragDropActions.RegisterDragDropAction(folder, typeof(TagDescriptorType), new CopyTagTypeToLibraryFolderHelper(), DragDropEffects.Copy);
				DragDropActions.RegisterDragDropAction(folder, typeof(TagDescriptorType), new MoveTagTypeToLibraryFolderHelper(), DragDropEffects.Move);
			}
			foreach (Type folder in new[] { typeof(ScriptDescriptorTypeTree), typeof(ScriptDescriptorTypeTreeNode) })
			{
				DragDropActions.RegisterDragDropAction(folder, typeof(ScriptDescriptorType), new CopyScriptTypeToLibraryFolderHelper(), DragDropEffects.Copy);
				DragDropActions.RegisterDragDropAction(folder, typeof(ScriptDescriptorType), new MoveScriptTypeToLibraryFolderHelper(), DragDropEffects.Move);
			}
			// This registration is keyed by a filter and a helper rather than by a pair of target
			// and dragged types.
			AdditionalDragDropActionRegistrator.Register(new TagDescriptorFilter(), new TagRebindingDragDropHelper());
		}

		/// <summary>
		/// The nodes of the project explorer and library trees, by the type each actions class takes its item as.
		/// </summary>
		private static void RegisterTreeNodeActions()
		{
			// Each call keys one actions instance by the type given. The keys include the
			// interfaces IProjectItem and IPresentation as well as concrete classes.
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(Project), new Trees.Design.ProjectTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(IProjectItem), new Trees.Design.ProjectItemTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(ObjectTree), new Trees.Design.ObjectTreeTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TaggedObjectTree), new Trees.Design.TaggedObjectTreeTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TagDescriptorTypeTree), new Trees.Design.TagDescriptorTypeTreeTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(ScriptDescriptorTypeTree), new Trees.Design.ScriptDescriptorTypeTreeTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TaggedObjectHolderTreeNode), new Trees.Design.TaggedObjectHolderTreeNodeTreeNodeActions());
			// TaggedObjectTreeNodeActions is registered for TaggedObjectPrimaryTreeNode here and
			// again for TaggedObject below, as two separate instances.
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TaggedObjectPrimaryTreeNode), new Trees.Design.TaggedObjectTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TaggedObjectLibraryTreeNode), new Trees.Design.TaggedObjectLibraryTreeNodeTreeNodeActions());
			// The lookup goes through the type provider, which names an object's node by the type of the object it holds.
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TaggedObject), new Trees.Design.TaggedObjectTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TagDescriptorTypeTreeNode), new Trees.Design.TagDescriptorTypeTreeNodeTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(ScriptDescriptorTypeTreeNode), new Trees.Design.ScriptDescriptorTypeTreeNodeTreeNodeActions());
			// ScriptDescriptorType gets its own actions class, apart from the one for its tree
			// node on the line above. TagDescriptorType has no entry of its own here.
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(ScriptDescriptorType), new Trees.Design.ScriptDescriptorTypeTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(TagDescriptor), new Trees.Design.TagDescriptorTreeNodeActions());
			Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions.RegisterActions(typeof(IPresentation), new Trees.Design.PresentationTreeNodeActions());
		}

		/// <summary>
		/// The editors that the binder editor form offers for this assembly's binders, the factories of
		/// drag-and-drop binding, and the report designer's wizards of the tag data sources.
		/// </summary>
		private static void RegisterBinderEditors()
		{
			// Each binder type is paired with the type of its editor control, not with an
			// instance. IAlarmConditionBinder is keyed by its interface, and the rest by class.
			ObjectBinderEditors.Register(typeof(IAlarmConditionBinder), typeof(AlarmConditionBinderEditorControl));
			ObjectBinderEditors.Register(typeof(DataSourceBinder), typeof(DataSourceBinderEditorControl));
			ObjectBinderEditors.Register(typeof(ViewParameterBinder), typeof(ViewParameterBinderEditorControl));
			ObjectBinderEditors.Register(typeof(SequenceParameterBinder), typeof(SequenceParameterBinderEditorControl));
			ObjectBinderEditors.Register(typeof(LastLoginUserBinder), typeof(LastLoginUserBinderEditorControl));
			ObjectBinderEditors.Register(typeof(AttributeBinder), typeof(AttributeBinderEditorControl));
			// Fillers are keyed by project item type, TagDescriptor and Notification, and are also
			// passed as types.
			ProjectItemBinderFillers.Register(typeof(TagDescriptor), typeof(TagDescriptorAttributeBinderFiller));
			ProjectItemBinderFillers.Register(typeof(Notification), typeof(NotificationPropertyBinderFiller));
			// Binder factories are added without a key, unlike the editors and fillers above.
			ObjectBinderFactory.RegisterFactory(new AttributeBinderFactory());
			ObjectBinderFactory.RegisterFactory(new TaggedObjectCombinedConditionBinderFactory());
			ObjectBinderFactory.RegisterFactory(new NotificationBinderFactory());
			// Each report wizard instance is paired with a data source type,
			// TagAttributeDataSource or TagGroupDataSource.
			ReportDataSourceWizard.Register(new TagDataSourceWizard(), typeof(TagAttributeDataSource));
			ReportDataSourceWizard.Register(new TagGroupDataSourceWizard(), typeof(TagGroupDataSource));
		}

		/// <summary>
		/// What opens the script of a found script (Edit / Find) or of a verification trouble, by the type of
		/// the script's client.
		/// </summary>
		private static void RegisterShowScriptHelpers()
		{
			// Each call keys a helper instance by the script client's type. The WebService type is
			// written with its full namespace, Ralvatix.ObjectModel.ProjectManaging.WebServices,
			// as it is again in the verification rules.
			ScriptClientRegistrator.RegisterType(typeof(ScriptDescriptor), new ScriptDescriptorShowHelper());
			ScriptClientRegistrator.RegisterType(typeof(ConditionScriptHandler), new ConditionScriptHandlerShowScriptHelper());
			ScriptClientRegistrator.RegisterType(typeof(TagScriptHandler), new TagScriptHandlerShowScriptHelper());
			ScriptClientRegistrator.RegisterType(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.WebService), new Ralvatix.ObjectModel.ProjectManaging.WebServices.WebServiceShowScriptHelper());
		}

		/// <summary>
		/// Names in an item file that compaction keeps (it deletes every name nobody registered).
		/// </summary>
		private static void RegisterStorageNames()
		{
			// The seven names below are the stream and storage names of
			// ProjectItemPersistenceOnCompoundStorage. A new name added to that persistence needs
			// a registration here too, or compaction removes it.
			StorageRegistrator.RegisterStreamName(ProjectItemPersistenceOnCompoundStorage.ProjectItemStorageName);
			StorageRegistrator.RegisterStreamName(ProjectItemPersistenceOnCompoundStorage.CustomObjectsStorage);
			StorageRegistrator.RegisterStreamName(ProjectItemPersistenceOnCompoundStorage.ServicesStorage);
			StorageRegistrator.RegisterStreamName(ProjectItemPersistenceOnCompoundStorage.RootStreamName);
			StorageRegistrator.RegisterStreamName(ProjectItemPersistenceOnCompoundStorage.VersionStreamName);
			StorageRegistrator.RegisterStreamName(ProjectItemPersistenceOnCompoundStorage.InternalVersionStreamName);
			StorageRegistrator.RegisterStreamName(ProjectItemPersistenceOnCompoundStorage.DatabaseStorageName);
		}

		/// <summary>
		/// Project properties kept in the project file (.krproj) by name.
		/// </summary>
		private static void RegisterExtendedProperties()
		{
			// The property is keyed by the AutoShowActiveAlarms name. It carries a localized
			// display name and description from Strings and holds a bool value.
			ExtendedPropertyTypesRegistrator.RegisterExtendedProperty(ActiveAlarmConditionsManager.AutoShowActiveAlarms,
				Strings.ShowActiveAlarmsWindow, Strings.ShowActiveAlarmsWindowDescription, typeof(bool));
		}

		/// <summary>
		/// Each service is registered by its Id, its type and the kind of project item it goes to.
		/// ConnectionManager, ReservationManager, TaggedObjectScriptManager,
		/// ActiveAlarmConditionsManager and DataSourcesUpdateTimer go to Normal items, and the two
		/// handler managers go to Library items. Types rather than instances are passed.
		/// </summary>
		private static void RegisterLocalProjectItemServices()
		{
			LocalProjectItem.AddCustomServiceType(ConnectionManager.Id, typeof(ConnectionManager), ProjectItemTypes.Normal);
			LocalProjectItem.AddCustomServiceType(ReservationManager.Id, typeof(ReservationManager), ProjectItemTypes.Normal);
			LocalProjectItem.AddCustomServiceType(TaggedObjectScriptManager.Id, typeof(TaggedObjectScriptManager), ProjectItemTypes.Normal);
			// The handlers belong to the tag types, which live in the library items; the runtime asks the type for them.
			LocalProjectItem.AddCustomServiceType(TagScriptHandlerManager.Id, typeof(TagScriptHandlerManager), ProjectItemTypes.Library);
			LocalProjectItem.AddCustomServiceType(ConditionScriptHandlersManager.Id, typeof(ConditionScriptHandlersManager), ProjectItemTypes.Library);
			LocalProjectItem.AddCustomServiceType(ActiveAlarmConditionsManager.Id, typeof(ActiveAlarmConditionsManager), ProjectItemTypes.Normal);
			// The presentations' data sources refresh at their Update period on its tick while the item runs (a remote item gets its own).
			LocalProjectItem.AddCustomServiceType(DataSourcesUpdateTimer.Id, typeof(DataSourcesUpdateTimer), ProjectItemTypes.Normal);
		}

		private static void RegisterViewControllers()
		{
			// Type providers are registered for three tree node types. The model item provider for
			// TagDescriptorType reuses a strategy class that RegisterFindValidContextStrategies
			// also registers, as a separate instance.
			ViewController.RegisterTypeProvider(typeof(TaggedObjectHolderTreeNode), new TaggedObjectHolderTreeNodeTypeProvider());
			ViewController.RegisterTypeProvider(typeof(TagDescriptorTypeTreeNode), new TagDescriptorTypeTreeNodeTypeProvider());
			ViewController.RegisterTypeProvider(typeof(ScriptDescriptorTypeTreeNode), new ScriptDescriptorTypeTreeNodeTypeProvider());
			// A tag type's controller (TagDescriptorTypeViewController) works on the type's tree node.
			ViewController.RegisterModelItemProvider(typeof(TagDescriptorType), new FindValidContextFromTagDescriptorTypeToObjectTreeNodeStrategy());

			// Each prototype is keyed by the type it serves: ProjectItemBoundObject, IProjectItem
			// and ProjectItemLibraryPart first, then the tree, object, tag, script and
			// notification types. NotificationSMS has no prototype here, unlike NotificationEmail
			// and NotificationSound.
			ViewController.RegisterPrototype(typeof(ProjectItemBoundObject), new ProjectItemBoundObjectViewController());
			ViewController.RegisterPrototype(typeof(IProjectItem), new ProjectItemViewController());
			ViewController.RegisterPrototype(typeof(ProjectItemLibraryPart), new ProjectItemLibraryPartViewController());
			ViewController.RegisterPrototype(typeof(TaggedObjectHolderTreeNode), new TaggedObjectHolderTreeNodeViewController());
			ViewController.RegisterPrototype(typeof(TaggedObjectPrimaryTree), new TaggedObjectPrimaryTreeViewController());
			ViewController.RegisterPrototype(typeof(TaggedObjectLibraryTree), new TaggedObjectLibraryTreeViewController());
			ViewController.RegisterPrototype(typeof(TaggedObject), new TaggedObjectViewController());
			ViewController.RegisterPrototype(typeof(TagDescriptor), new TagDescriptorViewController());
			ViewController.RegisterPrototype(typeof(TagDescriptorTypeTreeNode), new TagDescriptorTypeTreeNodeViewController());
			ViewController.RegisterPrototype(typeof(TagDescriptorTypeTree), new TagDescriptorTypeTreeViewController());
			ViewController.RegisterPrototype(typeof(TagDescriptorType), new TagDescriptorTypeViewController());
			ViewController.RegisterPrototype(typeof(ScriptDescriptorTypeTreeNode), new ScriptDescriptorTypeTreeNodeViewController());
			ViewController.RegisterPrototype(typeof(ScriptDescriptorTypeTree), new ScriptDescriptorTypeTreeViewController());
			ViewController.RegisterPrototype(typeof(ScriptDescriptorType), new ScriptDescriptorTypeViewController());
			ViewController.RegisterPrototype(typeof(ScriptDescriptor), new ScriptDescriptorViewController());
			ViewController.RegisterPrototype(typeof(NotificationEmail), new NotificationEmailViewController());
			ViewController.RegisterPrototype(typeof(NotificationSound), new NotificationSoundViewController());
		}

		private static void RegisterViewControllerExtensions()
		{
			// TaggedObject is the key of two calls, each with a different extension instance,
			// while the other types get one extension each.
			ViewController.RegisterExtension(typeof(Project), new ProjectViewControllerExtension());
			ViewController.RegisterExtension(typeof(IProjectItem), new ProjectItemViewControllerExtension());
			ViewController.RegisterExtension(typeof(TagDescriptor), new AttributesFillingViewControllerExtension());
			ViewController.RegisterExtension(typeof(TaggedObject), new TaggedObjectImportRtdbViewControllerExtension());
			ViewController.RegisterExtension(typeof(TaggedObject), new TaggedObjectsRebindViewControllerExtension());
		}

		private static void RegisterFilters()
		{
			// Seven filters are keyed by item type. The filter instances made in
			// RegisterSortFilterActions are separate objects of the same classes.
			Filter.RegisterFilter(typeof(TaggedObject), new TaggedObjectFilter());
			Filter.RegisterFilter(typeof(Notification), new NotificationFilter());
			Filter.RegisterFilter(typeof(Presentation), new PresentationFilter());
			Filter.RegisterFilter(typeof(ScriptDescriptor), new ScriptDescriptorFilter());
			Filter.RegisterFilter(typeof(ScriptDescriptorType), new ScriptDescriptorTypeFilter());
			Filter.RegisterFilter(typeof(TagDescriptor), new TagDescriptorFilter());
			Filter.RegisterFilter(typeof(TagDescriptorType), new TagDescriptorTypeFilter());
		}

		/// <summary>
		/// Columns, sorters, filters, selectors, cell editors and group commands of the collection
		/// views of objects, tags, scripts, notifications and presentations.
		/// </summary>
		private static void RegisterSortFilterActions()
		{
			// Each block uses one filter instance as the key that ties together that view's
			// descriptor, sorter, filter, selector, property editor and group command. The filter
			// and the selector get two separate action instances of the same class.
			var objectFilter = new TaggedObjectFilter();
			SortFilterRegistrator.Register(objectFilter, new ObjectDescriptor());
			SortFilterRegistrator.RegisterSorter(objectFilter, new ObjectSortingAction());
			SortFilterRegistrator.RegisterFilter(objectFilter, new ObjectFilterAction());
			SortFilterRegistrator.RegisterSelector(objectFilter, new ObjectFilterAction());
			PropertyEditorsRegistrator.Register(objectFilter, new ObjectLibraryPartBinding());
			GroupActionRegistrator.Register(objectFilter, new ObjectRenameGroupCommand());

			var tagFilter = new TagDescriptorFilter();
			SortFilterRegistrator.Register(tagFilter, new TagSortDescriptor());
			SortFilterRegistrator.RegisterSorter(tagFilter, new TagSortingAction());
			SortFilterRegistrator.RegisterFilter(tagFilter, new TagFilterAction());
			SortFilterRegistrator.RegisterSelector(tagFilter, new TagFilterAction());
			PropertyEditorsRegistrator.Register(tagFilter, new TagBindingEditAction());
			GroupActionRegistrator.Register(tagFilter, new AttributesFillingGroupCommand());

			// Scripts get no group command. Notifications get neither a property editor nor a
			// group command, and presentations get a group command but no property editor.
			var scriptFilter = new ScriptDescriptorFilter();
			SortFilterRegistrator.Register(scriptFilter, new ScriptSortDescriptor());
			SortFilterRegistrator.RegisterSorter(scriptFilter, new ScriptSortingAction());
			SortFilterRegistrator.RegisterFilter(scriptFilter, new ScriptFilterAction());
			SortFilterRegistrator.RegisterSelector(scriptFilter, new ScriptFilterAction());
			PropertyEditorsRegistrator.Register(scriptFilter, new ScriptLibraryPartBindingAction());

			var notificationFilter = new NotificationFilter();
			SortFilterRegistrator.Register(notificationFilter, new NotificationDescriptor());
			SortFilterRegistrator.RegisterSorter(notificationFilter, new NotificationSortingAction());
			SortFilterRegistrator.RegisterFilter(notificationFilter, new NotificationFilterAction());
			SortFilterRegistrator.RegisterSelector(notificationFilter, new NotificationFilterAction());

			var presentationFilter = new PresentationFilter();
			SortFilterRegistrator.Register(presentationFilter, new PresentationDescriptor());
			SortFilterRegistrator.RegisterSorter(presentationFilter, new PresentationSortingAction());
			SortFilterRegistrator.RegisterFilter(presentationFilter, new PresentationFilterAction());
			SortFilterRegistrator.RegisterSelector(presentationFilter, new PresentationFilterAction());
			GroupActionRegistrator.Register(presentationFilter, new PresentationRenameGroupCommand());
		}

		private static void RegisterFindTypes()
		{
			// Four item types are made findable, each in its own find group.
			FindObjectRegistrator.RegisterType(typeof(TaggedObject), FindTypeGroup.Objects);
			FindObjectRegistrator.RegisterType(typeof(Presentation), FindTypeGroup.Views);
			FindObjectRegistrator.RegisterType(typeof(TagDescriptor), FindTypeGroup.Tags);
			FindObjectRegistrator.RegisterType(typeof(ScriptDescriptor), FindTypeGroup.Scripts);
		}

		private static void RegisterSerializationFactories()
		{
			// Without these readers, objects saved through the custom serializer cannot be read back.
			ObjectFactory.Register(typeof(TaggedObject), TaggedObject.Load);
			ObjectFactory.Register(typeof(TagDescriptor), TagDescriptor.Load);
			ObjectFactory.Register(typeof(TagManager), TagManager.Load);
			ObjectFactory.Register(typeof(TagManager.TagBinderDeserializationInfo), TagManager.TagBinderDeserializationInfo.Load);
			ObjectFactory.Register(typeof(ScriptManager), ScriptManager.Load);
			ObjectFactory.Register(typeof(ScriptDescriptor), ScriptDescriptor.Load);
			ObjectFactory.Register(typeof(PresentationManager), PresentationManager.Load);
			ObjectFactory.Register(typeof(NotificationManager), NotificationManager.Load);
			ObjectFactory.Register(typeof(NotificationEmail), NotificationEmail.Load);
			ObjectFactory.Register(typeof(NotificationSMS), NotificationSMS.Load);
			ObjectFactory.Register(typeof(NotificationSound), NotificationSound.Load);
			ObjectFactory.Register(typeof(WebServiceScriptModule), WebServiceScriptModule.Load);
			ObjectFactory.Register(typeof(DataSourceScriptModule), DataSourceScriptModule.Load);
			ObjectFactory.Register(typeof(ScriptDataSourceDescriptor), ScriptDataSourceDescriptor.Load);
			ObjectFactory.Register(typeof(TableColumn), TableColumn.Load);
			ObjectFactory.Register(typeof(TagGroupDataSource2Descriptor), TagGroupDataSource2Descriptor.Load);
			ObjectFactory.Register(typeof(TagAttributeDataSource2Descriptor), TagAttributeDataSource2Descriptor.Load);
			ObjectFactory.Register(typeof(TagBinder), TagBinder.Load);
			ObjectFactory.Register(typeof(AttributeBinder), AttributeBinder.Load);
			ObjectFactory.Register(typeof(AlarmConditionBinder), AlarmConditionBinder.Load);
			ObjectFactory.Register(typeof(AlarmConditionPropertyBinder), AlarmConditionPropertyBinder.Load);
			ObjectFactory.Register(typeof(CombinedConditionBinder), CombinedConditionBinder.Load);
			ObjectFactory.Register(typeof(CombinedConditionPropertyBinder), CombinedConditionPropertyBinder.Load);
			ObjectFactory.Register(typeof(NotificationBinder), NotificationBinder.Load);
			ObjectFactory.Register(typeof(NotificationPropertyBinder), NotificationPropertyBinder.Load);
			// From here several entries pass a Create method instead of Load. Either one is
			// registered as the reader for its type.
			ObjectFactory.Register(typeof(DataSourceBinder), DataSourceBinder.Create);
			ObjectFactory.Register(typeof(DataSourceBinderExtendColumns), DataSourceBinderExtendColumns.Create);
			ObjectFactory.Register(typeof(ViewParameterBinder), ViewParameterBinder.Create);
			ObjectFactory.Register(typeof(LastLoginUserBinder), LastLoginUserBinder.Create);
			ObjectFactory.Register(typeof(ObjectTreeNodeLocator), ObjectTreeNodeLocator.Load);
			ObjectFactory.Register(typeof(TagDescriptorLocator), TagDescriptorLocator.Load);
			ObjectFactory.Register(typeof(AttributeDescriptorLocator), AttributeDescriptorLocator.Load);
			ObjectFactory.Register(typeof(AlarmConditionLocator), AlarmConditionLocator.Load);
			ObjectFactory.Register(typeof(AlarmConditionPropertyLocator), AlarmConditionPropertyLocator.Load);
			ObjectFactory.Register(typeof(CombinedConditionPropertyLocator), CombinedConditionPropertyLocator.Load);
			ObjectFactory.Register(typeof(TaggedObjectCombinedConditionLocator), TaggedObjectCombinedConditionLocator.Load);
			// This second registry is keyed by the owning type, TaggedObject. It takes the same
			// TaggedObjectCombinedConditionLocator.Load that ObjectFactory got on the line above.
			CombinedConditionLocator.Register(typeof(TaggedObject), TaggedObjectCombinedConditionLocator.Load);
			ObjectFactory.Register(typeof(NotificationLocator), NotificationLocator.Create);
			ObjectFactory.Register(typeof(NotificationPropertyLocator), NotificationPropertyLocator.Load);
			ObjectFactory.Register(typeof(PresentationLocator), PresentationLocator.Create);
			ObjectFactory.Register(typeof(DataSourceDescriptorLocator), DataSourceDescriptorLocator.Create);
			ObjectFactory.Register(typeof(ViewParameterLocator), ViewParameterLocator.Create);
			ObjectFactory.Register(typeof(SequenceParameterLocator), SequenceParameterLocator.Create);
			ObjectFactory.Register(typeof(HistorySourceLocator), HistorySourceLocator.Load);
			ObjectFactory.Register(typeof(LastLoginUserLocator), LastLoginUserLocator.Load);
		}

		private static void RegisterVerificationSupports()
		{
			// Each support class registers itself through its own static Register method, twelve
			// calls in all.
			TaggedObjectVerificationSupport.Register();
			TagDescriptorVerificationSupport.Register();
			TagDescriptorTypeVerificationSupport.Register();
			ScriptDescriptorVerificationSupport.Register();
			ScriptDescriptorTypeVerificationSupport.Register();
			PresentationVerificationSupport.Register();
			NotificationVerificationSupport.Register();
			ParameterDescriptorVerificationSupport.Register();
			DataSourceDescriptorVerificationSupport.Register();
			ReportDataSourceVerificationSupport.Register();
			AlgorithmVerificationSupport.Register();
			WebServicesManagerVerificationSupport.Register();

			// The rules that the Verify verb runs on each object the visitor meets, and the visitor's
			// library-part checks.
			VerificationManager.RegisterRule(typeof(TaggedObject), new TaggedObjectLibraryPartShouldBeFoundRule());
			// A type can carry several rules, and TagDescriptor gets four. The handler and
			// condition handler compile rules are registered for both TagDescriptor and
			// TagDescriptorType, and the script compile and arguments rules for both
			// ScriptDescriptor and ScriptDescriptorType, each time as a new instance.
			VerificationManager.RegisterRule(typeof(TagDescriptor), new TagDescriptorTypeShouldBeFoundRule());
			VerificationManager.RegisterRule(typeof(TagDescriptor), new TagBinderShouldBeValidRule());
			VerificationManager.RegisterRule(typeof(TagDescriptor), new TagDescriptorOrTypeHandlerMustCompileRule());
			VerificationManager.RegisterRule(typeof(TagDescriptor), new TagDescriptorOrTypeConditionHandlerMustCompileRule());
			VerificationManager.RegisterRule(typeof(TagDescriptorType), new TagDescriptorOrTypeHandlerMustCompileRule());
			VerificationManager.RegisterRule(typeof(TagDescriptorType), new TagDescriptorOrTypeConditionHandlerMustCompileRule());
			VerificationManager.RegisterRule(typeof(ScriptDescriptor), new ScriptDescriptorTypeShouldBeFoundRule());
			VerificationManager.RegisterRule(typeof(ScriptDescriptor), new ScriptDescriptorScriptMustCompileRule());
			VerificationManager.RegisterRule(typeof(ScriptDescriptor), new ScriptDescriptorArgumentsValidRule());
			VerificationManager.RegisterRule(typeof(ScriptDescriptorType), new ScriptDescriptorScriptMustCompileRule());
			VerificationManager.RegisterRule(typeof(ScriptDescriptorType), new ScriptDescriptorArgumentsValidRule());
			VerificationManager.RegisterRule(typeof(Notification), new NotificationArgumentsValidRule());
			VerificationManager.RegisterRule(typeof(NotificationEmail), new NotificationEmailPropertiesValidRule());
			VerificationManager.RegisterRule(typeof(NotificationSound), new NotificationSoundPropertiesValidRule());
			// DataSourcesAndParametersCyclesDependenceRule is the only rule registered for
			// Presentation.
			VerificationManager.RegisterRule(typeof(Presentation), new DataSourcesAndParametersCyclesDependenceRule());
			VerificationManager.RegisterRule(typeof(Ralvatix.Tools.Parameters.ViewParameter), new ParameterDescriptorShouldBeValidRule());
			VerificationManager.RegisterRule(typeof(TagAttributeDataSource2Descriptor), new TagAttributeDataSourceDescriptorShouldBeValidRule());
			VerificationManager.RegisterRule(typeof(TagGroupDataSource2Descriptor), new TagGroupDataSourceDescriptorShouldBeValidRule());
			VerificationManager.RegisterRule(typeof(TagAttributeDataSource), new TagAttributeDataSourceShouldBeValidRule());
			VerificationManager.RegisterRule(typeof(TagGroupDataSource), new TagGroupDataSourceShouldBeValidRule());
			// The key is the fully qualified ProjectManaging WebService, the same type that
			// RegisterShowScriptHelpers uses.
			VerificationManager.RegisterRule(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.WebService), new WebServiceScriptMustCompileRule());
			// Visitor extensions are registered for just three types: Notification, TagDescriptor
			// and ScriptDescriptor.
			VerificationVisitor.RegisterExtention(typeof(Notification), new NotificationVerificationVisitorExtention());
			VerificationVisitor.RegisterExtention(typeof(TagDescriptor), new TagDescriptorVerificationVisitorExtention());
			VerificationVisitor.RegisterExtention(typeof(ScriptDescriptor), new ScriptDescriptorVerificationVisitorExtention());
		}

		private static void RegisterWizards()
		{
			// Wizards are grouped by each wizard class's WizardCategory value. The new-project
			// category gets three entries, the notification category three, the alarm condition
			// type category five and the data source category two.
			WizardBase.Register(NewProjectWizard.WizardCategory, new NewBlankProjectWizard());
			WizardBase.Register(NewProjectWizard.WizardCategory, new NewSimpleProjectItemWizard());
			WizardBase.Register(NewProjectWizard.WizardCategory, new NewLibraryProjectItemWizard());
			WizardBase.Register(NewTaggedObjectWizard.WizardCategory, new NewTaggedObjectWizard());
			WizardBase.Register(NewTagDescriptorTypeWizard.WizardCategory, new NewSimpleTagDescriptorTypeWizard());
			WizardBase.Register(NewScriptDescriptorTypeWizard.WizardCategory, new NewScriptDescriptorTypeWizard());
			WizardBase.Register(NewScriptDescriptorWizard.WizardCategory, new NewScriptDescriptorWizard());
			WizardBase.Register(NewNotificationWizard.WizardCategory, new NewNotificationEmailWizard());
			WizardBase.Register(NewNotificationWizard.WizardCategory, new NewNotificationSoundWizard());
			WizardBase.Register(NewNotificationWizard.WizardCategory, new NewNotificationSMSWizard());
			WizardBase.Register(NewAlarmConditionTypeWizard.WizardCategory, new NewLevelConditionTypeWizard());
			WizardBase.Register(NewAlarmConditionTypeWizard.WizardCategory, new NewDeviationConditionTypeWizard());
			WizardBase.Register(NewAlarmConditionTypeWizard.WizardCategory, new NewChangeRateConditionTypeWizard());
			WizardBase.Register(NewAlarmConditionTypeWizard.WizardCategory, new NewDiscreteConditionTypeWizard());
			WizardBase.Register(NewAlarmConditionTypeWizard.WizardCategory, new NewUserConditionTypeWizard());
			WizardBase.Register(DataSourceDescriptorWizard.WizardCategory, new TagGroupDataSource2Wizard());
			WizardBase.Register(DataSourceDescriptorWizard.WizardCategory, new ScriptDataSourceDescriptorWizard());
		}

		private static void RegisterDataSourceFactories()
		{
			// A single report data source factory is registered, the one for tag attributes.
			ReportDataSourceFactory.RegisterFactory(new TagAttributesDataSourceFactory());
		}

		private static void RegisterStorages()
		{
			// PostgreSQLStorageFactory is the only storage registered here, keyed by its own Id.
			StorageManager.RegisterStorage(PostgreSQLStorageFactory.Id, new PostgreSQLStorageFactory());
		}

		private static void RegisterProjectServerServices()
		{
			// Nine services are attached, each keyed by its own type with one instance created
			// here.
			ProjectServer.RegisterService(typeof(ProjectStructure), new ProjectStructure());
			ProjectServer.RegisterService(typeof(DataSourceServer), new DataSourceServer());
			ProjectServer.RegisterService(typeof(AttributeValueExchange), new AttributeValueExchange());
			ProjectServer.RegisterService(typeof(AlarmConditionExchange), new AlarmConditionExchange());
			ProjectServer.RegisterService(typeof(AlarmConditionServicesServer), new AlarmConditionServicesServer());
			ProjectServer.RegisterService(typeof(SecurityServer), new SecurityServer());
			ProjectServer.RegisterService(typeof(MiscTasks), new MiscTasks());
			ProjectServer.RegisterService(typeof(RemoteLicenseServer), new RemoteLicenseServer());
			ProjectServer.RegisterService(typeof(NotificationUpdater), new NotificationUpdater());
		}

		/// <summary>
		/// Publishes the runtime and reservation servers under the ids that the clients and the
		/// reserve server connect to; they answer once the project opens its channels.
		/// </summary>
		private static void PublishServers()
		{
			// WellKnownObjectMode.Singleton makes remoting serve every client call through one
			// server object per type, created on first use. Registration alone opens no channel.
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(ProjectServer), ProjectServer.RemotingId, WellKnownObjectMode.Singleton);
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(ReservationServer), ReservationServer.RemotingId, WellKnownObjectMode.Singleton);
		}

		private static void RegisterReservationServerServices()
		{
			// Seven exchange services are attached to ReservationServer, one instance each, keyed
			// by their types.
			ReservationServer.RegisterService(typeof(ProjectStatusExchange), new ProjectStatusExchange());
			ReservationServer.RegisterService(typeof(AcknowledgmentValuesExchange), new AcknowledgmentValuesExchange());
			ReservationServer.RegisterService(typeof(AlarmLogValuesExchange), new AlarmLogValuesExchange());
			ReservationServer.RegisterService(typeof(DataSourcesParametersValuesExchange), new DataSourcesParametersValuesExchange());
			ReservationServer.RegisterService(typeof(HistoryValuesExchange), new HistoryValuesExchange());
			ReservationServer.RegisterService(typeof(InputUserValuesExchange), new InputUserValuesExchange());
			ReservationServer.RegisterService(typeof(ObjectTagsAttributeValuesExchange), new ObjectTagsAttributeValuesExchange());
		}
	}
}
