using System;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
  /// <summary>
  /// Контракт "данных" для записи в хранилище на основе PostgreSQL.
  /// </summary>
  public interface IPostgreSQLValue
  {
    /// <summary>
    /// returns string representation of the stored value.
    /// </summary>
    /// <returns>string representation</returns>   
    string ToStringValue ();

    /// <summary>
    /// returns string representation of the value time.
    /// </summary>
    /// <returns>string representation</returns>   
    string ToStringTimeStamp ();

    /// <summary>
    /// Returns string representation of the quality code.
    /// </summary>
    /// <returns></returns>
    string ToStringQuality ();

    /// <summary>
    /// gets value timestamp.
    /// </summary>
    DateTime Timestamp { get; set; }
  }

}
