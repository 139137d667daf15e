using System;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;

namespace Ralvatix.Tools.HistoryDataStorage.HDAModifiedData
{
    /// <summary>
    /// A history value as it stood before an edit, with the kind and the time of that edit.
    /// </summary>
    [Serializable]
    public class ModifiedHistoryData
    {
        public DateTime Time { get; set; }

        public object Value { get; set; }

        public HDAEditType EditType { get; set; }

        public DateTime ModificationTime { get; set; }
    }
}
