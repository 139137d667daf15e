/*
 * Caches, per session, remoting connections to application server processes and the service
 * handlers obtained from them. GetServerProcess connects once per project and keeps the proxy
 * under a "ServerProcess_" key. GetServiceHandler uses that process to fetch a handler for a
 * service type and keeps it under a project-and-type key, reconnecting and retrying when fetching
 * fails. The two Reset methods only drop cached entries so the next Get rebuilds them, and
 * dropping the process leaves handlers already cached from it.
 */
using System.Runtime.Remoting;
using System.Web.SessionState;
using Ralvatix.SCADA.WebControl.Lib;
using System.Threading;
using System;
using System.Diagnostics;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Extension methods for the <see cref="HttpSessionState"/> class.
    /// </summary>
    public static class WebSessionExtensions
    {

        /// <summary>
        /// With a 5000 ms pause after each failure, five failing attempts block the request for at
        /// least 25 seconds.
        /// </summary>
        private const int MaxOperationAttempts = 5;
        private const int AttemptTimeout = 5000;

        /// <summary>
        /// Gets the service handler.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        public static ApplicationServerServiceHandler GetServiceHandler(this HttpSessionState session, string projectName, Guid serviceTypeId)
        {
            ConstraintUtilities.NotNull(session, nameof(session));

            // For project "Plant1" the key is "Plant1_" followed by the GUID in its hyphenated
            // text form.
            var handlerKey = GetHandlerKey(projectName, serviceTypeId);
            var result = session[handlerKey] as ApplicationServerServiceHandler;
            if (result == null)
            {
	            IApplicationServerProcess process = session.GetServerProcess(projectName);
                if (process != null)
                {
                    try
                    {
                        // The loop stops at the first non-null handler; if every attempt returns
                        // null, result stays null.
                        for (int i = 0; i < MaxOperationAttempts; i++)
                        {
                            try
                            {
                                result = process.GetServiceHandler(serviceTypeId);
                                if (result != null)
                                    break;
                            }
                            catch (Exception ex)
                            {
                                // After a failure the cached process is dropped and reconnected,
                                // so the next attempt uses a new proxy for the same project.
                                Thread.Sleep(AttemptTimeout);
                                session.ResetServerProcess(projectName);
                                Trace.TraceError("{0}", ex.Message);
                                process = session.GetServerProcess(projectName);
                            }
                        }
                    }
                    catch (WebControlSessionExpiredException)
                    {
                        // An expired session is passed to the caller unchanged instead of being
                        // retried.
                        throw;
                    }
                    catch (Exception)
                    {
                        // Reached when code in the retry handling itself throws; one last fetch is
                        // made on the process last obtained, and any exception from it propagates.
                        session.ResetServerProcess(projectName);
                        result = process.GetServiceHandler(serviceTypeId);
                    }
                }
                // A null result is stored too, so the next call finds no handler and goes through
                // the fetch again.
                session[handlerKey] = result;
            }
            return result;
        }


        /// <summary>
        /// Resets the service handler.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="serviceTypeId">The service type id.</param>
        public static void ResetServiceHandler(this HttpSessionState session, string projectName, Guid serviceTypeId)
        {
            ConstraintUtilities.NotNull(session, nameof(session));
            var handlerKey = GetHandlerKey(projectName, serviceTypeId);
            // Only the handler entry is removed; the cached server process stays.
            session.Remove(handlerKey);    
        }

        /// <summary>
        /// Gets the server process.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="projectName">Name of the project.</param>
        public static IApplicationServerProcess GetServerProcess(this HttpSessionState session, string projectName)
        {
            ConstraintUtilities.NotNull(session, nameof(session));
            ConstraintUtilities.NotNullOrEmpty(projectName, nameof(projectName));

            var serverProcessKey = "ServerProcess_" + projectName;
            var result = session[serverProcessKey] as IApplicationServerProcess;
            if (result == null)
            {
                // The URL is looked up by project and session id, so each session gets its own
                // process connection.
                var serverProcessURL = WebControlApplication.ApplicationServer2.GetApplicationServerURL(projectName, session.SessionID);
                result = (IApplicationServerProcess)RemotingServices.Connect(typeof(IApplicationServerProcess), serverProcessURL);
                session[serverProcessKey] = result;
            }
            return result;
        }

        /// <summary>
        /// Resets the server process.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="projectName">Name of the project.</param>
        public static void ResetServerProcess(this HttpSessionState session, string projectName)
        {
            ConstraintUtilities.NotNull(session, nameof(session));
            ConstraintUtilities.NotNullOrEmpty(projectName, nameof(projectName));

            var serverProcessKey = "ServerProcess_" + projectName;
            // Handlers already cached from this process keep their own entries and stay in use
            // until reset separately.
            session.Remove(serverProcessKey);
        }

        private static string GetHandlerKey(string projectName, Guid serviceTypeId)
        {
            return projectName + "_" + serviceTypeId;
        }
    }
}
