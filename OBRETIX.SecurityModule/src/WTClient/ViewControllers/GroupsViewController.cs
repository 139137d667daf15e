/*
 * View controller for a configuration tree node that shows the roles manager configurator control
 * and a fixed icon. The control comes from the WTSecurityConfigurator of the node's owner, which
 * must be a Security module.
 */
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.InterfaceProvider;
using System.Windows.Forms;
using Ralvatix.WT.Tools;
using WT.Configurator.Tools;
using OBRETIX.SecurityModule.WinClinet;

namespace OBRETIX.SecurityModule.WTClient.ViewControllers
{
    public class GroupsViewController : WT.Configurator.Tools.ClientModuleViewController
    {
        int m_projectSmallIconIndex;

        //---------------------------------------------
        public override int SmallIconIndex
        {
            get { return m_projectSmallIconIndex; }
        }

        public override bool IsNameEditable
        {
            get { return false; }
        }

        //---------------------------------------------
        public WTSecurityConfigurator SecurityConfigurator
        {
            // Casts the model item's owner to Security; an owner of another type makes this throw
            // InvalidCastException.
            get { return ((OBRETIX.SecurityModule.WTClient.Security)((IClientModule)this.ModelItem).Owner).SecurityConfigurator;}
        }
        //---------------------------------------------
        protected override Control CreateControl()
        {
            // May return null, because WTSecurityConfigurator returns null after showing an error
            // when access is denied.
            return this.SecurityConfigurator.CreateRolesManagerConfiguratorControl(true);
        }

        protected override void InitializePrototype()
        {
            // The same icon resource is registered twice, once for the default index and once for
            // the index SmallIconIndex returns.
            this.DefaultSmallIconIndex = Ralvatix.Tools.ViewControllers.ViewController.RegisterSmallIcon(OBRETIX.SecurityModule.Properties.Resources.Usersi);
            m_projectSmallIconIndex = Ralvatix.Tools.ViewControllers.ViewController.RegisterSmallIcon(OBRETIX.SecurityModule.Properties.Resources.Usersi);
        }
    }
}
