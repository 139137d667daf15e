/*
 * The two message kinds WTSecurityConfigurator.ShowMessage accepts; any other value makes it
 * throw.
 */
namespace OBRETIX.SecurityModule.WinClinet
{
    public enum SecurityConfiguratorMessageType
    {
        ErrorApply, AccessDenied
    }
}
