using System;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Стратегия для получения контекста из элемента проекта (контекст рабочих столов):
	/// контекстом является корень основного дерева объектов элемента.
	/// </summary>
	public class FindValidContextFromProjectItemToObjectTreeNodeStrategy : IObjectProvider
	{
		#region IObjectProvider Members

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
				throw new ArgumentNullException("locatorOwner", Strings.ArgumentNull);

			ObjectTree tree = ((IProjectItem)locatorOwner).GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
			return tree != null ? tree.RootNode : null;
		}
		#endregion
	}
}
