/*
 * Adapts a browse endpoint and a runtime endpoint to the Begin/End asynchronous pattern for
 * browsing nodes and tags, verifying tags and checking both connections. Each Begin method has the
 * matching contract prepare an operation from its arguments, wraps it in a WtWebSvcAsyncResult
 * with the caller's callback and state, and starts it. The paired End method waits through
 * AfterExecuteAsync and hands the finished operation back to the contract to decode the reply. Tag
 * arrays are kept on the result so decoding sees the tags that were requested. Dispose releases
 * both endpoints.
 */
using System;

using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.Shared
{
  internal sealed class WtWebSvcRuntimeEndpointConfig : WtWebSvcRuntimeEndpointAsyncWrapper, IWtWebSvcRuntimeEndpointConfig
  {
    internal WtWebSvcRuntimeEndpointConfig(WtWebSvcRuntimeService runtimeService,
      IWTWebServiceBrowseEndpointAsync browseEndpCfg, IWTWebServiceRuntimeEndpointAsync runtimeEndpCfg)
      : base(runtimeService)
    {
      // Both endpoints are required: the browse one serves the node and tag methods, and the
      // runtime one serves only the runtime connection check.
      Constraints.CheckNotNull(browseEndpCfg, "browseEndpCfg");
      Constraints.CheckNotNull(runtimeEndpCfg, "runtimeEndpCfg");

      m_BrowseEndpoint = browseEndpCfg;
      m_RuntimeEndpoint = runtimeEndpCfg;
    }
    #region IWtWebSvcRuntimeEndpointConfig Members

    /// <summary>
    /// These public views type the contracts as configuration interfaces, while the private
    /// properties below cast the same objects to the concrete contract types that provide the
    /// Before and After steps.
    /// </summary>
    public IWTWebServiceBrowseContractConfig BrowseContractConfig
    {
      get { return m_BrowseEndpoint.Contract; }
    }

    public IWTWebServiceRuntimeContractConfig RuntimeContractConfig
    {
      get { return m_RuntimeEndpoint.Contract; }
    }

    private IWTWebServiceBrowse.WTWebServiceBrowseContract BrowseContract
    {
      // The explicit cast throws InvalidCastException if the endpoint's contract is not this
      // concrete type, and inside a Begin method that exception is caught and rethrown like any
      // other start failure.
      get { return (IWTWebServiceBrowse.WTWebServiceBrowseContract) m_BrowseEndpoint.Contract; }
    }

    private IWTWebServiceRuntime.WTWebServiceRuntimeContract RuntimeContract
    {
      get { return (IWTWebServiceRuntime.WTWebServiceRuntimeContract) m_RuntimeEndpoint.Contract; }
    }
    #region Browse
    public IWtWebSvcAsyncResult BeginGetRootNode(AsyncCallback callback, object state)
    {
      // This stays null if preparing the operation throws, but the exception is then rethrown
      // below, so null is never returned.
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = BrowseContract.BeforeGetRootNode();
        result = new WtWebSvcAsyncResult(runtimeOperation) { UserCallback = callback, UserState = state };

        // A start failure reported through the out parameter takes the same path as a caught
        // exception: both are thrown below, so a returned result means the operation was started.
        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public int EndGetRootNode(IWtWebSvcAsyncResult asyncResult, out WtNodeItem rootNode)
    {
      // This blocks until the operation ends if it has not already, and throws on error or
      // cancellation; only then does the contract read the root node from the finished operation.
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "GetRootNode");
      return BrowseContract.AfterGetRootNode(result.Operation, out rootNode);
    }

    public IWtWebSvcAsyncResult BeginGetNode(Guid nodeId, string filter, bool isDeepScanning,
      bool isIncludeTags, AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = BrowseContract.BeforeGetNode(
          nodeId, filter, isDeepScanning, isIncludeTags);
        result = new WtWebSvcAsyncResult(runtimeOperation) { UserCallback = callback, UserState = state };

        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public int EndGetNode(IWtWebSvcAsyncResult asyncResult, out WtNodeItem node)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "GetNode");
      return BrowseContract.AfterGetNode(result.Operation, out node);
    }

    public IWtWebSvcAsyncResult BeginGetNodeTags(Guid nodeId, string filter,
      AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = BrowseContract.BeforeGetNodeTags(nodeId, filter);
        result = new WtWebSvcAsyncResult(runtimeOperation) { UserCallback = callback, UserState = state };

        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public int EndGetNodeTags(IWtWebSvcAsyncResult asyncResult, out WtTagItemWithAttributes[] tagsWithAttrs)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "GetNodeTags");
      return BrowseContract.AfterGetNodeTags(result.Operation, out tagsWithAttrs);
    }

    public IWtWebSvcAsyncResult BeginGetTagsAttributes(WtTagItem[] tags, AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = BrowseContract.BeforeGetTagsAttributes(tags);
        // The requested tags are stored as the operation context so EndGetTagsAttributes can give
        // them to the contract along with the reply.
        result = new WtWebSvcAsyncResult(runtimeOperation, tags) { UserCallback = callback, UserState = state };

        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public int[] EndGetTagsAttributes(IWtWebSvcAsyncResult asyncResult, out WtTagItemWithAttributes[] tagsWithAttrs)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "GetTagsAttributes");
      // For a result from BeginGetTagsAttributes the context is the tags array passed there; any
      // other context reaches the contract as null because of the as cast.
      return BrowseContract.AfterGetTagsAttributes(
        result.Operation, result.OperationContext as WtTagItem[], out tagsWithAttrs);
    }

    public IWtWebSvcAsyncResult BeginVerifyTags(WtTagItem[] tags, AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = BrowseContract.BeforeVerifyTags(tags);
        // The tags are kept here for the same reason as in BeginGetTagsAttributes: EndVerifyTags
        // hands them back to the contract.
        result = new WtWebSvcAsyncResult(runtimeOperation, tags) { UserCallback = callback, UserState = state };

        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public WtTagItemVerificationResult[] EndVerifyTags(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "VerifyTags");
      return BrowseContract.AfterVerifyTags(result.Operation, result.OperationContext as WtTagItem[]);
    }

    public IWtWebSvcAsyncResult BeginBrowseCheckConnection(AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = BrowseContract.BeforeBrowseCheckConnection();
        result = new WtWebSvcAsyncResult(runtimeOperation) { UserCallback = callback, UserState = state };

        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public string EndBrowseCheckConnection(IWtWebSvcAsyncResult asyncResult)
    {
      // The operation name only feeds the messages of exceptions raised by AfterExecuteAsync.
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "CheckConnectionWebServiceBrowse");
      return BrowseContract.AfterBrowseCheckConnection(result.Operation);
    }
    #endregion // Browse
    #region Runtime
    public IWtWebSvcAsyncResult BeginRuntimeCheckConnection(AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        // Unlike the browse methods above, this check goes through the runtime endpoint's
        // contract.
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeRuntimeCheckConnection();
        result = new WtWebSvcAsyncResult(runtimeOperation) { UserCallback = callback, UserState = state };

        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public string[] EndRuntimeCheckConnection(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "CheckConnectionWebServiceRuntime");
      return RuntimeContract.AfterRuntimeCheckConnection(result.Operation);
    }
    #endregion // Runtime
    #endregion

    private readonly IWTWebServiceBrowseEndpointAsync m_BrowseEndpoint;
    private readonly IWTWebServiceRuntimeEndpointAsync m_RuntimeEndpoint;

    /// <summary>
    /// Releases both endpoints taken at construction, browse first and then runtime.
    /// </summary>
    public override void Dispose()
    {
      m_BrowseEndpoint.Release();
      m_RuntimeEndpoint.Release();
    }
  }
}
