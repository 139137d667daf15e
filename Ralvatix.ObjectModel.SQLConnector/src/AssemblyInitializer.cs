/*
 * Registers the SQL connector's parts with the host framework's shared registries. These parts are
 * wizards, view controllers, four database providers, converters for System.Data enums,
 * drag-and-drop rules, the license, verification rules, type bindings, a find type and object
 * factories. Initialize calls ten static helpers in a fixed sequence. Each helper only hands new
 * instances, types or delegates to a registry's static method, so the class itself keeps no state.
 */
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.ObjectModel.SQLConnector.DataSources;
using Ralvatix.ObjectModel.SQLConnector.LicenseRestrictions;
using Ralvatix.ObjectModel.SQLConnector.TypeConverters;
using Ralvatix.ObjectModel.SQLConnector.VerificationService;
using Ralvatix.ObjectModel.SQLConnector.ViewControllers;
using Ralvatix.ObjectModel.SQLConnector.Wizards;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.SQLConnector
{
    /// <summary>
    /// Assembly initializer
    /// </summary>
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        #region Methods
        /// <summary>
        /// <see cref="IInitializable.Initialize"/>
        /// </summary>
        public void Initialize()
        {
            // None of the helpers reads anything another helper produced; each one only adds
            // entries to a separate registry, so this sequence is the order the registries are
            // filled in.
            RegisterWizards();
            RegisterViewControllers();
            RegisterDataProviders();
            RegisterTypeConverters();
            RegisterDragDropActions();
            RegisterLicenses();
            RegisterVerificationRules();
            RegisterSerializationBindings();
            RegisterFindTypes();
            RegisterSerializationFactories();
        }
        /// <summary>
        /// Register data providers
        /// </summary>
        static void RegisterDataProviders()
        {
            // One provider instance is registered for each ADO.NET family named here: SQL Server,
            // ODBC, OLE DB and Oracle.
            DataProviderBase.RegisterDataProvider( new SqlDataProvider() );
            DataProviderBase.RegisterDataProvider( new OdbcDataProvider() );
            DataProviderBase.RegisterDataProvider( new OleDbDataProvider() );
            DataProviderBase.RegisterDataProvider( new OracleDataProvider() );
        }
        /// <summary>
        /// Regitster drag-and-drop actions
        /// </summary>
        static void RegisterDragDropActions()
        {
            // Five types are each paired with DataGroup and a DisabledAction under
            // DragDropEffects.All: the tagged object, its primary and library tree nodes, and the
            // primary and library trees. The same disabled rule therefore covers every drag effect
            // for each pair.
            DragDropActions.RegisterDragDropAction( typeof( TaggedObject ), typeof( DataGroup ), new DisabledAction(), DragDropEffects.All );
            DragDropActions.RegisterDragDropAction( typeof( TaggedObjectPrimaryTreeNode ), typeof( DataGroup ), new DisabledAction(), DragDropEffects.All );
            DragDropActions.RegisterDragDropAction( typeof( TaggedObjectLibraryTreeNode ), typeof( DataGroup ), new DisabledAction(), DragDropEffects.All );
            DragDropActions.RegisterDragDropAction( typeof( TaggedObjectPrimaryTree ), typeof( DataGroup ), new DisabledAction(), DragDropEffects.All );
            DragDropActions.RegisterDragDropAction( typeof( TaggedObjectLibraryTree ), typeof( DataGroup ), new DisabledAction(), DragDropEffects.All );
        }
        /// <summary>
        /// Register license types
        /// </summary>
        private static void RegisterLicenses()
        {
            // A single SQLConnectorsLicense instance is handed to LicenseManager; what it checks
            // is decided inside that type.
            LicenseManager.RegisterLicense( new SQLConnectorsLicense() );
        }
        /// <summary>
        /// Register type converters
        /// </summary>
        static void RegisterTypeConverters()
        {
            // Each converter is keyed by a System.Data enum type (CommandType, DbType,
            // ParameterDirection, DataRowVersion), so a lookup by one of those types finds the
            // matching converter here.
            Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter( typeof( CommandType ), new CommandTypeTypeConverter() );
            Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter( typeof( DbType ), new DbTypeTypeConverter() );
            Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter( typeof( ParameterDirection ), new ParameterDirectionTypeConverter() );
            Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter( typeof( DataRowVersion ), new DataRowVersionTypeConverter() );
        }

        /// <summary>
        /// Register view controllers
        /// </summary>
        static void RegisterViewControllers()
        {
            // Each prototype is keyed by the model type it presents: the connector, its data
            // groups, and the system and ordinary SQL tag descriptors.
            ViewController.RegisterPrototype( typeof( SQLConnector ), new SQLConnectorViewController() );
            ViewController.RegisterPrototype( typeof( DataGroup ), new DataGroupViewController() );
            ViewController.RegisterPrototype( typeof( SQLSystemTagDescriptor ), new SQLConnectorSystemTagViewController() );
            ViewController.RegisterPrototype( typeof( SQLTagDescriptor ), new SQLTagDescriptorViewController() );
        }
        /// <summary>
        /// Register wizards
        /// </summary>
        static void RegisterWizards()
        {
            // The connector wizard goes under the generic new-tagged-object key. The
            // connector-level and data-group-level data-source wizards are both registered under
            // the same DataSourceDescriptorWizard key.
            WizardBase.Register( "NewTaggedObjectWizard", new SQLConnectorWizard() );

            WizardBase.Register( "DataSourceDescriptorWizard", new SqlConnectorDataSourceWizard() );
            WizardBase.Register( "DataSourceDescriptorWizard", new SqlDataGroupDataSourceWizard() );
        }
        /// <summary>
        /// Register find types
        /// </summary>
        static void RegisterFindTypes()
        {
            // SQLConnector is the only type added to find here, in the Objects group; data groups
            // and tag descriptors are not registered by this helper.
            FindObjectRegistrator.RegisterType( typeof( SQLConnector ), FindTypeGroup.Objects );
        }
        /// <summary>
        /// Register verification rules
        /// </summary>
        static void RegisterVerificationRules()
        {
            // Each descriptor type gets its own should-be-valid rule, so a connector descriptor
            // and a data-group descriptor are verified by separate rules.
            VerificationManager.RegisterRule( typeof( SqlConnectorDataSourceDescriptor ), new SqlConnectorDataSourceDescriptorShouldBeValidRule() );
            VerificationManager.RegisterRule( typeof( SqlDataGroupDataSourceDescriptor ), new SqlDataGroupDataSourceDescriptorShouldBeValidRule() );
        }
        /// <summary>
        /// Register serialization bindings
        /// </summary>
        static void RegisterSerializationBindings()
        {
            // Bindings map stored assembly and type names to the current types, so projects saved
            // under the Ralvatix.Connectors names and the reports SqlDataSource still deserialize.
            Binder.Instance.AddTypeBinding( "Ralvatix.ObjectModel.Reports", "Ralvatix.ObjectModel.Reports.DataSources.SqlDataSource", typeof( SqlDataSource ) );
            // Each binding takes a stored assembly name, a stored full type name and the type to
            // create. The entries from here on share the Ralvatix.Connectors.SQLConnector assembly
            // name and differ only in the type path.
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.DataAccess.DbDataParameter", typeof( DbDataParameter ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.DataGroup", typeof( DataGroup ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.DataFlowDirection", typeof( DataFlowDirection ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.DataSources.ParameterizedDbDataParameter", typeof( ParameterizedDbDataParameter ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.DataSources.SqlConnectorDataSourceDescriptor", typeof( SqlConnectorDataSourceDescriptor ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.DataSources.ReportDataSource", typeof( ReportDataSource ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.SQLConnector", typeof( SQLConnector ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.SQLSystemTagDescriptor", typeof( SQLSystemTagDescriptor ) );
            Binder.Instance.AddTypeBinding( "Ralvatix.Connectors.SQLConnector", "Ralvatix.Connectors.SQLConnector.SQLTagDescriptor", typeof( SQLTagDescriptor ) );
        }
        /// <summary>
        /// Register serialization factories
        /// </summary>
        static void RegisterSerializationFactories()
        {
            // Each model type is paired with its own static Load method, wrapped as an
            // ObjectFactory.CreateDelegate. That delegate is what the factory invokes to produce
            // an instance of the type.
            ObjectFactory.Register( typeof( SQLTagDescriptor ), new ObjectFactory.CreateDelegate( SQLTagDescriptor.Load ) );
            ObjectFactory.Register( typeof( SQLSystemTagDescriptor ), new ObjectFactory.CreateDelegate( SQLSystemTagDescriptor.Load ) );
            ObjectFactory.Register( typeof( DataGroup ), new ObjectFactory.CreateDelegate( DataGroup.Load ) );
            ObjectFactory.Register( typeof( SQLConnector ), new ObjectFactory.CreateDelegate( SQLConnector.Load ) );
            ObjectFactory.Register( typeof( SqlConnectorDataSourceDescriptor ), new ObjectFactory.CreateDelegate( SqlConnectorDataSourceDescriptor.Load ) );
            ObjectFactory.Register( typeof( SqlDataGroupDataSourceDescriptor ), new ObjectFactory.CreateDelegate( SqlDataGroupDataSourceDescriptor.Load ) );
        }
        #endregion
    }
}
