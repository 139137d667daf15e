/*
 * Verification support for Algorithm objects that files an algorithm's troubles under the
 * Presentation that owns it. Each lookup goes through the algorithm's Client and hands the
 * presentation to the base project-item logic. Register installs one instance for the Algorithm
 * type.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using System;
    using Ralvatix.ObjectModel.PresentationManaging;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.Tools.Scripting.Algorithms;
    using Ralvatix.Tools.VerificationServices;

    public class AlgorithmVerificationSupport : ProjectItemBoundObjectVerificationSupport
    {
        public override Guid GetGroupId(object target)
        {
            var alg = target as Algorithm;
            if (alg != null && alg.Client != null)
            {
                var pr = alg.Client.OwnerObject as Presentation;
                if (pr != null)
                    return base.GetGroupId(pr);

                // Fallback: if the owner isn't a presentation, the client's Context is tried
                // instead, but only here in the group id lookup.
                pr = alg.Client.Context as Presentation;
                if (pr != null)
                    return base.GetGroupId(pr);
            }

            return Guid.Empty;
        }
        public override TroubleGroup CreateGroup(object target)
        {
            var alg = target as Algorithm;
            if (alg != null && alg.Client != null)
            {
                // Unlike GetGroupId, this uses only the owner, not the context.
                var pr = alg.Client.OwnerObject as Presentation;
                if (pr != null)
                    return base.CreateGroup(pr);
            }
            return null;
        }

        public override string GetFullName(object target)
        {
            var alg = target as Algorithm;
            if (alg != null && alg.Client != null)
            {
                var pr = alg.Client.OwnerObject as Presentation;
                // Example: project "P", project item "Screens" and presentation full name "Main"
                // give "P.Screens.Main". All other cases give an empty string.
                if (pr != null)
                    return string.Format("{0}.{1}.{2}", Project.Instance.Name, pr.ProjectItem.Name, pr.FullName);
            }
            return string.Empty;
        }

        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(Algorithm), new AlgorithmVerificationSupport());
        }
    }
}
