/*
 * Checks a tag descriptor's binding to a parent tag. The binder's locator is resolved from the
 * descriptor's grandparent owner. If that fails, one trouble is added and checking stops.
 * Otherwise the rule checks the locator's path type, then checks the linked attribute pairs. All
 * troubles are TagBinderTrouble, whose fix opens the binder editor.
 */
using System;
using System.Globalization;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TagBinderShouldBeValidRule :
		Rule
	{
		protected override void Check(object target, TroubleGroup group)
		{
			TagDescriptor td =
				(TagDescriptor) target;
			if (td.TagBinder == null 
				|| td.Owner == null || td.Owner.Owner == null)
			{
				return;
			}
			// The cast throws if the locator finds an object that is not a TagDescriptor.
			var parent =
				(TagDescriptor)td.
					TagBinder.Locator.Find(td.Owner.Owner);
			if (parent == null)
			{
				group.Troubles.Add(
					new TagBinderTrouble(
						String.Format(
							CultureInfo.CurrentUICulture,
							Strings.Trouble_referenced_tag_not_found,
							td.Name),
						Strings.
							Trouble_referenced_tag_not_found_desc,
						td));
				// The later checks all need the parent, so checking stops here.
				return;
			}
			else if (
				!TagDescriptorLocator.IsPathTypeSupported(
					parent, 
					td, 
					TagDescriptorLocator.GetPreferredPathType(parent, td)))
			{
				// An unsupported preferred path type adds a trouble, but the attribute checks
				// still run.
				group.Troubles.Add(
					new TagBinderTrouble(
						String.Format(
							CultureInfo.CurrentUICulture,
							Strings.Trouble_ivalid_tag_locator,
							td.Name),
						Strings.
							Trouble_ivalid_tag_locator_desc,
						td));
			}

			// In each pair, First is looked up on this descriptor and Second on the parent.
			StringPair[] intersections =
				td.TagBinder.GetAttributePairs();
			if (intersections.Length == 0)
			{
				group.Troubles.Add(
					new TagBinderTrouble(
						String.Format(
							CultureInfo.CurrentUICulture,
							Strings.Trouble_no_linked_attributes,
							td.Name),
						Strings.
							Trouble_no_linked_attributes_desc,
						td));
			}
			else
			{
				foreach (StringPair sp in intersections)
				{
					// A pair is flagged when either side is missing, including when both sides
					// are missing.
					if((td.AttributeDescriptors[sp.First] == null) ||
						(
							parent.AttributeDescriptors[sp.Second] == null))
					{
						group.Troubles.Add(
							new TagBinderTrouble(
								String.Format(
									CultureInfo.CurrentUICulture,
									Strings.Trouble_missing_linked_attributes,
									td.Name, sp.First,
									sp.Second),
								Strings.
									Trouble_missing_linked_attributes_desc,
								td));
						// Only one missing-attribute trouble is added per descriptor. Example: for
						// pairs (A,X) and (B,Y), with A and Y both missing, one trouble naming A
						// and X is added.
						break;
					}
				}
			}
		}
	}
}
