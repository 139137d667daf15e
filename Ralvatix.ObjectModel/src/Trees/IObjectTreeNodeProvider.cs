/*
 * Declares a single read-only accessor that returns an ObjectTreeNode.
 */
namespace Ralvatix.ObjectModel.Trees
{
	public interface IObjectTreeNodeProvider
	{
		ObjectTreeNode ObjectTreeNode { get; }
	}
}
