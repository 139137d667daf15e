using System.Windows.Forms;

// ReSharper disable once CheckNamespace

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
	/// <summary>
	/// Adds no members; all behaviour comes from ToolStripDropDown.
	/// </summary>
	internal class ToolStripNewGroupSettingsControl : ToolStripDropDown
	{
	}
}
