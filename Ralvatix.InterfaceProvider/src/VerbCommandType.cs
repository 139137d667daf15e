namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// None means the verb only runs a library with no window; Task runs with a progress bar.
    /// </summary>
    public enum VerbCommandType {
        /// <summary>
        /// Not settings - only execution dll.
        /// </summary>
        None,
        
        /// <summary>
        /// Create window.
        /// </summary>
        Create,
        
        /// <summary>
        /// View window.
        /// </summary>
        View,
        
        /// <summary>
        /// Task with progressbar.
        /// </summary>
        Task
    }
}
