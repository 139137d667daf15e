using System;
using System.Windows.Forms;

using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
  /// <summary>
  /// Интерфейс редактора значений конечного параметра
  /// </summary>
  public interface IParameterDefValueEditor : IParameterValueEditor
  {
    /// <summary>
    /// Дескриптор отображаемого конечного параметра
    /// </summary>
    Ralvatix.Tools.Parameters.IParameterDescriptor ParameterDescriptor { get; set; }

    /// <summary>
    /// Событие изменения типа данных конечных параметров
    /// </summary>
    event EventHandler<DataTypeEventArgs> DataTypeChanged;
  }
}
