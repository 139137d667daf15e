/*
 * Serves an HTTP request for an analytical chart by checking the query parameters, asking the
 * server-side handler to open the presentation, and writing an HTML frameset page. The page holds
 * an optional parameters frame, a settings-groups frame, and then either one locator frame or a
 * tree of nested framesets built from the returned region info. The request values are kept in
 * fields that the settings-group and value-parameter methods later pass back to the server
 * handler, so those methods rely on the fields having been filled first. Each server call is
 * retried once after ResetServiceHandler when the first attempt throws.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using Ralvatix.SCADA.WebControl.Lib;
using System.Web.UI;
using System.Diagnostics;
using ResourceStrs = Ralvatix.SCADA.WebControl.Site.App_GlobalResources.Strings;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Needs session state because the session ID is sent with every call to the server handler.
    /// </summary>
    public class AnalyticalChartPresentationHandler : PresentationHandler, IHttpHandler, IRequiresSessionState
    {
        #region Constants
        /// <summary>
        /// The outer frameset takes ROOT_AT_FRAMESET_NAME as both name and id. The locator-only
        /// inner frameset has id AT_FRAMESET_NAME. Every inner frameset is named AT_FRAME_NAME.
        /// </summary>
        private const string ROOT_AT_FRAMESET_NAME = "root_at_frames";
        private const string AT_FRAMESET_NAME = "at_frames";
        private const string AT_FRAME_NAME = "at";
        #endregion // Constants

        #region Fields
        private const string m_imageUrl = "Images/EnergyChart.ico";
        private const string m_presentationPageName = "AnalyticalChartPresentation.ashx";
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

        /// <summary>
        /// Each access calls GetServiceHandler again, so the retries after ResetServiceHandler go
        /// through this property and not through a held reference. The cast throws
        /// InvalidCastException if the service handler is of another type.
        /// </summary>
        private IServerAnalyticalChartPresentationHandler Handler
        {
            get { return (IServerAnalyticalChartPresentationHandler)this.GetServiceHandler(); }
        }

        protected override bool ShowToolBarByDefault
        {
            get { return true; }
        }

        #endregion

        #region IHttpHandler Members

        public bool IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// Incoming requests must carry this Guid as their Type value, and ServiceTypeCode reports
        /// it.
        /// </summary>
        public static readonly Guid SPresentationTypeCodeId = new Guid("6BCB5F8F-FE12-40fe-9981-530C41CE01AD");
        #endregion

        #region Private Methods
        /// <summary>
        /// All seven named parameters must be present, while ValueParameters is optional. The
        /// &amp;&amp; operators short-circuit, so Type is parsed only when every parameter exists.
        /// A Type that is not a valid GUID makes the Guid constructor throw FormatException here,
        /// before ProcessRequest enters its try block.
        /// </summary>
        private static bool IfRequestValid(HttpRequest request)
        {
            return
                (request["Type"] != null) &&
                (request["ObjectId"] != null) &&
                (request["Name"] != null) &&
                (request["ProjectName"] != null) &&
                (request["ProjectItemId"] != null) &&
                (request["TreeId"] != null) &&
                (request["DesktopId"] != null) &&
                (Object.Equals(
                new Guid(Convert.ToString(request["Type"])),
                SPresentationTypeCodeId));

        }

        private void BuildAnalyticalChartPage(HttpContext context)
        {
            // Session, user identity and request are all read below, so any missing piece is
            // reported as a bad context argument.
            if ((context == null) || (context.Session == null) ||
                (context.Request == null) || (context.User == null) || (context.User.Identity == null))
            {
                throw new ArgumentNullException("context", ResourceStrs.ArgumentNull);
            }

            var request = context.Request;
            // These fields are reused later by SetValueParameters and the settings-group methods.
            // XmlConvert.ToGuid and the Guid constructor throw FormatException on malformed ids,
            // which ProcessRequest turns into a transfer to the error page.
            m_projectName = request["ProjectName"];
            m_projectItemId = XmlConvert.ToGuid(request["ProjectItemId"]);
            m_treeId = XmlConvert.ToGuid(request["TreeId"]);
            m_objectId = XmlConvert.ToGuid(request["ObjectId"]);
            m_presentationName = request["Name"];
            DesktopId = new Guid(request["DesktopId"]);
            // This value is not checked by IfRequestValid and may be null. It is passed on to
            // every child frame URL.
            ValueParameters = request["ValueParameters"];

            bool hasParameters;
            DesktopRegionInfo info;

            // On any exception the service handler is reset and the call is made once more. A
            // second failure propagates to ProcessRequest.
            try
            {
                info = Handler.OpenAnalyticalChartPresentation(
                    context.User.Identity.Name,
                    context.Session.SessionID, ProjectName, ProjectItemId, TreeId,
                    ObjectId, PresentationName, out hasParameters);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                info = Handler.OpenAnalyticalChartPresentation(
                    context.User.Identity.Name,
                    context.Session.SessionID, ProjectName, ProjectItemId, TreeId,
                    ObjectId, PresentationName, out hasParameters);
            }

            using (HtmlTextWriter writer = new HtmlTextWriter(context.Response.Output))
            {
                // <html>
                writer.RenderBeginTag(HtmlTextWriterTag.Html);

                // <head>
                // Write head
                writer.RenderBeginTag(HtmlTextWriterTag.Head);

                writer.Indent++;
                // <title>
                writer.RenderBeginTag(HtmlTextWriterTag.Title);
                writer.Write(info.Title);
                writer.RenderEndTag(); // </title>
                writer.WriteLine();
                writer.Indent--;

                writer.RenderEndTag(); // </head>
                writer.WriteLine();

                // Write frameset
                writer.AddAttribute(HtmlTextWriterAttribute.Name, ROOT_AT_FRAMESET_NAME);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ROOT_AT_FRAMESET_NAME);
                writer.AddAttribute("frameborder", "5");
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "5");
                // The rows list must match the order of the child frames written below. With
                // parameters, the page gets a 150-pixel parameters frame, a 32-pixel
                // settings-groups frame and the rest for the chart. Without parameters, it gets
                // the 32-pixel frame and the rest.
                writer.AddAttribute(HtmlTextWriterAttribute.Rows, (hasParameters) ? ("150,32,*") : "32,*");

                // <frameset>
                writer.RenderBeginTag(HtmlTextWriterTag.Frameset);
                writer.WriteLine();
                writer.Indent++;

                if (hasParameters)
                {
                    // The parameters frame is built with the parameters handler's type code, not
                    // this handler's, so its URL points to that presentation type.
                    CreateParametersFrame(
                        new WebPresentationInfo(
                        PresentationName, AnalyticalChartParametersHandler.SPresentationTypeCodeId, ProjectItemId,
                        TreeId, ObjectId, "EmptyParameters"), writer);
                }

                WriteSettingsGroupFrame(writer);

                // This branch covers a region with no split and only a locator; that frame is
                // wrapped in its own frameset. All other shapes go to ParseDesktopInfo, which
                // writes a frame without a src when there is neither a split nor a locator.
                if ((info.FirstRegion == null) && (info.SecondRegion == null) && (info.Locator != null))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Name, AT_FRAME_NAME);
                    writer.AddAttribute("frameborder", "5");
                    writer.AddAttribute(HtmlTextWriterAttribute.Border, "5");
                    writer.AddAttribute(HtmlTextWriterAttribute.Rows, "*,0");
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, AT_FRAMESET_NAME);

                    // <frameset>
                    writer.RenderBeginTag(HtmlTextWriterTag.Frameset);
                    writer.WriteLine();
                    writer.Indent++;

                    CreateFrame(info, writer);

                    writer.Indent--;
                    writer.RenderEndTag(); // </frameset>
                    writer.WriteLine();
                }
                else
                {
                    ParseDesktopInfo(writer, info);
                }

                writer.Indent--;
                writer.RenderEndTag(); // </frameset>
                writer.WriteLine();
                writer.WriteLine();

                writer.Indent--;
                writer.RenderEndTag(); // </html>
            }
        }

        /// <summary>
        /// Adds the settings-groups frame. It carries the same identifiers as this request, but its
        /// Type is the AnalyticalChartHandler type code. The Guid values use their default
        /// hyphenated format, which needs no encoding.
        /// </summary>
        private void WriteSettingsGroupFrame(HtmlTextWriter writer)
        {
            // The text values are URL encoded, so a name containing '&' or '#' keeps the query
            // string intact.
            string url = string.Format("AnalyticalChartSettingsGroups.aspx?ProjectName={0}&Name={1}&Type={2}&ProjectItemId={3}&TreeId={4}&ObjectId={5}&DesktopId={6}&ValueParameters={7}",
                HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(PresentationName), AnalyticalChartHandler.SPresentationTypeCodeId, ProjectItemId,
                TreeId, ObjectId, DesktopId, HttpUtility.UrlEncode(ValueParameters));

            // The fixed name and id let other frames find this frame.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, "settingsGroups");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, "settingsGroups");

            writer.AddAttribute("marginwidth", "0");
            writer.AddAttribute("marginheight", "0");
            writer.AddAttribute("frameborder", "0");

            writer.AddAttribute(HtmlTextWriterAttribute.Src, url);

            writer.RenderBeginTag(HtmlTextWriterTag.Frame);
            writer.RenderEndTag();

            writer.WriteLine();
        }

        /// <summary>
        /// Adds a frame whose name and id are the presentation name. Its src is the NavigateUrl of
        /// a handler created for that presentation, carrying the current DesktopId and
        /// ValueParameters. A null info writes nothing.
        /// </summary>
        private void CreateParametersFrame(WebPresentationInfo info, HtmlTextWriter writer)
        {
            if (info == null)
            {
                return;
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Name, info.Name);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, info.Name);

            writer.AddAttribute("marginwidth", "0");
            writer.AddAttribute("marginheight", "0");
            writer.AddAttribute("frameborder", "0");
            var handler = PresentationHandler.Create(info.TypeCode, info.Name, ProjectName,
                info.ProjectItemId, info.TreeId, info.NodeId, DesktopId, ValueParameters);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, handler.NavigateUrl);
            writer.RenderBeginTag(HtmlTextWriterTag.Frame);
            writer.RenderEndTag();

            writer.WriteLine();
        }
        /// <summary>
        /// Writes one leaf frame named and identified by the region Id. When the region has a
        /// locator, src and target come from a handler created for the locator. Without one, the
        /// frame has no src. A null region writes nothing.
        /// </summary>
        private void CreateFrame(DesktopRegionInfo info, HtmlTextWriter writer)
        {
            if (info == null)
            {
                return;
            }

            WebPresentationInfo locator = info.Locator;

            writer.AddAttribute(HtmlTextWriterAttribute.Name, info.Id.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Id, info.Id.ToString());

            writer.AddAttribute("marginwidth", "0");
            writer.AddAttribute("marginheight", "0");
            writer.AddAttribute("frameborder", "0");
            if (locator != null)
            {
                var handler = PresentationHandler.Create(locator.TypeCode, locator.Name, ProjectName,
                    locator.ProjectItemId, locator.TreeId, locator.NodeId, DesktopId, ValueParameters);
                writer.AddAttribute(HtmlTextWriterAttribute.Src, handler.NavigateUrl);
                writer.AddAttribute(HtmlTextWriterAttribute.Target, handler.TargetFrame);
            }

            writer.RenderBeginTag(HtmlTextWriterTag.Frame);
            writer.RenderEndTag();

            writer.WriteLine();
        }

        /// <summary>
        /// Recurses over the region tree. A region becomes a nested frameset only when both child
        /// regions exist; otherwise the region itself becomes a single frame through CreateFrame,
        /// even if one child is set. For example, IsVerticalSplitter true with SplitterPosition 300
        /// gives cols="300,*": the first region is 300 wide and the second takes the rest.
        /// </summary>
        private void ParseDesktopInfo(HtmlTextWriter writer, DesktopRegionInfo regionInfo)
        {
            if (regionInfo == null)
            {
                return;
            }

            if ((regionInfo.FirstRegion != null) && (regionInfo.SecondRegion != null))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Name, AT_FRAME_NAME);
                writer.AddAttribute("framespacing", "0");
                writer.AddAttribute("frameborder", "0");
                writer.AddAttribute(
                    (regionInfo.IsVerticalSplitter)
                        ? HtmlTextWriterAttribute.Cols
                        : HtmlTextWriterAttribute.Rows,
                    String.Format("{0},*", regionInfo.SplitterPosition));

                // <frameset>
                writer.RenderBeginTag(HtmlTextWriterTag.Frameset);
                writer.WriteLine();
                writer.Indent++;

                // The first region must be written before the second so that it takes the leading
                // size in the splitter list.
                ParseDesktopInfo(writer, regionInfo.FirstRegion);
                ParseDesktopInfo(writer, regionInfo.SecondRegion);

                writer.Indent--;
                writer.RenderEndTag(); // </frameset>
                writer.WriteLine();
            }
            else
            {
                CreateFrame(regionInfo, writer);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// An invalid request gets an empty response. A SecurityException from building the page
        /// logs the user out. Any other exception is traced, added to the context and sent to
        /// Error.aspx.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            if (IfRequestValid(context.Request))
            {
                try
                {
                    this.BuildAnalyticalChartPage(context);
                }
                catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.ToString());
                    context.AddError(ex);
                    context.Server.Transfer("~/Error.aspx");
                }
            }
        }

        /// <summary>
        /// Sends new value parameters for the presentation named by the fields that
        /// BuildAnalyticalChartPage set. It is retried once after a handler reset, and a second
        /// failure propagates to the caller.
        /// </summary>
        public override void SetValueParameters(string userName, string sessionID, string valueParameters)
        {
            try
            {
                this.Handler.SetValueParameters(userName, sessionID, m_projectName, m_projectItemId,
                    m_treeId, m_objectId, m_presentationName, valueParameters);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();
                this.Handler.SetValueParameters(userName, sessionID, m_projectName, m_projectItemId,
                    m_treeId, m_objectId, m_presentationName, valueParameters);
            }
        }

        /// <summary>
        /// User name and session ID come from RequestParams, not from an HttpContext. The
        /// presentation identity comes from the stored fields, and the same single-retry rule
        /// applies.
        /// </summary>
        public string[] GetSettingsGroups()
        {
            try
            {
                return Handler.GetSettingsGroups(RequestParams.UserName,
                    RequestParams.SessionId, m_projectName, m_projectItemId, m_treeId,
                    m_objectId, m_presentationName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return Handler.GetSettingsGroups(RequestParams.UserName,
                    RequestParams.SessionId, m_projectName, m_projectItemId, m_treeId,
                    m_objectId, m_presentationName);
            }
        }

        /// <summary>
        /// Returns the name of the active settings group, using the same identity and single retry
        /// as GetSettingsGroups.
        /// </summary>
        public string GetActiveSettingsGroup()
        {
            try
            {
                return Handler.GetActiveSettingsGroup(RequestParams.UserName,
                    RequestParams.SessionId, m_projectName, m_projectItemId, m_treeId,
                    m_objectId, m_presentationName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return Handler.GetActiveSettingsGroup(RequestParams.UserName,
                    RequestParams.SessionId, m_projectName, m_projectItemId, m_treeId,
                    m_objectId, m_presentationName);
            }
        }

        /// <summary>
        /// Makes the named group active on the server, retrying once after a handler reset.
        /// </summary>
        public void SetActiveSettingsGroup(string settingsGroupName)
        {
            try
            {
                Handler.SetActiveSettingsGroup(RequestParams.UserName,
                RequestParams.SessionId, m_projectName, m_projectItemId, m_treeId,
                    m_objectId, m_presentationName, settingsGroupName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                Handler.SetActiveSettingsGroup(RequestParams.UserName,
                RequestParams.SessionId, m_projectName, m_projectItemId, m_treeId,
                    m_objectId, m_presentationName, settingsGroupName);
            }
        }
        #endregion
    }
}
