/*
 * Client-side handler for a sound service. Create checks the request, then Initialize reads the
 * project name and project item id from it before any call reaches the server. GetSound and
 * CheckSoundChange forward to the server-side handler. If that first call throws, they reset the
 * handler and try exactly once more, letting a second failure reach the caller.
 */
using System;
using System.Globalization;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{    
    public class SoundServiceHandler : ClientSideServiceHandler
    {
        private const string ProjectNameKey = "ProjectName";
        private const string ProjectItemIdKey = "ProjectItemId";

        public override Guid ServiceTypeCode => _typeCode;

	    private readonly Guid _typeCode = new Guid("C35132DE-F78B-4e88-91D9-2C69E99F2B8B");

        public SoundServiceHandler()
        {
            // Formatted with the invariant culture, so the text does not change with the server's
            // culture settings.
            RefreshRate = WebControlApplication.Settings.SoundDefaultRefreshRate.ToString(CultureInfo.InvariantCulture);
        }

		private IServerSoundHandler ServiceHandler => (IServerSoundHandler)this.GetServiceHandler();

        public static SoundServiceHandler Create(HttpContext context)
        {
            if (context == null)
            {
                throw new WebControlException("Context not provided!");
            }

            if (!IfRequestValid(context.Request))
            {
                throw new WebControlException("Request not valid!");
            }

            var serviceHandler = new SoundServiceHandler();
            serviceHandler.Initialize(context);
            return serviceHandler;
        }

		protected override void Initialize(HttpContext context)
	    {
		    var tmp = Convert.ToString(context.Request[ProjectNameKey]);
		    if (!string.IsNullOrEmpty(tmp))
		    {
				// Only the text before the first comma is kept; for example "Plant1,Plant2" gives
				// "Plant1", and a value with no comma is used whole.
				var splitedString = tmp.Split(',');
				m_projectName = splitedString[0];
		    }

			tmp = Convert.ToString(context.Request[ProjectItemIdKey]);
		    if (!string.IsNullOrEmpty(tmp))
		    {
			    var splitedString = tmp.Split(',');
				string sid = splitedString[0];
				// Throws if the text is not a GUID, which makes Create fail.
				m_projectItemId = new Guid(sid);
		    }
	    }

		public string RefreshRate { get; set; }

        public static bool IfRequestValid(HttpRequest request)
        {            
            // Only checks that all four keys are present; empty values still pass.
            return request[ProjectItemIdKey] != null && request[ProjectNameKey] != null && request["UserName"] != null && request["SessionId"] != null;
        }

		public byte[] GetSound(string userName, string sessionId)
	    {
			try
			{
				return ServiceHandler.GetSound(userName, sessionId, ProjectName, ProjectItemId);
			}
			catch(Exception)
			{
				this.ResetServiceHandler();
				return ServiceHandler.GetSound(userName, sessionId, ProjectName, ProjectItemId);
			}
	    }

		public SoundChangeType CheckSoundChange(string userName, string sessionId, string projectName, Guid projectItemId, out string soundFileName)
	    {
			// Overwrites the project parsed by Initialize with the one passed in before the server
			// is called.
			m_projectName = projectName;
			m_projectItemId = projectItemId;
			try
			{
				return ServiceHandler.CheckSoundChange(userName, sessionId, projectName, projectItemId, out soundFileName);
			}
			catch(Exception)
			{
				this.ResetServiceHandler();
				return ServiceHandler.CheckSoundChange(userName, sessionId, projectName, projectItemId, out soundFileName);
			}
	    }
    }
}
