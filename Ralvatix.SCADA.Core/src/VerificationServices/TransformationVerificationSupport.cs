/*
 * Verification support that groups a Transformation's troubles under its client's owner object. It
 * passes that owner to the base class for the group id and group creation. GetFullName names the
 * transformation by project, project item and presentation. Register binds a new instance to the
 * Transformation type.
 */
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    public class TransformationVerificationSupport : ProjectItemBoundObjectVerificationSupport
    {
        public override System.Guid GetGroupId(object target)
        {
            var item = target as Transformation;
            if (item != null)
            {
                return base.GetGroupId(item.Client.OwnerObject);
            }
            // Targets that are not a Transformation get Guid.Empty here, and CreateGroup returns
            // null for them.
            return System.Guid.Empty;
        }

        public override TroubleGroup CreateGroup(object target)
        {
            var item = target as Transformation;
            if (item != null)
            {
                return base.CreateGroup(item.Client.OwnerObject);
            }
            return null;
        }

        public override string GetFullName(object target)
        {
            var t = target as Transformation;
            if (t != null)
            {
                var presentation = t.Client.OwnerObject as Presentation;
                if (presentation != null)
                {
                    // For example, project "Plant", item "Schemes", presentation full name "Main"
                    // and transformation "Rotate" give "Plant.Schemes.Main.Rotate".
                    return string.Concat(Project.Instance.Name, ".",
                        presentation.ProjectItem.Name, ".",
                        presentation.FullName, ".",
                        t.Name);
                }
            }
            // Returned when the target is not a Transformation or its client's owner is not a
            // Presentation.
            return string.Empty;
        }

        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(Transformation), new TransformationVerificationSupport());
        }
    }
}
