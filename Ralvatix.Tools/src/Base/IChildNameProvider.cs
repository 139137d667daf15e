/*
 * Creates unique child item names and checks whether a name exists, per model item type.
 */
namespace Ralvatix.Tools.Base
{
    public interface IChildNameProvider
    {
        string CreateChildItemName<T>(string baseName) where T : IModelItem;
        bool ContainsChildItemName<T>(string name) where T : IModelItem;
    }
}
