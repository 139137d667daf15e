/*
 * Holds one named set of print settings for the events protocol and alarm log, starting from a
 * fresh printer, the page settings from PrintHelper and the column list from
 * EventsProtocolColumnsHelper. Clone gives the copy its own printer, page and column settings
 * instead of sharing them.
 */
using System;
using System.Drawing.Printing;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Printing;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	/// <summary>
	/// Named print settings of the events protocol and the alarm log: printer, page, header,
	/// page numbers, grey scale and the printed columns.
	/// </summary>
	[Serializable]
	public class EventsProtocolPrintOptions : IEventsProtocolPrintOptions, ICloneable
	{
		public EventsProtocolPrintOptions()
		{
			Name = string.Empty;
			Description = string.Empty;
			PrinterSettings = new PrinterSettings();
			PageSettings = PrintHelper.CreatePageSettings();
			// Header and page numbers are on by default, while grey scale keeps the default false.
			PrintHeaderOnPages = true;
			PrintPageNumbers = true;
			ColumnsSettings = EventsProtocolColumnsHelper.GetColumns();
		}

		public string Name { get; set; }

		public string Description { get; set; }

		public PrinterSettings PrinterSettings { get; set; }

		public PageSettings PageSettings { get; set; }

		public bool PrintHeaderOnPages { get; set; }

		public bool PrintPageNumbers { get; set; }

		public bool PrintInGrayScale { get; set; }

		public ColumnPrintSettings[] ColumnsSettings { get; set; }

		public override string ToString()
		{
			return Name;
		}

		public object Clone()
		{
			// MemberwiseClone copies the strings and flags but would share the three settings
			// objects, so each one is replaced below; a null ColumnsSettings makes
			// Array.ConvertAll throw ArgumentNullException.
			var clone = (EventsProtocolPrintOptions)MemberwiseClone();
			clone.PrinterSettings = (PrinterSettings)PrinterSettings.Clone();
			clone.PageSettings = (PageSettings)PageSettings.Clone();
			clone.ColumnsSettings = Array.ConvertAll(ColumnsSettings, column => (ColumnPrintSettings)column.Clone());
			return clone;
		}
	}
}
