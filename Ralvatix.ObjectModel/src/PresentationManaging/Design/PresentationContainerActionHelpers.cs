using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	/// <summary>
	/// Its ToString returns the label, so a list showing this object shows only the label.
	/// </summary>
	internal class ValueCortege
	{
		private readonly string _label;
		private readonly object _value;
		private readonly System.Type _dataType;

		public ValueCortege(string label, object value, System.Type dataType)
		{
			_label = label;
			_value = value;
			_dataType = dataType;
		}

		public override string ToString()
		{
			return _label;
		}
	}

	#region CopyPresentationToObjectHelper

	/// <summary>
	/// Represents the helper object for the copy operation of an <see cref="IPresentation"/> object
	/// to a tagged object.
	/// </summary>
	public class CopyPresentationToObjectHelper : PresentationActionHelperBase
	{
		/// <summary>
		/// Performs the copy operation.
		/// </summary>
		/// <param name="parent">The parent object (tagged object).</param>
		/// <param name="child">The object being copied (a graphic object).</param>
		/// <param name="newName">The new name of a graphics object.</param>
		public override void DoAction(object parent, object child, string newName)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");
			Constraints.CheckNotNullOrEmpty(newName, "newName");
			base.DoAction(parent, child, newName);

			// A copy always clones, so the source node keeps its presentation unchanged and the
			// target gets a separate instance.
			var graphObject = (IPresentation) ((System.ICloneable) child).Clone();
			// The name is assigned only when it differs, so an unchanged name causes no rename.
			if (graphObject.Name != newName)
			{
				graphObject.Name = newName;
			}
			var taggedObject = ((ITaggedObjectTreeNode) parent).StoredObject;
			taggedObject.Presentations.Add(graphObject);
		}

		#region Protected members

		/// <exclude />
		protected override string OperationName
		{
			get { return Strings.PresentationAdded; }
		}

		#endregion
	}

	#endregion

	#region MovePresentationToObjectHelper

	/// <summary>
	/// Represents the helper object for the move operation of an <see cref="IPresentation"/> object
	/// to a tagged object.
	/// </summary>
	public class MovePresentationToObjectHelper : PresentationActionHelperBase
	{
		/// <summary>
		/// Performs the move operation.
		/// </summary>
		/// <param name="parent">The parent object (tagged object).</param>
		/// <param name="child">The object being moved (a graphic object).</param>
		/// <param name="newName">The new name of a graphics object.</param>
		public override void DoAction(object parent, object child, string newName)
		{
			//	Precondition checks.

			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");
			Constraints.CheckNotNullOrEmpty(newName, "newName");
			base.DoAction(parent, child, newName);

			// The child is used as is here; it is replaced by a clone only when it cannot be
			// deleted from its source.
			var graphObject = (IPresentation) child;
			// The view controller is disposed only after the presentation has been added, so the
			// delete and the add both run while it is alive.
			using (ViewController viewController = ViewController.GetViewController(graphObject))
			{
				// Deleting through the view controller detaches the presentation from its source
				// node, so the same instance can be added to the target. Otherwise the source
				// keeps the original and only a clone is added.
				if (viewController.ModelItemOwner is TaggedObjectPrimaryTreeNode || parent is TaggedObjectLibraryTreeNode)
					viewController.DoVerb(ViewController.DeleteVerbId);
				else
					graphObject = (IPresentation) ((System.ICloneable) graphObject).Clone();

				// Renaming happens after the source delete or clone, so the source node never sees
				// the new name.
				if (graphObject.Name != newName)
					graphObject.Name = newName;

				var taggedObject = ((ITaggedObjectTreeNode) parent).StoredObject;
				taggedObject.Presentations.Add(graphObject);
			}
		}

		#region Protected members

		/// <exclude />
		protected override string OperationName
		{
			get { return Strings.PresentationMoved; }
		}

		#endregion
	}

	#endregion

	#region PresentationActionHelperBase

	/// <summary>
	/// Represents the base class for a helper object for the move and copy operations
	/// of an <see cref="IPresentation"/> object to the tagged object node.
	/// </summary>
	public class PresentationActionHelperBase : CustomActionBase
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="PresentationActionHelperBase"/> class.
		/// </summary>
		public PresentationActionHelperBase()
		{
			// These types state what the helper accepts: a tagged object node as parent and a
			// presentation as child.
			ParentType = typeof (ITaggedObjectTreeNode);
			ChildType = typeof (IPresentation);
		}

		#endregion
	}

	#endregion
}
