/*
 * Verification support for reactions that delegates grouping to the object owning each reaction,
 * so a reaction's troubles fall into its owner's group. Targets that are not reactions get an
 * empty group id, no group and an empty name. Register installs one instance for the Reaction
 * type.
 */
using System;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    public class ReactionVerificationSupport : ProjectItemBoundObjectVerificationSupport
    {
        public override Guid GetGroupId(Object target)
        {
            var reaction = target as Reaction;
            if (reaction != null)
            {
                // Uses the owner's group id, so every reaction of one owner shares that owner's
                // group.
                return base.GetGroupId(reaction.Client.OwnerObject);
            }
            return Guid.Empty;
        }

        public override TroubleGroup CreateGroup(Object target)
        {
            var reaction = target as Reaction;
            if (reaction != null)
            {
                return base.CreateGroup(reaction.Client.OwnerObject);
            }
            return null;
        }

        /// <summary>
        /// Joins project, project item, presentation full name and reaction name with dots: project
        /// Proj, item Screens, presentation Main.Button1 and reaction OnClick give
        /// Proj.Screens.Main.Button1.OnClick. An owner that is not a Presentation yields an empty
        /// string.
        /// </summary>
        public override String GetFullName(Object target)
        {
            var reaction = target as Reaction;
            if (reaction != null)
            {
                var owner = reaction.Client.OwnerObject as Presentation;
                if (owner != null)
                {
                    return Project.Instance.Name + "." + owner.ProjectItem.Name + "." + owner.FullName + "." + reaction.Name;
                }
            }
            return String.Empty;
        }

        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(Reaction), new ReactionVerificationSupport());
        }
    }
}
