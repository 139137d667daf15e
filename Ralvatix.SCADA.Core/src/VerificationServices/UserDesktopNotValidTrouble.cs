/*
 * Trouble raised on a desktop that always offers a fix. The fix sets the desktop's AllowUserId to
 * Guid.Empty.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.SCADA.Core.Desktops;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    public class UserDesktopNotValidTrouble : ProjectItemBoundObjectTrouble
    {
        public UserDesktopNotValidTrouble(string name
            , string description
            , string details
            , IProjectItemBoundObject notification) : base(name, description, details, notification)
        {
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        public override void Fix()
        {
            // A hard cast: the trouble owner must be a Desktop, or Fix throws
            // InvalidCastException.
            var desktop = (Desktop)TroubleOwner;
            desktop.AllowUserId = System.Guid.Empty;
        }
    }
}
