/*
 * Serves a project's current sound to the browser as a WAV stream. Requests missing any of the
 * four required parameters get an empty response. Otherwise a SoundServiceHandler built from the
 * request fetches the bytes for the given user and session, and any failure becomes a 503 carrying
 * the error message.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public class SoundHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            if (!SoundServiceHandler.IfRequestValid(context.Request))
            {
                return;
            }
            
            // The response is marked cacheable with no expiry, so a client or proxy may reuse the
            // bytes for the same URL.
            context.Response.Cache.SetValidUntilExpires(true);
            context.Response.Cache.SetExpires(DateTime.MaxValue);
            context.Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
            context.Response.Cache.SetMaxAge(TimeSpan.MaxValue);
            
            try
            {
                var serviceHandler = SoundServiceHandler.Create(context);
                byte[] sound = serviceHandler.GetSound(context.Request["UserName"], context.Request["SessionId"]);
				context.Response.ContentType = "audio/wav";

                // A null result still yields a WAV-typed response, just with an empty body.
                if (sound != null)
                {
                    context.Response.BinaryWrite(sound);
                }
            }
            catch (Exception ex)
            {
                context.Response.Clear();
                context.Response.StatusCode = 503;
                context.Response.StatusDescription = Strings.Error + ": " + ex.Message;
                context.Response.End();
            }
        }
    }  
}
