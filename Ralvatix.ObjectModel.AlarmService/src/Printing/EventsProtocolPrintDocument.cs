using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	/// <summary>
	/// Документ для печати протокола событий.
	/// </summary>
	internal class EventsProtocolPrintDocument: PrintDocument
	{
		private const string FontFamilyName = "Arial";
		/// <summary>
		/// Шрифт заголовка печатаемого документа.
		/// </summary>
		private Font _documentHeaderFont = null;
		/// <summary>
		/// Шрифт заголовка таблицы.
		/// </summary>
		private Font _columnHeaderFont = null;
		/// <summary>
		/// Шрифт информации о виде события.
		/// </summary>
		private Font _plainTextFont = null;
		/// <summary>
		/// Черный тонкий карандаш.
		/// </summary>
		private Pen _blackThinPen = null;
		/// <summary>
		/// Для хранения ссылки на параметры печати таблицы событий.
		/// </summary>
		private IEventsProtocolPrintOptions _eventsProtocolPrintOptions = null;
		/// <summary>
		/// Список событий, предназначенных для печати.
		/// </summary>
		private IList<UserEventForPrint> _events = null;
		/// <summary>
		/// Номер текущей печатаемой страницы.
		/// </summary>
		private int _currentPageNumber = 0;
		/// <summary>
		/// Для временного хранения информации о начале печати.
		/// </summary>
		private int _currentEventIdx = 0;
		/// <summary>
		/// Означает что документ будет печататься в цвете.
		/// </summary>
		private bool _colored;
		/// <summary>
		/// Менеджер событий, предоставляющий словари типов, важностей и групп.
		/// </summary>
		private IAlarmManager _alarmManager;
		/// <summary>
		/// Задачи шрифты и отрисовывает печатаемый документ.
		/// Недоступно для изменения значений полей <see cref="Options"/> и
		/// <see cref="EventsToPrint"/> для печати.
		/// </summary>
		public EventsProtocolPrintDocument(string projectItemFullName, IAlarmManager manager)
		{
			Constraints.ParameterNotNullOrEmpty( projectItemFullName, "projectItemFullName" );
			Constraints.ParameterNotNull( manager, "manager" );

			InitializeGdiObjects();
			DocumentName = StringUtilities.Format( "{0}.{1}", projectItemFullName, Strings.EventsProtocol );
			_alarmManager = manager;
		}

		/// <summary>
		/// true - если были успешно проверены значения для полей
		///  <see cref="_eventsProtocolPrintOptions"/> - небходимые для печати и <see cref="_events"/>.
		/// </summary>
		private bool _parametersChecked = false;

		/// <summary>
		/// Задачи шрифты и отрисовывает печатаемый документ.
		/// Предназначен для прямой печати - когда значения свойств
		/// <paramref name="eventsProtocolPrintOptions"/> и <paramref name="events"/>
		/// устанавливаются через конструктор.
		/// </summary>
		public EventsProtocolPrintDocument( string projectItemFullName, IEventsProtocolPrintOptions eventsProtocolPrintOptions, IList<UserEventForPrint> events, IAlarmManager manager )
			:this(projectItemFullName, manager)
		{
			Constraints.CheckNotNull( eventsProtocolPrintOptions, "eventsProtocolPrintOptions" );
			Constraints.CheckNotNull( events, "events" );

			//Проверка происходит в конструкторе - когда будет происходить печать, условия уже проверены.
			if (eventsProtocolPrintOptions.ColumnsSettings == null)
				throw new ArgumentException( Strings.ColumnSettingsNotSet, "eventsProtocolPrintOptions" );
			// Column widths are percentages of the printable width; a sum other than 100 would
			// leave the table narrower or wider than the page.
			int totalPercentage = 0;
			foreach ( ColumnPrintSettings columnSetting in eventsProtocolPrintOptions.ColumnsSettings )
			{
				totalPercentage += columnSetting.Percentage;
			}
			if (totalPercentage != 100)
				throw new ArgumentException( Strings.ColumnWidthsSumMustBeHundred );

			_eventsProtocolPrintOptions = eventsProtocolPrintOptions;
			_events = events;

			PrinterSettings = _eventsProtocolPrintOptions.PrinterSettings;
			DefaultPageSettings = _eventsProtocolPrintOptions.PageSettings;
			_parametersChecked = true;
		}

		/// <summary>
		/// Определяет которые задают не только заранее установленное положение программы на печатаемой странице, но и определенные
		/// параметры печати, определяемы, например - используемыми шрифтами, выводимой информацией, именем класса печати.
		/// </summary>
		public IEventsProtocolPrintOptions Options
		{
			get{ return _eventsProtocolPrintOptions; }
			set
			{
				_eventsProtocolPrintOptions = value;
				// This reads the printer settings from the new value at once, so a null value here
				// throws before any check in Print.
				PrinterSettings = _eventsProtocolPrintOptions.PrinterSettings;
				DefaultPageSettings = _eventsProtocolPrintOptions.PageSettings;

				_parametersChecked = false;
			}
		}

		/// <summary>
		/// Определяет список событий для печати.
		/// </summary>
		public IList<UserEventForPrint> EventsToPrint
		{
			get{ return _events; }
			set
			{
				_events = value;
				_parametersChecked = false;
			}
		}

		/// <summary>
		/// Осуществляет печать таблицы событий.
		/// </summary>
		public void Print()
		{
			//Проверим еще раз значения необходимых свойств - объект может быть создан
			// пользователем непосредственно без программы печати событий.
			if (!_parametersChecked)
			{
				if (_events == null)
					throw new InvalidOperationException( Strings.EventsNotSpecified );
				if (_eventsProtocolPrintOptions == null)
					throw new InvalidOperationException( Strings.PrintOptionsNotSpecified );

				if (_eventsProtocolPrintOptions.ColumnsSettings == null)
					throw new InvalidOperationException( Strings.ColumnSettingsNotSet );
				
				int totalPercentage = 0;
				foreach ( ColumnPrintSettings columnSetting in _eventsProtocolPrintOptions.ColumnsSettings )
				{
					totalPercentage += columnSetting.Percentage;
				}
				if (totalPercentage != 100)
					throw new InvalidOperationException( Strings.ColumnWidthsSumMustBeHundred );
			}

			// An unusable printer causes a silent return with a warning in the trace log, not an
			// exception; no print job is started in that case.
			if ( PrinterSettings == null || !PrinterSettings.IsValid )
			{
				if ( AlarmServiceLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
					AlarmServiceLog.Trace.TraceData( TraceEventType.Warning, 0, Strings.PrinterImproperlySet );
				return;
			}
			base.Print();
		}

		/// <summary>
		/// Для инициализации номера текущей печатаемой страницы.
		/// </summary>
		protected override void OnBeginPrint( PrintEventArgs e )
		{
			// Both counters restart here so that printing the same document a second time starts
			// again at page 1 and the first event.
			_currentPageNumber = 0;
			_currentEventIdx = 0;
			// Color is decided once per print job, so every page of a job uses the same palette.
			// Rows use the events' own colors only when grayscale is off and the selected printer
			// reports color support.
			_colored = !_eventsProtocolPrintOptions.PrintInGrayScale && _eventsProtocolPrintOptions.PrinterSettings.SupportsColor;
		}

		/// <summary>
		/// Вызывается при печати очередной страницы.
		/// </summary>
		protected override void OnPrintPage( PrintPageEventArgs e )
		{
			// Inches are set first so that every width and height measured or drawn below shares
			// one unit; MarginBounds arrive in hundredths of an inch, hence the division by 100 (a
			// margin of 100 becomes 1.0 inch).
			e.Graphics.PageUnit = GraphicsUnit.Inch;
			e.HasMorePages = false;
			e.Cancel = false;

			//Заметка: если использовать единицы измерения, отличные от Inch, то это серьезно осложняет
			//расчет необходимых размеров и отступов.
			float leftMarginValue = e.MarginBounds.Left / 100f;
			float currentPos = e.MarginBounds.Top / 100f;
			float width = e.MarginBounds.Width / 100f;
			float height = e.MarginBounds.Height / 100f;
			float bottomSpace = currentPos + height;

			//Инициализируем ширину колонок переводом процентов в значение ширины колонки
			float[] columnWidths = new float[_eventsProtocolPrintOptions.ColumnsSettings.Length];
			for ( int i = 0; i < columnWidths.Length; ++i )
			{
				// A column's share of the printable width: with 7.5 inches available and a setting
				// of 20 percent, the column gets 1.5 inches. Because the percentages add up to
				// 100, the column widths fill the whole width exactly.
				columnWidths[i] = width * _eventsProtocolPrintOptions.ColumnsSettings[i].Percentage / 100;
			}
			RectangleF remainingSpace = new RectangleF( leftMarginValue, currentPos, width, height );

			//Если это первая страница - выводим верхний колонтитул
			if ( (++_currentPageNumber) == 1 )
			{
				float headerHeight = PrintDocHeader( remainingSpace, e );
				// A header that takes up the whole area leaves no room for rows. The job is
				// cancelled instead, because otherwise every page would come back empty and
				// request yet another page without end.
				if ( headerHeight >= remainingSpace.Height )
				{
					if ( AlarmServiceLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
						AlarmServiceLog.Trace.TraceData( TraceEventType.Warning, 0, Strings.DocHeaderDoesntFitPageHeight );
					e.Cancel = true;
					return;
				}

				currentPos += headerHeight;

				//Выводим шапку таблицы
				RectangleF actualSpace = new RectangleF( remainingSpace.Left, currentPos, width, (bottomSpace - currentPos) );

				float colHeaderHeight = PrintTableHeader( actualSpace, columnWidths, e );
				if ( colHeaderHeight >= actualSpace.Height )
				{
					if ( AlarmServiceLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
						AlarmServiceLog.Trace.TraceData( TraceEventType.Warning, 0, Strings.TableHeaderDoesntFitPageHeight );
					e.Cancel = true;
					return;
				}

				currentPos += colHeaderHeight;
			}
			else
			{
				//Если это не первая страница, и необходимо печатать заголовок на каждой -
				//выводим шапку таблицы
				if ( _eventsProtocolPrintOptions.PrintHeaderOnPages )
				{
					RectangleF actualSpace = new RectangleF( remainingSpace.Left, currentPos, width,
						(bottomSpace - currentPos) );

					float colHeaderHeight = PrintTableHeader( actualSpace, columnWidths, e );
					if ( colHeaderHeight >= actualSpace.Height )
					{
						if ( AlarmServiceLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
							AlarmServiceLog.Trace.TraceData( TraceEventType.Warning, 0, Strings.TableHeaderDoesntFitPageHeight );
						e.Cancel = true;
						return;
					}

					currentPos += colHeaderHeight;
				}
			}

			if ( _eventsProtocolPrintOptions.PrintPageNumbers )
			{
				RectangleF actualSpace = new RectangleF( leftMarginValue, currentPos, width,
					(bottomSpace - currentPos) );

				//Выводим номер страницы
				float pageInfoSize = PrintPageFooter( actualSpace, e );
				// PrintPageFooter returns the needed height without drawing anything when the
				// number does not fit. Only an exceeding height cancels the job; the check just
				// below then catches the case where the number takes up all the remaining space.
				if ( pageInfoSize > actualSpace.Height )
				{
					if ( AlarmServiceLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
						AlarmServiceLog.Trace.TraceData( TraceEventType.Warning, 0, Strings.PageNumberDoesntFitInPage );
					e.Cancel = true;
					return;
				}

				//Если сюда попали, размер области достаточен для печати номера страницы -
				//уменьшаем ее
				bottomSpace -= pageInfoSize;
				if ( bottomSpace < currentPos )
				{
					//Недостаточно места для печати страницы
					if ( AlarmServiceLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
						AlarmServiceLog.Trace.TraceData( TraceEventType.Warning, 0, Strings.NoSpaceLeftForPrintingDataEntries );
					e.Cancel = true;
					return;
				}
			}

			//Выводим строки таблицы
			int printedCount = 0;
			while ( _currentEventIdx < _events.Count )
			{
				float entryHeight = MeasureEntryHeight( _events[_currentEventIdx], columnWidths, e );
				// A row is never split across pages. If it does not fit in what is left, it moves
				// to the next page whole, and _currentEventIdx keeps pointing at it.
				if ( entryHeight > bottomSpace - currentPos )
				{
					//Если осталось меньше пространства,
					//чем на печать даже одной записи, выходим из цикла.
					break;
				}
				PrintEntry( _events[_currentEventIdx], columnWidths, leftMarginValue, width, currentPos,
					entryHeight, e );
				currentPos += entryHeight;
				++(_currentEventIdx);
				++printedCount;
			}
			// Nothing was printed on this page while events remain, so the current row is taller
			// than a whole empty page. Asking for another page would never end, so the job is
			// cancelled. An empty event list prints the headers alone, with no warning.
			if ( printedCount == 0 && _events.Count > 0 )
			{
				//Прервано из-за отсутствия места
				if ( AlarmServiceLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
					AlarmServiceLog.Trace.TraceData( TraceEventType.Warning, 0, Strings.NoSpaceLeftForPrintingDataEntries );
				e.Cancel = true;
				return;
			}

			//Если мы еще не отобразили все элементы, запрашиваем еще одну страницу.
			if ( _currentEventIdx < _events.Count )
			{
				e.HasMorePages = true;
			}
		}

		/// <summary>
		/// Обеспечивает корректное высвобождение ресурсов.
		/// Вызывается автоматически при вызове метода Dispose
		/// стандартными механизмами (using, finalize).
		/// </summary>
		/// <param name="disposing">Режим запуска.</param>
		protected override void Dispose( bool disposing )
		{
			// Only the fonts and the pen created in InitializeGdiObjects are released here; the
			// brushes used during drawing are either disposed where they are created or are shared
			// Brushes instances.
			if ( disposing )
			{
				if ( _documentHeaderFont != null )
				{
					_documentHeaderFont.Dispose();
					_documentHeaderFont = null;
				}
				if ( _columnHeaderFont != null )
				{
					_columnHeaderFont.Dispose();
					_columnHeaderFont = null;
				}
				if ( _plainTextFont != null )
				{
					_plainTextFont.Dispose();
					_plainTextFont = null;
				}
				if ( _blackThinPen != null )
				{
					_blackThinPen.Dispose();
					_blackThinPen = null;
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Инициализирует GDI-объекты.
		/// </summary>
		private void InitializeGdiObjects()
		{
			_documentHeaderFont = FontHelper.CreateFont( FontFamilyName, 14, FontStyle.Bold );
			_columnHeaderFont = FontHelper.CreateFont( FontFamilyName, 10, FontStyle.Bold );
			_plainTextFont = FontHelper.CreateFont( FontFamilyName, 10 );
			// A width of 0.01 in the Inch page unit gives a hairline of one hundredth of an inch
			// for the cell borders.
			_blackThinPen = new Pen( Color.Black, 0.01f );
		}

		/// <summary>
		/// Печатает заголовок документа.
		/// </summary>
		/// <param name="marginBoundsInInches">Прямоугольник, в котором можно напечатать заголовок.</param>
		/// <param name="e">Аргументы, предоставленные обработчику PrintPage.</param>
		/// <returns>Занятое заголовком документа пространство.</returns>
		private float PrintDocHeader( RectangleF marginBoundsInInches, PrintPageEventArgs e )
		{
			Graphics g = e.Graphics;
			string s = DocumentName;
			using StringFormat format = new StringFormat( StringFormatFlags.NoClip | StringFormatFlags.NoWrap )
				{
					Alignment = StringAlignment.Center,
					Trimming = StringTrimming.None
				};
			// The height is measured with the font used for drawing, and the title is drawn only
			// when it fits strictly inside the area, so a caller comparing the result with the
			// height knows whether anything was drawn.
			float height = g.MeasureString( s, _documentHeaderFont, marginBoundsInInches.Size, format ).Height;
			if ( height < marginBoundsInInches.Height )
				g.DrawString( s, _documentHeaderFont, Brushes.Black, marginBoundsInInches, format );

			return height;
		}

		/// <summary>
		/// Печатает в подвале страницы ее порядковый номер.
		/// </summary>
		/// <param name="freeSpaceArea">Область, где можно напечатать сообщение.</param>
		/// <param name="e">Аргументы, предоставленные обработчику PrintPage.</param>
		/// <returns>Размер напечатанной информации.</returns>
		private float PrintPageFooter( RectangleF freeSpaceArea, PrintPageEventArgs e )
		{
			Graphics g = e.Graphics;
			string footerText = StringUtilities.Format( "{0}", _currentPageNumber );
			using StringFormat format = new StringFormat( StringFormatFlags.NoClip | StringFormatFlags.NoWrap )
				{Alignment = StringAlignment.Far};
			//Измеряем размер строки вывода после форматирования.
			SizeF footerTextSize = g.MeasureString( footerText, _plainTextFont, freeSpaceArea.Size, format );
			if ( footerTextSize.Height >= freeSpaceArea.Height )
				return footerTextSize.Height;

			// The number is pinned to the bottom edge of the area and aligned right by
			// StringAlignment.Far.
			RectangleF textLocation = new RectangleF( freeSpaceArea.Left, freeSpaceArea.Bottom - footerTextSize.Height,
				freeSpaceArea.Width, footerTextSize.Height );
			g.DrawString( footerText, _plainTextFont, Brushes.Black, textLocation, format );

			return footerTextSize.Height;
		}

		/// <summary>
		/// Печатает заголовки таблицы.
		/// </summary>
		/// <param name="remainingSpace">Размер оставшейся части страницы.</param>
		/// <param name="columnWidths">Массив размеров заголовков таблицы.</param>
		/// <param name="e">Графический контекст для печати.</param>
		/// <returns>Размер печатаемой строки.</returns>
		private float PrintTableHeader( RectangleF remainingSpace, float[] columnWidths, PrintPageEventArgs e )
		{
			Graphics g = e.Graphics;
			//Вычисляем размер строки наибольшего по высоте заголовка таблицы.
			float desiredHeight = 0;
			using StringFormat format2 = new StringFormat( StringFormatFlags.NoClip )
				{Alignment = StringAlignment.Center};

			for ( int i = 0; i < _eventsProtocolPrintOptions.ColumnsSettings.Length; ++i )
			{
				string textForPrint = EventColumnTypeHelper.GetDisplayName( _eventsProtocolPrintOptions.ColumnsSettings[i].ColumnType );
				// A height bound of 0 means unlimited height; text wraps within the column width,
				// and the tallest column decides the height of the header row.
				float measuredHeight = g.MeasureString( textForPrint, _columnHeaderFont, new SizeF( columnWidths[i], 0 ), format2 ).Height;
				if ( measuredHeight > desiredHeight )
					desiredHeight = measuredHeight;
			}

			// Nothing is drawn when the header does not fit; OnPrintPage sees the returned height
			// and cancels the job.
			if ( desiredHeight >= remainingSpace.Height )
				return desiredHeight;

			float offset = remainingSpace.Left;
			for ( int i = 0; i < _eventsProtocolPrintOptions.ColumnsSettings.Length; ++i )
			{
				string textForPrint = EventColumnTypeHelper.GetDisplayName( _eventsProtocolPrintOptions.ColumnsSettings[i].ColumnType );
				RectangleF headerPosition = new RectangleF( offset, remainingSpace.Top, columnWidths[i], desiredHeight );
				g.DrawString( textForPrint, _columnHeaderFont, Brushes.Black, headerPosition, format2 );
				g.DrawRectangle( _blackThinPen, offset, headerPosition.Top, headerPosition.Width, headerPosition.Height );
				offset += columnWidths[i];
			}

			return desiredHeight;
		}

		/// <summary>
		/// Измеряет высоту печатаемой записи в зависимости от ее содержимого.
		/// </summary>
		/// <param name="eventForPrint">Собтырие, высоту записи которого нужно измерить.</param>
		/// <param name="columnWidths">Массив ширин колонок документа.</param>
		/// <param name="e">Графический контекст для печати.</param>
		private float MeasureEntryHeight( IEventNotification eventForPrint, float[] columnWidths, PrintPageEventArgs e )
		{
			Graphics g = e.Graphics;
			//Рассчитываем максимально необходимое значение высоты.
			float desiredHeight = 0;
			using StringFormat format = new StringFormat( StringFormatFlags.NoClip );

			ITypesDictionary typeDict = _alarmManager.TypesDictionary;
			ISeverityDictionary severityDict = _alarmManager.SeverityDictionary;
			IGroupsDictionary groupDict = _alarmManager.GroupsDictionary;

			for ( int i = 0; i < _eventsProtocolPrintOptions.ColumnsSettings.Length; ++i )
			{
				string textForPrint =
					EventColumnTypeHelper.GetStringValue( eventForPrint, typeDict, severityDict, groupDict, _eventsProtocolPrintOptions.ColumnsSettings[i].ColumnType );
				SizeF boundaries = new SizeF( columnWidths[i], 0 );
				// This must use the same font and the same widths as PrintEntry, or the drawn text
				// could overflow the row height reserved for it.
				float measuredHeight = g.MeasureString( textForPrint, _plainTextFont, boundaries, format ).Height;
				if ( measuredHeight > desiredHeight )
					desiredHeight = measuredHeight;
			}

			return desiredHeight;
		}

		/// <summary>
		/// Печатает запись таблицы событий.
		/// </summary>
		private void PrintEntry( UserEventForPrint eventForPrint, float[] colWidths, float leftMargin,
			float width, float currentPos, float entryHeight, PrintPageEventArgs e )
		{
			Graphics g = e.Graphics;
			Color bgColor = Color.White;
			Color fgColor = Color.Black;
			if ( _colored )
			{
				bgColor = eventForPrint.BackColor;
				fgColor = eventForPrint.TextColor;
			}
			// The background fills the full row width before the text, so the text and the borders
			// are drawn on top of it.
			using ( SolidBrush backBrush = new SolidBrush( bgColor ) )
				g.FillRectangle( backBrush, leftMargin, currentPos, width, entryHeight );

			using ( SolidBrush foreBrush = new SolidBrush( fgColor ) )
			{
				float offset = leftMargin;
				ITypesDictionary typeDict = _alarmManager.TypesDictionary;
				ISeverityDictionary severityDict = _alarmManager.SeverityDictionary;
				IGroupsDictionary groupDict = _alarmManager.GroupsDictionary;

				for ( int i = 0; i < _eventsProtocolPrintOptions.ColumnsSettings.Length; ++i )
				{
					string textForPrint =
						EventColumnTypeHelper.GetStringValue( eventForPrint,
						typeDict, severityDict, groupDict, _eventsProtocolPrintOptions.ColumnsSettings[i].ColumnType );
					// Each column uses its own alignment setting; no NoClip flag is set here, so
					// text is clipped to its cell.
					StringFormat format = new StringFormat
						{
							Alignment =
								EventsProtocolColumnsHelper.ConvertToSystemStringAlignment( _eventsProtocolPrintOptions.ColumnsSettings[i].Alignment )
						};
					RectangleF printRect = new RectangleF( offset, currentPos, colWidths[i], entryHeight );
					g.DrawString( textForPrint, _plainTextFont, foreBrush, printRect, format );
					format.Dispose();
					g.DrawRectangle( _blackThinPen, printRect.Left, printRect.Top, printRect.Width, printRect.Height );
					offset += colWidths[i];
				}
			}
		}
	}
}
