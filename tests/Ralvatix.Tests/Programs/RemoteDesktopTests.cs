using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.RuntimeClient;
using Ralvatix.Tests.WebControl;
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The desktops of a project served on loopback as the remote client (050) finds them: its start opens the
    /// default desktop in the main frame, the login command the user's desktop, the logoff command logs the user off.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class RemoteDesktopTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "remotedesktop-" + Guid.NewGuid().ToString("N"));

        public RemoteDesktopTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ClientOpensTheServedDesktop_LoginOpensTheUsersDesktop_LogoffLogsTheUserOff()
        {
            int port = ServedProject.FreePort();
            AppDomain served = AppDomain.CreateDomain("ServedDesktops", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (DesktopServedRunner)served.CreateInstanceAndUnwrap(typeof(DesktopServedRunner).Assembly.FullName, typeof(DesktopServedRunner).FullName);
                server.ServeWithDesktop(folder, port);
                IDictionary<string, string> facts = null;
                UiThread.Run(() => facts = HostRunner.InDomain<RemoteDesktopRunner>(runner => runner.Run(folder, port)));

                Assert.Equal("D1", facts["desktops"]);
                Assert.Equal("D1|True", facts["opened"]);
                Assert.StartsWith("Project(Plant) - ", facts["title"]);
                Assert.Equal("D1", facts["afterLogin"]);
                Assert.Equal("operator", facts["loggedIn"]);
                Assert.Equal("0", facts["afterLogoff"]);
            }
            finally
            {
                AppDomain.Unload(served);
            }
        }
    }

    /// <summary>The served project with a desktop D1 for everybody showing the scheme S1 as the desktop editor puts it there, made in design mode.</summary>
    internal class DesktopServedRunner : ServedProject.Runner
    {
        public void ServeWithDesktop(string folder, int port)
        {
            Serve(folder, port, true);
            Project.Instance.IsDesignMode = true;
            var item = (LocalProjectItem)Project.Instance.ProjectItems.Cast<IProjectItem>().Single();
            ITaggedObject owner = ((TaggedObjectHolderTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes[0]).StoredObject;
            var desktop = new Desktop("D1", Guid.NewGuid());
            var manager = (DesktopManager)item.GetService(typeof(DesktopManager));
            manager.Desktops.Add(desktop);
            manager.DefaultDesktop = desktop;
            desktop.RootRegion = new DesktopRegion { Locator = PresentationLocator.Create(owner.Presentations["S1"], item, Ralvatix.Tools.Binding.PathType.Relative) };
            Project.Instance.IsDesignMode = false;
        }
    }

    public class RemoteDesktopRunner : HostRunner
    {
        private int m_port;

        public string[] Run(string folder, int port)
        {
            m_port = port;
            StartHost(folder, "RemoteDesktop", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.GraphicEngine.Manager",
                "Ralvatix.GraphicEngine.Primitives", "Ralvatix.SCADA.Core");
            return RunScenario(folder, "Desktops");
        }

        private void Desktops(string file)
        {
            var application = new RuntimeClientApplication();
            Ralvatix.SCADA.RuntimeClient.Utilities.RegisterChannel(15);
            Type helperType = typeof(ServerManager).Assembly.GetType("Ralvatix.SCADA.RuntimeClient.ConnectToRemoteProjectHelper");
            object helper = Activator.CreateInstance(helperType, new ConnectionSettings("Plant", "localhost", m_port, 15, 1));
            helperType.GetMethod("Connect").Invoke(helper, new object[] { 1 });
            Project.Instance.ClientId = application.ClientId;
            IProjectItem item = Project.Instance.ProjectItems.Cast<IProjectItem>().Single();
            Fact("desktops", string.Join(",", ((DesktopManager)item.GetService(typeof(DesktopManager))).Desktops.ToArray().Select(desktop => desktop.Name)));

            // The start's OpenDesktop (after the connection): the default desktop in the main frame, titled after the project.
            Shell.Instance.RunTime = true;
            Shell.Instance.CreateMainFrame("RemoteDesktopTest");
            typeof(RuntimeClientApplication).GetField("m_remoteProjectName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(application, "Plant");
            typeof(RuntimeClientApplication).GetMethod("OpenDesktop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(application, null);
            Desktop opened = DesktopWindowManager.GetCurrentDesktop();
            Fact("opened", (opened == null ? "none" : opened.Name) + "|" + (DesktopWindowManager.GetOpenedPresentationLocators().Count == 1));
            Fact("title", Shell.Instance.MainFrame.Text);
            DesktopWindowManager.CloseDesktop();

            // The menu's login opens the desktop of the client's user (nobody signed in yet: everybody's desktop).
            var handler = (UICommandsHandler)Activator.CreateInstance(typeof(UICommandsHandler), true);
            handler.OnLoginUser(null);
            Fact("afterLogin", DesktopWindowManager.GetCurrentDesktop() == null ? "none" : DesktopWindowManager.GetCurrentDesktop().Name);

            // The server reads the caller's address from the call context its TCP sink fills; calls between the
            // AppDomains of one process pass by that sink, so the test puts the address there itself.
            CallContext.LogicalSetData("ClientIP", "127.0.0.1");
            var loginUser = (ILoginUser)Project.Instance.GetService(typeof(ILoginUser));
            loginUser.LoginUser(false, "127.0.0.1", application.ClientId, "operator", SecurityHelper.HashPassword("secret".ToCharArray()));
            Fact("loggedIn", string.Join(",", loginUser.LoginUsers));
            CallContext.FreeNamedDataSlot("ClientIP"); // the window thread serves the tests after this one
            handler.OnLogoffUser(null);
            Fact("afterLogoff", loginUser.LoginUsers.Length);
            DesktopWindowManager.CloseDesktop();
            Shell.Instance.MainFrame.Dispose();
        }
    }
}
