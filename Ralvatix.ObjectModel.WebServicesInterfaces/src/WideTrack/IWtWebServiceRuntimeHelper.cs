/*
 * Extends the web service runtime helper with sync and async endpoint lookups by service and
 * endpoint ID that also take extra options keyed by an enum.
 */
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack
{
	public interface IWtWebServiceRuntimeHelper : IWebServiceRuntimeHelper
	{
		IWebSvcRuntimeEndpoint WtGetEndpointRuntime(object context, IWebSvcManager manager, Guid serviceId, Guid endpointId, IDictionary<WtExtensionParam, object> extParams);
		/// <summary>
		/// The async variant also takes a callback and an ISynchronizeInvoke.
		/// </summary>
		IWebSvcRuntimeEndpointAsync WtGetAsyncEndpointRuntime(object client, IWebSvcManager manager, Guid serviceId, Guid endpointId, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize, IDictionary<WtExtensionParam, object> extParams);
	}
	/// <summary>
	/// Keys for the extension parameter dictionaries, whose values are typed as object.
	/// </summary>
	public enum WtExtensionParam
	{
		HoldingTime,
		ProjectHoldingTime
	}
}
