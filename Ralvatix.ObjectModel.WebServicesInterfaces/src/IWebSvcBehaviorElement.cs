namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;

    /// <summary>
    /// Web service behavior element interface
    /// </summary>
    public interface IWebSvcBehaviorElement:
        INamed
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            // This identifier is used by the element collection's Guid indexer.
            get;
        }

        #endregion
    }
}
