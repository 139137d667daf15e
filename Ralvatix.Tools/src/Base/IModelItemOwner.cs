namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// A model item that owns other model items and their collections.
    /// </summary>
    public interface IModelItemOwner : IModelItem, IChildNameProvider
    {
    }
}
