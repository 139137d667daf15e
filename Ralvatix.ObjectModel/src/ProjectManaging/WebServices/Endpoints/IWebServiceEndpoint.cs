/*
 * Declares the contracts for a named web-service endpoint that holds address, binding and contract
 * strings, and for a reorderable named collection of such endpoints that can insert a range of
 * endpoints at an index.
 */
using System;
using System.Collections.Generic;


namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints
{
	public interface IWebServiceEndpoint : 
		Ralvatix.Tools.INamed,
		Ralvatix.Tools.IDirtyState,
		Ralvatix.Tools.IReadOnlyState
	{
		string AbsoluteAddress { get; set; }
		string BindingType { get; set; }
		string ContractName { get; set; }
	}

	public interface IWebServiceEndpointCollection :
		Ralvatix.Tools.INamedItemCollection,
		Ralvatix.Tools.Collections.IReorderingCollection,
		Ralvatix.Tools.IDirtyState
	{
		void InsertRangeItems(Int32 index, IEnumerable<WebServiceEndpoint> items);
	}
}
