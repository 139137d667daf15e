namespace DataBase.Tools.WT
{
  /// <summary>
  /// Helps to store keeper user name
  /// </summary>
  public sealed class KeeperPropertiesHelper
  {
    /// <summary>
    ///  Name of option that storing keeper user name
    /// </summary>
    public const string KeeperUserNameOptionName = "KeeperName";

    /// <summary>
    ///  Name of option that storing storagevesion value
    /// </summary>
    public const string KeeperStorageVersionOptionName = "StorageVersion";
  }
}
