// Stand-in for the managed-debugger engine (an MDbg-style wrapper over the COM ICorDebug API:
// namespaces corapi, mdbgeng, mdbgext, and the console debugger's DebugInformation). ICorDebug does
// not exist under Mono, so this engine never has a process: Attach and CorPublish fail with
// NotSupportedException, and everything that needs a live process stays unreachable. Only the
// members Ralvatix.Tools.Scripting's ManagedDebugger calls are declared, so the debugger UI can run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Ralvatix.Debugger.ManagedDebugger.corapi;

namespace Ralvatix.Debugger.ManagedDebugger.corapi
{
    public class CorValue { }

    public class CorFunction { }

    public class CorAppDomain { }

    public class CorEval
    {
        public CorValue Result { get; private set; }

        public void CallFunction(CorFunction function, CorValue[] arguments)
        {
            throw Ralvatix.Debugger.ManagedDebugger.mdbgeng.MDbgEngine.NoCorDebug();
        }
    }

    public class CorThread
    {
        public CorEval CreateEval() { return new CorEval(); }
    }

    /// <summary>
    /// Lists the processes that can be debugged.
    /// </summary>
    public class CorPublish
    {
        public CorPublish()
        {
            throw Ralvatix.Debugger.ManagedDebugger.mdbgeng.MDbgEngine.NoCorDebug();
        }
    }
}

namespace Ralvatix.Debugger.ManagedDebugger.mdbgeng
{
    public enum DebugModeFlag { Default, Debug, Optimized }

    public class MDbgShellException : Exception
    {
        public MDbgShellException(string message) : base(message) { }
    }

    public class MDbgOptions
    {
        public bool StopOnException { get; set; }
        public bool StopOnExceptionEnhanced { get; set; }
        public bool StopOnUnhandledException { get; set; }
    }

    public class MDbgEngine
    {
        private readonly MDbgOptions m_options = new MDbgOptions();
        private readonly MDbgProcessCollection m_processes = new MDbgProcessCollection();

        internal static Exception NoCorDebug()
        {
            return new NotSupportedException("The managed debugging API (ICorDebug) is not available on this platform.");
        }

        public MDbgOptions Options { get { return m_options; } }

        public MDbgProcessCollection Processes { get { return m_processes; } }

        public MDbgProcess Attach(int processId)
        {
            throw NoCorDebug();
        }
    }

    public class MDbgProcessCollection
    {
        public bool HaveActive { get { return Active != null; } }

        public MDbgProcess Active { get; internal set; }
    }

    public class MDbgProcess
    {
        public event EventHandler ProcessIsNotAlive { add { } remove { } }

        public DebugModeFlag DebugMode { get; internal set; }
        public MDbgBreakpointCollection Breakpoints { get; } = new MDbgBreakpointCollection();
        public MDbgThreadCollection Threads { get; } = new MDbgThreadCollection();
        public IList<MDbgAppDomain> AppDomains { get; } = new List<MDbgAppDomain>();
        public WaitHandle StopEvent { get; } = new ManualResetEvent(false);
        public object StopReason { get; internal set; }

        /// <summary>
        /// Resuming, stopping, detaching and stepping all throw here; the MDbg engine starts each
        /// of them on the live process and returns a handle to wait on until it completes.
        /// </summary>
        public WaitHandle Go() { throw MDbgEngine.NoCorDebug(); }
        public WaitHandle AsyncStop() { throw MDbgEngine.NoCorDebug(); }
        public WaitHandle Detach() { throw MDbgEngine.NoCorDebug(); }
        public WaitHandle StepOver(bool native) { throw MDbgEngine.NoCorDebug(); }
        public WaitHandle StepInto(bool native) { throw MDbgEngine.NoCorDebug(); }
        public WaitHandle StepOut() { throw MDbgEngine.NoCorDebug(); }
        /// <summary>
        /// Both lookups always give null here, where the MDbg engine resolves the name against the
        /// stopped process.
        /// </summary>
        public MDbgFunction ResolveFunctionNameFromScope(string name, CorAppDomain appDomain) { return null; }
        public MDbgValue ResolveVariable(string name, MDbgFrame frame) { return null; }
    }

