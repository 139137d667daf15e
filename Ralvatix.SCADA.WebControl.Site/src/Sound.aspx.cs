/*
 * Serves the client's sound polling through an ASP.NET client callback. The first load writes the
 * handler's refresh rate into a hidden field and registers a CallServer script whose results go to
 * the client function PlaySound. Each callback carries a list of project items and checks each one
 * for a sound change through a SoundServiceHandler kept in session, returning one entry per item.
 * Handler failures are traced and become empty entries rather than errors.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.Code;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;



namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class Sound : System.Web.UI.Page, ICallbackEventHandler
    {
        /// <summary>
        /// Caches, for this request, the handler stored in session under "handler".
        /// </summary>
        private SoundServiceHandler m_soundHandler;
        protected string m_callbackResult;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
                return;

            // Without a handler, neither the refresh rate nor the callback script is set up.
            SoundServiceHandler handler = GetSoundHandler();
            if (handler == null)
                return;

            RefreshRate.Value = handler.RefreshRate;

            // Builds the client call that sends arg to the server and hands the result to the
            // PlaySound client function.
            string cbReference = this.Page.ClientScript.GetCallbackEventReference(this, "arg", "PlaySound", null, false);
            string callbackScript = "function CallServer(arg) { " + cbReference + "; }";

            // Registers the CallServer script block only once per page.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("CallServerScript"))
                this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "CallServerScript", callbackScript, true);
        }

        private SoundServiceHandler GetSoundHandler()
        {
            try
            {
                // Creates and stores the handler only once per session; later requests reuse it
                // from session. If Create throws, the error is traced, null is returned, and the
                // next call tries again.
                if (m_soundHandler == null && Session["handler"] == null)
                {
                    m_soundHandler = SoundServiceHandler.Create(Context);
                    Session["handler"] = m_soundHandler;
                }
                else
                {
                    if (m_soundHandler == null)
                        m_soundHandler = (SoundServiceHandler)Session["handler"];
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.TraceError(exc.ToString());
            }

            return m_soundHandler;
        }

        /// <summary>
        /// Encodes one item's result: "START^" followed by the escaped sound path, "STOP", or empty
        /// when nothing changed or the check failed.
        /// </summary>
        private string CheckSoundChange(string projectName, Guid projectItemId)
        {
            SoundChangeType changeType = SoundChangeType.None;
            string soundPath = String.Empty;

            try
            {
                SoundServiceHandler handler = GetSoundHandler();
                if (handler != null)
                    changeType = handler.CheckSoundChange(Context.User.Identity.Name, Context.Session.SessionID, projectName, projectItemId, out soundPath);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.TraceError(exc.ToString());
            }

            string result = String.Empty;

            switch (changeType)
            {
                case SoundChangeType.Start:
                    result =
                        "START" +
                        "^" +
                        Uri.EscapeUriString(soundPath);
                    break;

                case SoundChangeType.Stop:
                    result = "STOP";
                    break;

                default:
                    result = String.Empty;
                    break;
            }

            return result;
         }

        public string GetCallbackResult()
        {
            return m_callbackResult;
        }
       
        /// <summary>
        /// After unescaping, the argument is a list of items separated by '&amp;', each written as
        /// projectName;guid. The second field must parse as a Guid, since new Guid throws otherwise
        /// and nothing here catches it. For example, "A;g1&amp;B;g2" with A starting and B
        /// unchanged builds "START^p;;", which becomes "START^p;".
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            m_callbackResult = string.Empty;

            if (eventArgument == string.Empty)
               return;

            eventArgument = Uri.UnescapeDataString(eventArgument);

            string[] array_items = eventArgument.Split('&');

            for (int i = 0; i < array_items.Length; i++)
            {
                string[] itemInfo = array_items[i].Split(';');

                string projectName = itemInfo[0];
                Guid projectItemId = new Guid(itemInfo[1]);

                m_callbackResult = m_callbackResult + CheckSoundChange(projectName, projectItemId) + ";";
            }

            // Drops the final ';' so the result holds one entry per item separated by ';'.
            if (m_callbackResult != string.Empty)
                m_callbackResult = m_callbackResult.Remove(m_callbackResult.Length - 1);
        }  
    }
}
