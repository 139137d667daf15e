/*
 * Names the facility part of an error code; each member shows a localized text, looked up through
 * LDisplayName by the key given.
 */
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Errors
{
	/// <summary>
	/// Source of an error code: bits 16-27 of the code.
	/// </summary>
	public enum WebSvcErrorFacility
	{
		[LDisplayName("ErrorFacilityNone")]
		None = 0,

		[LDisplayName("ErrorFacilityWideTrack")]
		WideTrack = 1,

		[LDisplayName("ErrorFacilityWebService")]
		WebService = 2,

		[LDisplayName("ErrorFacilityDatabase")]
		Database = 3,

		[LDisplayName("ErrorFacilityOpc")]
		Opc = 4,

		[LDisplayName("ErrorFacilityOpcDa")]
		OpcDa = 5,

		[LDisplayName("ErrorFacilityOpcHda")]
		OpcHda = 6,

		[LDisplayName("ErrorFacilityRalvatix2000")]
		Ralvatix2000 = 7,

		[LDisplayName("ErrorFacilitySqlKeeper")]
		SqlKeeper = 8,

		/// <summary>
		/// 0x0FFF is the largest 12-bit value, so it sets every bit of the 16-27 field.
		/// </summary>
		[LDisplayName("ErrorFacilityOther")]
		Other = 0x0FFF
	}
}
