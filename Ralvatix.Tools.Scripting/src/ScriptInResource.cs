/*
 * Reads a UTF-8 text template from an assembly's embedded resource once, in the constructor. Each
 * ToString call then returns the template with every registered parameter name replaced by its
 * value.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Ralvatix.Tools.Scripting
{
	public class ScriptInResource : System.ICloneable
	{
		public ScriptInResource(Assembly assembly, string resourceName)
		{
			using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName), Encoding.UTF8))
			{
				m_script = reader.ReadToEnd();
			}
		}
		
		public override string ToString()
		{
		    var builder = new StringBuilder(m_script);

			foreach (var parameter in m_parameters)
			{
				// Replaces every occurrence, applying parameters in the order they were added, so
				// a later name can match text inserted by an earlier value.
				builder.Replace(parameter.Key, parameter.Value);
			}
			return builder.ToString();
		}
		
		public void AddParameter(string name, string value)
		{
			m_parameters.Add(new KeyValuePair<string, string>(name, value));
		}

		public object Clone()
		{
			var scriptInResource = (ScriptInResource)MemberwiseClone();
			// The copy keeps the template but starts with no parameters, so parameters added to
			// the copy never reach the original.
			scriptInResource.m_parameters = new List<KeyValuePair<string, string>>();
			return scriptInResource;
		}

		#region Fields

		private List<KeyValuePair<string, string>> m_parameters = new List<KeyValuePair<string, string>>();
		private readonly string m_script;

		#endregion
	}
}
