/*
 * Byte-backed set of four creation modes numbered 0 through 3.
 */
namespace Ralvatix.ObjectModel.AlarmService
{
    public enum CreationModes : byte
    {
        Printing = 0x00,
        Exporting = 0x01,
        AlarmLog = 0x02,
        PrintAlarmLog = 0x03
    }
}
