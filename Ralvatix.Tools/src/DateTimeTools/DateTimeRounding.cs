using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.DateTimeTools
{
    /// <summary>
    /// Округление
    /// </summary>
    [Serializable]
    public enum DateTimeRounding
    {
        /// <summary>
        /// От начала
        /// </summary>
        [LDisplayName("DateTimeRoundingFromBegin")]
        FromBegin = 0,

        /// <summary>
        /// С конца
        /// </summary>
        [LDisplayName("DateTimeRoundingFromEnd")]
        FromEnd = 1,

        /// <summary>
        /// Не округлять
        /// </summary>
        [LDisplayName("DateTimeRoundingNone")]
        None = 2,
    }

}
