/*
 * Wires the historical service into the host tool at load time. AssemblyInitializer.Initialize,
 * marked with InitializerAttribute, registers licenses, logs, wizards, project-item and server
 * services, view controllers, serialization factories and type bindings, verification rules,
 * filters and helpers with the tool-wide registries. FreeSpaceForHistorySourceHelper resolves a
 * history storage location against the project file's directory and refuses storage when that
 * drive has 500 MiB or less free, reporting the shortage to the alarm event log and the trace log.
 * HistoricalHelperTagPensModify, registered as the ITagDescriptorTypeLocatorChange service, finds
 * the history sources tied to a changed tag descriptor and repairs those that have become invalid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.HostFramework;

using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.SortingFiltering;

using Ralvatix.ObjectModel.TagManaging;

using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Export;
using Ralvatix.ObjectModel.HistoricalService.Export.CsvExport;
using Ralvatix.ObjectModel.HistoricalService.Export.XmlExport;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend;
using Ralvatix.ObjectModel.HistoricalService.Trees.Design;
using Ralvatix.ObjectModel.HistoricalService.ViewControllers;
using Ralvatix.ObjectModel.HistoricalService.Server;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.ObjectModel.HistoricalService.VerificationServices;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.VerificationServices;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

// ReSharper disable CheckNamespace
namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Initializes the assembly through its Initialize method. The attribute marks the class for
    /// the host framework that looks for IInitializable types.
    /// </summary>
    [InitializerAttribute]
    public class AssemblyInitializer: IInitializable
    {
        /// <summary>
        /// Runs every registration in a fixed order. The licenses and both logs are set up before
        /// any registry is filled. The helper implementation is installed last, after all services,
        /// storages and sort/filter actions exist.
        /// </summary>
        public void Initialize()
		{
            RegisterLicenses();
            HistoricalServiceLog.EnsureCreated();
            ExportersHistoryLog.EnsureCreated();
            UIPrimitivesRegistrator.Register();
            RegisterWizards();
			RegisterLocalProjectItemServices();
			RegisterRemoteServices();
			RegisterProjectServerServices();
            RegisterViewControllers();
            RegisterViewControllerExtensions();
            RegisterFindValidContextStrategies();
            RegisterBinderFactories();
            RegisterTreeNodeActions();
            RegisterDragDropActions();
            RegisterSerializationFactories();
            RegisterVerificationVisitors();
            RegisterVerificationRules();
            RegisterFilters();
            RegisterSerializationBindings();
            RegisterFindTypes();
            RegisterHistoricalServices();
            RegisterSettingsGroupStorages();
            RegisterSortFilterActions();
            InitializeHelpers();
        }

        /// <summary>
        /// Registers the drag-drop pairs for CsvExporter with HistorySource and for XmlExporter
        /// with HistorySource. Both use a new MoveHistorySourceToExporterObjectHelper and
        /// DragDropEffects.Move, so dropping a history source on either exporter kind is treated as
        /// a move. Unlike the other registration methods, this one is an instance method.
        /// </summary>
        private void RegisterDragDropActions()
        {
            DragDropActions.RegisterDragDropAction(
                typeof(CsvExporter),
                typeof(HistorySource),
                new MoveHistorySourceToExporterObjectHelper(),
                DragDropEffects.Move); 

            DragDropActions.RegisterDragDropAction(
                typeof(XmlExporter),
                typeof(HistorySource),
                new MoveHistorySourceToExporterObjectHelper(),
                DragDropEffects.Move);
        }

        private static void RegisterLicenses()
        {
            LicenseManager.RegisterLicense(new ExporterTagsLicense());
            LicenseManager.RegisterLicense(new DataBaseStorageLicense());
        }

        /// <summary>
        /// Registers a strategy for locating a context when going from a HistoricalManager to an
        /// ObjectTreeNode. The strategy class is declared below.
        /// </summary>
        private static void RegisterFindValidContextStrategies()
        {
            Tools.Binding.Locator.RegisterFindValidContextStrategy(
                typeof(HistoricalManager),
                typeof(ObjectTreeNode),
                new FindValidContextFromHistoricalManagerToObjectTreeNodeStrategy());
        }

        /// <summary>
        /// Registers one factory for each settings-group storage kind: compound, file and
        /// PostgreSQL. Each factory is keyed by its storage class's StorageTypeId, so the manager
        /// can pick a factory from the stored type id.
        /// </summary>
        private static void RegisterSettingsGroupStorages()
        {
            HistorySettingsGroupStorageManager.RegisterSettingsGroupStorage(
                HistorySettingsGroupCompoundStorage.StorageTypeId,
                new HistorySettingsGroupCompoundStorageFactory());

            HistorySettingsGroupStorageManager.RegisterSettingsGroupStorage(
                HistorySettingsGroupFileStorage.StorageTypeId,
                new HistorySettingsGroupFileStorageFactory());

            HistorySettingsGroupStorageManager.RegisterSettingsGroupStorage(
                HistorySettingsGroupPostgreSQLStorage.StorageTypeId,
                new HistorySettingsGroupPostgreSQLStorageFactory());
        }

        /// <summary>
        /// Publishes two service implementations keyed by interface type.
        /// HistoricalHelperTagPensModify, defined below, answers ITagDescriptorTypeLocatorChange.
        /// </summary>
        private static void RegisterHistoricalServices()
        {
            HistoricalServicesRegistrator.Register(
                typeof(IHistoricalServiceHelperEx),
                new HistoricalServiceHelperEx());

            HistoricalServicesRegistrator.Register(
                typeof(ITagDescriptorTypeLocatorChange),
                new HistoricalHelperTagPensModify());
        }

        /// <summary>
        /// Adds both exporter types to the Objects group, so the find service can search for CSV
        /// and XML exporters.
        /// </summary>
        private static void RegisterFindTypes()
        {
            FindObjectRegistrator.RegisterType(
                typeof(CsvExporter), FindTypeGroup.Objects);

            FindObjectRegistrator.RegisterType(
                typeof(XmlExporter), FindTypeGroup.Objects);
        }

        /// <summary>
        /// Registers two wizards under each of two category names. "NewTaggedObjectWizard" gets the
        /// CSV and XML exporter wizards, and "DataSourceDescriptorWizard" gets the history-group
        /// and trend data-source wizards.
        /// </summary>
        private static void RegisterWizards()
        {
            WizardBase.Register("NewTaggedObjectWizard", new CsvExporterWizard());
            WizardBase.Register("NewTaggedObjectWizard", new XmlExporterWizard());
            WizardBase.Register("DataSourceDescriptorWizard", new HistoryGroupDataSource2Wizard());
            WizardBase.Register("DataSourceDescriptorWizard", new TrendDataSource2Wizard());
        }

		private static void RegisterLocalProjectItemServices()
		{
			// Lets a local project item host a HistoricalManager under HistoricalManager.Id as a
			// Normal item type.
			LocalProjectItem.AddCustomServiceType(HistoricalManager.Id, typeof(HistoricalManager), ProjectItemTypes.Normal);
		}

		private static void RegisterRemoteServices()
		{
			// Adds the factory that builds the remote counterpart of the historical manager for
			// remote project items.
			RemoteProjectItem.AddCustomServiceFactory(new RemoteHistoricalManagerFactory());
		}

		private static void RegisterProjectServerServices()
		{
			// Registers one HistoricalServer instance with the project server, keyed by its own
			// type.
			ProjectServer.RegisterService(typeof(HistoricalServer), new HistoricalServer());
		}

        /// <summary>
        /// Maps each model type to the view controller prototype used for it: the manager, history
        /// sources, both exporter kinds, and the two exporter setup descriptors.
        /// </summary>
        private static void RegisterViewControllers()
        {
            ViewController.RegisterPrototype(typeof(HistoricalManager), new HistoricalManagerViewController());
            ViewController.RegisterPrototype(typeof (HistorySource), new HistorySourceViewController());
            ViewController.RegisterPrototype(typeof (CsvExporter), new CsvExporterViewController());
            ViewController.RegisterPrototype(typeof (XmlExporter), new XmlExporterViewController());
            ViewController.RegisterPrototype(typeof(ExporterSourceSetupTagDescriptor), new ExportSourceSetupViewController());
            ViewController.RegisterPrototype(typeof(ExporterFileSetupTagDescriptor), new ExporterFileSetupViewController());
            
        }

        /// <summary>
        /// Adds extensions to existing view controllers, and several may share one type.
        /// TagDescriptor receives three extensions, TaggedObject two, and HistorySource one. The
        /// same TaggedObjectHolderTreeNodeViewControllerExtension class serves both TaggedObject
        /// and TaggedObjectHolderTreeNode, with a separate instance for each.
        /// </summary>
        private static void RegisterViewControllerExtensions()
        {
            ViewController.RegisterExtension(typeof(TagDescriptor), new TagDescriptorViewControllerExtension());
            ViewController.RegisterExtension(typeof(TaggedObject), new TaggedObjectHolderTreeNodeViewControllerExtension());
            ViewController.RegisterExtension(typeof(TaggedObjectHolderTreeNode), new TaggedObjectHolderTreeNodeViewControllerExtension());
            ViewController.RegisterExtension(typeof(TaggedObjectPrimaryTree), new TaggedObjectPrimaryTreeViewControllerExtension());
            ViewController.RegisterExtension(typeof(TagDescriptor), new TagDescriptorRemovePensExtension());
            ViewController.RegisterExtension(typeof(TaggedObject), new TaggedObjectRemovePensExtension());
            ViewController.RegisterExtension(typeof(TagDescriptor), new TagDescriptorPreviewHistoryExtension());
            ViewController.RegisterExtension(typeof (HistorySource), new CompareDataHistorySourceViewControllerExtension());
        }

        private static void RegisterBinderFactories()
        {
            Tools.Binding.ObjectBinderFactory.RegisterFactory(new HistorySourceBinderFactory());
        }

        private static void RegisterTreeNodeActions()
        {
            ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(new ProjectItemTreeControlHistoricalManagerNodeBuilder());
        }

        /// <summary>
        /// Tells the deserializer how to build each type. Trend and TabularTrend are registered
        /// under the string keys "Trend2" and "TabularTrend2" with their Create methods. All the
        /// other types are keyed by type alone and use their static Load methods.
        /// </summary>
        private static void RegisterSerializationFactories()
        {
            ObjectFactory.Register("Trend2", typeof(Trend), Trend.Create);
            ObjectFactory.Register("TabularTrend2", typeof(TabularTrend), TabularTrend.Create);
            ObjectFactory.Register(typeof(ExporterFileSetupTagDescriptor), ExporterFileSetupTagDescriptor.Load);
            ObjectFactory.Register(typeof(ExporterSourceSetupTagDescriptor), ExporterSourceSetupTagDescriptor.Load);
            ObjectFactory.Register(typeof(CsvExporter), CsvExporter.Load);
            ObjectFactory.Register(typeof(XmlExporter), XmlExporter.Load);

            ObjectFactory.Register(typeof(BindingToAttribute), BindingToAttribute.Load);
            ObjectFactory.Register(typeof(BindingToDataSource), BindingToDataSource.Load);

            ObjectFactory.Register(typeof(HistoryItemSettings), HistoryItemSettings.Load);
            ObjectFactory.Register(typeof(TrendTimeSettings), TrendTimeSettings.Load);
            ObjectFactory.Register(typeof(HistoryGroupDataSource2Descriptor), HistoryGroupDataSource2Descriptor.Load);
            ObjectFactory.Register(typeof(TrendDataSource2Descriptor), TrendDataSource2Descriptor.Load);
        }

        private static void RegisterVerificationVisitors()
        {
        }

        /// <summary>
        /// Some rule classes register themselves through static Register calls. The two data-source
        /// descriptor rules are attached directly to their descriptor types through
        /// VerificationManager.RegisterRule.
        /// </summary>
        private static void RegisterVerificationRules()
        {
            HistorySourcesShouldBeValidRule.Register();
            HistorySettingsGroupsShouldBeValidRule.Register();
            TrendPensShouldBeValidRule.Register();
            VerificationManager.RegisterRule(typeof(TrendDataSource2Descriptor), new TrendDataSourceDescriptorShouldBeValidRule());
            VerificationManager.RegisterRule(typeof(HistoryGroupDataSource2Descriptor), new HistoryGroupDataSourceDescriptorShouldBeValidRule());
            ExporterPensShouldBeValidRule.Register();
            HistoricalManagerVerificationSupport.Register();
            PrimitiveVerificationSupport.Register();
            ExporterVerificationSupport.Register();
        }

        private static void RegisterFilters()
        {
            // Attaches a HistorySourceFilter to HistorySource. This instance is separate from the
            // one created in RegisterSortFilterActions.
            Filter.RegisterFilter(typeof(HistorySource), new HistorySourceFilter());
        }

        private static void RegisterSortFilterActions()
        {
            // A single filter instance is the key for the descriptor, sorter, filter and selector
            // registrations below. All four must receive the same object.
            HistorySourceFilter historySourceFilter = new HistorySourceFilter();
            SortFilterRegistrator.Register(
                historySourceFilter,
                new HistorySourceDescriptor());
            SortFilterRegistrator.RegisterSorter(historySourceFilter, new HistorySourceSortingAction());
            SortFilterRegistrator.RegisterFilter(historySourceFilter, new HistorySourceFilterAction());
            // HistorySourceFilterAction serves as both the filter action and the selector action,
            // with a separate instance for each registration.
            SortFilterRegistrator.RegisterSelector(historySourceFilter, new HistorySourceFilterAction());
        }

        /// <summary>
        /// Adds binder mappings from an assembly name and full type name to a current type, so
        /// serialized data naming those types still deserializes. The first two map types named
        /// under the Reports assembly onto types in this assembly. Among the later ones, a stream
        /// naming BindingToAttributeInfo yields BindingToAttribute.
        /// </summary>
        private static void RegisterSerializationBindings()
        {
            // обратная совместимость
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.Reports", "Ralvatix.ObjectModel.Reports.DataSources.TrendDataSource", typeof (TrendDataSource));
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.Reports", "Ralvatix.ObjectModel.Reports.Wizards.TrendTimeSettings", typeof (TrendTimeSettings));
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding.BindingToAttributeInfo", typeof (BindingToAttribute));
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding.BindingToConstantInfo", typeof (BindingToConstantInfo));
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding.PenLimitBindingInfo", typeof(PenLimitBindingInfo));
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding.PenSourceInfo", typeof (PenSourceInfo));
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding.PenLimitBindingType", typeof (PenLimitBindingType));
            // конець обратной совместимости
        }

        private static void InitializeHelpers()
        {
            // Installs the implementation behind the static HistoricalServiceHelper.
            HistoricalServiceHelper.InitializeHelper(new HistoricalServiceHelperImpl());
        }
    }

    /// <summary>
    /// Provides the object-locator strategy registered for the HistoricalManager to ObjectTreeNode
    /// pair.
    /// </summary>
    public class FindValidContextFromHistoricalManagerToObjectTreeNodeStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            // Returns null for every locator owner.
            return null;
        }
    }

    /// <summary>
    /// Checks free disk space for a history storage location and reports a shortage to the event
    /// and trace logs.
    /// </summary>
    public static class FreeSpaceForHistorySourceHelper
    {
        /// <summary>
        /// Threshold in mebibytes. The check multiplies it by 1024*1024, giving 524,288,000 bytes,
        /// which still fits in an int. A drive with exactly that many free bytes counts as full.
        /// </summary>
        private const int FreeSpaceLimit = 500;

        /// <summary>
        /// Returns true when the storage's resolved location has more than the limit free, or when
        /// it is a UNC path. It returns false when the drive is at or below the limit, when the
        /// drive cannot be queried, or when the resolved path is empty. The alarm event is raised
        /// only when showErrorInEventLog is set, but the trace entry is always written.
        /// </summary>
        public static bool TryFreeSpace(IHistorySettingsGroupStorage historySettingsGroupStorage,
                                        HistoricalManager manager,
                                        bool showErrorInEventLog)
        {
            // A relative location is resolved against the directory of the manager's project file.
            // For example, "History" next to C:\Proj\plant.prj becomes C:\Proj\History.
            string absoluteFileStorageDir = GetAbsolutePath(historySettingsGroupStorage.GetHistorySourceLocation(), manager);
            if (string.IsNullOrEmpty(absoluteFileStorageDir) == false)
            {
                // The root of the path is passed to DriveInfo, so "D:\History" is checked as drive
                // "D:\". A UNC share names no drive and is not checked.
                string drive = absoluteFileStorageDir;
                // DriveInfo throws ArgumentException for a root it does not accept as a drive.
                // AvailableFreeSpace throws IOException (including DriveNotFoundException) for a
                // missing or unready drive. Both cases end in a trace warning and false.
                try
                {
                    // Until this assignment succeeds, drive still holds the full path, so the
                    // error messages in the catch blocks show whichever value was last set.
                    drive = Path.GetPathRoot(absoluteFileStorageDir);
                    if (drive.StartsWith(@"\\", StringComparison.Ordinal))
                    {
                        return true;
                    }

                    DriveInfo di = new DriveInfo(drive);
                    // The long free-space value is compared with the int product. For example, 400
                    // MiB free fails, while 600 MiB free passes.
                    if (di.AvailableFreeSpace <= FreeSpaceLimit*1024*1024)
                    {
                        //пишем в журнал событий: "на диске %1 нет свободного места. Запись архива тенденций невозможна"
                        //%1 = absoluteFileStorageDir
                        IProjectItem pi = manager.ProjectItem;
                        
                        if (showErrorInEventLog)
                        {
                            // The FreeSpaceLimit value is passed along with the warning, and the
                            // message names the drive root, not the full directory.
                            AlarmServiceHelper.SendSimpleEvent(pi, manager.FullName, 1, FreeSpaceLimit, EventTypes.Warning,
                                                           string.Format(Strings.NotFreeSpaceOnDrive, drive));
                        }
                        
                        // The trace entry adds the full storage directory after the drive message,
                        // which the alarm event does not include.
                        HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error,
                                                             0,
                                                             string.Format(Strings.NotFreeSpaceOnDrive, drive) + "  " + absoluteFileStorageDir);
                        return false;
                    }
                }
                catch (ArgumentException)
                {
                    HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, string.Format(Strings.GetFreeSpaceError, drive));
                    return false;
                }
                catch (IOException)
                {
                    HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, string.Format(Strings.GetFreeSpaceError, drive));
                    return false;
                }
                // Reached only when the drive was queried and has more than the limit free.
                return true;
            }
            // A null or empty resolved path is treated as no space, without checking any drive.
            return false;
        }

        /// <summary>
        /// Works the same way as the three-argument overload. In addition, when the drive has
        /// enough space and showWriteOkInEventLog is set, it raises an event using the
        /// TrendSavedSuccessfull message, sent with EventTypes.Warning.
        /// </summary>
        public static bool TryFreeSpace(IHistorySettingsGroupStorage historySettingsGroupStorage,
                                        HistoricalManager manager,
                                        bool showErrorInEventLog,
                                        bool showWriteOkInEventLog)
        {
            // Resolves the location in the same way as the other overload.
            string absoluteFileStorageDir = GetAbsolutePath(historySettingsGroupStorage.GetHistorySourceLocation(), manager);
            if (string.IsNullOrEmpty(absoluteFileStorageDir) == false)
            {
                // Holds the full path until GetPathRoot succeeds, so the catch messages fall back
                // to it.
                string drive = absoluteFileStorageDir;
                try
                {
                    drive = Path.GetPathRoot(absoluteFileStorageDir);
                    // A UNC root such as \\server\share returns true, with no free-space check and
                    // no success event.
                    if (drive.StartsWith(@"\\", StringComparison.Ordinal))
                    {
                        return true;
                    }

                    DriveInfo di = new DriveInfo(drive);
                    // Uses the same 524,288,000-byte threshold as the other overload.
                    if (di.AvailableFreeSpace <= FreeSpaceLimit*1024*1024)
                    {
                        //пишем в журнал событий: "на диске %1 нет свободного места. Запись архива тенденций невозможна"
                        //%1 = absoluteFileStorageDir
                        IProjectItem pi = manager.ProjectItem;

                        // The shortage event is optional. The trace entry that follows is always
                        // written.
                        if (showErrorInEventLog)
                        {
                            AlarmServiceHelper.SendSimpleEvent(pi, manager.FullName, 1, FreeSpaceLimit, EventTypes.Warning,
                                                               string.Format(Strings.NotFreeSpaceOnDrive, drive));
                        }
                        HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error,
                                                             0,
                                                             string.Format(Strings.NotFreeSpaceOnDrive, drive) + "  " +
                                                             absoluteFileStorageDir);
                        return false;
                    }
                    else
                    {
                        // This success event is raised on every call that finds enough space while
                        // the flag is set, not just once.
                        if (showWriteOkInEventLog)
                        {
                            AlarmServiceHelper.SendSimpleEvent(manager.ProjectItem, manager.FullName, 1, FreeSpaceLimit,
                                                               EventTypes.Warning,
                                                               string.Format(Strings.TrendSavedSuccessfull, drive));
                        }
                    }
                }
                catch (ArgumentException)
                {
                    // Returns false when the root is not a valid drive, without raising any alarm
                    // event.
                    HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                                                         string.Format(Strings.GetFreeSpaceError, drive));
                    return false;
                }
                catch (IOException)
                {
                    // Returns false when the drive is missing or not ready, again with only a
                    // trace warning.
                    HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                                                         string.Format(Strings.GetFreeSpaceError, drive));
                    return false;
                }
                return true;
            }
            // An empty resolved path gives false, as in the other overload.
            return false;
        }

        /// <summary>
        /// Returns a rooted path unchanged. Otherwise it expands the macros in the project item's
        /// file name, takes that file's directory and combines it with the given path.
        /// </summary>
        public static string GetAbsolutePath(string relativeOrAbsolutePath, HistoricalManager histManager)
        {
            if (Path.IsPathRooted(relativeOrAbsolutePath))
            {
                return relativeOrAbsolutePath;
            }

            // The macros must be expanded before GetDirectoryName, or the macro text would stay in
            // the resulting directory.
            return Path.Combine(Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(histManager.ProjectItem.FileName)), relativeOrAbsolutePath);
        }
    }

    /// <summary>
    /// Runs when a tag descriptor changes, and cleans up the history sources (pens) that reference
    /// that tag.
    /// </summary>
    public class HistoricalHelperTagPensModify : ITagDescriptorTypeLocatorChange
    {
        #region Implementation of ITagDescriptorTypeLocatorChange

        /// <summary>
        /// Finds the historical manager through the descriptor's service lookup and collects the
        /// history sources bound to the tag. Those the manager reports as invalid are repaired by
        /// running an InvalidHistorySourcesTrouble's Fix immediately. Each early return leaves all
        /// history sources untouched.
        /// </summary>
        public void UpdatePens(TagDescriptor tagDescriptor)
        {
            IHistoricalManager historicalManager = (IHistoricalManager)tagDescriptor.GetService(typeof(IHistoricalManager));

            // Having no manager is an error only for Normal project items. For any other item type
            // the method returns without doing anything.
            if (historicalManager == null)
            {
                if (tagDescriptor.ProjectItem.ProjectItemType == ProjectItemType.Normal)
                {
                    throw new ObjectModelException(Strings.HistoricalServiceNotFound);
                }
                return;
            }

            // Only the pens tied to this tag are collected. The validity scan below sees just this
            // subset, not the manager's full list.
            IList<IHistorySource> pensToRemove = FindPensHelper.FindTagPens2(tagDescriptor, historicalManager.HistorySources);

            if(pensToRemove.Count == 0)
            {
                return;
            }

            // The cast requires the service to be the concrete HistoricalManager. Any other
            // IHistoricalManager implementation makes this line throw InvalidCastException.
            IList<IHistorySource> invalidPens = ((HistoricalManager)historicalManager).ScanInvalidHistorySources(pensToRemove);

            if(invalidPens.Count == 0)
            {
                return;
            }

            // The trouble is built with the localized name and description, the manager and the
            // invalid pens, and is fixed at once rather than only reported.
            new InvalidHistorySourcesTrouble(Strings.TroubleName_InvalidHistorySources, Strings.TroubleDescription_InvalidHistorySources, historicalManager, invalidPens).Fix();
        }

        #endregion
    }
}
