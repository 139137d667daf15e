using System.Linq;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
	/// <summary>
	/// Licence of the OPC HDA connector, both a licence and the tag source's licence: the
	/// connector's tags count against the registered tag limit, and a registration that does not
	/// enable the module refuses any project holding them. No registration passes it by itself.
	/// </summary>
	internal sealed class OPCHDAConnectorLicense : TagsSourcesLicense, ITagSourceLicense
	{
		private const string KEY = "OPCHDA.Client"; //NON-NLS

		public override string ComponentName => KEY;

		public override string Description => Strings.LicenseDescription;

		public override bool IsPublic => true;

		/// <summary>
		/// A registration that does not enable the module refuses before any count is made.
		/// </summary>
		protected override void CheckEnabled()
		{
			if (!IsLicenced)
				throw new LicenseDisabledException(ComponentName);
		}

		public override string GetLicensedParamsInfo()
		{
			return GetOwnTagsCount() > 0 ? Strings.Used : Strings.NotUsed;
		}

		#region ITagSourceLicense Members

		/// <summary>
		/// OPC HDA item tags of connectors in the primary trees of the open project.
		/// </summary>
		public int GetOwnTagsCount()
		{
			var project = Project.Instance;

			return project?.ProjectItems.Sum(
				item => item.ListObjectTrees.OfType<TaggedObjectPrimaryTree>().Sum(
					tree => tree.NodeMap.Values.OfType<ITaggedObjectTreeNode>().Select(node => node.StoredObject).OfType<OPCHDAConnectorObject>().Sum(
						connector => connector.TagDescriptors.OfType<OPCHDATagDescriptor>().Count()))) ?? 0;
		}

		public bool IsAdditionalModule => true;

		public bool IsLicenced =>
			int.TryParse(ApplicationHost.Instance.RegistrationInformation.IsTrial ? MaximumInDemo : ApplicationHost.Instance.RegistrationInformation.Value(ComponentName), out var isLicenced) && isLicenced != 0;

		#endregion
	}
}
