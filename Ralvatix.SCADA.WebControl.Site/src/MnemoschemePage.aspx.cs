/*
 * Shows a mnemoscheme as a clickable image map and carries out the user's actions on it. Page_Load
 * checks the request, gets one MnemoschemePresentationHandler through GetHandler, rebuilds the hot
 * spots and registers client scripts that start ASP.NET callbacks. Each callback goes first
 * through RaiseCallbackEvent, which parses the XML argument into _callBackParameters.
 * GetCallbackResult then branches on the first child element's value and returns script text for
 * the browser to run. Some branches answer with a postback reference and store data in Session
 * (MessageText, InputReactionId, InputPrimitiveFullName, PresentationName), which the next
 * Page_Load or the OK-button handler reads and clears.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Linq;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.Code;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class MnemoschemePage : System.Web.UI.Page, ICallbackEventHandler
    {
        #region Fields

        /// <summary>
        /// Cached handler for this page instance; GetHandler fills it on first use, and every later
        /// step in the same request reuses the same object.
        /// </summary>
        private MnemoschemePresentationHandler _handler = null;
        /// <summary>
        /// Parsed callback argument set by RaiseCallbackEvent. Every callback helper reads child
        /// element values from it, so those helpers only work after RaiseCallbackEvent has run in
        /// the same request.
        /// </summary>
        private XElement _callBackParameters = null;

        #endregion //Fields

        #region Event Handlers


        /// <summary>
        /// Runs on the first load, on postbacks and on callbacks. Hot spots and client scripts are
        /// rebuilt every time, and then exactly one of three branches runs: the input panel, the
        /// message panel, or the normal view setup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A request rejected here gets no handler, no scripts and no control setup.
            if (!MnemoschemePresentationHandler.IfRequestValid(Request))
                return;

            ClientScriptManager cs = Page.ClientScript;

            try
            {
                // Later steps call GetHandler again and get this same cached instance back.
                var handler = GetHandler();

                LoadParametersToParametersControl();

                cs.RegisterClientScriptInclude("ScriptsLibrary", string.Format("Scripts/{0}", "Scripts.js"));
                // ApplyRefreshRate is called by name on every load, including postbacks, so the
                // refresh timer is set up again after each round trip.
                cs.RegisterStartupScript(GetType(), "ApplyRefreshRate", "ApplyRefreshRate();", true);
                
                // The hot spot list is cleared and filled again from the handler on every request,
                // so the map follows the current server-side state.
                BuildHotSpots();
                BuildHotSpotsUpdateScript();
                BuildMouseTrackingScript();

                // Returns true when the session holds input state for this presentation and the
                // postback came from "ShowInputField". In that case the panel-show script is
                // registered and the rest of Page_Load is skipped.
                if (InitializemInputValuePanel(handler))
                    return;

                // This postback is the one requested by the reference that GetMessagеPostBack
                // returns; the text it shows was stored in the session during the previous
                // callback.
                if (IsPostBackFor("ShowMessagePanel"))
                {
                    m_messagePanel.Visible = true;
                    m_messageText.Text = (string)Session["MessageText"];

                    Page.ClientScript.RegisterStartupScript(GetType(), "onload", "ShowMessagePanel('m_messagePanel');", true);
                }
                else
                {
                    // Control wiring, the image URL and the title are set only on the initial
                    // request and not on postbacks.
                    if (!IsPostBack)
                    {
                        m_messageText.Text = (string)Session["MessageText"];
                        m_mnemoshemeImageMapPanel.Visible = true;

                        m_refreshRateTextBox.Text = handler.RefreshRate;
                        // EscapeUriString percent-encodes characters such as spaces in the handler
                        // URL before it is used as the image source.
                        m_mnemoshemeImageMap.ImageUrl = Uri.EscapeUriString(handler.CreateHandlerUrl());
                        m_cancelButton.Attributes["onclick"] = "return ShowInputValuePanel('m_inputValuePanel');";
                        m_okButton.Attributes["onclick"] = "return ShowInputValuePanel('m_inputValuePanel');";
                        m_cancelAckButton.Attributes["onclick"] = "return ShowConditionCommentPanel('m_conditionComment');";
                        m_mnemoschemePageForm.Target = handler.TargetFrame;
                        m_applayRefresh.OnClientClick = "return ApplyRefreshRate();";
                        m_disableRefresh.OnClientClick = "AutoRefreshEnabled = false;return DisableRefreshRate();";
                        m_refersh.OnClientClick = "return Refresh();";
                        // The value has the form "<handler text>:ShowToolBar:<user name>". For a
                        // user "op1" this gives "H:ShowToolBar:op1", where H is whatever the
                        // handler's ToString returns.
                        m_mnemoshemeToolBarPanel.Attributes["cookieStateToolBar"] = string.Format("{0}:ShowToolBar:{1}", handler, Context.User.Identity.Name);
                        m_showtoolbar.Checked = handler.ShowToolBar;
                        Title = string.Format("{0} - {1}", handler.PresentationName, Title);
                    }

                    // Runs on every request that reaches this branch. On a refresh-apply postback,
                    // ApplayRefresh_Click runs later in the page lifecycle and overrides this
                    // value with the checkbox state.
                    m_collapsedParams.Collapsed = !handler.ShowToolBar;
                }
            }
            catch (AccessDeniedException ex)
            {
                // JavaScriptStringEncode escapes quotes and line breaks, so the message cannot end
                // the single-quoted literal passed to alert.
                cs.RegisterStartupScript(GetType(), "onload", string.Format("window.alert('{0}');", HttpUtility.JavaScriptStringEncode(ex.Message)), true);
            }
            catch (WebControlSessionExpiredException ex)
            {
                // An expired session logs out with the exception text and the request; a plain
                // SecurityException below logs out without them.
                LoginPage.Logout(ex.Message, Request);
            }
            catch (SecurityException)
            {
                LoginPage.Logout();
            }
            catch (WebControlException ex)
            {
                // The error is put into the context before the transfer so that Error.aspx can
                // read it.
                Context.AddError(ex);
                Server.Transfer("~/Error.aspx");
            }
            catch (Exception ex)
            {
                // Unexpected errors are always traced and recorded. Only the initial request moves
                // to the error page; on a postback the page goes on rendering.
                System.Diagnostics.Trace.TraceError(ex.ToString());
                Context.AddError(ex);

                if (!IsPostBack)
                    Server.Transfer("~/Error.aspx");
            }

        }

        /// <summary>
        /// Формируется скрипт, который будет вызван при callback из картинки
        /// </summary>
        private void BuildHotSpotsUpdateScript()
        {
            // Produces the compact XML <ActionInfo><Type>BuildHotSpotsUpdate</Type></ActionInfo>.
            // DisableFormatting keeps it on one line so it can sit inside a single-quoted
            // JavaScript literal.
            XElement element = new XElement("ActionInfo", new XElement("Type", "BuildHotSpotsUpdate"));
            using (StringWriter writer = new StringWriter())
            {
                element.Save(writer, SaveOptions.DisableFormatting);
                writer.Flush();
                // The generated call sends arg to this page, which runs RaiseCallbackEvent and
                // then GetCallbackResult; HotSpotCallbackHandler receives the rendered hot spot
                // markup that comes back.
                string callBackReference = ClientScript.GetCallbackEventReference(Page, "arg", "HotSpotCallbackHandler", null);
                string updateScript = "function HotSpotsUpdate() { var arg = '" + writer + "'; " + callBackReference + "; }";
                // The key check keeps the HotSpotsUpdate function from being registered twice on
                // the page.
                if (!Page.ClientScript.IsClientScriptBlockRegistered("HotSpotsUpdateScript"))
                {
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "HotSpotsUpdateScript", updateScript, true);
                }
            }
        }

        /// <summary>
        /// Формируется скрипт, который будет вызван при клике мышкой на картинку
        /// </summary>
        private void BuildMouseTrackingScript()
        {
            // The mark is written into both ClientX and ClientY and passed to WrapResult together
            // with the template. HandleCoordinatedClick later parses both fields as integers, so
            // the values that arrive must no longer be "%".
            const string divisionMark = "%";
            XElement element = new XElement("ActionInfo",
                new XElement("Type", "CoordinatedClick"),
                new XElement("ClientX", divisionMark),
                new XElement("ClientY", divisionMark)
                );
            using (StringWriter writer = new StringWriter())
            {
                element.Save(writer, SaveOptions.DisableFormatting);
                writer.Flush();
                // The CoordinatedClick branch of CreateCallBackResult always returns an empty
                // string, so CallbackHandlerStub gets nothing to run.
                string callBackReference = ClientScript.GetCallbackEventReference(Page, "arg", "CallbackHandlerStub", null);
                string updateScript = "function TrackMouse(points) { var arg = WrapResult(points, '" + writer + "', '" + divisionMark + "'); " + callBackReference + "; }";
                if (!Page.ClientScript.IsClientScriptBlockRegistered("MouseTrackingScript"))
                {
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "MouseTrackingScript", updateScript, true);
                }
            }
        }

        /// <summary>
        /// Used by the BuildHotSpotsUpdate callback with renderMarkup set to true: it rebuilds the
        /// list, then renders only the hot spot markup into the builder. With false, it rebuilds
        /// and returns an empty string.
        /// </summary>
        private string BuildHotSpots(bool renderMarkup)
        {
            var sb = new System.Text.StringBuilder();
            BuildHotSpots();
            if (renderMarkup)
            {
                using (StringWriter sw = new StringWriter(sb))
                {
                    using (HtmlTextWriter w = new HtmlTextWriter(sw))
                        m_mnemoshemeImageMap.RenderHotSpots(w);
                }
            }

            return sb.ToString();
        }

        private void BuildHotSpots()
        {
            // The list is cleared and then refilled while the lock on the image map is held, so
            // the map never ends up holding a mix of old and new hot spots.
            lock (m_mnemoshemeImageMap)
            {
                // The hot spot set depends on the current user name and session id.
                var hotSpots = GetHandler().GetHotSpots(Context.User.Identity.Name, Context.Session.SessionID);
                m_mnemoshemeImageMap.HotSpots.Clear();
                foreach (var spot in hotSpots)
                {
                    // HotSpotBuilderBase.Create turns each handler description into a WebControls
                    // HotSpot bound to this page.
                    System.Web.UI.WebControls.HotSpot hotSpot = HotSpotBuilderBase.Create(Page, spot);
                    m_mnemoshemeImageMap.HotSpots.Add(hotSpot);
                }
            }
        }

        /// <summary>
        /// Acknowledges a condition with the comment the user entered. The else branch handles both
        /// a failed validation and a rejected request, and it shows the same prompt asking for a
        /// comment in both cases.
        /// </summary>
        protected void AckButtonClick(object sender, EventArgs e)
        {
            if (Page.IsValid && MnemoschemePresentationHandler.IfRequestValid(Request))
            {
                try
                {
                    MnemoschemePresentationHandler handler = GetHandler();
                    // The reaction id and the primitive name come from hidden fields filled on the
                    // client before the postback.
                    string ackReactionId = m_ackReactionIdHiddenField.Value;
                    string primitiveFullName = HiddenPrimitiveFullName.Value;
                    // An empty reaction id skips the acknowledgement and shows an alert saying
                    // that the reaction identifier is not defined.
                    if (!string.IsNullOrEmpty(ackReactionId))
                        handler.DoAckCondition(Context.User.Identity.Name, Context.Session.SessionID, primitiveFullName, ackReactionId,
                                               m_commentTextBox.Text);
                    else
                        Page.ClientScript.RegisterStartupScript(GetType(), "onload",
                                                                string.Format("window.alert(\"{0}\");", "Не определен идентификатор реакции!"),
                                                                true);

                    // Hides the comment panel after the try body completes; if an exception is
                    // thrown, this line is skipped and the panel keeps its display style.
                    m_conditionComment.Style["display"] = "none";

                }
                catch (AccessDeniedException ex)
                {
                    // Line breaks are replaced with ";" so the message stays on one line inside
                    // the double-quoted alert literal.
                    Page.ClientScript.RegisterStartupScript(GetType(), "onload", string.Format("window.alert(\"{0}\");", ex.Message.Replace(Environment.NewLine, ";")), true);
                }
                catch (WebControlSessionExpiredException ex)
                {
                    LoginPage.Logout(ex.Message, Request);
                }
                catch (SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception ex)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "onload", string.Format("window.alert(\"{0}\");", ex.Message.Replace(Environment.NewLine, ";")), true);
                }
                
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "onload", string.Format("window.alert(\"{0}\");", "Введите комментарий!"), true);
            }
        }

        protected void MessagePanelButtonClick(object sender, EventArgs e)
        {
            // Both close handlers set Visible to false, so the panel is not rendered at all in the
            // response.
            m_messagePanel.Visible = false;
        }

        protected void MessagePanelCloseButtonClick(object sender, ImageClickEventArgs e)
        {
            m_messagePanel.Visible = false;
        }

        /// <summary>
        /// Sends the value from the input panel for the reaction that GetPostBackForShowInputPanel
        /// stored in the session, then reloads the page.
        /// </summary>
        protected void OnInputFieldOkButtonClick(object sender, EventArgs e)
        {
            if (!MnemoschemePresentationHandler.IfRequestValid(Request))
                return;

            if (!Page.IsValid &&
                MnemoschemePresentationHandler.IfRequestValid(Request))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "onload",
                    string.Format("window.alert(\"{0}\");", "Введите корректное значение!"), true);
                return;
            }

            // These session keys were written during the InputValue callback. An empty reaction id
            // stops here with an alert, before any value is sent.
            var reactionId = Session["InputReactionId"] as string;
            if (string.IsNullOrEmpty(reactionId))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "onload",
                                                        string.Format("window.alert(\"{0}\");", "Не определен идентификатор реакции!"),
                                                        true);
                return;
            }

            var handler = GetHandler();
            string primitiveFullName = Session["InputPrimitiveFullName"] as string;

            var presentationName = Session["PresentationName"] as string;
            // A missing presentation name, or one that belongs to another presentation, returns
            // before the try block, so the finally block that clears the keys does not run.
            if ((string.IsNullOrEmpty(presentationName) || presentationName != handler.PresentationName))
                return;

            try
            {
                // The panel holds the single parameter that InitializemInputValuePanel loaded
                // during this request's Page_Load. An empty list makes First throw, and the
                // general catch below shows that as an alert.
                var param = m_inputField.Parameters.First();
                
                var paramValue = string.Empty;
                // Dates are converted to local time and formatted with the invariant culture as
                // "MM/dd/yyyy HH:mm:ss". Other values also use the invariant culture, so 3.5
                // becomes "3.5" whatever the server's culture is.
                if (param.Value is DateTime)
                {
                    var time = (DateTime)param.Value;
                    paramValue = string.Format(CultureInfo.InvariantCulture, "{0}", time.ToLocalTime());
                }
                else
                {
                    paramValue = string.Format(CultureInfo.InvariantCulture, "{0}", param.Value);
                }

                // The value is entered first, then the immediate actions for the same primitive
                // are applied, and a redirect to the same URL follows so that a browser refresh
                // does not post the form again.
                handler.DoEnterValue(Context.User.Identity.Name, Context.Session.SessionID, primitiveFullName, reactionId, paramValue);
                handler.ApplyNowTypeActions(primitiveFullName);
                Response.Redirect(Request.RawUrl);
            }
            catch (AccessDeniedException ex)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "onload", string.Format("window.alert(\"{0}\");", ex.ToString().Replace(Environment.NewLine, ";")), true);
                return;
            }
            catch (WebControlSessionExpiredException ex)
            {
                LoginPage.Logout(ex.Message, Request);
            }
            catch (SecurityException)
            {
                LoginPage.Logout();
            }
            catch (Exception ex)
            {
                // "\\n" puts a backslash-n into the script, so each line of the message appears on
                // its own line in the alert.
                Page.ClientScript.RegisterStartupScript(GetType(), "onload", string.Format("window.alert(\"{0}\");", ex.Message.Replace(Environment.NewLine, "\\n")), true);
            }
            finally
            {
                // Always hides the panel and clears all three keys once the try block is entered,
                // so the next Page_Load does not reopen the input panel.
                m_inputValuePanel.Style["display"] = "none";
                Session["InputReactionId"] = null;
                Session["InputPrimitiveFullName"] = null;
                Session["PresentationName"] = null;
            }
        }

        #endregion //Event Handlers

        #region Implementation

        /// <summary>
        /// Loads the input parameter whenever the session state belongs to this presentation, not
        /// only on the ShowInputField postback. This matters because the OK-button handler runs
        /// after Page_Load and reads the parameter from m_inputField.
        /// </summary>
        private bool InitializemInputValuePanel(MnemoschemePresentationHandler handler)
        {
            var presentationName = Session["PresentationName"] as string;
            if (string.IsNullOrEmpty(presentationName) ||
                presentationName != handler.PresentationName)
            {
                // State that is missing or belongs to another presentation leaves the panel alone,
                // and the normal page setup goes on.
                return false;
            }

            var reactionId = Session["InputReactionId"] as string;
            var primitiveFullName = Session["InputPrimitiveFullName"] as string;
            if (NeedInitializeInputPanel(primitiveFullName, reactionId))
            {
                m_inputField.Parameters =
                    new
                        System.Collections.Generic.List
                        <Lib.Parameters.IWebParameter>()
                        {
                            handler.GetInputValue(Context.User.Identity.Name, Context.Session.SessionID, primitiveFullName, reactionId)
                        };
            }

            // Only the postback raised by the ShowInputField reference opens the panel and makes
            // Page_Load stop early.
            if (IsPostBackFor("ShowInputField"))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "onload", "ShowInputValuePanel('m_inputValuePanel');", true);
                return true;
            }

            return false;
        }

        private static bool NeedInitializeInputPanel(string primitiveFullName, string reactionId)
        {
            // Returns false when either value is null or when the reaction id parses to
            // Guid.Empty. Text that is not a GUID throws FormatException, which Page_Load's catch
            // blocks handle.
            return !(reactionId == null || primitiveFullName == null || new Guid(reactionId) == Guid.Empty);
        }

        private bool IsPostBackFor(string argument)
        {
            // Checks for a postback whose __EVENTTARGET is "__Page" (the page's own unique id, as
            // produced by GetPostBackEventReference(Page, ...)) and whose __EVENTARGUMENT matches
            // the given argument.
            return IsPostBack &&
                "__Page" == Context.Request.Form[postEventSourceID] &&
                argument == Context.Request.Form[postEventArgumentID];
        }

        private void SetValueParameters(string userName, string sessionId, PresentationHandler source,
                                        string targetUrl, string valueParameters)
        {
            // Builds a handler for the navigation target and gives it the value parameters chosen
            // for this reaction.
            var presentationHandler = GetPresentationHandler(source, targetUrl);
            presentationHandler.SetValueParameters(userName, sessionId, valueParameters);
        }

        private PresentationHandler GetPresentationHandler(ClientSideServiceHandler currentPresentationhandler, string navigateUrl)
        {
            // Parses the query string after '?'. If there is no '?', IndexOf returns -1 and the
            // whole string is parsed. Type, ProjectItemId, TreeId, ObjectId and DesktopId must all
            // be valid GUID strings, or the Guid constructor throws.
            var navigateParameters = HttpUtility.ParseQueryString(navigateUrl.Substring(navigateUrl.IndexOf('?') + 1));
            var presentationHandler = PresentationHandler.Create(Context.User.Identity.Name, Context.Session.SessionID,
                                                                 new Guid(navigateParameters["Type"]),
                                                                 Convert.ToString(navigateParameters["Name"]),
                                                                 currentPresentationhandler.ProjectName,
                                                                 new Guid(navigateParameters["ProjectItemId"]),
                                                                 new Guid(navigateParameters["TreeId"]),
                                                                 new Guid(navigateParameters["ObjectId"]),
                                                                 new Guid(navigateParameters["DesktopId"]),
                                                                 Convert.ToString(navigateParameters["ValueParameters"]));
            return presentationHandler;
        }

        #endregion //Implementation

        #region Parameters methods

        private void LoadParametersToParametersControl()
        {
            bool isValueOutOfDomain;
            // Runs on every Page_Load, so the parameters control always shows the values the
            // handler currently holds.
            var parameters = GetHandler().GetParameters(Context.User.Identity.Name, Context.Session.SessionID, out isValueOutOfDomain);
            ParametersControl.Parameters = parameters;
        }

        private void SetParameters()
        {
            // Sends the control's current values back to the handler under the current user and
            // session.
            GetHandler().SetParameters(Context.User.Identity.Name, Context.Session.SessionID, ParametersControl.Parameters.ToArray());
        }

        /// <summary>
        /// Stores the refresh rate and the toolbar visibility in cookies named by the handler, so
        /// they persist across visits. Errors other than session or security failures are traced
        /// only, and the user is not told.
        /// </summary>
        protected void ApplayRefresh_Click(object sender, EventArgs e)
        {
            if (Page.IsValid && MnemoschemePresentationHandler.IfRequestValid(Request))
            {
                try
                {
                    var handler = GetHandler();
                    var cookieNameRefreshRate = handler.GetRefreshRateCookieName(Context);
                    var cookieNameShowToolbar = handler.GetShowToolbarCookieName(Context);

                    // The expiry is set one day before DateTime.MaxValue, which makes the cookie
                    // persistent for practical purposes.
                    HttpCookie cookieRefeshRate = new HttpCookie(cookieNameRefreshRate, m_refreshRateTextBox.Text)
                    {
                        Expires = DateTime.MaxValue.Subtract(TimeSpan.FromDays(1))
                    };

                    HttpCookie cookieShowToolbar = new HttpCookie(cookieNameShowToolbar, m_showtoolbar.Checked.ToString())
                    {
                        Expires = DateTime.MaxValue.Subtract(TimeSpan.FromDays(1))
                    };

                    Response.Cookies.Add(cookieRefeshRate);
                    Response.Cookies.Add(cookieShowToolbar);

                    // Applies the new toolbar state in this same response, overriding the value
                    // Page_Load set from the handler.
                    m_collapsedParams.Collapsed = !m_showtoolbar.Checked;


                }
                catch (WebControlSessionExpiredException ex)
                {
                    LoginPage.Logout(ex.Message, Request);
                }
                catch (SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                }
            }
        }

        protected void OnApplyParameters(object sender, EventArgs e)
        {
            SetParameters();
        }

        #endregion //Parameters methods

        public void RaiseCallbackEvent(string eventArgument)
        {
            // The argument is unescaped before parsing. With DTDs prohibited, input that contains
            // a DTD throws XmlException, and with a null resolver no external resource is loaded.
            // Malformed XML also throws here.
            var reader = new StringReader(Uri.UnescapeDataString(eventArgument));
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var xmlReader = XmlReader.Create(reader, settings))
                _callBackParameters = XElement.Load(xmlReader);
        }

        public string GetCallbackResult()
        {
            // Throws if RaiseCallbackEvent did not store a parsed argument before the result is
            // requested.
            ConstraintUtilities.NotNull(_callBackParameters, "_callBackParameters");

            return CreateCallBackResult();
        }

        /// <summary>
        /// Формируется результат в зависимости от типа действия
        /// </summary>
        private string CreateCallBackResult()
        {
            // The first child node must be the Type element. For
            // "<ActionInfo><Type>Click</Type>...</ActionInfo>" the command is "Click". A leading
            // text node makes the cast fail.
            string commandName = ((XElement)_callBackParameters.FirstNode).Value;
            string result = string.Empty;
            string message;
            switch (commandName)
            {
                // Each branch returns script for the client's callback handler to run: a postback
                // reference, a navigation script, hot spot markup, or an empty string.
                case "CoordinatedClick":
                    {
                        HandleCoordinatedClick();
                        break;
                    }
                case "Click":
                    {
                        if (CheckPermitionsBeforeAction(out message))
                        {
                            result = ApplyNowTypeActions();
                            break;
                        }
                        result = GetMessagеPostBack(message);
                        break;
                    }
                case "NavigationToDesktop":
                    {
                        result = NavigationToDesktopPostBack();
                        break;
                    }
                case "Navigation":
                    {
                        result = NavigationPostBack();
                        break;
                    }
                case "InputValue":
                    {
                        if (CheckPermitionsBeforeAction(out message))
                        {
                            result = GetPostBackForShowInputPanel();
                            break;
                        }

                        result = GetMessagеPostBack(message);
                        break;
                    }
                case "BuildHotSpotsUpdate":
                    {
                        result = BuildHotSpots(true);
                        break;
                    }
                default:
                    // Any Type not listed here throws NotSupportedException with a message saying
                    // that the reaction type is not supported.
                    throw new NotSupportedException(string.Format("Тип реакции: {0} не поддерживается", commandName));
            }

            return result;
        }

        private string NavigationPostBack()
        {
            string message;
            string result;
            // Navigation runs only if the reaction is permitted. Failures while setting up
            // parameters or building the script become a message postback instead of a broken
            // callback.
            if (CheckPermitionsBeforeAction(out message))
            {
                try
                {
                    SetupPresentationParameters();
                    result = GetNavigateToScript();
                }
                catch (Exception ex)
                {
                    result = GetMessagеPostBack(ex.Message);
                }
            }
            else
            {
                result = GetMessagеPostBack(message);
            }
            return result;
        }

        private string NavigationToDesktopPostBack()
        {
            string message, result;

            // Same flow as NavigationPostBack, but parameters are prepared for a desktop and an
            // optional replaced region.
            if (CheckPermitionsBeforeAction(out message))
            {
                try
                {
                    SetupDesktopParameters();
                    result = GetNavigateToScript();
                }
                catch (Exception ex)
                {
                    result = GetMessagеPostBack(ex.Message);
                }
            }
            else
            {
                result = GetMessagеPostBack(message);
            }

            return result;
        }

        private string GetMessagеPostBack(string message)
        {
            // The text is saved for the postback that this reference triggers, and Page_Load shows
            // it in the message panel.
            Session["MessageText"] = message;
            return Page.ClientScript.GetPostBackEventReference(Page, "ShowMessagePanel");
        }

        /// <summary>
        /// Проверяются права на выполнение выбранной реакции
        /// </summary>
        private bool CheckPermitionsBeforeAction(out string message)
        {
            // Both ReactionId and PrimitiveFullName must be present; First throws when either one
            // is missing.
            message = string.Empty;
            var enumerable = _callBackParameters.Nodes().OfType<XElement>();
            string reactionId = enumerable.Where(element => element.Name == "ReactionId").Select(elem => elem.Value.ToString(CultureInfo.InvariantCulture)).First();
            string primitiveFullName = enumerable.Where(element => element.Name == "PrimitiveFullName").Select(elem => elem.Value.ToString(CultureInfo.InvariantCulture)).First();
            return GetHandler().CheckPermitionsByReaction(primitiveFullName, reactionId, out message);
        }

        private string GetPostBackForShowInputPanel()
        {
            var enumerable = _callBackParameters.Nodes().OfType<XElement>();
            string reactionId = enumerable.Where(element => element.Name == "ReactionId").Select(elem => elem.Value.ToString(CultureInfo.InvariantCulture)).First();
            string primitiveFullName = enumerable.Where(element => element.Name == "PrimitiveFullName").Select(elem => elem.Value.ToString(CultureInfo.InvariantCulture)).First();
            // The three keys tie the coming input postback to this reaction, this primitive and
            // this presentation. InitializemInputValuePanel and OnInputFieldOkButtonClick check
            // them.
            Session["InputReactionId"] = reactionId;
            Session["InputPrimitiveFullName"] = primitiveFullName;

            var handler = GetHandler();
            Session["PresentationName"] = handler.PresentationName;
            return Page.ClientScript.GetPostBackEventReference(Page, "ShowInputField");
        }

        /// <summary>
        /// Формируется скрипт, который будет выполняться клиентом для перехода на другую страницу
        /// </summary>
        private string GetNavigateToScript()
        {
            // TargetUrl is resolved against this page, escaped as a URI, then encoded for a
            // single-quoted JavaScript literal. If TargetUrl is missing, a null argument throws
            // here, and the navigation helpers turn that into a message.
            var navigateUrl = HttpUtility.JavaScriptStringEncode(Uri.EscapeUriString(Page.ResolveClientUrl(GetElementValueByName("TargetUrl"))));
            // The script always ends with AssociatedClick(1000, 1), whatever the handler's own
            // associated-click settings are.
            string@return = string.Format("NavigateTo('{0}','{1}'); AssociatedClick(1000, 1);", navigateUrl,
                HttpUtility.JavaScriptStringEncode(GetElementValueByName("Target")));
            return @return;
        }

        private void HandleCoordinatedClick()
        {
            var enumerable = _callBackParameters.Nodes().OfType<XElement>();
            // Both elements must exist, or First throws. Empty values return without any click
            // being sent.
            string clientX = enumerable.Where(element => element.Name == "ClientX").Select(elem => elem.Value).First();
            string clientY = enumerable.Where(element => element.Name == "ClientY").Select(elem => elem.Value).First();
            if (string.IsNullOrEmpty(clientX) || string.IsNullOrEmpty(clientY))
                return;
            try
            {
                // A new handler is created here, separate from the one cached by GetHandler.
                var handler = MnemoschemePresentationHandler.Create(Context);
                Trace.Write(handler.ValueParameters);
                // Convert.ToInt32 throws FormatException for text that is not an integer, such as
                // a leftover "%"; the general catch traces it.
                handler.DoCoordinatedClick(Convert.ToInt32(clientX), Convert.ToInt32(clientY));
            }
            catch (WebControlSessionExpiredException ex)
            {
                LoginPage.Logout(ex.Message, Request);
            }
            catch (SecurityException)
            {
                LoginPage.Logout();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
        }

        private string ApplyNowTypeActions()
        {
            var result = (from element in _callBackParameters.Nodes().OfType<XElement>()
                          where element.Name == "PrimitiveFullName"
                          select element.Value.ToString(CultureInfo.InvariantCulture)).FirstOrDefault();

            // A callback without a primitive name gets an empty result, so the client has nothing
            // to run.
            if (string.IsNullOrEmpty(result))
                return string.Empty;

            try
            {
                MnemoschemePresentationHandler handler = GetHandler();
                handler.ApplyNowTypeActions(result);
                // The delay and count come from the handler. A delay of 500 and a count of 2 give
                // "...AssociatedClick(500, 2);". Any caught failure falls through to the empty
                // result.
                return "StartPreloaderProgressTimeout(1000);" + 
                    string.Format("StartPreloaderProgressTimeout(1000); AssociatedClick({0}, {1});", handler.AssociatedClickDelay, handler.AssociatedClicksCount);
            }
            catch (WebControlSessionExpiredException ex)
            {
                LoginPage.Logout(ex.Message, Request);
            }
            catch (SecurityException)
            {
                LoginPage.Logout();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Устанавливаются параметры для навигации
        /// </summary>
        private void SetupPresentationParameters()
        {
            var handler = GetHandler();
            Trace.Write(handler.ValueParameters);
            var valueParameters = handler.GetParameterValues(GetElementValueByName("PrimitiveFullName"), GetElementValueByName("ReactionId"));
            var url = GetElementValueByName("TargetUrl");
            // With no parameter values or no TargetUrl, nothing is set, but the caller still
            // builds the navigation script.
            if (valueParameters == null || url == null)
                return;
            try
            {
                SetValueParameters(Context.User.Identity.Name, Context.Session.SessionID, handler, url,
                                    valueParameters);
            }
            catch (WebControlSessionExpiredException ex)
            {
                LoginPage.Logout(ex.Message, Request);
            }
            catch (SecurityException)
            {
                LoginPage.Logout();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                // Rethrowing lets NavigationPostBack show the error as a message instead of
                // navigating.
                throw;
            }
        }

        private void SetupDesktopParameters()
        {
            var handler = GetHandler();
            var valueParameters = handler.GetParameterValues(GetElementValueByName("PrimitiveFullName"),
                GetElementValueByName("ReactionId"));
            // DesktopId is parsed before the try block. A missing or malformed id throws straight
            // to NavigationToDesktopPostBack's catch, which shows it as a message.
            var desktopId = new Guid(GetElementValueByName("DesktopId"));

            ReplacedRegionInfo replacedRegionInfo = null;
            // Region replacement information is built only when ReplaceRegionId is present and not
            // empty; otherwise the helper gets null.
            if (!string.IsNullOrEmpty(GetElementValueByName("ReplaceRegionId")))
            {
                replacedRegionInfo = GetReplaceRegionInfo();
            }

            try
            {
                var setupDesktopParametersHelper = new SetupDesktopParametersHelper(desktopId, valueParameters, Context.User.Identity.Name,
                                                                                    Context.Session.SessionID, handler.ProjectName, replacedRegionInfo);
                setupDesktopParametersHelper.SetupParametersToDesktopEx();
            }
            catch (WebControlSessionExpiredException ex)
            {
                LoginPage.Logout(ex.Message, Request);
            }
            catch (SecurityException)
            {
                LoginPage.Logout();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                throw;
            }
        }

        private ReplacedRegionInfo GetReplaceRegionInfo()
        {
            // Every element here except PresentationName and ValueParameters must be a valid GUID
            // string, or construction throws.
            var replaceRegionId = new Guid(GetElementValueByName("ReplaceRegionId"));
            var typeCode = new Guid(GetElementValueByName("TypeCode"));
            var presentationName = GetElementValueByName("PresentationName");
            var projectItemId = new Guid(GetElementValueByName("ProjectItemId"));
            var treeId = new Guid(GetElementValueByName("TreeId"));
            var nodeId = new Guid(GetElementValueByName("NodeId"));
            var valueParameters = GetElementValueByName("ValueParameters");
            return new ReplacedRegionInfo(replaceRegionId, typeCode,
                                                        presentationName, projectItemId, treeId,
                                                        nodeId, valueParameters);
        }

        private string GetElementValueByName(string nameElement)
        {
            // Looks only at direct children of the callback root and returns the first match, or
            // null when the element is absent.
            return (from element in _callBackParameters.Nodes().OfType<XElement>()
                    where element.Name == nameElement
                    select element.Value.ToString(CultureInfo.InvariantCulture)).
                    FirstOrDefault();
        }

        private MnemoschemePresentationHandler GetHandler()
        {
            // Reuses the handler already created during this request.
            if (_handler != null)
                return _handler;
            try
            {
                // Creation failures are traced, recorded for Error.aspx, and the request is
                // transferred there.
                _handler = MnemoschemePresentationHandler.Create(Context);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                Context.AddError(ex);
                Server.Transfer("~/Error.aspx");
            }
            return _handler;
        }
    }
}
