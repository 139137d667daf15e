using System.ComponentModel;

namespace Ralvatix.Tools.Base
{
  /// <summary>
  /// Provides ownership support for models and items. Specifies interface 
  /// of notification support class.
  /// </summary>
  public interface INotifyOwnerItemPropertiesChanged
  {
    /// <summary>
    /// Notifies DocumentModel about changes in item properties.
    /// </summary>
    /// <param name="item">Changed item object.</param>
    /// <param name="args">Event arguments.</param>
    void OnChildItemPropertyChanged(object item, PropertyChangedEventArgs args);
  }
}
