/*
 * A custom action for object trees whose child is an ObjectTreeNode. The constructor sets the
 * child type, and CheckAction accepts only an ObjectTreeNode or an ObjectTree as parent. A
 * drag-drop effect is kept in a protected property for subclasses.
 */
using System;
using System
.Windows.Forms;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.Tools;
namespace Ralvatix.ObjectModel.Design {
	/// <summary>
	/// Summary description for TaggedObjectHelperBase.
	/// </summary>
	public class TaggedObjectHelperBase : CustomActionBase {
		public TaggedObjectHelperBase()
			: base()
		{
			ChildType = typeof(ObjectTreeNode);
		}

		public override bool CheckAction(object parent, object child) {
			// The base check runs first, so a rejection there returns false before the parent's
			// type is looked at.
			if(!base.CheckAction(parent, child))
				return false;
			ObjectTreeNode owner = parent as ObjectTreeNode;
			ObjectTree treeOwner = parent as ObjectTree;
			// A parent of any other type is a caller error, so it throws instead of returning
			// false.
			if(owner == null && treeOwner == null) {
				throw new ArgumentException(StringUtilities.Format(Strings.Argument_must_be_type, 
					typeof(ObjectTreeNode).Name + ", " + typeof(ObjectTree).Name), "parent");
			}
			ObjectTreeNode node = (ObjectTreeNode) child;
			return true;
		}

		private DragDropEffects _operationEffect;
		protected DragDropEffects OperationEffect {
			get {
				return _operationEffect;
			}
			set {
				_operationEffect = value;
			}
		}

	}
}
