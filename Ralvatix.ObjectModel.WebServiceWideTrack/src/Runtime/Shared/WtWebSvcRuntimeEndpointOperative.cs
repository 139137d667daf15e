/*
 * Exposes a runtime endpoint's current-value operations through the Begin/End asynchronous
 * pattern: reading tag values, reading them with attributes, writing values with attributes, and
 * checking the connection. Each Begin method has the runtime contract prepare an operation, wraps
 * it with the caller's callback and state and any context the End method needs, and starts it.
 * Each End method waits through AfterExecuteAsync, then passes the finished operation and that
 * context back to the contract. The write methods keep the written values as context so End can
 * hand them back through its ref parameter.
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
  internal sealed class WtWebSvcRuntimeEndpointOperative : WtWebSvcRuntimeEndpointAsyncWrapper,
    IWtWebSvcRuntimeEndpointOperative
  {
    internal WtWebSvcRuntimeEndpointOperative(WtWebSvcRuntimeService runtimeService, 
      IWTWebServiceRuntimeEndpointAsync runtimeEndpOper)
      : base(runtimeService)
    {
      Constraints.CheckNotNull(runtimeEndpOper, "runtimeEndpOper");
      m_RuntimeEndpoint = runtimeEndpOper;
    }
    #region IWtWebSvcRuntimeEndpointOperative Members

    /// <summary>
    /// Passes the channel state straight through from the endpoint on each read.
    /// </summary>
    public WebSvcChannelState State
    {
      get { return m_RuntimeEndpoint.State; }
    }

    public IWTWebServiceRuntimeContractOperative OperativeContract
    {
      get { return m_RuntimeEndpoint.Contract; }
    }

    private IWTWebServiceRuntime.WTWebServiceRuntimeContract RuntimeContract
    {
      get { return (IWTWebServiceRuntime.WTWebServiceRuntimeContract) m_RuntimeEndpoint.Contract; }
    }
    #region Runtimes
    #region Tag/Attribute Source Data
    #region ReadSourceData
    public IWtWebSvcAsyncResult BeginReadSourceData(WtTagItem[] tags, bool isRefresh, AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeReadSourceData(tags, isRefresh);
        // The tags array is kept on the result so EndReadSourceData can give the contract the tags
        // that were asked for.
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

    public WtTagValue[] EndReadSourceData(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "ReadSourceData");
      return RuntimeContract.AfterReadSourceData(result.Operation,
        result.OperationContext as WtTagItem[]);
    }
    #endregion
    #region  ReadSourceDataWithAttributes
    public IWtWebSvcAsyncResult BeginReadSourceDataWithAttributes(IDictionary<WtTagItem, string[]> tagsToAttrs,
      bool isRefresh, AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeReadSourceDataWithAttributes(tagsToAttrs, isRefresh);
        // Only the dictionary keys are kept, copied into an array in enumeration order; the
        // attribute lists are used only to prepare the request.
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

    public WtTagValues[] EndReadSourceDataWithAttributes(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "ReadSourceDataWithAttributes");
      return RuntimeContract.AfterReadSourceDataWithAttributes(result.Operation,
        result.OperationContext as WtTagItem[]);
    }
    #endregion

    #region ReadSourceDataWithAttribute

    public IWtWebSvcAsyncResult BeginReadSourceDataWithAttribute(WtTagItem tag, string attribute, bool isRefresh,
      AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeReadSourceDataWithAttribute(
          tag, attribute, isRefresh);
        // The tag goes in slot 0 and the attribute in slot 1, the positions
        // EndReadSourceDataWithAttribute reads them from.
        result = new WtWebSvcAsyncResult(runtimeOperation, new object[]{tag, attribute}) {UserCallback = callback, UserState = state};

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

    public WtTagValue EndReadSourceDataWithAttribute(IWtWebSvcAsyncResult asyncResult)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "ReadSourceDataWithAttributes");
      object[] context = (object[]) result.OperationContext;
      return RuntimeContract.AfterReadSourceDataWithAttribute(
        result.Operation, context[0] as WtTagItem, context[1] as string);
    }
    #endregion
    #region WriteSourceDataWithAttributes
    public IWtWebSvcAsyncResult BeginWriteSourceDataWithAttributes(ref WtTagValues[] tagsToAttrsValues,
      AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        // The array is passed by ref, so the contract may replace it, and both the context and the
        // caller's variable hold whatever array remains after this call.
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeWriteSourceDataWithAttributes(
          ref tagsToAttrsValues);
        result = new WtWebSvcAsyncResult(
          runtimeOperation, tagsToAttrsValues) { UserCallback = callback, UserState = state };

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

    public int EndWriteSourceDataWithAttributes(IWtWebSvcAsyncResult asyncResult,
      ref WtTagValues[] tagsToAttrsValues)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "WriteSourceDataWithAttributes");

      int errorCode;

      // A non-null array from the caller goes to the contract directly, while null falls back to
      // the array saved by the Begin call and returns it through the ref parameter. For example,
      // Begin with array A and End with null gives A back after the contract has processed it.
      if (tagsToAttrsValues != null)
      {
        errorCode = RuntimeContract.AfterWriteSourceDataWithAttributes(
          result.Operation, ref tagsToAttrsValues);
      }
      else
      {
        WtTagValues[] tags = result.OperationContext as WtTagValues[];
        errorCode = RuntimeContract.AfterWriteSourceDataWithAttributes(result.Operation, ref tags);
        tagsToAttrsValues = tags;
      }
      return errorCode;
    }
    #endregion
    #region WriteSourceDataWithAttribute
    public IWtWebSvcAsyncResult BeginWriteSourceDataWithAttribute(ref WtTagValue tagToAttrValue,
      AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        // The value is passed by ref, so the context below stores whatever value the contract
        // leaves in the variable.
        IWebSvcRuntimeOperationAsync runtimeOperation = RuntimeContract.BeforeWriteSourceDataWithAttribute(
          ref tagToAttrValue);
        result = new WtWebSvcAsyncResult(
          runtimeOperation, tagToAttrValue) { UserCallback = callback, UserState = state };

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

    public int EndWriteSourceDataWithAttribute(IWtWebSvcAsyncResult asyncResult,
      ref WtTagValue tagToAttrValue)
    {
      WtWebSvcAsyncResult result = AfterExecuteAsync(asyncResult, "WriteSourceDataWithAttributes");

      int errorCode;

      // WtTagValue is used with as below, so it is a reference type and default is null here. A
      // null argument takes the value saved at Begin time and returns it through the ref
      // parameter.
      if (tagToAttrValue != default(WtTagValue))
      {
        errorCode = RuntimeContract.AfterWriteSourceDataWithAttribute(
          result.Operation, ref tagToAttrValue);
      }
      else
      {
        WtTagValue tag = result.OperationContext as WtTagValue;
        errorCode = RuntimeContract.AfterWriteSourceDataWithAttribute(result.Operation, ref tag);
        tagToAttrValue = tag;
      }
      return errorCode;
    }
    #endregion
    #endregion // Tag/Attribute Source Data
    #region Runtime Check Connection
    public IWtWebSvcAsyncResult BeginRuntimeCheckConnection(AsyncCallback callback, object state)
    {
      WtWebSvcAsyncResult result = null;
      Exception exception;

      try
      {
        // The connection check goes through the same runtime contract as the reads and writes.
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
