/*
 * Browser move directions. Values start at 1 and pass straight to COM.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCHDABrowseDirection
	{
		Up = 1,
		Down,
		Direct
	}
}
