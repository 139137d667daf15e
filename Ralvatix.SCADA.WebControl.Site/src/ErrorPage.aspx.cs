/*
 * Shows the last unhandled server error on first load as a short message, a detail block that can
 * be toggled, and a mailto link to support. Page_Load reads Server.GetLastError, appends the
 * innermost exception's message when it differs, and builds the detail text from that innermost
 * exception. It then fills the page controls and clears the error. SupportMailAdress comes from
 * application settings and falls back to an empty string, so the page still renders if the
 * settings cannot be read.
 */
using System;
using System.Diagnostics;
using System.Web.UI;
using Ralvatix.SCADA.WebControl.Site.Code;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site  
{
    public partial class ErrorPage : Page
    {
        public string SupportMailAdress
        {
            get
            {
                // Any exception here is traced and swallowed, so a settings failure cannot break
                // the error page itself; the link and tooltip then simply carry no address.
                try
                {
                    return WebControlApplication.Settings.SupportMailAdress;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                }
                return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first GET builds the error view.
            if (IsPostBack) return;
            var lastError = Server.GetLastError();
            if (lastError != null)
            {
                string errorMessage = lastError.Message;
                // Only this trimmed text goes into the mail body: a 300-character message keeps
                // its first 240 characters, and one of 239 stays whole.
                string shortErrorMessage = errorMessage.Length < 240 ? errorMessage : errorMessage.Substring(0, 240);
                var detailErrorMessage = string.Format(Strings.ErrorWhileProccessing_Format, Environment.NewLine,
                    Request.Url,
                    lastError.Message, lastError);

                // GetBaseException returns the innermost exception, or the exception itself when
                // it has no inner one; in that case the messages match and nothing is appended.
                Exception baseException = Server.GetLastError().GetBaseException();
                if (baseException != null)
                {
                    // For example, an outer "Error executing child request" with inner "Timeout"
                    // shows as "Error executing child request || Timeout".
                    if (!baseException.Message.Equals(errorMessage) && !String.IsNullOrEmpty(baseException.Message))
                    {
                        errorMessage = errorMessage + " || " + baseException.Message;
                    }

                    // This replaces the detail built above, so the outer exception's detail is
                    // kept only when there is no base exception.
                    detailErrorMessage = string.Format(Strings.ErrorWhileProccessing_Format, Environment.NewLine,
                        Request.Url,
                        baseException.Message, baseException);
                }

                // The detail link's onclick set below calls ToggleDivState, so the script library
                // is registered on the same pass.
                Page.ClientScript.RegisterClientScriptInclude("ScriptsLibrary", "Scripts/Scripts.js");
                // Format slots: 0 is the address, 1 the subject text, 3 the version after it, and
                // 2 the body. The subject, version and body are URL-encoded.
                SendErrorHyperLink.NavigateUrl =
                    string.Format("mailto:{0}?subject={1}%20{3}&body={2}", SupportMailAdress,
                        Uri.EscapeDataString(Strings.ErrorInWebControl), Uri.EscapeDataString(shortErrorMessage),
                        Uri.EscapeDataString(WebControlApplication.GetVersion()));
                SendErrorHyperLink.Text = Strings.SendToSupport;
                SendErrorHyperLink.ToolTip = Strings.SendToSupportToolTip + SupportMailAdress;
                SendErrorHyperLink.Visible = true;
                DetailHyperLink.Visible = true;
                DetailHyperLink.Text = Strings.Details;
                DetailHyperLink.ToolTip = Strings.DetailsToolTip;
                DetailHyperLink.Attributes["onclick"] = "return ToggleDivState('DetailErrorText');";
                ErrorHeaderText.InnerText = Strings.ErrorCallToAdministrator;
                ErrorText.InnerText = errorMessage;
                DetailErrorText.InnerText = detailErrorMessage;
            }
            // Runs whether or not an error was found, so ASP.NET no longer treats the error as
            // pending once this page has handled it.
            Server.ClearError();
        }
    }
}
