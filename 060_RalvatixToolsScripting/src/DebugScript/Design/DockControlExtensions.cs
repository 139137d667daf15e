namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    /// <summary>
    /// Temporary: the TD.SandDock stand-in has only Open(WindowOpenMethod); ScriptsControl calls Open().
    /// Once the stand-in has Open(), its instance method is chosen and this file can go.
    /// </summary>
    internal static class DockControlExtensions
    {
        public static void Open(this TD.SandDock.DockControl control)
        {
            control.Open(TD.SandDock.WindowOpenMethod.OnScreenActivate);
        }
    }
}
