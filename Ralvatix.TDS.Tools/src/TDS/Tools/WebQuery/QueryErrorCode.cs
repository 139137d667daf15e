/*
 * Numeric result codes for web queries; unchecked casts let hex constants above int.MaxValue be
 * stored as negative int values.
 */
namespace Ralvatix.TDS.Tools.WebQuery
{
    public enum QueryErrorCode
    {
        ERROR_SUCCESS = 0,
        /// <summary>
        /// As int, only ERROR_SUCCESS and this code are non-negative.
        /// </summary>
        NOT_ALL_SUCCESS = unchecked((int)0x6000000A),
        ERROR_NO_TAG_IN_PROJECT = unchecked((int)0xE00A0003),
        /// <summary>
        /// The codes below run consecutively from this base plus 1 up to plus 0x12; a repeated
        /// value would give two names to one number.
        /// </summary>
        ERROR_BASE_CODE = unchecked((int)0xE0020000),
        ERROR_BASE_CODE_SURVEY_MODULE = unchecked((int)0xE0020001),
        ERROR_RESULT_COUNT_NOT_EQUALS_TAG_COUNT = unchecked((int)0xE0020002),
        ERROR_QUALITY_IS_BAD = unchecked((int)0xE0020003),
        ERROR_VALUE_IS_NULL = unchecked((int)0xE0020004),
        ERROR_ATTRIBUTE_VALUE_IS_NULL = unchecked((int)0xE0020005),
        ERROR_NO_TAG_IN_RESULT = unchecked((int)0xE0020006),
        ERROR_IS_READ_ONLY = unchecked((int)0xE0020007),
        ERROR_ATTRIBUTE_IS_NOT_EXIST = unchecked((int)0xE0020008),
        ERROR_WRITE_BASE = unchecked((int)0xE0020009),
        ERROR_NO_ALGORITHM = unchecked((int)0xE002000A),
        ERROR_NO_TAGS_IDS = unchecked((int)0xE002000B),
        ERROR_ATTRIBUTE_NOT_IMPLEMENTED = unchecked((int)0xE002000C),
        ERROR_NOT_ATTRIBUTE_IN_RESULT = unchecked((int)0xE002000D),
        ERROR_STATE_PROJECT_ACCESS_DENIED = unchecked((int)0xE002000E),
        ERROR_INTERRUPT_QUERY_BY_USER = unchecked((int)0xE002000F),
        ERROR_CONNECT_TO_PPD = unchecked((int)0xE0020010),
        ERROR_TAG_NO_CONTAINS_ATTRIBUTE = unchecked((int)0xE0020011),
        ERROR_EXPIRE_LICENSE_BY_PARAM = unchecked((int)0xE0020012),
        /// <summary>
        /// Unchecked, 0xFFFFFFFF becomes -1.
        /// </summary>
        ERROR_COMMON = unchecked((int)0xFFFFFFFF),
    }
}
