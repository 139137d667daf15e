using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Configuration of a WideTrack web service, as the WideTrack connectors use it: its endpoints by
	/// contract, connection checks, its runtime and its error texts.
	/// </summary>
	public interface IWtWebServiceConfiguration : IDisposable
	{
		/// <summary>
		/// Runtime of the service (created on first use, released by Dispose).
		/// </summary>
		IWtWebSvcRuntimeService RuntimeDescriptor { get; }

		/// <summary>
		/// Texts of the WideTrack error codes.
		/// </summary>
		IWebSvcWin32ErrorProvider ErrorProvider { get; }

		/// <summary>
		/// Endpoints with the browse (metadata) contract.
		/// </summary>
		IEnumerable<IWebSvcEndpoint> GetBrowseEndpoints();

		/// <summary>
		/// Endpoints with the runtime contract, for current data.
		/// </summary>
		IEnumerable<IWebSvcEndpoint> GetOperativeEndpoints();

		/// <summary>
		/// Endpoints with the runtime contract, for history.
		/// </summary>
		IEnumerable<IWebSvcEndpoint> GetHistoricalEndpoints();

		/// <summary>
		/// Checks the connection of a browse endpoint; throws on failure.
		/// </summary>
		string DoBrowseCheckConnection(Guid endpointId);

		/// <summary>
		/// Checks the connection of a runtime endpoint; throws on failure.
		/// </summary>
		string[] DoRuntimeCheckConnection(Guid endpointId);
	}
}
