// Stand-in for the WideTrack configurator host's module framework (the configurator program is not in the
// repository): tree modules, the host they are initialised with, and the view controller that shows a
// module's control. Only the members OBRETIX.SecurityModule calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OBRETIX.Tools.DataExchange;
using Ralvatix.TDS.Tools.Security;
using Ralvatix.Tools.ViewControllers;

namespace WT.Configurator.Tools
{
    /// <summary>The configurator program that hosts the client modules.</summary>
    public interface IModuleHoster
    {
    }

    /// <summary>A node of the configurator's tree.</summary>
    public interface IClientModule
    {
        IClientModule Owner { get; }
        string Name { get; }
        string NameForShow { get; }
        bool CanHaveChildern { get; }
        IList<IClientModule> Items { get; }
        void DeferredLoad();
    }

    public abstract class ClientModule : IClientModule
    {
        private readonly IClientModule _owner;
        private readonly List<IClientModule> _items = new List<IClientModule>();

        protected ClientModule(IClientModule owner)
        {
            _owner = owner;
        }

        public IClientModule Owner { get { return _owner; } }
        public IList<IClientModule> Items { get { return _items; } }
        public abstract string Name { get; }
        public abstract string NameForShow { get; }
        public abstract bool CanHaveChildern { get; }

        /// <summary>Called by the host when the node is first expanded: the node adds its children.</summary>
        public virtual void DeferredLoad()
        {
            _items.Clear();
        }
    }

    /// <summary>A top-level module that talks to the servers and has secured actions.</summary>
    public abstract class SecureConfigClientModule : ClientModule, ISecurityActions
    {
        private IModuleHoster _host;
        private IWideTrackServers _serverPC;

        protected SecureConfigClientModule()
            : base(null)
        {
        }

        public IModuleHoster Host { get { return _host; } }
        public IWideTrackServers IServerPC { get { return _serverPC; } }
        public abstract Guid ID { get; }
        public abstract IEnumerable<ActionInfo> Actions { get; }

        public virtual void Init(IModuleHoster iHost, IWideTrackServers iServerPC)
        {
            _host = iHost;
            _serverPC = iServerPC;
        }
    }

    /// <summary>View controller of a client module: the host shows the control it creates.</summary>
    public class ClientModuleViewController : ViewController
    {
        private Control _control;

        public Control Control
        {
            get
            {
                if (_control == null)
                    _control = CreateControl();
                return _control;
            }
        }

        protected virtual Control CreateControl()
        {
            return null;
        }
    }
}
