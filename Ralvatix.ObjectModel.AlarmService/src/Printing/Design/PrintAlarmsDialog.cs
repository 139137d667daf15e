/*
 * Shows a modal form where the user edits alarm-log print options and picks which alarm events to
 * print, then previews or prints them. The caller sets PrintOptions and SelectionSettings before
 * showing it. On Load, InitControls copies both into the controls and creates an
 * AlarmsPrintDocument that shares the same options object. Preview and Print copy checkbox and
 * column state into that object through AcceptChanges, fetch events through GetEvents for the
 * checked radio button, and hand them to the document. OK copies the controls and the document's
 * printer and page settings back into both settings objects, which the caller reads after the form
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Printing.Design
{
  /// <summary>
  /// Holds the printing state in three fields: the caller's options and selection objects, and the
  /// print document made on Load, which refers to the same options object.
  /// </summary>
  internal class PrintAlarmsDialog : Form
  {
    private AlarmsPrintDocument m_printDocument;
    /// <summary>
    /// This is the caller's own object, changed in place by AcceptChanges. A preview or print
    /// followed by Cancel therefore still leaves the checkbox and column edits in it.
    /// </summary>
    private EventsProtocolPrintOptions m_printOptions;
    /// <summary>
    /// Written only by the OK handler. Preview and print read the selection controls directly, not
    /// this object.
    /// </summary>
    private EventSelectionSettings m_selectionSettings;
    private readonly string m_projectItemFullName;
    /// <summary>
    /// Supplies the rows for the in-window option directly and is passed to the reader for every
    /// other option.
    /// </summary>
    private readonly IAlarmsLogSource m_eventsSource;
    private readonly IAlarmManager m_manager;
    private readonly IEventNotificationFilter[] m_filters;

    /// <summary>
    /// Shared by the help provider set up in the constructor and by the help button.
    /// </summary>
    private const string HelpTopic = "AlarmsJournalPrint";

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox m_isPrintHeader;
    private System.Windows.Forms.CheckBox m_isPrintPageNumber;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button m_btnCancel;
    private System.Windows.Forms.Button m_btnOk;
    private System.Windows.Forms.Button m_btnPageSettings;
    private System.Windows.Forms.Button m_btnPrinterSettings;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Button m_btnPrintPriview;
    private System.Windows.Forms.Button m_btnPrint;
    private System.Windows.Forms.RadioButton m_rbDate;
    private System.Windows.Forms.RadioButton m_rbLast;
    private System.Windows.Forms.RadioButton m_rbAll;
    private System.Windows.Forms.RadioButton m_rbInWindow;
    private System.Windows.Forms.DateTimePicker m_tpSecondDate;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.DateTimePicker m_tpFirstDate;
    private System.Windows.Forms.NumericUpDown m_udLastCount;
    private System.Windows.Forms.DateTimePicker m_tpSecondTime;
    private System.Windows.Forms.DateTimePicker m_tpFirstTime;
    private ColumnsSettingsEditorControl m_printingColumns;
    private CheckBox _printingInGrayScale;
    private Button _helpButton;
    private HelpProvider helpProvider1;

    /// <summary>
    /// The Constraints checks fail before any control is built unless manager and eventSource are
    /// non-null and projectItemFullName is non-empty. Filters is stored as given.
    /// </summary>
    public PrintAlarmsDialog(
      IAlarmManager manager,
      IAlarmsLogSource eventSource,
      string projectItemFullName,
      IEventNotificationFilter[] filters)
    {
      Constraints.CheckNotNull(manager, nameof (manager));
      Constraints.CheckNotNull(eventSource, nameof (eventSource));
      Constraints.CheckNotNullOrEmpty(projectItemFullName, nameof (projectItemFullName));

      m_manager = manager;
      m_eventsSource = eventSource;
      m_projectItemFullName = projectItemFullName;
      m_filters = filters;

      // helpProvider1 is created inside InitializeComponent, so this must run before the provider
      // is passed on below.
      InitializeComponent();
      Icon = LR.GetIcon("PrintEventsSettings.ico");
      HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopic);
    }

    /// <summary>
    /// Returns the same object the caller assigned, which the dialog edits in place rather than
    /// copying.
    /// </summary>
    public EventsProtocolPrintOptions PrintOptions
    {
      get { return m_printOptions; }
      set { m_printOptions = value; }
    }

    public EventSelectionSettings SelectionSettings
    {
      get { return m_selectionSettings; }
      set { m_selectionSettings = value; }
    }

    /// <summary>
    /// The designer checks the in-window option and the buttons share a group, so one is always
    /// checked and the throw is not reached in normal use.
    /// </summary>
    private EventFetchingType FetchingType
    {
      get
      {
        // Checked in the order All, in-window, Last, Date, and the first checked button decides
        // the result.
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

    protected override void Dispose(bool disposing)
    {
      // Managed resources are released only on an explicit Dispose, not from the finalizer path.
      if (disposing)
      {
        if (components != null)
          components.Dispose();

        // The print document is owned by this form and is null if Load never ran.
        if (m_printDocument != null)
          m_printDocument.Dispose();
      }
      base.Dispose(disposing);
    }

    private void printerSet_button_Click(object sender, EventArgs e)
    {
      // Changes the document's printer settings directly. They reach PrintOptions only when OK
      // copies them back.
      PrintHelper.ShowPrinterSettingsDialog(m_printDocument, this);
    }

    private void pageSet_button_Click(object sender, EventArgs e)
    {
      // Changes the document's default page settings, which OK later copies into PrintOptions.
      PrintHelper.ShowPageSetupDialog(m_printDocument, this);
    }

    private void m_btnPrintPriview_Click(object sender, EventArgs e)
    {
      // The document holds this same options object, so the checkbox and column state must be
      // copied into it before preview shows it.
      AcceptChanges();
      // Every fetched item must be a concrete AlarmLogItem, or Cast throws here, outside any
      // handler.
      m_printDocument.EventsToPrint = GetEvents().Cast<AlarmLogItem>().ToList();
      PrintHelper.ShowPrintPreviewDialog(m_printDocument, this);
    }

    private void m_btnPrint_Click(object sender, EventArgs e)
    {
      // Print failures are only logged as a warning and the dialog stays open.
      AcceptChanges();
      // Fetching and casting sit inside the try here, unlike preview, so an item that is not an
      // AlarmLogItem is logged instead of thrown.
      try
      {
        m_printDocument.EventsToPrint = GetEvents().Cast<AlarmLogItem>().ToList();
        // Uses the document's current printer and page settings, including setup-button changes
        // that OK has not yet saved.
        m_printDocument.Print();
      }
      catch (Exception ex)
      {
        Log.TraceWarning(Log.System, ex, (IWin32Window) null, true);
      }
    }

    /// <summary>
    /// The button's DialogResult is OK, so the form closes after this handler and the caller reads
    /// the updated PrintOptions and SelectionSettings.
    /// </summary>
    private void m_btnOk_Click(object sender, EventArgs e)
    {
      // The button closes the form, so this is the last point where the control values can be
      // read.
      AcceptChanges();

      // Printer and page choices made through the setup buttons live on the document, so they are
      // copied back here to persist.
      m_printOptions.PrinterSettings = m_printDocument.PrinterSettings;
      m_printOptions.PageSettings = m_printDocument.DefaultPageSettings;

      // The fetching type, count and both times are all saved, even when the chosen option uses
      // none of them.
      m_selectionSettings.FetchingType = FetchingType;
      // The up-down is limited to 0..10000 in the designer, so the cast to int cannot overflow.
      m_selectionSettings.LastCount = (int)m_udLastCount.Value;
      // GetEvents combines the pickers the same way, so the saved bounds match what preview and
      // print used.
      m_selectionSettings.StartTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);
      m_selectionSettings.EndTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
    }

    private void PrintEventsDialog_Load(object sender, EventArgs e)
    {
      // Because setup waits for Load, PrintOptions and SelectionSettings can be assigned between
      // construction and showing the form.
      InitControls();
    }

    private void m_rbLast_CheckedChanged(object sender, EventArgs e)
    {
      UpdateUI();
    }

    private void m_rbDate_CheckedChanged(object sender, EventArgs e)
    {
      UpdateUI();
    }

    /// <summary>
    /// Copies only the print-option controls. The selection controls are read live by GetEvents and
    /// saved only on OK.
    /// </summary>
    private void AcceptChanges()
    {
      m_printOptions.PrintPageNumbers = m_isPrintPageNumber.Checked;
      m_printOptions.PrintHeaderOnPages = m_isPrintHeader.Checked;
      m_printOptions.PrintInGrayScale = _printingInGrayScale.Checked;
      m_printOptions.ColumnsSettings = m_printingColumns.GetColumnSettings();
    }

    /// <summary>
    /// Takes only the calendar day from the date picker and only the clock time from the time
    /// picker. For example, day 15 from the date picker and 08:30:45.250 from the time picker give
    /// day 15 at 08:30:45. Milliseconds are dropped.
    /// </summary>
    private static DateTime GetTime(DateTime date, DateTime time)
    {
      // The result is always marked Local, whatever Kind the pickers report.
      return new DateTime(date.Year, date.Month, date.Day,
                          time.Hour, time.Minute, time.Second, DateTimeKind.Local);
    }

    /// <summary>
    /// Runs on Load. PrintOptions and SelectionSettings must be set before the dialog is shown, or
    /// this dereferences null.
    /// </summary>
    private void InitControls()
    {
      m_isPrintPageNumber.Checked = m_printOptions.PrintPageNumbers;
      m_isPrintHeader.Checked = m_printOptions.PrintHeaderOnPages;
      _printingInGrayScale.Checked = m_printOptions.PrintInGrayScale;

      // Loads the current column settings into the editor in alarm-log print mode. AcceptChanges
      // reads them back through GetColumnSettings.
      m_printingColumns.Initialize(m_printOptions.ColumnsSettings,
                                   new ColumnSettingsEditorControlContext
                                   {
                                     CreationMode = CreationModes.PrintAlarmLog
                                   });

      // An unknown fetching type leaves the designer default, the in-window option, checked.
      switch (m_selectionSettings.FetchingType)
      {
        case EventFetchingType.All:
          {
            m_rbAll.Checked = true;
            break;
          }
        case EventFetchingType.VisibleInWindow:
          {
            m_rbInWindow.Checked = true;
            break;
          }
        case EventFetchingType.Last:
          {
            m_rbLast.Checked = true;
            break;
          }
        case EventFetchingType.OnTimeInterval:
          {
            m_rbDate.Checked = true;
            break;
          }
      }

      // NumericUpDown and DateTimePicker throw if a stored value lies outside their
      // Minimum/Maximum or MinDate/MaxDate.
      m_udLastCount.Value = m_selectionSettings.LastCount;
      // Each picker of a pair gets the full stored value. The time pickers show only the clock
      // part because of their Time format, and GetTime later takes back only the part each picker
      // is meant for.
      m_tpFirstDate.Value = m_selectionSettings.StartTime;
      m_tpFirstTime.Value = m_selectionSettings.StartTime;
      m_tpSecondDate.Value = m_selectionSettings.EndTime;
      m_tpSecondTime.Value = m_selectionSettings.EndTime;

      // The document is created here, so the print and setup buttons rely on Load having run, and
      // Dispose must allow for it still being null.
      m_printDocument = new AlarmsPrintDocument(m_projectItemFullName, m_manager) { Options = m_printOptions };

      // Needed because the switch above fires the Last and Date handlers only when their state
      // changes. For the in-window default, no handler runs.
      UpdateUI();
    }

    /// <summary>
    /// Wired only to the Last and Date buttons. Because they share one group, switching to any
    /// option changes the checked state of one of these two.
    /// </summary>
    private void UpdateUI()
    {
      // Only the inputs for the checked option are enabled. With All or in-window checked, all
      // five are disabled.
      m_udLastCount.Enabled = m_rbLast.Checked;
      m_tpFirstDate.Enabled = m_rbDate.Checked;
      m_tpFirstTime.Enabled = m_rbDate.Checked;
      m_tpSecondDate.Enabled = m_rbDate.Checked;
      m_tpSecondTime.Enabled = m_rbDate.Checked;
    }

    /// <summary>
    /// Any failure is logged and an empty list is returned, so preview and print then go ahead with
    /// no rows rather than stopping.
    /// </summary>
    private IList<IAlarmLogItem> GetEvents()
    {
      try
      {
        IAlarmLogItem[] alarms;
        // An unexpected value here, or one thrown by FetchingType itself, is caught below and
        // turns into an empty list.
        switch (FetchingType)
        {
          case EventFetchingType.All:
            {
              // Reads from the earliest DateTime up to the current UTC time with a count of 0.
              // Every reader call passes true and false for the two bound flags.
              alarms = GetAlarms(DateTime.MinValue, DateTime.UtcNow, 0, true, false);
              break;
            }
          case EventFetchingType.OnTimeInterval:
            {
              DateTime startTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);
              DateTime endTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
              // A start later than the end is passed on unchanged.
              alarms = GetAlarms(startTime, endTime, 0, true, false);
              break;
            }
          case EventFetchingType.Last:
            {
              // Reads up to the current local time and passes the up-down value, between 0 and
              // 10000, as the count.
              alarms = GetAlarms(DateTime.MinValue, DateTime.Now, (int)m_udLastCount.Value, true, false);
              break;
            }
          case EventFetchingType.VisibleInWindow:
            {
              // Items from the window that are not IAlarmLogItem are skipped rather than failing
              // the cast.
              alarms = m_eventsSource.GetAlarms()
                                     .OfType<IAlarmLogItem>()
                                     .ToArray();
              break;
            }
          default:
            throw new ArgumentOutOfRangeException();
        }

        return alarms;
      }
      catch (SocketException ex)
      {
        // A socket failure is wrapped with the connection-error text, and other exceptions are
        // logged as thrown.
        Log.TraceError(AlarmServiceLog.Trace, new Exception(Strings.ConnectionError, ex), this);
      }
      catch (Exception ex)
      {
        Log.TraceError(AlarmServiceLog.Trace, ex, this);
      }

      return new List<IAlarmLogItem>();
    }

    /// <summary>
    /// Passes its arguments through to GetAlarmsHelper.ReadAlarms and keeps only items implementing
    /// IAlarmLogItem. The button handlers still need each item to be an AlarmLogItem for their
    /// cast.
    /// </summary>
    private IAlarmLogItem[] GetAlarms(DateTime startTime, DateTime endTime, int count, bool includeBounds,
                                      bool cutOffBounds)
    {
      // These checks are on value types, so only the m_manager check can fail.
      Constraints.CheckNotNull(startTime, "startTime");
      Constraints.CheckNotNull(endTime, "endTime");
      Constraints.CheckNotNull(m_manager, "m_manager");

      return GetAlarmsHelper.ReadAlarms(m_eventsSource, m_manager, startTime, endTime, count, includeBounds, cutOffBounds)
                            .OfType<IAlarmLogItem>()
                            .ToArray();
    }

    private void _helpButton_Click(object sender, EventArgs e)
    {
      // Opens the same topic that the constructor gives the help provider.
      HelpUtilities.ShowTopic(this, HelpTopic);
    }

    /// <summary>
    /// Designer layout, with text and positions taken from the form's resources. The in-window
    /// button starts checked, and the count box starts at 100 with a maximum of 10000 inside
    /// BeginInit and EndInit. Only the Last and Date buttons call UpdateUI. OK and Cancel carry
    /// their DialogResult, and Load is wired to PrintEventsDialog_Load.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintAlarmsDialog));
      this.m_isPrintHeader = new System.Windows.Forms.CheckBox();
      this.m_isPrintPageNumber = new System.Windows.Forms.CheckBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.m_tpSecondTime = new System.Windows.Forms.DateTimePicker();
      this.m_tpFirstTime = new System.Windows.Forms.DateTimePicker();
      this.m_tpSecondDate = new System.Windows.Forms.DateTimePicker();
      this.label1 = new System.Windows.Forms.Label();
      this.m_tpFirstDate = new System.Windows.Forms.DateTimePicker();
      this.m_udLastCount = new System.Windows.Forms.NumericUpDown();
      this.m_rbDate = new System.Windows.Forms.RadioButton();
      this.m_rbLast = new System.Windows.Forms.RadioButton();
      this.m_rbAll = new System.Windows.Forms.RadioButton();
      this.m_rbInWindow = new System.Windows.Forms.RadioButton();
      this.m_btnCancel = new System.Windows.Forms.Button();
      this.m_btnOk = new System.Windows.Forms.Button();
      this.m_btnPageSettings = new System.Windows.Forms.Button();
      this.m_btnPrinterSettings = new System.Windows.Forms.Button();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.m_printingColumns = new Ralvatix.ObjectModel.AlarmService.Printing.Design.ColumnsSettingsEditorControl();
      this._printingInGrayScale = new System.Windows.Forms.CheckBox();
      this.m_btnPrintPriview = new System.Windows.Forms.Button();
      this.m_btnPrint = new System.Windows.Forms.Button();
      this._helpButton = new System.Windows.Forms.Button();
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_udLastCount)).BeginInit();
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
      this.helpProvider1.SetHelpKeyword(this.m_isPrintHeader, null);
      this.helpProvider1.SetHelpNavigator(this.m_isPrintHeader, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_isPrintHeader.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_isPrintHeader, null);
      this.m_isPrintHeader.Name = "m_isPrintHeader";
      this.helpProvider1.SetShowHelp(this.m_isPrintHeader, ((bool)(resources.GetObject("m_isPrintHeader.ShowHelp"))));
      this.m_isPrintHeader.UseVisualStyleBackColor = true;
      // 
      // m_isPrintPageNumber
      // 
      this.m_isPrintPageNumber.AccessibleDescription = null;
      this.m_isPrintPageNumber.AccessibleName = null;
      resources.ApplyResources(this.m_isPrintPageNumber, "m_isPrintPageNumber");
      this.m_isPrintPageNumber.BackgroundImage = null;
      this.m_isPrintPageNumber.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_isPrintPageNumber, null);
      this.helpProvider1.SetHelpNavigator(this.m_isPrintPageNumber, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_isPrintPageNumber.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_isPrintPageNumber, null);
      this.m_isPrintPageNumber.Name = "m_isPrintPageNumber";
      this.helpProvider1.SetShowHelp(this.m_isPrintPageNumber, ((bool)(resources.GetObject("m_isPrintPageNumber.ShowHelp"))));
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
      this.helpProvider1.SetHelpKeyword(this.groupBox1, null);
      this.helpProvider1.SetHelpNavigator(this.groupBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox1.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.groupBox1, null);
      this.groupBox1.Name = "groupBox1";
      this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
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
      this.m_tpSecondTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
      this.helpProvider1.SetHelpKeyword(this.m_tpSecondTime, null);
      this.helpProvider1.SetHelpNavigator(this.m_tpSecondTime, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpSecondTime.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_tpSecondTime, null);
      this.m_tpSecondTime.Name = "m_tpSecondTime";
      this.helpProvider1.SetShowHelp(this.m_tpSecondTime, ((bool)(resources.GetObject("m_tpSecondTime.ShowHelp"))));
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
      this.m_tpFirstTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
      this.helpProvider1.SetHelpKeyword(this.m_tpFirstTime, null);
      this.helpProvider1.SetHelpNavigator(this.m_tpFirstTime, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpFirstTime.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_tpFirstTime, null);
      this.m_tpFirstTime.Name = "m_tpFirstTime";
      this.helpProvider1.SetShowHelp(this.m_tpFirstTime, ((bool)(resources.GetObject("m_tpFirstTime.ShowHelp"))));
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
      this.helpProvider1.SetHelpKeyword(this.m_tpSecondDate, null);
      this.helpProvider1.SetHelpNavigator(this.m_tpSecondDate, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpSecondDate.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_tpSecondDate, null);
      this.m_tpSecondDate.Name = "m_tpSecondDate";
      this.helpProvider1.SetShowHelp(this.m_tpSecondDate, ((bool)(resources.GetObject("m_tpSecondDate.ShowHelp"))));
      // 
      // label1
      // 
      this.label1.AccessibleDescription = null;
      this.label1.AccessibleName = null;
      resources.ApplyResources(this.label1, "label1");
      this.label1.Font = null;
      this.helpProvider1.SetHelpKeyword(this.label1, null);
      this.helpProvider1.SetHelpNavigator(this.label1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label1.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.label1, null);
      this.label1.Name = "label1";
      this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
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
      this.helpProvider1.SetHelpKeyword(this.m_tpFirstDate, null);
      this.helpProvider1.SetHelpNavigator(this.m_tpFirstDate, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpFirstDate.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_tpFirstDate, null);
      this.m_tpFirstDate.Name = "m_tpFirstDate";
      this.helpProvider1.SetShowHelp(this.m_tpFirstDate, ((bool)(resources.GetObject("m_tpFirstDate.ShowHelp"))));
      // 
      // m_udLastCount
      // 
      this.m_udLastCount.AccessibleDescription = null;
      this.m_udLastCount.AccessibleName = null;
      resources.ApplyResources(this.m_udLastCount, "m_udLastCount");
      this.m_udLastCount.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_udLastCount, null);
      this.helpProvider1.SetHelpNavigator(this.m_udLastCount, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_udLastCount.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_udLastCount, null);
      this.m_udLastCount.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.m_udLastCount.Name = "m_udLastCount";
      this.helpProvider1.SetShowHelp(this.m_udLastCount, ((bool)(resources.GetObject("m_udLastCount.ShowHelp"))));
      this.m_udLastCount.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
      // 
      // m_rbDate
      // 
      this.m_rbDate.AccessibleDescription = null;
      this.m_rbDate.AccessibleName = null;
      resources.ApplyResources(this.m_rbDate, "m_rbDate");
      this.m_rbDate.BackgroundImage = null;
      this.m_rbDate.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_rbDate, null);
      this.helpProvider1.SetHelpNavigator(this.m_rbDate, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbDate.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_rbDate, null);
      this.m_rbDate.Name = "m_rbDate";
      this.helpProvider1.SetShowHelp(this.m_rbDate, ((bool)(resources.GetObject("m_rbDate.ShowHelp"))));
      this.m_rbDate.TabStop = true;
      this.m_rbDate.UseVisualStyleBackColor = true;
      this.m_rbDate.CheckedChanged += new System.EventHandler(this.m_rbDate_CheckedChanged);
      // 
      // m_rbLast
      // 
      this.m_rbLast.AccessibleDescription = null;
      this.m_rbLast.AccessibleName = null;
      resources.ApplyResources(this.m_rbLast, "m_rbLast");
      this.m_rbLast.BackgroundImage = null;
      this.m_rbLast.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_rbLast, null);
      this.helpProvider1.SetHelpNavigator(this.m_rbLast, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbLast.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_rbLast, null);
      this.m_rbLast.Name = "m_rbLast";
      this.helpProvider1.SetShowHelp(this.m_rbLast, ((bool)(resources.GetObject("m_rbLast.ShowHelp"))));
      this.m_rbLast.TabStop = true;
      this.m_rbLast.UseVisualStyleBackColor = true;
      this.m_rbLast.CheckedChanged += new System.EventHandler(this.m_rbLast_CheckedChanged);
      // 
      // m_rbAll
      // 
      this.m_rbAll.AccessibleDescription = null;
      this.m_rbAll.AccessibleName = null;
      resources.ApplyResources(this.m_rbAll, "m_rbAll");
      this.m_rbAll.BackgroundImage = null;
      this.m_rbAll.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_rbAll, null);
      this.helpProvider1.SetHelpNavigator(this.m_rbAll, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbAll.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_rbAll, null);
      this.m_rbAll.Name = "m_rbAll";
      this.helpProvider1.SetShowHelp(this.m_rbAll, ((bool)(resources.GetObject("m_rbAll.ShowHelp"))));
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
      this.helpProvider1.SetHelpKeyword(this.m_rbInWindow, null);
      this.helpProvider1.SetHelpNavigator(this.m_rbInWindow, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbInWindow.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_rbInWindow, null);
      this.m_rbInWindow.Name = "m_rbInWindow";
      this.helpProvider1.SetShowHelp(this.m_rbInWindow, ((bool)(resources.GetObject("m_rbInWindow.ShowHelp"))));
      this.m_rbInWindow.TabStop = true;
      this.m_rbInWindow.UseVisualStyleBackColor = true;
      // 
      // m_btnCancel
      // 
      this.m_btnCancel.AccessibleDescription = null;
      this.m_btnCancel.AccessibleName = null;
      resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
      this.m_btnCancel.BackgroundImage = null;
      this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_btnCancel.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_btnCancel, null);
      this.helpProvider1.SetHelpNavigator(this.m_btnCancel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnCancel.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_btnCancel, null);
      this.m_btnCancel.Name = "m_btnCancel";
      this.helpProvider1.SetShowHelp(this.m_btnCancel, ((bool)(resources.GetObject("m_btnCancel.ShowHelp"))));
      this.m_btnCancel.UseVisualStyleBackColor = true;
      // 
      // m_btnOk
      // 
      this.m_btnOk.AccessibleDescription = null;
      this.m_btnOk.AccessibleName = null;
      resources.ApplyResources(this.m_btnOk, "m_btnOk");
      this.m_btnOk.BackgroundImage = null;
      this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_btnOk.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_btnOk, null);
      this.helpProvider1.SetHelpNavigator(this.m_btnOk, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnOk.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_btnOk, null);
      this.m_btnOk.Name = "m_btnOk";
      this.helpProvider1.SetShowHelp(this.m_btnOk, ((bool)(resources.GetObject("m_btnOk.ShowHelp"))));
      this.m_btnOk.UseVisualStyleBackColor = true;
      this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
      // 
      // m_btnPageSettings
      // 
      this.m_btnPageSettings.AccessibleDescription = null;
      this.m_btnPageSettings.AccessibleName = null;
      resources.ApplyResources(this.m_btnPageSettings, "m_btnPageSettings");
      this.m_btnPageSettings.BackgroundImage = null;
      this.m_btnPageSettings.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_btnPageSettings, null);
      this.helpProvider1.SetHelpNavigator(this.m_btnPageSettings, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnPageSettings.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_btnPageSettings, null);
      this.m_btnPageSettings.Name = "m_btnPageSettings";
      this.helpProvider1.SetShowHelp(this.m_btnPageSettings, ((bool)(resources.GetObject("m_btnPageSettings.ShowHelp"))));
      this.m_btnPageSettings.UseVisualStyleBackColor = true;
      this.m_btnPageSettings.Click += new System.EventHandler(this.pageSet_button_Click);
      // 
      // m_btnPrinterSettings
      // 
      this.m_btnPrinterSettings.AccessibleDescription = null;
      this.m_btnPrinterSettings.AccessibleName = null;
      resources.ApplyResources(this.m_btnPrinterSettings, "m_btnPrinterSettings");
      this.m_btnPrinterSettings.BackgroundImage = null;
      this.m_btnPrinterSettings.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_btnPrinterSettings, null);
      this.helpProvider1.SetHelpNavigator(this.m_btnPrinterSettings, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnPrinterSettings.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_btnPrinterSettings, null);
      this.m_btnPrinterSettings.Name = "m_btnPrinterSettings";
      this.helpProvider1.SetShowHelp(this.m_btnPrinterSettings, ((bool)(resources.GetObject("m_btnPrinterSettings.ShowHelp"))));
      this.m_btnPrinterSettings.UseVisualStyleBackColor = true;
      this.m_btnPrinterSettings.Click += new System.EventHandler(this.printerSet_button_Click);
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
      this.helpProvider1.SetHelpKeyword(this.groupBox2, null);
      this.helpProvider1.SetHelpNavigator(this.groupBox2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox2.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.groupBox2, null);
      this.groupBox2.Name = "groupBox2";
      this.helpProvider1.SetShowHelp(this.groupBox2, ((bool)(resources.GetObject("groupBox2.ShowHelp"))));
      this.groupBox2.TabStop = false;
      // 
      // m_printingColumns
      // 
      this.m_printingColumns.AccessibleDescription = null;
      this.m_printingColumns.AccessibleName = null;
      resources.ApplyResources(this.m_printingColumns, "m_printingColumns");
      this.m_printingColumns.BackgroundImage = null;
      this.m_printingColumns.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_printingColumns, null);
      this.helpProvider1.SetHelpNavigator(this.m_printingColumns, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_printingColumns.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_printingColumns, null);
      this.m_printingColumns.Name = "m_printingColumns";
      this.helpProvider1.SetShowHelp(this.m_printingColumns, ((bool)(resources.GetObject("m_printingColumns.ShowHelp"))));
      // 
      // _printingInGrayScale
      // 
      this._printingInGrayScale.AccessibleDescription = null;
      this._printingInGrayScale.AccessibleName = null;
      resources.ApplyResources(this._printingInGrayScale, "_printingInGrayScale");
      this._printingInGrayScale.BackgroundImage = null;
      this._printingInGrayScale.Font = null;
      this.helpProvider1.SetHelpKeyword(this._printingInGrayScale, null);
      this.helpProvider1.SetHelpNavigator(this._printingInGrayScale, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_printingInGrayScale.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this._printingInGrayScale, null);
      this._printingInGrayScale.Name = "_printingInGrayScale";
      this.helpProvider1.SetShowHelp(this._printingInGrayScale, ((bool)(resources.GetObject("_printingInGrayScale.ShowHelp"))));
      this._printingInGrayScale.UseVisualStyleBackColor = true;
      // 
      // m_btnPrintPriview
      // 
      this.m_btnPrintPriview.AccessibleDescription = null;
      this.m_btnPrintPriview.AccessibleName = null;
      resources.ApplyResources(this.m_btnPrintPriview, "m_btnPrintPriview");
      this.m_btnPrintPriview.BackgroundImage = null;
      this.m_btnPrintPriview.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_btnPrintPriview, null);
      this.helpProvider1.SetHelpNavigator(this.m_btnPrintPriview, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnPrintPriview.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_btnPrintPriview, null);
      this.m_btnPrintPriview.Name = "m_btnPrintPriview";
      this.helpProvider1.SetShowHelp(this.m_btnPrintPriview, ((bool)(resources.GetObject("m_btnPrintPriview.ShowHelp"))));
      this.m_btnPrintPriview.UseVisualStyleBackColor = true;
      this.m_btnPrintPriview.Click += new System.EventHandler(this.m_btnPrintPriview_Click);
      // 
      // m_btnPrint
      // 
      this.m_btnPrint.AccessibleDescription = null;
      this.m_btnPrint.AccessibleName = null;
      resources.ApplyResources(this.m_btnPrint, "m_btnPrint");
      this.m_btnPrint.BackgroundImage = null;
      this.m_btnPrint.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_btnPrint, null);
      this.helpProvider1.SetHelpNavigator(this.m_btnPrint, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnPrint.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_btnPrint, null);
      this.m_btnPrint.Name = "m_btnPrint";
      this.helpProvider1.SetShowHelp(this.m_btnPrint, ((bool)(resources.GetObject("m_btnPrint.ShowHelp"))));
      this.m_btnPrint.UseVisualStyleBackColor = true;
      this.m_btnPrint.Click += new System.EventHandler(this.m_btnPrint_Click);
      // 
      // _helpButton
      // 
      this._helpButton.AccessibleDescription = null;
      this._helpButton.AccessibleName = null;
      resources.ApplyResources(this._helpButton, "_helpButton");
      this._helpButton.BackgroundImage = null;
      this._helpButton.Font = null;
      this.helpProvider1.SetHelpKeyword(this._helpButton, null);
      this.helpProvider1.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this._helpButton, null);
      this._helpButton.Name = "_helpButton";
      this.helpProvider1.SetShowHelp(this._helpButton, ((bool)(resources.GetObject("_helpButton.ShowHelp"))));
      this._helpButton.UseVisualStyleBackColor = true;
      this._helpButton.Click += new System.EventHandler(this._helpButton_Click);
      // 
      // helpProvider1
      // 
      this.helpProvider1.HelpNamespace = null;
      // 
      // PrintAlarmsDialog
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this._helpButton);
      this.Controls.Add(this.m_btnPrint);
      this.Controls.Add(this.m_btnPrintPriview);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.m_btnCancel);
      this.Controls.Add(this.m_btnOk);
      this.Controls.Add(this.m_btnPageSettings);
      this.Controls.Add(this.m_btnPrinterSettings);
      this.Font = null;
      this.helpProvider1.SetHelpKeyword(this, null);
      this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this, null);
      this.Icon = null;
      this.MinimizeBox = false;
      this.Name = "PrintAlarmsDialog";
      this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.PrintEventsDialog_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_udLastCount)).EndInit();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
