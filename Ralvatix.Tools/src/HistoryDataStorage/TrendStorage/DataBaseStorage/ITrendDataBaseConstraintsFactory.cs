namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
  /// <summary>
  /// Builds the constraints for one trend, identified by its container and storage id.
  /// </summary>
  public interface ITrendDataBaseConstraintsFactory<T> where T : struct, ITimed
  {
    /// <summary>
    /// Creates trend constraints.
    /// </summary>
    /// <param name="container">Trend storage container.</param>
    /// <param name="id">Trend storage ID.</param>
    TrendDataBaseConstraints<T> CreateConstraints(ITrendStorageContainer container, string id);
  }

}
