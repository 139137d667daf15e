/*
 * Keyed collection of operations looked up by NativeName. Adding a second operation with a name
 * that is already present throws, because KeyedCollection requires unique keys.
 */
using System.Collections.ObjectModel;


namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Collection of <see cref="WebServiceOperationInfo"/> indexed by <see cref="WebServiceOperationInfo.NativeName"/>
    /// </summary>
    public class WebServiceOperationInfoCollection : KeyedCollection<string, WebServiceOperationInfo>
    {
        #region ==[ KeyedCollection ]======================================

        protected override string GetKeyForItem(WebServiceOperationInfo webOperationInfo)
        {
            return webOperationInfo.NativeName;
        }
        #endregion
    }
}
