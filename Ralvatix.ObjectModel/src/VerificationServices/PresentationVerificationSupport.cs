/*
 * Verification support for Presentation, registered by Register. It names a presentation by
 * joining the project, project item and presentation full name with dots.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class PresentationVerificationSupport : ProjectItemBoundObjectVerificationSupport
	{
		#region Methods

		public override string GetFullName(object target)
		{
			// A null target yields the empty string. A target of another type makes this cast
			// throw.
			Presentation presentation = (Presentation)target;

			if (presentation != null)
			{
				return Project.Instance.Name + "." + presentation.ProjectItem.Name + "." + presentation.FullName;
			}

			return string.Empty;
		}

        public static void Register()
        {
			VerificationManager.RegisterVerificationSupport(typeof(Presentation), new PresentationVerificationSupport());
        }
        #endregion
	}


}
