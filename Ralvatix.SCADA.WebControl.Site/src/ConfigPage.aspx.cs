/*
 * Code-behind for a configuration page whose load handler does nothing, so the page shows only its
 * markup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Alarms;
using ActiveConfigData = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class ConfigPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
