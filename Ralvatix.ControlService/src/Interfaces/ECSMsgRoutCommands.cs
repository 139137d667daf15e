/*
 * Numbers the command codes used for message routing; explicit values run from 0 to 12 without
 * gaps.
 */
namespace Ralvatix.ControlService.Interfaces
{
    public enum ECSMsgRoutCommands
    {
        /// <summary>
        /// None is 0, so any unassigned field or default of this enum reads as None.
        /// </summary>
        None = 0,
        PpdReady = 1,
        PpdProjectLoaded = 2,
        PpdProjectUnLoaded = 3,
        PpdProjectStarted = 4,
        PpdProjectStoped = 5,
        RandomDebugCommnad = 6,
        RandomDebugCommnad2 = 7,
        RandomDebugCommnad3 = 8,
        RandomDebugCommnad4 = 9,
        RandomDebugCommnad10 = 10,
        RandomDebugCommnad11 = 11,
        StartSchedule = 12,
    }
}
