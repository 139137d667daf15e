namespace Ralvatix.ObjectModel.TagManaging.Design
{
	using System;

	using Ralvatix.Tools;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.ViewControllers;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.Resources;

	/// <summary>
	/// Helper класс для перемещения типа тэга в папку библиотеки
	/// </summary>
	public class MoveTagTypeToLibraryFolderHelper : TagTypeActionHelperBase
	{
		public override bool CheckAction(object parent, object child)
		{
			if (!base.CheckAction(parent, child))
			{
				return false;
			}

			TagDescriptorTypeTreeNode node = (TagDescriptorTypeTreeNode)child;

			// Ибо не в коем разе нельзя перекидывать папку
			if (node.IsFolder)
			{
				return false;
			}

			TagDescriptorTypeTree t = parent as TagDescriptorTypeTree;
			// Dropping on the tree itself means its root node.
			TagDescriptorTypeTreeNode destinationNode = t != null ? (TagDescriptorTypeTreeNode)t.RootNode : (TagDescriptorTypeTreeNode)parent;

			if (destinationNode == null)
			{
				throw new ArgumentException(StringUtilities.Format(Strings.Argument_must_be_type, typeof(TagDescriptorTypeTreeNode).Name + ", " + typeof(TagDescriptorTypeTree).Name), "parent");
			}

			// элемент перетаскивается в папку, в которой и так лежит
			if (node.Parent == destinationNode)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Создает новый объект
		/// </summary>
		public override void DoAction(object parent, object child, string newName)
		{
			base.DoAction(parent, child, newName);

			// и переносим ноду на новое место
			TagDescriptorTypeTreeNode node = (TagDescriptorTypeTreeNode)child;

			// Если необходимо назначить новое имя - делам это здесь
			if (node.Name != newName)
			{
				node.Name = newName;
			}

			TagDescriptorTypeTree t = parent as TagDescriptorTypeTree;
			TagDescriptorTypeTreeNode destinationNode = t != null ? (TagDescriptorTypeTreeNode)t.RootNode : (TagDescriptorTypeTreeNode)parent;

			// The moved node goes first in the destination, at index 0.
			destinationNode.Tree.MoveNode(node, destinationNode, 0);
		}


		protected override string OperationName
		{
			get
			{
				return Strings.TagTypeMoved;
			}
		}
	}
}
