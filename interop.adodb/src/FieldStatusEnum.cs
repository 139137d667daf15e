/*
 * Lists field status codes: 0 to 26 are single codes, with 1 and 14 unused, and the pending values
 * are separate powers of two starting at 65536.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace interop.adodb
{
[Guid("0000057E-0000-0010-8000-00AA006D2EA4")]
public enum FieldStatusEnum
{
  /// <summary>
  /// adFieldOK is zero, so it cannot be tested with a bitwise AND; compare for equality instead.
  /// </summary>
  adFieldOK = 0,
  adFieldCantConvertValue = 2,
  adFieldIsNull = 3,
  adFieldTruncated = 4,
  adFieldSignMismatch = 5,
  adFieldDataOverflow = 6,
  adFieldCantCreate = 7,
  adFieldUnavailable = 8,
  adFieldPermissionDenied = 9,
  adFieldIntegrityViolation = 10, // 0x0000000A
  adFieldSchemaViolation = 11, // 0x0000000B
  adFieldBadStatus = 12, // 0x0000000C
  adFieldDefault = 13, // 0x0000000D
  adFieldIgnore = 15, // 0x0000000F
  adFieldDoesNotExist = 16, // 0x00000010
  adFieldInvalidURL = 17, // 0x00000011
  adFieldResourceLocked = 18, // 0x00000012
  adFieldResourceExists = 19, // 0x00000013
  adFieldCannotComplete = 20, // 0x00000014
  adFieldVolumeNotFound = 21, // 0x00000015
  adFieldOutOfSpace = 22, // 0x00000016
  adFieldCannotDeleteSource = 23, // 0x00000017
  adFieldReadOnly = 24, // 0x00000018
  adFieldResourceOutOfScope = 25, // 0x00000019
  adFieldAlreadyExists = 26, // 0x0000001A
  /// <summary>
  /// These bits lie above the 0 to 26 range, so a combined value splits cleanly, e.g. 65536 | 3 =
  /// 65539 and 65539 &amp; 0xFFFF = 3.
  /// </summary>
  adFieldPendingInsert = 65536, // 0x00010000
  adFieldPendingDelete = 131072, // 0x00020000
  adFieldPendingChange = 262144, // 0x00040000
  adFieldPendingUnknown = 524288, // 0x00080000
  adFieldPendingUnknownDelete = 1048576, // 0x00100000
}
}
