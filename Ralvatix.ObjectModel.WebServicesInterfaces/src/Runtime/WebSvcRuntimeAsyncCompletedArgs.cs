/*
 * Carries an asynchronous service call's outcome to event handlers: the operation's Guid, any
 * exception, whether it was canceled, and the caller's state object.
 */
using System;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
  public class WebSvcRuntimeAsyncCompletedArgs : EventArgs
  {
    public WebSvcRuntimeAsyncCompletedArgs(Guid operationId, Exception exception, bool cancelled, object userState)
    {
      OperationId = operationId;
      Canceled = cancelled;
      Error = exception;
      UserState = userState;
    }

    public Guid OperationId { get; private set; }
    public object UserState { get; private set; }
    public bool Canceled { get; private set; }
    public Exception Error { get; private set; }
  }
}
