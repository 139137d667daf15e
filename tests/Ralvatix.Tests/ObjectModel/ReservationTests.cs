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
    /// Hot-standby redundancy (job 34): two runtimes of one project, each in an AppDomain of its own (as on two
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
            // This machine has one address of its own: both servers of the project point at it, told apart by who
            // listens first (the ports are free ones, set in the project's settings).
            string address = Dns.GetHostByName(Dns.GetHostName()).AddressList[0].ToString();
            int port;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string a = Path.Combine(folder, "a"), b = Path.Combine(folder, "b");
            Directory.CreateDirectory(Path.Combine(a, "project"));
            Directory.CreateDirectory(Path.Combine(b, "project"));

            AppDomain master = AppDomain.CreateDomain("ReservationMaster", null, AppDomain.CurrentDomain.SetupInformation);
            AppDomain slave = AppDomain.CreateDomain("ReservationSlave", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var first = (ReservationRunner)master.CreateInstanceAndUnwrap(typeof(ReservationRunner).Assembly.FullName, typeof(ReservationRunner).FullName);
                var second = (ReservationRunner)slave.CreateInstanceAndUnwrap(typeof(ReservationRunner).Assembly.FullName, typeof(ReservationRunner).FullName);
                first.Create(a, address, port);
                foreach (string file in Directory.GetFiles(Path.Combine(a, "project")))
                    File.Copy(file, Path.Combine(b, "project", Path.GetFileName(file)));

                Assert.Equal("Master", first.Start(a));
                Assert.Equal("Slave", second.Start(b));

                // The master goes down (its runtime and its reservation channel with it).
                first.Stop();
                AppDomain.Unload(master);
                master = null;
                Assert.Equal("Master", second.WaitFor(ServerStatusEnum.Master, 10000));
                second.Stop();
            }
            finally
            {
                AppDomain.Unload(slave);
                if (master != null)
                    AppDomain.Unload(master);
            }
        }
    }

    public class ReservationRunner : HostRunner
    {
        private static string ProjectFile(string folder)
        {
            return Path.Combine(folder, "project", "P.krproj");
        }

        private static void StartHost(string folder)
        {
            StartHost(folder, "Reservation", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService");
            // The runtime's single-instance check is for one runtime per machine; each domain here stands for a machine.
            ObjectModelHostControl.InstanceName = null;
        }

        /// <summary>The project with one item, its two servers at this machine's address and the reservation service on the port.</summary>
        public void Create(string folder, string address, int port)
        {
            StartHost(folder);
            Project.Create(ProjectFile(folder));
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Item1", ProjectItemType.Normal));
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
            Project.Open(ProjectFile(folder));
            Project.Instance.IsDesignMode = false;
            return Project.Instance.ServerStatus.ToString();
        }

        public string WaitFor(ServerStatusEnum status, int milliseconds)
        {
            for (int waited = 0; waited < milliseconds && Project.Instance.ServerStatus != status; waited += 100)
                Thread.Sleep(100);
            return Project.Instance.ServerStatus.ToString();
        }

        public void Stop()
        {
            Project.Instance.IsDesignMode = true;
            Project.Instance.Dispose();
        }
    }
}
