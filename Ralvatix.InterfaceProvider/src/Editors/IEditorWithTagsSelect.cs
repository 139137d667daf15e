namespace Ralvatix.InterfaceProvider.Editors {
    using System.Collections.Generic;

    /// <summary>
    /// Lets an editor expose its selection as tags; SelectedTags may hold several items while
    /// SelectedTag gives one.
    /// </summary>
    public interface IEditorWithTagsSelect : IEditor {
        /// <summary>
        /// Возвращает выделенный объект.
        /// </summary>
        object SelectedTag { get; }

        /// <summary>
        /// Возвращает выделенные объекты.
        /// </summary>
        IList<object> SelectedTags { get; }
    }
}
