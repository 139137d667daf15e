/*
 * Attribute ids for HDA item queries. DataType is attribute 1.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCHDAAttribute
	{
		DataType = 1
	}
}
