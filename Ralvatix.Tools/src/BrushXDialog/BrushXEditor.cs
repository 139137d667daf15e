/*
 * Runs a modal dialog for choosing a BrushX fill, with one tab each for solid, hatch and gradient
 * fills. The constructor puts the given brush on the tab of its kind and keeps it as the old fill.
 * Each style control's BrushXChanged event, and each tab switch, replaces the selected fill, sets
 * whether OK is enabled and repaints that tab's New preview. Two shared paint handlers draw the
 * old fill and the selected fill into the paired preview panels on every tab. The caller reads the
 * BrushX property after the dialog returns OK, and the read-only flag keeps OK disabled in every
 * path.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.BrushXDialog
{
  public class BrushXEditor : Form
  {
    private Label label1;
    private Button buttonOk;
    private Button buttonCancel;
    private TabPage tabSolid;
    private TabPage tabHatch;
    private TabPage tabGradient;
    private TabControl tabControl;
    /// <summary>
    /// The fill that every New preview paints and that BrushX returns. The tab on show decides it,
    /// so a tab switch replaces it with that tab's control brush and the last tab visited wins.
    /// </summary>
    private BrushX m_selectedBrushX;
    /// <summary>
    /// The brush handed to SelectBrushX, which every Old preview paints. No handler changes it
    /// afterwards.
    /// </summary>
    private BrushX _oldBrushX;
    /// <summary>
    /// ANDed into every assignment to buttonOk.Enabled except the one that sets it false outright.
    /// </summary>
    private bool _isReadOnly;
    private GradientStylesControl gradientStylesControl;
    private HatchStylesControl hatchStylesControl;
    private Label label2;
    private GroupBox groupBoxReference;
    private GroupBox groupBox1;
    private GroupBox groupBox2;
    private Label label3;
    private Label label4;
    private GroupBox groupBox3;
    private Label label5;
    private Label label6;
    private Panel panelGradientExampleViewOld;
    private Panel panelGradientExampleViewNew;
    private Panel panelHatchExampleViewOld;
    private Panel panelHatchExampleViewNew;
    private Panel panelSolidExampleViewOld;
    private Panel panelSolidExampleViewNew;
    private Ralvatix.Tools.UITypeEditors.BrushXDialog.SolidBrushXControl solidControl;
    private HelpProvider helpProvider;
    private System.ComponentModel.Container components;
    /// <summary>
    /// Passed to HelpUtilities.InitHelpProvider in the parameterless constructor.
    /// </summary>
    private const string HelpTopicId = "propertyFill";

    /// <summary>
    /// Old and selected fill start as the same reference, so both previews match until a style
    /// control reports a change. A read-only dialog never enables OK.
    /// </summary>
    public BrushXEditor(BrushX brush, bool isReadOnly) : this()
    {
      _isReadOnly = isReadOnly;
      buttonOk.Enabled = !_isReadOnly;
      SelectBrushX(brush);
    }

    /// <summary>
    /// Shows the brush on the tab of its kind, as both the old and the selected fill.
    /// </summary>
    protected void SelectBrushX(BrushX brush)
    {
      _oldBrushX = brush;
      m_selectedBrushX = brush;
      // A null brush opens the solid tab with no selection, replacing the Silver default set by
      // the parameterless constructor.
      if (brush == null)
      {
        tabControl.SelectedTab = tabSolid;
        solidControl.SelectedBrush = brush;
      }
      else if (brush.BrushXType == BrushXTypes.Solid)
      {
        tabControl.SelectedTab = tabSolid;
        solidControl.SelectedBrush = brush;
      }
      else if (brush.BrushXType == BrushXTypes.Hatch)
      {
        tabControl.SelectedTab = tabHatch;
        hatchStylesControl.SelectedBrush = brush;
      }
      else if (brush.BrushXType == BrushXTypes.Gradient)
      {
        tabControl.SelectedTab = tabGradient;
        gradientStylesControl.SelectedBrush = brush;
      }
      else
      {
        // Any other type, such as None, shows an empty solid brush and leaves OK disabled until
        // the user picks a fill.
        tabControl.SelectedTab = tabSolid;
        solidControl.SelectedBrush = BrushX.Empty;
        buttonOk.Enabled = false;
      }
    }

    /// <summary>
    /// Used alone, this opens on the solid tab with a Silver brush in the control. The selected and
    /// old fills stay null, so both previews show the plain control colour until the user edits.
    /// </summary>
    public BrushXEditor()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Gives the solid tab a brush for the parameterless case. The other constructor runs after
      // this and overrides it.
      solidControl.SelectedBrush = BrushX.CreateSolid(System.Drawing.Color.Silver);

      //
      // Help
      //
      HelpUtilities.InitHelpProvider(ref helpProvider, this, HelpTopicId);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrushXEditor));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabSolid = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.solidControl = new Ralvatix.Tools.UITypeEditors.BrushXDialog.SolidBrushXControl();
            this.groupBoxReference = new System.Windows.Forms.GroupBox();
            this.panelSolidExampleViewOld = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.panelSolidExampleViewNew = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.tabHatch = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panelHatchExampleViewOld = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panelHatchExampleViewNew = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.hatchStylesControl = new Ralvatix.Tools.BrushXDialog.HatchStylesControl();
            this.tabGradient = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panelGradientExampleViewOld = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panelGradientExampleViewNew = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.gradientStylesControl = new Ralvatix.Tools.BrushXDialog.GradientStylesControl();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.tabControl.SuspendLayout();
            this.tabSolid.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxReference.SuspendLayout();
            this.tabHatch.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabGradient.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // helpProvider
            // 
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.helpProvider.SetShowHelp(this, true);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSolid);
            this.tabControl.Controls.Add(this.tabHatch);
            this.tabControl.Controls.Add(this.tabGradient);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_TabIndexChanged);
            // 
            // tabSolid
            // 
            this.tabSolid.Controls.Add(this.groupBox1);
            this.tabSolid.Controls.Add(this.groupBoxReference);
            resources.ApplyResources(this.tabSolid, "tabSolid");
            this.tabSolid.Name = "tabSolid";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.solidControl);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // solidControl
            // 
            this.solidControl.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.solidControl, "solidControl");
            this.solidControl.Name = "solidControl";
            this.solidControl.SelectedBrush = ((Ralvatix.Tools.Colors.BrushX)(resources.GetObject("solidControl.SelectedBrush")));
            this.solidControl.BrushXChanged += new Ralvatix.Tools.BrushXDialog.BrushXChangedEventHandler(this.solidControl_BrushXChanged);
            // 
            // groupBoxReference
            // 
            this.groupBoxReference.Controls.Add(this.panelSolidExampleViewOld);
            this.groupBoxReference.Controls.Add(this.label2);
            this.groupBoxReference.Controls.Add(this.panelSolidExampleViewNew);
            this.groupBoxReference.Controls.Add(this.label1);
            this.groupBoxReference.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.groupBoxReference, "groupBoxReference");
            this.groupBoxReference.Name = "groupBoxReference";
            this.groupBoxReference.TabStop = false;
            // 
            // panelSolidExampleViewOld
            // 
            resources.ApplyResources(this.panelSolidExampleViewOld, "panelSolidExampleViewOld");
            this.panelSolidExampleViewOld.Name = "panelSolidExampleViewOld";
            this.panelSolidExampleViewOld.Paint += new System.Windows.Forms.PaintEventHandler(this.panelExampleViewOld_Paint);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panelSolidExampleViewNew
            // 
            resources.ApplyResources(this.panelSolidExampleViewNew, "panelSolidExampleViewNew");
            this.panelSolidExampleViewNew.Name = "panelSolidExampleViewNew";
            this.panelSolidExampleViewNew.Paint += new System.Windows.Forms.PaintEventHandler(this.panelExampleViewNew_Paint);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabHatch
            // 
            this.tabHatch.Controls.Add(this.groupBox3);
            this.tabHatch.Controls.Add(this.hatchStylesControl);
            resources.ApplyResources(this.tabHatch, "tabHatch");
            this.tabHatch.Name = "tabHatch";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panelHatchExampleViewOld);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.panelHatchExampleViewNew);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // panelHatchExampleViewOld
            // 
            resources.ApplyResources(this.panelHatchExampleViewOld, "panelHatchExampleViewOld");
            this.panelHatchExampleViewOld.Name = "panelHatchExampleViewOld";
            this.panelHatchExampleViewOld.Paint += new System.Windows.Forms.PaintEventHandler(this.panelExampleViewOld_Paint);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // panelHatchExampleViewNew
            // 
            resources.ApplyResources(this.panelHatchExampleViewNew, "panelHatchExampleViewNew");
            this.panelHatchExampleViewNew.Name = "panelHatchExampleViewNew";
            this.panelHatchExampleViewNew.Paint += new System.Windows.Forms.PaintEventHandler(this.panelExampleViewNew_Paint);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // hatchStylesControl
            // 
            this.hatchStylesControl.BackgroundColor = System.Drawing.Color.White;
            this.hatchStylesControl.ForegroundColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.hatchStylesControl, "hatchStylesControl");
            this.hatchStylesControl.Name = "hatchStylesControl";
            this.hatchStylesControl.SelectedBrush = null;
            this.hatchStylesControl.BrushXChanged += new Ralvatix.Tools.BrushXDialog.BrushXChangedEventHandler(this.hatchStylesControl_BrushXChanged);
            // 
            // tabGradient
            // 
            this.tabGradient.Controls.Add(this.groupBox2);
            this.tabGradient.Controls.Add(this.gradientStylesControl);
            resources.ApplyResources(this.tabGradient, "tabGradient");
            this.tabGradient.Name = "tabGradient";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panelGradientExampleViewOld);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.panelGradientExampleViewNew);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // panelGradientExampleViewOld
            // 
            resources.ApplyResources(this.panelGradientExampleViewOld, "panelGradientExampleViewOld");
            this.panelGradientExampleViewOld.Name = "panelGradientExampleViewOld";
            this.panelGradientExampleViewOld.Paint += new System.Windows.Forms.PaintEventHandler(this.panelExampleViewOld_Paint);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // panelGradientExampleViewNew
            // 
            resources.ApplyResources(this.panelGradientExampleViewNew, "panelGradientExampleViewNew");
            this.panelGradientExampleViewNew.Name = "panelGradientExampleViewNew";
            this.panelGradientExampleViewNew.Paint += new System.Windows.Forms.PaintEventHandler(this.panelExampleViewNew_Paint);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // gradientStylesControl
            // 
            resources.ApplyResources(this.gradientStylesControl, "gradientStylesControl");
            this.gradientStylesControl.Name = "gradientStylesControl";
            this.gradientStylesControl.SelectedBrush = ((Ralvatix.Tools.Colors.BrushX)(resources.GetObject("gradientStylesControl.SelectedBrush")));
            this.gradientStylesControl.BrushXChanged += new Ralvatix.Tools.BrushXDialog.BrushXChangedEventHandler(this.gradientStylesControl_BrushXChanged);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            // 
            // BrushXEditor
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BrushXEditor";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.tabControl.ResumeLayout(false);
            this.tabSolid.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBoxReference.ResumeLayout(false);
            this.tabHatch.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.tabGradient.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

    }
		#endregion

    /// <summary>
    /// Setting DialogResult closes the modal form. Cancel needs no handler, because the designer
    /// code sets its DialogResult and makes it the CancelButton.
    /// </summary>
    private void buttonOk_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Paints example as it would appear if settings were to be applied
    /// </summary>
    private void panelExampleViewNew_Paint(object sender, PaintEventArgs e)
    {
      // One handler serves all three "new" panels. The sender tells which panel to fill.
      FillControlWithBrushX(sender as Control, e.Graphics, m_selectedBrushX);
    }
    /// <summary>
    /// Paints example as it appears for current settings
    /// </summary>
    private void panelExampleViewOld_Paint(object sender, PaintEventArgs e)
    {
      FillControlWithBrushX(sender as Control, e.Graphics, _oldBrushX);
    }

    /// <summary>
    /// Fills given Control with BrushX passed
    /// </summary>
    private void FillControlWithBrushX(Control control, Graphics graphics, BrushX brush)
    {
      // A missing or None brush paints nothing and shows the plain control colour instead.
      if (brush == null || brush.BrushXType == BrushXTypes.None)
      {
        // Sets the background colour instead of filling, so a null fill leaves the panel plain
        // rather than throwing on GetBrush.
        control.BackColor = SystemColors.Control;  // Default
      }
      else
      {
        // The brush is built for the panel's own rectangle so a gradient spans the whole preview.
        // It is disposed after each paint.
        using (Brush br = brush.GetBrush(new RectangleF(0, 0, control.Width, control.Height)))
        {
          // For example, a 40 by 20 panel gets a brush built for the rectangle (0, 0, 40, 20) and
          // the same rectangle is filled, so a gradient starts and ends at the panel edges.
          graphics.FillRectangle(br, new RectangleF(0, 0, control.Width, control.Height));
        }
      }
    }

    private void solidControl_BrushXChanged(object sender, BrushXChangedEventArgs e)
    {
      m_selectedBrushX = e.brushX;
      // Re-enables OK, which an unknown brush type or an empty tab may have turned off. Read-only
      // still keeps it off.
      buttonOk.Enabled = !_isReadOnly;
      // Only the New panel needs repainting, because the old fill never changes after
      // SelectBrushX.
      panelSolidExampleViewNew.Invalidate(true);
    }

    private void hatchStylesControl_BrushXChanged(object sender, BrushXChangedEventArgs e)
    {
      // Same steps as the solid handler, but the hatch tab's New panel is the one repainted.
      m_selectedBrushX = e.brushX;
      buttonOk.Enabled = !_isReadOnly;
      panelHatchExampleViewNew.Invalidate(true);
    }

    private void gradientStylesControl_BrushXChanged(object sender, BrushXChangedEventArgs e)
    {
      // Same steps as the solid handler, but the gradient tab's New panel is the one repainted.
      m_selectedBrushX = e.brushX;
      buttonOk.Enabled = !_isReadOnly;
      panelGradientExampleViewNew.Invalidate(true);
    }

    /// <summary>
    /// Wired to the tab strip's SelectedIndexChanged. The selection follows the visible tab, and OK is enabled
    /// only if that tab holds a brush.
    /// </summary>
    private void tabControl_TabIndexChanged(object sender, System.EventArgs e)
    {
      if (tabControl.SelectedTab == tabSolid)
      {
        // A tab whose control has no brush disables OK. For example, the solid tab after a null
        // brush was passed in stays disabled until the user picks a colour.
        buttonOk.Enabled = (solidControl.SelectedBrush != null && !_isReadOnly);
        // Taking the control's current brush means switching back to a tab restores whatever was
        // last chosen there, not the brush passed in.
        m_selectedBrushX =  solidControl.SelectedBrush;
        panelSolidExampleViewNew.Invalidate(true);
      }
      else if (tabControl.SelectedTab == tabHatch)
      {
        buttonOk.Enabled = (hatchStylesControl.SelectedBrush != null && !_isReadOnly);
        m_selectedBrushX = hatchStylesControl.SelectedBrush;
        panelHatchExampleViewNew.Invalidate(true);
      }
      else
      {
        // A tab that matches none of the three leaves the selection and OK unchanged.
        if (tabControl.SelectedTab == tabGradient)
        {
          buttonOk.Enabled = (gradientStylesControl.SelectedBrush != null && !_isReadOnly);
          m_selectedBrushX = gradientStylesControl.SelectedBrush;
          panelGradientExampleViewNew.Invalidate(true);
        }
      }
    }

    /// <summary>
    /// Gets the brush selected by the user
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public BrushX BrushX
    {
      // Holds the last selection even after Cancel, so callers should check DialogResult first.
      get { return m_selectedBrushX; }
    }
  }

  /// <summary>
  /// Carries the brush that a style control reports through BrushXChanged. Each editor handler
  /// copies brushX straight into the selected fill.
  /// </summary>
  public class BrushXChangedEventArgs : EventArgs
  {
    public BrushX brushX;

    public BrushXChangedEventArgs(BrushX brushX)
    {
      this.brushX = brushX;
    }
  }
}
