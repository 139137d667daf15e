/*
 * Maps each alarm list column type to its localized header text from the resource strings; any
 * column type it does not handle raises an exception.
 */
using System;

using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
  internal class ListViewColumnsHelper
  {
    /// <summary>
    /// The private constructor keeps the helper from being instantiated, so callers use only the
    /// static method.
    /// </summary>
    private ListViewColumnsHelper()
    {
    }

    public static string GetColumnName( ColumnType type )
    {
      switch ( type )
      {
        case ColumnType.Number:
          return Strings.Number;
        case ColumnType.Time:
          return Strings.Time;
        case ColumnType.Message:
          return Strings.Message;
        case ColumnType.Types:
          return Strings.Type;
        case ColumnType.Severity:
          return Strings.Severity;
        case ColumnType.Tag:
          return Strings.Tag;
        case ColumnType.EngineType:
          return Strings.Object;
        case ColumnType.Attribute:
          return Strings.Attribute;
        default:
          // Reached for any value outside the eight cases above, such as an integer cast to
          // ColumnType that no case covers.
          throw new ArgumentOutOfRangeException( "type", Strings.UnknownGridColumnType );
      }
    }
  }
}
