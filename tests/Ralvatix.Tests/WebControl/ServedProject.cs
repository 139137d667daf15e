using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Xml.Linq;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.ObjectModel;

namespace Ralvatix.Tests.WebControl
{
    /// <summary>
    /// A project run with remote access on a free loopback port, as a runtime (049) runs it, in an AppDomain of its own
    /// with the real ApplicationHost; its project server answers until the object is disposed.
    /// </summary>
    internal sealed class ServedProject : IDisposable
    {
        private readonly AppDomain m_domain;

        public ServedProject(string folder, bool withUser = false)
        {
            Port = FreePort();
            m_domain = AppDomain.CreateDomain("ServedProject", null, AppDomain.CurrentDomain.SetupInformation);
            var runner = (Runner)m_domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
            string[] ids = runner.Serve(folder, Port, withUser).Split('|');
            ItemId = new Guid(ids[0]);
            ObjectId = new Guid(ids[1]);
        }

        /// <summary>The served item and its object, which holds the scheme S1.</summary>
        public Guid ItemId { get; private set; }

        public Guid ObjectId { get; private set; }

        public int Port { get; private set; }

        public string ServerUrl
        {
            get { return "tcp://localhost:" + Port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId; }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            AppDomain.Unload(m_domain);
        }

        public class Runner : HostRunner
        {
            public string Serve(string folder, int port, bool withUser = false)
            {
                // The plug-ins of the runtime's own configuration: the clients load the same ones and ask the server for their services.
                string runtimeConfig = Path.Combine(Path.GetDirectoryName(typeof(Runner).Assembly.Location), "Ralvatix.SCADA.RuntimeHost.exe.config");
                StartHost(folder, "ServedProject", XDocument.Load(runtimeConfig).Descendants("assemblies").Elements("add").Select(add => (string)add.Attribute("name"))
                    .Where(name => name != "Ralvatix.SCADA.Runtime").ToArray());
                string dir = Path.Combine(folder, "served");
                Directory.CreateDirectory(dir);
                Project.Create(Path.Combine(dir, "Plant.krproj"));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                // One object with a 640x480 scheme "S1", made as the new-scheme wizard makes it.
                ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", TaggedObject.Create());
                var scheme = (MnemoSchemePresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                    .First(wizard => wizard.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", ((TaggedObjectHolderTreeNode)node).StoredObject);
                scheme.Mnemoscheme.Width = 640;
                scheme.Mnemoscheme.Height = 480;
                scheme.Save();
                if (withUser)
                    Project.Instance.SecuritySettings.Users.Add(new Ralvatix.Tools.Security.ProjectUser(Guid.NewGuid(), "operator", Ralvatix.Tools.Security.SecurityHelper.HashPassword("secret".ToCharArray())));
                Project.Instance.IsRemoteAccessEnabled = true;
                Project.Instance.Port = port;
                Project.Instance.IsDesignMode = false;
                return item.Id + "|" + node.Id;
            }
        }
    }
}
