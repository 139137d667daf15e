/*
 * Service states; Started is 0, the enum's default value.
 */
namespace Ralvatix.SCADA.RuntimeHostMonitoring.Design
{
	public enum ServiceStatus
	{
		Started,
		Stopped,
		Fault
	}
}
