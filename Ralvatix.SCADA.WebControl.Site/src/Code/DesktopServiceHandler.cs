/*
 * Builds the HTML page for a desktop: absolutely positioned iframes, one per leaf of the desktop's
 * split-region tree, plus a hidden sound iframe. Create checks that the request names a DataSource
 * and calls Initialize, which reads the project name, desktop id and an optional single-region
 * override from the request. BuildDesktopPage must come after that. It opens the desktop through
 * the service handler, retrying once after a reset, stores the returned desktop id, and then
 * recurses through the region tree to write the frames.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.UI;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public class DesktopServiceHandler : ClientSideServiceHandler
    {
        /// <summary>
        /// Type code that this handler reports through ServiceTypeCode.
        /// </summary>
        public static readonly Guid SPresentationTypeCodeId = new Guid("{498C0FBF-1114-4350-98BB-3DF6897011BA}");

    	/// <summary>
    	/// Starts as the request's DesktopId, or Guid.Empty when absent. It is replaced by the id
    	/// returned from OpenDesktop before any frame is written, so every frame receives the id of
    	/// the desktop actually opened.
    	/// </summary>
    	private Guid _desktopId;
        /// <summary>
        /// Set only when the request carries ReplaceRegionId. The region with that id is then
        /// rendered from these request values instead of its own locator.
        /// </summary>
        private ReplacedRegionInfo _replacedRegionInfo;
        
        public Guid DesktopId
        {
            get { return _desktopId; }
        }

        public override Guid ServiceTypeCode
        {
            get { return SPresentationTypeCodeId; }
        }

        private IDesktopServiceHandler Handler
        {
            // The cast throws InvalidCastException if the service handler does not implement
            // IDesktopServiceHandler.
            get { return (IDesktopServiceHandler)this.GetServiceHandler(); }
        }

        /// <summary>
        /// Проверяет запрос на необходимые параметры для сервиса рабочех столов
        /// </summary>
        /// <param name="request">Request для проверки</param>
        /// <returns></returns>
        public static bool IfRequestValid(HttpRequest request)
        {
            // Only the presence of DataSource is checked; the other parameters are checked when
            // Initialize parses them.
            return (request["DataSource"] != null);
        }

        public static DesktopServiceHandler Create(HttpContext context)
        {
            if (context == null)
            {
                throw new WebControlException("HttpContext is not provided!");
            }

            if (!IfRequestValid(context.Request))
            {
                throw new WebControlException("HttpContext not valid!");
            }

            // Initialize must run before use, since it fills in the project name and desktop id.
            DesktopServiceHandler retVal = new DesktopServiceHandler();
            retVal.Initialize(context);
            return retVal;
        }

        /// <summary>
        /// Initializes the desktop service instance with the provided context.
        /// </summary>
        /// <param name="context">Request context parameters</param>
        protected override void Initialize(HttpContext context)
        {
            HttpRequest request = context.Request;
            m_projectName = Convert.ToString(request["DataSource"]);
            // new Guid throws FormatException on a malformed id, and that exception reaches the
            // caller.
            _desktopId = request["DesktopId"] == null ? Guid.Empty : new Guid(request["DesktopId"]);
            // Initialize always leaves the project item id empty.
            m_projectItemId = Guid.Empty;
            if (request["ReplaceRegionId"] != null)
            {
                // Once ReplaceRegionId is present, Type, ProjectItemId, TreeId and ObjectId must
                // also be valid GUIDs; a missing or malformed one makes new Guid throw. Name and
                // ValueParameters are passed as they are and may be null.
                _replacedRegionInfo = new ReplacedRegionInfo(
                    new Guid(request["ReplaceRegionId"]),
                    new Guid(request["Type"]),
                    request["Name"],
                    new Guid(request["ProjectItemId"]),
                    new Guid(request["TreeId"]),
                    new Guid(request["ObjectId"]),
                    request["ValueParameters"]);
            }
        }

        /// <summary>
        /// Writes the whole HTML file.
        /// </summary>
        /// <param name="context">context of request processing.</param>
        public void BuildDesktopPage(HttpContext context)
        {
            // All three checks name the context argument, whether the context itself, its session
            // or its user identity is missing.
            if (context == null)
            {
                throw new ArgumentNullException("context", Strings.ArgumentNull);
            }

            if (context.Session == null)
            {
                throw new ArgumentNullException("context", Strings.ArgumentNull);
            }

            if (context.User == null || context.User.Identity == null)
            {
                throw new ArgumentNullException("context", Strings.ArgumentNull);
            }

            string userName = context.User.Identity.Name;
            string sessionId = context.Session.SessionID;

            DesktopRegionInfo mainRegionInfo;
            // If the first OpenDesktop call fails for any reason, the service handler is reset and
            // the call is tried exactly once more. A second failure propagates to the caller.
            try
            {
                mainRegionInfo = Handler.OpenDesktop(userName, sessionId, ProjectName, DesktopId);
            }
            catch (Exception) // исключение вызывает перезагрузку сервиса 
            {
                this.ResetServiceHandler();
                mainRegionInfo = Handler.OpenDesktop(userName, sessionId, ProjectName, DesktopId);
            }
            
            // This must be set before WriteMarkUpForFrames, because each frame's presentation
            // handler is created with DesktopId.
            _desktopId = mainRegionInfo.DesktopId;

            // Writes to Response.Output: html, a head holding the desktop title, then a
            // zero-margin body with the region frames followed by the sound frame.
            using (HtmlTextWriter writer = new HtmlTextWriter(context.Response.Output))
            {
                //head
                writer.RenderBeginTag(HtmlTextWriterTag.Html);
                writer.RenderBeginTag(HtmlTextWriterTag.Head);
                writer.Indent++;
                writer.RenderBeginTag(HtmlTextWriterTag.Title);
                writer.Write(mainRegionInfo.Title);
                writer.RenderEndTag(); // title
                writer.WriteLine();
                writer.Indent--;
                writer.RenderEndTag(); // head
                writer.WriteLine();

                //body
                writer.AddAttribute("marginwidth", "0");
                writer.AddAttribute("marginheight", "0");
                writer.RenderBeginTag(HtmlTextWriterTag.Body);
                writer.Indent++;

                WriteMarkUpForFrames(mainRegionInfo, writer);

                AddSoundFrame(writer, context);

                writer.Indent--;
                writer.RenderEndTag(); // body
                writer.WriteLine();
                writer.Indent--;

                writer.RenderEndTag(); // html
            }
        }

        /// <summary>
        /// Adds a zero-sized iframe at the top-left corner that loads Sound.aspx with the user,
        /// session, project and project item in the query string. User and project names are
        /// URL-encoded, while the session id and project item id are inserted as they are. The
        /// encoder comes from HttpContext.Current, whereas the values come from the context
        /// argument.
        /// </summary>
        private void AddSoundFrame(HtmlTextWriter writer, HttpContext context)
        {
            HttpServerUtility server = HttpContext.Current.Server;
            writer.AddAttribute(HtmlTextWriterAttribute.Src,
                                string.Format("Sound.aspx?UserName={0}&SessionId={1}&ProjectName={2}&ProjectItemId={3}", 
                                server.UrlEncode(context.User.Identity.Name),
                                context.Session.SessionID,
                                server.UrlEncode(ProjectName),
                                ProjectItemId));            
            writer.AddAttribute(HtmlTextWriterAttribute.Name, "sound");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, "sound");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Left, "0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Top, "0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "0");
            writer.AddAttribute("scrolling", "auto");
            writer.AddAttribute("frameborder", "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Iframe); // iframe
            writer.RenderEndTag(); // iframe
            writer.Write(Environment.NewLine);
        }

        /// <summary>
        /// The root region covers Width by Height pixels starting at the page origin.
        /// </summary>
        private void WriteMarkUpForFrames(DesktopRegionInfo info, HtmlTextWriter writer)
        {
            Rectangle frameRect = new Rectangle(
                new Point(0, 0),
                new Size(info.Width, info.Height));

            StepIntoFrames(info, writer, frameRect);
        }

        /// <summary>
        /// Walks the region tree. A node with both children is split at SplitterPosition, measured
        /// from the current rectangle's origin, and each half is handled recursively. Any other
        /// node, including one with a single child, is rendered as one iframe. Example: a vertical
        /// split of 0,0,800x600 at 300 gives 0,0,300x600 and 300,0,500x600; a horizontal split
        /// divides Y and Height the same way.
        /// </summary>
        private void StepIntoFrames(DesktopRegionInfo regionInfo, HtmlTextWriter writer, Rectangle frameRect)
        {
            if (regionInfo.FirstRegion != null && regionInfo.SecondRegion != null)
            {
                Rectangle firstFrameRect = frameRect;
                Rectangle secondFrameRect = frameRect;
                if (regionInfo.IsVerticalSplitter)
                {
                    firstFrameRect.Width = regionInfo.SplitterPosition;

                    secondFrameRect.X = frameRect.X + regionInfo.SplitterPosition;
                    secondFrameRect.Width = frameRect.Width - regionInfo.SplitterPosition;
                }
                else
                {
                    firstFrameRect.Height = regionInfo.SplitterPosition;

                    secondFrameRect.Y = frameRect.Y + regionInfo.SplitterPosition;
                    secondFrameRect.Height = frameRect.Height - regionInfo.SplitterPosition;
                }
                StepIntoFrames(regionInfo.FirstRegion, writer, firstFrameRect);
                StepIntoFrames(regionInfo.SecondRegion, writer, secondFrameRect);
            }
            else
            {
                GenerateIFrame(regionInfo, writer, frameRect);
            }
        }
        
        /// <summary>
        /// A null region renders nothing, and a region without a Locator raises ArgumentException.
        /// </summary>
        private void GenerateIFrame(DesktopRegionInfo regionInfo, HtmlTextWriter writer, Rectangle frameRect)
        {
            if (regionInfo == null)
            {
                return;
            }

            if (regionInfo.Locator == null)
            {
                throw new ArgumentException(@"info.Locator == null");    
            }

            WebPresentationInfo info = regionInfo.Locator;

            PresentationHandler handler;
            // The requested replacement takes precedence only for the region whose Id matches; all
            // other regions use their own locator's values.
            if (_replacedRegionInfo != null && _replacedRegionInfo.ReplacedRegionId == regionInfo.Id)
            {
                handler = PresentationHandler.Create(_replacedRegionInfo.TypeCode, _replacedRegionInfo.Name,
                    ProjectName, _replacedRegionInfo.ProjectItemId, _replacedRegionInfo.TreeId,
                    _replacedRegionInfo.NodeId, DesktopId, _replacedRegionInfo.WebViewParameters
                    );
            }
            else
            {
                handler = PresentationHandler.Create(info.TypeCode, info.Name,
                    ProjectName, info.ProjectItemId, info.TreeId,
                    info.NodeId, DesktopId, info.ValueParameters
                    );
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Src, handler.NavigateUrl);
            // The region id serves as both the frame name and the element id.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, regionInfo.Id.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Id, regionInfo.Id.ToString());

            // Inflate grows each side by 3 px, so 300,0,500x600 becomes 297,-3,506x606.
            // Neighbouring frames therefore overlap by 6 px, and outer frames extend 3 px beyond
            // the page.
            frameRect.Inflate(3, 3);

            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            // Invariant culture keeps the numbers, including the minus sign of negative offsets,
            // independent of the server culture.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Left, frameRect.X.ToString(CultureInfo.InvariantCulture));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Top, frameRect.Y.ToString(CultureInfo.InvariantCulture));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, frameRect.Width.ToString(CultureInfo.InvariantCulture));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, frameRect.Height.ToString(CultureInfo.InvariantCulture));
            writer.AddAttribute("scrolling", "auto");
            writer.AddAttribute("frameborder", "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Iframe); // iframe
            writer.RenderEndTag(); // iframe
            writer.Write(Environment.NewLine);
        }
    }
}
