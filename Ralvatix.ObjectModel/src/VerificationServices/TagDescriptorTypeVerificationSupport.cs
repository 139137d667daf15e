/*
 * Verification support for TagDescriptorType, registered by Register. It names a type by joining
 * the project, the project item and the owning tree node's full name with dots.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TagDescriptorTypeVerificationSupport : ProjectItemBoundObjectVerificationSupport
	{
		#region Methods

		public override string GetFullName(object target)
		{
			TagDescriptorType descriptorType = (TagDescriptorType) target;

            // Returns the empty string unless the target, its project item and its owner are all
            // set.
            if (descriptorType != null && descriptorType.ProjectItem != null && descriptorType.Owner != null)
			{
				return Project.Instance.Name + "." + descriptorType.ProjectItem.Name + "." + (descriptorType.Owner as ObjectTreeNode).FullName;
			}

			return string.Empty;
		}

        public static void Register()
        {
			VerificationManager.RegisterVerificationSupport(typeof(TagDescriptorType), new TagDescriptorTypeVerificationSupport());
        }
        #endregion
	}


}
