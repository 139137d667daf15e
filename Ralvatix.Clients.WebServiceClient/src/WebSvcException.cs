using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.WebServiceClient
{
  /// <summary>
  /// Represents web service client error occurrence information
  /// </summary>
  [Serializable]
  public sealed class WebSvcException : Exception
  {
    #region Constructor
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the WebSvcException class.
    /// </summary>
    public WebSvcException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the WebSvcException class.
    /// </summary>
    /// <param name="message">A message that describes the error.</param> 
    public WebSvcException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the WebSvcException class.
    /// </summary>
    /// <param name="message">A message that describes the error.</param>
    /// <param name="isWarning">A bool value of TRUE if exception is warning.</param>
    public WebSvcException(string message, bool isWarning)
      : base((isWarning) ? StringUtilities.FormatString(Resources.Strings.WarningMessage, message) : message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the WebSvcException class.
    /// </summary>
    /// <param name="message">A message that describes the error.</param> 
    /// <param name="innerException">An inner exception.</param>     
    public WebSvcException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the WebSvcException class.
    /// </summary>
    /// <param name="message">A message that describes the error.</param> 
    /// <param name="innerException">An inner exception.</param>     
    /// <param name="isWarning">A bool value of TRUE if exception is warning.</param>
    public WebSvcException(string message, Exception innerException, bool isWarning)
      : base((isWarning) ? StringUtilities.FormatString(Resources.Strings.WarningMessage, message) : message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the WebSvcException class.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Streaming context.</param>
    private WebSvcException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
    #endregion
    #endregion
  }
}
