using System;

namespace Ralvatix.Tools.UIBlocks
{
  /// <summary>
  /// Datetime change event arguments.
  /// </summary>
  public class DateTimeEventArgs : EventArgs
  {

    /// <summary>
    /// Gets and sets new datetime value.
    /// </summary>
    public DateTime Value { get; set; }
  }
}
