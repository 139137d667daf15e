/*
 * Registers the WideTrack connector with the host when the assembly initializes: its trace, its
 * license, its tag source, a new-object wizard, view controllers, a verification rule,
 * serialization loaders and a find type. A property-grid editor opens a connection-string wizard
 * for the connector that owns the edited property. A client trace source is created lazily. The
 * license class parses a registration value as an integer, or a demo value in trial mode, and
 * treats any nonzero result as licensed. It also scans the project's primary trees for connector
 * objects to report usage and to block unlicensed use.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows;
using DataBase.Tools;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.ViewControllers;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Wizards;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.ViewControllers;
using System.Windows.Forms;

using IWin32Window = System.Windows.Forms.IWin32Window;
using LicenseManager = Ralvatix.Tools.Security.LicenseManager;
using LicenseException = Ralvatix.Tools.Security.LicenseException;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector
{
	#region Assembly Initializer
	///<summary>Assembly initializer.</summary>
	[Initializer]
	public class AssemblyInitializer:IInitializable
	{
		///<summary>Initialize assembly</summary>
		public void Initialize()
		{
			// The connector trace is created before any registration and passes only error-level
			// events.
			WideTrackConnectorObject.TraceValue = Log.CreateTrace("WideTrackConnector", SourceLevels.Error);
			LicenseManager.RegisterLicense(new WideTrackConnectorLicense());
			// The tag source registration gets its own license instance, separate from the one
			// handed to LicenseManager.
			TagsSourceRegistrator.RegisterSource(typeof(WideTrackConnectorObject), new WideTrackConnectorLicense());
			RegisterWizards();
			RegisterViewControllers();
			RegisterVerificationRules();
			RegisterSerializationFactories();
			RegisterFindTypes();
		}

		/// <summary>
		/// Register types for find and replace
		/// </summary>
		private static void RegisterFindTypes()
		{
			FindObjectRegistrator.RegisterType(typeof(WideTrackConnectorObject), FindTypeGroup.Objects);
		}

		/// <summary>
		/// Register New object wizards
		/// </summary>
		private static void RegisterWizards()
		{
			// The wizard is registered under the generic "NewTaggedObjectWizard" key, not under a
			// connector-specific name.
			WizardBase.Register("NewTaggedObjectWizard", new NewWideTrackConnectorWizard());
		}
		/// <summary>
		///Register viewcontrollers 
		/// </summary>
		private static void RegisterViewControllers()
		{
			// The connector and both tag descriptor types each get their own prototype controller.
			ViewController.RegisterPrototype(typeof(WideTrackConnectorObject),
						new WideTrackConnectorViewController());
			ViewController.RegisterPrototype(typeof(WideTrackSystemTagDescriptor),
						new WideTrackSystemTagDescriptorViewController());
			ViewController.RegisterPrototype(typeof(WideTrackTagDescriptor),
						new WideTrackTagDescriptorViewController());
		}
		/// <summary>
		/// Register serialization factories
		/// </summary>
		private static void RegisterSerializationFactories()
		{
			// Each type is mapped to its static Load method, so deserialization can build
			// connectors and both kinds of tag descriptor.
			ObjectFactory.Register(typeof(WideTrackConnectorObject), WideTrackConnectorObject.Load);
			ObjectFactory.Register(typeof(WideTrackTagDescriptor), WideTrackTagDescriptor.Load);
			ObjectFactory.Register(typeof(WideTrackSystemTagDescriptor), WideTrackSystemTagDescriptor.Load);
		}
		/// <summary>
		/// Register verification rules
		/// </summary>
		private static void RegisterVerificationRules()
		{
			VerificationManager.RegisterRule(typeof(WideTrackConnectorObject), new Verification.WideTrackConnectorObjectRule());
		}
	}
	#endregion

	#region Class WideTrackConnectionStringEditor
	/// <summary>
	/// WideTrackConnectionStringEditor
	/// </summary>
	public class WideTrackConnectionStringEditor : UITypeEditor
	{
		/// <summary>
		/// Edit value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// A null value is rejected before the context is looked at.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			if (context.Instance != null)
			{
				WideTrackConnectorObject webServiceConnector =
					context.GetPropertyOwner<WideTrackConnectorObject>();

				// When the property's owner is not a connector, the value comes back unchanged.
				if (webServiceConnector == null)
				{
					return value;
				}

				try
				{
					string connectionString = webServiceConnector.ConnectionString;
					ConnectionStringWizard wizard;
					// An empty connection string opens a blank wizard. Otherwise the wizard is
					// prefilled with the connector's storage id, its current string and the
					// supported database list.
					if (string.IsNullOrEmpty(connectionString))
					{
						wizard = new ConnectionStringWizard();
					}
					else
					{
						wizard = new ConnectionStringWizard(
							webServiceConnector.StorageId, 
							connectionString,
						NewWideTrackConnectorWizard.SupportedDB);
					}

					wizard.ShowConfirmationWindow = false;
					// If the wizard is cancelled, the connector's current connection string is
					// returned rather than the value passed in.
					if (wizard.Show() == System.Windows.Forms.DialogResult.OK)
					{
						connectionString = wizard.ConnectionString;
					}

					// A null result from the wizard becomes an empty string, so the property never
					// receives null from this path.
					return connectionString ?? string.Empty;
				}
				catch (global::System.Exception ex)
				{
					// Any failure is logged as a warning, and control falls through to return the
					// original value unchanged.
					Log.TraceWarning(WideTrackConnectorObject.Trace, ex, null);
				}
			}

			return value;
		}
		/// <summary>
		/// Get <see cref="UITypeEditorEditStyle.Modal"/>
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// The modal dialog style applies only when there is an instance to edit. Otherwise the
			// base editor decides.
			if (context.Instance != null) 
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
	#endregion

	#region WideTrackClientLog
	/// <summary>
	/// WideTrack client log
	/// </summary>
	public static class WideTrackClientLog
	{
		#region Fields
		/// <summary>
		/// Sync
		/// </summary>
		static readonly object s_sync = new object();
		/// <summary>
		/// Trace source
		/// </summary>
		static TraceSource s_trace;
		#endregion

		#region Properties
		///<summary>Gets internal trace source.</summary>
		///<value>Internal trace.</value>
		public static TraceSource Trace
		{
			get
			{
				EnsureCreated();
				return s_trace;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Ensure create trace
		/// </summary>
		public static void EnsureCreated()
		{
			// Double-checked locking is used here. The outer test skips the lock once the source
			// exists. The inner test stops two threads that both passed the outer test from each
			// creating a source.
			if (s_trace == null)
			{
				lock (s_sync)
				{
					if (s_trace == null)
					{
						s_trace = Log.CreateTrace("WideTrackClient", SourceLevels.Error);
					}
				}
			}
		}
		#endregion
	}
	#endregion

	#region WideTrackConnectorLicense
	/// <summary>
	/// License for WideTrackConnector
	/// </summary>
	internal sealed class WideTrackConnectorLicense:TagsSourcesLicense, ITagSourceLicense
	{
		/// <summary>
		/// Key
		/// </summary>
		const string Key = "WideTrackConnector.Enabled";
		/// <summary>
		/// Value
		/// </summary>
		static string WT_MaximumInDemo
		{
			get
			{
				// In trial mode the demo value "1" is used. It parses to 1, so trial always counts
				// as licensed.
				return (1).ToString(CultureInfo.CurrentUICulture);
			}
		}
		/// <summary>
		/// LicenseComponentName
		/// </summary>
		public override string ComponentName
		{
			get
			{
				return Key;
			}
		}
		/// <summary>
		/// Description
		/// </summary>
		public override string Description
		{
			get
			{
				return Resources.Strings.LicenseDescription;
			}
		}
		/// <summary>
		/// IsPublic
		/// </summary>
		public override bool IsPublic
		{
			get
			{
				return true;
			}
		}
        /// <summary>
        /// Shows whether the connector is licensed
        /// </summary>
        public override string LicenseInformation
        {
            get
            {
                // Outside trial mode, the registration value is looked up under the component name
                // "WideTrackConnector.Enabled".
                string key = ApplicationHost.Instance.RegistrationInformation.IsTrial ? WT_MaximumInDemo : 
                    (ApplicationHost.Instance.RegistrationInformation.Value(ComponentName));
                
                // Any value that is missing, empty or not an integer reports No. For example,
                // "abc" gives No, "0" gives No and "5" gives Yes.
                if (string.IsNullOrEmpty(key))
                {
                    return Resources.Strings.NoSmall;
                }

                int value;
                if (!int.TryParse(key, out value))
                {
                    return Resources.Strings.NoSmall;
                }

                if (value != 0)
                {
                    return Resources.Strings.YesSmall;
                }

                return Resources.Strings.NoSmall;
            }
        }
        /// <summary>
        /// if License enabled return .T. else return .F
        /// </summary>
        public static bool IsEnabled
        {
			get
			{
				// Enabled status is found by comparing the localized Yes text against
				// LicenseInformation. A new license instance is built on every call.
				if (Resources.Strings.YesSmall == new WideTrackConnectorLicense().LicenseInformation)
				{
					return true;
				}

				return false;
			}
        }
		/// <summary>
		/// Get usage info
		/// </summary>
		/// <returns></returns>
		public override string GetLicensedParamsInfo()
		{
			// The scan stops at the first project item that holds a connector. With no open
			// project, the result is NotUsed.
			var project = Project.Instance;
			if(project != null)
			{
			foreach (IProjectItem item in project.ProjectItems)
			{
				if (CheckIfIsUsed(item))
				{
					return Resources.Strings.Used;
				}
			}
			}
			return Resources.Strings.NotUsed;
		}
		/// <summary>
		/// Check enabled
		/// </summary>
		protected override void CheckEnabled()
		{
			// When licensed, the check returns without scanning the project.
			if (IsLicenced)
			{
				return;
			}

			var project = Project.Instance;
			if (project == null)
				return;

			// An unlicensed check passes only if no project item contains a connector. The first
			// item that does contain one throws a LicenseException.
			project.ProjectItems.ForEach((projectItem) =>
			{
				if (CheckIfIsUsed(projectItem))
				{
					throw new LicenseException(Resources.Strings.WideTrackConnectorNotLicensed);
				}
			}
				);
		}
		/// <summary>
		/// Construct license exception message
		/// </summary>
		/// <param name="keyValue"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
		{
			// The same message is returned whatever keyValue and count are.
			return Resources.Strings.LicenseDisabled;
		}

		bool CheckIfIsUsed(IProjectItem projectItem)
		{
			// Only Normal project items are examined, and within them only TaggedObjectPrimaryTree
			// trees. A node matches when it is an ITaggedObjectTreeNode whose stored object is a
			// connector.
			if (projectItem.ProjectItemType == ProjectItemType.Normal)
			{
				foreach (var tree in projectItem.ListObjectTrees)
				{
					if (tree is TaggedObjectPrimaryTree)
					{
						foreach (var node in tree.NodeMap.Values)
						{
							var storedObjectNode = node as ITaggedObjectTreeNode;
							if (storedObjectNode != null && storedObjectNode.StoredObject is WideTrackConnectorObject)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}
		/// <summary>
		/// Get own tags count
		/// </summary>
		/// <returns></returns>
		public int GetOwnTagsCount()
		{
			var project = Project.Instance;
			if (project != null)
			{
				// Tags are counted by walking Normal items, then their primary trees, then
				// connector nodes, and summing each connector's TagDescriptors that are
				// WideTrackTagDescriptor. For example, two connectors holding 3 and 4 such
				// descriptors give 7.
				return project.ProjectItems.Where(item => item.ProjectItemType == ProjectItemType.Normal)
					.Sum(item => item.ListObjectTrees.OfType<TaggedObjectPrimaryTree>().
							Sum(tree => tree.NodeMap.Values.OfType<ITaggedObjectTreeNode>().Where(node => node.StoredObject is WideTrackConnectorObject).
							Select(node => node.StoredObject as WideTrackConnectorObject).
							Sum(webServiceConnector => webServiceConnector.TagDescriptors.OfType<WideTrackTagDescriptor>().Count())));
			}

			// With no open project the count is zero.
			return 0;
		}
		/// <summary>
		/// Check that license is a additional module
		/// </summary>
		public bool IsAdditionalModule
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Check that license is licenced
		/// </summary>
		public bool IsLicenced
		{
			get
			{
				int value;
                // The same source and rule as LicenseInformation apply: the value must parse as an
                // integer and be nonzero. The result is returned directly as a bool instead of as
                // localized text.
                return int.TryParse(ApplicationHost.Instance.RegistrationInformation.IsTrial ? WT_MaximumInDemo :
                    (ApplicationHost.Instance.RegistrationInformation.Value(ComponentName)), out value)
                    && value != 0;
			}
		}
	}
	#endregion
}
