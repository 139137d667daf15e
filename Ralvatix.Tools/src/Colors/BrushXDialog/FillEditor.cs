using System;
using System.Windows.Forms;

using Ralvatix.Tools.BrushXDialog;

namespace Ralvatix.Tools.Colors.BrushXDialog
{
  /// <summary>
  /// The fill dialog as a drop-down: OK and Cancel close it, and Cancel gives back the brush it
  /// was opened with.
  /// </summary>
  public class FillEditor : BrushXEditor
  {
    private BrushX _brushX;

    public FillEditor()
    {
      Controls["buttonOk"].Click += OnButtonClick;
      Controls["buttonCancel"].Click += OnButtonClick;
    }

    public BrushX SelectedBrush
    {
      get { return DialogResult == DialogResult.Cancel ? _brushX : BrushX; }
      set
      {
        _brushX = value;
        SelectBrushX(value);
      }
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
      Close();
    }
  }
}
