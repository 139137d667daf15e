/*
 * Serves the parameters frame of an analytical chart presentation. Create checks the query string
 * and returns an initialized handler. GetParameters and SetParameters pass the current project,
 * item, tree, object and presentation values to the server-side handler. The type code is shared
 * with the presentation handler, which uses it to build the parameters frame.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Serves the parameters frame. Calls to the server use the same one-retry-after-reset pattern
    /// as the chart handler.
    /// </summary>
    public class AnalyticalChartParametersHandler : PresentationHandler
    {
        #region Fields
        private const string m_imageUrl = "Images/EnergyChart.ico";
        private const string m_presentationPageName = "AnalyticalChartParameters.aspx";
        #endregion // Fields

        #region Overriden Properties

        public override string ImageUrl
        {
            get { return m_imageUrl; }
        }

        public override Guid ServiceTypeCode
        {
            get { return SPresentationTypeCodeId; }
        }

        public override string PresentationPageName
        {
            get { return m_presentationPageName; }
        }

        private IServerAnalyticalChartParametersHandler Handler
        {
            // This is fetched and cast on each access rather than stored, so the retry after
            // ResetServiceHandler goes through a new call to GetServiceHandler.
            get { return (IServerAnalyticalChartParametersHandler)this.GetServiceHandler(); }
        }

        protected override bool ShowToolBarByDefault
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Throws WebControlException when the context is missing or the request fails validation,
        /// so a caller never gets back an uninitialized handler.
        /// </summary>
        public static AnalyticalChartParametersHandler Create(HttpContext context)
        {
            // This is checked before IfRequestValid, which dereferences context.Request.
            if (context == null)
            {
                throw new WebControlException("Context not provided!");
            }

            if (!IfRequestValid(context.Request))
            {
                throw new WebControlException("Request not valid!");
            }

            AnalyticalChartParametersHandler chartHandler = new AnalyticalChartParametersHandler();
            chartHandler.Initialize(context);
            return chartHandler;
        }

        /// <summary>
        /// IfRequestValid compares Type against this code and ServiceTypeCode returns it. The
        /// presentation handler passes it when it creates the parameters frame.
        /// </summary>
        public static readonly Guid SPresentationTypeCodeId = new Guid("08F3C2DE-0E90-44ef-BAF6-CFA6DBAFB6A3");

        /// <summary>
        /// Unlike the chart page, this does not require DesktopId.
        /// </summary>
        public static bool IfRequestValid(HttpRequest request)
        {
            Guid typeId;
            // All six query values must be present, and Type must parse as a GUID equal to this
            // code. TryParse is used, so a malformed Type returns false instead of throwing. For
            // example, Type=abc fails the parse and the whole check is false.
            return
                (request["Type"] != null) &&
                (request["ObjectId"] != null) &&
                (request["Name"] != null) &&
                (request["ProjectName"] != null) &&
                (request["ProjectItemId"] != null) &&
                (request["TreeId"] != null) &&
                Guid.TryParse(Convert.ToString(request["Type"]), out typeId) && typeId == SPresentationTypeCodeId;
        }

        public IEnumerable<IWebParameter> GetParameters(string userName, string sessionId)
        {
            try
            {
                return Handler.GetParameters(userName, sessionId, ProjectName, ProjectItemId, TreeId, ObjectId, PresentationName);
            }
            catch (Exception)
            {
                // Any exception type triggers the reset. The second call is outside the try block,
                // so its exception reaches the caller.
                this.ResetServiceHandler();

                return Handler.GetParameters(userName, sessionId, ProjectName, ProjectItemId, TreeId, ObjectId, PresentationName);
            }
        }

        public void SetParameters(string userName, string sessionId, IEnumerable<IWebParameter> parameters)
        {
            try
            {
                Handler.SetParameters(userName, sessionId, ProjectName, ProjectItemId, TreeId, ObjectId, PresentationName, parameters);
            }
            catch (Exception)
            {
                // This is the same single reset and repeat as in GetParameters, using the same
                // arguments.
                this.ResetServiceHandler();

                Handler.SetParameters(userName, sessionId, ProjectName, ProjectItemId, TreeId, ObjectId, PresentationName, parameters);
            }
        }

        /// <summary>
        /// Deliberately does nothing. Parameter values here are changed through SetParameters
        /// instead.
        /// </summary>
        public override void SetValueParameters(string userName, string sessionId, string valueParameters)
        {
        }
        #endregion
    }
}
