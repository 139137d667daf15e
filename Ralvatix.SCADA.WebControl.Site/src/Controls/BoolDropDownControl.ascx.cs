using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// Выпадающий список для выбора булевого значения.
  /// </summary>
  [ViewStateModeById]
  public class BoolDropDownControl : ParameterEditor {
    /// <summary>
    /// Список значений.
    /// </summary>
    protected DropDownList DropDownListBoolValues;

    /// <summary>
    /// Событие встроенного Web жизненого цикла.
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnPreRender(EventArgs e) {
      // The list is filled and the value preselected only on the first render of this instance.
      if(_isInitialized == false) {
        _isInitialized = true;

        // Runs before binding; index 1 maps to the second item, BooleanFalse, so the order of the
        // list below must match.
        SetSelectedValue();

        var collection = new List<string>
                      {
                         Strings.BooleanTrue,
                         Strings.BooleanFalse
                      };
        DropDownListBoolValues.DataSource = collection;
        DropDownListBoolValues.DataBind();
      }
      base.OnPreRender(e);
    }

    /// <summary>
    /// Установить выбранное значение.
    /// </summary>
    private void SetSelectedValue() {
      // Only false sets an index; true relies on the default first item.
      if(((bool)_parameter.Value) == false) {
        DropDownListBoolValues.SelectedIndex = 1;
      }
    }

    /// <summary>
    /// Значение поля.
    /// </summary>
    bool Value {
      // Index 0 is BooleanTrue; any other index reads as false.
      get { return DropDownListBoolValues.SelectedIndex == 0 ? true : false; }
    }

    /// <summary>
    /// Дополнить используемый параметр актуальными данными с формы.
    /// </summary>
    /// <returns>Параметр  с обновленными даными с формы</returns>
    protected override IWebParameter BuildParameter() {
      _parameter.Value = Value;

      return _parameter;
    }

    /// <summary>
    /// Проверить корректность переданного параметра.
    /// </summary>
    protected override void CheckParameter() {
      ConstraintUtilities.NotNull(_parameter.Value, "_parameter.Value");
      ConstraintUtilities.CheckOfType(_parameter.Value, typeof(bool));

      // Создаем атрибуты.
      DropDownListBoolValues.Attributes["ParameterID"] = ParametersUtilities.GuidToName(_parameter.Id);
      // The client side reads this list through its selectedIndex property.
      DropDownListBoolValues.Attributes["ParameterField"] = "selectedIndex";
    }
  }
}
