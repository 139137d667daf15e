/*
 * Draws and manages a data drop zone split into a fixed number of equal side-by-side slots, one
 * field per slot, as used for bubble and scatter values. FillAreas cuts the bounds into slot
 * rectangles. CreateButtons makes a button for each non-null field from the chart data, keyed by
 * slot index. RecalcLayout places each button at its slot's top-left with the prompt text beside
 * it. A drop finds the slot under the cursor and replaces that slot's field, and a removal clears
 * one slot; Buttons and m_buttonIndexMap, both keyed by slot index, are updated together by each
 * edit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
	class ChartDesignerSeriesGlyph : ChartDesignerGlyph
	{
		#region Fields

	    /// <summary>
	    /// One prompt per slot, indexed like m_areas; Paint reads one entry for each slot.
	    /// </summary>
	    private readonly string[] m_text;
	    private Rectangle[] m_textRectangles;
	    /// <summary>
	    /// Slot rectangles from left to right; GetDataIndex identifies a button's slot by which
	    /// rectangle contains its bounds.
	    /// </summary>
	    private Rectangle[] m_areas;
		private readonly int m_areasCount;
		/// <summary>
		/// Maps a slot index to the button in that slot, or to null when the slot is empty;
		/// FillAreas creates an entry for every slot.
		/// </summary>
		private Dictionary<int, FieldButton> m_buttonIndexMap;

		#endregion

		#region Ctor
        public ChartDesignerSeriesGlyph(Rectangle bounds, ChartDesignerGlyphsManager glyphManager,
            IChartData data, DockStyle dock, string[] text, int areasCount, Behavior behavior)
			: base(bounds, glyphManager, data, dock, behavior)
		{
			m_text = text;
			m_areasCount = areasCount;
			// FillAreas must run first because it creates m_areas and m_buttonIndexMap, which
			// CreateButtons and RecalcLayout read.
			FillAreas();
			CreateButtons();
		    RecalcLayout();
		}

		#endregion

		#region Methods

		public override void AddData(IDropData data, Point location)
		{
			int areaIndex;
			// The drop location arrives in screen coordinates and is converted to adorner
			// coordinates to match the slot rectangles; a point outside every slot makes
			// CanAddButton throw ArgumentException.
			bool areaHasButton = CanAddButton(GlyphManager.BehaviorService.ScreenToAdornerWindow(location), out areaIndex);
			ChartData.AddValue(data, areaIndex);
			FieldButton fieldButton = new FieldButton(this, data.Field);
			if (areaHasButton)
			{
				// The new button takes the area's key, replacing the old button in that area.
				Buttons[areaIndex] = fieldButton;
			}
			else
			{
				// An empty slot has a null map entry, GetDataIndex(null) returns -1, and the
				// button is then stored under the slot index.
				int dataIndex = GetDataIndex(m_buttonIndexMap[areaIndex]);
				if (dataIndex == -1)
				{
					Buttons[areaIndex] = fieldButton;
				}
				else
				{
					Buttons[dataIndex] = fieldButton;
				}
			}
			// The map must match Buttons so that RecalcLayout positions the new button in this
			// slot.
			m_buttonIndexMap[areaIndex] = fieldButton;
			RecalcLayout();
			GlyphManager.BehaviorService.Invalidate(Bounds);
		}

        
        public override void RemoveDataAt(int index)
        {
            // The index here is a slot index, as returned by GetDataIndex.
            m_buttonIndexMap[index] = null;
            Buttons.Remove(index);
            RecalcLayout();
            ChartData.RemoveValue(index);
			GlyphManager.BehaviorService.Invalidate(Bounds);
        }

		public override int GetDataIndex(FieldButton button)
		{
			if (button != null)
			{
				for (int i = 0; i < m_areas.Length; i++)
				{
					// Relies on RecalcLayout having placed each button inside its slot; a button
					// whose bounds cross a slot edge is reported as -1.
					if (m_areas[i].Contains(button.Bounds))
					{
						return i;
					}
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
				// A divider is drawn on the right edge of each slot but the last, whose right edge
				// is the border itself.
				for (int i = 0; i < m_areas.Length - 1; i++)
				{
					gr.DrawLine(pen, m_areas[i].Right, m_areas[i].Top, m_areas[i].Right, m_areas[i].Bottom);
				}
			}

            // The clip is narrowed to the space inside the border so buttons and prompts cannot
            // draw over it; the original region is restored and disposed at the end.
            Region oldRgn = gr.Clip;

            rc.Inflate(-2, -2);
            gr.IntersectClip(rc);
			foreach (FieldButton button in Buttons.Values)
			{
                button.Paint(gr, GlyphManager.Chart.Font);
			}
			for (int k = 0; k < m_textRectangles.Length; k++)
			{
				using (Brush brush = new SolidBrush(Utilites.GetWatermarkColor(SystemColors.WindowText, SystemColors.Window)))
				{
					var format = new StringFormat
					{
						Alignment = StringAlignment.Center,
						LineAlignment = StringAlignment.Center
					};

				    // Prompts stay on one line unless the zone is docked right; the manager always
				    // creates this glyph docked at the top.
				    if (m_dockStyle != DockStyle.Right)
				        format.FormatFlags |= StringFormatFlags.NoWrap;
				    else
				        format.FormatFlags &= ~StringFormatFlags.NoWrap;
                    
				    // A slot whose button leaves no room for text gets an empty rectangle, and its
				    // prompt is skipped.
				    if (m_textRectangles[k].Width > 0 && m_textRectangles[k].Height > 0)
				        gr.DrawString(m_text[k], GlyphManager.Chart.Font, brush, m_textRectangles[k], format);
				    format.Dispose();
				}
			}
			gr.Clip = oldRgn;
			oldRgn.Dispose();
		}

		#region Implementation

		private bool CanAddButton(Point location, out int areaIndex)
		{
			areaIndex = GetAreaIndex(location);
			if (areaIndex < 0)
			{
				throw new ArgumentException("Область данных не найдена");
			}
			Rectangle area = m_areas[areaIndex];
			// Any button whose bounds lie wholly inside the slot counts as occupying it.
			foreach (FieldButton button in Buttons.Values)
			{
				if (area.Contains(button.Bounds))
				{
					return true;
				}
			}
			return false;
		}

	    private int GetAreaIndex(Point location)
	    {
            for (int i = 0; i < m_areas.Length; i++)
            {
                if (m_areas[i].Contains(location))
                {
                    return i;
                }
            }
	        return -1;
	    }

		protected void RecalcLayout()
		{
			int maxButtonWidth, buttonsWidth;
			int  x, y, maxHeight;

			m_textRectangles = new Rectangle[m_areasCount];

            for (int i = 0; i < Math.Min(m_areas.Length, m_buttonIndexMap.Count); i++)
            {
                FieldButton button = m_buttonIndexMap[i];

			    buttonsWidth = 0;
                maxButtonWidth = 0;
                maxHeight = 0;
                
                if (button != null)
                {
                        buttonsWidth += (button.PreferredSize.Width + 2);
                } 

                x = m_areas[i].X + 6;
                y = m_areas[i].Y + 6;

                if (button != null)
                {
                    maxHeight = button.PreferredSize.Height + 2;
                    // Each button sits 6 pixels in from its slot's top-left corner. With a
                    // 100-pixel slot and a 120-pixel preferred width, buttonsWidth is 122, the cap
                    // is max(min(122, 88), 8) = 88, and the button gets min(86, 120) = 86 pixels.
                    maxButtonWidth = Math.Max(Math.Min(buttonsWidth, m_areas[i].Width - 12), 8);
                }

                if (button != null)
                {
                        buttonsWidth = Math.Min(maxButtonWidth - 2, button.PreferredSize.Width);
                        button.Bounds = new Rectangle(x, y, buttonsWidth, maxHeight);
                }

                Rectangle textRect = m_areas[i];
                // The prompt area is the slot inset by 4 and, when the slot is occupied, starts 2
                // pixels right of the button. For a slot at X 0 with width 100 and an 86-pixel
                // button at X 6, the text starts at 94 with width 96 - 94 - 2 = 0, so Paint draws
                // no prompt.
                textRect.Inflate(-4, -4);

                if (button != null)
                {
                    Rectangle r = button.Bounds;
                    x = textRect.Right;
                    textRect.X = r.Right + 2;
                    textRect.Width = x - textRect.X - 2;
                }

                m_textRectangles[i] = textRect;
            }
		}

		private void FillAreas()
		{
			int i;
			m_areas = new Rectangle[m_areasCount];
			m_buttonIndexMap = new Dictionary<int, FieldButton>();
			// Integer division leaves the remainder to the last slot, so a width of 100 split
			// three ways gives widths of 33, 33 and 34.
			int x = Bounds.Width/m_areasCount;
			int left = Bounds.Left;
			for (i = 0; i < m_areas.Length - 1; i++)
			{
				m_areas[i] = new Rectangle(left, Bounds.Y, x, Bounds.Height);
				left += x;
				m_buttonIndexMap[i] = null;
			}
			m_buttonIndexMap[m_areasCount - 1] = null;
			m_areas[m_areasCount - 1] = new Rectangle(left, Bounds.Y, Bounds.Width - x*(m_areasCount - 1), Bounds.Height);
		}

		private void CreateButtons()
		{
			Dictionary<int, FieldButton> buttons = new Dictionary<int, FieldButton>();
			int areaIndex = 0;
			// Field entries map to slots in order; a null entry leaves its slot empty but still
			// advances the index, so later fields keep their slots.
			foreach (string item in ChartData.GetDataFields())
			{
				if (item != null)
				{
					FieldButton button = new FieldButton(this, item);
					buttons.Add(areaIndex, button);
					m_buttonIndexMap[areaIndex] = button;
				}
				areaIndex++;
			}
			Buttons = buttons;
		}

		#endregion
		#endregion
	}
}
