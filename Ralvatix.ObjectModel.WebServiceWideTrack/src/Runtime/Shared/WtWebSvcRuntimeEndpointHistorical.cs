/*
 * Exposes a runtime endpoint's historical reads through the Begin/End asynchronous pattern: tag
 * values over a time interval, values with sets of attributes per tag, a single tag attribute, and
 * a connection check. Each Begin method has the runtime contract prepare an operation, wraps it
 * with the caller's callback and state and the requested tags, and starts it. Each End method
 * waits through AfterExecuteAsync, then lets the contract decode the reply against those stored
 * tags. Dispose releases the single endpoint.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.Shared
{
  internal sealed class WtWebSvcRuntimeEndpointHistorical : WtWebSvcRuntimeEndpointAsyncWrapper,
    IWtWebSvcRuntimeEndpointHistorical
  {
    internal WtWebSvcRuntimeEndpointHistorical(WtWebSvcRuntimeService runtimeService, 
      IWTWebServiceRuntimeEndpointAsync runtimeEndpHist)
      : base(runtimeService)
    {
      // Only one endpoint is held, and every operation here, including the connection check, uses
      // its runtime contract.
      Constraints.CheckNotNull(runtimeEndpHist, "runtimeEndpHist");
      m_RuntimeEndpoint = runtimeEndpHist;
    }
    #region IWtWebSvcRuntimeEndpointHistorical Members

    /// <summary>
    /// Passes the channel state straight through from the endpoint on each read.
    /// </summary>
    public WebSvcChannelState State
    {
      get { return m_RuntimeEndpoint.State; }
    }

    public IWTWebServiceRuntimeContractHistorical HistoricalContract
    {
      get { return m_RuntimeEndpoint.Contract; }
    }

    private IWTWebServiceRuntime.WTWebServiceRuntimeContract RuntimeContract
    {
      get { return (IWTWebServiceRuntime.WTWebServiceRuntimeContract) m_RuntimeEndpoint.Contract; }
    }

    /// <summary>
    /// Gives other code in the assembly the same endpoint under the IWebSvcRuntimeEndpoint
    /// interface.
    /// </summary>
    internal IWebSvcRuntimeEndpoint RuntimeEndpoint
    {
      get { return m_RuntimeEndpoint; }
    }
    #region Runtimes
    #region Tag/Attribute Source Data
    #region ReadSourceDataByInterval
    public IWtWebSvcAsyncResult BeginReadSourceDataByInterval(WtTagItem[] tags,
      DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh,
      AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeReadSourceDataByInterval(tags,
          start, end, isIncludeBounds, countItems, isRefresh);
        // The tags array is kept on the result so the End method can give the contract the tags
        // that were asked for.
        result = new WtWebSvcAsyncResult(runtimeOperation, tags) { UserCallback = callback, UserState = state };

        runtimeOperation.ExecuteAsync(result, out exception);
      }
      catch (Exception err)
      {
        // An exception from preparing or starting the operation is held and rethrown below,
        // together with failures reported through ExecuteAsync's out parameter.
        exception = err;
      }

      if (exception != null)
        throw exception;

      return result;
    }

    public WtTagValue[] EndReadSourceDataByInterval(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "ReadSourceDataByInterval");
      // For a result from BeginReadSourceDataByInterval the context is its tags array; any other
      // context reaches the contract as null.
      return RuntimeContract.AfterReadSourceDataByInterval(result.Operation,
        result.OperationContext as WtTagItem[]);
    }
    #endregion
    #region  ReadSourceDataWithAttributesByInterval
    public IWtWebSvcAsyncResult BeginReadSourceDataWithAttributesByInterval(
      IDictionary<WtTagItem, string[]> tagsToAttrs, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh,
      AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeReadSourceDataWithAttributesByInterval(
          tagsToAttrs, start, end, isIncludeBounds, countItems, isRefresh);
        // Only the dictionary keys are kept, copied into an array in the order the dictionary
        // enumerates them; the attribute lists are used only to prepare the request.
        result = new WtWebSvcAsyncResult(runtimeOperation, tagsToAttrs.Keys.ToArray<WtTagItem>()) { UserCallback = callback, UserState = state };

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

    public WtTagValues[] EndReadSourceDataWithAttributesByInterval(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "ReadSourceDataWithAttributesByInterval");
      return RuntimeContract.AfterReadSourceDataWithAttributesByInterval(result.Operation,
        result.OperationContext as WtTagItem[]);
    }
    #endregion

    #region ReadSourceDataWithAttributeByInterval

    public IWtWebSvcAsyncResult BeginReadSourceDataWithAttributeByInterval(WtTagItem tag, string attribute, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh,
      AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeReadSourceDataWithAttributeByInterval(
          tag, attribute, start, end, isIncludeBounds, countItems, isRefresh);
        // The tag and attribute are packed into a two-slot array, tag at index 0 and attribute at
        // index 1, which the End method unpacks by position.
        result = new WtWebSvcAsyncResult(runtimeOperation, new object[] { tag, attribute }) { UserCallback = callback, UserState = state };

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

    public WtTagValue EndReadSourceDataWithAttributeByInterval(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "ReadSourceDataWithAttributesByInterval");
      // This assumes the context is the two-slot array built by
      // BeginReadSourceDataWithAttributeByInterval.
      object[] context = (object[]) result.OperationContext;
      return RuntimeContract.AfterReadSourceDataWithAttributeByInterval(
        result.Operation, context[0] as WtTagItem, context[1] as string);
    }
    #endregion // ReadSourceDataWithAttributeByInterval
    #endregion // Tag/Attribute Source Data
    #region Runtime Check Connection
    public IWtWebSvcAsyncResult BeginRuntimeCheckConnection(AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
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
    #endregion // Runtime Check Connection
    #endregion // Runtimes
    #endregion

    private readonly IWTWebServiceRuntimeEndpointAsync m_RuntimeEndpoint;

    /// <summary>
    /// Releases the only endpoint this wrapper holds.
    /// </summary>
    public override void Dispose()
    {
      m_RuntimeEndpoint.Release();
    }
  }
}
