/*
 * Handles mouse and drag-and-drop input for the chart designer's drop-zone glyphs. A drag that
 * carries the designer's DataObject is shown as a move. A drop unwraps an IDropData field and
 * hands it to the glyph under the cursor. The first drop binds the chart to that field's table,
 * and fields from any other table are refused. A mouse press updates the manager's single selected
 * field button and, on a right-click over that button, opens the designer's context menu for it.
 * Each handler casts the glyph to ChartDesignerGlyph, so it only works on those glyphs.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools.HostFramework;

using DataObject = Ralvatix.Reporting.Designer.DataSource.DataObject;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
	class ChartDesignerBehavior : Behavior
	{
        /// <summary>
        /// The effect is set only when the payload holds a DataObject; any other payload is left to
        /// the base behavior.
        /// </summary>
        public override void OnDragEnter(Glyph g, DragEventArgs de)
        {
            if (de.Data.GetDataPresent(typeof(DataObject)))
            {
                de.Effect = DragDropEffects.Move;
            }
            base.OnDragEnter(g, de);
         }
        public override void OnDragOver(Glyph g, DragEventArgs de)
        {
            if(de.Data.GetDataPresent(typeof(DataObject)))
            {
                de.Effect = DragDropEffects.Move;
            }
            base.OnDragOver(g, de);
        }
        public override void OnDragDrop(Glyph g, DragEventArgs de)
        {
            // The as-cast yields null when no DataObject is present, so foreign drags fall through
            // to the base handler at the end.
            DataObject dataObject = de.Data.GetData(typeof(DataObject)) as DataObject;
            if (dataObject != null && dataObject.Value != null)
            {
                IDropData data = dataObject.Value as IDropData;
                if (data != null)
                {
                    ChartDesignerGlyph glyph = (ChartDesignerGlyph)g;
                    Controls.ReportChart chart = glyph.GlyphManager.Chart;
                    // An empty DataSetName means the chart is not yet bound, so the first dropped
                    // field's table becomes its data set and the check below then passes.
                    if (string.IsNullOrEmpty(chart.DataSetName))
                    {
                        chart.DataSetName = data.TableName;
                    }
                    if (data.TableName == chart.DataSetName)
                    {
                        // de.X and de.Y are screen coordinates; the series glyph converts them to
                        // adorner coordinates itself, and the simple glyph ignores them.
                        glyph.AddData(data, new Point(de.X, de.Y));
                    }
                    else
                    {
                        MessageBox.Show(Strings.CannotAddFildFromDifferentTables, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    // Returns without calling the base handler whether the field was added or
                    // refused.
                    return;
                }
            }
            base.OnDragDrop(g,de);
        }
		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
		{
			ChartDesignerGlyph glyph = (ChartDesignerGlyph) g;
			FieldButton hitTest = glyph.GlyphManager.GetHitTest(mouseLoc);
			// Clicking empty space gives a null hit test, which clears the previous selection.
			if (hitTest != glyph.GlyphManager.SelectedButton)
			{
				if (glyph.GlyphManager.SelectedButton != null)
				{
					glyph.GlyphManager.SelectedButton.Selected = false;
				}
				glyph.GlyphManager.SelectedButton = hitTest;
				if (glyph.GlyphManager.SelectedButton != null)
				{
					glyph.GlyphManager.SelectedButton.Selected = true;
				}
			}

            Point mousePos = glyph.GlyphManager.BehaviorService.ScreenToAdornerWindow(Control.MousePosition);

			if ((button == MouseButtons.Right) && (hitTest != null) 
                && (hitTest == glyph.GlyphManager.SelectedButton))
			{
                    ChartDesignerGlyph glyph1 = (ChartDesignerGlyph)g;
                    // The menu opens at the current cursor position rather than mouseLoc:
                    // Control.MousePosition is converted to adorner coordinates above and back to
                    // screen coordinates here.
                    glyph.GlyphManager.Designer.ShowContextMenuForButton(glyph.GlyphManager.BehaviorService.AdornerWindowPointToScreen(mousePos), glyph1.GetDataIndex(hitTest),
                    glyph1);
                    // Returning true marks the press as handled, so the base behavior does not
                    // also process the right-click.
                    return true;
			}
			return base.OnMouseDown(g, button, mouseLoc);
		}
	}
}
