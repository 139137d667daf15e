/*
 * Declares further ADO value codes for line separators, transaction isolation, row fetching,
 * persistence formats and object or record state, each carrying its type-library Guid.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
#pragma warning disable SA1300 // Element should begin with upper-case letter
#pragma warning disable SA1401 // Fields should be private

namespace interop.adodb
{
	[Guid("00000577-0000-0010-8000-00AA006D2EA4")]
	public enum LineSeparatorEnum
	{
		adLF = 10,
		adCR = 13,
		/// <summary>
		/// 10 and 13 are the single character codes of LF and CR; the two-character pair has no
		/// such code, so it uses -1.
		/// </summary>
		adCRLF = -1,
	}

	[Guid("00000523-0000-0010-8000-00AA006D2EA4")]
	public enum IsolationLevelEnum
	{
		adXactUnspecified = -1,
		adXactChaos = 16,
		adXactReadUncommitted = 256,
		/// <summary>
		/// Shares its value with the line above, as do the next two pairs, so ToString returns only
		/// one name of each pair.
		/// </summary>
		adXactBrowse = 256,
		adXactCursorStability = 4096,
		adXactReadCommitted = 4096,
		adXactRepeatableRead = 65536,
		adXactSerializable = 1048576,
		adXactIsolated = 1048576,
	}

	[Guid("00000542-0000-0010-8000-00AA006D2EA4")]
	public enum GetRowsOptionEnum
	{
		adGetRowsRest = -1,
	}

	[Guid("00000548-0000-0010-8000-00AA006D2EA4")]
	public enum PersistFormatEnum
	{
		adPersistADTG = 0,
		adPersistXML = 1,
	}

	[Guid("00000532-0000-0010-8000-00AA006D2EA4")]
	public enum ObjectStateEnum
	{
		adStateClosed = 0,
		adStateOpen = 1,
		adStateConnecting = 2,
		/// <summary>
		/// States are separate bits, so an object that is open and executing reads 5; test
		/// adStateClosed with equality, because a zero flag matches any value under HasFlag.
		/// </summary>
		adStateExecuting = 4,
		adStateFetching = 8,
	}

	[Guid("00000527-0000-0010-8000-00AA006D2EA4")]
	public enum RecordStatusEnum
	{
		adRecOK = 0,
		adRecNew = 1,
		adRecModified = 2,
		adRecDeleted = 4,
		adRecUnmodified = 8,
		adRecInvalid = 16,
		adRecMultipleChanges = 64,
		adRecPendingChanges = 128,
		adRecCanceled = 256,
		adRecCantRelease = 1024,
		/// <summary>
		/// Record status bits combine, so adRecModified together with this flag reads 2050.
		/// </summary>
		adRecConcurrencyViolation = 2048,
		adRecIntegrityViolation = 4096,
		adRecMaxChangesExceeded = 8192,
		adRecObjectOpen = 16384,
		adRecOutOfMemory = 32768,
		adRecPermissionDenied = 65536,
		adRecSchemaViolation = 131072,
		adRecDBDeleted = 262144,
	}
}
