namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;

	/// <summary>
	/// Тип элемента проекта в дереве сайта.
	/// </summary>
	public enum WebProjectItemType
	{
		/// <summary>
		/// Ветвь проекта (элемент с деревом объектов).
		/// </summary>
		Branch = 0
	}

	/// <summary>
	/// Элемент проекта, видимый пользователю сайта.
	/// </summary>
	[Serializable]
	public class WebProjectItemInfo
	{
		public Guid Id { get; set; }

		public Guid TreeId { get; set; }

		public string Name { get; set; }

		public WebProjectItemType ProjectItemType { get; set; }
	}

	/// <summary>
	/// Узел дерева объектов элемента проекта.
	/// </summary>
	[Serializable]
	public class WebObjectTreeNodeInfo
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public bool IsFolder { get; set; }
	}
}
