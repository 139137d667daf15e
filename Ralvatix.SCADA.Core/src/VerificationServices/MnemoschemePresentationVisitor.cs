/*
 * Checks a mnemoscheme presentation by running the base child checks, visiting its mnemoscheme
 * when one is set, and then saving the presentation if it is dirty.
 */
namespace Ralvatix.SCADA.Core.VerificationServices
{
    using Ralvatix.GraphicEngine;
    using Ralvatix.SCADA.Core.Mnemoschemes;
    using Ralvatix.Tools.VerificationServices;
    using System.Runtime.CompilerServices;

    internal class MnemoschemePresentationVisitor : Visitor
    {
        protected override void CheckChildren(object target, TroubleGroup group)
        {
            base.CheckChildren(target, group);
            // The target must be a MnemoSchemePresentation, or this cast throws
            // InvalidCastException.
            MnemoSchemePresentation presentation = (MnemoSchemePresentation) target;
            Mnemoscheme item = presentation.Mnemoscheme;
            if (item != null)
            {
                Visitor.VisitChildren(new object[] { item }, group);
            }
            // Saving happens only after all checks on the children have run.
            if (presentation.IsDirty)
            {
                presentation.Save();
            }
        }
    }
}
