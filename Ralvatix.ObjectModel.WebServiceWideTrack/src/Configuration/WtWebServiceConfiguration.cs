/*
 * Serves one service descriptor: endpoints are picked by the native name of their contract, and
 * each connection check first looks up the endpoint id in the descriptor and then passes the call
 * to a runtime object made on demand. RuntimeDescriptor, both checks and Dispose all use that one
 * shared object, so after Dispose the next use builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrack.Errors;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Configuration of one WideTrack service descriptor. The runtime object is created on first use
	/// and released by Dispose.
	/// </summary>
	internal sealed class WtWebServiceConfiguration : IWtWebServiceConfiguration
	{
		/// <summary>
		/// Endpoint contracts are compared with these names ordinally, so the case must match
		/// exactly.
		/// </summary>
		internal const string BrowseContractName = "IWTWebServiceBrowse";
		internal const string RuntimeContractName = "IWTWebServiceRuntime";

		private readonly WtServiceDescriptor m_Service;
		private WtWebSvcRuntimeServiceObject m_RuntimeObject;

		internal WtWebServiceConfiguration(WtServiceDescriptor descriptor)
		{
			Constraints.CheckNotNull(descriptor, "descriptor");
			m_Service = descriptor;
		}

		/// <summary>
		/// True when the endpoint's contract is the one named (by its native name).
		/// </summary>
		public static bool IsSupportContract(IWebSvcEndpoint endpoint, string contractName)
		{
			// A null endpoint or an endpoint without a contract gives false instead of throwing.
			return endpoint != null && endpoint.Contract != null &&
				string.Equals(endpoint.Contract.NativeName, contractName, StringComparison.Ordinal);
		}

		private WtWebSvcRuntimeServiceObject RuntimeObject
		{
			get
			{
				if (m_RuntimeObject == null)
				{
					m_RuntimeObject = new WtWebSvcRuntimeServiceObject(m_Service);
				}
				return m_RuntimeObject;
			}
		}

		private IWebSvcEndpoint GetEndpoint(Guid endpointId)
		{
			// A null result becomes a WebSvcException, so a check with an unknown id fails before
			// the runtime object is touched.
			var endpoint = m_Service.Endpoints[endpointId];
			if (endpoint == null)
			{
				throw new WebSvcException(Strings.InvalidEndpointId);
			}
			return endpoint;
		}

		private IEnumerable<IWebSvcEndpoint> GetEndpoints(string contractName)
		{
			// ToList runs the filter at once, so callers get a fixed list instead of a query that
			// would be run again over Endpoints.
			return m_Service.Endpoints.Cast<IWebSvcEndpoint>().Where(endpoint => IsSupportContract(endpoint, contractName)).ToList();
		}

		#region IWtWebServiceConfiguration Members

		public IWtWebSvcRuntimeService RuntimeDescriptor
		{
			get { return RuntimeObject.WtRuntime; }
		}

		public IWebSvcWin32ErrorProvider ErrorProvider
		{
			get { return WtWebSvcErrors.Instance; }
		}

		public IEnumerable<IWebSvcEndpoint> GetBrowseEndpoints()
		{
			return GetEndpoints(BrowseContractName);
		}

		public IEnumerable<IWebSvcEndpoint> GetOperativeEndpoints()
		{
			return GetEndpoints(RuntimeContractName);
		}

		public IEnumerable<IWebSvcEndpoint> GetHistoricalEndpoints()
		{
			// History uses the same runtime contract as current data, so this returns the same
			// endpoints as GetOperativeEndpoints.
			return GetEndpoints(RuntimeContractName);
		}

		public string DoBrowseCheckConnection(Guid endpointId)
		{
			// Only checks the id: an unknown one throws before RuntimeObject can create the
			// runtime.
			GetEndpoint(endpointId);
			string state;
			RuntimeObject.WtBrowseCheckConnection(endpointId, out state);
			return state;
		}

		public string[] DoRuntimeCheckConnection(Guid endpointId)
		{
			GetEndpoint(endpointId);
			string[] states;
			RuntimeObject.WtRuntimeCheckConnection(endpointId, out states);
			return states;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (m_RuntimeObject != null)
			{
				m_RuntimeObject.Dispose();
				// Clearing the field lets a later use build a new runtime object instead of the
				// disposed one, and makes a second Dispose do nothing.
				m_RuntimeObject = null;
			}
		}

		#endregion
	}
}
