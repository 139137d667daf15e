using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
	/// <summary>
	/// Узел простого дерева для TreeView сайта.
	/// </summary>
	[Serializable]
	public sealed class WebTreeNode : IHierarchyModelItem<WebTreeNode>
	{
		/// <summary>
		/// Дерево моментов времени (снимков отчета): корень и по листу на каждый момент.
		/// </summary>
		public static WebTreeNode CreateTree(DateTime[] dateTimes)
		{
			var root = new WebTreeNode(Resources.Strings.SnapshotsTreeRoot, null);
			foreach (DateTime dateTime in dateTimes)
			{
				root.Childs.Add(new WebTreeNode(dateTime.ToString(), root));
			}

			return root;
		}

		public WebTreeNode(string name, WebTreeNode parent)
		{
			Name = name;
			Parent = parent;
			Childs = new List<WebTreeNode>();
		}

		public string Name { get; set; }

		public WebTreeNode Parent { get; set; }

		public List<WebTreeNode> Childs { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
