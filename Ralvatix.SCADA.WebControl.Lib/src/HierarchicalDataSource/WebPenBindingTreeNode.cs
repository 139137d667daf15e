using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
	/// <summary>
	/// Класс описывает узел дерева иерархии привязок инструмента.
	/// </summary>
	[Serializable]
	public sealed class WebPenBindingTreeNode : IHierarchyModelItem<WebPenBindingTreeNode>
	{
		/// <summary>
		/// Создает объект дерева иерархии привязок.
		/// </summary>
		/// <param name="bindingGroups">Список групп привязок к источникам.</param>
		/// <returns>Корневой элемент дерева привязок.</returns>
		public static WebPenBindingTreeNode CreateTree(List<BindingsGroupInfo> bindingGroups)
        {
			// The root takes its name from a localized resource string and has no Tag. The result
			// has exactly three levels: the root, one node per binding group, and one leaf per
			// binding.
			var root = new WebPenBindingTreeNode(Resources.Strings.PenBindingsDataSources, null);
			foreach (var bindingGroup in bindingGroups)
			{
				// Tag keeps the group object so a selected node can be mapped back to it. Leaves
				// keep the binding itself.
				var nodeGroup = new WebPenBindingTreeNode(bindingGroup.Name, root) { Tag = bindingGroup };
				root.Childs.Add(nodeGroup);

				foreach (var bind in bindingGroup.BindingsForPen)
				{
					var node = new WebPenBindingTreeNode(bind.Name, nodeGroup) { Tag = bind };
					nodeGroup.Childs.Add(node);
				}
			}

			return root;
        }

		/// <summary>
		/// Конструктор нового узла иерархии привязок.
		/// </summary>
		/// <param name="name">Имя привязки.</param>
		/// <param name="parent">Родительский элемент.</param>
		public WebPenBindingTreeNode(string name, WebPenBindingTreeNode parent)
		{
			// The constructor does not register the node with its parent; CreateTree adds each
			// node to Childs explicitly.
			Name = name;
			Parent = parent;
			Childs = new List<WebPenBindingTreeNode>();
		}

		/// <summary>
		/// Возвращает или задает имя узла.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Возвращает или задает родительский узел.
		/// </summary>
		public WebPenBindingTreeNode Parent { get; set; }

		/// <summary>
		/// Возвращает или задает дочерние узлы.
		/// </summary>
		public List<WebPenBindingTreeNode> Childs { get; set; }

		/// <summary>
		/// Ссылка на объект server привязки.
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// Производит поиск узла по полному имени узла.
		/// </summary>
		/// <param name="dataPath">Строка пути.</param>
		/// <returns>Expected - null if not found.</returns>
		public WebPenBindingTreeNode Find(string dataPath)
		{
			// An exact match of the whole remaining path ends the search at this node.
			if (dataPath == Name)
			{
				return this;
			}
			
			// A path that does not begin with this node's name and a separator cannot lead through
			// it, so the whole subtree is skipped.
			if (!dataPath.StartsWith(Name + "/", StringComparison.Ordinal))
			{
				return null;
			}

			WebPenBindingTreeNode resultNode = null;
			foreach (var child in Childs)
			{
				// This node's name and one separator character are stripped, and the rest goes to
				// each child. Example: with Name "Sources" and path "Sources/Group1/Pen1", each
				// child gets "Group1/Pen1".
				resultNode = child.Find(dataPath.Substring(Name.Length + 1));
				if (resultNode != null)
				{
					break;
				}
			}

			// The first child that matches wins. The result is null when no child matches, and
			// also when this node has no children.
			return resultNode;
		}
	}
}
