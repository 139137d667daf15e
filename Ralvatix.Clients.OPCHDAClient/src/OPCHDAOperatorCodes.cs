/*
 * Comparison operators for browse filters, numbered 1 to 6.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCHDAOperatorCodes
	{
		Equal = 1,
		Less,
		LessEqual,
		Greater,
		GreaterEqual,
		NotEqual
	}
}
