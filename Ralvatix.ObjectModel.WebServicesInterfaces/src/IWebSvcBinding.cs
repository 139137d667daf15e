namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service binding interface
    /// </summary>
    public interface IWebSvcBinding:
        INamed,
        INativeNamed
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            // This Guid keys the binding in both service and common binding collections.
            get;
        }

        #endregion
    }
}
