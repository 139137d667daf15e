/*
 * Moves a tag descriptor from one tagged object to another in the tree. CheckAction refuses
 * library tags and drops onto the object that already owns the tag. DoAction either deletes the
 * tag from its source through the view controller and re-adds the same instance, or adds a clone
 * instead, giving it the requested name first.
 */
namespace Ralvatix.ObjectModel.TagManaging.Design
{
	using Ralvatix.Tools;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.ViewControllers;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.Resources;

	/// <summary>
	/// Helper класс для перемещения тэга из одного объекта в другой
	/// </summary>
	public class MoveTagToObjectHelper : TagActionHelperBase
	{
		public override bool CheckAction(object parent, object child)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");
			if (!base.CheckAction(parent, child))
			{
				return false;
			}

			if (((TagDescriptor)child).IsLibrary)
			{
				return false;
			}

			// Dropping a tag onto the object that already owns it is refused, since the move would
			// change nothing.
			using (ViewController viewController = ViewController.GetViewController(child))
			{
				if (viewController.ModelItemOwner == parent)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Создает новый объект
		/// </summary>
		public override void DoAction(object parent, object child, string newName)
		{
			base.DoAction(parent, child, newName);

			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");
			Constraints.CheckNotNullOrEmpty(newName, "newName");
			
			TagDescriptor result = (TagDescriptor)child;
			using (ViewController viewController = ViewController.GetViewController(child))
			{
				// удаляем из существующего
				if (viewController.ModelItemOwner is TaggedObjectPrimaryTreeNode ||
					parent is TaggedObjectLibraryTreeNode)
				{
					// The source tag is deleted only when it sits under a primary tree node or the
					// target is a library node; the same instance is then added to the target
					// below.
					viewController.DoVerb(ViewController.DeleteVerbId);
				}
				// если нет, то нужно клонировать
				else
				{
					// In every other case the source keeps its tag and the target gets a copy, so
					// this path acts as a copy rather than a move.
					result = (TagDescriptor)result.Clone();
				}
			}

			if (result.Name != newName)
			{
				result.Name = newName;
			}

			// добавляем
			((ITaggedObjectTreeNode)parent).StoredObject.TagDescriptors.Add(result);
		}

		protected override string OperationName
		{
			get
			{
				return Strings.TagMoved;
			}
		}
	}
}
