using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
  // Соответствует таблице публикации данных IODirection
  public enum DataExchangeDirection
  {
    /// <summary>
    /// Values are fixed from 0 to 2 so they match the IODirection data publication table; do not
    /// reorder them.
    /// </summary>
    [LDisplayName("Direction_GetFromRemote")]
    GetFromRemote = 0,  // Читается только
    [LDisplayName( "Direction_SetToRemote" )]
    SetToRemote,          // Записывается только
    [LDisplayName( "Direction_GetFromRemoteAndSetToRemote" )]
    GetFromRemoteAndSetToRemote  // Читается и записывается
  }
}
