/*
 * Checks that a WideTrack web service connection works, and finds which services expose WideTrack
 * configuration. CheckConnectionToWebService first requires a service and both endpoints. It then
 * gets the service's IWtWebServiceConfiguration and runs a browse check on the metadata endpoint,
 * then a runtime check on the operational endpoint. A message box appears only if both checks
 * succeed. GetWtWebServices is an extension on IWebSvcManager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
	public static class WebServiceWideTrackConnectorUtilites
	{
		/// <summary>
		/// Throws WebServiceWideTrackException for the first missing selection, checked in order:
		/// service, metadata endpoint, operational endpoint. An exception from either check call is
		/// not caught, so it reaches the caller and no message box is shown.
		/// </summary>
		public static void CheckConnectionToWebService(IWebSvcService webSvcService, IWebSvcEndpoint metadataWebSvcEndpoint, IWebSvcEndpoint operationalWebSvcEndpoint)
		{
			if (webSvcService == null)
			{
				throw new WebServiceWideTrackException(Strings.WebServiceNotSelected);
			}

			if (metadataWebSvcEndpoint == null)
			{
				throw new WebServiceWideTrackException(Strings.MetadataEndPointNotSelected);
			}

			if (operationalWebSvcEndpoint == null)
			{
				throw new WebServiceWideTrackException(Strings.OperationalEndPointNotSelected);
			}

			// A null result from GetService means the service does not expose
			// IWtWebServiceConfiguration.
			var hostWcfProvider = (IWtWebServiceConfiguration)webSvcService.GetService(typeof(IWtWebServiceConfiguration));

			if (hostWcfProvider == null)
			{
				throw new WebServiceWideTrackException(Strings.WebServiceConfigurationNotFound);
			}

			try
			{
				hostWcfProvider.DoBrowseCheckConnection(metadataWebSvcEndpoint.Id);

				hostWcfProvider.DoRuntimeCheckConnection(operationalWebSvcEndpoint.Id);

				MessageBox.Show(Strings.WebServiceConnectionIsOk, Strings.WebServiceWideTrackConnector, MessageBoxButtons.OK);
			}
			finally
			{
				// Runs whether the checks succeed or throw, so the configuration obtained above is
				// disposed either way.
				hostWcfProvider.Dispose();
			}
		}

		/// <summary>
		/// Возвращает список доступных в Web-серверах сервисов реализующих IWtWebServiceConfiguration.
		/// </summary>
		public static IEnumerable<IWebSvcService> GetWtWebServices(this IWebSvcManager webSvcManager)
		{
			Constraints.ParameterNotNull(webSvcManager, "webSvcManager");
			// Lazily filters the services down to those exposing IWtWebServiceConfiguration. Each
			// enumeration calls GetService again, and each configuration object obtained is
			// disposed once it has been checked.
			return webSvcManager.Services
					  .Select(webSvcService => new
					  {
						  webSvcService,
						  wtWebServiceConfiguration = (IWtWebServiceConfiguration)webSvcService.GetService(typeof(IWtWebServiceConfiguration))
					  })
					  .Where(e =>
					  {
						  // Services whose GetService returns null are dropped, and only non-null
						  // configurations reach the Dispose call.
						  if (e.wtWebServiceConfiguration == null)
						  {
							  return false;
						  }

						  e.wtWebServiceConfiguration.Dispose();
						  return true;
					  })
					  .Select(e => e.webSvcService);
		}
	}
}
