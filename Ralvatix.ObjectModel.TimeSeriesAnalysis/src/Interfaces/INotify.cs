using System.ComponentModel;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    /// <summary>
    /// Change events notifier
    /// </summary>
    public interface INotify
    {
        /// <summary>
        /// Notifies about object properties changed
        /// </summary>
        /// <param name="sender">Notification's sender </param>
        /// <param name="args">Event-s arguments</param>
        void Notify(object sender, PropertyChangedEventArgs args);
    }
}
