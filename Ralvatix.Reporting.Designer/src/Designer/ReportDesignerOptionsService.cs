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

    /// <summary>
    /// Mono's base class does not fill the option collection (NotImplementedException), and its
    /// DesignerOptions does not store the grid options; the root collection gets options that
    /// keep the three values set above.
    /// </summary>
    protected override void PopulateOptionCollection(DesignerOptionCollection options) {
      if (options.Parent == null) {
        CreateOptionCollection(options, "DesignerOptions", new GridOptions());
      }
    }

    private class GridOptions : DesignerOptions {
      public override Size GridSize { get; set; }

      public override bool ShowGrid { get; set; }

      public override bool SnapToGrid { get; set; }
    }
  }
}
