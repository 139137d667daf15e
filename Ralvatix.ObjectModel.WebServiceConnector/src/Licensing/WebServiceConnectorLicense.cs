/*
 * Reports license state for the web service connector: whether it is enabled, whether the open
 * project uses it, and how many of its tags exist. Check throws a LicenseException when the
 * license is not enabled and any project tree stores a WebServiceConnectorObject.
 */
using System;
using System.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.WebServiceConnector.Licensing
{
	internal sealed class WebServiceConnectorLicense: TagsSourcesLicense, ITagSourceLicense
	{
		private const string KEY = "WebService.Client";

		public override string ComponentName => KEY;

		public override string Description => Strings.LicenseDescription;

		public override bool IsPublic => true;

		public override string MaximumInDemo => 1.ToString( System.Globalization.CultureInfo.CurrentCulture );

		/// <summary>
		/// A base value parsing to exactly 1 becomes Strings.YesSmall; anything else, such as "2"
		/// or unparsable text, is returned unchanged.
		/// </summary>
		public override string LicenseInformation
		{
			get
			{
				var licenseInformation = base.LicenseInformation;
				int value;

				return int.TryParse( licenseInformation, out value ) && value == 1 ? Strings.YesSmall : licenseInformation;
			}
		}

		/// <summary>
		/// Stops at the first item using the connector; no project, or no use, gives
		/// Strings.NotUsed.
		/// </summary>
		public override string GetLicensedParamsInfo()
		{
			var project = Project.Instance;

			if( project != null )
				foreach( IProjectItem projectItem in project.ProjectItems )
				{
					if( CheckIfIsUsed( projectItem ) )
						return Strings.Used;
				}

			return Strings.NotUsed;
		}

		/// <summary>
		/// Returns early when enabled or when no project is open; otherwise the first using item
		/// raises the exception.
		/// </summary>
		protected override void Check()
		{
			if( IsEnabled )
				return;

			var project = Project.Instance;
			if( project == null )
				return;

			project.ProjectItems.ForEach(
				projectItem =>
				{
					if( CheckIfIsUsed( projectItem ) )
						throw new LicenseException( string.Format( Strings.WebServiceConnectorNotLicensed ) );
				} );
		}

		protected override string ConstructLicenseExceptionMessage( int keyValue, int count )
		{
			return Strings.LicenseDisabled;
		}

		/// <summary>
		/// Builds a fresh instance, so this is true only when the base value parsed as 1.
		/// </summary>
		private static bool IsEnabled
		{
			get
			{
				return string.Equals( Strings.YesSmall, new WebServiceConnectorLicense().LicenseInformation );
			}
		}

		/// <summary>
		/// An item counts as used if any of its trees has a tagged node storing a
		/// WebServiceConnectorObject.
		/// </summary>
		private static bool CheckIfIsUsed( IProjectItem projectItem )
		{
			return projectItem.ListObjectTrees.Any( tree => tree.NodeMap.Values.OfType<ITaggedObjectTreeNode>().Select( node => node.StoredObject ).OfType<WebServiceConnectorObject>().Any() );
		}

		#region ITagLicensor Members

		public int GetOwnTagsCount()
		{
			var project = Project.Instance;

			// Counts only WebServiceTagDescriptor tags in primary trees of Normal items;
			// with no open project the result is 0.
			return project?.ProjectItems.Where( item => item.ProjectItemType == ProjectItemType.Normal ).Sum(
							   item => item.ListObjectTrees.OfType<TaggedObjectPrimaryTree>().Sum( tree => tree.NodeMap.Values.OfType<ITaggedObjectTreeNode>().Where( node => node.StoredObject is WebServiceConnectorObject ).Select( node => node.StoredObject as WebServiceConnectorObject ).Sum( webServiceConnector => webServiceConnector.TagDescriptors.OfType<WebServiceTagDescriptor>().Count() ) ) ) ?? 0;
		}

		#endregion

		#region ITagsSourceLicense Members

		public bool IsAdditionalModule => true;

		#endregion

		/// <summary>
		/// A trial registration is treated as 1, giving true; otherwise the value for
		/// "WebService.Client" must parse to a nonzero integer, so "0" or "abc" gives false.
		/// </summary>
		public bool IsLicenced =>
			int.TryParse( ApplicationHost.Instance.RegistrationInformation.IsTrial ? 1.ToString(System.Globalization.CultureInfo.CurrentCulture) : ApplicationHost.Instance.RegistrationInformation.Value( ComponentName ), out var isLicenced ) && isLicenced != 0;
	}
}
