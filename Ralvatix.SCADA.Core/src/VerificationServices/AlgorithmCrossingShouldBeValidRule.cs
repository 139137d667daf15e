/*
 * Checks an AlgorithmCrossing's navigation targets and adds a trouble to the given group for each
 * reference that cannot be resolved. Check branches on the crossing's Behavior. The
 * presentation-opening behaviors test only the presentation locator. The other-region behavior
 * also tests the desktop and then its region, and the desktop behavior tests only the desktop.
 * Three helpers build the troubles, and all of them name the algorithm through GetFullName.
 */
using System;
using System.Text;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal class AlgorithmCrossingShouldBeValidRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, nameof(target));
            Constraints.CheckNotNull(group, nameof(group));

            // Only an AlgorithmCrossing is accepted; any other non-null target raises
            // ArgumentException instead of being skipped.
            var algorithm = target as AlgorithmCrossing;
            if (algorithm == null)
            {
                throw new ArgumentException(Resources.Strings.ArgumentInvalidType, nameof(target));
            }

            var behavior = algorithm.Behavior;
            switch (behavior)
            {
                case AlgorithmCrossingBehavior.OpenPresentationInCurrentRegion:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindow:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSize:
                    // When the client is a primitive container, the locator is resolved from the
                    // client's OwnerObject; otherwise it is resolved from the client itself. In
                    // both branches a null locator adds nothing, and only a locator that is set
                    // but finds nothing is reported.
                    var container = algorithm.Client as IPrimitiveContainer;
                    if (container == null)
                    {
                        if (algorithm.PresentationLocator != null && algorithm.PresentationLocator.Find(algorithm.Client) == null)
                        {
                            AddInvalidPresentationLocatorTrouble(algorithm, group);
                        }
                    }
                    else
                    {
                        if (algorithm.PresentationLocator != null && algorithm.PresentationLocator.Find(algorithm.Client.OwnerObject) == null)
                        {
                            AddInvalidPresentationLocatorTrouble(algorithm, group);
                        }
                    }
                    break;
                case AlgorithmCrossingBehavior.OpenPresentationInOtherRegion:
                    // The locator is checked before and apart from the desktop, so one crossing
                    // can add both a locator trouble and a desktop or region trouble.
                    if (algorithm.PresentationLocator != null
                        && algorithm.PresentationLocator.Find(algorithm.Client) == null)
                    {
                        AddInvalidPresentationLocatorTrouble(algorithm, group);
                    }
                    // The region is looked up only once the desktop is found, so a missing desktop
                    // gives one desktop trouble and no region trouble.
                    var desktop = Utilities.FindDesktop(algorithm.ProjectItemId, algorithm.DesktopId);
                    if (desktop == null)
                    {
                        AddInvalidDesktopTrouble(algorithm, group);
                    }
                    else if (desktop.FindDesktopRegion(algorithm.RegionId) == null)
                    {
                        AddInvalidRegionTrouble(algorithm, group);
                    }
                    break;
                case AlgorithmCrossingBehavior.OpenDesktop:
                    // This behavior ignores the presentation locator and region entirely; only the
                    // desktop has to resolve.
                    var targetDesktop = Utilities.FindDesktop(algorithm.ProjectItemId, algorithm.DesktopId);
                    if (targetDesktop == null)
                    {
                        AddInvalidDesktopTrouble(algorithm, group);
                    }
                    break;
                // The parent-control-location behaviors, and any behavior not listed above, add no
                // troubles.
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowUseParentControlLocation:
                case AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSizeUseParentControlLocation:
                default:
                    return;
            }
        }

        /// <summary>
        /// The three helpers differ only in their resource strings. A PrimitiveTrouble is built
        /// only when the client's owner is a MnemoSchemePresentation and the client is a Primitive.
        /// If either cast fails, a plain Trouble is added, carrying just the name and texts.
        /// </summary>
        private static void AddInvalidRegionTrouble(AlgorithmCrossing algorithm, TroubleGroup group)
        {
            var presentation = algorithm.Client.OwnerObject as MnemoSchemePresentation;
            var primitive = algorithm.Client as Primitive;
            if (presentation != null && primitive != null)
            {
                group.Troubles.Add(new PrimitiveTrouble(
                    Resources.Strings.InvalidRegion,
                    Resources.Strings.InvalidRegionDesc,
                    GetFullName(algorithm),
                    presentation,
                    primitive));
            }
            else
            {
                group.Troubles.Add(new Trouble(
                    Resources.Strings.InvalidRegion,
                    Resources.Strings.InvalidRegionDesc,
                    GetFullName(algorithm)));
            }
        }

        private static void AddInvalidDesktopTrouble(AlgorithmCrossing algorithm, TroubleGroup group)
        {
            var presentation = algorithm.Client.OwnerObject as MnemoSchemePresentation;
            var primitive = algorithm.Client as Primitive;
            if (presentation != null && primitive != null)
            {
                group.Troubles.Add(new PrimitiveTrouble(
                    Resources.Strings.InvalidDesktop,
                    Resources.Strings.InvalidDesktopDesc,
                    GetFullName(algorithm),
                    presentation,
                    primitive));
            }
            else
            {
                group.Troubles.Add(new Trouble(
                    Resources.Strings.InvalidDesktop,
                    Resources.Strings.InvalidDesktopDesc,
                    GetFullName(algorithm)));
            }
        }

        private static void AddInvalidPresentationLocatorTrouble(AlgorithmCrossing algorithm, TroubleGroup group)
        {
            var presentation = algorithm.Client.OwnerObject as MnemoSchemePresentation;
            var primitive = algorithm.Client as Primitive;
            if (presentation != null && primitive != null)
            {
                group.Troubles.Add(new PrimitiveTrouble(
                    Resources.Strings.InvalidPresentationLocator,
                    Resources.Strings.InvalidPresentationLocatorDesc,
                    GetFullName(algorithm),
                    presentation,
                    primitive));
            }
            else
            {
                group.Troubles.Add(new Trouble(
                         Resources.Strings.InvalidPresentationLocator,
                         Resources.Strings.InvalidPresentationLocatorDesc,
                         GetFullName(algorithm)));
            }
        }

        /// <summary>
        /// Builds "path.OwnerDisplayName.DefaultName". For example, path "Plant.Main", owner
        /// display name "Button1" and default name "Crossing" give "Plant.Main.Button1.Crossing". A
        /// null or empty path drops that prefix together with its dot.
        /// </summary>
        private static string GetFullName(Algorithm algorithm)
        {
            var scriptModule = algorithm.Client.ScriptModule;
            var stringBuilder = new StringBuilder();
            var str = scriptModule.Client.GetPath(Tools.Scripting.PathType.Full);
            if (!string.IsNullOrEmpty(str))
            {
                stringBuilder.Append(str);
                stringBuilder.Append(".");
            }
            stringBuilder.Append(algorithm.Owner.DisplayName);
            stringBuilder.Append(".");
            stringBuilder.Append(algorithm.DefaultName);

            return stringBuilder.ToString();
        }
    }
}
