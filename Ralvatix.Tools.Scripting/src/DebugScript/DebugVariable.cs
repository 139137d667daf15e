using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
	/// <summary>
	/// Debug variable
	/// </summary>
	public class DebugVariable
	{
		/// <summary>
		/// Name
		/// </summary>
		public String Name { get; set; }
		/// <summary>
		/// Type name
		/// </summary>
		public String TypeName { get; set; }
		/// <summary>
		/// Value
		/// </summary>
		public String Value { get; set; }
		/// <summary>
		/// Code part
		/// </summary>
		public ScriptCodePart CodePart { get; set; }
		/// <summary>
		/// Code file pathre
		/// </summary>
		public String CodeFilePath { get; set; }
		/// <summary>
		/// State, if true read only
		/// </summary>
		public Boolean State { get; set; }
	}
}
