/*
 * Bit flags naming the storage tables, which can be combined with bitwise OR to select several
 * tables at once.
 */
using System;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Список таблиц хранилища. Используется для сохранения/загрузки БД.
    /// </summary>
    [Flags]
    public enum StorageTableName
    {
        Tag             = 0x00000001,
        Attribute       = 0x00000002,
        Point           = 0x00000004,
        ValueInt        = 0x00000008,
        ValueFloat      = 0x00000010,
        ValueString     = 0x00000020,
        ValueDateTime   = 0x00000040,
        /// <summary>
        /// Equals the OR of all seven flags: 0x01 through 0x40 sum to 0x7F.
        /// </summary>
        All             = 0x0000007F
    }
}
