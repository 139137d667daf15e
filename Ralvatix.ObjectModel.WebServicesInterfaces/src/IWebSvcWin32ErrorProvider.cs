namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System.Diagnostics;
    using Ralvatix.Clients.WebServiceClient;

    /// <summary>
    /// WSDL Win32 error provider
    /// </summary>
    public interface IWebSvcWin32ErrorProvider
    {
        #region Properties

        /// <summary>
        /// This[ErrorId]
        /// </summary>
        string this[int errorId]
        {
            // This indexer returns the message text for an error id.
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// GetSeverity
        /// </summary>
        /// <param name="errorId">Error Id</param>
        /// <returns>Severity</returns>
        WebSvcErrorSeverity GetSeverity(int errorId);

        /// <summary>
        /// GetSeverityName
        /// </summary>
        /// <param name="errorId">Error Id</param>
        /// <returns>Severity name</returns>
        string GetSeverityName(int errorId);

        /// <summary>
        /// GetFacilityName
        /// </summary>
        /// <param name="errorId">Error Id</param>
        /// <returns>Facility name</returns>
        string GetFacilityName(int errorId);

        /// <summary>
        /// IsSuceeded
        /// </summary>
        /// <param name="errorId">Error Id</param>
        /// <returns>True if succeeded</returns>
        bool IsSucceeded(int errorId);

        /// <summary>
        /// IsFailed
        /// </summary>
        /// <param name="errorId">Error Id</param>
        /// <returns>True if failed</returns>
        bool IsFailed(int errorId);

        /// <summary>
        /// GetTraceEventType
        /// </summary>
        /// <param name="errorId">Error Id</param>
        /// <returns>TraceEventType</returns>
        TraceEventType GetTraceEventType(int errorId);

        #endregion
    }
}
