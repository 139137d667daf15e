/*
 * The argument engine for tag script handlers. It generates class-body source by filling an
 * embedded code template once for each argument. Start-script arguments use a read-only template
 * and all others use the regular one.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ScriptHandlers {
	[Serializable]
	internal class TagScriptHandlerArgumentEngine : ArgumentEngine {
		#region Constructors

		public TagScriptHandlerArgumentEngine()
		{
		}

		protected TagScriptHandlerArgumentEngine(
			SerializationInfo info,
			StreamingContext context) : base(info, context) {
			Constraints.CheckNotNull(info, "info");
		}
		#endregion

		#region Base class overriding

		#region Could use with different sources of code

		/// <summary>
		/// The snippets are appended in the order of Arguments, so an empty argument list yields an
		/// empty string.
		/// </summary>
		public override string GenerateClassBodyCode() {
			StringBuilder agrumentsCode = new StringBuilder();

			foreach(Argument argument in Arguments) {
				ScriptInResource scriptResource;
				// Each argument gets a fresh clone of a template, so its parameters never land on
				// the shared static templates.
				if(argument.IsStartScript) {
					scriptResource = (ScriptInResource)s_argumentsReadOnlyBodyCode.Clone();
				}
				else {
					scriptResource = (ScriptInResource)s_argumentsBodyCode.Clone();
				}

				// TypeCode is written with ToString, so the enum member's name fills {TypeName}.
				scriptResource.AddParameter("{TypeName}", argument.TypeCode.ToString());
				scriptResource.AddParameter("{Name}", argument.Name);
				scriptResource.AddParameter("{NameForScript}", argument.NameForScript);
				agrumentsCode.Append(scriptResource.ToString());
			}
			return agrumentsCode.ToString();
		}

		private static readonly ScriptInResource s_argumentsBodyCode = new ScriptInResource(
			typeof(TagScriptHandlerArgumentEngine).Assembly, 
			"Ralvatix.ObjectModel.Resources.Code.CSTagScriptHandlerArgumentEngineClass.txt");

		private static readonly ScriptInResource s_argumentsReadOnlyBodyCode = new ScriptInResource(
			typeof(TagScriptHandlerArgumentEngine).Assembly,
			"Ralvatix.ObjectModel.Resources.Code.CSTagScriptHandlerReadOnlyArgumentEngineClass.txt");

		#endregion

		
		#endregion
	}
}
