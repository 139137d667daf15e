/*
 * Compilation checks for the script handlers of a tag descriptor type. Both methods take the
 * TagDescriptorType either from a TagDescriptor or from the target itself; other targets, or a
 * null type, do nothing. Check passes the module of each non-null handler, with its Id, to the
 * inherited Check. ParseErrors reads each module's recorded errors from ScriptVerifyManager and
 * adds one handler-owned trouble per error.
 */
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptHandlers;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TagDescriptorOrTypeHandlerMustCompileRule :
		ScriptModuleMustCompileRule
	{
		#region Overrides of ScriptModuleMustCompileRule

		/// <summary>
		/// Method checks script module
		/// </summary>
		/// <param name="target">
		/// Object to check.
		/// </param>
		/// <param name="group">
		/// The group.
		/// </param>
		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");
			var td = target as TagDescriptor;
			TagDescriptorType tdt = null;
			if (td != null)
			{
				// For a tag descriptor, its handlers live on its type, so the checks run against
				// that type.
				tdt = td.TagDescriptorType;
			}
			else
			{
				tdt = target as TagDescriptorType;
			}
			if (tdt != null)
			{
				foreach (TagScriptHandler th in tdt.TagScriptHandlers)
				{
					if (th != null)
					{
						ScriptModule tsm = th.ScriptModule;
						// The module Id is the key under which ParseErrors later finds this
						// handler's errors.
						Check(tsm, tsm.Id, group);
					}
				}
			}
		}

		/// <summary>
		/// Method gets parses errors
		/// </summary>
		/// <param name="target">
		/// Object to parse errors
		/// </param>
		/// <param name="group">
		/// The group.
		/// </param>
		public override void ParseErrors(
			object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			var td = target as TagDescriptor;
			TagDescriptorType tdt = null;
			if (td != null)
			{
				tdt = td.TagDescriptorType;
			}
			else
			{
				tdt = target as TagDescriptorType;
			}
			if (tdt != null)
			{
				foreach (TagScriptHandler th in tdt.TagScriptHandlers)
				{
					if (th != null)
					{
						ScriptModule tsm = th.ScriptModule;
						// Example: item "Main", type "Motors.Pump" and handler "OnChange" give
						// "Main.Motors.Pump.OnChange".
						string handlerFullName =
							th.ProjectItem.Name + '.' + tdt.FullName + '.' + th.Name;
						ErrorInfo[] errors =
							ScriptVerifyManager.Instance.GetErrorsByModuleId(tsm.Id);
						if (errors != null)
						{
							for (int i = 0; i < errors.Length; i++)
							{
								string fullName = handlerFullName + ": " +
												  errors[i].LDescription;
								// The trouble subscribes to Unregistered on the owner object of
								// the handler module's client, so it removes itself when that
								// object is unregistered.
								group.Troubles.Add(
									new TagScriptHandlerScriptNoCompileTrouble(
										Strings.ScriptError,
										errors[i].LDescription,
										fullName,
										th));
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
