/*
 * Carries a web service I/O failure as an Exception together with the service it came from, which
 * may be null.
 */
using System;

using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces.Resources;

namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    //*****************************************************************************
    /// <summary>
    /// Аргументы для перехвата ошибки Web службы.
    /// </summary>
    public class WebSvcIOErrorEventArgs : EventArgs
    {
        private Exception m_ExceptionInfo;
        private IWebSvcService m_Service;

        public WebSvcIOErrorEventArgs(string message, IWebSvcService service)
        {
            // The message must be non-empty and becomes a plain Exception with no inner exception.
            Constraints.CheckNotNullOrEmpty(message, "message");
            m_ExceptionInfo = new Exception(message);
            m_Service = service;
        }

        public WebSvcIOErrorEventArgs(Exception exc, IWebSvcService service)
        {
            Constraints.CheckNotNull(exc, "exception");
            // Wraps the given exception as the inner exception under a localized WebSvcIOError
            // message naming the service, or the WebSvcManager text when service is null.
            m_ExceptionInfo = new Exception(StringUtilities.FormatString(Strings.WebSvcIOError,
                service != null ? service.Name : Strings.WebSvcManager), exc);
            m_Service = service;
        }

        public Exception ExceptionInfo { get { return m_ExceptionInfo; } }

        /// <summary>
        /// Source service of request with exception.
        /// </summary>
        public IWebSvcService Service { get { return m_Service; } }
    }
}
