/*
 * Compile rule for the script handlers of attribute alarm conditions on a tag descriptor type. A
 * TagDescriptor is mapped to its TagDescriptorType, a TagDescriptorType is used directly, and
 * other targets are ignored. Check hands each handler's script module and id to the base rule's
 * check. ParseErrors turns each error that ScriptVerifyManager holds for a module id into a
 * ConditionHandlerScriptNoCompileTrouble owned by the handler.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.VerificationServices
{
	internal sealed class TagDescriptorOrTypeConditionHandlerMustCompileRule : ScriptModuleMustCompileRule
	{
		#region Methods

		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			TagDescriptor tagDescriptor = target as TagDescriptor;
			TagDescriptorType tagDescriptorType = tagDescriptor != null
				? tagDescriptor.TagDescriptorType
				: target as TagDescriptorType;

			if (tagDescriptorType != null)
			{
				foreach (var handler in GetConditionHandlers(tagDescriptorType))
				{
					var scriptModule = handler.ScriptModule;
					// Passes the same module id that ParseErrors later uses to fetch this module's
					// errors.
					Check(scriptModule, scriptModule.Id, group);
				}
			}
		}

        public override void ParseErrors(object target, TroubleGroup group)
        {
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			TagDescriptor tagDescriptor = target as TagDescriptor;
			TagDescriptorType tagDescriptorType = tagDescriptor != null
				? tagDescriptor.TagDescriptorType
				: target as TagDescriptorType;
			 
			if( tagDescriptorType != null )
			{
				foreach (var handler in GetConditionHandlers(tagDescriptorType))
                {
					var scriptModule = handler.ScriptModule;
                    // This is the prefix for each error's details. For example, project item
                    // 'Plant' and handler full name 'Pump.High' give 'Plant.Pump.High: ' followed
                    // by the error text.
                    string name = handler.ProjectItem.Name + "." + handler.FullName;

                    var errors = ScriptVerifyManager.Instance.GetErrorsByModuleId(scriptModule.Id);
                    // A null error list adds no trouble for this handler.
                    if (errors != null)
                    {
                        foreach (ErrorInfo error in errors)
                        {
                            string description = name + ": " + error.LDescription;
                            group.Troubles.Add(new ConditionHandlerScriptNoCompileTrouble(Strings.ScriptError, error.LDescription, description, handler));
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Lazily yields the non-null handlers of condition types that are
		/// AttributeAlarmConditionType. Other condition types contribute none.
		/// </summary>
		private static IEnumerable<ConditionManaging.ConditionScriptHandlers.ConditionScriptHandler> GetConditionHandlers(TagDescriptorType tagDescriptorType)
		{
			foreach (var type in tagDescriptorType.AlarmConditionTypes)
			{
				var attributeCondition = type as AttributeAlarmConditionType;
				if (attributeCondition != null)
				{
					foreach (ConditionManaging.ConditionScriptHandlers.ConditionScriptHandler handler in attributeCondition.ScriptHandlers)
					{
						if (handler != null)
							yield return handler;
					}
				}
			}
		}

		#endregion
	}


}
