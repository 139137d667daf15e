/*
 * Maps numeric OPC result codes to resource message strings. A static constructor fills one shared
 * dictionary once, before the class is first used. Each key is the code's unsigned 32-bit value
 * held as an Int64. GetOPCErrorDescriprion reinterprets a signed int code the same way and looks
 * it up. The table holds both failure and success codes.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Clients.OPCClient
{
	/// <summary>
	/// Defines error values and convert them to human-readable firmat.
	/// </summary>
	public class OPCErrors
	{
		/// <summary>
		/// Stores messages for all error constants
		/// </summary>
        private static Dictionary<Int64, string> dicErrors;

		/// <summary>
		/// Entries are added with Add, so a duplicated key throws here. That surfaces as a
		/// TypeInitializationException on every later use of the class, so each new code must be
		/// distinct.
		/// </summary>
		static OPCErrors()
		{
			// Failure codes with the top bit set, such as 3221487617, stay positive as Int64 keys.
			// The capacity of 10 is only a starting size; the dictionary grows as entries are
			// added.
			dicErrors = new Dictionary<Int64, string>(10);

			//OPC DA errors
			dicErrors.Add(3221487617,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDHANDLE);
			dicErrors.Add(3221487620,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_BADTYPE);
			dicErrors.Add(3221487621,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_PUBLIC);
			dicErrors.Add(3221487622,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_BADRIGHTS);
			dicErrors.Add(3221487623,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_UNKNOWNITEMID);
			dicErrors.Add(3221487624,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDITEMID);
			dicErrors.Add(3221487625,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDFILTER);
			dicErrors.Add(3221487626,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_UNKNOWNPATH);
			dicErrors.Add(3221487627,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_RANGE);
			dicErrors.Add(3221487628,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_DUPLICATENAME);

			//Success codes
			dicErrors.Add(262157,		Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_UNSUPPORTEDRATE);
			dicErrors.Add(262158,		Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_CLAMP);
			dicErrors.Add(262159,		Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_INUSE);

			dicErrors.Add(3221487632,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDCONFIGFILE);
			dicErrors.Add(3221487633,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_NOTFOUND);

			dicErrors.Add(3221488131,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALID_PID);

			dicErrors.Add(3221488640,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_DEADBANDNOTSET);
			dicErrors.Add(3221488641,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_DEADBANDNOTSUPPORTED);
			dicErrors.Add(3221488642,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_NOBUFFERING);
			dicErrors.Add(3221488643,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDCONTINUATIONPOINT);

			dicErrors.Add(263172,		Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_DATAQUEUEOVERFLOW);

			dicErrors.Add(3221488645,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_RATENOTSET);
			dicErrors.Add(3221488646,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_NOTSUPPORTED);	

			dicErrors.Add(3221488647,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPCCPX_E_TYPE_CHANGED);
			dicErrors.Add(3221488648,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPCCPX_E_FILTER_DUPLICATE);
			dicErrors.Add(3221488649,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPCCPX_E_FILTER_INVALID);
			dicErrors.Add(3221488650,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPCCPX_E_FILTER_ERROR);

			dicErrors.Add(263179,		Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPCCPX_S_FILTER_NO_DATA);

			//Condition codes
			dicErrors.Add((UInt32)0X00040600,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_ALREADYACKED);
			// These small hex literals are ints; the (UInt32) cast leaves their value unchanged,
			// and they widen to the same Int64 key a decimal literal would give.
			dicErrors.Add((UInt32)0X00040601,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_INVALIDBUFFERTIME);
			dicErrors.Add((UInt32)0X00040602,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_INVALIDMAXSIZE);
			dicErrors.Add((UInt32)0X00040603,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_INVALIDKEEPALIVETIME);

			// Hex literals above int.MaxValue, such as 0xC0040604, already have type uint, so
			// these keys are positive like the decimal ones above.
			dicErrors.Add((UInt32)0xC0040604,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDTIME);
			dicErrors.Add((UInt32)0xC0040605,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_BUSY);
			dicErrors.Add((UInt32)0xC0040606,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_NOINFO);

			dicErrors.Add((UInt32)0xC0041001,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_MAXEXCEEDED);

			dicErrors.Add(0x40041002,			Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_NODATA);
			dicErrors.Add(0x40041003,			Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_MOREDATA);
			dicErrors.Add((UInt32)0xC0041004,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDAGGREGATE);

			dicErrors.Add(0x40041005,			Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_CURRENTVALUE);
			dicErrors.Add(0x40041006,			Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_EXTRADATA);
			dicErrors.Add((UInt32)0x80041007,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_W_NOFILTER);
			dicErrors.Add((UInt32)0xC0041008,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_UNKNOWNATTRID);
			dicErrors.Add((UInt32)0xC0041009,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_NOT_AVAIL);

			dicErrors.Add((UInt32)0xC004100A,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDDATATYPE);
			dicErrors.Add((UInt32)0xC004100B,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_DATAEXISTS);
			dicErrors.Add((UInt32)0xC004100C,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_INVALIDATTRID);
			dicErrors.Add((UInt32)0xC004100D,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_NODATAEXISTS);
			dicErrors.Add(0x4004100E,			Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_INSERTED);
			dicErrors.Add(0x4004100F,			Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_REPLACED);

			dicErrors.Add((UInt32)0xC0040301,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_PRIVATE_ACTIVE);
			dicErrors.Add((UInt32)0xC0040302,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_E_LOW_IMPERS_LEVEL);
			dicErrors.Add((UInt32)0x00040303,	Ralvatix.Clients.OPCClient.Resources.OPCErrors.OPC_S_LOW_AUTHN_LEVEL);
		}

		/// <summary>
		/// Returns the message for errCode, or null when the code has no entry. Example: an int of
		/// -1073479679 becomes 3221487617 after the UInt32 cast, the first key in the table, while
		/// 262157 passes through unchanged. The table is static, but this is an instance method, so
		/// callers need an OPCErrors object.
		/// </summary>
		public string GetOPCErrorDescriprion(int errCode)
		{
			string errObj;

			// Casting to UInt32 first reinterprets the sign bit instead of sign-extending;
			// widening the int straight to Int64 would keep it negative and miss every failure
			// key.
			UInt64 unsignedErrCode = (UInt32)errCode;
			// The bool result is ignored because errObj is set to null on a miss, which is then
			// returned.
			dicErrors.TryGetValue((Int64)unsignedErrCode, out errObj);
			return errObj;
		}
	}
}
