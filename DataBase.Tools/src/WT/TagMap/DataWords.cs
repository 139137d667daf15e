using Ralvatix.WT.Tools;

namespace DataBase.Tools.WT.TagMap
{
    /// <summary>
    /// Имена тэгов и атрибутов описаний хранилищ SQL (идентификаторы пространства имен WT).
    /// </summary>
    internal enum DataWords
    {
        ConnectionString = EDefault.ConnectionString,
        GuidKeeper = EDefault.GuidKeeper,
        NameKeeper = EDefault.NameKeeper,
        SQLKeeperList = EDefault.SQLKeeperList,
        SQLKeeperDescription = EDefault._TotalElements + 1,
        SQLKeeperListItem = SQLKeeperDescription + 1,
        KeeperStorageType = SQLKeeperListItem + 1,
        KeeperIsTrend = KeeperStorageType + 1,
        KeeperIsSave = KeeperIsTrend + 1,
        TagDbName = KeeperIsSave + 1,
    }
}
