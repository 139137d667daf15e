using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
	#region RowHeaderGlyph

	/// <summary>
	///     Class designer for headers of rows in table control.
	/// </summary>
	internal class RowHeaderGlyph : ColumnHeaderGlyph
	{
		#region Fields

		private readonly TableSectionType m_rowType;
		private readonly Icon m_icon;

		#endregion

		/// <summary>
		///     Creates a new grip at a fixed location
		/// </summary>
		public RowHeaderGlyph(Rectangle controlBounds, int index, TableSectionType sectionType,
			Behavior behavior)
			: base(controlBounds, index, behavior)
		{
			m_rowType = sectionType;
			// The icon is loaded once, here, so an unknown section type throws when the glyph is
			// built, not while painting.
			m_icon = GetIcon(sectionType);
		}

		private static Icon GetIcon(TableSectionType sectionType)
		{
			switch (sectionType)
			{
				case TableSectionType.Header:
					return LR.GetIcon("RowHeader.ico");
				case TableSectionType.Details:
					return LR.GetIcon("RowDetails.ico");
				case TableSectionType.Footer:
					return LR.GetIcon("RowFooter.ico");
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Implements painting.  We paint all of our grips.
		/// </summary>
		public override void Paint(PaintEventArgs pe)
		{
			base.Paint(pe);
			// The icon is centred in the header. For a 20-pixel-high header and a 16-pixel icon,
			// top is Top + 2.
			int top = m_bounds.Top + (m_bounds.Height - m_icon.Height) / 2;
			int left = m_bounds.Left + (m_bounds.Width - m_icon.Width) / 2;
			pe.Graphics.DrawIcon(m_icon, left, top);
		}

		/// <summary>
		///     Gets a row section type.
		/// </summary>
		public TableSectionType SectionType
		{
			get { return m_rowType; }
		}
	}

	#endregion
}
