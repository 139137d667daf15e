using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// User control "CollapsibleToIconParametersControl"
  /// </summary>
  public class CollapsibleToIconParametersControl : UserControl {
    /// <summary>
    /// Картинка показа/скрытия панели.
    /// </summary>
    protected Image ShowHideImage;

    /// <summary>
    /// Панель параметров.
    /// </summary>
    protected Panel ParametersPanel;

    /// <summary>
    /// Панель заголовка.
    /// </summary>
    protected Panel ParametersHeaderPanel;

    /// <summary>
    /// Картинка заголовка.
    /// </summary>
    protected Image ParametersHeaderPanelImage;

    /// <summary>
    /// Подпись заголовка.
    /// </summary>
    protected Label PropertyLabel;

    /// <summary>
    /// Панель таблицы параметров.
    /// </summary>
    protected Panel ParametersTablePanel;

    /// <summary>
    /// Элемент управления параметрами.
    /// </summary>
    protected ParametersControl ParametersCtrl;

    /// <summary>
    /// Кнопка применения параметров.
    /// </summary>
    protected Button ApplyButton;

    /// <summary>
    /// Расширитель сворачиваемой панели.
    /// </summary>
    protected CollapsiblePanelExtender ParametersPanel_CollapsiblePanelExtender;

    /// <summary>
    /// Обработчик события загрузки страницы.
    /// </summary>
    /// <param name="sender">Объект-источник события(страница)</param>
    /// <param name="e">Объект аргументов события</param>
    protected void Page_Load(object sender, EventArgs e) {
      // On postback the show/hide icon is hidden whenever the panel is not marked hidden.
      if(IsPostBack == true && ParametersPanel.Style["display"] != "none") {
        ShowHideImage.Style["display"] = "none";
      }
    }

    /// <summary>
    /// Обработчик нажатия кнопки применения изменений параметров.
    /// </summary>
    /// <param name="sender">Кнопка инициатор</param>
    /// <param name="e">Аргумент события</param>
    protected void OnApplyParameterClick(object sender, EventArgs e) {
      // Copied to a local so a handler removed between the check and the call cannot cause a null
      // call.
      var buttonClicked = ApplyParametersButton;
      if(buttonClicked != null) {
        buttonClicked(sender, e);
      }
    }

    /// <summary>
    /// Параметры для построения панели.
    /// </summary>
    public IEnumerable<IWebParameter> Parameters {
      get { return ParametersCtrl.Parameters; }
      set {
        // A null value is ignored and leaves the previous parameters in place.
        if(value != null) {
          var paramList = new List<IWebParameter>(value);
          // Copying to a list only serves to count; with no parameters the icon is disabled and
          // hidden.
          SetIconStatus(paramList.Count > 0);
          ParametersCtrl.Parameters = value;
        }
      }
    }

    /// <summary>
    /// Показать\скрыть кнопку "Применить parameters".
    /// </summary>
    [DefaultValue(true)]
    public bool VisibleApplyButton {
      get { return ApplyButton.Visible; }
      set { ApplyButton.Visible = value; }
    }

    /// <summary>
    /// Установить состояние картинки(вкл/выкл).
    /// </summary>
    /// <param name="enable">Состояние картинки задается пользователем</param>
    private void SetIconStatus(bool enable) {
      ShowHideImage.Enabled = enable;
      // The display style follows Enabled so a disabled icon also takes no space.
      ShowHideImage.Style["display"] = enable ? "block" : "none";
    }

    /// <summary>
    /// Oбработчик нажатия кнопки "Применить Параметры".
    /// </summary>
    public event EventHandler ApplyParametersButton;
  }
}