    public class MDbgFunction
    {
        public CorFunction CorFunction { get; internal set; }
    }

    public class MDbgAppDomain
    {
        public CorAppDomain CorAppDomain { get; internal set; }
    }

    public class MDbgThreadCollection
    {
        /// <summary>
        /// Counts at most the one thread set as Active, whereas the MDbg engine's collection counts
        /// every thread of the process.
        /// </summary>
        public int Count { get { return Active != null ? 1 : 0; } }
        public bool HaveActive { get { return Active != null; } }
        public MDbgThread Active { get; internal set; }
    }

    public class MDbgThread
    {
        public CorThread CorThread { get; } = new CorThread();
        public MDbgFrame BottomFrame { get; internal set; }
        public MDbgFrame CurrentFrame { get; internal set; }
        public bool HaveCurrentFrame { get { return CurrentFrame != null; } }
        public IEnumerable<MDbgFrame> Frames
        {
            get { for (var f = BottomFrame; f != null; f = f.NextUp) yield return f; }
        }
    }

    public class MDbgFrame
    {
        public bool IsInfoOnly { get; internal set; }
        public MDbgFrame NextUp { get; internal set; }
        public MDbgSourcePosition SourcePosition { get; internal set; }
        public string ToString(string format) { return ToString(); }
    }

    public class MDbgSourcePosition
    {
        public string Path { get; internal set; }
        public int Line { get; internal set; }
    }

    public class MDbgValue
    {
        public MDbgValue(MDbgProcess process, CorValue value)
        {
            CorValue = value;
        }

        public string Name { get; internal set; }
        public string TypeName { get; internal set; }
        public CorValue CorValue { get; private set; }
        /// <summary>
        /// Every overload returns an empty string whatever the value, where the MDbg engine renders
        /// the value as text.
        /// </summary>
        public string GetStringValue(bool expand) { return string.Empty; }
        public string GetStringValue(int expandDepth) { return string.Empty; }
        public string GetStringValue(int expandDepth, bool canDoFunctionEval) { return string.Empty; }
    }

    public class BreakpointLineNumberLocation
    {
        public string FileName { get; internal set; }
        public int LineNumber { get; internal set; }
    }

    public class MDbgBreakpoint
    {
        public bool IsBound { get; internal set; }
        public object Location { get; internal set; }
        internal MDbgBreakpointCollection Owner;
        public void Delete() { Owner.Remove(this); }
    }

    public class MDbgBreakpointCollection : IEnumerable<MDbgBreakpoint>
    {
        private readonly List<MDbgBreakpoint> m_items = new List<MDbgBreakpoint>();

        public int Count { get { return m_items.Count; } }

        public MDbgBreakpoint CreateBreakpoint(string fileName, int lineNumber)
        {
            // The breakpoint is only recorded and IsBound stays false, where the MDbg engine binds
            // it to code once a loaded module contains that line.
            var breakpoint = new MDbgBreakpoint { Owner = this, Location = new BreakpointLineNumberLocation { FileName = fileName, LineNumber = lineNumber } };
            m_items.Add(breakpoint);
            return breakpoint;
        }

        public MDbgBreakpoint FindBreakpoint(int lineNumber, string fileName)
        {
            return m_items.Find(b => ((BreakpointLineNumberLocation)b.Location).LineNumber == lineNumber
                && string.Equals(((BreakpointLineNumberLocation)b.Location).FileName, fileName, StringComparison.OrdinalIgnoreCase));
        }

        public void DeleteAll() { m_items.Clear(); }

        internal void Remove(MDbgBreakpoint breakpoint) { m_items.Remove(breakpoint); }

        public IEnumerator<MDbgBreakpoint> GetEnumerator() { return m_items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Ralvatix.Debugger.ManagedDebugger.mdbgext
{
    public class EvalCompleteStopReason { }

    public class EvalExceptionStopReason { }

    public class ProcessExitedStopReason { }
}

namespace Ralvatix.Debugger.ConsoleDebugger.DebugInformation
{
    /// <summary>
    /// One item of debug information shown by the debugger's windows.
    /// </summary>
    public interface IDebugInfo { }
}
