/*
 * Item data types whose values follow the COM VARIANT type (VARTYPE) numbering.
 */
using System;

namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCItemType
	{
		Empty = 0,
		Int16 = 2,
		Int32 = 3,
		Single = 4,
		Double = 5,
		Date = 7,
		String = 8,
		Bool = 11,
		Byte = 16,
		UByte = 17,
		UInt16 = 18,
		UInt32 = 19,
		Int64 = 20,
		UInt64 = 21
	}
}
