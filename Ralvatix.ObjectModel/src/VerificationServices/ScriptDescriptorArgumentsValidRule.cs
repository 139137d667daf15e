/*
 * Reports argument-binding errors from the script module of a ScriptDescriptor or
 * ScriptDescriptorType as troubles in the given group. Check takes the module from whichever of
 * the two types the target is, gets the binding errors from the inherited Check(module), and then
 * works out which project-item-bound object should own each trouble. If an owner is found, each
 * error becomes a fixable ScriptDescriptorArgumentNotValidTrouble that carries the failing
 * argument. Otherwise each error becomes a plain Trouble with only the error details.
 */
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class ScriptDescriptorArgumentsValidRule :
		ScriptModuleArgumentsValidRule
	{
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
					// Targets of any other type are skipped without adding troubles.
					return;
				}
			}
			var errors =
				Check(module);
			if (errors == null)
			{
				return;
			}
			ProjectManaging.IProjectItemBoundObject owner = null;
			if (sdt != null)
			{
				// A descriptor type owns its own troubles, so its branch needs no lookup.
				owner = sdt;
			}
			else if (descriptor.IsLibrary)
			{
				//Если это элемент библиотеки, то необходимо получить объект
				//в котором лежит данный элемент библиотеки
				var to = (TaggedObject) descriptor.Owner;
				if (to != null)
				{
					TaggedObjectLibraryTreeNode tn =
						to.LibraryPartLocator.Find(descriptor.Context) as
						TaggedObjectLibraryTreeNode;
					if (tn != null)
					{
						owner = tn.StoredObject.ScriptDescriptors[descriptor.Name];
					}
				}
			}
			else if (descriptor.m_typeLocator != null)
			{
				// With a type locator, the trouble is moved to the ScriptDescriptorType stored in
				// the node found from the descriptor's Context; if no node is found, owner stays
				// null.
				var tn = descriptor.m_typeLocator.
					Find(
					descriptor.Context) as ScriptDescriptorTypeTreeNode;
				if (tn != null)
				{
					owner = tn.StoredObject;
				}

			}
			else 
			{
				owner = descriptor;
			}
			// When owner is null, each error falls back to a plain Trouble that has no fix.
			foreach (ArgumentBindingErrorInfo error in errors)
			{
				if (owner != null)
				{
					group.Troubles.Add(
						new ScriptDescriptorArgumentNotValidTrouble(
							TroubleArgumentReference,
							TroubleArgumentReferenceDesc,
							error.Details,
							owner,
							error.Argument));
				}
				else
				{
					group.Troubles.Add(
						new Trouble(
							TroubleArgumentReference,
							TroubleArgumentReferenceDesc,
							error.Details));
				}
				
			}
		}
	}
}
