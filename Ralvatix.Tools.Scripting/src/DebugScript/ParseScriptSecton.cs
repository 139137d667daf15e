namespace Ralvatix.Tools.Scripting.DebugScript
{
	/// <summary>
	/// ParseScriptSection
	/// </summary>
	public struct ParseScriptSecton
	{
		/// <summary>
		/// Section
		/// </summary>
		public ScriptSection Section { get; set; }
		/// <summary>
		/// Parse parse result
		/// </summary>
		public SectionParseResult Result { get; set; }
	}
}
