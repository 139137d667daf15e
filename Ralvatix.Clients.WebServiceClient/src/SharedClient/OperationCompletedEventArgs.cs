using System.ComponentModel;

namespace Ralvatix.Clients.WebServiceClient.SharedClient
{
  /// <summary>
  /// Provides data for the WebSvcClient.BeginXXXCompleted event.
  /// </summary>
  public class OperationCompletedEventArgs : AsyncCompletedEventArgs
  {
    #region Fields
    /// <summary>
    /// Output parameters from async operation
    /// </summary>
    private readonly object[] m_OutputValues;

    /// <summary>
    /// Returns parameter from async operation
    /// </summary>
    private readonly object m_ReturnValue;
    #endregion

    #region Constructor
    /// <summary>
    ///  Initializes a new instance of the OperationCompletedEventArgs with specified values
    /// </summary>
    /// <param name="retValue">Returned result from target method</param>
    /// <param name="outValues">Named output parameters from target method</param>
    /// <param name="exception">Represents errors that occur during an asynchronous  operation</param>
    /// <param name="cancelled">Indicate an asynchronous operation has been canceled</param>
    /// <param name="userState">Unique identifier for the asynchronous task</param>
    public OperationCompletedEventArgs(object retValue, object[] outValues, System.Exception exception, bool cancelled, object userState)
      : base(exception, cancelled, userState)
    {
      // The caller's array is kept by reference, so the handler sees the same array the operation
      // filled.
      m_OutputValues = outValues;
      m_ReturnValue = retValue;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the value of the output parameters generated
    /// by the asynchronous operation
    /// </summary>
    public object[] OutputValues
    {
      get
      {
        // If the operation failed or was cancelled, this throws instead of returning partial
        // output.
        RaiseExceptionIfNecessary();
        return m_OutputValues;
      }
    }

    /// <summary>
    ///  Gets the return value from the OperationCompleted event
    /// </summary>
    public object ReturnValue
    {
      get
      {
        // Reading the result of a failed or cancelled operation throws, as for OutputValues.
        RaiseExceptionIfNecessary();
        return m_ReturnValue;
      }
    }

    #endregion
  }
}
