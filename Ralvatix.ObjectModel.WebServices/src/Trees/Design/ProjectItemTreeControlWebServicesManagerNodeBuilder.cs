using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.ViewControllers.Trees;
#if DEBUG
#endif
namespace Ralvatix.ObjectModel.WebServices.Trees.Design
{
	/// <summary> 
	/// Помогающий класс для отображения WebServicesManager.
	/// Класс добавляет объект WebServicesManager в контрол на уровень корня проекта.
	/// </summary>
	/// <seealso cref="IProjectItemTreeControlRootNodeBuilder">
	/// См. <see cref="IProjectItemTreeControlRootNodeBuilder"/>.
	/// </seealso>
	internal class ProjectItemTreeControlWebServicesManagerNodeBuilder : IProjectItemTreeControlRootNodeBuilder
	{
		/// <summary>
		/// Добавляет узлы, соответствующие модели WebServicesManager, в контрол дерева.
		/// </summary>
		public void AddNode (TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
		{
			WebSvcManager manager = projectItem.GetService(typeof(IWebSvcManager)) as WebSvcManager;
			if (manager != null)
			{
				treeViewHelper.AddObjectToTreeView (projectItem, manager, false, true);
			}
		}

		/// <summary>
		/// Удаляет узлы, соответствующие модели WebServicesManager, из контрола дерева.
		/// </summary>
		public void RemoveNode (TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
		{
			WebSvcManager manager = projectItem.GetService(typeof(IWebSvcManager)) as WebSvcManager;
			if (manager != null)
			{
				using (treeViewHelper.BeginRemoveObjectFromTreeView (manager))
				{
				}
			}
		}
	}
}
