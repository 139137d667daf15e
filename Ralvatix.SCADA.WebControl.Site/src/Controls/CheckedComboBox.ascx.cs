using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using AjaxControlToolkit;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// Список с возможностью выбора нескольких значений.
  /// </summary>
  public class CheckedComboBox : ParameterEditor {
    /// <summary>
    /// Поле с выбранными значениями.
    /// </summary>
    protected TextBox TextBoxValue;

    /// <summary>
    /// Всплывающая панель для поля значений.
    /// </summary>
    protected PopupControlExtender TextBoxValue_PopupControlExtender;

    /// <summary>
    /// Список значений с флажками.
    /// </summary>
    protected CheckBoxList ValuesChbxList;

    /// <summary>
    /// Разделитель значений списка.
    /// </summary>
    readonly string _valuesSeparator = "; ";

    /// <summary>
    /// Событие встроенного Web жизненого цикла.
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnPreRender(EventArgs e) {
      // The list is built once; later renders only refresh the text box.
      if(_isInitialized == false) {
        _isInitialized = true;

        LoadCheckedList();
      }
      // Runs on every render so the text box always shows the current checks, for example "A; B"
      // for two checked items.
      SetSelectedValuesToTextBox();

      base.OnPreRender(e);
    }

    /// <summary>
    /// Заполняет текстовое поле выбранными значениями после загрузки.
    /// </summary>
    /// <param name="e">Данные о событии</param>
    protected void OnLoadComplete(EventArgs e) {
      SetSelectedValuesToTextBox();
    }

    #region Заполнение данных из нужного формата

    /// <summary>
    /// Инициализация элементов формы.
    /// </summary>
    private void LoadCheckedList() {
      ConstraintUtilities.NotNull(_parameter.AvailableValue, "_parameter.AvailableValue");

      // Only the first column of AvailableValue is used as both the text and the value of each
      // item.
      foreach(DataRow row in _parameter.AvailableValue.Rows) {
        ValuesChbxList.Items.Add(new ListItem(row.ItemArray[0].ToString(), row.ItemArray[0].ToString()));
      }

      var currentValues = new List<string>();
      // Value must be a DataTable; items whose first-column text matches one of its rows start
      // checked.
      foreach(DataRow row in (_parameter.Value as DataTable).Rows) {
        currentValues.Add(row.ItemArray[0].ToString());
      }
      foreach(ListItem item in ValuesChbxList.Items) {
        if(currentValues.Contains(item.Value)) {
          item.Selected = true;
        }
      }
    }

    /// <summary>
    /// Заполнить поля выбранными из списка значениями.
    /// </summary>
    private void SetSelectedValuesToTextBox() {
      var valueBoxText = string.Join(_valuesSeparator, GetSelectedValuesList().ToArray());
      TextBoxValue.Text = valueBoxText;
    }

    /// <summary>
    /// Возвращает форматированный список выбранных в динамическом списке значений.
    /// </summary>
    /// <returns>Форматированный список выбранных в динамическом списке значений</returns>
    IEnumerable<string> GetSelectedValuesList() {
      var resultList = new List<string>();
      foreach(ListItem item in ValuesChbxList.Items) {
        if(item.Selected == true) {
          resultList.Add(item.Value);
        }
      }

      return resultList;
    }

    #endregion

    #region Реализация метода интерфейса IParameterEditor

    /// <summary>
    /// Дополнить используемый параметр актуальными данными с формы.
    /// </summary>
    /// <returns>Параметр с обновленными даными с формы</returns>
    protected override IWebParameter BuildParameter() {
      // Column 0 of AvailableValue holds the key text and column 1 the value copied into the
      // result.
      var availableValues = _parameter.AvailableValue as DataTable;

      // Выполняется для параметров типа DataTable
      var value = (DataTable)_parameter.Value;
      // Подготовить таблицу для обновления.
      value.Rows.Clear();

      // Упаковать списки в KeyValuePair<string, object>.
      var availables = new List<KeyValuePair<string, object>>();
      // Keys are compared as strings, so the text must match the checkbox item values exactly.
      foreach(DataRow row in availableValues.Rows) {
        availables.Add(new KeyValuePair<string, object>(row.ItemArray[0].ToString(), row.ItemArray[1]));
      }

      // Поиск среди доступных и если есть добавляем в результат
      foreach(string curKey in GetSelectedValuesList()) {
        // Чтобы в лямбде было видно.
        string findingKey = curKey;

        // A missing key gives a default pair with a null Key, which the next check filters out.
        KeyValuePair<string, object> availablePair = availables.Find(val => val.Key == findingKey);
        if(availablePair.Key != null) {
          var row = value.NewRow();
          row[0] = availablePair.Key;
          row[1] = availablePair.Value;

          value.Rows.Add(row);
          // Accepting after each add keeps the rebuilt table free of pending row states.
          value.AcceptChanges();
        }
      }
      _parameter.Value = value;

      return _parameter;
    }

    /// <summary>
    /// Проверить корректность переданного параметра.
    /// </summary>
    protected override void CheckParameter() {
      ConstraintUtilities.NotNull(_parameter.AvailableValue, "_parameter.AvailableValue");
      ConstraintUtilities.CheckOfType(_parameter.AvailableValue, typeof(DataTable));

      // Only the text box carries the parameter id for the client side.
      TextBoxValue.Attributes["ParameterID"] = ParametersUtilities.GuidToName(_parameter.Id);
    }

    #endregion
  }
}
