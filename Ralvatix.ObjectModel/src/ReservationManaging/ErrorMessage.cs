/*
 * Pairs an exception with the local time this wrapper was created; the time is stamped once, in
 * the constructor.
 */
namespace Ralvatix.ObjectModel.ReservationManaging
{
  using System;

  internal class ErrorMessage
  {
    #region Public fields

    public DateTime DateTime;
    public Exception Error;

    #endregion... Public fields.

    #region Constructors

    public ErrorMessage(Exception error)
    {
      DateTime = System.DateTime.Now;
      Error = error;
    }

    #endregion... Constructors.
  }
}
