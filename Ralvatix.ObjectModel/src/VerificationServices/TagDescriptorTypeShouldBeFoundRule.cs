/*
 * Flags a tag descriptor whose type locator no longer resolves. The locator is resolved against
 * the descriptor's owner's owner, and a null result adds a fixable
 * TagDescriptorTagDescriptorTypeTrouble named after the descriptor.
 */
using System;
using System.Globalization;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TagDescriptorTypeShouldBeFoundRule :
		Rule
	{

		protected override void Check(object target, TroubleGroup group)
		{
			// A target that is not a TagDescriptor throws InvalidCastException here.
			TagDescriptor td = (TagDescriptor)target;
			// With no locator or no grandparent owner, there is nothing to resolve against.
			if (td.TagDescriptorTypeLocator == null 
				|| td.Owner == null || td.Owner.Owner == null)
			{
				return;
			}
			object result =
				td.TagDescriptorTypeLocator.Find(td.Owner.Owner);
			if (result == null)
			{
				group.Troubles.Add(
					new TagDescriptorTagDescriptorTypeTrouble(
						String.Format(
							CultureInfo.CurrentUICulture,
							Strings.Trouble_tag_type_not_found,
							td.Name),
						Strings.
							Trouble_tag_type_not_found_desc,
						td));
			}
		}
    }
}
