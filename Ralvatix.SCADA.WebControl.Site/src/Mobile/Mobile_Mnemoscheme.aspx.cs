/*
 * Mobile page that shows the diagram chosen on DataRateMobilePage. On the first request, reached
 * by Server.Transfer, it takes the handler from the previous page and saves it in session.
 * CreateChildControls reads that session entry on every request and appends the presentation name
 * to the form title.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;
using System.Web.UI;
using System.Web.UI.MobileControls;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.Site.Mobile
{
	public class Mobile_Mnemoscheme : System.Web.UI.MobileControls.MobilePage
	{
		protected System.Web.UI.MobileControls.Form MnemoschemeForm;
		protected System.Web.UI.MobileControls.Label MnemoschemeFormTitleLabel;
		protected System.Web.UI.MobileControls.Command RefreshCommand;
		protected System.Web.UI.MobileControls.Image MobileMnemoschemeImage;
		protected System.Web.UI.MobileControls.Label MnemoschemeFormErrorLabel;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				// PreviousPage is null on direct navigation, which leaves any earlier session
				// value in place.
				if (PreviousPage != null)
				{
					if (PreviousPage is DataRateMobilePage)
					{
						var page = (DataRateMobilePage)PreviousPage;
						var info = page.PresentationHandler;
						// Stored in the user's session so the diagram is still known on postbacks,
						// when PreviousPage is null.
						Session["Mobile_Mnemoscheme"] = info;
					}
				}
			}
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();

			// Reads the session rather than PreviousPage because this also runs on postbacks.
			var info = Session["Mobile_Mnemoscheme"] as PresentationHandler;
			if (info != null)
			{
				// For example, title "Scheme" and presentation name "Pump" give "Scheme: Pump".
				MnemoschemeForm.Title = MnemoschemeForm.Title + ": " + info.PresentationName;
			}
		}

		private void InitializeCommands(IList<ActionBase> actions)
		{
			foreach (ActionBase item in actions)
			{
			}
		}
	}
}
