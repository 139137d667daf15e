namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// WSDL runtime operation interface
    /// </summary>
    public interface IWebSvcRuntimeOperation :
        IWebSvcOperation,
        INamed,
        INativeNamed
    {
        #region Properties

        /// <summary>
        /// Parameters
        /// </summary>
        new IWebSvcRuntimeParameterCollection Parameters
        {
            // This hides the base Parameters and adds settable values.
            get;
        }

        /// <summary>
        /// Flag indicating if operation is executed
        /// </summary>
        bool IsBusy
        {
            // IsBusy is true while an execution is in progress.
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Execute the operation
        /// </summary>
        void Execute();

        /// <summary>
        /// ExecuteBackground
        /// </summary>
        void ExecuteBackground();

        #endregion
    }
}
