/*
 * Verification support for ScriptDescriptor. Group ids and groups come from the base class,
 * GetFullName builds dotted names, and Register binds one instance to the ScriptDescriptor type in
 * VerificationManager.
 */
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class ScriptDescriptorVerificationSupport
		:
		ProjectItemBoundObjectVerificationSupport
	{
		public override string GetFullName(object target)
		{
			
			var script = (ScriptManaging.ScriptDescriptor) target;
			if (script != null)
			{
				// Example: project "Plant", item "Main" and descriptor "Pump.Start" give
				// "Plant.Main.Pump.Start".
				return ProjectManaging.Project.Instance.Name + @"." + script.ProjectItem.Name + @"." + script.FullName;
			}
			return string.Empty;
		}

		public static void Register()
		{
			VerificationManager.RegisterVerificationSupport(
				typeof(ScriptManaging.ScriptDescriptor),
				new ScriptDescriptorVerificationSupport());
		}

	}
}
