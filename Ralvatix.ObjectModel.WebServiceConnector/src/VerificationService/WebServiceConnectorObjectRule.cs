using System;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;

namespace Ralvatix.ObjectModel.WebServiceConnector.VerificationService
{
	/// <summary>
	/// A rule for verification the <see cref="Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject"/> object.
	/// </summary>
	internal sealed class WebServiceConnectorObjectRule : Rule
	{
		#region Check(object target, TroubleGroup group)
		/// <summary>
		/// Checks the specified target and puts found troubles into the specified troubles group.
		/// </summary>
		/// <param name="target">The checking target.</param>
		/// <param name="group">The troubles group where found troubles will appended.</param>
		protected override void Check(object target, TroubleGroup group)
		{
			// The direct cast throws on any other type, so the null check only filters a null
			// target.
			var webSvcConnector = (WebServiceConnectorObject)target;
			if (webSvcConnector == null)
			{
				return;
			}

			Guid webSvcId = webSvcConnector.WebServiceId;
			// An unset service id is reported and the lookup is skipped, because there is nothing
			// to look up.
			if (webSvcId == Guid.Empty)
			{
				group.Troubles.Add(new WebServiceNotFoundTrouble(string.Format(Strings.Trouble_WebServiceNotSet, webSvcConnector.FullName),
					Strings.Trouble_WebServiceNotFound_Desc, webSvcConnector));
				return;
			}

			// With no IWebSvcManager service available, existence cannot be checked, so no trouble
			// is reported.
			var webSvcManager = (IWebSvcManager)webSvcConnector.GetService(typeof(IWebSvcManager));
			if (webSvcManager == null)
			{
				return;
			}

			if (webSvcManager.Services[webSvcId] == null)
			{
				group.Troubles.Add(new WebServiceNotFoundTrouble(string.Format(Strings.Trouble_WebServiceNotFound, webSvcConnector.WebServiceName),
					Strings.Trouble_WebServiceNotFound_Desc, webSvcConnector));
			}
		}
		#endregion
	}
}
