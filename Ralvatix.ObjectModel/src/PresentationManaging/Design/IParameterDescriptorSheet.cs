using Ralvatix.Tools.UIBlocks.VirtualHierarchicalPropertySheets;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
  /// <summary>
  /// Интерфейс для листа редактирования параметра. Описывает так же свойства для
  /// редактирования запроса.
  /// </summary>
  public interface IParameterDescriptorSheet : IVirtualPropertySheet
  {
    /// <summary>
    /// Дескриптор параметра
    /// </summary>
    IParameterDescriptor ParameterDescriptor
    {
      // The parameter being edited in this sheet.
      get;
      set;
    }
    /// <summary>
    /// Дескрипторы параметров
    /// </summary>
    IParameterDescriptorsCollection ParameterDescriptors
    {
      // The whole parameter set, for references to other parameters.
      get;
      set;
    }
    /// <summary>
    /// Дескрипторы источников данных
    /// </summary>
    IDataSourceDescriptorsCollection DataSourceDescriptors
    {
      // Available data sources, for editing the parameter's query.
      get;
      set;
    }
    /// <summary>
    /// Контекст работы
    /// </summary>
    object Context
    {
      get;
      set;
    }
    /// <summary>
    /// Только для чтения
    /// </summary>
    bool IsReadOnly
    {
      // When true the sheet allows no edits.
      get;
      set;
    }
  }
}
