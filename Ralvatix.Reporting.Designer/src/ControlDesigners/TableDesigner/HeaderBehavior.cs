/*
 * Routes right-clicks on table header glyphs to the table designer. A row header opens the row
 * context menu with its section type and index, and a column header opens the column menu with its
 * index. The mouse point is converted from adorner window coordinates to screen coordinates first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace Ralvatix.Reporting.Designer.ControlDesigners.TableDesigner
{
	/// <summary>
	/// Behavior class used for Header glyphs.
	/// </summary>
	internal class HeaderBehavior : Behavior
    {
		readonly TableDesigner m_designer;

		readonly BehaviorService m_service;

		public HeaderBehavior( TableDesigner designer, BehaviorService service )
		{
			m_designer = designer;
			m_service = service;
		}

		public override bool OnMouseDown( Glyph g, MouseButtons button, Point mouseLoc )
		{
			// Returning true marks the click as handled. Other buttons and other glyph types fall
			// through to the base behavior.
			if ( button == MouseButtons.Right )
			{
				var rowHeaderGlyph = g as RowHeaderGlyph;

				if ( rowHeaderGlyph != null )
				{
					m_designer.ShowContextMenuForRow( rowHeaderGlyph.SectionType, rowHeaderGlyph.Index, m_service.AdornerWindowPointToScreen( mouseLoc ) );
					return true;
				}

				var columnHeaderGlyph = g as ColumnHeaderGlyph;

				if ( columnHeaderGlyph != null )
				{
					m_designer.ShowContextMenuForColumn( columnHeaderGlyph.Index, m_service.AdornerWindowPointToScreen( mouseLoc ) );
					return true;
				}
			}

			return base.OnMouseDown( g, button, mouseLoc );
		}
	}
}
