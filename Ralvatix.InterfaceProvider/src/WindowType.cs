namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Тип окна позволяет осуществлять работу окна как дочернего или вольного.
    /// </summary>
    public enum WindowType {
        /// <summary>
        /// Вольное окно, окно без привязки к курсору, пример, окно диалога - диалоговое окно.
        /// </summary>
        Float,
        /// <summary>
        /// Дочернее окно.
        /// </summary>
        Document
    }
}
