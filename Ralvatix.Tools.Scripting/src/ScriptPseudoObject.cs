/*
 * Shows a script as a named object by pairing its ScriptName with its ScriptModule; the display
 * name comes from ScriptName.FullName.
 */
using System;
using Ralvatix.Tools.Scripting.Resources;

namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Псевдообъект скрипта.
	/// </summary>
	[LDisplayName("ScriptPseudoObjectName")]
	public class ScriptPseudoObject : INamed
	{
		public ScriptPseudoObject(ScriptName scriptName, ScriptModule scriptModule)
		{
            ScriptName = scriptName;
		    ScriptModule = scriptModule;
		}

        public string Name
    	{
			get 
	        { 
		        if (!string.IsNullOrEmpty(ScriptName.FullName))
		        {
                    // Keeps the last dot-separated segment: "A.B.Main" gives "Main", and a name
                    // with no dot is returned whole.
                    string[] tmp = ScriptName.FullName.Split('.');
		            return tmp[tmp.Length - 1];
		        }
			    else
			    {
				    return string.Empty;
			    }
	        }
			// Ignores the assigned value, so the name changes only through ScriptName.FullName.
			set { }
		}

		public string FullName
		{
			get { return ScriptName.FullName; }
		}

		public bool IsVisibleName
		{
			get { return true; }
		}

        public ScriptName ScriptName { get; set; }

		public ScriptModule ScriptModule { get; set; }
	}

}
