namespace Ralvatix.InterfaceProvider.Interfaces {
    /// <summary>
    /// Действие, выполняемое при закрытии окна.
    /// </summary>
    public enum CloseAction {
        /// <summary>
        /// Окно уничтожается.
        /// </summary>
        Dispose,
        /// <summary>
        /// Окно только скрывается.
        /// </summary>
        HideOnly
    }
}
