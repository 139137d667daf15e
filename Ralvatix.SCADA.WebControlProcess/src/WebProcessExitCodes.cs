/*
 * Process exit codes: zero means success, and each failure has its own negative value.
 */
namespace Ralvatix.SCADA.WebControl.Process
{
    public enum WebProcessExitCodes
    {
        #region Константы

        OK = 0,

        UnknownError = -1,

        SessionExist = -2,

        InvalidPort = -3
        #endregion
    }
}
