/*
 * Entry kinds a browser enumerates. Values start at 1 and are passed to COM.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCHDABrowseType
	{
		Branch = 1,
		Leaf,
		Flat,
		Items
	}
}
