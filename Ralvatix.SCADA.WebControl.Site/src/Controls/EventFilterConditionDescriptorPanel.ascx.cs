using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// User Control для описания фильтра события.
  /// </summary>
  public class EventFilterConditionDescriptorPanel : UserControl {
    /// <summary>
    /// Подпись описания.
    /// </summary>
    protected Label DescriptionLabel;

    /// <summary>
    /// Описание условий.
    /// </summary>
    public string Description {
      get { return DescriptionLabel.Text; }
      // Setting the text goes directly into the label.
      set { DescriptionLabel.Text = value; }
    }
  }
}
