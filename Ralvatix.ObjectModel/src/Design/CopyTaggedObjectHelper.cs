using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Design
{
	/// <summary>
	/// Класс помощник создания копий ветви.
	/// </summary>
	public class CopyTaggedObjectHelper : TaggedObjectHelperBase
	{
		#region Construction
		/// <summary>
		/// Конструктор.
		/// </summary>
		public CopyTaggedObjectHelper(): base()
		{
			// Marks this helper as the copy operation for drag and drop.
			OperationEffect = DragDropEffects.Copy; 
		}

		#endregion
		
		#region TaggedObjectHelperBase members

		/// <summary>
		/// Выполнить операцию.
		/// </summary>
		/// <param name="parent">Родительский объект.</param>
		/// <param name="child">Дочерний объект.</param>
		/// <param name="newName">Новое имя ветви.</param>
		public override void DoAction(object parent, object child, string newName)
		{
			base.DoAction(parent, child, newName);

			ObjectTree tree = parent as ObjectTree;
			// A tree target is replaced by its root node; any other parent must be an
			// ObjectTreeNode or the cast throws.
			ObjectTreeNode node = tree != null ? tree.RootNode : (ObjectTreeNode)parent;

			// The child must be an ObjectTreeNode; the copy is added under the resolved node with
			// the new name.
			node.ConvertNodeAndAddAsChild((ObjectTreeNode)child, DragDropEffects.Copy, newName);
		}

		/// <summary>
		/// Получить имя операции.
		/// </summary>
		protected override string OperationName
		{
			get
			{
				return Strings.ObjectAdded;
			}
		}

		#endregion
	}
}
