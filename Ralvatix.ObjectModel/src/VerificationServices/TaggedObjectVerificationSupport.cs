/*
 * Verification support for TaggedObject, registered by Register. It names a tagged object by
 * joining the project name, the project item name and its full name with dots.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TaggedObjectVerificationSupport : ProjectItemBoundObjectVerificationSupport
	{
		#region Methods

		public override string GetFullName(object target)
		{
			// A null target yields the empty string. A target of another type makes the cast
			// throw.
			TaggedObject taggedObject = (TaggedObject) target;

			if (taggedObject != null)
			{
				return Project.Instance.Name + "." + taggedObject.ProjectItem.Name + "." + taggedObject.FullName;
			}

			return string.Empty;
		}

        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(TaggedObject), new TaggedObjectVerificationSupport());
        }
        #endregion
	}


}
