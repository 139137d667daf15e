/*
 * Two authentication sources, local or Active Directory, valued 0 and 1.
 */
namespace Ralvatix.Tools.Security
{
    public enum AuthenticationType
    {
        Local,
        ActiveDirectory
    }
}
