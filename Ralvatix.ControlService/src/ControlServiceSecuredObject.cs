/*
 * Enum of secured objects of the control service, with SecurityManager as 0.
 */
namespace Ralvatix.ControlService
{
    public enum ControlServiceSecuredObject
    {
        SecurityManager = 0,
    }
}
