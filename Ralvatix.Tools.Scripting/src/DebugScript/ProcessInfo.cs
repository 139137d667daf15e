/*
 * Mutable value type pairing a process id with its display name; copies are independent.
 */
namespace Ralvatix.Tools.Scripting.DebugScript
{
  public struct ProcessInfo
  {
    public ProcessInfo(int processId, string displayName)
      : this()
    {
      ProcessId = processId;
      DisplayName = displayName;
    }
    public int ProcessId { get; set; }
    public string DisplayName { get; set; }
  }
}
