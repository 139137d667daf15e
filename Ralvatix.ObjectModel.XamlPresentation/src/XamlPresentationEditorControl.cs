/*
 * Hosts an editor for XAML presentations: a Scintilla text pane with a toolbar, beside an
 * ElementHost that shows the parsed XAML. OpenPresentation closes any prior presentation, takes a
 * clone of the new one's XamlView, puts its Xaml into the text editor and subscribes to name and
 * project-item state events. ClosePresentation removes those subscriptions and also runs on
 * disposal. Editor text reaches the working XamlView after a 200 ms pause through the timer,
 * reaches the preview only when LoadXamlView reparses it, and reaches the presentation only when
 * Save calls ApplyFormEditor. Project-item state changes start and stop the working view against
 * the hosted element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;

using ScintillaNET;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.XamlPresentation.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting.ScriptEditor.Dialogs;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.XamlPresentation
{
  /// <summary>
  /// Serves both as an IEditor (window hosting, save, selection) and as an IPresentationControl
  /// (open, validate, report the opened presentation) for presentations implementing
  /// IXamlPresentation; OpenPresentation checks the type through Constraints.CheckInheritance
  /// before casting.
  /// </summary>
  internal class XamlPresentationEditorControl : UserControl, IEditor, IPresentationControl
  {
    #region Fields

    /// <summary>
    /// Host window passed to Initialize. Until then UpdateWindowTitle does nothing, and message
    /// boxes fall back to the host configuration name for their caption.
    /// </summary>
    private IWnd m_window;

    /// <summary>
    /// Set by OpenPresentation and cleared by ClosePresentation; the phase logic and
    /// UpdateWindowTitle treat null as nothing open.
    /// </summary>
    private IXamlPresentation m_presentation;

    /// <summary>
    /// Working view obtained by cloning the presentation's XamlView. The timer and Save write
    /// editor text into it, and ChangeDesigModePhase starts and stops it; ClosePresentation does
    /// not clear it.
    /// </summary>
    private XamlView m_xaml;

    /// <summary>
    /// Set in OnEditScriptButton and reset to null in OnScriptEditorWindowClosed, so a non-null
    /// value means that window has not reported closing yet; Save, Starting and ClosePresentation
    /// act on it only while it is set.
    /// </summary>
    private IWnd m_scriptEditorWindow;

    private IContainer components;
    private SplitContainer m_splitContainer;
    private ElementHost m_host;
    private Scintilla m_xamlEditor;
    private ToolStrip m_toolStrip;
    private ToolStripButton m_updateHostButton;
    private ToolStripButton m_editScriptButton;
    /// <summary>
    /// Debounce timer: each editor change restarts it, and its tick copies the editor text into
    /// m_xaml once edits pause for the interval set in InitializeComponent.
    /// </summary>
    private Timer m_updateXamlViewTimer;
    private ToolStripSeparator m_separator1;
    private ToolStripButton m_importButton;
    private ToolStripButton m_exportButton;
    private ToolStripSeparator m_separator2;
    private ToolStripButton m_pageSetupButton;
    private ToolStripButton m_printPreviewButton;
    private ToolStripButton m_printButton;
    private ToolStripSeparator m_separator3;
    private ToolStripButton m_decIndentButton;
    private ToolStripButton m_incIndentButton;
    private ToolStripSeparator m_separator4;
    private ToolStripButton m_cutButton;
    private ToolStripButton m_copyButton;
    private ToolStripButton m_pasteButton;
    private ToolStripSeparator m_separator5;
    private ToolStripButton m_undoButton;
    private ToolStripButton m_redoButton;
    private ToolStripSeparator m_separator6;
    private ToolStripButton m_findButton;
    #endregion

    #region Properties

    /// <summary>
    /// False when nothing has been opened; otherwise it reports the working view's IsDirty flag,
    /// which OpenPresentation and Save reset to false.
    /// </summary>
    public bool HasChanges
    {
      get
      {
        return m_xaml != null && m_xaml.IsDirty;
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Builds the designer layout, then configures the Scintilla editor for XML and wires the
    /// toolbar buttons that InitializeComponent leaves unhooked; only the update and edit-script
    /// buttons get their Click handlers there.
    /// </summary>
    public XamlPresentationEditorControl()
    {
      InitializeComponent();

      // Configure the Scintilla XML editing control
      m_xamlEditor.DocumentChange += OnXamlEditorTextChanged;
      // Find, find next, replace and print shortcuts are handled in OnXamlEditorKeyDown.
      m_xamlEditor.KeyDown += OnXamlEditorKeyDown;
      m_xamlEditor.ConfigurationManager.Language = "xml";
      // The tab width of 4 set below matches the TABWIDTH step used by Indent, so the indent
      // buttons move lines by one tab stop.
      m_xamlEditor.Indentation.SmartIndentType = SmartIndent.CPP;
      m_xamlEditor.LineWrapping.VisualFlags = LineWrappingVisualFlags.End;
      m_xamlEditor.Margins.Margin1.Width = 0;
      m_xamlEditor.Margins.Margin2.Width = 16;
      m_xamlEditor.Margins.Margin0.Width = 30;
      m_xamlEditor.Caret.CurrentLineBackgroundColor = Color.LightYellow;
      m_xamlEditor.AllowDrop = true;
      m_xamlEditor.TabStop = false;
      m_xamlEditor.Indentation.TabWidth = 4;

      // Toolbar initialize
      m_updateHostButton.Image = LR.GetIcon("Refresh.ico").ToBitmap();
      m_editScriptButton.Image = LR.GetIcon("ScriptType.ico").ToBitmap();

      m_importButton.Image = LR.GetIcon("import.ico").ToBitmap();
      m_importButton.Click += (e, p) => ImportXaml();
      m_exportButton.Image = LR.GetIcon("export.ico").ToBitmap();
      m_exportButton.Click += (e, p) => ExportXaml();

      m_pageSetupButton.Image = LR.GetIcon("PageSetup.ico").ToBitmap();
      m_pageSetupButton.Click += (e, p) => m_xamlEditor.Printing.ShowPageSetupDialog();
      m_printPreviewButton.Image = LR.GetIcon("PrintPreview.ico").ToBitmap();
      // Print preview and printing both name the print job after the control's Text.
      m_printPreviewButton.Click += (e, p) =>
        {
          m_xamlEditor.Printing.PrintDocument.DocumentName = this.Text;
          m_xamlEditor.Printing.PrintPreview(); 
        };
      m_printButton.Image = LR.GetIcon("printer.ico").ToBitmap();
      m_printButton.Click += (e, p) =>
      {
        m_xamlEditor.Printing.PrintDocument.DocumentName = this.Text;
        m_xamlEditor.Printing.Print(); 
      };

      m_decIndentButton.Image = LR.GetIcon("decr_indent.ico").ToBitmap();
      m_decIndentButton.Click += (e, p) => Indent(false);
      m_incIndentButton.Image = LR.GetIcon("incr_indent.ico").ToBitmap();
      m_incIndentButton.Click += (e, p) => Indent(true);

      m_cutButton.Image = LR.GetIcon("Cut.ico").ToBitmap();
      m_cutButton.Click += (e, p) => m_xamlEditor.Clipboard.Cut();
      m_copyButton.Image = LR.GetIcon("Copy.ico").ToBitmap();
      m_copyButton.Click += (e, p) => m_xamlEditor.Clipboard.Copy();
      m_pasteButton.Image = LR.GetIcon("Paste.ico").ToBitmap();
      m_pasteButton.Click += (e, p) => m_xamlEditor.Clipboard.Paste();

      m_undoButton.Image = LR.GetIcon("Undo.ico").ToBitmap();
      // Undo and redo refresh the button states afterwards because the stack depth has just
      // changed.
      m_undoButton.Click += (e, p) =>
      {
        m_xamlEditor.UndoRedo.Undo();
        UpdateRedoUndoButtonState();
      };
      m_redoButton.Image = LR.GetIcon("Redo.ico").ToBitmap();
      m_redoButton.Click += (e, p) =>
      {
        m_xamlEditor.UndoRedo.Redo();
        UpdateRedoUndoButtonState();
      };

      m_findButton.Image = LR.GetIcon("find.ico").ToBitmap();
      m_findButton.Click += (e, p) => FindOrReplaceText(TextEditAction.Find);
    }

    #endregion

    #region Methods

    #region IEditor Implementation

    /// <summary>
    /// Only records the host window; UpdateWindowTitle and the message box captions depend on it.
    /// </summary>
    public void Initialize(IWnd window)
    {
      m_window = window;
    }

    public event EventHandler SelectedItemChanging;

    public event EventHandler SelectedItemChanged;

    /// <summary>
    /// Returns the open presentation, or null when none is open; the context argument is not used.
    /// </summary>
    public object GetSelectedItem(object context)
    {
      return m_presentation;
    }

    public ComplexObject[] GetSelectedItems(object context)
    {
      // No selection: empty array
      return new ComplexObject[] { };
    }

    /// <summary>
    /// Saves the script editor first if its window is open, then copies the current editor text
    /// into the working view, clears its dirty flag and hands the view to the presentation through
    /// ApplyFormEditor. m_xaml is set only by OpenPresentation, so a presentation must have been
    /// opened before Save; the direct cast throws if the open presentation is not a
    /// XamlPresentation.
    /// </summary>
    public void Save()
    {
      if (m_scriptEditorWindow != null)
      {
        m_scriptEditorWindow.Editor.Save();
      }
      // Save the XAML content from the editor
      m_xaml.Xaml = m_xamlEditor.Text;
      m_xaml.IsDirty = false;
      var presentation = (XamlPresentation)m_presentation;
      if (presentation != null)
      {
        presentation.ApplyFormEditor(m_xaml);
      }
    }

    public UndoPolicy SpecialUndoPolicy { get { return null; } }

    #endregion

    #region Printing

    public IPresentation OpenedPresentation
    {
      get
      {
        return m_presentation;
      }
    }

    public void Print()
    {
    }

    #endregion

    #region Event Handlers

    public bool IsValidPresentation(IPresentation checkingPresentation)
    {
      return checkingPresentation is IXamlPresentation;
    }

    /// <summary>
    /// Delegates with null parameters; the two-argument overload does not read parameters.
    /// </summary>
    public void OpenPresentation(IPresentation openingPresentation)
    {
      OpenPresentation(openingPresentation, null);
    }

    public void OpenPresentation(IPresentation openingPresentation, object parameters)
    {
      // Validates the argument, then closes any open presentation so its subscriptions, script
      // window and running view are released before the fields are replaced.
      Constraints.CheckNotNull(openingPresentation, "openingPresentation");
      Constraints.CheckInheritance(openingPresentation.GetType(), "openingPresentation", typeof(IXamlPresentation));
      ClosePresentation();
      m_presentation = (IXamlPresentation)openingPresentation;
      // The editor works on the result of Clone, owned by the presentation, so edits reach the
      // presentation only through Save.
      m_xaml = (XamlView)m_presentation.XamlView.Clone();
      m_xaml.IsDirty = false;
      m_xaml.Owner = m_presentation;
      // Fill the editor with the XAML content
      m_xamlEditor.Text = m_xaml.Xaml;
      UpdateWindowTitle();
      ((ObjectTreeNode)m_presentation.Owner.Owner).NameChanged += OnNameChanged;
      // Both the presentation and its grandparent tree node appear in the title, so a rename of
      // either refreshes it.
      m_presentation.NameChanged += OnNameChanged;
      m_presentation.ProjectItem.ProjectItemStateChanged += OnDesignModePhaseChanged;
      // Outside design mode the view is created and started at once: Starting reparses the editor
      // text into the host and calls m_xaml.Start. In design mode only the preview is parsed.
      if (!m_presentation.ProjectItem.IsDesignMode)
      {
        ChangeDesigModePhase(ProjectItemState.Creating);
        ChangeDesigModePhase(ProjectItemState.Starting);
      }
      else
      {
        LoadXamlView();
      }
    }

    private void OnUpdateXamlButton(object sender, EventArgs e)
    {
      LoadXamlView();
    }

    /// <summary>
    /// Brings forward a window that Shell already has for the script module. Otherwise it creates a
    /// ScriptTextEditorView titled ownerName.presentationName, wraps it in a new window keyed by
    /// the module, and keeps that window in m_scriptEditorWindow until it closes.
    /// </summary>
    private void OnEditScriptButton(object sender, EventArgs e)
    {
      var wnd = Shell.Instance.GetWnd(m_xaml.ScriptModule);
      if (wnd != null)
      {
       wnd.Show();
       return;
      }
      var editorView = new ScriptTextEditorView(m_xaml.ScriptModule, ((ObjectTreeNode)m_presentation.Owner.Owner).Name + "." + m_presentation.Name);
      m_presentation.NameChanged += OnNameChanged;
      if (m_presentation.Owner != null && m_presentation.Owner.Owner != null)
      {
        ((ObjectTreeNode)m_presentation.Owner.Owner).NameChanged += OnNameChanged;
      }

      WindowInfo wInfo = new WindowInfo
      {
        Cookie = m_xaml.ScriptModule,
        Control = (Control) editorView.EditorControl,
        Editor = (IEditor) editorView
      };
      m_scriptEditorWindow = Shell.Instance.CreateWnd(wInfo);
      m_scriptEditorWindow.Icon = LR.GetIcon("ScriptType.ico").ToBitmap();
      m_scriptEditorWindow.CommandSender.Advise(editorView);
      m_scriptEditorWindow.Closed += OnScriptEditorWindowClosed;
      m_scriptEditorWindow.Show();
    }

    /// <summary>
    /// Detaches its own Closed handler and clears m_scriptEditorWindow, so later Save calls and
    /// state changes no longer touch the closed window and the next button click creates a new one.
    /// </summary>
    private void OnScriptEditorWindowClosed(object sender, EventArgs e)
    {
      m_presentation.NameChanged -= OnNameChanged;
      if (m_presentation.Owner != null && m_presentation.Owner.Owner != null)
      {
        ((ObjectTreeNode)m_presentation.Owner.Owner).NameChanged -= OnNameChanged;
      }
      m_scriptEditorWindow.Closed -= OnScriptEditorWindowClosed;
      m_scriptEditorWindow = null;
    }
        

    /// <summary>
    /// Restarting the timer on every change means m_xaml.Xaml is updated only after edits stop for
    /// one interval: with keystrokes 100 ms apart the tick fires only 200 ms after the last one.
    /// </summary>
    private void OnXamlEditorTextChanged(object sender, EventArgs e)
    {
      // Start the timer when changing something in the editor
      m_updateXamlViewTimer.Stop();
      m_updateXamlViewTimer.Start();
      UpdateRedoUndoButtonState();
    }
    
    private void OnNameChanged(object sender, PropertyChangedEventArgs e)
    {
      UpdateWindowTitle();
    }
    
    private void OnDesignModePhaseChanged(object sender, ProjectItemStateChangedEventArgs e)
    {
      ChangeDesigModePhase(e.State);
    }

    /// <summary>
    /// Stops first so the tick fires once per pause. The preview in m_host is not reparsed here;
    /// only the working view's text changes.
    /// </summary>
    private void OnUpdateXamlViewTimer(object sender, EventArgs e)
    {
      m_updateXamlViewTimer.Stop();
      m_xaml.Xaml = m_xamlEditor.Text;
    }

    /// <summary>
    /// Modifiers must equal Control exactly, so Ctrl+Shift+F or Ctrl+Alt+H do not match. F3 repeats
    /// the search for the selected text, or opens the find dialog when nothing is selected.
    /// </summary>
    private void OnXamlEditorKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.F && e.Modifiers == Keys.Control)
      {
        FindOrReplaceText(TextEditAction.Find);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.F3)
      {
        if (m_xamlEditor.Selection.Length > 0)
        {
          FindNext();
        }
        else
        {
          FindOrReplaceText(TextEditAction.Find);
        }
      }
      else if (e.KeyCode == Keys.H && e.Modifiers == Keys.Control)
      {
        FindOrReplaceText(TextEditAction.Replace);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.P && e.Modifiers == Keys.Control)
      {
        m_xamlEditor.Printing.PrintDocument.DocumentName = this.Text;
        m_xamlEditor.Printing.Print();
      }
    }
    #endregion

    #region Helper methods

    /// <summary>
    /// Does nothing when nothing is open. Otherwise it closes the script editor, runs Stopping and
    /// Clearing, removes the three subscriptions made by OpenPresentation, detaches the hosted
    /// element and resets the title to the generic name. The phase changes return early once
    /// m_presentation is null, so they must run before it is cleared.
    /// </summary>
    private void ClosePresentation()
    {
      if (m_presentation == null)
      {
        return;
      }
      if (m_scriptEditorWindow != null)
      {
        m_scriptEditorWindow.Close();
      }
      // The presentation control detach from the presentation object
      ChangeDesigModePhase(ProjectItemState.Stopping);
      ChangeDesigModePhase(ProjectItemState.Clearing);
      // Unsubscription
      ((ObjectTreeNode)m_presentation.Owner.Owner).NameChanged -= OnNameChanged;
      m_presentation.NameChanged -= OnNameChanged;
      m_presentation.ProjectItem.ProjectItemStateChanged -= OnDesignModePhaseChanged;
      // Freeing up references
      m_host.Child = null;
      m_presentation = null;
      UpdateWindowTitle();
    }
    
    /// <summary>
    /// Skips presentations without an owner and those owned by a TaggedObjectLibraryTreeNode. Only
    /// Starting and Stopping act; Creating and Clearing pass through without effect here.
    /// </summary>
    private void ChangeDesigModePhase(ProjectItemState state)
    {
      if (m_presentation == null || m_presentation.Owner == null || m_presentation.Owner.Owner is TaggedObjectLibraryTreeNode)
      {
        return;
      }
      if (state == ProjectItemState.Starting)
      {
        // Update the presentation the way it begin
        LoadXamlView();
        // Starting reparses the editor text first so that Start receives the freshly built
        // element, and saves an open script editor before the view starts.
        if (m_scriptEditorWindow != null)
        {
          m_scriptEditorWindow.Editor.Save();
        }
        m_xaml.Start(m_host.Child);
      }
      else if (state == ProjectItemState.Stopping)
      {
        // Free all of the resources the presentation holds
        m_xaml.Stop();
      }
    }

    /// <summary>
    /// The title is the grandparent node name and the presentation name joined by a dot: an owner
    /// "Line1" with a presentation "Overview" gives "Line1.Overview". With nothing open, the
    /// generic presentation name is shown.
    /// </summary>
    private void UpdateWindowTitle()
    {
      if (m_window == null)
      {
        return;
      }
      if (m_presentation == null)
      {
        m_window.Control.Text = Strings.XamlPresentationName;
      }
      else
      {
        m_window.Control.Text = ((ObjectTreeNode)m_presentation.Owner.Owner).Name + "." + m_presentation.Name;
      }
    }
    
    /// <summary>
    /// Parses the current editor text, not m_xaml.Xaml, and resolves external resources against the
    /// project item. A parse failure is logged as a warning, and because the assignment never
    /// happens, the previous hosted element stays in place.
    /// </summary>
    private void LoadXamlView()
    {
      try
      {
        m_host.Child = XamlExternalResourcesResolver.ParseXaml(m_presentation.ProjectItem, m_xamlEditor.Text);
      }
      catch (Exception ex)
      {
        Log.TraceWarning(ObjectModelLog.Trace, ex, this, true);
      }
    }
    
    private void UpdateRedoUndoButtonState()
    {
      // Toolbar buttons follow Scintilla's undo stack; the toolbar undo and redo actions and
      // editor text changes refresh them.
      m_undoButton.Enabled = m_xamlEditor.UndoRedo.CanUndo;
      m_redoButton.Enabled = m_xamlEditor.UndoRedo.CanRedo;
    }

    /// <summary>
    /// Opens a modeless find or replace dialog owned by this control and bound to the Scintilla
    /// editor.
    /// </summary>
    private void FindOrReplaceText(TextEditAction action)
    {
      TextFindForm form = new TextFindForm(this, m_xamlEditor, action, false);
      form.Show(this);
    }

    /// <summary>
    /// Searches for the selected text. On a match the editor is focused and the match becomes the
    /// selection, so pressing F3 again continues from there. With no match, an information box
    /// appears, captioned with the window title or, without a window, the host name.
    /// </summary>
    private void FindNext()
    {
      string text = m_xamlEditor.Selection.Text;

      Range range = m_xamlEditor.FindReplace.FindNext(text, Encoding.Unicode);

      if (range == null)
      {
        MessageBox.Show(Strings.TextDownNotFound, m_window != null && m_window.Control != null ? m_window.Control.Text :  HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
      }
      else
      {
        m_xamlEditor.Focus();
        m_xamlEditor.Selection.Range = range;
      }
    }
    
    private void Indent(bool isIncrement)
    {
      if (m_xamlEditor.Lines.Count < 1)
      {
        return;
      }

      const int TABWIDTH = 4;

      if (m_xamlEditor.Selection.Length > 0)
      {
        int selStart = m_xamlEditor.NativeInterface.GetSelectionStart();
        int selEnd = m_xamlEditor.NativeInterface.GetSelectionEnd();
        int selFirstLne = m_xamlEditor.NativeInterface.LineFromPosition(selStart);
        int selLastLne = m_xamlEditor.NativeInterface.LineFromPosition(selEnd);
        int linesToIndentCount = selLastLne - selFirstLne;

        if (linesToIndentCount != 0)
        {
          int indentAmount = TABWIDTH;
          if (!isIncrement)
          {
            indentAmount = -indentAmount;
          }
          for (int i = 0; i <= linesToIndentCount; i++)
          {
            int indent = m_xamlEditor.NativeInterface.GetLineIndentation(selFirstLne + i);
            m_xamlEditor.NativeInterface.SetLineIndentation(selFirstLne + i, indent + indentAmount);
          }
        }
      }
      else
      {
        int indentAmount = TABWIDTH;
        if (!isIncrement)
        {
          indentAmount = -indentAmount;
        }
        int position = m_xamlEditor.Caret.Position;
        int indent = m_xamlEditor.NativeInterface.GetLineIndentation(m_xamlEditor.Caret.LineNumber);
        m_xamlEditor.NativeInterface.SetLineIndentation(m_xamlEditor.Caret.LineNumber, indent + indentAmount);
        m_xamlEditor.Caret.Position = position;
        m_xamlEditor.Selection.Start = m_xamlEditor.Selection.End;
      }
    }

    /// <summary>
    /// Replaces the whole editor text with the chosen file's content. Read errors are logged
    /// without any message to the user.
    /// </summary>
    private void ImportXaml()
    {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
        dialog.AddExtension = false;
        dialog.CheckFileExists = true;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = "xaml";
        dialog.Filter = Strings.XamlFileFilter;
        dialog.FilterIndex = 0;
        // Both the import and export dialogs start in the user's documents folder.
        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        dialog.Multiselect = false;
        dialog.Title = Strings.ImportXaml;

        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
          try
          {
            m_xamlEditor.Text = File.ReadAllText(dialog.FileName);
          }
          catch (Exception ex)
          {
            Log.TraceError(ObjectModelLog.Trace, ex, this);
          }
        }
      }
    }

    /// <summary>
    /// Writes the current editor text, which may hold unsaved edits, to the chosen path. Any
    /// failure is logged and also shown in an error box.
    /// </summary>
    private void ExportXaml()
    {
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
        dialog.AddExtension = false;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = "xaml";
        dialog.Filter = Strings.XamlFileFilter;
        dialog.FilterIndex = 0;
        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        dialog.OverwritePrompt = true;
        dialog.Title = Strings.ExportXaml;
        
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
          try
          {
            // The content is written to a temporary file first, then the existing file is removed;
            // OverwritePrompt has already asked the user to confirm replacing it.
            string tempFileName = Path.GetTempFileName();
            File.WriteAllText(tempFileName, m_xamlEditor.Text);
            if (File.Exists(dialog.FileName))
              File.Delete(dialog.FileName);

            File.Move(tempFileName, dialog.FileName);
          }
          catch (Exception ex)
          {
            Log.TraceError(ObjectModelLog.Trace, ex, this);
            MessageBox.Show(ex.Message, m_window != null && m_window.Control != null ? m_window.Control.Text : HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
          }
        }
      }
    }
    #endregion

    #region Disposal

    /// <summary>
    /// ClosePresentation runs before the components are disposed, so the handlers attached to the
    /// presentation, its tree node and its project item are removed and the Stopping and Clearing
    /// phases run.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ClosePresentation();
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Places the preview host in the first split panel and the editor and toolbar in the second.
    /// Only the update and edit-script buttons and the timer tick are wired here, and the timer
    /// interval is 200 ms.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(XamlPresentationEditorControl));
      this.m_splitContainer = new SplitContainer();
      this.m_host = new ElementHost();
      this.m_xamlEditor = new Scintilla();
      this.m_toolStrip = new ToolStrip();
      this.m_updateHostButton = new ToolStripButton();
      this.m_editScriptButton = new ToolStripButton();
      this.m_separator1 = new ToolStripSeparator();
      this.m_importButton = new ToolStripButton();
      this.m_exportButton = new ToolStripButton();
      this.m_separator2 = new ToolStripSeparator();
      this.m_pageSetupButton = new ToolStripButton();
      this.m_printPreviewButton = new ToolStripButton();
      this.m_printButton = new ToolStripButton();
      this.m_separator3 = new ToolStripSeparator();
      this.m_decIndentButton = new ToolStripButton();
      this.m_incIndentButton = new ToolStripButton();
      this.m_separator4 = new ToolStripSeparator();
      this.m_cutButton = new ToolStripButton();
      this.m_copyButton = new ToolStripButton();
      this.m_pasteButton = new ToolStripButton();
      this.m_separator5 = new ToolStripSeparator();
      this.m_undoButton = new ToolStripButton();
      this.m_redoButton = new ToolStripButton();
      this.m_separator6 = new ToolStripSeparator();
      this.m_findButton = new ToolStripButton();
      this.m_updateXamlViewTimer = new Timer(this.components);
      this.m_splitContainer.Panel1.SuspendLayout();
      this.m_splitContainer.Panel2.SuspendLayout();
      this.m_splitContainer.SuspendLayout();
      ((ISupportInitialize)this.m_xamlEditor).BeginInit();
      this.m_toolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_splitContainer
      // 
      resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
      this.m_splitContainer.Name = "m_splitContainer";
      this.m_splitContainer.Panel1.Controls.Add(this.m_host);
      this.m_splitContainer.Panel2.Controls.Add(this.m_xamlEditor);
      this.m_splitContainer.Panel2.Controls.Add(this.m_toolStrip);
      // 
      // m_host
      // 
      resources.ApplyResources(this.m_host, "m_host");
      this.m_host.Name = "m_host";
      this.m_host.Child = null;
      // 
      // m_xamlEditor
      // 
      this.m_xamlEditor.CurrentPos = 0;
      resources.ApplyResources(this.m_xamlEditor, "m_xamlEditor");
      this.m_xamlEditor.Name = "m_xamlEditor";
      this.m_xamlEditor.Printing.PageSettings.Color = false;
      // 
      // m_toolStrip
      // 
      this.m_toolStrip.Items.AddRange(new ToolStripItem[] {
        this.m_updateHostButton,
        this.m_editScriptButton,
        this.m_separator1,
        this.m_importButton,
        this.m_exportButton,
        this.m_separator2,
        this.m_pageSetupButton,
        this.m_printPreviewButton,
        this.m_printButton,
        this.m_separator3,
        this.m_decIndentButton,
        this.m_incIndentButton,
        this.m_separator4,
        this.m_cutButton,
        this.m_copyButton,
        this.m_pasteButton,
        this.m_separator5,
        this.m_undoButton,
        this.m_redoButton,
        this.m_separator6,
        this.m_findButton});
      resources.ApplyResources(this.m_toolStrip, "m_toolStrip");
      this.m_toolStrip.Name = "m_toolStrip";
      // 
      // m_updateHostButton
      // 
      resources.ApplyResources(this.m_updateHostButton, "m_updateHostButton");
      this.m_updateHostButton.Name = "m_updateHostButton";
      this.m_updateHostButton.Click += new EventHandler(this.OnUpdateXamlButton);
      // 
      // m_editScriptButton
      // 
      resources.ApplyResources(this.m_editScriptButton, "m_editScriptButton");
      this.m_editScriptButton.Name = "m_editScriptButton";
      this.m_editScriptButton.Click += new EventHandler(this.OnEditScriptButton);
      // 
      // m_separator1
      // 
      this.m_separator1.Name = "m_separator1";
      resources.ApplyResources(this.m_separator1, "m_separator1");
      // 
      // m_importButton
      // 
      this.m_importButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_importButton, "m_importButton");
      this.m_importButton.Name = "m_importButton";
      // 
      // m_exportButton
      // 
      this.m_exportButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_exportButton, "m_exportButton");
      this.m_exportButton.Name = "m_exportButton";
      // 
      // m_separator2
      // 
      this.m_separator2.Name = "m_separator2";
      resources.ApplyResources(this.m_separator2, "m_separator2");
      // 
      // m_pageSetupButton
      // 
      this.m_pageSetupButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_pageSetupButton, "m_pageSetupButton");
      this.m_pageSetupButton.Name = "m_pageSetupButton";
      // 
      // m_printPreviewButton
      // 
      this.m_printPreviewButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_printPreviewButton, "m_printPreviewButton");
      this.m_printPreviewButton.Name = "m_printPreviewButton";
      // 
      // m_printButton
      // 
      this.m_printButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_printButton, "m_printButton");
      this.m_printButton.Name = "m_printButton";
      // 
      // m_separator3
      // 
      this.m_separator3.Name = "m_separator3";
      resources.ApplyResources(this.m_separator3, "m_separator3");
      // 
      // m_decIndentButton
      // 
      this.m_decIndentButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_decIndentButton, "m_decIndentButton");
      this.m_decIndentButton.Name = "m_decIndentButton";
      // 
      // m_incIndentButton
      // 
      this.m_incIndentButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_incIndentButton, "m_incIndentButton");
      this.m_incIndentButton.Name = "m_incIndentButton";
      // 
      // m_separator4
      // 
      this.m_separator4.Name = "m_separator4";
      resources.ApplyResources(this.m_separator4, "m_separator4");
      // 
      // m_cutButton
      // 
      this.m_cutButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_cutButton, "m_cutButton");
      this.m_cutButton.Name = "m_cutButton";
      // 
      // m_copyButton
      // 
      this.m_copyButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_copyButton, "m_copyButton");
      this.m_copyButton.Name = "m_copyButton";
      // 
      // m_pasteButton
      // 
      this.m_pasteButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_pasteButton, "m_pasteButton");
      this.m_pasteButton.Name = "m_pasteButton";
      // 
      // m_separator5
      // 
      this.m_separator5.Name = "m_separator5";
      resources.ApplyResources(this.m_separator5, "m_separator5");
      // 
      // m_undoButton
      // 
      this.m_undoButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_undoButton, "m_undoButton");
      this.m_undoButton.Name = "m_undoButton";
      // 
      // m_redoButton
      // 
      this.m_redoButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_redoButton, "m_redoButton");
      this.m_redoButton.Name = "m_redoButton";
      // 
      // m_separator6
      // 
      this.m_separator6.Name = "m_separator6";
      resources.ApplyResources(this.m_separator6, "m_separator6");
      // 
      // m_findButton
      // 
      this.m_findButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.m_findButton, "m_findButton");
      this.m_findButton.Name = "m_findButton";
      // 
      // m_updateXamlViewTimer
      // 
      this.m_updateXamlViewTimer.Interval = 200;
      this.m_updateXamlViewTimer.Tick += new EventHandler(this.OnUpdateXamlViewTimer);
      // 
      // XamlPresentationEditorControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_splitContainer);
      this.Name = "XamlPresentationEditorControl";
      this.m_splitContainer.Panel1.ResumeLayout(false);
      this.m_splitContainer.Panel2.ResumeLayout(false);
      this.m_splitContainer.Panel2.PerformLayout();
      this.m_splitContainer.ResumeLayout(false);
      ((ISupportInitialize)this.m_xamlEditor).EndInit();
      this.m_toolStrip.ResumeLayout(false);
      this.m_toolStrip.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
    #endregion
  }
}
