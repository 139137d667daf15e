using System;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceConnector.VerificationService
{
	/// <summary>
	/// A rule for verification the <see cref="Ralvatix.ObjectModel.WebServiceConnector.TagManaging.WebServiceTagDescriptor"/> object.
	/// </summary>
	internal sealed class WebServiceTagRule : Rule
	{
		#region Check(object target, TroubleGroup group)
		/// <summary>
		/// Checks the specified target and puts found troubles into the specified troubles group.
		/// </summary>
		/// <param name="target">The checking target.</param>
		/// <param name="group">The troubles group where found troubles will appended.</param>
		protected override void Check(object target, TroubleGroup group)
		{
			// The direct cast throws on any type other than WebServiceTagDescriptor, so the null
			// check below only covers a null target.
			var webSvcTag = (WebServiceTagDescriptor)target;
			if (webSvcTag == null)
			{
				return;
			}

			// An empty id means no operation was ever set. The trouble is owned by the tag's group
			// because the tag has no operation to look up, and the check stops here.
			if (webSvcTag.WebSvcOperationId == Guid.Empty)
			{
				group.Troubles.Add(new WebServiceOperationNotFoundTrouble(string.Format(Strings.Trouble_WebServiceOperationNotSet, webSvcTag.FullName),
					Strings.Trouble_WebServiceOperationNotFound_Desc, (IProjectItemBoundObject)webSvcTag.Owner));
				return;
			}

			// From here on, any missing link (group, connector, manager, service, endpoint) ends
			// the check silently. A broken service reference is reported by the connector rule,
			// not once per tag.
			var webGroup = (WebServiceGroup)webSvcTag.Owner;
			if (webGroup == null)
			{
				return;
			}

			WebServiceConnectorObject webSvcConnector = webGroup.GetConnector();
			if (webSvcConnector == null)
			{
				return;
			}

			IWebSvcManager webSvcManager = webSvcConnector.GetWebServiceManager();
			if (webSvcManager == null)
			{
				return;
			}

			IWebSvcService service = webSvcManager.Services[webSvcConnector.WebServiceId];
			if (service == null)
			{
				return;
			}

			IWebSvcEndpoint endpoint = service.Endpoints[webSvcConnector.EndPointId];
			if (endpoint == null)
			{
				return;
			}

			// A set id missing from the endpoint's contract is owned by the tag's group as well, whose
			// tree node the fix opens the tag editor on.
			if (endpoint.Contract.Operations[webSvcTag.WebSvcOperationId] == null)
			{
				group.Troubles.Add(new WebServiceOperationNotFoundTrouble(string.Format(Strings.Trouble_WebServiceOperationNotFound, webSvcTag.Name, webSvcConnector.WebServiceName),
					Strings.Trouble_WebServiceOperationNotFound_Desc, webGroup));
			}
		}
		#endregion
	}
}
