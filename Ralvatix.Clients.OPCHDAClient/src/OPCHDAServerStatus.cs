/*
 * Historian status codes returned by GetHistorianStatus, numbered 1 to 3.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCHDAServerStatus
	{
		Up = 1,
		Down,
		Inderterminate
	}
}
