/*
 * Pairs an id with a name built from it. Each instance stands for one state of a script module.
 */
using System;

namespace Ralvatix.Tools.Scripting
{
	public class ScriptModuleSharedData
	{
		#region Construction

		public ScriptModuleSharedData()
			: this(Guid.NewGuid())
		{
		}

		public ScriptModuleSharedData(Guid theId)
		{
			id = theId;
			// The "N" format writes the id as 32 hex digits without hyphens, so every name is
			// "Ralvatix" followed by 32 characters.
			name = "Ralvatix" + id.ToString("N");
		}

		#endregion

		#region Properties

		public Guid Id => id;

        [NonSerialized]
		private bool compiled;
		public bool Compiled
		{
			set { compiled = value; }
			get { return compiled; }
		}

		public string Name => name;


	    #endregion

		#region Fields

		private readonly Guid id;
		private readonly string name;

		#endregion
	}
}
