using System.ServiceProcess;
using Ralvatix.SCADA.RuntimeHostWdtService.Configuration;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Service
{
	/// <summary>
	/// The watchdog service: from start to stop it runs the monitoring loop over the programs the
	/// host monitor configured.
	/// </summary>
	public class WdtService : ServiceBase
	{
		private ApplicationMonitor m_monitor;

		public WdtService()
		{
			ServiceName = ConfigUtility.ServiceName;
		}

		protected override void OnStart(string[] args)
		{
			Log.Create();
			m_monitor = new ApplicationMonitor();
			m_monitor.Start();
		}

		protected override void OnStop()
		{
			if (m_monitor != null)
			{
				m_monitor.Dispose();
				m_monitor = null;
			}
		}
	}
}
