/*
 * Supplies localized text for WideTrack service result codes through one shared instance. The
 * private constructor runs once, from the static Instance field, and fills a static map from each
 * WtWebSvcErrorCode constant to the matching WtWebErrors resource string. The indexer asks the
 * base WebSvcErrors first, falls back to that map, and then to a generic unknown-error string.
 * GetFacilityName derives a facility display name from bits of the code.
 */
using System.Collections.Generic;

using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Errors
{
    internal class WtWebSvcErrors : WebSvcErrors, IWebSvcWin32ErrorProvider
    {
        /// <summary>
        /// Message strings are read from the resources once, here, under the resource culture in
        /// effect when the type is first initialized; later culture changes do not alter the stored
        /// text. A second instance would repeat each Add on the shared static map and throw on the
        /// duplicate keys.
        /// </summary>
        private WtWebSvcErrors()
        {
            m_Map.Add(WtWebSvcErrorCode.WTWS_S_NOERROR, WtWebErrors.WTWS_S_NOERROR);
            m_Map.Add(WtWebSvcErrorCode.WTWS_I_QUERYPARTIALLY, WtWebErrors.WTWS_I_QUERYPARTIALLY);
            m_Map.Add(WtWebSvcErrorCode.WTWS_I_TAGPATHNOEXIST, WtWebErrors.WTWS_I_TAGPATHNOEXIST);

            m_Map.Add(WtWebSvcErrorCode.WTWS_E_INVALIDPARAMS, WtWebErrors.WTWS_E_INVALIDPARAMS);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_OUTOFMEMORY, WtWebErrors.WTWS_E_OUTOFMEMORY);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_NOTAGINPROJECT, WtWebErrors.WTWS_E_NOTAGINPROJECT);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_NODEIDNOEXIST, WtWebErrors.WTWS_E_NODEIDNOEXIST);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_TAGIDNOEXIST, WtWebErrors.WTWS_E_TAGIDNOEXIST);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_CONNECT_TO_WIDETRACKSERVER, WtWebErrors.WTWS_E_CONNECT_TO_WIDETRACKSERVER);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_TRIALPERIOD_END, WtWebErrors.WTWS_E_TRIALPERIOD_END);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_EXPIRATIONDATE_END, WtWebErrors.WTWS_E_EXPIRATIONDATE_END);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_INVALID_HARDWAREKEY, WtWebErrors.WTWS_E_INVALID_HARDWAREKEY);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_INVALID_COUNT_POINTS, WtWebErrors.WTWS_E_INVALID_COUNT_POINTS);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_UNEXPECTED_ERROR, WtWebErrors.WTWS_E_UNEXPECTED_ERROR);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_UNEXPECTED_SURVEYMODULE, WtWebErrors.WTWS_E_UNEXPECTED_SURVEYMODULE);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_TAGCOUNTMISMATCH, WtWebErrors.WTWS_E_TAGCOUNTMISMATCH);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_QUALITY_IS_BAD, WtWebErrors.WTWS_E_QUALITY_IS_BAD);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_TAGVALUE_IS_NULL, WtWebErrors.WTWS_E_TAGVALUE_IS_NULL);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_ATTRIBUTEVALUE_IS_NULL, WtWebErrors.WTWS_E_ATTRIBUTEVALUE_IS_NULL);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_NOTAG_IN_RESULT, WtWebErrors.WTWS_E_NOTAG_IN_RESULT);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_IS_READONLY, WtWebErrors.WTWS_E_IS_READONLY);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_ATTRIBUTE_IS_NOTEXIST, WtWebErrors.WTWS_E_ATTRIBUTE_IS_NOTEXIST);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_UNEXPECTED_WRITE, WtWebErrors.WTWS_E_UNEXPECTED_WRITE);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_NOALGORITHMINPROJECT, WtWebErrors.WTWS_E_NOALGORITHMINPROJECT);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_NOTAGIDS, WtWebErrors.WTWS_E_NOTAGIDS);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_NO_IMPLEMENTED, WtWebErrors.WTWS_E_NO_IMPLEMENTED);

            m_Map.Add(WtWebSvcErrorCode.WTWS_E_ATTRIBUTE_IN_RESULT_MISSING, WtWebErrors.WTWS_E_ATTRIBUTE_IN_RESULT_MISSING);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_PROJECTSTATE_ACCESS_DENIED, WtWebErrors.WTWS_E_PROJECTSTATE_ACCESS_DENIED);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_INTERRUPT_QUERYBYUSER, WtWebErrors.WTWS_E_INTERRUPT_QUERYBYUSER);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_CONNECT_TO_PPD, WtWebErrors.WTWS_E_CONNECT_TO_PPD);
            m_Map.Add(WtWebSvcErrorCode.WTWS_E_TAG_NOCONTAINS_ATTRIBUTE, WtWebErrors.WTWS_E_TAG_NOCONTAINS_ATTRIBUTE);

            m_Map.Add(WtWebSvcErrorCode.WTWS_E_INVALID_LICENSEPARAMS, WtWebErrors.WTWS_E_INVALID_LICENSEPARAMS);

            m_Map.Add(WtWebSvcErrorCode.WTWS_E_COMMON, WtWebErrors.WTWS_E_COMMON);
        }

        #region Overrides of WebSvcErrors

        public override string this[int errorId]
        {
            get
            {
                // A non-empty message from the base class takes precedence over this map for the
                // same id.
                string error = base[errorId];
                if (!string.IsNullOrEmpty(error))
                {
                    return error;
                }

                // Ids known to neither the base class nor the map yield Strings.UnknownError
                // rather than null.
                return !m_Map.TryGetValue(errorId, out error)
                           ? Strings.UnknownError
                           : error;
            }
        }

        public override string GetFacilityName(int errorId)
        {
            // Right shift on a negative int fills with sign bits, so the mask keeps only bits
            // 16–27. Example: WTWS_E_TAGIDNOEXIST, 0xE001000D, shifted by 16 gives 0xFFFFE001, and
            // the mask leaves 0x001; WTWS_E_COMMON (-1) gives 0xFFF. The result is cast to
            // WebSvcErrorFacility whether or not a member with that value is defined.
            return
                TypeUtilities.GetEnumValueDisplayName((WebSvcErrorFacility) ((errorId >> 16) & 0x0FFF),
                                                      typeof(WebSvcErrorFacility));
        }

        #endregion

        #region Non-public interface

        /// <summary>
        /// Static initializers run in text order, so this map exists before Instance's constructor
        /// fills it; moving Instance above this line would leave m_Map null there. 16 is only the
        /// starting capacity, and the constructor adds 33 entries.
        /// </summary>
        private static readonly IDictionary<int, string> m_Map = new Dictionary<int, string>(16);

        #endregion

        public static readonly WtWebSvcErrors Instance = new WtWebSvcErrors();
    }
}
