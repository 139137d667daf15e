namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Kind of model collection change.
    /// </summary>
    public enum ModelCollectionChangeAction : int
    {
        /// <summary>
        /// Values start at 1, so a default 0 matches no action.
        /// </summary>
        Insert = 1,
        Remove = 2,
        Set = 3,
        MoveUp = 4,
        MoveDown = 5,
    }
}
