/*
 * Provides the users node in the configuration tree, whose control is the users manager
 * configurator taken from the owning Security module's WTSecurityConfigurator. Also defines an
 * IEditor that never has a selection.
 */
using System;

using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.InterfaceProvider;
using System.Windows.Forms;
using System.Collections;
using Ralvatix.WT.Tools;
using WT.Configurator.Tools;
using OBRETIX.SecurityModule.WinClinet;

namespace OBRETIX.SecurityModule.WTClient.ViewControllers
{
    /// <summary>
    /// An editor with nothing selected: no item, one group holding a single null entry, a Save that
    /// does nothing, a null undo policy, and events that are declared but never raised here.
    /// </summary>
    internal class DummyEditor : IEditor
    {
        public object GetSelectedItem(object context)
        {
            return null;
        }

        public ComplexObject[] GetSelectedItems(object context)
        {
            // Wraps the null from GetSelectedItem in a one-element ArrayList, so the result holds
            // exactly one ComplexObject instead of being empty.
            return new ComplexObject[] { new ComplexObject(new ArrayList() { GetSelectedItem(context) }) };
        }

        public event EventHandler SelectedItemChanging;

        public Ralvatix.Tools.UndoServices.UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }

        public void Save()
        {
        }

        public event EventHandler SelectedItemChanged;
    }

    public class UsersViewController : WT.Configurator.Tools.ClientModuleViewController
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
            // Casts the owner to Security; any other owner type throws InvalidCastException.
            get { return ((OBRETIX.SecurityModule.WTClient.Security)((IClientModule)this.ModelItem).Owner).SecurityConfigurator; }
        }
        //---------------------------------------------
        protected override Control CreateControl()
        {
            // Returns null when the configurator's access check fails, after the error has been
            // shown.
            return this.SecurityConfigurator.CreateUsersManagerConfiguratorControl(true);
        }

        protected override void InitializePrototype()
        {
            // Registers the same icon twice, for the default index and for the index
            // SmallIconIndex reports.
            this.DefaultSmallIconIndex = Ralvatix.Tools.ViewControllers.ViewController.RegisterSmallIcon(OBRETIX.SecurityModule.Properties.Resources.Useri);
            m_projectSmallIconIndex = Ralvatix.Tools.ViewControllers.ViewController.RegisterSmallIcon(OBRETIX.SecurityModule.Properties.Resources.Useri);
        }
    }
    
}
