namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	using Ralvatix.SCADA.WebControl.Lib.Alarms;
	using Ralvatix.SCADA.WebControl.Lib.Resources;

	/// <summary>
	/// Класс описывает узел дерева источника данных "Дерево тревог".
	/// </summary>
	[Serializable]
	public class WebAlarmsTreeNode : IAlarmModelItem<WebAlarmsTreeNode>, IHierarchyModelItem<WebAlarmsTreeNode>
	{
		/// <summary>
		/// Конструктор нового узла дерева.
		/// </summary>
		/// <param name="name">имя узла.</param>
		/// <param name="parent">родительский узел.</param>
		/// <param name="nodeType">тип узла электронной карты дерева тревог.</param>
		public WebAlarmsTreeNode(string name, WebAlarmsTreeNode parent, AlarmNodeType nodeType)
		{
			// Name is also what ToString returns, so it is the text a bound tree control shows for
			// this node.
			Name = name;
			// Parent is null for the root. The constructor does not add this node to
			// parent.Childs, so the caller must add it to keep both directions linked.
			Parent = parent;
			// Childs starts as an empty list, never null, so a leaf can be iterated without a null
			// check.
			Childs = new List<WebAlarmsTreeNode>();
			// NodeInfo is not set here and stays null until assigned.
			NodeType = nodeType;
		}

		/// <summary>
		/// Возвращает или задает имя узла в дереве.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Возвращает или задает родительский узел.
		/// </summary>
		public WebAlarmsTreeNode Parent { get; set; }

		/// <summary>
		/// Возвращает или задает список дочерних узлов.
		/// </summary>
		public List<WebAlarmsTreeNode> Childs { get; set; }

		/// <summary>
		/// Возвращает или задает тип узла электронной карты.
		/// </summary>
		public AlarmNodeType NodeType { get; set; }

		/// <summary>
		/// Возвращает или задает информационный объект об узле электронной карте дерева тревог.
		/// </summary>
		public AlarmNodeInfo NodeInfo { get; set; }

		/// <summary>
		/// Представляет имя объекта с строковом виде.
		/// </summary>
		/// <returns>имя узла.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Need for internal binding.")]
		public override string ToString()
		{
			// Returns null when the node was created with a null name.
			return Name;
		}
	}
}
