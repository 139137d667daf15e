/*
 * Compilation checks for the script module of a ScriptDescriptor or ScriptDescriptorType. Check
 * picks the module and passes it with its Id to the inherited Check(module, id, group).
 * ParseErrors then reads the errors recorded for that module id from ScriptVerifyManager and adds
 * one trouble per error. Targets of any other type are skipped in both methods.
 */
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class ScriptDescriptorScriptMustCompileRule :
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
			ScriptModule module;
			var descriptor = target as ScriptDescriptor;
			ScriptDescriptorType sdt = null;
			if (descriptor != null)
			{
				module = descriptor.ScriptModule;
			}
			else
			{
				sdt = target as ScriptDescriptorType;
				if (sdt != null)
				{
					module = sdt.ScriptModule;
				}
				else
				{
					return;
				}
			}
			// The module Id is the key that ParseErrors later uses to look up this module's
			// errors.
			Check(module, module.Id, group);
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
			string fullName;
			ScriptModule module;
			ProjectManaging.IProjectItemBoundObject owner;
			var descriptor = target as ScriptDescriptor;
			ScriptDescriptorType sdt;
			if (descriptor != null)
			{
				// For a descriptor, the trouble names the descriptor by its own FullName.
				fullName = descriptor.FullName;
				module = descriptor.ScriptModule;
				owner = descriptor;
			}
			else
			{
				sdt = target as ScriptDescriptorType;
				if (sdt != null)
				{
					// For a type, the name comes from the ObjectTreeNode that owns it, so Owner
					// must be an ObjectTreeNode.
					fullName = ((Trees.ObjectTreeNode)sdt.Owner).FullName;
					module = sdt.ScriptModule;
					owner = sdt;
				}
				else
				{
					return;
				}
			}
			// A null result means no errors are recorded for this module, so nothing is added.
			ErrorInfo[] errors =
				ScriptVerifyManager.Instance.GetErrorsByModuleId(module.Id);
			if (errors == null)
			{
				return;
			}
			foreach (ErrorInfo t in errors)
			{
				// Example: fullName "Pump.Start" and description "Missing semicolon" give the
				// details "Pump.Start: Missing semicolon".
				string nameToplevel = fullName + ": " +
					t.LDescription;
				if (owner != null)
				{
					// The no-compile trouble's fix opens the owner's view and focuses the script
					// using these details.
					group.Troubles.Add(
						new ScriptDescriptorScriptNoCompileTrouble(
							Strings.ScriptError, t.LDescription,
							nameToplevel, owner));
				}
				else
				{
					group.Troubles.Add(
						new Trouble(
							Strings.ScriptError, t.LDescription,
							nameToplevel));
				}
			}

		}
		#endregion
	}
}
