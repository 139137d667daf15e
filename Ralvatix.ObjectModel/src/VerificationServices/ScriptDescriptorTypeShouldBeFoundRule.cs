/*
 * Flags a script descriptor whose type locator no longer resolves. The locator is resolved against
 * the descriptor's owner's owner, and a null result adds a fixable
 * ScriptDescriptorScriptDescriptorTypeTrouble named after the descriptor.
 */
using System;
using System.Globalization;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class ScriptDescriptorTypeShouldBeFoundRule :
		Rule
	{

		protected override void Check(object target, TroubleGroup group)
		{
			// A target that is not a ScriptDescriptor throws InvalidCastException here.
			ScriptDescriptor sd =
				(ScriptDescriptor)target;
			// With no locator or no grandparent owner, there is nothing to resolve against.
			if (sd.ScriptDescriptorTypeLocator == null
				|| sd.Owner == null || sd.Owner.Owner == null)
			{
				return;
			}
			object result =
				sd.ScriptDescriptorTypeLocator.Find(sd.Owner.Owner);
			if (result == null)
			{
				group.Troubles.Add(
					new ScriptDescriptorScriptDescriptorTypeTrouble(
						String.Format(
							CultureInfo.CurrentUICulture,
							Strings.
								Trouble_script_type_not_found,
							sd.Name),
						Strings.
							Trouble_script_type_not_found_desc,
						sd));
			}
		}
	}
}
