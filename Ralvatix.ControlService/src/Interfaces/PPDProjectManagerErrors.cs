/*
 * Error codes of the project manager; AccessDenie has the value 1.
 */
namespace Ralvatix.ControlService.Interfaces
{
    public enum PPDProjectManagerErrors
    {
        AccessDenie = 1,
    }
}
