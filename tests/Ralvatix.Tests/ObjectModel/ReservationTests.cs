using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// Hot-standby redundancy: two runtimes of one project, each in an AppDomain of its own (as on two
    /// servers), settle master and slave over the loopback reservation channel, and the slave takes over when the
    /// master's pings fail.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ReservationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "reservation-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void TwoRuntimesSettleMasterAndSlave_TheSlaveBecomesMasterWhenThePingsFail()
        {
            using (var pair = new ReservationPair<ReservationRunner>(folder))
            {
                Assert.Equal("Master", pair.FirstStatus);
                Assert.Equal("Slave", pair.SecondStatus);

                pair.MasterDown();
                Assert.Equal("Master", pair.Second.WaitFor(ServerStatusEnum.Master, 10000));
            }
        }
    }

    /// <summary>
    /// Two runtimes of one project, each in an AppDomain of its own (as on two servers): the first settles
    /// master, the second slave. Disposing closes each runtime before its domain goes, also when a check failed
    /// (a domain unloaded under a running project would abort its ping thread in the middle of its work).
    /// </summary>
    public sealed class ReservationPair<TRunner> : IDisposable where TRunner : ReservationRunner
    {
        private AppDomain m_master, m_slave;

        public readonly TRunner First, Second;
        public readonly string FirstStatus, SecondStatus;

        public ReservationPair(string folder)
        {
            // This machine has one address of its own: both servers of the project point at it, told apart by who
            // listens first (the ports are free ones, set in the project's settings).
            string address = Dns.GetHostByName(Dns.GetHostName()).AddressList[0].ToString();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string a = Path.Combine(folder, "a"), b = Path.Combine(folder, "b");
            Directory.CreateDirectory(Path.Combine(a, "project"));
            Directory.CreateDirectory(Path.Combine(b, "project"));

            m_master = AppDomain.CreateDomain("ReservationMaster", null, AppDomain.CurrentDomain.SetupInformation);
            m_slave = AppDomain.CreateDomain("ReservationSlave", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                First = (TRunner)m_master.CreateInstanceAndUnwrap(typeof(TRunner).Assembly.FullName, typeof(TRunner).FullName);
                Second = (TRunner)m_slave.CreateInstanceAndUnwrap(typeof(TRunner).Assembly.FullName, typeof(TRunner).FullName);
                First.Create(a, address, port);
                foreach (string file in Directory.GetFiles(Path.Combine(a, "project")))
                    File.Copy(file, Path.Combine(b, "project", Path.GetFileName(file)));
                FirstStatus = First.Start(a);
                SecondStatus = Second.Start(b);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>The master goes down: its runtime, and its reservation channel with its domain.</summary>
        public void MasterDown()
        {
            First.Stop();
            AppDomain.Unload(m_master);
            m_master = null;
        }

        public void Dispose()
        {
            try
            {
                if (m_slave != null && Second != null)
                    Second.Stop();
                if (m_master != null && First != null)
                    First.Stop();
            }
            finally
            {
                if (m_slave != null)
                    AppDomain.Unload(m_slave);
                if (m_master != null)
                    AppDomain.Unload(m_master);
                m_slave = m_master = null;
            }
        }
    }

    public class ReservationRunner : HostRunner
    {
        private static string ProjectFile(string folder)
        {
            return Path.Combine(folder, "project", "P.krproj");
        }

        /// <summary>The assemblies of the host.</summary>
        protected virtual string[] Assemblies
        {
            get { return new[] { "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService" }; }
        }

        /// <summary>Fills the project's item before it is saved.</summary>
        protected virtual void Populate(LocalProjectItem item)
        {
        }

        /// <summary>True: the runtime runs with its UI, as 049 does (start and close on a window thread of their own).</summary>
        protected virtual bool IsUIEnabled
        {
            get { return false; }
        }

        private void Run(Action action)
        {
            if (IsUIEnabled)
                UiThread.Run(action);
            else
                action();
        }

        protected virtual void StartHost(string folder)
        {
            StartHost(folder, "Reservation", Assemblies);
            // The runtime's single-instance check is for one runtime per machine; each domain here stands for a machine.
            ObjectModelHostControl.InstanceName = null;
        }

        /// <summary>The project with one item, its two servers at this machine's address and the reservation service on the port.</summary>
        public void Create(string folder, string address, int port)
        {
            StartHost(folder);
            Project.Create(ProjectFile(folder));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            Populate(item);
            Project.Instance.ServerIPAddress = address;
            Project.Instance.ReserveServerIPAddress = address;
            Project.Instance.Reserv\u0435ServicePort = port; // the name carries a Cyrillic 'е', as in .krproj
            Project.Instance.PingMasterServerPeriod = 1;
            Project.Instance.IsReservationSupport = true;
            Project.Instance.Save();
            Project.Instance.Dispose();
        }

        /// <summary>Opens the project (in a host of its own unless this domain made it) and starts it; gives its reservation status.</summary>
        public string Start(string folder)
        {
            if (Ralvatix.Tools.HostFramework.ApplicationHost.Instance == null)
                StartHost(folder);
            Ralvatix.Tools.HostFramework.HostConfiguration.Instance.IsUIEnabled = IsUIEnabled;
            Run(() =>
            {
                Project.Open(ProjectFile(folder));
                Project.Instance.IsDesignMode = false;
            });
            return Project.Instance.ServerStatus.ToString();
        }

        public string WaitFor(ServerStatusEnum status, int milliseconds)
        {
            return Wait(() => Project.Instance.ServerStatus.ToString(), status.ToString(), milliseconds);
        }

        /// <summary>The state once it is <paramref name="expected"/>, or as it is after <paramref name="milliseconds"/>.</summary>
        protected static string Wait(Func<string> state, string expected, int milliseconds)
        {
            for (int waited = 0; waited < milliseconds && state() != expected; waited += 100)
                Thread.Sleep(100);
            return state();
        }

        /// <summary>The project's item (Item1).</summary>
        protected static IProjectItem Item
        {
            get { return Project.Instance.ProjectItems.Cast<IProjectItem>().First(i => i.Name == "Item1"); }
        }

        /// <summary>
        /// Closes the runtime as 049 does when its main window closes (Project.Dispose): the ping timer is
        /// stopped and joined first, a takeover still on its thread finishes, then the project leaves runtime.
        /// </summary>
        public void Stop()
        {
            if (Project.Instance != null)
                Run(() => Project.Instance.Dispose());
        }
    }
}
