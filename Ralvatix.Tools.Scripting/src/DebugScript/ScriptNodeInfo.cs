namespace Ralvatix.Tools.Scripting.DebugScript
{
  /// <summary>
  /// ScriptNodeInfo 
  /// </summary>
  public struct ScriptNodeInfo
  {
    /// <summary>
    /// AlgoritmInfo
    /// </summary>
    public AlgoritmInfo AlgoInfo { get;set;}
    /// <summary>
    /// Script
    /// </summary>
    public ScriptCode Script { get;set;}
  }
}
