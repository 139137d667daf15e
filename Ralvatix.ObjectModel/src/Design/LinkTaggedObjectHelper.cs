using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Design
{
	/// <summary>
	/// Класс помощник создания связных копий ветви библиотеки.
	/// </summary>
	public class LinkTaggedObjectHelper : TaggedObjectHelperBase
	{
		#region Construction
		/// <summary>
		/// Конструктор.
		/// </summary>
		public LinkTaggedObjectHelper()
		{
			// Marks this helper as the link operation for drag and drop.
			OperationEffect = DragDropEffects.Link;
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

			// The link is allowed only when the child or the parent belongs to a tagged object
			// library tree.
			if (!(child is TaggedObjectLibraryTreeNode) && !(child is TaggedObjectLibraryTree) && 
				!(parent is TaggedObjectLibraryTreeNode) && !(parent is TaggedObjectLibraryTree))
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

			ObjectTree tree = parent as ObjectTree;
			// A tree target is replaced by its root node; any other parent must be an
			// ObjectTreeNode or the cast throws.
			ObjectTreeNode node = tree != null ? tree.RootNode : (ObjectTreeNode)parent;

			// Unlike the move check, the child here is cast directly, so passing a whole tree as
			// the child throws.
			node.ConvertNodeAndAddAsChild((ObjectTreeNode)child, DragDropEffects.Link, newName);
		}

		/// <summary>
		/// Получить имя операции.
		/// </summary>
		protected override string OperationName
		{
			get
			{
				return Strings.ObjectLinked;
			}
		}

		#endregion
	}
}
