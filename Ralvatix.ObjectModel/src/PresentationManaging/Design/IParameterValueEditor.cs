using System;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using System.Windows.Forms;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Controls;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
  #region IParameterValueEditor interface
  /// <summary>
  /// Интерфейс редактора значений свойств параметра
  /// </summary>
  public interface IParameterValueEditor
  {
    /// <summary>
    /// Событие при изменение параметра
    /// </summary>
    event EventHandler<ParameterValueEventArgs> ParameterValueChanged;

    /// <summary>
    /// Обновление типа данных
    /// </summary>
    /// <param name="dataType">Новый тип данных</param>
    void UpdateDataType( Type dataType );

    /// <summary>
    /// Обновление значения
    /// </summary>
    /// <param name="values">Новое значения</param>
    void UpdateValues( object values );
  }
  #endregion
}
