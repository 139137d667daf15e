/*
 * Reports each argument of a mnemoscheme's primitives whose object-binder locator no longer
 * resolves. Check walks the scheme's items, skipping primitives that have no argument engine and
 * arguments that lack a binder or locator. It adds one trouble per failing argument, named by the
 * argument's alias and the locator's saved hint path.
 */
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal class MnemoSchemeArgumentsValidRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, nameof(target));
            Constraints.CheckNotNull(group, nameof(group));

            // A hard cast: a non-null target that is not a Mnemoscheme throws
            // InvalidCastException.
            var mnemoscheme = (Mnemoscheme)target;
            // This is a soft cast, so presentation can be null; the troubles are then added as plain
            // troubles, not tied to a primitive of a presentation.
            var presentation = mnemoscheme.OwnerObject as Mnemoschemes.MnemoSchemePresentation;
            // Only the elements of Items are examined here. The typed foreach casts each element,
            // so any element that is not a Primitive throws InvalidCastException.
            foreach (Primitive child in mnemoscheme.Items)
            {
                if (child.ArgumentEngine == null)
                {
                    continue;
                }
                foreach (var argument in child.ArgumentEngine.Arguments)
                {
                    if (argument.ObjectBinder != null && argument.ObjectBinder.Locator != null)
                    {
                        // Validity is checked relative to the child primitive that owns the
                        // argument.
                        if (!argument.ObjectBinder.Locator.CheckValid(child))
                        {
                            // Details combines the argument alias with the locator's saved hint
                            // path, which names the reference that failed.
                            string details = Resources.Strings.Trouble_ArgumentReference_details.Format(
                                argument.NameAlias,
                                argument.ObjectBinder.Locator.SavedHintPath);
                            group.Troubles.Add(presentation != null
                                ? new PrimitiveTrouble(
                                    Resources.Strings.Trouble_ArgumentReference,
                                    Resources.Strings.Trouble_ArgumentReference_desc,
                                    details,
                                    presentation,
                                    child)
                                : new Trouble(
                                    Resources.Strings.Trouble_ArgumentReference,
                                    Resources.Strings.Trouble_ArgumentReference_desc,
                                    details));
                        }
                    }
                }
            }
        }
    }
}
