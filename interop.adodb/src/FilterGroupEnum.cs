/*
 * Lists the record groups a recordset filter can select, numbered 0 to 5, with adFilterPredicate
 * flagged hidden in the type library.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	[Guid("00000546-0000-0010-8000-00AA006D2EA4")]
	public enum FilterGroupEnum
	{
		adFilterNone = 0,
		adFilterPendingRecords = 1,
		adFilterAffectedRecords = 2,
		adFilterFetchedRecords = 3,
		[TypeLibVar(0x40)]
		adFilterPredicate = 4,
		adFilterConflictingRecords = 5,
	}
}
