/*
 * Rule that adds a ParameterDescriptorTrouble to the group for each problem found in a parameter
 * descriptor. It checks for missing available values on a multi-value parameter, and for an
 * unresolvable binder in a bound default value or a bound available value. The three checks are
 * independent and each adds at most one trouble. Each trouble's details include the parameter
 * name, and its owner is the parameter's Owner as an IProjectItemBoundObject, or null if it isn't
 * one.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Parameters;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.VerificationServices;
    using System.Data;
    using Ralvatix.Tools.Synchronization;
    using Ralvatix.Tools.Collections;

    public class ParameterDescriptorShouldBeValidRule : Tools.VerificationServices.Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            // Throws InvalidCastException for any target that isn't an IParameterDescriptor.
            var pr = (IParameterDescriptor)target;

            // A multi-value parameter needs available values. A DataTable with no rows and a null
            // value both report the same trouble, while any other non-null value passes.
            if (pr.MultiValue)
            {
                if (pr.AvailableValue is DataTable)
                {
                    DataTable av = pr.AvailableValue as DataTable;
                    if (av.Rows.Count == 0)
                    {
                        group.Troubles.Add(new ParameterDescriptorTrouble(Strings.NotSetAvailableValueWithMultiValue, Strings.NotSetAvailableValueWithMultiValue_desc,
                               StringUtilities.Format(Strings.Trouble_NotSetAvailableValueWithMultiValue_details, pr.Name),
                                                 pr.Owner as ProjectManaging.IProjectItemBoundObject));
                    }
                }
                else if (pr.AvailableValue == null)
                {
                    group.Troubles.Add(new ParameterDescriptorTrouble(Strings.NotSetAvailableValueWithMultiValue, Strings.NotSetAvailableValueWithMultiValue_desc,
                      StringUtilities.Format(Strings.Trouble_NotSetAvailableValueWithMultiValue_details, pr.Name),
                                        pr.Owner as ProjectManaging.IProjectItemBoundObject));
                }
            }
            // A bound default is valid only when its Binder exists and its Locator resolves
            // against the parameter's Owner. The || skips the Locator when the binder is null.
            if (pr.DefaultValue != null && pr.DefaultValueType == ParameterValueType.Binded && pr.DefaultValue is ParameterBinderValue)
            {
                var binderParameter = pr.DefaultValue as ParameterBinderValue;
                ObjectBinder binder = binderParameter.Binder;
                if (binder == null || !binder.Locator.CheckValid(pr.Owner))
                {
                        group.Troubles.Add(new ParameterDescriptorTrouble(Strings.Trouble_DefaultValueNotValidBinder, Strings.Trouble_DefaultValueNotValidBinder_desc,
                            StringUtilities.Format(Strings.Trouble_DefaultValueNotValidBinder_details, pr.Name),
                                        pr.Owner as ProjectManaging.IProjectItemBoundObject));
                }
            }
            // Same check for the available value, with its own messages.
            if (pr.AvailableValue != null && pr.AvailableValueType == ParameterValueType.Binded && pr.AvailableValue is ParameterBinderValue)
            {
                var binderParameter = pr.AvailableValue as ParameterBinderValue;
                ObjectBinder binder = binderParameter.Binder;
                if (binder == null || !binder.Locator.CheckValid(pr.Owner))
                {
                    group.Troubles.Add(new ParameterDescriptorTrouble(Strings.Trouble_AvailableValueNotValidBinder, Strings.Trouble_AvailableValueNotValidBinder_desc,
                                StringUtilities.Format(Strings.Trouble_AvailableValueNotValidBinder_details, pr.Name),
                                        pr.Owner as ProjectManaging.IProjectItemBoundObject));
                }
            }
        }
    }
}
