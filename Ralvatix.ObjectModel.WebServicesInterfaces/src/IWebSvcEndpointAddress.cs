namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    /// <summary>
    /// Web service endpoint address interface
    /// </summary>
    public interface IWebSvcEndpointAddress
    {
        #region Properties

        /// <summary>
        /// Message address
        /// </summary>
        string MessageAddress {get;}

        #endregion
    }
}
