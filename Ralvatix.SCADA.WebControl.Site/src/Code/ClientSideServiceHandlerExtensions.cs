using Ralvatix.SCADA.WebControl.Lib;

using System;
using System.Configuration;

using System.Web;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Provides extension method for object of class <see cref="Ralvatix.SCADA.WebControl.Lib.ClientSideServiceHandler"/>.
    /// </summary>
    public static class ClientSideServiceHandlerExtensions
    {
        /// <summary>
        /// Gets service handler from session or creates new one.
        /// </summary>
        /// <param name="handler">Handler to use for service handler retrieving.</param>
        /// <returns>Retrieved from session or created new service handler.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="handler" /> is null or empty.</exception>
        /// <exception cref="ConfigurationException">Configuration name is null or empty for specified type code.</exception>
        public static ApplicationServerServiceHandler GetServiceHandler(this ClientSideServiceHandler handler)
        {
            // Checked here so a null handler fails before HttpContext.Current is touched.
            ConstraintUtilities.NotNull(handler, "handler");

            // The session entry is keyed by project name and service type code, so handlers for
            // different projects in one session stay apart. This requires a current HttpContext
            // with session state enabled.
            return HttpContext.Current.Session.GetServiceHandler(handler.ProjectName, handler.ServiceTypeCode);
        }

        /// <summary>
        /// Resets service handler.
        /// </summary>
        /// <param name="handler">Handler to use for service reseting.</param>
        /// <exception cref="ArgumentNullException"><paramref name="handler" /> is null or empty.</exception>
        /// <exception cref="ConfigurationException">Configuration name is null or empty for specified type code.</exception>
        public static void ResetServiceHandler(this ClientSideServiceHandler handler)
        {
            // Same argument check as GetServiceHandler.
            ConstraintUtilities.NotNull(handler, "handler");

            // Uses the same key pair as GetServiceHandler, so the next GetServiceHandler call for
            // this project and type gets a new handler.
            HttpContext.Current.Session.ResetServiceHandler(handler.ProjectName, handler.ServiceTypeCode);
        }
    }
}
