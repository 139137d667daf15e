/*
 * Declares numeric option and status codes for the ADO COM library, each tagged with the Guid its
 * type library assigns so values cross the COM boundary as a plain int. Some enums hold mutually
 * exclusive choices, while others use distinct bits meant to be combined with bitwise OR.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	[Guid("00000528-0000-0010-8000-00AA006D2EA4")]
	public enum PositionEnum
	{
		adPosUnknown = -1,
		adPosBOF = -2,
		adPosEOF = -3,
	}

	/// <summary>
	/// Repeats PositionEnum value for value, so casting one to the other through int keeps the same
	/// code.
	/// </summary>
	[Guid("A56187C5-D690-4037-AE32-A00EDC376AC3")]
	public enum PositionEnum_Param
	{
		adPosUnknown = -1,
		adPosBOF = -2,
		adPosEOF = -3,
	}

	[Guid("00000570-0000-0010-8000-00AA006D2EA4")]
	public enum RecordCreateOptionsEnum
	{
		adCreateCollection = 8192,
		/// <summary>
		/// 0x80000000 does not fit in an int, so unchecked turns it into int.MinValue, -2147483648,
		/// which is the sign bit alone.
		/// </summary>
		adCreateStructDoc = unchecked((int)0x80000000),
		adCreateNonCollection = 0,
		adOpenIfExists = 0x2000000,
		adCreateOverwrite = 0x4000000,
		/// <summary>
		/// At -1 every bit is set, so OR-ing this with any other flag still yields -1.
		/// </summary>
		adFailIfNotExists = -1,
	}

	[Guid("00000571-0000-0010-8000-00AA006D2EA4")]
	public enum RecordOpenOptionsEnum
	{
		adOpenRecordUnspecified = -1,
		[TypeLibVar(0x40)]
		adOpenSource = 0x800000,
		/// <summary>
		/// Shares 0x800000 with adOpenSource, so ToString cannot tell the two names apart.
		/// </summary>
		adOpenOutput = 0x800000,
		adOpenAsync = 4096,
		adDelayFetchStream = 16384,
		adDelayFetchFields = 32768,
		adOpenExecuteCommand = 65536,
	}

	[Guid("0000052C-0000-0010-8000-00AA006D2EA4")]
	public enum ParameterDirectionEnum
	{
		adParamUnknown = 0,
		adParamInput = 1,
		adParamOutput = 2,
		adParamInputOutput = 3,
		adParamReturnValue = 4,
	}

	[Guid("0000052B-0000-0010-8000-00AA006D2EA4")]
	public enum ParameterAttributesEnum
	{
		adParamSigned = 16,
		adParamNullable = 64,
		adParamLong = 128,
	}

	[Guid("00000540-0000-0010-8000-00AA006D2EA4")]
	public enum MarshalOptionsEnum
	{
		adMarshalAll = 0,
		adMarshalModifiedOnly = 1,
	}

	[Guid("00000573-0000-0010-8000-00AA006D2EA4")]
	public enum MoveRecordOptionsEnum
	{
		adMoveUnspecified = -1,
		adMoveOverWrite = 1,
		adMoveDontUpdateLinks = 2,
		adMoveAllowEmulation = 4,
	}

	[Guid("0000051D-0000-0010-8000-00AA006D2EA4")]
	public enum LockTypeEnum
	{
		[TypeLibVar(0x40)]
		adLockUnspecified = -1,
		adLockReadOnly = 1,
		adLockPessimistic = 2,
		adLockOptimistic = 3,
		adLockBatchOptimistic = 4,
	}

	[Guid("00000529-0000-0010-8000-00AA006D2EA4")]
	public enum PropertyAttributesEnum
	{
		adPropNotSupported = 0,
		adPropRequired = 1,
		adPropOptional = 2,
		adPropRead = 512,
		adPropWrite = 1024,
	}
}
