/*
 * Wraps a splitter's color as a localized property-grid entry, and setting it stores the new color
 * and marks the owning desktop as changed.
 */
using System.Drawing;
using Ralvatix.SCADA.Core.Resources;
using System.Windows.Forms;

namespace Ralvatix.SCADA.Core.Desktops.Design
{
	class SplitterProperties : BaseProperties
	{
		private Color m_color;
		public SplitterProperties( DesktopControl desktop, Control splitter, Color color )
			: base( desktop, splitter )
		{
			m_color = color;
		}

		[LCategory("MainCategory")]
		[LDisplayName("SplitterColor")]
		[LDescription("SplitterColorDescription")]
		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				// Marked dirty even if the assigned color equals the current one.
				DesktopControl.IsDirty = true;
			}
		}
	}
}
