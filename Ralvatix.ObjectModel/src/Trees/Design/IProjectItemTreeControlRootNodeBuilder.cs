using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Trees.Design
{
	/// <summary>
	/// Keeps the tree view in step as project items are added or removed.
	/// </summary>
	public interface IProjectItemTreeControlRootNodeBuilder
	{
		/// <summary>
		/// Отображает объект проекта в дереве.
		/// </summary>
		void AddNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem);

		/// <summary>
		/// Удаляет объект проекта из дерева.
		/// </summary>
		void RemoveNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem);
	}		
}
