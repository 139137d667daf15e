/*
 * Adds to the column print settings a read/write property for which alarm log item column the
 * settings apply to.
 */
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    public class AlarmColumnPrintSettings : ColumnPrintSettings
    {
        public AlarmLogItemColumnType ColumnType
        {
            get { return m_columnType; }
            set { m_columnType = value; }
        }
        AlarmLogItemColumnType m_columnType;

    }
}
