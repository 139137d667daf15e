/*
 * Draws and manages a drop zone that holds any number of fields as a row of buttons or, when
 * docked right, as a column, followed by a prompt. Buttons is keyed 0 to Count-1 in field order:
 * adding appends a key and removing renumbers the rest. GetDataIndex maps a button back to that
 * key for RemoveDataAt and the context menu. Every change to the buttons rebuilds the layout and
 * invalidates the zone so the adorner repaints it. The manager uses it for both grouping zones and
 * for the data zone of most chart types.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
    class ChartDesignerSimpleGlyph : ChartDesignerGlyph
    {
        #region Fields

        private readonly string m_text;
        private Rectangle m_textRectangle;

        #endregion

        #region Ctor

        public ChartDesignerSimpleGlyph(Rectangle bounds, ChartDesignerGlyphsManager glyphManager, IChartData data,
            DockStyle dock, string text, Behavior behavior)
            :base(bounds,glyphManager,data,dock, behavior)
        {
            m_text = text;
            CreateButtons();
            RecalcLayout();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The drop location is ignored: the field is appended after the existing ones, and
        /// ChartData receives the value without a position.
        /// </summary>
        public override void AddData(IDropData data, Point location)
        {
            ChartData.AddValue(data);
            Buttons.Add(Buttons.Count, new FieldButton(this, data.Field));
            RecalcLayout();
			GlyphManager.BehaviorService.Invalidate(Bounds);
        }

        public override void RemoveDataAt(int index)
        {
            // Removes the key and renumbers the rest so Paint's Buttons[j] lookup for j in
            // 0..Count-1 stays valid.
            Buttons.Remove(index);
            Dictionary<int, FieldButton> buttons = new Dictionary<int, FieldButton>();
            foreach (FieldButton b in Buttons.Values)
                buttons.Add(buttons.Count, b);
            Buttons = buttons;
            RecalcLayout();
            ChartData.RemoveValue(index);
			GlyphManager.BehaviorService.Invalidate(Bounds);
        }

        public override int GetDataIndex(FieldButton button)
        {
            // Matches by reference and returns the button's key, which is its position among the
            // fields.
            foreach (KeyValuePair<int, FieldButton> d in Buttons)
            {
                if (d.Value == button)
                {
                    return d.Key;
                }
            }

            return -1;
        }

        public override void Paint(PaintEventArgs pe)
        {
            Graphics gr = pe.Graphics;
            Rectangle rc = Bounds;
            rc.Inflate(-2, -2);

            using (Pen pen = new Pen(SystemColors.Control, 4f))
            {
                gr.DrawRectangle(pen, rc);
            }

            Region oldRgn = gr.Clip;

            rc.Inflate(-2, -2);
            gr.IntersectClip(rc);

            for (int j = 0; j < Buttons.Count; j++)
            {
                Buttons[j].Paint(gr, GlyphManager.Chart.Font);
            }

            if (m_text != null)
            {
                using (Brush brush = new SolidBrush(Utilites.GetWatermarkColor(SystemColors.WindowText, SystemColors.Window)))
                {
                    var format = new StringFormat
                        {
                            Alignment = StringAlignment.Center,
                            LineAlignment = StringAlignment.Center
                        };

                    // A right-docked zone is narrow, so its prompt may wrap onto several lines.
                    if (m_dockStyle != DockStyle.Right)
                        format.FormatFlags |= StringFormatFlags.NoWrap;
                    else
                        format.FormatFlags &= ~StringFormatFlags.NoWrap;
                    
                    if (m_textRectangle.Width > 0 && m_textRectangle.Height > 0)
                        gr.DrawString(m_text, GlyphManager.Chart.Font, brush, m_textRectangle, format);
                    format.Dispose();
                }
            }

            gr.Clip = oldRgn;
            oldRgn.Dispose();
        }

        #region Implementation

        private void RecalcLayout()
        {
            int buttonsWidth = 0;
            int maxButtonWidth = 0;
            int x, y, maxHeight = 0;

            FieldButton[] buttonArray = new FieldButton[Buttons.Count];
            Buttons.Values.CopyTo(buttonArray, 0);

            for (int i = 0; i < buttonArray.Length; i++)
            {
                FieldButton fieldButton = buttonArray[i];
                // Only the horizontal layout needs the sum of preferred widths, each plus a
                // 2-pixel gap; the vertical layout uses the full zone width.
                if (m_dockStyle != DockStyle.Right)
                {
                    buttonsWidth += (fieldButton.PreferredSize.Width + 2);
                }
            }

            x = Bounds.X + 6;
            y = Bounds.Y + 6;

            if (buttonArray.Length > 0)
            {
                // Every button gets the first button's preferred height plus 2.
                maxHeight = buttonArray[0].PreferredSize.Height + 2;
                if (m_dockStyle != DockStyle.Right)
                {
                    // Each button's width is capped at the smaller of the total width and an equal
                    // share of the inner width, and never below 8. For a zone at X 0, width 300,
                    // with buttons preferring 80 and 200, the total is 284 and the share is 288 /
                    // 2 = 144, so the widths are min(142, 80) = 80 and min(142, 200) = 142.
                    maxButtonWidth = Math.Max(Math.Min(buttonsWidth, (Bounds.Width - 12) / buttonArray.Length), 8);
                }
            }

            for (int j = 0; j < buttonArray.Length; j++)
            {
                FieldButton fieldButton2 = buttonArray[j];

                if (m_dockStyle != DockStyle.Right)
                {
                    buttonsWidth = Math.Min(maxButtonWidth - 2, fieldButton2.PreferredSize.Width);
                    fieldButton2.Bounds = new Rectangle(x, y, buttonsWidth, maxHeight);
                    // Continuing the example, the buttons sit at X 6 and X 88, and the second ends
                    // at 230.
                    x += buttonsWidth + 2;
                }
                else
                {
                    // When docked right, each button spans the inner width less one pixel, and the
                    // next button starts one row height lower.
                    buttonsWidth = Bounds.Width - 12 - 1;
                    fieldButton2.Bounds = new Rectangle(x, y, buttonsWidth, maxHeight - 2);
                    y += maxHeight;
                }
            }

            m_textRectangle = Bounds;
            m_textRectangle.Inflate(-4, -4);

            if (buttonArray.Length > 0)
            {
                Rectangle r = buttonArray[buttonArray.Length - 1].Bounds;
                if (m_dockStyle != DockStyle.Right)
                {
                    // The prompt starts 2 pixels right of the last button and ends 2 pixels short
                    // of the inset edge; in the example it starts at X 232 with width 296 - 232 -
                    // 2 = 62. A non-positive width hides the prompt in Paint.
                    x = m_textRectangle.Right;
                    m_textRectangle.X = r.Right + 2;
                    m_textRectangle.Width = x - m_textRectangle.X - 2;
                }
                else
                {
                    // In a column, the prompt fills the space from the last button's bottom down
                    // to the inset bottom.
                    y = m_textRectangle.Bottom;
                    m_textRectangle.Y = r.Bottom;
                    m_textRectangle.Height = y - m_textRectangle.Y;
                }
            }
        }

        private void CreateButtons()
        {
            Dictionary<int, FieldButton> buttons = new Dictionary<int, FieldButton>();
            int i = 0;
            // Keys follow GetDataFields order starting from 0, which is the contiguous numbering
            // Paint and AddData rely on.
            foreach (string fldName in ChartData.GetDataFields())
            {
                FieldButton fldButton = new FieldButton(this, fldName);
                buttons.Add(i++, fldButton);
            }
            Buttons = buttons;
        }

        #endregion

        #endregion
    }
}
