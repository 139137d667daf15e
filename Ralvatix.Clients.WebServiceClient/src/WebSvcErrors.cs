using System.Diagnostics;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.WebServiceClient
{
  /// <summary>
  /// Special base class to handle webservice client exceptions
  /// </summary>
  public abstract class WebSvcErrors
  {
    #region Fields
    /// <summary>
    /// Internal OPC Engine for errors control and manipulations
    /// </summary>
    private readonly OPCErrors m_OpcErrors = new OPCErrors();
    #endregion

    #region Helpers

    /// <summary>
    /// Determine facility by full error code
    /// </summary>
    /// <param name="errorId">Id of operation status</param>
    /// <returns>The facility name for <paramref name="errorId"/></returns>
    public abstract string GetFacilityName(int errorId);

    /// <summary>
    /// Gets the description of the specified error code
    /// </summary>
    /// <param name="errorId">Id of operation status</param>
    /// <returns>The description for <paramref name="errorId"/></returns>
    public virtual string this[int errorId]
    {
      // The description text comes from the shared OPC error table.
      get { return m_OpcErrors.GetOPCErrorDescriprion(errorId); }
    }

    /// <summary>
    /// Determine severity by full error code
    /// </summary>
    /// <param name="errorId">Id of operation status</param>
    /// <returns>The severity of <paramref name="errorId"/></returns>
    public virtual WebSvcErrorSeverity GetSeverity(int errorId)
    {
      // The top two bits of the code hold the severity: the shift brings them down and the mask
      // keeps 0..3. Example: 0x80040001 gives 2, 0xC0040001 gives 3.
      return (WebSvcErrorSeverity)((errorId >> 30) & 3);
    }

    /// <summary>
    /// Determine severity display name by full error code
    /// </summary>
    /// <param name="errorId">Id of operation status</param>
    /// <returns>The severity name of <paramref name="errorId"/></returns>
    public virtual string GetSeverityName(int errorId)
    {
      return TypeUtilities.GetEnumValueDisplayName((WebSvcErrorSeverity)((errorId >> 30) & 3), typeof(WebSvcErrorSeverity));
    }

    /// <summary>
    /// Determine whether the error code means success
    /// </summary>
    /// <param name="errorId">Id of operation status</param>
    /// <returns><b>true</b> if <paramref name="errorId"/> is not a failure code.</returns>
    public virtual bool IsSucceeded(int errorId)
    {
      // Only the higher of the two severity bits (bit 31) decides the outcome, so severities 0 and
      // 1 succeed and every negative code fails.
      return ((errorId >> 30) & 2) == 0;
    }

    /// <summary>
    /// Determine whether the error code means failure
    /// </summary>
    /// <param name="errorId">Id of operation status</param>
    /// <returns><b>true</b> if <paramref name="errorId"/> is a failure code.</returns>
    public virtual bool IsFailed(int errorId)
    {
      // The masked value is either 0 or 2, so this is always the exact opposite of IsSucceeded.
      return ((errorId >> 30) & 2) > 0;
    }

    /// <summary>
    /// Determine trace event type by full error code
    /// </summary>
    /// <param name="errorId">Id of operation status</param>
    /// <returns>The trace event type matching the severity of <paramref name="errorId"/></returns>
    public virtual TraceEventType GetTraceEventType(int errorId)
    {
      // Severities 0 and 1 both map to Information; only the failure severities raise the trace
      // level.
      switch ((errorId >> 30) & 3)
      {
        case 2:
          return TraceEventType.Warning;
        case 3:
          return TraceEventType.Error;
        default:
          return TraceEventType.Information;
      }
    }

    #endregion
  }
}
