namespace Ralvatix.ObjectModel.TagManaging.Design
{
	using System;

	using Ralvatix.Tools;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.ViewControllers;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.Resources;

	/// <summary>
	/// Helper класс для копирования тэга
	/// </summary>
	public class CopyTagToObjectHelper : TagActionHelperBase
	{
		/// <summary>
		/// Создает новый объект
		/// </summary>
		public override void DoAction(object parent, object child, string newName)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");
			Constraints.CheckNotNullOrEmpty(newName, "newName");

			base.DoAction(parent, child, newName);

			// создаем клон тэга
			TagDescriptor tag = (TagDescriptor)((ICloneable)child).Clone();

			// назначаем имя
			if (tag.Name != newName)
			{
				tag.Name = newName;
			}

			// добавляем клон в объект
			((ITaggedObjectTreeNode)parent).StoredObject.TagDescriptors.Add(tag);
		}

		protected override string OperationName
		{
			get
			{
				return Strings.TagAdded;
			}
		}
	}
}
