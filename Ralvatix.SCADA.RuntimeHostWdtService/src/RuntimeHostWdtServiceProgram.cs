/*
 * Entry point: runs a WdtService through ServiceBase.Run.
 */
using System.ServiceProcess;
using Ralvatix.SCADA.RuntimeHostWdtService.Service;

namespace Ralvatix.SCADA.RuntimeHostWdtService
{
	internal static class RuntimeHostWdtServiceProgram
	{
		private static void Main()
		{
			ServiceBase.Run(new WdtService());
		}
	}
}
