/*
 * Wraps a RichTextBox in a reusable WinForms control that adds a context menu, a toolbar with the
 * same commands, and a status strip showing line, column and insert/overtype state. The
 * constructor builds the designer components, loads seven icons into an image list and hands them
 * to menu items and toolbar buttons by index, then wires the events. Toolbar clicks are routed
 * into the context-menu click handlers, so each command is implemented once. Command enablement is
 * computed in one place, cpt_ContextMenuStrip_Opening, which also runs on selection change and
 * when the control gains or loses focus. The caret position is recomputed by UpdateStatusStrip
 * after key and mouse releases, text replacement and caret-moving commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// TextEditorControl - RichTextEditor for editing text
	/// </summary>
	public class TextEditorControl : UserControl
	{
		/// <summary>
		/// Governs whether the font button, font menu item and their separators are shown and
		/// enabled; cpt_ContextMenuStrip_Opening is its only reader.
		/// </summary>
		private bool m_FontSupport;

		/// <summary>
		/// Flipped by an unmodified Insert key release in crl_RichTextBox_KeyUp; it only drives the
		/// text of overStatusStripLabel.
		/// </summary>
		private bool m_OvertypeMode;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		#region Components

		private ContextMenuStrip cpt_ContextMenuStrip;
		private RichTextBox crl_RichTextBox;
		private ToolStripMenuItem undoMenuItem;
		private ToolStripMenuItem redoMenuItem;
		private ToolStripSeparator menuStripSeparator1;
		private ToolStripMenuItem cutMenuItem;
		private ToolStripMenuItem copyMenuItem;
		private ToolStripMenuItem pasteMenuItem;
		private ToolStripSeparator menuStripSeparator2;
		private ToolStripMenuItem selectallMenuItem;
		private FontDialog cpt_FontDialog;
		private StatusStrip cpt_StatusStrip;
		private ToolStrip cpt_ToolStrip;
		private ToolStripButton undoToolStripButton;
		private ToolStripButton redoToolStripButton;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton cutToolStripButton;
		private ToolStripButton copyToolStripButton;
		private ToolStripButton pasteToolStripButton;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton selectallToolStripButton;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton fontToolStripButton;
		private ToolStripSeparator menuStripSeparator3;
		private ToolStripMenuItem fontMenuItem;
		private ToolStripStatusLabel emptyStatusStripLabel;
		private ToolStripStatusLabel lineStatusStripLabel;
		private ToolStripStatusLabel columnStatusStripLabel;
		private ToolStripStatusLabel overStatusStripLabel;
		private ImageList cpt_ImageList;
		#endregion Components

		/// <summary>
		/// Constructor for TextEditor Control
		/// </summary>
		public TextEditorControl()
		{
			// This call is required by the UI Designer.
			InitializeComponent();

			//Initialize Image List of Actions
			InitImageList();

			//Initialize Context Menu Strip
			InitContextMenuStrip();

			//Initialize ToolStrip
			InitToolStrip();

			//Initialize Status Strip
			InitStatusStrip();

			// Assigning the menu here lets its Opening event recompute which commands apply just
			// before the menu is shown.
			crl_RichTextBox.ContextMenuStrip = cpt_ContextMenuStrip;
			crl_RichTextBox.MouseUp += crl_RichTextBox_MouseUp;
			crl_RichTextBox.KeyUp += crl_RichTextBox_KeyUp;
			// A selection change refreshes command enablement only. The status bar is refreshed
			// from KeyUp, MouseUp, SetText and the edit commands that move the caret.
			crl_RichTextBox.SelectionChanged += TextEditorControl_UpdateGUI;

			//Init with empty body
			SetText(string.Empty);

			// Enter and Leave also rerun the enablement logic, so paste state reflects clipboard
			// changes made while focus was elsewhere.
			this.Enter += TextEditorControl_UpdateGUI;
			this.Leave += TextEditorControl_UpdateGUI;
		}

		#region Public Properties

		/// <summary>
		/// Text of RichTextBox
		/// </summary>
		public string TextBody
		{
			get { return crl_RichTextBox.Text; }
			// Null is stored as an empty string; SetText also focuses the box and refreshes the
			// status strip.
			set { SetText(value ?? string.Empty); }
		}
		
		/// <summary>
		/// Font of RichTextBox
		/// </summary>
		public Font TextBodyFont
		{
			get { return crl_RichTextBox.Font; }
			// Null falls back to the system default font instead of being passed to the
			// RichTextBox.
			set { crl_RichTextBox.Font = value ?? SystemFonts.DefaultFont; }
		}

		/// <summary>
		/// Provides direct acccess to textbox control
		/// </summary>
		[Browsable(false)]
		public RichTextBox TextBodyControl => crl_RichTextBox;

		/// <summary>
		/// Boolean ReadOnly
		/// </summary>
		public bool ReadOnly
		{
			get { return crl_RichTextBox.ReadOnly; }
			set { crl_RichTextBox.ReadOnly = value; }
		}

		/// <summary>
		/// Boolean UrlSupport
		/// </summary>
		public bool UrlSupport
		{
			get { return crl_RichTextBox.DetectUrls; }
			set { crl_RichTextBox.DetectUrls = value; }
		}

		/// <summary>
		/// Boolean FontSupport
		/// </summary>
		[Browsable(false)]
		public bool FontSupport
		{
			get { return m_FontSupport; }
			// The setter does not refresh the UI; the font commands appear or disappear at the
			// next menu opening, selection change, Enter or Leave.
			set { m_FontSupport = value; }
		}

		#endregion Public Properties

		#region Support Methods

		/// <summary>
		/// InitImageList
		/// </summary>
		private void InitImageList()
		{
			// Order matters: InitContextMenuStrip and InitToolStrip read these icons by position 0
			// to 6, so inserting an icon shifts every later index. This method must run before
			// those two.
			cpt_ImageList.Images.Add(LR.GetIcon("Undo.ico"));
			cpt_ImageList.Images.Add(LR.GetIcon("Redo.ico"));
			cpt_ImageList.Images.Add(LR.GetIcon("Cut.ico"));
			cpt_ImageList.Images.Add(LR.GetIcon("Copy.ico"));
			cpt_ImageList.Images.Add(LR.GetIcon("Paste.ico"));
			cpt_ImageList.Images.Add(LR.GetIcon("SelectAll.ico"));
			cpt_ImageList.Images.Add(LR.GetIcon("Font.ico"));
		}

		/// <summary>
		/// InitContextMenuStrip
		/// </summary>
		private void InitContextMenuStrip()
		{
			//Set Image for menu item
			undoMenuItem.Image = cpt_ImageList.Images[0];
			redoMenuItem.Image = cpt_ImageList.Images[1];
			cutMenuItem.Image = cpt_ImageList.Images[2];
			copyMenuItem.Image = cpt_ImageList.Images[3];
			pasteMenuItem.Image = cpt_ImageList.Images[4];
			selectallMenuItem.Image = cpt_ImageList.Images[5];
			fontMenuItem.Image = cpt_ImageList.Images[6];

			//Attach event handler
			undoMenuItem.Click += UndoMenuItem_Click;
			redoMenuItem.Click += RedoMenuItem_Click;
			cutMenuItem.Click += CutMenuItem_Click;
			copyMenuItem.Click += CopyMenuItem_Click;
			pasteMenuItem.Click += PasteMenuItem_Click;
			selectallMenuItem.Click += SelectAllMenuItem_Click;
			fontMenuItem.Click += FontMenuItem_Click;

			//Attach event handler
			cpt_ContextMenuStrip.Opening += cpt_ContextMenuStrip_Opening;
		}

		/// <summary>
		/// InitToolStrip
		/// </summary>
		private void InitToolStrip()
		{
			//Set Image for tool strip item
			undoToolStripButton.Image = cpt_ImageList.Images[0];
			redoToolStripButton.Image = cpt_ImageList.Images[1];
			cutToolStripButton.Image = cpt_ImageList.Images[2];
			copyToolStripButton.Image = cpt_ImageList.Images[3];
			pasteToolStripButton.Image = cpt_ImageList.Images[4];
			selectallToolStripButton.Image = cpt_ImageList.Images[5];
			fontToolStripButton.Image = cpt_ImageList.Images[6];

			//Set ToolTip for tool strip item
			undoToolStripButton.ToolTipText = Ralvatix.Tools.Resources.Strings.UndoToolTip;
			redoToolStripButton.ToolTipText = Ralvatix.Tools.Resources.Strings.RedoToolTip;
			cutToolStripButton.ToolTipText = Ralvatix.Tools.Resources.Strings.CutToolTip;
			copyToolStripButton.ToolTipText = Ralvatix.Tools.Resources.Strings.CopyToolTip;
			pasteToolStripButton.ToolTipText = Ralvatix.Tools.Resources.Strings.PasteToolTip;
			selectallToolStripButton.ToolTipText = Ralvatix.Tools.Resources.Strings.SelectAllToolTip;
			fontToolStripButton.ToolTipText = Ralvatix.Tools.Resources.Strings.FontToolTip;

			//Disable button
			undoToolStripButton.Enabled = false;
			// The buttons stay disabled until cpt_ContextMenuStrip_Opening first runs and applies
			// the real rules.
			redoToolStripButton.Enabled = false;
			cutToolStripButton.Enabled = false;
			copyToolStripButton.Enabled = false;
			pasteToolStripButton.Enabled = false;
			selectallToolStripButton.Enabled = false;
			fontToolStripButton.Enabled = false;

			//Attach event handler
			cpt_ToolStrip.ItemClicked += OnCommandsToolStrip;
		}

		/// <summary>
		/// InitStatusStrip
		/// </summary>
		private void InitStatusStrip()
		{
			//Set Font
			cpt_StatusStrip.Font = SystemFonts.DefaultFont;
		}

		/// <summary>
		/// <see cref="UpdateStatusStrip"/> <br/>
		/// Update content of Status Strip
		/// </summary>
		private void UpdateStatusStrip()
		{
			int selectionEndIndex = crl_RichTextBox.SelectionStart + crl_RichTextBox.SelectionLength;
			int selectionEndLine = crl_RichTextBox.GetLineFromCharIndex(selectionEndIndex);

			int currentLineIndex = crl_RichTextBox.GetFirstCharIndexFromLine(selectionEndLine);

			int ColumnPosition = selectionEndIndex - currentLineIndex;

			lineStatusStripLabel.Text = string.Format("{0}: {1}", Strings.Ln, selectionEndLine + 1);
			columnStatusStripLabel.Text = string.Format("{0}: {1}", Strings.Col, ColumnPosition + 1);
			// Shows the mode tracked in m_OvertypeMode.
			overStatusStripLabel.Text = string.Format("{0}: {1}", Strings.OverMode, m_OvertypeMode ? Strings.OvertypeOver : Strings.OvertypeIns);
		}

		/// <summary>
		/// Show Text into Text Area
		/// </summary>
		/// <param name="text">String to Set</param>
		private void SetText(string text)
		{
			// Replaces the whole content; the status strip is refreshed afterwards so it reports
			// the caret in the new text.
			crl_RichTextBox.Text = text;

			//Set Focus
			crl_RichTextBox.Select();

			//Update Status Strip
			UpdateStatusStrip();
		}

		/// <summary>
		/// Clears the content of the current textbox
		/// </summary>
		public void ClearText()
		{
			// Clearing the undo history after the text means Undo cannot bring the old content
			// back. This method does not call UpdateStatusStrip itself.
			crl_RichTextBox.Clear();
			crl_RichTextBox.ClearUndo();
		}

		#endregion Support Methods

		#region Event Handlers

		/// <summary>
		/// <see cref="OnCommandsToolStrip"/> <br/>
		/// Event Handler Method for Command Tool Strips
		/// </summary>
		/// <remarks>Actions are being as menu-ish object - do-able</remarks>
		private void OnCommandsToolStrip(object sender, ToolStripItemClickedEventArgs e)
		{
			// Matches the clicked item by reference against each button and forwards to the
			// corresponding menu handler; separators and any other item fall through and do
			// nothing. The sender passed on is not read by those handlers.
			if (e.ClickedItem == undoToolStripButton)
			{
				UndoMenuItem_Click(cpt_ContextMenuStrip, EventArgs.Empty);
				return;
			}

			if (e.ClickedItem == redoToolStripButton)
			{
				RedoMenuItem_Click(cpt_ContextMenuStrip, EventArgs.Empty);
				return;
			}

			if (e.ClickedItem == cutToolStripButton)
			{
				CutMenuItem_Click(cpt_ContextMenuStrip, EventArgs.Empty);
				return;
			}

			if (e.ClickedItem == copyToolStripButton)
			{
				CopyMenuItem_Click(cpt_ContextMenuStrip, EventArgs.Empty);
				return;
			}

			if (e.ClickedItem == pasteToolStripButton)
			{
				PasteMenuItem_Click(cpt_ContextMenuStrip, EventArgs.Empty);
				return;
			}

			if (e.ClickedItem == selectallToolStripButton)
			{
				SelectAllMenuItem_Click(cpt_ContextMenuStrip, EventArgs.Empty);
				return;
			}

			if (e.ClickedItem == fontToolStripButton)
			{
				FontMenuItem_Click(cpt_ContextMenuStrip, EventArgs.Empty);
				return;
			}
		}

		/// <summary>
		/// <see cref="UndoMenuItem_Click"/> <br/>
		/// Event Handler Method for undoMeniItem Click
		/// </summary>
		private void UndoMenuItem_Click(object sender, EventArgs e)
		{
			// Undo can move the caret and change line lengths, so the status strip is refreshed
			// afterwards.
			crl_RichTextBox.Undo();
			UpdateStatusStrip();
		}

		/// <summary>
		/// <see cref="RedoMenuItem_Click"/> <br/>
		/// Event Handler Method for redoMeniItem Click
		/// </summary>
		private void RedoMenuItem_Click(object sender, EventArgs e)
		{
			crl_RichTextBox.Redo();
			UpdateStatusStrip();
		}

		/// <summary>
		/// <see cref="CutMenuItem_Click"/> <br/>
		/// Event Handler Method for cutMeniItem Click
		/// </summary>
		private void CutMenuItem_Click(object sender, EventArgs e)
		{
			crl_RichTextBox.Cut();
			UpdateStatusStrip();
		}

		/// <summary>
		/// <see cref="CopyMenuItem_Click"/> <br/>
		/// Event Handler Method for copyMeniItem Click
		/// </summary>
		private void CopyMenuItem_Click(object sender, EventArgs e)
		{
			// Copy changes neither the text nor the caret, so no status refresh follows.
			crl_RichTextBox.Copy();
		}
		
		/// <summary>
		/// <see cref="PasteMenuItem_Click"/> <br/>
		/// Event Handler Method for pasteMeniItem Click
		/// </summary>
		private void PasteMenuItem_Click(object sender, EventArgs e)
		{
			crl_RichTextBox.Paste();
			UpdateStatusStrip();
		}

		/// <summary>
		/// <see cref="SelectAllMenuItem_Click"/> <br/>
		/// Event Handler Method for selectallMenuItem Click
		/// </summary>
		private void SelectAllMenuItem_Click(object sender, EventArgs e)
		{
			crl_RichTextBox.SelectAll();
			UpdateStatusStrip();
		}

		/// <summary>
		/// <see cref="FontMenuItem_Click"/> <br/>
		/// Event Handler Method for fontMenuItem Click
		/// </summary>
		private void FontMenuItem_Click(object sender, EventArgs e)
		{
			// A fresh dialog is created and disposed per use; ShowColor lets the same dialog also
			// choose the text colour. Cancelling leaves everything unchanged.
			using (FontDialog fd = new FontDialog())
			{
                fd.ShowColor = true;
                if (fd.ShowDialog() == DialogResult.OK)
				{
					// With a selection, only the selected range gets the new font and colour; with
					// none, the whole control's Font and ForeColor are replaced.
					if (crl_RichTextBox.SelectionLength > 0)
					{
						crl_RichTextBox.SelectionFont = fd.Font;
                        crl_RichTextBox.SelectionColor = fd.Color;
					}
					else
					{
						crl_RichTextBox.Font = fd.Font;
                        crl_RichTextBox.ForeColor = fd.Color;
					}
				}
			}
		}

        /// <summary>
        /// Adapts the enablement logic to plain EventArgs events; a new CancelEventArgs is passed
        /// because the handler never reads its argument.
        /// </summary>
        private void TextEditorControl_UpdateGUI(object sender, EventArgs e)
        {
            cpt_ContextMenuStrip_Opening(cpt_ContextMenuStrip, new System.ComponentModel.CancelEventArgs());
        }

		/// <summary>
		/// <see cref="cpt_ContextMenuStrip_Opening"/> <br/>
		/// Event Handler Method for cpt_ContextMenuStrip Opening
		/// </summary>
		private void cpt_ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// Undo and redo follow the box's own history. Cut needs an editable box and a
			// non-empty selection, copy only a non-empty selection (it stays available when
			// read-only), and select-all needs any text.
			undoToolStripButton.Enabled = undoMenuItem.Enabled = crl_RichTextBox.CanUndo;
			redoToolStripButton.Enabled = redoMenuItem.Enabled = crl_RichTextBox.CanRedo;
			cutToolStripButton.Enabled = cutMenuItem.Enabled = !crl_RichTextBox.ReadOnly && crl_RichTextBox.SelectionLength > 0;
			copyToolStripButton.Enabled = copyMenuItem.Enabled = crl_RichTextBox.SelectionLength > 0;
			selectallToolStripButton.Enabled = selectallMenuItem.Enabled = crl_RichTextBox.TextLength > 0;

            // A read-only box never allows paste, so the clipboard is only inspected when editing
            // is possible.
            bool paste_enabled = !crl_RichTextBox.ReadOnly;
            if (paste_enabled)
            {
                Dictionary<string, DataFormats.Format> formats = new Dictionary<string, DataFormats.Format>
                {
                    {DataFormats.Locale, DataFormats.GetFormat(DataFormats.Locale)},
                    {DataFormats.Html, DataFormats.GetFormat(DataFormats.Html)},
                    {DataFormats.Rtf, DataFormats.GetFormat(DataFormats.Rtf)},
                    {DataFormats.StringFormat, DataFormats.GetFormat(DataFormats.StringFormat)},
                    {DataFormats.Text, DataFormats.GetFormat(DataFormats.Text)},
                    {DataFormats.OemText, DataFormats.GetFormat(DataFormats.OemText)},
                    {DataFormats.UnicodeText, DataFormats.GetFormat(DataFormats.UnicodeText)}
                };

                // Drops each text-like format that the RichTextBox reports it cannot paste, so
                // only formats it accepts are checked against the clipboard.
                List<string> not_supported_formats = formats.Where(frmt => !crl_RichTextBox.CanPaste(frmt.Value))
                                                            .Select(frmt => frmt.Key).ToList();

                foreach (string key in not_supported_formats)
                    formats.Remove(key);

                paste_enabled = false;
                // Paste is enabled only if the clipboard holds at least one remaining format; for
                // example, a clipboard holding only an image matches none of these keys and leaves
                // paste disabled.
                if (formats.Count > 0)
                {
                    if (formats.Any(frmt => Clipboard.ContainsData(frmt.Key)))
                        paste_enabled = true;
                }
            }

            pasteToolStripButton.Enabled = pasteMenuItem.Enabled = paste_enabled;

			// Font controls are both disabled and hidden without FontSupport, and the separators
			// before them are hidden too so no stray divider remains.
			fontToolStripButton.Enabled = fontMenuItem.Enabled = m_FontSupport;
			fontToolStripButton.Visible = fontMenuItem.Visible = m_FontSupport;
			toolStripSeparator3.Visible = menuStripSeparator3.Visible = m_FontSupport;
		}

		/// <summary>
		/// <see cref="crl_RichTextBox_KeyUp"/> <br/>
		/// Event Handler Method for crl_RichTextBox KeyUp
		/// </summary>
		private void crl_RichTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			// Only a bare Insert toggles the mode; Shift+Insert or Ctrl+Insert leave it unchanged.
			// Every key release still refreshes the status strip since typing and navigation move
			// the caret.
			if (e.KeyCode == Keys.Insert && e.Modifiers == Keys.None)
			{
				m_OvertypeMode = !m_OvertypeMode;
			}
			UpdateStatusStrip();
		}

		/// <summary>
		/// <see cref="crl_RichTextBox_MouseUp"/> <br/>
		/// Event Handler Method for crl_RichTextBox MouseUp
		/// </summary>
		private void crl_RichTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			// Clicks and drags move the caret or selection, so line and column are recomputed on
			// release.
			UpdateStatusStrip();
		}

		#endregion Event Handlers

		#region Windows Form Designer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container holds the context menu and image list created against it;
			// child controls are disposed by the base call.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextEditorControl));
			this.cpt_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.undoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.redoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.cutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.selectallMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.fontMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.crl_RichTextBox = new System.Windows.Forms.RichTextBox();
			this.cpt_FontDialog = new System.Windows.Forms.FontDialog();
			this.cpt_StatusStrip = new System.Windows.Forms.StatusStrip();
			this.emptyStatusStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.lineStatusStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.columnStatusStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.overStatusStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.cpt_ToolStrip = new System.Windows.Forms.ToolStrip();
			this.undoToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.redoToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.cutToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.pasteToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.selectallToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.fontToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.cpt_ImageList = new System.Windows.Forms.ImageList(this.components);
			this.cpt_ContextMenuStrip.SuspendLayout();
			this.cpt_StatusStrip.SuspendLayout();
			this.cpt_ToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// cpt_ContextMenuStrip
			// 
			this.cpt_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoMenuItem,
            this.redoMenuItem,
            this.menuStripSeparator1,
            this.cutMenuItem,
            this.copyMenuItem,
            this.pasteMenuItem,
            this.menuStripSeparator2,
            this.selectallMenuItem,
            this.menuStripSeparator3,
            this.fontMenuItem});
			this.cpt_ContextMenuStrip.Name = "m_contextMenuStrip";
			resources.ApplyResources(this.cpt_ContextMenuStrip, "cpt_ContextMenuStrip");
			// 
			// undoMenuItem
			// 
			this.undoMenuItem.Name = "undoMenuItem";
			resources.ApplyResources(this.undoMenuItem, "undoMenuItem");
			// 
			// redoMenuItem
			// 
			this.redoMenuItem.Name = "redoMenuItem";
			resources.ApplyResources(this.redoMenuItem, "redoMenuItem");
			// 
			// menuStripSeparator1
			// 
			this.menuStripSeparator1.Name = "menuStripSeparator1";
			resources.ApplyResources(this.menuStripSeparator1, "menuStripSeparator1");
			// 
			// cutMenuItem
			// 
			this.cutMenuItem.Name = "cutMenuItem";
			resources.ApplyResources(this.cutMenuItem, "cutMenuItem");
			// 
			// copyMenuItem
			// 
			this.copyMenuItem.Name = "copyMenuItem";
			resources.ApplyResources(this.copyMenuItem, "copyMenuItem");
			// 
			// pasteMenuItem
			// 
			this.pasteMenuItem.Name = "pasteMenuItem";
			resources.ApplyResources(this.pasteMenuItem, "pasteMenuItem");
			// 
			// menuStripSeparator2
			// 
			this.menuStripSeparator2.Name = "menuStripSeparator2";
			resources.ApplyResources(this.menuStripSeparator2, "menuStripSeparator2");
			// 
			// selectallMenuItem
			// 
			this.selectallMenuItem.Name = "selectallMenuItem";
			resources.ApplyResources(this.selectallMenuItem, "selectallMenuItem");
			// 
			// menuStripSeparator3
			// 
			this.menuStripSeparator3.Name = "menuStripSeparator3";
			resources.ApplyResources(this.menuStripSeparator3, "menuStripSeparator3");
			// 
			// fontMenuItem
			// 
			this.fontMenuItem.Name = "fontMenuItem";
			resources.ApplyResources(this.fontMenuItem, "fontMenuItem");
			// 
			// crl_RichTextBox
			// 
			resources.ApplyResources(this.crl_RichTextBox, "crl_RichTextBox");
			this.crl_RichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.crl_RichTextBox.Name = "crl_RichTextBox";
			this.crl_RichTextBox.Text = "";
			// 
			// cpt_StatusStrip
			// 
			this.cpt_StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.emptyStatusStripLabel,
            this.lineStatusStripLabel,
            this.columnStatusStripLabel,
            this.overStatusStripLabel});
			resources.ApplyResources(this.cpt_StatusStrip, "cpt_StatusStrip");
			this.cpt_StatusStrip.Name = "cpt_StatusStrip";
			this.cpt_StatusStrip.SizingGrip = false;
			// 
			// emptyStatusStripLabel
			// 
			resources.ApplyResources(this.emptyStatusStripLabel, "emptyStatusStripLabel");
			this.emptyStatusStripLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.emptyStatusStripLabel.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.emptyStatusStripLabel.Name = "emptyStatusStripLabel";
			this.emptyStatusStripLabel.Spring = true;
			// 
			// lineStatusStripLabel
			// 
			this.lineStatusStripLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.lineStatusStripLabel.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.lineStatusStripLabel.Name = "lineStatusStripLabel";
			resources.ApplyResources(this.lineStatusStripLabel, "lineStatusStripLabel");
			// 
			// columnStatusStripLabel
			// 
			this.columnStatusStripLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.columnStatusStripLabel.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.columnStatusStripLabel.Name = "columnStatusStripLabel";
			resources.ApplyResources(this.columnStatusStripLabel, "columnStatusStripLabel");
			// 
			// overStatusStripLabel
			// 
			this.overStatusStripLabel.Name = "overStatusStripLabel";
			resources.ApplyResources(this.overStatusStripLabel, "overStatusStripLabel");
			// 
			// cpt_ToolStrip
			// 
			this.cpt_ToolStrip.AllowItemReorder = true;
			this.cpt_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.cpt_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripButton,
            this.redoToolStripButton,
            this.toolStripSeparator1,
            this.cutToolStripButton,
            this.copyToolStripButton,
            this.pasteToolStripButton,
            this.toolStripSeparator2,
            this.selectallToolStripButton,
            this.toolStripSeparator3,
            this.fontToolStripButton});
			resources.ApplyResources(this.cpt_ToolStrip, "cpt_ToolStrip");
			this.cpt_ToolStrip.Name = "cpt_ToolStrip";
			// 
			// undoToolStripButton
			// 
			this.undoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.undoToolStripButton, "undoToolStripButton");
			this.undoToolStripButton.Name = "undoToolStripButton";
			// 
			// redoToolStripButton
			// 
			this.redoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.redoToolStripButton, "redoToolStripButton");
			this.redoToolStripButton.Name = "redoToolStripButton";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// cutToolStripButton
			// 
			this.cutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.cutToolStripButton, "cutToolStripButton");
			this.cutToolStripButton.Name = "cutToolStripButton";
			// 
			// copyToolStripButton
			// 
			this.copyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.copyToolStripButton, "copyToolStripButton");
			this.copyToolStripButton.Name = "copyToolStripButton";
			// 
			// pasteToolStripButton
			// 
			this.pasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.pasteToolStripButton, "pasteToolStripButton");
			this.pasteToolStripButton.Name = "pasteToolStripButton";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// selectallToolStripButton
			// 
			this.selectallToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.selectallToolStripButton, "selectallToolStripButton");
			this.selectallToolStripButton.Name = "selectallToolStripButton";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// fontToolStripButton
			// 
			this.fontToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.fontToolStripButton, "fontToolStripButton");
			this.fontToolStripButton.Name = "fontToolStripButton";
			// 
			// cpt_ImageList
			// 
			this.cpt_ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.cpt_ImageList, "cpt_ImageList");
			this.cpt_ImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// TextEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cpt_StatusStrip);
			this.Controls.Add(this.crl_RichTextBox);
			this.Controls.Add(this.cpt_ToolStrip);
			this.Name = "TextEditorControl";
			this.cpt_ContextMenuStrip.ResumeLayout(false);
			this.cpt_StatusStrip.ResumeLayout(false);
			this.cpt_StatusStrip.PerformLayout();
			this.cpt_ToolStrip.ResumeLayout(false);
			this.cpt_ToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Windows Form Designer
	}
}
