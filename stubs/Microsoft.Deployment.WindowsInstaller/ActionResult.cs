// Stand-in for ActionResult of the WiX DTF installer library (Microsoft.Deployment.WindowsInstaller):
// what a custom action hands back to the installer.
namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        Failure
    }
}
