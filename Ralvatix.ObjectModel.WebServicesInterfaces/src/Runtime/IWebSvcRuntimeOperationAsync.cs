namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// WSDL runtime asynchronous operation interface
    /// </summary>
    public interface IWebSvcRuntimeOperationAsync :
        IWebSvcRuntimeOperation,
        IWebSvcOperation,
        INamed,
        INativeNamed
    {
        #region Methods

        /// <summary>
        /// ExecuteSync
        /// </summary>
        /// <param name="error">Eventual error</param>
        /// <returns>True if succeeded</returns>
        bool ExecuteSync(out Exception error);

        /// <summary>
        /// ExecuteAsync
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="error">Eventual error</param>
        /// <returns>True if succeeded</returns>
        bool ExecuteAsync(object context, out Exception error);

        /// <summary>
        /// ExecuteAsyncCancel
        /// </summary>
        /// <returns>True if succeeded</returns>
        bool ExecuteAsyncCancel();

        #endregion
    }
}
