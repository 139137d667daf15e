namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service operation interface
    /// </summary>
    public interface IWebSvcOperation:
        INamed,
        INativeNamed
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            get;
        }

        /// <summary>
        /// Asynchronous
        /// </summary>
        bool IsAsyncSupported
        {
            // This reports whether the operation supports asynchronous calls.
            get;
        }

        /// <summary>
        /// One way
        /// </summary>
        bool IsOneWay
        {
            // A one-way operation returns no reply.
            get;
        }
        
        /// <summary>
        /// Parameters
        /// </summary>
        IWebSvcParameterCollection Parameters
        {
            // The parameters are split into input, output and return views.
            get;
        }

        #endregion
    }
}
