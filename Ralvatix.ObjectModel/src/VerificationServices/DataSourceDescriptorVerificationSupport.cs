/*
 * Verification support for DataSourceDescriptor, registered with VerificationManager by Register.
 * Group id and group creation are passed to the base class with the descriptor's Owner, so a data
 * source's troubles fall into its owner's group. The full name joins project, owner's project item
 * and descriptor name.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	internal class DataSourceDescriptorVerificationSupport : ProjectItemBoundObjectVerificationSupport
	{
		#region Methods

		public override Guid GetGroupId (object target)
		{
			var dataSourceDescriptor = (DataSourceDescriptor) target;

			return base.GetGroupId(dataSourceDescriptor.Owner);
		}

		public override TroubleGroup CreateGroup(object target)
		{
			var dataSourceDescriptor = (DataSourceDescriptor)target;

			return base.CreateGroup(dataSourceDescriptor.Owner);
		}

		public override string GetFullName (object target)
		{
			var dataSourceDescriptor = (DataSourceDescriptor) target;
			var owner = dataSourceDescriptor.Owner as IProjectItemBoundObject;

			// If the owner is not project-item-bound, there is no project item to name, so only
			// the bare descriptor name is returned.
			if (owner == null)
				return dataSourceDescriptor.Name;

			return Project.Instance.Name + "." + owner.ProjectItem.Name + "." + dataSourceDescriptor.Name;

		}
		
		public static void Register()
		{
			VerificationManager.RegisterVerificationSupport(typeof(DataSourceDescriptor), new DataSourceDescriptorVerificationSupport());
		}
		
		#endregion

	}
}
