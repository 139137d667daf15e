/*
 * Holds a debug script's parts: script sections, constructor, destructor, local and using
 * sections, breakpoints and arguments. The constructor fills these, while position, names, ids and
 * source path are set afterward through setters.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Scripting.DebugScript
{
  public class ScriptCode
  {
    /// <summary>
    /// Keeps the given list references without copying them; StartPos, ScriptNames, ScriptId,
    /// CompileScriptId and SourceCodeFile keep their defaults until set.
    /// </summary>
    public ScriptCode(
      IList<Breakpoint> breakpoints,
      IList<ArgumentInfo> arguments,
      IList<ScriptSection> scripts,
      ScriptSection constructor,
      ScriptSection destructor,
      ScriptSection localCode,
      ScriptSection usingCode)
    {
      Breakpoints = breakpoints;
      Arguments = arguments;
      Scripts = scripts;
      Constructor = constructor;
      Destructor = destructor;
      LocalCode = localCode;
      Using = usingCode;
    }

    public IList<ScriptSection> Scripts { get; set; }
    public ScriptSection Constructor { get; set; }
    public ScriptSection Destructor { get; set; }
    public ScriptSection LocalCode { get; set; }
    public ScriptSection Using { get; set; }

    public IList<Breakpoint> Breakpoints { get; set; }
    public IList<ArgumentInfo> Arguments { get; set; }
    public int StartPos { get; set; }

    public List<AlgoritmInfo> ScriptNames { get; set; }

    public Guid ScriptId { get; set; }
    public Guid CompileScriptId { get; set; }
    /// <summary>
    /// True for two or more scripts, false for exactly one, null when Scripts is empty; a null
    /// Scripts throws.
    /// </summary>
    public bool? IsMultiScrript
    {
      get
      {
        if (Scripts.Count > 1) { return true; }
        else if (Scripts.Count == 1) { return false; }
        return null;
      }
    }

    public string SourceCodeFile { get; set; }
  }
}
