using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Controls;

namespace Ralvatix.Reporting.Designer.ControlDesigners.TableDesigner
{
	/// <summary>
	/// Behavior of the table resize glyphs: dragging the boundary after a row or column moves
	/// space between that row or column and the next one, keeping the table size. The styles are
	/// percentages, so the drag is turned into percent of the same pixel scale. The change is
	/// reported as a change of RowStyles or ColumnStyles, which the table publishes to the model.
	/// </summary>
	internal class TableResizeBehavior : Behavior
	{
		private readonly ReportTable m_table;
		private readonly TableDesigner m_designer;
		private readonly ISite m_site;

		private TableResizeGlyph m_glyph;
		private int m_index;
		private Point m_start;
		private int[] m_startSizes;

		public TableResizeBehavior(ReportTable table, TableDesigner designer, ISite site)
		{
			m_table = table;
			m_designer = designer;
			m_site = site;
		}

		private BehaviorService BehaviorService
		{
			get { return (BehaviorService)m_site.GetService(typeof(BehaviorService)); }
		}

		private PropertyDescriptor StylesProperty
		{
			get { return TypeDescriptor.GetProperties(m_table)[m_glyph.Type == TableResizeType.Column ? "ColumnStyles" : "RowStyles"]; }
		}

		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
		{
			var glyph = g as TableResizeGlyph;
			if (button != MouseButtons.Left || glyph == null)
			{
				return base.OnMouseDown(g, button, mouseLoc);
			}

			m_index = glyph.Type == TableResizeType.Column
				? m_table.ColumnStyles.IndexOf((ColumnStyle)glyph.Style)
				: m_table.RowStyles.IndexOf((RowStyle)glyph.Style);
			m_startSizes = glyph.Type == TableResizeType.Column ? m_table.GetColumnWidths() : m_table.GetRowHeights();
			// Only an inner boundary has a next row or column to take the space from.
			if (m_index < 0 || m_index + 1 >= m_startSizes.Length)
			{
				return base.OnMouseDown(g, button, mouseLoc);
			}

			m_glyph = glyph;
			m_start = mouseLoc;
			var changeService = (IComponentChangeService)m_site.GetService(typeof(IComponentChangeService));
			if (changeService != null)
			{
				changeService.OnComponentChanging(m_table, StylesProperty);
			}
			if (BehaviorService != null)
			{
				BehaviorService.PushCaptureBehavior(this);
			}
			return true;
		}

		public override bool OnMouseMove(Glyph g, MouseButtons button, Point mouseLoc)
		{
			if (m_glyph == null)
			{
				return base.OnMouseMove(g, button, mouseLoc);
			}
			bool column = m_glyph.Type == TableResizeType.Column;
			Resize(column ? mouseLoc.X - m_start.X : mouseLoc.Y - m_start.Y);
			return true;
		}

		public override bool OnMouseUp(Glyph g, MouseButtons button)
		{
			if (m_glyph == null)
			{
				return base.OnMouseUp(g, button);
			}
			PropertyDescriptor property = StylesProperty;
			m_glyph = null;
			if (BehaviorService != null)
			{
				BehaviorService.PopBehavior(this);
			}
			var changeService = (IComponentChangeService)m_site.GetService(typeof(IComponentChangeService));
			if (changeService != null)
			{
				changeService.OnComponentChanged(m_table, property, null, null);
			}
			return true;
		}

		/// <summary>
		/// Gives delta pixels to the row or column before the boundary and takes them from the
		/// next one; neither gets smaller than the minimum item size.
		/// </summary>
		internal void Resize(int delta)
		{
			bool column = m_glyph.Type == TableResizeType.Column;
			int minimum = column ? ReportLayoutConstants.ItemWidthMin.Pixels : ReportLayoutConstants.ItemHeightMin.Pixels;
			int first = m_startSizes[m_index];
			int second = m_startSizes[m_index + 1];
			delta = Math.Max(minimum - first, Math.Min(second - minimum, delta));

			TableLayoutStyle firstStyle = column ? (TableLayoutStyle)m_table.ColumnStyles[m_index] : m_table.RowStyles[m_index];
			TableLayoutStyle secondStyle = column ? (TableLayoutStyle)m_table.ColumnStyles[m_index + 1] : m_table.RowStyles[m_index + 1];
			float firstSize = GetSize(firstStyle);
			float secondSize = GetSize(secondStyle);
			// The two styles keep their sum, split in the new pixel proportion.
			float sum = firstSize + secondSize;
			float firstNew = sum * (first + delta) / (first + second);
			SetSize(firstStyle, firstNew);
			SetSize(secondStyle, sum - firstNew);
		}

		private static float GetSize(TableLayoutStyle style)
		{
			var columnStyle = style as ColumnStyle;
			return columnStyle != null ? columnStyle.Width : ((RowStyle)style).Height;
		}

		private static void SetSize(TableLayoutStyle style, float size)
		{
			var columnStyle = style as ColumnStyle;
			if (columnStyle != null)
			{
				columnStyle.Width = size;
			}
			else
			{
				((RowStyle)style).Height = size;
			}
		}
	}
}
