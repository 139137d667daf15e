/*
 * Tests a chosen endpoint from the designer. A missing service, endpoint or configuration throws
 * WebServiceException, a failed check is only logged, and success shows a message box.
 */
namespace Ralvatix.ObjectModel.WebServiceConnector
{
	public static class WebServiceConnectorUtilities
	{
		public static void CheckConnectionToWebService(Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcService webSvcService, Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcEndpoint webSvcEndpoint)
		{
			if (webSvcService == null || webSvcEndpoint == null)
			{
				throw new Ralvatix.ObjectModel.WebServiceConnector.Exceptions.WebServiceException(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.WebServiceNotSelected);
			}

			// A direct cast: a service object of another type throws InvalidCastException instead
			// of reaching the null check.
			Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcConfiguration webSvcConfiguration = (Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcConfiguration)webSvcService.GetService(typeof(Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcConfiguration));
			if (webSvcConfiguration == null)
			{
				throw new Ralvatix.ObjectModel.WebServiceConnector.Exceptions.WebServiceException(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.WebServiceConfigurationNotFound);
			}

			try
			{
				webSvcConfiguration.DoCheckConnection(webSvcEndpoint.Id, System.Guid.Empty);

				_ = System.Windows.Forms.MessageBox.Show(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.WebServiceConnectionIsOk, Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.WebServiceConnector, System.Windows.Forms.MessageBoxButtons.OK);
			}
			catch (System.Exception e)
			{
				Ralvatix.Tools.Logging.Log.TraceError(WebServiceConnectorLog.Trace, e);
			}
			finally
			{
				webSvcConfiguration.Dispose();
			}
		}
	}
}
