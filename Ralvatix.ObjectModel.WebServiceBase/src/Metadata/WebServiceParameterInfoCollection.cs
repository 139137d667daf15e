/*
 * Keyed collection of parameters looked up by NativeName that can also return a copy ordered by
 * Position. Because keys must be unique, a duplicate parameter name makes Add throw.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Collection of <see cref="WebServiceParameterInfo"/> indexed by <see cref="WebServiceParameterInfo.NativeName"/>
    /// </summary>
    public class WebServiceParameterInfoCollection : KeyedCollection<string, WebServiceParameterInfo>
    {
        #region ==[ Extended methods ]=====================================

        /// <summary>
        /// Is sorted collection by <see cref="WebServiceParameterInfo.Position"/>.
        /// </summary>
        /// <returns>New sorted list</returns>
        public IList<WebServiceParameterInfo> ToSortedByPositionList()
        {
            // The items are copied first, so sorting never reorders the collection itself.
            List<WebServiceParameterInfo> list = base.Items.ToList();
            // The return entry at -1 sorts before the inputs at 0, 1 and so on. List.Sort is
            // unstable, so entries with equal positions may come out in any order.
            list.Sort(new WebServiceParameterInfoComparer());
            return list;
        }
        #endregion

        #region ==[ KeyedCollection ]======================================
        
        protected override string GetKeyForItem(WebServiceParameterInfo webParameterInfo)
        {
            return webParameterInfo.NativeName;
        }
        #endregion
    }
}
