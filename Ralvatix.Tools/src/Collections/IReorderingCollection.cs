namespace Ralvatix.Tools.Collections
{
    /// <summary>
    /// Provides moving of items within a collection.
    /// </summary>
    public interface IReorderingCollection
    {
        /// <summary>
        /// Each call moves the item at index by one position, up or down.
        /// </summary>
        void MoveUp(int index);
        void MoveDown(int index);
    }
}
