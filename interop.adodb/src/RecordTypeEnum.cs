/*
 * Classifies a record as simple, a collection or a structured document, using the values 0 to 2.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	[Guid("0000057D-0000-0010-8000-00AA006D2EA4")]
	public enum RecordTypeEnum
	{
		adSimpleRecord = 0,
		adCollectionRecord = 1,
		adStructDoc = 2,
	}
}
