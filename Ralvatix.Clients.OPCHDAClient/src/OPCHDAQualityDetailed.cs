/*
 * Detailed quality flags. Each nonzero value is a distinct bit from 0x10000 upward, so values can
 * be combined and masked.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCHDAQualityDetailed
	{
		OK = 0,
		Extradata = 65536,
		Interpolated = 131072,
		Raw = 262144,
		Calculated = 524288,
		NoBound = 1048576,
		NoData = 2097152,
		DataLost = 4194304,
		Conversion = 8388608,
		Partial = 16777216
	}
}
