/*
 * A client module node for users that reports it cannot have children and uses the localized Users
 * resource text both as its name and as its displayed name.
 */
using Ralvatix.Tools;
using WT.Configurator.Tools;
using Ralvatix.TDS.Tools.LogSupport;

namespace OBRETIX.SecurityModule
{
    public class Users : ClientModule
    {
        public Users(IClientModule owner) : base(owner)
        {
        }

        public override bool CanHaveChildern
        {
            get { return false; }
        }

        public override string Name
        {
            get { return Properties.Resources.Users; }
        }

        public override string NameForShow
        {
            get { return Name; }
        }
    }
}
