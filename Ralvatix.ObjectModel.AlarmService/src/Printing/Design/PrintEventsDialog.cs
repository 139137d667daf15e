/*
 * A modal WinForms dialog for printing alarm events: the user picks a saved print layout, picks
 * which events to print (all, those shown by the events source, the last N, or a time interval),
 * and then previews, prints or accepts. On load, the manager's saved layouts fill the combo box.
 * Selecting one copies its flags and columns into the controls and builds a new print document
 * around that options object. Preview and Print first copy the controls into the options with
 * AcceptChanges, then hand the document the events that GetEvents reads. OK writes printer, page
 * and selection settings back into the options and SelectionSettings objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Windows.Forms;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Printing.Design
{
   internal class PrintEventsDialog : Form
   {
      /// <summary>
      /// Replaced whenever a layout is selected and again in InitControls; the previous instance is
      /// disposed each time, and Dispose releases the last one.
      /// </summary>
      private EventsProtocolPrintDocument m_printDocument;
      /// <summary>
      /// The layout being edited: set by the caller, the load handler or the combo box, and changed
      /// by AcceptChanges and OK.
      /// </summary>
      private EventsProtocolPrintOptions m_printOptions;
      /// <summary>
      /// Read once by InitControls on load and written only by the OK handler.
      /// </summary>
      private EventSelectionSettings m_selectionSettings;

      private readonly string m_projectItemFullName;
      private readonly IEventsSource m_eventsSource;
      private readonly IAlarmManager m_manager;
      /// <summary>
      /// Handed to every reader call in ReadEvents; events taken from m_eventsSource in "in window"
      /// mode do not go through these filters.
      /// </summary>
      private readonly IEventNotificationFilter[] m_filters;

      private IContainer components;
      private CheckBox m_isPrintHeader;
      private CheckBox m_isPrintPageNumber;
      private GroupBox groupBox1;
      private Button m_btnCancel;
      private Button m_btnOk;
      private Button m_btnPageSettings;
      private Button m_btnPrinterSettings;
      private GroupBox groupBox2;
      private Button m_btnPrintPriview;
      private Button m_btnPrint;
      private RadioButton m_rbDate;
      private RadioButton m_rbLast;
      private RadioButton m_rbAll;
      private RadioButton m_rbInWindow;
      private DateTimePicker m_tpSecondDate;
      private Label label1;
      private DateTimePicker m_tpFirstDate;
      private NumericUpDown m_udLastCount;
      private DateTimePicker m_tpSecondTime;
      private DateTimePicker m_tpFirstTime;
      private ColumnsSettingsEditorControl m_printingColumns;
      private CheckBox _printingInGrayScale;
      private ComboBox m_printOptionsComboBox;
      private Label label2;

      /// <summary>
      /// filters is not checked and goes to the event reader unchanged.
      /// </summary>
      public PrintEventsDialog(IAlarmManager manager, IEventsSource eventSource, string projectItemFullName, IEventNotificationFilter[] filters)
      {
         // The item name must be non-empty because every print document built later is constructed
         // with it.
         Constraints.CheckNotNull(manager, "manager");
         Constraints.CheckNotNull(eventSource, "eventSource");
         Constraints.CheckNotNullOrEmpty(projectItemFullName, "projectItemFullName");

         m_manager = manager;
         m_eventsSource = eventSource;
         m_projectItemFullName = projectItemFullName;
         m_filters = filters;

         InitializeComponent();
         // Set after InitializeComponent, which assigns Icon = null and would clear an icon set
         // earlier.
         Icon = LR.GetIcon("PrintEventsSettings.ico");
      }

      #region Public members

      /// <summary>
      /// When saved layouts exist, the load handler replaces whatever was assigned here with the
      /// first layout.
      /// </summary>
      public EventsProtocolPrintOptions PrintOptions
      {
         get {
            return m_printOptions;
         }
         set {
            m_printOptions = value;
         }
      }
      /// <summary>
      /// Must be assigned before the dialog loads; OK writes the fetching type, count and both UTC
      /// times into this object.
      /// </summary>
      public EventSelectionSettings SelectionSettings
      {
         get {
            return m_selectionSettings;
         }
         set {
            m_selectionSettings = value;
         }
      }

      #endregion

      #region Overrides

      /// <summary>
      /// The print document is created in code rather than by the designer, so it is not in
      /// components and has to be disposed here.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing) {
            if (components != null) {
               components.Dispose();
            }
            if (m_printDocument != null) {
               m_printDocument.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      #endregion

      #region UI and Controls Event's Handlers

      /// <summary>
      /// The printer dialog changes only the current print document; selecting another layout
      /// discards the change unless OK has copied it into the options.
      /// </summary>
      private void printerSet_button_Click(object sender, EventArgs e)
      {
         PrintHelper.ShowPrinterSettingsDialog(m_printDocument, this);
      }

      private void pageSet_button_Click(object sender, EventArgs e)
      {
         PrintHelper.ShowPageSetupDialog(m_printDocument, this);
      }

      /// <summary>
      /// Events are read again on every preview, and GetEvents logs read failures and returns an
      /// empty list, so a failed read gives an empty preview.
      /// </summary>
      private void m_btnPrintPriview_Click(object sender, EventArgs e)
      {
         AcceptChanges();
         m_printDocument.EventsToPrint = GetEvents();
         PrintHelper.ShowPrintPreviewDialog(m_printDocument, this);
      }

      private void m_btnPrint_Click(object sender, EventArgs e)
      {
         AcceptChanges();
         try {
            m_printDocument.EventsToPrint = GetEvents();
            m_printDocument.Print();
         }
         catch (Exception ex) {
            // Failures while reading or printing are logged as a warning and not rethrown; the
            // Print button has no DialogResult, so the dialog stays open.
            Log.TraceWarning(Log.System, ex, null, true);
         }
      }

      /// <summary>
      /// The OK button's DialogResult closes the dialog only after this handler has returned, so
      /// every write below reaches the objects before the caller sees the result.
      /// </summary>
      private void m_btnOk_Click(object sender, EventArgs e)
      {
         AcceptChanges();
         // Printer and page settings exist only on the print document until OK copies them into
         // the options; Cancel skips this handler, so dialog changes to them are not kept there.
         m_printOptions.PrinterSettings = m_printDocument.PrinterSettings;
         m_printOptions.PageSettings = m_printDocument.DefaultPageSettings;

         // Selection settings are written only on OK; preview and print read the controls directly
         // instead.
         m_selectionSettings.FetchingType = FetchingType;
         m_selectionSettings.LastCount = (int) m_udLastCount.Value;
         m_selectionSettings.StartTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);
         m_selectionSettings.EndTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
      }

      private void PrintEventsDialog_Load(object sender, EventArgs e)
      {
         // Every saved layout is added to the combo box. Setting SelectedIndex raises
         // SelectedIndexChanged, which fills the controls and builds a print document before
         // InitControls runs.
         List<string> names = new List<string>(m_manager.EventsPrintSettings.Names());
         if (names.Count > 0) {
            foreach (string name in names) {
               EventsProtocolPrintOptions setting = (EventsProtocolPrintOptions) m_manager.EventsPrintSettings.GetSettings(name);
               // Each item is the options object itself, so the layout chosen in the combo box and
               // m_printOptions are the same instance.
               m_printOptionsComboBox.Items.Add(setting);
            }
            m_printOptionsComboBox.SelectedIndex = 0;
            m_printOptions = (EventsProtocolPrintOptions)m_printOptionsComboBox.SelectedItem;
         }
         // InitControls reads m_printOptions and m_selectionSettings without a null check, so with
         // no saved layouts the options must already have been set through PrintOptions, and
         // SelectionSettings must always be set before the dialog loads.
         InitControls();
      }

      /// <summary>
      /// Only the "last" and "date" buttons are wired; leaving either of them also raises its
      /// CheckedChanged, so moving to "all" or "in window" still refreshes which controls are
      /// enabled.
      /// </summary>
      private void m_rbLast_CheckedChanged(object sender, EventArgs e)
      {
         UpdateUI();
      }

      private void m_rbDate_CheckedChanged(object sender, EventArgs e)
      {
         UpdateUI();
      }

      private void m_printOptionsComboBoxSelectedIndexChanged(object sender, EventArgs e)
      {
         // The combo box uses DropDownList style, so a selection is always one of the added
         // options objects; the code below assumes it is not null.
         m_printOptions = (EventsProtocolPrintOptions)m_printOptionsComboBox.SelectedItem;

         m_isPrintPageNumber.Checked = m_printOptions.PrintPageNumbers;
         m_isPrintHeader.Checked = m_printOptions.PrintHeaderOnPages;
         _printingInGrayScale.Checked = m_printOptions.PrintInGrayScale;
         m_printingColumns.Initialize(m_printOptions.ColumnsSettings);

         // Each layout gets a new print document, so printer and page changes made before
         // switching layouts are not carried over.
         if (m_printDocument != null) {
            m_printDocument.Dispose();
         }
         // The new document holds the same options object, so later AcceptChanges calls reach it
         // without rebuilding the document.
         m_printDocument = new EventsProtocolPrintDocument(m_projectItemFullName, m_manager) {Options = m_printOptions};
         UpdateUI();
      }


      #endregion

      #region Private members

      /// <summary>
      /// Maps the checked radio button to a fetching type. The designer checks "in window" by
      /// default, so one button is normally checked; if none are, this throws.
      /// </summary>
      private EventFetchingType FetchingType
      {
         // The buttons share groupBox1, so at most one is checked and the order of these tests
         // does not matter.
         get {
            if (m_rbAll.Checked)
               return EventFetchingType.All;
            if (m_rbInWindow.Checked)
               return EventFetchingType.VisibleInWindow;
            if (m_rbLast.Checked)
               return EventFetchingType.Last;
            if (m_rbDate.Checked)
               return EventFetchingType.OnTimeInterval;
            throw new ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// Copies the check boxes and column editor into the selected options object. Preview, print
      /// and OK call this first, so the document, which holds the same options object, prints what
      /// is on screen.
      /// </summary>
      private void AcceptChanges()
      {
         m_printOptions.PrintPageNumbers = m_isPrintPageNumber.Checked;
         m_printOptions.PrintHeaderOnPages = m_isPrintHeader.Checked;
         m_printOptions.PrintInGrayScale = _printingInGrayScale.Checked;
         m_printOptions.ColumnsSettings = m_printingColumns.GetColumnSettings();
      }

      private static DateTime GetTime(DateTime date, DateTime time)
      {
         // Only the year, month and day of date and the hour, minute and second of time are used;
         // milliseconds are dropped. The result is read as local time and returned in UTC, so at
         // UTC+2, 10:30:00 local becomes 08:30:00 UTC.
         DateTime dateTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Local);
         return dateTime.ToUniversalTime();
      }

      private void InitControls()
      {
         // Repeats the layout handler's setup so the controls are also filled when no saved
         // layouts exist and that handler never ran.
         m_isPrintPageNumber.Checked = m_printOptions.PrintPageNumbers;
         m_isPrintHeader.Checked = m_printOptions.PrintHeaderOnPages;
         _printingInGrayScale.Checked = m_printOptions.PrintInGrayScale;
         m_printingColumns.Initialize(m_printOptions.ColumnsSettings);

         // A stored fetching type outside these four values leaves the designer default, "in
         // window", selected.
         switch (m_selectionSettings.FetchingType) {
            case EventFetchingType.All:
               m_rbAll.Checked = true;
               break;
            case EventFetchingType.VisibleInWindow:
               m_rbInWindow.Checked = true;
               break;
            case EventFetchingType.Last:
               m_rbLast.Checked = true;
               break;
            case EventFetchingType.OnTimeInterval:
               m_rbDate.Checked = true;
               break;
         }
         // NumericUpDown throws if LastCount is outside its range, whose maximum is 10000.
         m_udLastCount.Value = m_selectionSettings.LastCount;
         // Each stored time fills both its date picker and its time picker, since GetTime later
         // takes the date part from one and the clock part from the other.
         m_tpFirstDate.Value = m_selectionSettings.StartTime.ToLocalTime();
         m_tpFirstTime.Value = m_selectionSettings.StartTime.ToLocalTime();
         m_tpSecondDate.Value = m_selectionSettings.EndTime.ToLocalTime();
         m_tpSecondTime.Value = m_selectionSettings.EndTime.ToLocalTime();

         // A second document is built here after the one from the layout selection handler; only
         // the latest one is kept in m_printDocument.
         if (m_printDocument != null) {
            m_printDocument.Dispose();
         }
         m_printDocument = new EventsProtocolPrintDocument(m_projectItemFullName, m_manager) { Options = m_printOptions };
         UpdateUI();
      }

      /// <summary>
      /// Only the controls for the chosen mode are enabled: the count for "last" and the four
      /// pickers for the time range.
      /// </summary>
      private void UpdateUI()
      {
         // A disabled picker keeps its value, so the time range is still saved on OK even when
         // another mode is chosen.
         m_udLastCount.Enabled = m_rbLast.Checked;
         m_tpFirstDate.Enabled = m_rbDate.Checked;
         m_tpFirstTime.Enabled = m_rbDate.Checked;
         m_tpSecondDate.Enabled = m_rbDate.Checked;
         m_tpSecondTime.Enabled = m_rbDate.Checked;
      }

      /// <summary>
      /// Never throws for read or conversion failures: socket errors are logged wrapped in the
      /// connection-error message, other errors are logged as they are, and an empty list is
      /// returned, so preview and print continue with no events.
      /// </summary>
      private IList<UserEventForPrint> GetEvents()
      {
         try {
            IEventNotification[] events;
            // When no button is checked, FetchingType throws ArgumentOutOfRangeException; the
            // general catch below logs it and an empty list is returned.
            switch (FetchingType) {
               case EventFetchingType.All:
                  // "All" reads backwards from now to DateTime.MinValue with a count of 0; "Last"
                  // passes the same range with the spin box value as the count.
                  events = ReadEvents(DateTime.UtcNow, DateTime.MinValue, 0, true, false);
                  break;
               case EventFetchingType.OnTimeInterval:
                  // The two pickers per bound are merged by GetTime, so an interval of 2:00 to
                  // 3:00 local time reaches the reader as UTC values.
                  DateTime startTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);
                  DateTime endTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
                  // Both flags are set here, so the reader's boundary events are first included
                  // and then trimmed by ReadEvents.
                  events = ReadEvents(startTime, endTime, 0, true, true);
                  break;
               case EventFetchingType.Last:
                  events = ReadEvents(DateTime.UtcNow, DateTime.MinValue, (int)m_udLastCount.Value, true, false);
                  break;
               case EventFetchingType.VisibleInWindow:
                  // "In window" takes the source's current events as they are, without a reader,
                  // filters or bound trimming.
                  events = m_eventsSource.GetEvents();
                  break;
               default:
                  throw new ArgumentOutOfRangeException();
            }
            // Conversion uses the manager for each event, and its failures are caught and logged
            // like read failures.
            return AlarmHelperImpl.GetEventsForPrint(events, m_manager);
         }
         catch (SocketException se) {
            Log.TraceError(AlarmServiceLog.Trace, new Exception(Strings.ConnectionError, se), this);
         }
         catch (Exception oe) {
            Log.TraceError(AlarmServiceLog.Trace, oe, this);
         }
         return new List<UserEventForPrint>();
      }

      /// <summary>
      /// Arguments go to the reader unchanged, so for "all" and "last" the start is later than the
      /// end; the reader is opened per call and disposed by the using block, even when reading
      /// throws.
      /// </summary>
      private IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds,bool cutOffBounds)
      {
         List<IEventNotification> events = null;
         using (IEventSyncReader reader = m_manager.GetEventSyncReader()) {
            events = new List<IEventNotification>(reader.ReadEvents(startTime, endTime, count, includeBounds,
               m_filters));
            // With cutOffBounds, at most one event is trimmed at each end: the reader may return
            // the nearest event just outside the range, and only the first and last entries are
            // checked against it.
            if (cutOffBounds) {
               // Example: for a range of 02:00 to 03:00, a result of 01:59, 02:10, 02:50, 03:01
               // becomes 02:10, 02:50; a result of 01:58, 01:59, 02:10 keeps 01:59.
               if (events.Count > 0 && events[0].TimeStamp < startTime)
                  events.RemoveAt(0);
               if (events.Count > 0 && events[events.Count - 1].TimeStamp > endTime)
                  events.RemoveAt(events.Count - 1);
            }
         }
         // Returns an empty array when the reader yields nothing or when trimming removes every
         // entry.
         return events.ToArray();
      }

      #endregion

      #region Windows Form Designer generated code

      /// <summary>
      /// Text, positions and sizes come from the form's resource file through ApplyResources.
      /// m_udLastCount starts at 100, has a maximum of 10000 and keeps the NumericUpDown minimum of
      /// 0. m_rbInWindow starts checked. Cancel has no Click handler and closes the dialog only
      /// through its DialogResult.
      /// </summary>
      private void InitializeComponent()
      {
         ComponentResourceManager resources = new ComponentResourceManager(typeof(PrintEventsDialog));
         this.m_isPrintHeader = new CheckBox();
         this.m_isPrintPageNumber = new CheckBox();
         this.groupBox1 = new GroupBox();
         this.m_tpSecondTime = new DateTimePicker();
         this.m_tpFirstTime = new DateTimePicker();
         this.m_tpSecondDate = new DateTimePicker();
         this.label1 = new Label();
         this.m_tpFirstDate = new DateTimePicker();
         this.m_udLastCount = new NumericUpDown();
         this.m_rbDate = new RadioButton();
         this.m_rbLast = new RadioButton();
         this.m_rbAll = new RadioButton();
         this.m_rbInWindow = new RadioButton();
         this.m_btnCancel = new Button();
         this.m_btnOk = new Button();
         this.m_btnPageSettings = new Button();
         this.m_btnPrinterSettings = new Button();
         this.groupBox2 = new GroupBox();
         this._printingInGrayScale = new CheckBox();
         this.m_btnPrintPriview = new Button();
         this.m_btnPrint = new Button();
         this.m_printOptionsComboBox = new ComboBox();
         this.label2 = new Label();
         this.m_printingColumns = new ColumnsSettingsEditorControl();
         this.groupBox1.SuspendLayout();
         ((ISupportInitialize)(this.m_udLastCount)).BeginInit();
         this.groupBox2.SuspendLayout();
         this.SuspendLayout();
         // 
         // m_isPrintHeader
         // 
         this.m_isPrintHeader.AccessibleDescription = null;
         this.m_isPrintHeader.AccessibleName = null;
         resources.ApplyResources(this.m_isPrintHeader, "m_isPrintHeader");
         this.m_isPrintHeader.BackgroundImage = null;
         this.m_isPrintHeader.Font = null;
         this.m_isPrintHeader.Name = "m_isPrintHeader";
         this.m_isPrintHeader.UseVisualStyleBackColor = true;
         // 
         // m_isPrintPageNumber
         // 
         this.m_isPrintPageNumber.AccessibleDescription = null;
         this.m_isPrintPageNumber.AccessibleName = null;
         resources.ApplyResources(this.m_isPrintPageNumber, "m_isPrintPageNumber");
         this.m_isPrintPageNumber.BackgroundImage = null;
         this.m_isPrintPageNumber.Font = null;
         this.m_isPrintPageNumber.Name = "m_isPrintPageNumber";
         this.m_isPrintPageNumber.UseVisualStyleBackColor = true;
         // 
         // groupBox1
         // 
         this.groupBox1.AccessibleDescription = null;
         this.groupBox1.AccessibleName = null;
         resources.ApplyResources(this.groupBox1, "groupBox1");
         this.groupBox1.BackgroundImage = null;
         this.groupBox1.Controls.Add(this.m_tpSecondTime);
         this.groupBox1.Controls.Add(this.m_tpFirstTime);
         this.groupBox1.Controls.Add(this.m_tpSecondDate);
         this.groupBox1.Controls.Add(this.label1);
         this.groupBox1.Controls.Add(this.m_tpFirstDate);
         this.groupBox1.Controls.Add(this.m_udLastCount);
         this.groupBox1.Controls.Add(this.m_rbDate);
         this.groupBox1.Controls.Add(this.m_rbLast);
         this.groupBox1.Controls.Add(this.m_rbAll);
         this.groupBox1.Controls.Add(this.m_rbInWindow);
         this.groupBox1.Font = null;
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.TabStop = false;
         // 
         // m_tpSecondTime
         // 
         this.m_tpSecondTime.AccessibleDescription = null;
         this.m_tpSecondTime.AccessibleName = null;
         resources.ApplyResources(this.m_tpSecondTime, "m_tpSecondTime");
         this.m_tpSecondTime.BackgroundImage = null;
         this.m_tpSecondTime.CalendarFont = null;
         this.m_tpSecondTime.CustomFormat = null;
         this.m_tpSecondTime.Font = null;
         this.m_tpSecondTime.Format = DateTimePickerFormat.Time;
         this.m_tpSecondTime.Name = "m_tpSecondTime";
         this.m_tpSecondTime.ShowUpDown = true;
         // 
         // m_tpFirstTime
         // 
         this.m_tpFirstTime.AccessibleDescription = null;
         this.m_tpFirstTime.AccessibleName = null;
         resources.ApplyResources(this.m_tpFirstTime, "m_tpFirstTime");
         this.m_tpFirstTime.BackgroundImage = null;
         this.m_tpFirstTime.CalendarFont = null;
         this.m_tpFirstTime.CustomFormat = null;
         this.m_tpFirstTime.Font = null;
         this.m_tpFirstTime.Format = DateTimePickerFormat.Time;
         this.m_tpFirstTime.Name = "m_tpFirstTime";
         this.m_tpFirstTime.ShowUpDown = true;
         // 
         // m_tpSecondDate
         // 
         this.m_tpSecondDate.AccessibleDescription = null;
         this.m_tpSecondDate.AccessibleName = null;
         resources.ApplyResources(this.m_tpSecondDate, "m_tpSecondDate");
         this.m_tpSecondDate.BackgroundImage = null;
         this.m_tpSecondDate.CalendarFont = null;
         this.m_tpSecondDate.CustomFormat = null;
         this.m_tpSecondDate.Font = null;
         this.m_tpSecondDate.Name = "m_tpSecondDate";
         // 
         // label1
         // 
         this.label1.AccessibleDescription = null;
         this.label1.AccessibleName = null;
         resources.ApplyResources(this.label1, "label1");
         this.label1.Font = null;
         this.label1.Name = "label1";
         // 
         // m_tpFirstDate
         // 
         this.m_tpFirstDate.AccessibleDescription = null;
         this.m_tpFirstDate.AccessibleName = null;
         resources.ApplyResources(this.m_tpFirstDate, "m_tpFirstDate");
         this.m_tpFirstDate.BackgroundImage = null;
         this.m_tpFirstDate.CalendarFont = null;
         this.m_tpFirstDate.CustomFormat = null;
         this.m_tpFirstDate.Font = null;
         this.m_tpFirstDate.Name = "m_tpFirstDate";
         // 
         // m_udLastCount
         // 
         this.m_udLastCount.AccessibleDescription = null;
         this.m_udLastCount.AccessibleName = null;
         resources.ApplyResources(this.m_udLastCount, "m_udLastCount");
         this.m_udLastCount.Font = null;
         this.m_udLastCount.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
         this.m_udLastCount.Name = "m_udLastCount";
         this.m_udLastCount.Value = new decimal(new int[] { 100, 0, 0, 0 });
         // 
         // m_rbDate
         // 
         this.m_rbDate.AccessibleDescription = null;
         this.m_rbDate.AccessibleName = null;
         resources.ApplyResources(this.m_rbDate, "m_rbDate");
         this.m_rbDate.BackgroundImage = null;
         this.m_rbDate.Font = null;
         this.m_rbDate.Name = "m_rbDate";
         this.m_rbDate.TabStop = true;
         this.m_rbDate.UseVisualStyleBackColor = true;
         this.m_rbDate.CheckedChanged += new EventHandler(this.m_rbDate_CheckedChanged);
         // 
         // m_rbLast
         // 
         this.m_rbLast.AccessibleDescription = null;
         this.m_rbLast.AccessibleName = null;
         resources.ApplyResources(this.m_rbLast, "m_rbLast");
         this.m_rbLast.BackgroundImage = null;
         this.m_rbLast.Font = null;
         this.m_rbLast.Name = "m_rbLast";
         this.m_rbLast.TabStop = true;
         this.m_rbLast.UseVisualStyleBackColor = true;
         this.m_rbLast.CheckedChanged += new EventHandler(this.m_rbLast_CheckedChanged);
         // 
         // m_rbAll
         // 
         this.m_rbAll.AccessibleDescription = null;
         this.m_rbAll.AccessibleName = null;
         resources.ApplyResources(this.m_rbAll, "m_rbAll");
         this.m_rbAll.BackgroundImage = null;
         this.m_rbAll.Font = null;
         this.m_rbAll.Name = "m_rbAll";
         this.m_rbAll.TabStop = true;
         this.m_rbAll.UseVisualStyleBackColor = true;
         // 
         // m_rbInWindow
         // 
         this.m_rbInWindow.AccessibleDescription = null;
         this.m_rbInWindow.AccessibleName = null;
         resources.ApplyResources(this.m_rbInWindow, "m_rbInWindow");
         this.m_rbInWindow.BackgroundImage = null;
         this.m_rbInWindow.Checked = true;
         this.m_rbInWindow.Font = null;
         this.m_rbInWindow.Name = "m_rbInWindow";
         this.m_rbInWindow.TabStop = true;
         this.m_rbInWindow.UseVisualStyleBackColor = true;
         // 
         // m_btnCancel
         // 
         this.m_btnCancel.AccessibleDescription = null;
         this.m_btnCancel.AccessibleName = null;
         resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
         this.m_btnCancel.BackgroundImage = null;
         this.m_btnCancel.DialogResult = DialogResult.Cancel;
         this.m_btnCancel.Font = null;
         this.m_btnCancel.Name = "m_btnCancel";
         this.m_btnCancel.UseVisualStyleBackColor = true;
         // 
         // m_btnOk
         // 
         this.m_btnOk.AccessibleDescription = null;
         this.m_btnOk.AccessibleName = null;
         resources.ApplyResources(this.m_btnOk, "m_btnOk");
         this.m_btnOk.BackgroundImage = null;
         this.m_btnOk.DialogResult = DialogResult.OK;
         this.m_btnOk.Font = null;
         this.m_btnOk.Name = "m_btnOk";
         this.m_btnOk.UseVisualStyleBackColor = true;
         this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
         // 
         // m_btnPageSettings
         // 
         this.m_btnPageSettings.AccessibleDescription = null;
         this.m_btnPageSettings.AccessibleName = null;
         resources.ApplyResources(this.m_btnPageSettings, "m_btnPageSettings");
         this.m_btnPageSettings.BackgroundImage = null;
         this.m_btnPageSettings.Font = null;
         this.m_btnPageSettings.Name = "m_btnPageSettings";
         this.m_btnPageSettings.UseVisualStyleBackColor = true;
         this.m_btnPageSettings.Click += new EventHandler(this.pageSet_button_Click);
         // 
         // m_btnPrinterSettings
         // 
         this.m_btnPrinterSettings.AccessibleDescription = null;
         this.m_btnPrinterSettings.AccessibleName = null;
         resources.ApplyResources(this.m_btnPrinterSettings, "m_btnPrinterSettings");
         this.m_btnPrinterSettings.BackgroundImage = null;
         this.m_btnPrinterSettings.Font = null;
         this.m_btnPrinterSettings.Name = "m_btnPrinterSettings";
         this.m_btnPrinterSettings.UseVisualStyleBackColor = true;
         this.m_btnPrinterSettings.Click += new EventHandler(this.printerSet_button_Click);
         // 
         // groupBox2
         // 
         this.groupBox2.AccessibleDescription = null;
         this.groupBox2.AccessibleName = null;
         resources.ApplyResources(this.groupBox2, "groupBox2");
         this.groupBox2.BackgroundImage = null;
         this.groupBox2.Controls.Add(this.m_printingColumns);
         this.groupBox2.Controls.Add(this._printingInGrayScale);
         this.groupBox2.Controls.Add(this.m_isPrintHeader);
         this.groupBox2.Controls.Add(this.m_isPrintPageNumber);
         this.groupBox2.Font = null;
         this.groupBox2.Name = "groupBox2";
         this.groupBox2.TabStop = false;
         // 
         // _printingInGrayScale
         // 
         this._printingInGrayScale.AccessibleDescription = null;
         this._printingInGrayScale.AccessibleName = null;
         resources.ApplyResources(this._printingInGrayScale, "_printingInGrayScale");
         this._printingInGrayScale.BackgroundImage = null;
         this._printingInGrayScale.Font = null;
         this._printingInGrayScale.Name = "_printingInGrayScale";
         this._printingInGrayScale.UseVisualStyleBackColor = true;
         // 
         // m_btnPrintPriview
         // 
         this.m_btnPrintPriview.AccessibleDescription = null;
         this.m_btnPrintPriview.AccessibleName = null;
         resources.ApplyResources(this.m_btnPrintPriview, "m_btnPrintPriview");
         this.m_btnPrintPriview.BackgroundImage = null;
         this.m_btnPrintPriview.Font = null;
         this.m_btnPrintPriview.Name = "m_btnPrintPriview";
         this.m_btnPrintPriview.UseVisualStyleBackColor = true;
         this.m_btnPrintPriview.Click += new EventHandler(this.m_btnPrintPriview_Click);
         // 
         // m_btnPrint
         // 
         this.m_btnPrint.AccessibleDescription = null;
         this.m_btnPrint.AccessibleName = null;
         resources.ApplyResources(this.m_btnPrint, "m_btnPrint");
         this.m_btnPrint.BackgroundImage = null;
         this.m_btnPrint.Font = null;
         this.m_btnPrint.Name = "m_btnPrint";
         this.m_btnPrint.UseVisualStyleBackColor = true;
         this.m_btnPrint.Click += new EventHandler(this.m_btnPrint_Click);
         // 
         // m_printOptionsComboBox
         // 
         this.m_printOptionsComboBox.AccessibleDescription = null;
         this.m_printOptionsComboBox.AccessibleName = null;
         resources.ApplyResources(this.m_printOptionsComboBox, "m_printOptionsComboBox");
         this.m_printOptionsComboBox.BackgroundImage = null;
         this.m_printOptionsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
         this.m_printOptionsComboBox.Font = null;
         this.m_printOptionsComboBox.FormattingEnabled = true;
         this.m_printOptionsComboBox.Name = "m_printOptionsComboBox";
         this.m_printOptionsComboBox.SelectedIndexChanged += new EventHandler(this.m_printOptionsComboBoxSelectedIndexChanged);
         // 
         // label2
         // 
         this.label2.AccessibleDescription = null;
         this.label2.AccessibleName = null;
         resources.ApplyResources(this.label2, "label2");
         this.label2.Font = null;
         this.label2.Name = "label2";
         // 
         // m_printingColumns
         // 
         this.m_printingColumns.AccessibleDescription = null;
         this.m_printingColumns.AccessibleName = null;
         resources.ApplyResources(this.m_printingColumns, "m_printingColumns");
         this.m_printingColumns.BackgroundImage = null;
         this.m_printingColumns.Font = null;
         this.m_printingColumns.Name = "m_printingColumns";
         // 
         // PrintEventsDialog
         // 
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = AutoScaleMode.Font;
         this.BackgroundImage = null;
         this.Controls.Add(this.label2);
         this.Controls.Add(this.m_printOptionsComboBox);
         this.Controls.Add(this.m_btnPrint);
         this.Controls.Add(this.m_btnPrintPriview);
         this.Controls.Add(this.groupBox2);
         this.Controls.Add(this.groupBox1);
         this.Controls.Add(this.m_btnCancel);
         this.Controls.Add(this.m_btnOk);
         this.Controls.Add(this.m_btnPageSettings);
         this.Controls.Add(this.m_btnPrinterSettings);
         this.Font = null;
         this.Icon = null;
         this.MinimizeBox = false;
         this.Name = "PrintEventsDialog";
         this.ShowInTaskbar = false;
         this.Load += new EventHandler(this.PrintEventsDialog_Load);
         this.groupBox1.ResumeLayout(false);
         this.groupBox1.PerformLayout();
         ((ISupportInitialize)(this.m_udLastCount)).EndInit();
         this.groupBox2.ResumeLayout(false);
         this.groupBox2.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion
   }
}
