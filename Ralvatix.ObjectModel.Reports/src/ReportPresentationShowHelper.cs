using Ralvatix.ObjectModel.Reports.ViewControllers;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Reports
{
	/// <summary>
	/// Opens the script of a report presentation from the script browser.
	/// </summary>
	public class ReportPresentationShowHelper : IShowScriptHelper
	{
		public void ShowScript(IScriptModuleClient client, object addParam)
		{
			var presentation = client as ReportPresentation;
			if (presentation == null)
				return;

			var controller = ViewController.GetViewController(presentation) as ReportPresentationViewController;
			if (controller != null)
				controller.EditScript();
		}
	}
}
