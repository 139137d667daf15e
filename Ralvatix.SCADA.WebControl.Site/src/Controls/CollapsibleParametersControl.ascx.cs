using System.Web.UI;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using System.Collections.Generic;
using System;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// User control "CollapsibleParametersControl".
  /// </summary>
  public class CollapsibleParametersControl : UserControl {
    /// <summary>
    /// Панель заголовка.
    /// </summary>
    protected Panel ParametersHeaderPanel;

    /// <summary>
    /// Подпись заголовка.
    /// </summary>
    protected Label PropertyLabel;

    /// <summary>
    /// Панель параметров.
    /// </summary>
    protected Panel Panel1;

    /// <summary>
    /// Элемент управления параметрами.
    /// </summary>
    protected ParametersControl ParametersCtrl;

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
    }

    /// <summary>
    /// Параметры для построения панели.
    /// </summary>
    public IEnumerable<IWebParameter> Parameters {
      // Both accessors forward straight to the inner parameters control, which must already exist.
      get { return ParametersCtrl.Parameters; }
      set { ParametersCtrl.Parameters = value; }
    }
  }
}
