namespace Ralvatix.ObjectModel.TagManaging.Design
{
	using Ralvatix.Tools.ViewControllers;
	using Ralvatix.ObjectModel.Trees;

	/// <summary>
	/// Базовый Helper класс для действия с тэгом
	/// </summary>
	public class TagActionHelperBase : CustomActionBase
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public TagActionHelperBase()
		{
			// Restricts these actions to tags dropped onto tagged object tree nodes.
			ParentType = typeof(ITaggedObjectTreeNode);
			ChildType = typeof(TagDescriptor);
		}
	}
}
