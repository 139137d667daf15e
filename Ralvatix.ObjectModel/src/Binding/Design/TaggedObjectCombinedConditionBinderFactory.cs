/*
 * Turns a bind-target payload into a list of tagged-object tree nodes, shows a modal form so the
 * user can build combined-condition binders from them, and returns the binder properties the form
 * produces. The payload is either a ClipboardBoundObjectCollection or an IDataObject that is
 * unpacked into one. IsValidBindTarget and CreateBinders run the same node filter, so a target is
 * accepted only when at least one node passes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.Binding.Design
{
	internal sealed class TaggedObjectCombinedConditionBinderFactory : ObjectBinderFactory
	{
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute)
        {
            // These binders carry no value attribute: the binders are the same.
            return CreateBinders(bindTarget, context);
        }

        /// <summary>
        /// The filter runs again here rather than reusing IsValidBindTarget's result. Any dialog
        /// result other than OK gives an empty array, not null.
        /// </summary>
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context)
        {
            IList<ObjectTreeNode> tOArray = TaggedObjectCombinedConditionBinderFactory.GetTaggedObjectNodesList(bindTarget, context);
            // The return sits inside the using block, so the binder properties are read before the
            // form is disposed.
            using (TaggedObjectCombinedConditionBinderForm tOBinderForm = new TaggedObjectCombinedConditionBinderForm(tOArray, context))
            {
                if (tOBinderForm.ShowDialog() == DialogResult.OK)
                    return tOBinderForm.GetBinderExtendedProperties();
            }
            return new ObjectBinderExtendedProperties[0];
        }

		protected override bool IsValidBindTarget(object bindTarget, object context)
		{
            IList<ObjectTreeNode> tOList = TaggedObjectCombinedConditionBinderFactory.GetTaggedObjectNodesList(bindTarget, context);
            return tOList != null && tOList.Count > 0;
		}

        private static IList<ObjectTreeNode> GetTaggedObjectNodesList(object bindTarget, object context)
        {
            // A ClipboardBoundObjectCollection is used directly, and the IDataObject path is tried
            // only when the target is not one. Any other target type gives an empty list.
            IList bTONList = bindTarget as ClipboardBoundObjectCollection;
            if (bTONList == null)
            {
                IDataObject data = bindTarget as IDataObject;
                if (data != null)
                {
                    bTONList = ClipboardBoundObjectFactory.Unpack(data);
                }
            }
            if (bTONList != null)
            {
                List<ObjectTreeNode> tONList = new List<ObjectTreeNode>();
                ObjectTreeNode cntxt = (ObjectTreeNode)Locator.AdjustContext(
                    ObjectTreeNodeLocator.ValidContextTypeForThisType, context);
                // If the context cannot be adjusted, the list stays empty even when the payload
                // holds nodes.
                if (cntxt != null)
                {
                    foreach (object btON in bTONList)
                    {
                        if (btON is IProjectItemBoundObject)
                        {
                            ITaggedObjectTreeNode tOTreeNode = btON as ITaggedObjectTreeNode;
                            if (tOTreeNode != null)
                            {
                                TaggedObject tO = tOTreeNode.StoredObject as TaggedObject;
                                if (tO != null)
                                {
                                    // A node is kept only when it is project-item bound, wraps a
                                    // TaggedObject, and supports its own preferred path type in
                                    // this context. Any other item is dropped without notice.
                                    PathType preferredPathType = ObjectTreeNodeLocator.GetPreferredPathType((ObjectTreeNode)tOTreeNode, context);
                                    bool isPathTypeSupported = ObjectTreeNodeLocator.IsPathTypeSupported((ObjectTreeNode)tOTreeNode, context, preferredPathType);
                                    if (isPathTypeSupported)
                                    {
                                        tONList.Add((ObjectTreeNode)tOTreeNode);
                                    }
                                }
                            }
                        }
                    }
                }
                return tONList;
            }
            return new List<ObjectTreeNode>();
        }

	}
}
