/*
 * Prints a list of alarm log items as a paginated table, one row per event, with a bordered cell
 * for each configured column. The constructors create the fonts and pen and set DocumentName, and
 * the full constructor also validates the column settings. The Options and EventsToPrint setters
 * clear _parametersChecked, so Print checks the inputs again before handing control to
 * PrintDocument. The base print loop then calls OnBeginPrint once and OnPrintPage for each page.
 * _currentPageNumber and _currentEventIdx carry progress from one page to the next, so a page
 * continues with the event after the last one printed. Dispose releases the GDI objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.Tools.Utilities;
using EventType = Ralvatix.ObjectModel.AlarmServiceInterfaces.EventType;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	/// <summary>
	/// Расширение <see cref="System.Drawing.Printing.PrintDocument"/> для печати из безымянного 
	/// списка событий, предоставленного <see cref="IAlarmManager"/>.
	/// </summary>
	internal class AlarmsPrintDocument : PrintDocument
	{
		// Шрифт основных данных
		private const string FontFamilyName = "Arial";


		#region Fields

		// Шрифт для печати заголовка
		private Font _documentHeaderFont;

		// Шрифт для печати заголовких колонок
		private Font _columnHeaderFont;

		// Шрифт для печати основных данных
		private Font _plainTextFont;

		// Черная тонкая ручка для рисования рамок
		private Pen _blackThinPen;

		// Селекция столбцов и прочие опции печати
		private IEventsProtocolPrintOptions _eventsProtocolPrintOptions;

		// Перечень событий, который нужно напечатать
		private System.Collections.Generic.IList<AlarmLogItem> _events;

		// Номер текущей печатаемой страницы
		private int _currentPageNumber;

		// Индекс текущей печатаемой записи
		private int _currentEventIdx;

		// Печатать ли в цвете
		private bool _colored;

		// Были ли уже проверены параметры
		private bool _parametersChecked;

		// AlarmManager для получения информации
		private IAlarmManager _alarmManager;

		#endregion

		/// <summary>
		/// Only the name and manager are set here. Options and EventsToPrint must be assigned
		/// before Print; otherwise Print throws InvalidOperationException because
		/// _parametersChecked is still false.
		/// </summary>
		public AlarmsPrintDocument(string projectItemFullName, IAlarmManager manager)
		{
			Constraints.ParameterNotNullOrEmpty(projectItemFullName, "projectItemFullName");
			Constraints.ParameterNotNull(manager, "manager");

			InitializeGdiObjects();
			// DocumentName is also the text that PrintDocHeader centres at the top of the first
			// page.
			DocumentName = StringUtilities.Format("{0}.{1}", projectItemFullName, Resources.Strings.AlarmLog);
			_alarmManager = manager;
		}

		/// <summary>
		/// Fully configured form: it rejects null options or events and options without column
		/// settings, and it requires the column percentages to total exactly 100.
		/// </summary>
		public AlarmsPrintDocument(string projectItemFullName,
								   IEventsProtocolPrintOptions eventsProtocolPrintOptions,
				                   System.Collections.Generic.IList<AlarmLogItem> events,
								   IAlarmManager manager)
						: this(projectItemFullName, manager)
		{
			Constraints.CheckNotNull(eventsProtocolPrintOptions, "eventsProtocolPrintOptions");
			Constraints.CheckNotNull(events, "events");

			if(eventsProtocolPrintOptions.ColumnsSettings == null)
			{
				throw new ArgumentException(Resources.Strings.ColumnSettingsNotSet, "eventsProtocolPrintOptions");
			}
			// The check is exact: four columns at 25 each pass, but three columns at 33 each total
			// 99 and throw.
			int sumPercentage = 0;
			foreach(ColumnPrintSettings colPrintSettings in eventsProtocolPrintOptions.ColumnsSettings)
			{
				sumPercentage += colPrintSettings.Percentage;
			}
			if(sumPercentage != 100)
			{
				throw new ArgumentException(Resources.Strings.ColumnWidthsSumMustBeHundred);
			}
			_eventsProtocolPrintOptions = eventsProtocolPrintOptions;

			_events = events;

			// The printer and the margins used for layout come from the options object itself.
			PrinterSettings = _eventsProtocolPrintOptions.PrinterSettings;
			DefaultPageSettings = _eventsProtocolPrintOptions.PageSettings;

			// Validation was just done, so Print skips it until one of the setters clears this
			// flag.
			_parametersChecked = true;
		}

		#region Properties

		public IEventsProtocolPrintOptions Options
		{
			get { return _eventsProtocolPrintOptions; }
			// The value is dereferenced at once, so assigning null throws NullReferenceException
			// before the flag is reset.
			set
			{
				_eventsProtocolPrintOptions = value;
				PrinterSettings = _eventsProtocolPrintOptions.PrinterSettings;
				DefaultPageSettings = _eventsProtocolPrintOptions.PageSettings;
				// Forces Print to validate the new options, including the 100 percent rule, before
				// printing.
				_parametersChecked = false;
			}
		}

		public System.Collections.Generic.IList<AlarmLogItem> EventsToPrint
		{
			get { return _events; }
			set
			{
				_events = value;
				// Null is accepted here; Print then throws InvalidOperationException.
				_parametersChecked = false;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// This hides PrintDocument.Print rather than overriding it, so the validation runs only
		/// when the call is made through an AlarmsPrintDocument reference.
		/// </summary>
		public new void Print()
		{
			if(!_parametersChecked)
			{
				if(_events == null)
				{
					throw new InvalidOperationException(Resources.Strings.EventsNotSpecified);
				}
				else if(_eventsProtocolPrintOptions == null)
				{
					throw new InvalidOperationException(Resources.Strings.PrintOptionsNotSpecified);
				}
				else if(_eventsProtocolPrintOptions.ColumnsSettings == null)
				{
					throw new InvalidOperationException(Resources.Strings.ColumnSettingsNotSet);
				}
				int sumPercentage = 0;
				foreach(ColumnPrintSettings colPrintSettings in _eventsProtocolPrintOptions.ColumnsSettings)
				{
					sumPercentage += colPrintSettings.Percentage;
				}
				if(sumPercentage != 100)
				{
					throw new InvalidOperationException(Resources.Strings.ColumnWidthsSumMustBeHundred);
				}
			}
			// A missing or invalid printer only writes a warning trace and returns; nothing is
			// printed and no exception is thrown.
			if(PrinterSettings == null || !PrinterSettings.IsValid)
			{
				if(AlarmServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
				{
					AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.PrinterImproperlySet);
				}
				return;
			}
			// Не перехватываем ничего, поскольку обработка ошибок описана в методе, где вызывается этот метод.
			base.Print();
		}

		#region Overrides to PrintDocument class

		/// <summary>
		/// Инициализация сервисных переменных
		/// </summary>
		protected override void OnBeginPrint(PrintEventArgs e)
		{
			// Resetting both counters lets the same document be printed again from the first
			// event.
			_currentPageNumber = 0;
			_currentEventIdx = 0;
			// Colour is used only if grayscale is not requested and the options' printer reports
			// colour support; otherwise PrintEntry uses black on white.
			_colored = !_eventsProtocolPrintOptions.PrintInGrayScale &&
				_eventsProtocolPrintOptions.PrinterSettings.SupportsColor;
		}

		/// <summary>
		/// Печать страницы протокола событий.
		/// <para>Добавляет на каждую страницу заголовок и, если выбрано, заголовки колонок</para>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			// MarginBounds are given in hundredths of an inch, so each value is divided by 100 to
			// match this unit; a left margin of 100 becomes 1.0 inch.
			e.Graphics.PageUnit = GraphicsUnit.Inch;
			// More pages are requested only at the end, and only when unprinted events remain.
			e.HasMorePages = false;
			e.Cancel = false;

			float left = e.MarginBounds.Left / 100f;
			float currentPos = e.MarginBounds.Top / 100f;
			float width = e.MarginBounds.Width / 100f;
			float height = e.MarginBounds.Height / 100f;

			// границы печатаемой области реальной свободной области
			float topBound = currentPos;
			float bottomBound = topBound + height;

			// Each column gets its share of the printable width: at 7.5 inches, a 20 percent
			// column is 1.5 inches wide.
			float[] colWidths = new float[_eventsProtocolPrintOptions.ColumnsSettings.Length];
			for(int i = 0; i < colWidths.Length; i++)
			{
				colWidths[i] = width * _eventsProtocolPrintOptions.ColumnsSettings[i].Percentage / 100f;
			}

			RectangleF marginBoundsInInches = new RectangleF(left, currentPos, width, height);
			// Печатаем заголовок
			switch(++_currentPageNumber)
			{
				// The first page gets the document header and always the column headers. If either
				// fills the remaining height, the whole job is cancelled.
				case 1:
					float docHeaderHeight = PrintDocHeader(marginBoundsInInches, e);
					if(docHeaderHeight >= marginBoundsInInches.Height)
					{
						if(AlarmServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
						{
							AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.DocHeaderDoesntFitPageHeight);
						}
						e.Cancel = true;
						return;
					}
					currentPos += docHeaderHeight;

					// Сдвигаем текущую позицию
					RectangleF remainingSpace = new RectangleF(marginBoundsInInches.Left,
						currentPos,
						width,
						bottomBound - currentPos);
															   
					float tableHeaderHeight = PrintTableHeader(remainingSpace, colWidths, e);
					if(tableHeaderHeight >= remainingSpace.Height)
					{
						if(AlarmServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
						{
							AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.TableHeaderDoesntFitPageHeight);
						}
						e.Cancel = true;
						return;
					}
					currentPos += tableHeaderHeight;
					// Если заменить двойную проверку, как показано выше, на одну
					// ("tableHeaderHeight > remainingSpace.Height"), то при
					// tableHeaderHeight == remainingSpace.Height выскочит exception
					// из-за попытки печати записи с высотой 0.
					break;
					
				// Later pages repeat the column headers only when PrintHeaderOnPages is set.
				default:
					if(_eventsProtocolPrintOptions.PrintHeaderOnPages)
					{
						remainingSpace = new RectangleF(marginBoundsInInches.Left,
													currentPos,
													width,
													bottomBound - currentPos);

						tableHeaderHeight = PrintTableHeader(remainingSpace, colWidths, e);
						if(tableHeaderHeight >= remainingSpace.Height)
						{
							if(AlarmServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
							{
								AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.TableHeaderDoesntFitPageHeight);
							}
							e.Cancel = true;
							return;
						}
						currentPos += tableHeaderHeight;
					}
					break;
			}

			// Печатаем номера страниц
			if(_eventsProtocolPrintOptions.PrintPageNumbers)
			{
				// The footer is measured against the space left below the headers. PrintPageFooter
				// draws it at the bottom of that space, and the row area then shrinks by its
				// height.
				RectangleF remainingSpace = new RectangleF(left,
											currentPos,
											width,
											bottomBound - currentPos);

				// Печатаем нижний колонтитул
				float pageFooterHeight = PrintPageFooter(remainingSpace, e);
				// When the number's height exactly equals the space, it is not drawn and this
				// check passes. No room is then left for rows, so the zero-entries check below
				// cancels the page.
				if(pageFooterHeight > remainingSpace.Height)
				{
					if(AlarmServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
					{
						AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.PageNumberDoesntFitInPage);
					}
					e.Cancel = true;
					return;
				}
				bottomBound = bottomBound - pageFooterHeight;
				if(bottomBound < currentPos)
				{
					if(AlarmServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
					{
						AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.NoSpaceLeftForPrintingDataEntries);
					}
					e.Cancel = true;
					return;
				}
			}

			// Counts the rows placed on this page only; it is used to detect a page that cannot
			// hold even one row.
			int entryCount = 0;

			// Rows are never split across pages. A row that does not fit stays at _currentEventIdx
			// for the next page.
			while(_currentEventIdx < _events.Count)
			{
				float entryHeight = MeasureEntryHeight(_events[_currentEventIdx], colWidths, e);
				// Example: with bottomBound 10.5 and currentPos 10.2, a row 0.35 inch high does
				// not fit and moves to the next page.
				if(entryHeight > (bottomBound - currentPos))
				{
					break;
				}
				
				PrintEntry(_events[_currentEventIdx], colWidths, left, width, currentPos, entryHeight, e);
				currentPos += entryHeight;
				_currentEventIdx++;
				entryCount++;
			}

			// With an empty event list this check is skipped, so a single page with only the
			// headers and page number is printed.
			if(entryCount == 0 && _events.Count > 0)
			{
				// Если при той области печати, которая остается, мы так и не напечатали ни одной записи,
				// печатать скорее всего неинтересно, поскольку алгоритм будет зацикливаться.
				if(AlarmServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
				{
					AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.Strings.NoSpaceLeftForPrintingDataEntries);
				}

				e.Cancel = true;
				return;
			}

			if(_currentEventIdx < _events.Count)
			{
				e.HasMorePages = true;
			}
		}

		/// <summary>
		/// Releases the fonts and pen created in the constructor. Setting each field to null makes
		/// a repeated Dispose call skip them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(_documentHeaderFont != null)
				{
					_documentHeaderFont.Dispose();
					_documentHeaderFont = null;
				}
				if(_columnHeaderFont != null)
				{
					_columnHeaderFont.Dispose();
					_columnHeaderFont = null;
				}
				if(_plainTextFont != null)
				{
					_plainTextFont.Dispose();
					_plainTextFont = null;
				}
				if(_blackThinPen != null)
				{
					_blackThinPen.Dispose();
					_blackThinPen = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// The pen width is measured in the graphics units, which OnPrintPage sets to inches, so
		/// the borders are 0.01 inch wide.
		/// </summary>
		private void InitializeGdiObjects()
		{
			_documentHeaderFont = FontHelper.CreateFont(FontFamilyName, 14, FontStyle.Bold);
			_columnHeaderFont = FontHelper.CreateFont(FontFamilyName, 10, FontStyle.Bold);
			_plainTextFont = FontHelper.CreateFont(FontFamilyName, 10);
			_blackThinPen = new Pen(Color.Black, 0.01f);
		}

		/// <summary>
		/// The header is centred and not wrapped. It is drawn only when its height is strictly less
		/// than the margin height. The height is returned even when nothing is drawn, so
		/// OnPrintPage can cancel the job.
		/// </summary>
		private float PrintDocHeader(RectangleF marginBoundsInInches, PrintPageEventArgs e)
		{
			Graphics gr = e.Graphics;
			string docHeader = DocumentName;
			StringFormat drawFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
			drawFormat.Alignment = StringAlignment.Center;
			drawFormat.Trimming = StringTrimming.None;
			SizeF remSpace = marginBoundsInInches.Size;
			float docHeaderHeight = gr.MeasureString(docHeader, _documentHeaderFont, remSpace, drawFormat).Height;
			if(docHeaderHeight < remSpace.Height)
			{
				gr.DrawString(docHeader, _documentHeaderFont, Brushes.Black, marginBoundsInInches, drawFormat);
			}
			drawFormat.Dispose();
			return docHeaderHeight;
		}

		/// <summary>
		/// Печатает нижний колонтитул страницы, возвращает его высоту
		/// </summary>
		/// <param name="freeSpaceArea">Свободная область, в которой может быть рисована нумерация страниц</param>
		/// <param name="e"></param>
		/// <returns>Высота напечатанного нижнего колонтитула</returns>
		private float PrintPageFooter(RectangleF freeSpaceArea, PrintPageEventArgs e)
		{
			Graphics gr = e.Graphics;

			// _currentPageNumber has already been incremented by OnPrintPage, so the first page
			// shows 1.
			string pageNumberString = StringUtilities.Format("{0}", _currentPageNumber);
			StringFormat drawFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
			drawFormat.Alignment = StringAlignment.Far;
			SizeF remSpace = freeSpaceArea.Size;
			float pageNumberHeight = gr.MeasureString(pageNumberString, _plainTextFont, remSpace, drawFormat).Height;
			if(pageNumberHeight < remSpace.Height)
			{
				// The number sits at the bottom of the free area and is right-aligned by the Far
				// alignment.
				RectangleF numberBounds = new RectangleF(freeSpaceArea.Left,
					freeSpaceArea.Bottom - pageNumberHeight,
					freeSpaceArea.Width,
					pageNumberHeight);
				gr.DrawString(pageNumberString, _plainTextFont, Brushes.Black, numberBounds, drawFormat);
			}
			drawFormat.Dispose();
			return pageNumberHeight;
		}

		/// <summary>
		/// Печатает заголовки колонок
		/// </summary>
		/// <param name="remainingSpace">Свободная область, в которой может быть нарисован заголовок таблицы</param>
		/// <param name="columnWidths">Ширина колонок</param>
		/// <param name="e">Объявленные аргументы события OnPrintPage()</param>
		/// <returns>Высота напечатанных заголовков</returns>
		private float PrintTableHeader(RectangleF remainingSpace, float[] columnWidths, PrintPageEventArgs e)
		{
			// Two passes are made: the first finds the tallest wrapped column name, and the second
			// draws every header cell at that common height with a border.
			Graphics gr = e.Graphics;
			float maxHeight = 0;
			StringFormat drawFormat = new StringFormat(StringFormatFlags.NoClip);
			drawFormat.Alignment = StringAlignment.Center;
			for(int i = 0; i < _eventsProtocolPrintOptions.ColumnsSettings.Length; i++)
			{
				// Every column setting must be an AlarmColumnPrintSettings; any other type throws
				// InvalidCastException here.
				AlarmLogItemColumnType colType = ((AlarmColumnPrintSettings)_eventsProtocolPrintOptions.ColumnsSettings[i]).ColumnType;
				string colName = AlarmLogItemColumnTypeHelper.GetDisplayName(colType);
				// A height of 0 in the layout size leaves the height unlimited, so names wrap
				// within the column width.
				float colHeight = gr.MeasureString(colName, _columnHeaderFont, new SizeF(columnWidths[i], 0), drawFormat).Height;
				if(colHeight > maxHeight)
				{
					maxHeight = colHeight;
				}
			}

			// Headers are drawn only when they fit strictly; OnPrintPage cancels the job when the
			// returned height is equal to or greater than the space.
			if(maxHeight < remainingSpace.Height)
			{
				float xPos = remainingSpace.Left;
				for(int i = 0; i < _eventsProtocolPrintOptions.ColumnsSettings.Length; i++)
				{
					AlarmLogItemColumnType colType = ((AlarmColumnPrintSettings)_eventsProtocolPrintOptions.ColumnsSettings[i]).ColumnType;
					string colName = AlarmLogItemColumnTypeHelper.GetDisplayName(colType);
					RectangleF textRect = new RectangleF(xPos, remainingSpace.Top, columnWidths[i], maxHeight);
					gr.DrawString(colName, _columnHeaderFont, Brushes.Black, textRect, drawFormat);
					gr.DrawRectangle(_blackThinPen, xPos, textRect.Top, textRect.Width, textRect.Height);
					xPos += columnWidths[i];
				}
			}

			drawFormat.Dispose();
			return maxHeight;
		}

		/// <summary>
		/// The row height is the tallest cell after wrapping each value to its column width;
		/// PrintEntry then draws every cell at this height.
		/// </summary>
		private float MeasureEntryHeight(AlarmLogItem eventForPrint, float[] columnWidths, PrintPageEventArgs e)
		{
			Graphics gr = e.Graphics;
			float maxHeight = 0;
			StringFormat drawFormat = new StringFormat(StringFormatFlags.NoClip);

			AlarmColumnPrintSettings[] allColumns = _eventsProtocolPrintOptions.ColumnsSettings.OfType<AlarmColumnPrintSettings>().ToArray();

			int i = 0;
			foreach(AlarmColumnPrintSettings column in allColumns)
			{
				string dataString;
				// The two time columns get this fixed day.month.year format with milliseconds;
				// other columns use the helper's default formatting.
				string dateTimeFormat = "dd.MM.yyyy HH:mm:ss.fff";
				if(column.ColumnType == AlarmLogItemColumnType.LastAckTime || column.ColumnType==AlarmLogItemColumnType.LastChangingTime)
				{
					dataString = AlarmLogItemColumnTypeHelper.GetStringValue(eventForPrint, column.ColumnType, dateTimeFormat, _alarmManager);
				}
				else
				{
					dataString = AlarmLogItemColumnTypeHelper.GetStringValue(eventForPrint, column.ColumnType, _alarmManager);
				}
				SizeF remainingSpace = new SizeF(columnWidths[i], 0);
				float colHeight = gr.MeasureString(dataString, _plainTextFont, remainingSpace, drawFormat).Height;
				if(colHeight > maxHeight)
				{
					maxHeight = colHeight;
				}
				i++;
			}

			drawFormat.Dispose();
			return maxHeight;
		}

		/// <summary>
		/// The background for the whole row is filled first, then each cell's text and border are
		/// drawn. The cell strings are built exactly as in MeasureEntryHeight, so the text matches
		/// the measured height.
		/// </summary>
		private void PrintEntry(AlarmLogItem eventForPrint, float[] colWidths, float leftMargin, float width,
				float currentPos, float entryHeight, PrintPageEventArgs e)
		{
			Graphics gr = e.Graphics;
			Color backColor = Color.White;
			Color textColor = Color.Black;
			// Without colour mode every row is black text on a white background.
			if(_colored)
			{
				GetColors(eventForPrint, _alarmManager, out backColor, out textColor);
			}
			// Рисовать фон данной записи нужно отдельно, противном случае переходы печатаемой записи с одной страницы
			// на другую будут выглядеть крайне неэстетично.
			using(SolidBrush backBrush = new SolidBrush(backColor))
			{
				gr.FillRectangle(backBrush, leftMargin, currentPos, width, entryHeight);
			}

			using(SolidBrush textBrush = new SolidBrush(textColor))
			{
				float xPos = leftMargin;
				TypesDictionary TYPES_DICT = (TypesDictionary)_alarmManager.TypesDictionary;
				SeverityDictionary SEVER_DICT = (SeverityDictionary)_alarmManager.SeverityDictionary;
				GroupsDictionary GROUPS_DICT = (GroupsDictionary)_alarmManager.GroupsDictionary;
				AlarmColumnPrintSettings[] allColumns = _eventsProtocolPrintOptions.ColumnsSettings.OfType<AlarmColumnPrintSettings>().ToArray();

				int i = 0;
				foreach(AlarmColumnPrintSettings column in allColumns)
				{
					string dataString;
					string dateTimeFormat = "dd.MM.yyyy HH:mm:ss.fff";
					if(column.ColumnType == AlarmLogItemColumnType.LastAckTime || column.ColumnType == AlarmLogItemColumnType.LastChangingTime)
					{
						dataString = AlarmLogItemColumnTypeHelper.GetStringValue(eventForPrint, column.ColumnType, dateTimeFormat, _alarmManager);
					}
					else
					{
						dataString = AlarmLogItemColumnTypeHelper.GetStringValue(eventForPrint, column.ColumnType,  _alarmManager);
					}
					StringFormat drawFormat = new StringFormat();
					// Each cell uses its column's configured alignment, converted by
					// EventsProtocolColumnsHelper.
					drawFormat.Alignment = EventsProtocolColumnsHelper.ConvertToSystemStringAlignment(_eventsProtocolPrintOptions.ColumnsSettings[i].Alignment);
					RectangleF drawRect = new RectangleF(xPos, currentPos, colWidths[i], entryHeight);
					gr.DrawString(dataString, _plainTextFont, textBrush, drawRect, drawFormat);
					drawFormat.Dispose();
					gr.DrawRectangle(_blackThinPen, drawRect.Left, drawRect.Top, drawRect.Width, drawRect.Height);
					xPos += colWidths[i];
					i++;
				}
			}
		}

		#endregion	// Методы

		#region Lengthy processing

		/// <summary>
		/// Base colours come from the event type of the alarm's category; an unknown category gets
		/// a grey background and black text. Active unacknowledged alarms swap the two colours: a
		/// type with a light background and dark text prints dark with light text. Active
		/// acknowledged alarms use the type colours. Inactive unacknowledged alarms get a grey
		/// background with the type's text colour. Inactive acknowledged alarms match no condition
		/// and keep the type colours assigned first.
		/// </summary>
		private static void GetColors(IAlarmLogItem alarm, IAlarmManager manager, out Color backColor, out Color textColor)
		{
			Color typeBackColor;
			Color typeTextColor;
			EventType eventType = manager.TypesDictionary.GetType(alarm.Category);
			if(eventType == null)
			{
				typeBackColor = Color.FromArgb(100, 100, 100);
				typeTextColor = Color.FromArgb(0, 0, 0);
			}
			else
			{
				typeBackColor = eventType.BackColor;
				typeTextColor = eventType.TextColor;
			}

			backColor = typeBackColor;
			textColor = typeTextColor;
			if(alarm.Active && !alarm.Acked)
			{
				backColor = typeTextColor;
				textColor = typeBackColor;
			}
			if(alarm.Active && alarm.Acked)
			{
				backColor = typeBackColor;
				textColor = typeTextColor;
			}
			if(!alarm.Active && !alarm.Acked)
			{
				backColor = Color.FromArgb(100, 100, 100);
				textColor = typeTextColor;
			}
		}

		#endregion
	}
}
