using System.Collections.Generic;

namespace Ralvatix.Tools.Scripting.DebugScript
{
	/// <summary>
	/// Debug state
	/// </summary>
	public class DebugState
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DebugState()
		{
			// All lists start as null, not empty, so readers must check for null.
			IsActive = false;
			IsAttached = false;
			IsLoadedCode = false;
			IsDebugging = false;
			Position = null;
			Breakpoints = null;
			CallStack = null;
			Variables = null;
			Arguments = null;
		}

		/// <summary>
		/// IsActive
		/// </summary>
		public bool IsActive { get; set; }
		/// <summary>
		/// LastCommand
		/// </summary>
		public DebugCommand LastCommand { get; set; }
		/// <summary>
		/// OperationResult
		/// </summary>
		public int OperationResult { get; set; }

		/// <summary>
		/// IsAttached
		/// </summary>
		public bool IsAttached { get; set; }
		/// <summary>
		/// IsLoadedCode
		/// </summary>
		public bool IsLoadedCode { get; set; }
		/// <summary>
		/// IsDebugging
		/// </summary>
		public bool IsDebugging { get; set; }
		/// <summary>
		/// Position
		/// </summary>
		public CodePosition Position { get; set; }
		/// <summary>
		/// CodePositionState
		/// </summary>
		public CodePositionState CodePositionState { get; set; }
		/// <summary>
		/// Breakpoints
		/// </summary>
		public List<DebugBreakpoint> Breakpoints { get; set; }
		/// <summary>
		/// CallStack
		/// </summary>
		public List<string> CallStack { get; set; }
		/// <summary>
		/// Variables
		/// </summary>
		public List<DebugVariable> Variables { get; set; }
		/// <summary>
		/// Arguments
		/// </summary>
		public List<DebugArgument> Arguments { get; set; }
	}
}
