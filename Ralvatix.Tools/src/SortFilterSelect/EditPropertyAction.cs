namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Edits one property of an item shown in a collection view.
    /// </summary>
    public abstract class EditPropertyAction
    {
        /// <summary>
        /// Name of the property this action edits.
        /// </summary>
        public abstract string PropertyName { get; }

        public abstract void DoAction(object obj, string propertyName);
    }
}
