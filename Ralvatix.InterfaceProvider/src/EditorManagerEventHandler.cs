namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Обработчик события, вызываемого из редактора.
    /// </summary>
    /// <param name="sender">Источник события.</param>
    /// <param name="e">Параметры события.</param>
    public delegate void EditorManagerEventHandler(object sender, EditorManagerEventArgs e);
}
