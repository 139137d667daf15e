using Ralvatix.Clients.WebServiceClient.Resources;

namespace Ralvatix.Clients.WebServiceClient
{
    #region Enumerations

    /// <summary>
    /// Defines error severity of an error status message.
    /// </summary>
    public enum WebSvcErrorSeverity
    {
        /// <summary>
        /// Success is the zero default, so a severity left unset reads as success.
        /// </summary>
        [LDisplayName("SeveritySuccess")]
        Success,

        [LDisplayName("SeverityInformation")]
        Information,

        [LDisplayName("SeverityWarning")]
        Warning,

        [LDisplayName("SeverityError")]
        Error
    }

    #endregion Enumerations
}
