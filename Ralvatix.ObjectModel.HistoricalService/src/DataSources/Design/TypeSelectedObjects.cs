/*
 * Internal enum of selection kinds; its DefaultValue of 0 is None.
 */
using System.ComponentModel;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
	[DefaultValue(0)]
	internal enum TypeSelectedObjects
	{
		None,
		Tag,
		Tags,
		Pen,
		Pens
	}
}
