/*
 * Hosts a standard DateTimePicker in a tool strip, starts it 70 px wide, and exposes it typed
 * through DateTimePicker.
 */
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
	public class ToolStripDateTimePicker : ToolStripControlHost
	{
		public ToolStripDateTimePicker()
			: base(new DateTimePicker())
		{
			DateTimePicker.Width = 70;
		}

		public DateTimePicker DateTimePicker
		{
			get { return (DateTimePicker)Control; }
		}
	}
}
