/*
 * Declares the integer result codes of the WideTrack web service as constants: 0 for success, 0x6…
 * values for informational results, and 0xE… or 0xFFFFFFFF values for errors. WtWebSvcErrors maps
 * each of them to a localized message and reads bits 16–27 of a code as its facility.
 */
namespace Ralvatix.ObjectModel.WebServiceWideTrack.Errors
{
    /// <summary>
    /// Values must stay unique: WtWebSvcErrors adds every one as a dictionary key with Add, and a
    /// duplicate would throw while that class is being initialized.
    /// </summary>
    public class WtWebSvcErrorCode
    {
        //--- success and warnings
        public const int WTWS_S_NOERROR = 0;
        public const int WTWS_I_QUERYPARTIALLY = unchecked((int)0x6000000A);
        public const int WTWS_I_TAGPATHNOEXIST = unchecked((int)0x6001000E);
        //--- common errors
        public const int WTWS_E_INVALIDPARAMS = unchecked((int)0xE000000B);
        public const int WTWS_E_OUTOFMEMORY = unchecked((int)0xE000FFFF);
        public const int WTWS_E_NOTAGINPROJECT = unchecked((int)0xE0010003);
        public const int WTWS_E_NODEIDNOEXIST = unchecked((int)0xE001000C);
        public const int WTWS_E_TAGIDNOEXIST = unchecked((int)0xE001000D);
        public const int WTWS_E_CONNECT_TO_WIDETRACKSERVER = unchecked((int)0xE001000E);
        public const int WTWS_E_TRIALPERIOD_END = unchecked((int)0xE001000F);
        public const int WTWS_E_EXPIRATIONDATE_END = unchecked((int)0xE0010010);
        public const int WTWS_E_INVALID_HARDWAREKEY = unchecked((int)0xE0010011);
        public const int WTWS_E_INVALID_COUNT_POINTS = unchecked((int)0xE0010012);
        public const int WTWS_E_UNEXPECTED_ERROR = unchecked((int)0xE0020000);
        public const int WTWS_E_UNEXPECTED_SURVEYMODULE = unchecked((int)0xE0020001);
        public const int WTWS_E_TAGCOUNTMISMATCH = unchecked((int)0xE0020002);
        public const int WTWS_E_QUALITY_IS_BAD = unchecked((int)0xE0020003);
        public const int WTWS_E_TAGVALUE_IS_NULL = unchecked((int)0xE0020004);
        public const int WTWS_E_ATTRIBUTEVALUE_IS_NULL = unchecked((int)0xE0020005);
        public const int WTWS_E_NOTAG_IN_RESULT = unchecked((int)0xE0020006);
        public const int WTWS_E_IS_READONLY = unchecked((int)0xE0020007);
        public const int WTWS_E_ATTRIBUTE_IS_NOTEXIST = unchecked((int)0xE0020008);
        public const int WTWS_E_UNEXPECTED_WRITE = unchecked((int)0xE0020009);
        public const int WTWS_E_NOALGORITHMINPROJECT = unchecked((int)0xE002000A);
        public const int WTWS_E_NOTAGIDS = unchecked((int)0xE002000B);
        public const int WTWS_E_NO_IMPLEMENTED = unchecked((int)0xE002000C);
        public const int WTWS_E_ATTRIBUTE_IN_RESULT_MISSING = unchecked((int)0xE002000D);
        public const int WTWS_E_PROJECTSTATE_ACCESS_DENIED = unchecked((int)0xE002000E);
        public const int WTWS_E_INTERRUPT_QUERYBYUSER = unchecked((int)0xE002000F);
        public const int WTWS_E_CONNECT_TO_PPD = unchecked((int)0xE0020010);
        public const int WTWS_E_TAG_NOCONTAINS_ATTRIBUTE = unchecked((int)0xE0020011);

        public const int WTWS_E_INVALID_LICENSEPARAMS = unchecked((int)0xE0020012);

        /// <summary>
        /// 0xFFFFFFFF reinterpreted as int is -1.
        /// </summary>
        public const int WTWS_E_COMMON = unchecked((int)0xFFFFFFFF);
    }
}
