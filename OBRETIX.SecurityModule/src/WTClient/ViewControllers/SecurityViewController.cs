/*
 * View controller for the top security node in the configuration tree. Its name can't be edited,
 * and it registers one icon and uses it both as the default and as the node's own icon.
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
    public class SecurityViewController : WT.Configurator.Tools.ClientModuleViewController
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
        protected override void InitializePrototype()
        {
            m_projectSmallIconIndex = Ralvatix.Tools.ViewControllers.ViewController.RegisterSmallIcon(OBRETIX.SecurityModule.Properties.Resources.UserSecurity);
            // Reuses the index just registered instead of registering the icon again.
            DefaultSmallIconIndex = this.m_projectSmallIconIndex;
        }
    }
}
