/*
 * Hosts a data sources editor and, outside design mode, fills it from the running
 * WebControlApplication instance. The constructor first builds the child controls, then saves the
 * application's internal data sources into a new LinksSection, wraps that in Links and assigns it
 * to the editor.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.SCADA.WebControl;
using Ralvatix.SCADA.WebControl.Linking;
using Ralvatix.SCADA.WebControl.DataSources;

namespace Ralvatix.SCADA.WebControl.Design
{
    [Serializable]
    public struct UserSessionInfo
    {
        public string UserName;
        public string LastAccess;
        public string SessionId;

        /// <summary>
        /// The first argument is the session id, not the user name.
        /// </summary>
        public UserSessionInfo(string sessionId, string userName, string lastAccess)
        {
            this.UserName = userName;
            this.LastAccess = lastAccess;
            this.SessionId = sessionId; 
        }

    }

    public partial class WebControlConfigurationControl : UserControl
    {
        readonly WebControlApplication _webControlApplication;
	
        public WebControlConfigurationControl()
        {
            InitializeComponent();
            if (!this.DesignMode)
           {
                WebControlApplication webControlApplication = WebControlApplication.Instance;
                // With no instance, the field stays null and the editor keeps the null DataSources
                // set during InitializeComponent.
                if (webControlApplication != null)
                {
                    _webControlApplication = webControlApplication;
                    InitializeDataSourcesList();
                }
            }
        }
        /// <summary>
        /// Requires _webControlApplication to be set.
        /// </summary>
        private void InitializeDataSourcesList()
        {
			LinksSection linksSection = new LinksSection();
			_webControlApplication.InternalDataSources.Save(linksSection);        	
			Links links = new Links(linksSection);
        	dataSourcesControl.DataSources = links;
        }
    }
}
