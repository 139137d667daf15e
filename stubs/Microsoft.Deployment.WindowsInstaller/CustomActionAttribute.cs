// Stand-in for CustomActionAttribute of the WiX DTF installer library (Microsoft.Deployment.WindowsInstaller),
// which is not served here: marks a static method that the installer calls as a custom action.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }
}
