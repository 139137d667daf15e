namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Для Customize.
    /// </summary>
    public enum BarType {
        /// <summary>
        /// User is explicitly 0, so it is the default value.
        /// </summary>
        User = 0,
        System,
    }
}
