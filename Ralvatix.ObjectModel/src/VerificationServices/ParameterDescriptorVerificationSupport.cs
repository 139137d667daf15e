/*
 * Verification support that places each parameter's troubles in the group of its Owner by passing
 * Owner to the base logic. Register installs it for the ViewParameter type.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.Tools.Parameters;
    using Ralvatix.Tools.VerificationServices;
    using System;

    internal class ParameterDescriptorVerificationSupport : ProjectItemBoundObjectVerificationSupport
    {
        public override Guid GetGroupId(object target)
        {
            // Throws InvalidCastException for any target that doesn't implement
            // IParameterDescriptor.
            var pr = (IParameterDescriptor)target;
            return base.GetGroupId(pr.Owner);
        }

        public override TroubleGroup CreateGroup(object target)
        {
            var pr = (IParameterDescriptor)target;
            return base.CreateGroup(pr.Owner);
        }

        public override string GetFullName(object target)
        {
            var pr = (IParameterDescriptor)target as IParameterDescriptor;
            var item = pr.Owner as IProjectItemBoundObject;
            // Owners that aren't project-item-bound give just the parameter name. Otherwise,
            // project "P", item "Main" and parameter "Speed" give "P.Main.Speed".
            if (item == null)
                return pr.Name;
            return string.Format("{0}.{1}.{2}", Project.Instance.Name, item.ProjectItem.Name, pr.Name);
        }

        public static void Register()
        {
            VerificationManager.RegisterVerificationSupport(typeof(ViewParameter), new ParameterDescriptorVerificationSupport());
        }
    }
}
