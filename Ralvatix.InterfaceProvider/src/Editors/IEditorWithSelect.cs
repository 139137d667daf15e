using System.Collections.Generic;

namespace Ralvatix.InterfaceProvider.Editors {
    /// <summary>
    /// Используется для выбора требуемых объектов.
    /// </summary>
    public interface IEditorWithSelect : IEditor {
        /// <summary>
        /// Выбирает заранее указанный обьект в активном дочернем окне EditorWnd.
        /// </summary>
        /// <param name="obj">Объект который должен быть выбран.</param>
        void SelectObject(object obj);

        /// <summary>
        /// Получает список выделеных объектов.
        /// </summary>
        /// <returns>Список объектов.</returns>
        List<object> GetSelectedObjects();
    }
}
