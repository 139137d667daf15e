/*
 * Finds desktops whose allowed user no longer exists, checking either every desktop of a desktop
 * manager or one desktop given directly, and adds one trouble per failing desktop.
 */
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    public class UserDesktopShouldBeValidRule : Rule
    {
        /// <summary>
        /// Accepts either a whole desktop manager or a single desktop. Any other target, including
        /// null, adds no troubles.
        /// </summary>
        protected override void Check(object target, TroubleGroup group)
        {
            // The manager test comes first, so the single-desktop branch runs only for targets
            // that are not a DesktopManager.
            var desktopManager = target as DesktopManager;
            if (desktopManager != null)
            {
                // Each desktop whose user lookup fails gets its own trouble, named after the
                // desktop.
                foreach (Desktop desktop in desktopManager.Desktops)
                {
                    if (!UserUtilities.IsUserExist(desktop.AllowUserId))
                    {
                        // The trouble holds the desktop object itself, not only its name in the
                        // details.
                        group.Troubles.Add(new UserDesktopNotValidTrouble(Resources.Strings.Trouble_UserDelete
                            , Resources.Strings.Trouble_UserDeleteDesc
                            , Resources.Strings.Trouble_UserDeleteDetails.Format(desktop.Name)
                            , desktop));
                    }
                }
            }
            else
            {
                var desktop = target as Desktop;
                if (desktop != null)
                {
                    // This is the same test and trouble as the manager branch, so a desktop gives
                    // the same result whether it is checked alone or through its manager.
                    if (!UserUtilities.IsUserExist(desktop.AllowUserId))
                    {
                        group.Troubles.Add(new UserDesktopNotValidTrouble(Resources.Strings.Trouble_UserDelete
                            , Resources.Strings.Trouble_UserDeleteDesc
                            , Resources.Strings.Trouble_UserDeleteDetails.Format(desktop.Name)
                            , desktop));
                    }
                }
            }
        }
    }
}
