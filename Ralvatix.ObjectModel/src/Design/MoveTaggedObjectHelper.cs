using System.Windows.Forms;

using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Design
{
	/// <summary>
	/// Класс помощник перемещения ветви библиотеки.
	/// </summary>
	public class MoveTaggedObjectHelper : TaggedObjectHelperBase
	{
		#region Construction
		/// <summary>
		/// Конструктор.
		/// </summary>
		public MoveTaggedObjectHelper()
		{
			OperationEffect = DragDropEffects.Move;
		}
		#endregion

		#region TaggedObjectHelperBase members

		/// <summary>
		/// Проверить возможность выполнения операции.
		/// </summary>
		/// <param name="parent">Родительский объект.</param>
		/// <param name="child">Дочерний объект.</param>
		public override bool CheckAction(object parent, object child)
		{
			if (!base.CheckAction(parent, child))
			{
				return false;
			}

			// В случае если родительский и дочерний объекты являются деревьями, то берем их корни
			ObjectTree childTree = child as ObjectTree; /*как дерево*/
			ObjectTree parentTree = parent as ObjectTree; /*как дерево*/

			ObjectTreeNode parentNode = parentTree != null ? parentTree.RootNode : (ObjectTreeNode)parent; /*как узел*/
			ObjectTreeNode childNode = childTree != null ? childTree.RootNode : (ObjectTreeNode)child; /*как узел*/

			// Dropping a node onto itself is rejected.
			if (childNode.Id == parentNode.Id)
			{
				return false;
			}

			// Dropping onto the current owner would leave the tree unchanged, so it is rejected.
			if (childNode.Owner == parentNode)
			{
				return false;
			}

			// A node cannot move into its own subtree, because that would create a cycle.
			if (parentNode.IsSuperNode(childNode))
			{
				return false;
			}

			// Moves are allowed only within trees of the same type; a detached child is rejected.
			if (childNode.Tree == null || childNode.Tree.TypeId != parentNode.Tree.TypeId)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Выполнить операцию.
		/// </summary>
		/// <param name="parent">Родительский объект.</param>
		/// <param name="child">Дочерний объект.</param>
		/// <param name="newName">Новое имя ветви.</param>
		public override void DoAction(object parent, object child, string newName)
		{
			base.DoAction(parent, child, newName);

			// В случае если родительский и дочерний объекты являются деревьями, то берем их корни
			ObjectTree parentTree = parent as ObjectTree; /*как дерево*/
			ObjectTreeNode parentNode = parentTree != null ? parentTree.RootNode : (ObjectTreeNode)parent; /*как узел*/
			// The child is cast directly here, unlike in CheckAction, so a tree passed as the
			// child throws.
			ObjectTreeNode childNode = (ObjectTreeNode)child; /*как узел*/
			
			UndoPolicy undoPolicy = UndoPolicy.Current;
			// Stays null when undo is disabled; the rollback and commit calls still receive it.
			object lcookie = null;

			// Откат
			if (undoPolicy.CanUndo())
			{
				lcookie = undoPolicy.BeginTransactionSequence(Strings.MovingAnObject);
			}

			try
			{
				// В случае если имя было изменено - установить новое
				if (childNode.Name != newName)
				{
					// Renaming before the move keeps both changes in the same undo sequence.
					childNode.Name = newName;
				}

				// Переместить ветвь
				parentNode.Tree.MoveNode(childNode, parentNode, 0);
			}
			catch
			{
				// Any failure undoes the partial rename or move, then rethrows the original
				// exception.
				undoPolicy.RollbackTransactionSequence(lcookie);
				throw;
			}

			undoPolicy.CommitTransactionSequence(lcookie);
		}

		/// <summary>
		/// Получить имя операции.
		/// </summary>
		protected override string OperationName
		{
			get
			{
				return Strings.ObjectMoved;
			}
		}
		#endregion
	}
}
