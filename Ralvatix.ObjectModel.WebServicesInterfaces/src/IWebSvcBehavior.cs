namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;

    /// <summary>
    /// Web service behavior interface
    /// </summary>
    public interface IWebSvcBehavior:
        INamed
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            // This identifier is what collections use for lookup by Guid.
            get;
        }

        /// <summary>
        /// Elements
        /// </summary>
        IWebSvcBehaviorElementCollection Elements
        {
            get;
        }

        #endregion
    }
}
