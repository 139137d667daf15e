/*
 * Registers the SQL connector's parts with the host's static registries when Initialize runs.
 * These parts are four data providers, view controllers, wizards, converters for System.Data
 * enums, blocked drag-drop pairs, a license, a report data source factory, a verification rule, a
 * serialization type binding, a find type and load delegates. Each Register method hands new
 * instances to a registry keyed by a type or a name. Initialize runs the methods in one fixed
 * order. The data provider step fills the DataProviderBase tables that GetDataProvider and
 * InstalledPoviders read later.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Connectors.SQLConnector.DataAccess;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Connectors.SQLConnector.VerificationService;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Connectors.SQLConnector.DataSources;
using Ralvatix.Connectors.SQLConnector.ViewControllers;
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.Connectors.SQLConnector.Wizards;

namespace Ralvatix.Connectors.SQLConnector
{
	/// <summary>
	/// A second Initialize call registers everything again. For data providers that replaces the
	/// dictionary entries but appends each provider name to InstalledPoviders once more.
	/// </summary>
	[Ralvatix.Tools.HostFramework.Initializer]
	public class AssemblyInitializer : IInitializable
	{
		#region IInitializable Members
		public void Initialize()
		{
			RegisterWizards();
			RegisterViewControllers();
			RegisterDataProviders();
			RegisterTypeConverters();
			RegisterDragDropActions();
			RegisterLicenses();
			RegisterFactories();
			RegisterVerificationRules();
			RegisterSerializationBindings();
			RegisterFindTypes();
            RegisterSerializationFactories();
		}
		#endregion

		#region Register methods
		/// <summary>
		/// Adds one instance of each provider. The names they report ("MS SQL", "ODBC", "OLEDB",
		/// "ORACLE") become the keys GetDataProvider accepts, and InstalledPoviders lists them in
		/// this order.
		/// </summary>
		private static void RegisterDataProviders()
		{
			DataProviderBase.RegisterDataProvider( new SqlDataProvider() );
			DataProviderBase.RegisterDataProvider( new OdbcDataProvider() );
			DataProviderBase.RegisterDataProvider( new OleDbDataProvider() );
			DataProviderBase.RegisterDataProvider( new OracleDataProvider() );
		}
		/// <summary>
		/// Each registration pairs a dragged source type with DataGroup as the target and maps the
		/// pair to DisabledAction for every DragDropEffects value. Tagged objects, their primary
		/// and library tree nodes, and both trees themselves are handled the same way.
		/// </summary>
		private static void RegisterDragDropActions()
		{
			// cancel ES DataBase tags to Sql From dropping
			DragDropActions.RegisterDragDropAction(typeof(TaggedObject),
				typeof(DataGroup), new DisabledAction(), DragDropEffects.All );
			// cancel ES DataBase tags to Sql From dropping
			DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTreeNode),
				typeof(DataGroup), new DisabledAction(), DragDropEffects.All );
			// cancel ES DataBase tags to Sql From dropping
			DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTreeNode),
				typeof(DataGroup), new DisabledAction(), DragDropEffects.All );
			// cancel ES DataBase tags to Sql From dropping
			DragDropActions.RegisterDragDropAction(typeof(TaggedObjectPrimaryTree),
				typeof(DataGroup), new DisabledAction(), DragDropEffects.All );
			// cancel ES DataBase tags to Sql From dropping
			DragDropActions.RegisterDragDropAction(typeof(TaggedObjectLibraryTree),
				typeof(DataGroup), new DisabledAction(), DragDropEffects.All );
		}
		private static void RegisterLicenses()
		{
			Ralvatix.Tools.Security.LicenseManager.RegisterLicense( new LicenseRestrictions.SQLConnectorsLicense() );
		}
		/// <summary>
		/// Maps four System.Data enum types to their own converters from the object model's
		/// SQLConnector namespace, one converter per enum.
		/// </summary>
		static private void RegisterTypeConverters()
		{
			Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter(typeof(System.Data.CommandType),new Ralvatix.ObjectModel.SQLConnector.TypeConverters.CommandTypeTypeConverter());
			Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter(typeof(System.Data.DbType),new Ralvatix.ObjectModel.SQLConnector.TypeConverters.DbTypeTypeConverter());
			Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter(typeof(System.Data.ParameterDirection),new Ralvatix.ObjectModel.SQLConnector.TypeConverters.ParameterDirectionTypeConverter());
			Ralvatix.Tools.TypeConverters.TypeConverters.RegisterTypeConverter(typeof(System.Data.DataRowVersion),new Ralvatix.ObjectModel.SQLConnector.TypeConverters.DataRowVersionTypeConverter());
		}
		/// <summary>
		/// Registers one view controller prototype per model type: the connector, its data groups,
		/// and its system and ordinary tag descriptors.
		/// </summary>
		private static void RegisterViewControllers()
		{
			ViewController.RegisterPrototype(typeof(SQLConnector), new SQLConnectorViewController());
			ViewController.RegisterPrototype(typeof(DataGroup), new DataGroupViewController());
			ViewController.RegisterPrototype(typeof(SQLSystemTagDescriptor), new SQLConnectorSystemTagViewController());
			ViewController.RegisterPrototype(typeof(SQLTagDescriptor), new SQLTagDescriptorViewController());
		}
		/// <summary>
		/// The connector wizard is registered under the NewTaggedObjectWizard key. The SQL data
		/// source wizard is tied to the SqlDataSource type in the report data source wizard
		/// registry.
		/// </summary>
		private static void RegisterWizards()
		{
			WizardBase.Register("NewTaggedObjectWizard", new SQLConnectorWizard());
			ReportDataSourceWizard.Register( new SqlDataSourceWizard(), typeof(SqlDataSource) );
		}

		private static void RegisterFindTypes()
		{
			FindObjectRegistrator.RegisterType(typeof(SQLConnector),FindTypeGroup.Objects);
		}

		private static void RegisterFactories()
		{
			ReportDataSourceFactory.RegisterFactory( new SqlDataSourceFactory() );
		}
		
		/// <summary>
		/// SqlDataSourceShouldBeValidRule is attached to the SqlDataSource type in the verification
		/// manager.
		/// </summary>
		private static void RegisterVerificationRules()
		{
			VerificationManager.RegisterRule(typeof(SqlDataSource), new SqlDataSourceShouldBeValidRule());
		}

        private static void RegisterSerializationBindings()
        {
            // Lets serialized data that names SqlDataSource under its Ralvatix.ObjectModel.Reports
            // type name load as the SqlDataSource type of this assembly.
            Binder.Instance.AddTypeBinding("Ralvatix.ObjectModel.Reports",
                "Ralvatix.ObjectModel.Reports.DataSources.SqlDataSource",
                typeof(SqlDataSource));
        }

        /// <summary>
        /// Pairs each of the four connector model types with its own static Load method, wrapped in
        /// an ObjectFactory.CreateDelegate.
        /// </summary>
        private static void RegisterSerializationFactories()
        {
            //TaggedObject factories
            ObjectFactory.Register(typeof(SQLTagDescriptor),
                new ObjectFactory.CreateDelegate(SQLTagDescriptor.Load));

            ObjectFactory.Register(typeof(SQLSystemTagDescriptor),
                new ObjectFactory.CreateDelegate(SQLSystemTagDescriptor.Load));

            ObjectFactory.Register(typeof(DataGroup),
                new ObjectFactory.CreateDelegate(DataGroup.Load));

            ObjectFactory.Register(typeof(SQLConnector),
                new ObjectFactory.CreateDelegate(SQLConnector.Load));
        }	
		#endregion
	}
}
