/*
 * Verification support for TagDescriptor, registered by Register. It names a descriptor by joining
 * the project name, project item name and its own full name with dots, e.g. 'P.Item.Tag1'.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TagDescriptorVerificationSupport : ProjectItemBoundObjectVerificationSupport
	{
		#region Methods

		public override string GetFullName(object target)
		{
			TagDescriptor tagDescriptor = (TagDescriptor) target;

			// A null target yields the empty string.
			if (tagDescriptor != null)
			{
				return Project.Instance.Name + "." + tagDescriptor.ProjectItem.Name + "." + tagDescriptor.FullName;
			}

			return string.Empty;
		}

        public static void Register()
        {
			VerificationManager.RegisterVerificationSupport(typeof(TagDescriptor), new TagDescriptorVerificationSupport());
        }

        #endregion
	}


}
