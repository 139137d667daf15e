/*
 * A mutable value struct holding one stored parameter: its ID, keeper value type, string values,
 * loaded objects and a trend flag.
 */
using System;
using Ralvatix.TDS.Tools.DataKeeper;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Атрибут сохраняемого параметра
    /// </summary>
    public struct StorageSavedPointAttribute
    {
        public int ID;
        public KeeperValueType Type;
        public string Value;
        public string EditedValue;

        public object LoadedValue;
        public object LoadedEditValue;
        public bool Trend;
    }
}
