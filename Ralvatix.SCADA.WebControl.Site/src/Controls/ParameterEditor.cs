using System.Web.UI;

using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// Редактор одного параметра вида (пользовательский элемент .ascx).
  /// </summary>
  public abstract class ParameterEditor : UserControl {
    /// <summary>
    /// Редактируемый параметр.
    /// </summary>
    protected IWebParameter _parameter;

    /// <summary>
    /// Признак: элементы редактора уже заполнены.
    /// </summary>
    protected bool _isInitialized;

    /// <summary>
    /// Параметр: при записи проверяется, при чтении собирается из элементов редактора.
    /// </summary>
    public IWebParameter Parameter {
      get { return BuildParameter(); }
      set {
        _parameter = value;
        CheckParameter();
      }
    }

    /// <summary>
    /// Записывает введенное значение в параметр.
    /// </summary>
    protected abstract IWebParameter BuildParameter();

    /// <summary>
    /// Проверяет параметр и размечает элементы редактора.
    /// </summary>
    protected abstract void CheckParameter();
  }
}
