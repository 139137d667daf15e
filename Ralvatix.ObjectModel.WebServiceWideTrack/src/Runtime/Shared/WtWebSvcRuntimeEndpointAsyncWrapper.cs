/*
 * Base for wrappers that pair Begin and End calls over asynchronous web service operations. Each
 * End passes its result to AfterExecuteAsync, which blocks until completion and turns a stored
 * error or a cancellation into an exception, while CancelAsync and Dispose cover cancelling and
 * releasing.
 */
using System;
using System.Threading;

using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.Shared
{
  internal abstract class WtWebSvcRuntimeEndpointAsyncWrapper : IWtWebSvcAsyncCanceled, IDisposable
  {
    internal WtWebSvcRuntimeEndpointAsyncWrapper(WtWebSvcRuntimeService runtimeService)
    {
      Constraints.CheckNotNull(runtimeService, "runtimeService");
      RuntimeService = runtimeService;
    }

    protected WtWebSvcRuntimeService RuntimeService { get; private set; }

    protected WtWebSvcAsyncResult AfterExecuteAsync(IWtWebSvcAsyncResult asyncResult, string operationName)
    {
      // Only results built by these wrappers carry the operation and context that End methods
      // need, so any other type is rejected with the operation name in the message.
      WtWebSvcAsyncResult result = asyncResult as WtWebSvcAsyncResult;

      if (result == null)
      {
        throw new ArgumentException(StringUtilities.FormatString(
          Strings.WrongAsyncResultArg, operationName));
      }

      if (!result.IsCompleted)
      {
        using (WaitHandle handle = result.AsyncWaitHandle)
          handle.WaitOne();
      }

      // The stored error is checked before the cancel flag, so an operation that both failed and
      // was canceled reports its own error.
      if (result.Error != null)
        throw result.Error;

      if (result.IsCanceled)
      {
        throw new WebSvcException(StringUtilities.FormatString(
          Strings.AbortAsyncOperation, operationName));
      }

      return result;
    }
    #region IWtWebSvcAsyncCanceled Members

    public bool CancelAsync(IWtWebSvcAsyncResult result)
    {
      // A null or foreign result gives false instead of throwing.
      WtWebSvcAsyncResult _result = result as WtWebSvcAsyncResult;
      return ((_result != null) && _result.OnCancel());
    }
    #endregion // IWtWebSvcAsyncCanceled Members
    #region IDisposable Members

    public abstract void Dispose();
    #endregion // IDisposable Members
  }
}
