using System.Windows.Forms;

namespace Ralvatix.InterfaceProvider.Interfaces {
    /// <summary>
	/// Provides methods and properties for manipulating the status bar
	/// and its associated panels.
	/// </summary>
	public interface IStatusBar
	{

        /// <summary>
        /// Creates a StatusPanel at the end of the StatusBarPanel collection.
        /// </summary>
        /// <returns>The StatusPanel that was created.</returns>
        StatusBarPanel AddPanel();

        /// <summary>
        /// Creates a StatusPanel at a specified index of the StatusBarPanel collection.
        /// </summary>
        /// <param name="index">An integer representing the index of the panel.</param>
        /// <returns>The StatusPanel that was created at the specified index.</returns>
        StatusBarPanel AddPanel(int index);

        /// <summary>
        /// Removes a StatusBarPanel from the StatusBarPanel collection.
        /// </summary>
        /// <param name="panel">The panel to be deleted.</param>
        void RemovePanel(StatusBarPanel panel);

        /// <summary>
        /// Restores the prompt text of the status bar panel.
        /// </summary>
        void RestorePromptText();

        /// <summary>
        /// Saves the current value of the status bar panel prompt text.
        /// </summary>
        void RememberPromptText();

        /// <summary>
        /// Sets the reservation status value on the status bar panel.
        /// </summary>
        /// <param name="status">A string representing the reservation status value that should be
        /// displayed on the status bar. Allowable values are empty string and "Reserved."</param>
        void SetReservationStatus(string status);
	}
}
