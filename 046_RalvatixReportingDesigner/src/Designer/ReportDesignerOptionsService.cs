using System.Drawing;
using System.Windows.Forms.Design;

namespace Ralvatix.Reporting.Designer.Designer {
  internal class ReportDesignerOptionsService : WindowsFormsDesignerOptionService {
    public ReportDesignerOptionsService() {
      Initialize();
    }

    /// <summary>
    /// Default layout: a 10 by 10 grid, shown, with snap-to-grid on. Find searches ignoring case
    /// and gives null if an option name is not present.
    /// </summary>
    private void Initialize() {
      Options.Properties.Find("GridSize", true).SetValue(this, new Size(10, 10));
      Options.Properties.Find("ShowGrid", true).SetValue(this, true);
      Options.Properties.Find("SnapToGrid", true).SetValue(this, true);
    }
  }
}
