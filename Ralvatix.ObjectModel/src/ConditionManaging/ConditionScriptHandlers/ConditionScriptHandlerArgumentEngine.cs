/*
 * Builds the class body source for condition script handlers by filling one of two embedded code
 * templates per argument and joining the results in argument order. An argument whose default
 * value is an ArgumentSubConditionWrapper gets the sub-condition template with that
 * sub-condition's name. Every other argument gets the general template with its type code, name
 * and script name.
 */
using System;
using System.Security.Permissions;
using System.Text;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
	[Serializable]
	internal class ConditionScriptHandlerArgumentEngine : ArgumentEngine
	{
		private static readonly ScriptInResource s_argumentsBodyCode = new ScriptInResource(
			typeof(ConditionScriptHandlerArgumentEngine).Assembly,
			"Ralvatix.ObjectModel.Resources.Code.CSAlarmConditionScriptHandlerArgumentEngineClass.txt");

		private static readonly ScriptInResource s_subConditionsBodyCode = new ScriptInResource(
			typeof(ConditionScriptHandlerArgumentEngine).Assembly,
			"Ralvatix.ObjectModel.Resources.Code.CSAlarmConditionScriptHandlerSubConditionsClass.txt");

		public ConditionScriptHandlerArgumentEngine()
		{
		}

		protected ConditionScriptHandlerArgumentEngine(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
		}

		public override string GenerateClassBodyCode()
		{
			StringBuilder allCode = new StringBuilder();
			foreach (Argument argument in Arguments)
			{
				ScriptInResource code;
				// dodano za dobivanje subcondition-a preko dodavanje atributa
				ArgumentSubConditionWrapper subConditionWrapper = argument.DefaultValue.AsObject as ArgumentSubConditionWrapper;
				if (subConditionWrapper != null)
				{
					// The static templates are shared by all instances, so each argument works on
					// its own clone before any parameters are added to it.
					code = (ScriptInResource) s_subConditionsBodyCode.Clone();
					code.AddParameter("{ConditionName}", subConditionWrapper.SubConditionName);
				}
				else
				{
					code = (ScriptInResource) s_argumentsBodyCode.Clone();
					code.AddParameter("{TypeName}", argument.TypeCode.ToString());
					code.AddParameter("{Name}", argument.Name);
					code.AddParameter("{NameForScript}", argument.NameForScript);
				}
				// Append uses the template's string form. With no arguments, the method returns an
				// empty string.
				allCode.Append(code);
			}
			return allCode.ToString();
		}
	}
}
