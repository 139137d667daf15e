 /*
  * Runs connection checks and tag verification against web service endpoints chosen by id. Each of
  * the three operations looks up an asynchronous endpoint for one contract, refuses to continue
  * unless its channel is Opened, calls the contract through its config interface, and releases the
  * endpoint in a finally block. Results come back through out parameters, which are assigned only
  * when the call succeeds.
  */
 #region using

using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using System;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;


#endregion

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
    #region WtWebSvcRuntimeServiceObject

    internal sealed class WtWebSvcRuntimeServiceObject : WebSvcRuntimeServiceObject
    {
        internal WtWebSvcRuntimeServiceObject(ServiceDescriptor service)
            : base(service)
        {
        }

        private WtServiceDescriptor WtDescriptor
        {
            get { return (WtServiceDescriptor)base.Descriptor; }
        }

        internal WtWebSvcRuntimeService WtRuntime
        {
            // This cast throws InvalidCastException unless the base runtime is a
            // WtWebSvcRuntimeService, so every operation below depends on that.
            get { return (WtWebSvcRuntimeService)base.Runtime; }
        }

        internal void WtRuntimeCheckConnection(Guid endpointId, out string[] states)
        {
            // The endpoint starts as null outside the try, so the finally block releases only an
            // endpoint the lookup actually returned.
            IWTWebServiceRuntimeEndpointAsync runTimeEndpoint = null;
            try
            {
                runTimeEndpoint = WtRuntime.QueryAsyncEndpointByIdOnContract_IWTWebServiceRuntime(endpointId, null, null, null, null);
                // Any state other than Opened becomes a WebSvcException with a localized message
                // before the contract is called.
                if (runTimeEndpoint.State != WebSvcChannelState.Opened)
                {
					throw new WebSvcException(Strings.WebServiceNotOpened);
                }
                states = ((IWTWebServiceRuntimeContractConfig)runTimeEndpoint.Contract).RuntimeCheckConnection();
            }
            finally
            {
                if (runTimeEndpoint != null)
                {
                    // Release runs both on success and on exception, including the not-Opened
                    // throw.
                    runTimeEndpoint.Release();
                }
            }
        }

        internal void WtBrowseCheckConnection(Guid endpointId, out string state)
        {
            IWTWebServiceBrowseEndpointAsync browseEndpoint = null;
            try
            {
                // The browse lookup takes one argument fewer than the runtime lookup above.
                browseEndpoint = WtRuntime.QueryAsyncEndpointByIdOnContract_IWTWebServiceBrowse(endpointId, null, null, null);
                if (browseEndpoint.State != WebSvcChannelState.Opened)
                {
					throw new WebSvcException(Strings.WebServiceNotOpened);
                }
                state = ((IWTWebServiceBrowseContractConfig)browseEndpoint.Contract).BrowseCheckConnection();
            }
            finally
            {
                if (browseEndpoint != null)
                {
                    browseEndpoint.Release();
                }
            }
        }

        internal void WtVerifyTags(Guid endpointId, WtTagItem[] items, out WtTagItemVerificationResult[] results)
        {
            IWTWebServiceBrowseEndpointAsync browseEndpoint = null;
            try
            {
                browseEndpoint = WtRuntime.QueryAsyncEndpointByIdOnContract_IWTWebServiceBrowse(endpointId, null, null, null);
                if (browseEndpoint.State != WebSvcChannelState.Opened)
                {
					throw new WebSvcException(Strings.WebServiceNotOpened);
                }
                // The items array is passed to the contract as given, and the contract's returned
                // array becomes the result.
                results = ((IWTWebServiceBrowseContractConfig)browseEndpoint.Contract).VerifyTags(items);
            }
            finally
            {
                if (browseEndpoint != null)
                {
                    browseEndpoint.Release();
                }
            }
        }
    }

    #endregion
}
