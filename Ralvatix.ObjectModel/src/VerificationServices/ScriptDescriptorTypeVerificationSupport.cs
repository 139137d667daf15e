/*
 * Verification support for ScriptDescriptorType, registered by Register. Its full name joins the
 * project name, the type's project item name and the full name of the tree node that owns the
 * type.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class ScriptDescriptorTypeVerificationSupport : ProjectItemBoundObjectVerificationSupport
	{
		#region Methods

		public override string GetFullName(object target)
		{
			// A null target gives the empty string. A target of another type makes the cast throw.
			ScriptDescriptorType descriptorType = (ScriptDescriptorType) target;

			if (descriptorType != null)
			{
                return Project.Instance.Name + "." + descriptorType.ProjectItem.Name + "." + (descriptorType.Owner as ObjectTreeNode).FullName;
			}

			return string.Empty;
		}

        public static void Register()
        {
			VerificationManager.RegisterVerificationSupport(typeof(ScriptDescriptorType), new ScriptDescriptorTypeVerificationSupport());
		}

        #endregion

	}


}
