/*
 * Orders parameter infos by ascending Position, so a return entry at -1 comes before an input at
 * 0. Equal positions compare as 0. Both arguments must be non-null, because both are dereferenced.
 */
using System.Collections.Generic;


namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Compare two <see cref="WebServiceParameterInfo"/> by position.
    /// </summary>
    /// <seealso cref="WebServiceParameterInfo.Position"/>
    class WebServiceParameterInfoComparer : IComparer<WebServiceParameterInfo>
    {
        #region ==[ IComparer ]============================================

        public int Compare(WebServiceParameterInfo first, WebServiceParameterInfo second)
        {
            #region Logic

            // Comparing the positions instead of subtracting them keeps the result to -1, 0 or 1
            // for any int values.
            if (first.Position != second.Position)
            {
                if (first.Position < second.Position)
                    return -1;
                else
                    return 1;
            }
            else
                return 0;
            #endregion

        }
        #endregion
        
    }
}
