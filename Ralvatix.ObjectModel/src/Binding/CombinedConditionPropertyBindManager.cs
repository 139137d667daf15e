/*
 * Turns a combined-condition property binder into a live bound value. RegisterBinder resolves the
 * binder's owner object from the context and, when the owner locator wraps a base locator,
 * resolves again through the base locator to get the ObjectTreeNode. That node's tree is
 * registered for listening, and the node's ICombinedConditionService supplies the alarm condition
 * locators. These feed a new CombinedConditionPropertyBoundValue, which is stored in the manager.
 * A missing object or tree logs a warning and returns null, while a missing condition service
 * throws.
 */
using System;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
	internal sealed class CombinedConditionPropertyBindManager : CombinedConditionBindManager, ICombinedConditionBindService, ICombinedConditionBindServiceBase
	{
		#region ICombinedConditionBindService Members
		public override BoundValue RegisterBinder(CombinedConditionBinder binder, object context, string property)
		{
			Constraints.CheckNotNull(binder, "binder");
			Constraints.CheckNotNullOrEmpty(property, "property");

			// The cast requires the binder's locator to be a CombinedConditionPropertyLocator. The
			// owner locator of its inner condition locator is used to find the tagged object.
			CombinedConditionPropertyLocator locator = (CombinedConditionPropertyLocator)binder.Locator;
			Locator objectTreeNodeLocator = locator.CombinedConditionLocator.OwnerLocator;
			object tagObject = objectTreeNodeLocator.Find(context);
			if (tagObject == null)
			{
				if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(Resources.Strings.ObjectNotFound, objectTreeNodeLocator.SavedHintPath));
				}
				return null;
			}

			// After this swap, the next lookup and the warnings below use the base locator and its
			// SavedHintPath, not the outer one.
			IObjectTreeNodeLocator objectTreeNodeLocator1 = objectTreeNodeLocator as IObjectTreeNodeLocator;
			if (objectTreeNodeLocator1 != null)
			{
				objectTreeNodeLocator = objectTreeNodeLocator1.BaseLocator;
			}

			ObjectTreeNode tagedObjectTreeNode = objectTreeNodeLocator.Find(context) as ObjectTreeNode;
			if (tagedObjectTreeNode == null)
			{
				if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(Resources.Strings.ObjectNotFound, objectTreeNodeLocator.SavedHintPath));
				}
				return null;
			}

			// A node detached from any tree is treated the same as a missing object.
			if (tagedObjectTreeNode.Tree == null)
			{
				if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(Resources.Strings.ObjectNotFound, objectTreeNodeLocator.SavedHintPath));
				}
				return null;
			}
			// The tree is cast to TaggedObjectTree before it is registered, so it must be of that
			// type.
			this.AddTaggedObjectTreeToListen((TaggedObjectTree)tagedObjectTreeNode.Tree);

			ICombinedConditionService conditionService = tagedObjectTreeNode.GetService(typeof(ICombinedConditionService)) as ICombinedConditionService;
			if (conditionService == null)
			{
				throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "ICombinedConditionService"));
			}
			// The context node can differ from the tagged node. The condition locators are
			// resolved against the context node, and both nodes are passed to the bound value.
			ObjectTreeNode contexttedObjectTreeNode = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), context);

			System.Collections.Generic.IList<AlarmConditionLocator> conditionLocators = conditionService.GetConditionLocators(contexttedObjectTreeNode, locator.CombinedConditionLocator);
			CombinedConditionPropertyBoundValue conditionBoundValue = new CombinedConditionPropertyBoundValue(
				binder,
				tagedObjectTreeNode as ITaggedObjectTreeNode,
				contexttedObjectTreeNode as ITaggedObjectTreeNode,
				conditionLocators,
				property
				);

			IProjectItem projectItem = this.ProjectItem;
			// With no project item or in design mode, the value is still created and stored but is
			// not activated.
			if (projectItem != null && !projectItem.IsDesignMode)
			{
				conditionBoundValue.Activate();
			}
			this.AddConditionBoundValue(conditionBoundValue);

			return conditionBoundValue;
		}
		#endregion
	}
}
