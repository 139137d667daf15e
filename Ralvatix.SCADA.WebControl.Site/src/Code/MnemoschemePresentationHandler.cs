/*
 * Bridges web requests for a mnemoscheme presentation to a server-side handler, which it reaches
 * through the cast `PresentationHandler` property. `Create` checks the context and request, builds
 * the instance and runs `Initialize`. The constructor fills the refresh rate and click settings
 * from application settings, and `Initialize` then lets cookies or the request override the
 * refresh rate and toolbar visibility. Each forwarding method passes `RequestParams` to the server
 * handler. On any exception it calls `ResetServiceHandler` and repeats the same call once, so a
 * second failure reaches the caller.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using System.Text;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Mnemoscheme presentation handler.
    /// </summary>
    public class MnemoschemePresentationHandler : PresentationHandler
    {
		/// <summary>
		/// Refresh rate as text in seconds; after `Initialize` it may hold a cookie or request
		/// value copied as is, and `CreatePageUrl` reads it through `RefreshRate`.
		/// </summary>
		private string m_refreshRate;

        /// <summary>
        /// Presentation type code id.
        /// </summary>
        public static readonly Guid SPresentationTypeCodeId = new Guid("631377FA-CC97-40e4-9FE9-281785311CF2");

        private const string imageUrl = "Images/Presentation.ico";

        private const string presentationPageName = "Mnemoscheme.aspx";

        /// <summary>
        /// Initializes a new instance of the <see cref="MnemoschemePresentationHandler"/> class.
        /// </summary>
        public MnemoschemePresentationHandler()
        {
	        // The setting is in milliseconds and is stored as seconds, e.g. 2500 becomes "2.5" via
	        // `FromMilliseconds`.
	        m_refreshRate = FromMilliseconds(WebControlApplication.Settings.MnemoshemeDefaultRefreshRate);
			// Both click settings are kept as invariant-culture strings, so the digits do not
			// depend on the server culture.
			AssociatedClicksCount = WebControlApplication.Settings.AssociatedClicksCount.ToString(CultureInfo.InvariantCulture);
			AssociatedClickDelay = WebControlApplication.Settings.AssociatedClickDelay.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the image URL.
        /// </summary>
		/// <returns>The image URL.</returns>
        public override string ImageUrl => imageUrl;


	    /// <summary>
        /// Gets the type of the service.
        /// </summary>
        /// <value>The type of the service.</value>
        public override Guid ServiceTypeCode => SPresentationTypeCodeId;


	    /// <summary>
		/// Gets the name of the presentation page.
		/// </summary>
		/// <value>The name of the presentation page.</value>
		/// <returns>The name of the presentation page.</returns>
		public override string PresentationPageName => presentationPageName;

	    /// <summary>
	    /// The cast runs on every access, so after `ResetServiceHandler` the retry in each method
	    /// uses the newly obtained handler; a null service handler gives null here rather than an
	    /// exception.
	    /// </summary>
	    private IServerMnemoschemePresentationHandler PresentationHandler => (IServerMnemoschemePresentationHandler)this.GetServiceHandler();

	    /// <summary>
        /// Gets a value indicating whether the default tool bar should be displayed.
        /// </summary>
        /// <value>If <c>true</c>, the default tool bar should be displayed.</value>
        protected override bool ShowToolBarByDefault => false;


		/// <summary>
		/// Plain string with no parsing or range check; whatever is set here is appended to the
		/// page URL.
		/// </summary>
		public string RefreshRate
	    {
			get { return m_refreshRate; }
		    set { m_refreshRate = value; }
	    }

	    public string AssociatedClicksCount { get; set; }
			
		public string AssociatedClickDelay { get; set; }

		/// <summary>
		/// Float division keeps fractions: 1000 gives "1" and 1500 gives "1.5". `Convert.ToString`
		/// formats with the current culture.
		/// </summary>
		private static string FromMilliseconds(int milliseconds)
		{
			return Convert.ToString(milliseconds/1000f);
		}

		/// <summary>
		/// Create presentation handler.
		/// </summary>
		public static MnemoschemePresentationHandler Create(HttpContext context)
        {
            // Both checks run before construction, so no instance is created for a null context or
            // an invalid request.
            if (context == null)
            {
                throw new WebControlException("Context not provided!");
            }

            if (!IfRequestValid(context.Request))
            {
                throw new WebControlException("Request not valid!");
            }

            MnemoschemePresentationHandler presentationHandler = new MnemoschemePresentationHandler();
            // Must follow construction because it calls the base initialization and then overrides
            // the defaults set in the constructor.
            presentationHandler.Initialize(context);
            return presentationHandler;
        }

        protected override void Initialize(HttpContext context)
        {
            base.Initialize(context);
			// The cookie name comes from `GetRefreshRateCookieName`, which validates the request
			// again and can throw. A present cookie wins over the `RefreshRate` request value, and
			// a cookie with a null value keeps the setting default.
			var cookie = context.Request.Cookies.Get(GetRefreshRateCookieName(context));
			if (cookie != null) m_refreshRate = cookie.Value ?? m_refreshRate;
			else m_refreshRate = context.Request["RefreshRate"] ?? m_refreshRate;
			// Toolbar visibility changes only when the cookie exists and parses as a boolean, e.g.
			// "True" or "false". Otherwise the value left by the base class stays.
			bool showToolBar;
			var toolbarCookie = context.Request.Cookies.Get(GetShowToolbarCookieName(context));
			if (toolbarCookie != null && bool.TryParse(toolbarCookie.Value, out showToolBar)) ShowToolBar = showToolBar;
        }

        /// <summary>
        /// Repeats the checks from `Create` so the method can also be called on its own. The name
        /// comes from the base class with a ":RefreshRate:" marker.
        /// </summary>
        public string GetRefreshRateCookieName(HttpContext context)
        {
            if (context == null)
            {
                throw new WebControlException("Context not provided!");
            }

            if (!IfRequestValid(context.Request))
            {
                throw new WebControlException("Request not valid!");
            }

            return base.CreateCookieName(context, ":RefreshRate:");
        }

        /// <summary>
        /// Same checks as `GetRefreshRateCookieName`, with a ":ShowToolbar:" marker so the two
        /// cookies get distinct names.
        /// </summary>
        public string GetShowToolbarCookieName(HttpContext context)
        {
            if (context == null)
            {
                throw new WebControlException("Context not provided!");
            }

            if (!IfRequestValid(context.Request))
            {
                throw new WebControlException("Request not valid!");
            }

            return base.CreateCookieName(context, ":ShowToolbar:");
        }

        /// <summary>
        /// Creates the page URL.
        /// </summary>
        protected override string CreatePageUrl()
        {
            StringBuilder builder = new StringBuilder(base.CreatePageUrl());
            // Added with "&" after the base URL. The value is appended raw, without URL encoding.
            builder.Append("&RefreshRate=");
            builder.Append(RefreshRate);
            return builder.ToString();
        }

        /// <summary>
        /// True only when all eight keys are present and `Type` parses as a GUID equal to
        /// `SPresentationTypeCodeId`. A request whose `Type` holds another presentation's GUID, or
        /// non-GUID text, returns false.
        /// </summary>
        public static bool IfRequestValid(HttpRequest request)
        {
            Guid typeId;
            return request["Type"] != null && request["ObjectId"] != null && request["Name"] != null &&
                   request["ProjectName"] != null && request["ProjectItemId"] != null && request["TreeId"] != null &&
                   request["DesktopId"] != null && request["ValueParameters"] != null &&
                   Guid.TryParse(Convert.ToString(request["Type"]), out typeId) && typeId == SPresentationTypeCodeId;
        }

        public string CreateHandlerUrl()
        {
            StringBuilder builder = new StringBuilder();
            // Relative handler address. Its query string is whatever the base `CreateUrl`
            // produces.
            builder.Append("Mnemoscheme.ashx?");
            builder.Append(CreateUrl());

            return builder.ToString();
        }

        /// <summary>
        /// `userName` and `sessionId` are not forwarded; the server call is identified only by
        /// `RequestParams` and the posted value.
        /// </summary>
        public void DoClick(string userName, string sessionId, string postBackValue)
        {
            try
            {
                PresentationHandler.DoClick(RequestParams, postBackValue);
                return;
            }
            catch (Exception)
            {
                this.ResetServiceHandler();
                PresentationHandler.DoClick(RequestParams, postBackValue);
            }
        }

        /// <summary>
        /// Coordinates are passed through unchanged, with no bounds check here.
        /// </summary>
        public void DoCoordinatedClick(int x, int y)
        {
			try
			{
				PresentationHandler.DoCoordinatedClick(RequestParams, x, y);
				return;
			}
			catch (Exception)
			{
				this.ResetServiceHandler();
				PresentationHandler.DoCoordinatedClick(RequestParams, x, y);
			}
        }

        public IList<HotSpotBase> GetHotSpots(string userName, string sessionId)
        {
	        try
	        {
		        return PresentationHandler.GetHotSpots(RequestParams);
	        }
	        catch (Exception)
	        {
				this.ResetServiceHandler();
				return PresentationHandler.GetHotSpots(RequestParams);
			}
        }

        /// <summary>
        /// Returns the raw image bytes from the server handler, retrying once after a reset.
        /// </summary>
        public byte[] GetMnemosheme(string userName, string sessionId)
        {
	        try
	        {
		        return PresentationHandler.GetMnemosheme(RequestParams);
	        }
	        catch (Exception)
	        {
		        this.ResetServiceHandler();
		        return PresentationHandler.GetMnemosheme(RequestParams);
	        }
        }

        /// <summary>
        /// Entered value is forwarded as text; any parsing happens in the server handler.
        /// </summary>
        public void DoEnterValue(string userName, string sessionId, string primitiveFullName,
            string reactionId, string enteredValue)
        {
			try
			{
				PresentationHandler.DoEnterValue(RequestParams, primitiveFullName, reactionId, enteredValue);
				return;
			}
			catch (Exception)
			{
				this.ResetServiceHandler();
				PresentationHandler.DoEnterValue(RequestParams, primitiveFullName, reactionId, enteredValue);
			}
        }

        public IWebParameter GetInputValue(string userName, string sessionId, string primitiveId, string reactionId)
        {
	        try
	        {
		        return PresentationHandler.GetInputValue(RequestParams, primitiveId, reactionId);
	        }
			catch (Exception)
	        {
		        this.ResetServiceHandler();
		        return PresentationHandler.GetInputValue(RequestParams, primitiveId, reactionId);
	        }
        }

        /// <summary>
        /// The comment text goes to the server handler together with the primitive and reaction
        /// identifiers.
        /// </summary>
        public void DoAckCondition(string userName, string sessionId, string primitiveFullName, string reactionId, string comment)
        {
	        try
	        {
		        PresentationHandler.DoAckCondition(RequestParams, primitiveFullName, reactionId, comment);
				return;
			}
	        catch (Exception)
	        {
		        this.ResetServiceHandler();
		        PresentationHandler.DoAckCondition(RequestParams, primitiveFullName, reactionId, comment);
			}
        }

        /// <summary>
        /// Tells the caller whether the reaction requires a comment before `DoAckCondition`.
        /// </summary>
        public bool GetNeedCommentState(string userName, string sessionId, string reactionId)
        {
	        try
	        {
		        return PresentationHandler.GetNeedCommentState(RequestParams, reactionId);
	        }
			catch (Exception)
	        {
		        this.ResetServiceHandler();
		        return PresentationHandler.GetNeedCommentState(RequestParams, reactionId);
	        }
        }

        /// <summary>
        /// Unlike the other forwarders, the server call runs only when both the handler and
        /// `RequestParams` are non-null, both on the first try and after a reset.
        /// </summary>
        public IEnumerable<IWebParameter> GetParameters(string userName, string sessionId, out bool needUpdate)
        {
	        try
	        {
		        if (PresentationHandler != null && RequestParams != null)
		        {
			        return PresentationHandler.GetParameters(RequestParams, out needUpdate);
		        }
	        }
				catch (Exception)
	        {
		        this.ResetServiceHandler();
				if (PresentationHandler != null && RequestParams != null)
				{
					return PresentationHandler.GetParameters(RequestParams, out needUpdate);
				}
	        }
	        // Reached when a null guard fails on either path, so callers must handle a null result
	        // with `needUpdate` false.
	        needUpdate = false;
	        return null;
        }

        public void SetParameters(string userName, string sessionId, IList<IWebParameter> parameters)
        {
	        try
	        {
		        PresentationHandler.SetParameters(RequestParams, parameters);
				return;
		        }
        catch (Exception)
	        {
		        this.ResetServiceHandler();
		        PresentationHandler.SetParameters(RequestParams, parameters);
			}
        }

        /// <summary>
        /// Overrides the base version to forward the value parameters string to the server handler
        /// with the same single retry.
        /// </summary>
        public override void SetValueParameters(string userName, string sessionId, string valueParameters)
        {
	        try
	        {
		        PresentationHandler.SetValueParameters(RequestParams, valueParameters);
				return;
			}
	        catch (Exception)
	        {
		        this.ResetServiceHandler();
		        PresentationHandler.SetValueParameters(RequestParams, valueParameters);
			}
        }

	    /// <summary>
	    /// Returns the sequence produced by the server handler as is; a retry after a reset asks
	    /// again from scratch.
	    /// </summary>
	    public IEnumerable<Lib.HotSpots.Action> GetActions(string primitiveFullName)
	    {
			try
			{
				return PresentationHandler.GetActions(RequestParams, primitiveFullName);
			}
			catch (Exception)
			{
				this.ResetServiceHandler();
				return PresentationHandler.GetActions(RequestParams, primitiveFullName);
			}
	    }

	    /// <summary>
	    /// Forwards only the primitive name; which actions apply is decided by the server handler.
	    /// </summary>
	    public void ApplyNowTypeActions(string primitiveFullName)
	    {
			try
			{
				PresentationHandler.ApplyNowTypeActions(RequestParams, primitiveFullName);
				return;
			}
			catch (Exception)
			{
				this.ResetServiceHandler();
				PresentationHandler.ApplyNowTypeActions(RequestParams, primitiveFullName);
			}
	    }

	    public string GetParameterValues(string primitiveFullName, string reactionId)
	    {
			try
			{
				return PresentationHandler.GetParameterValues(RequestParams, primitiveFullName, reactionId);
			}
			catch (Exception)
			{
				this.ResetServiceHandler();
				return PresentationHandler.GetParameterValues(RequestParams, primitiveFullName, reactionId);
			}
	    }

	    /// <summary>
	    /// `message` is always assigned by whichever server call returns; if the first call throws,
	    /// the retry call sets it.
	    /// </summary>
	    public bool CheckPermitionsByReaction(string primitiveFullName, string reactionId, out string message)
	    {
			try
			{
				return PresentationHandler.CheckPermitionsByReaction(RequestParams, primitiveFullName, reactionId, out message);
			}
			catch (Exception)
			{
				this.ResetServiceHandler();
				return PresentationHandler.CheckPermitionsByReaction(RequestParams, primitiveFullName, reactionId, out message);
			}
	    }
    }

}
