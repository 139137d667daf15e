/*
 * Behaves exactly like TaggedObjectHolderTreeNodeTreeNodeActions; it adds no members.
 */
namespace Ralvatix.ObjectModel.Trees.Design
{
    public class TaggedObjectLibraryTreeNodeTreeNodeActions :
        TaggedObjectHolderTreeNodeTreeNodeActions
    {
    }
}
