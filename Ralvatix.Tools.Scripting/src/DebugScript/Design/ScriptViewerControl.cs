/*
 * A read-only debugging view of one script module, split across four Scintilla editors for the
 * algorithm text, local code, constructor and destructor, each on its own SandDock tab page.
 * LoadScript fills the editors, disables the ones with no code, restores enabled breakpoints as
 * marker 0 and raises BreakpointChanged for each; margin clicks and
 * InsertBreakpoint/DeleteBreakpoint report user toggles the same way. IndicateLine marks the
 * debugger's current line with indicator 1 and marker 10, switches to its tab and remembers it in
 * m_oldPosition so DeleteOldIndicator can remove it before the next one. Pointer movement picks
 * out the word under the mouse and asks GetArgumentValue subscribers for a value to show in a
 * tooltip. The constructor builds all editors and tabs first, and every other member relies on
 * them existing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TD.SandDock;
using Ralvatix.Debugger.ManagedDebugger;
using System.ComponentModel;
using ScintillaNET;
using TabPage = TD.SandDock.TabPage;
using TabControl = TD.SandDock.TabControl;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    public class ScriptViewerControl : UserControl
    {
        Scintilla m_textScript;
        Scintilla m_textLocalCod;
        Scintilla m_textConstructor;
        Scintilla m_textDestructor;
        TabPage m_scriptPage;
        TabPage m_localCodPage;
        TabPage m_constructorPage;
        TabPage m_destructorPage;
        /// <summary>
        /// Owned directly by the control rather than by components, so Dispose releases it
        /// separately.
        /// </summary>
        readonly ToolTip m_toolTip = new ToolTip();//информация аргументе
        TabControl m_scriptPatsTab;
        /// <summary>
        /// Last position shown by IndicateLine. DeleteOldIndicator clears its highlight and then
        /// resets it with Clean rather than setting it to null.
        /// </summary>
        CodePosition m_oldPosition;
        /// <summary>
        /// Module id and algorithm name saved by LoadScript and stamped on every Breakpoint this
        /// control creates.
        /// </summary>
        private Guid m_Id;
        private string m_strId;
        /// <summary>
        /// Word last found under the mouse; GetArgumentValue is raised only when the word differs
        /// from this.
        /// </summary>
        string m_pointWord;
        IContainer components;

        /// <summary>
        /// Subscribers receive the word in Message and may replace it with a value; a tooltip is
        /// shown only if Message comes back changed.
        /// </summary>
        public event EventHandler<DebuggerSendMessageEventArgs> GetArgumentValue;
        public event EventHandler<CarretPositionEventArgs> ChangedCarretPosition;
        public event EventHandler<BreakpointEventArgs> BreakpointChanged;
        public event EventHandler<EventArgs> ChangedDebuggerPosition;

        public ScriptViewerControl()
        {
            InitializeComponent();
            InitializeTabs();
            m_oldPosition = new CodePosition();
        }
        /// <summary>
        /// Reports 1-based line and column plus the insert/overtype label of whichever editor
        /// raised the update.
        /// </summary>
        private void TextBox_UpdateUI(object sender, NativeScintillaEventArgs e)
        {
            Scintilla textBox = (Scintilla)sender;
            if (ChangedCarretPosition != null)
            {
                CarretPositionEventArgs args = new CarretPositionEventArgs(textBox.Caret.LineNumber + 1,
                    textBox.NativeInterface.GetColumn(textBox.NativeInterface.GetCurrentPos()) + 1,
                    textBox.NativeInterface.GetOvertype() == true ? Resources.Strings.OvertypeOvr : Resources.Strings.OvertypeIns);
                ChangedCarretPosition(this, args);
            }
        }
        /// <summary>
        /// Widens the line-number margin in bands by zoom level, e.g. Zoom 5 falls in [2, 10) and
        /// gives width 40. A zoom below -10 matches no band and keeps the current width.
        /// </summary>
        private static void TextBox_ZoomChanged(object sender, EventArgs e)
        {
            Scintilla textBox = (Scintilla)sender;
            if ((textBox.Zoom >= -10) && (textBox.Zoom < -2)) textBox.Margins.Margin0.Width = 20;
            if ((textBox.Zoom >= -2) && (textBox.Zoom < 2)) textBox.Margins.Margin0.Width = 30;
            if ((textBox.Zoom >= 2) && (textBox.Zoom < 10)) textBox.Margins.Margin0.Width = 40;
            if ((textBox.Zoom >= 10) && (textBox.Zoom < 15)) textBox.Margins.Margin0.Width = 50;
            if ((textBox.Zoom >= 15)) textBox.Margins.Margin0.Width = 70;
        }
        /// <summary>
        /// Only clicks in a margin that toggles marker 0 (Margin1, as set up in InitTextBox) count
        /// as breakpoint clicks.
        /// </summary>
        private void textBox_MarginClick(object sender, MarginClickEventArgs e)
        {
            if (e.ToggleMarkerNumber != 0)
                return;

            // The editor of the selected tab is used, not the sender, so the line and code part
            // both follow the visible page.
            Scintilla textBox = GetTextBox();
            List<Marker> markers = textBox.Lines[e.Line.Number].GetMarkers();

            // A line with exactly one marker is reported as an enabled breakpoint; the line number
            // is made 1-based, so clicking index 4 gives LineNumber 5.
            Breakpoint brPoint = new Breakpoint
            {
                CodePart = GetCodePart(),
                LineNumber = e.Line.Number + 1,
                AlgorithmName = m_strId,
                ScriptModuleId = m_Id,
                State = (markers.Count == 1) ? true : false
            };
            BreakpointEventArgs args = new BreakpointEventArgs
            {
                BreakPoint = brPoint,
                State = brPoint.State
            };
            if (BreakpointChanged != null)
            {
                BreakpointChanged(this, args);
            }
        }

    
        /// <summary>
        /// Editors are created before their pages so InitPage can place each one inside its page;
        /// the tab control is filled last and docked over the whole control.
        /// </summary>
        void InitializeTabs()
        {
            //Текст алгоритма
            InitTextBox(ref m_textScript);
            //Локальный код
            InitTextBox(ref m_textLocalCod);
            //Конструктор
            InitTextBox(ref m_textConstructor);
            //Деструктор
            InitTextBox(ref m_textDestructor);

            //Страница Алгоритма
            InitPage(ref m_scriptPage, Resources.Strings.TabScript, null, m_textScript);
            //Страница лок. кода
            InitPage(ref m_localCodPage, Resources.Strings.TabLocalCod, null, m_textLocalCod);
            //Страница конструктора
            InitPage(ref m_constructorPage, Resources.Strings.TabConstructor, null, m_textConstructor);
            //Страница деструктора
            InitPage(ref m_destructorPage, Resources.Strings.TabDestructor, null, m_textDestructor);

            //Табкоктрол
            m_scriptPatsTab = new TabControl()
            {
                Renderer = new TD.SandDock.Rendering.WhidbeyRenderer(),
                Dock = DockStyle.Fill
            };
            m_scriptPatsTab.TabPages.AddRange(new[] { m_scriptPage, m_localCodPage, m_constructorPage, m_destructorPage });
            Controls.Add(m_scriptPatsTab);
        }

        #region работа с контролом
        /// <summary>
        /// Text is assigned before the editors are set read-only, and breakpoints are restored
        /// after both the text and m_Id/m_strId are in place. An editor with no code is disabled,
        /// which also makes LoadBreakPoints skip it.
        /// </summary>
        public void LoadScript(ScriptCode scriptModule, AlgoritmInfo fullName)
        {
            if ((scriptModule.LocalCode != null) &&
                (!string.IsNullOrEmpty(scriptModule.LocalCode.Code)))
                m_textLocalCod.Text = scriptModule.LocalCode.Code;
            else
                m_textLocalCod.Enabled = false;

            if ((scriptModule.Constructor != null) &&
                (!string.IsNullOrEmpty(scriptModule.Constructor.Code)))
                m_textConstructor.Text = scriptModule.Constructor.Code;
            else
                m_textConstructor.Enabled = false;

            if ((scriptModule.Destructor != null) &&
                (!string.IsNullOrEmpty(scriptModule.Destructor.Code)))
                m_textDestructor.Text = scriptModule.Destructor.Code;
            else
                m_textDestructor.Enabled = false;

            // Only the first section whose PublishName equals the algorithm's full name is shown;
            // if none matches, the algorithm editor is left as it was.
            foreach (ScriptSection section in scriptModule.Scripts)
            {
                if (section.PublishName == fullName.FullName)
                {
                    if (!string.IsNullOrEmpty(section.Code))
                        m_textScript.Text = section.Code;
                    else
                        m_textScript.Enabled = false;
                    break;
                }
            }
            m_Id = scriptModule.ScriptId;
            m_strId = fullName.FullName;

            LoadBreakPoints(scriptModule, fullName);

            //только для просмотра
            m_textScript.NativeInterface.SetReadOnly(true);
            m_textLocalCod.NativeInterface.SetReadOnly(true);
            m_textConstructor.NativeInterface.SetReadOnly(true);
            m_textDestructor.NativeInterface.SetReadOnly(true);
        }

        /// <summary>
        /// Nothing happens for a null module or an empty or null breakpoint list.
        /// </summary>
        private void LoadBreakPoints(ScriptCode script, AlgoritmInfo fullName)
        {
            if ((script == null) || (script.Breakpoints == null) || (script.Breakpoints.Count <= 0))
                return;

            foreach (Breakpoint brpoint in script.Breakpoints)
            {
                // Breakpoints belonging to other algorithms of the same module are ignored.
                if (brpoint.AlgorithmName != fullName.FullName)
                {
                    continue;
                }
                // Only enabled breakpoints on enabled editors are restored. The stored number is
                // 1-based, so LineNumber 12 becomes Lines[11]. A line that already has two or more
                // markers is left alone and no event is raised for it.
                if ((brpoint.CodePart == ScriptCodePart.LocalCode) && (brpoint.State == true) && (m_textLocalCod.Enabled == true))
                {
                    Line line = m_textLocalCod.Lines[brpoint.LineNumber - 1];
                    if (line.GetMarkers().Count < 2)
                    {
                        line.AddMarker(0);
                        AddBreakpointAfterLoad(brpoint);
                    }
                }
                else if ((brpoint.CodePart == ScriptCodePart.Script) && (brpoint.State == true) && (m_textScript.Enabled == true))
                {
                    Line line = m_textScript.Lines[brpoint.LineNumber - 1];
                    if (line.GetMarkers().Count < 2)
                    {
                        line.AddMarker(0);
                        AddBreakpointAfterLoad(brpoint);
                    }
                }
                else if ((brpoint.CodePart == ScriptCodePart.Constructor) && (brpoint.State == true) && (m_textConstructor.Enabled == true))
                {
                    Line line = m_textConstructor.Lines[brpoint.LineNumber - 1];
                    if (line.GetMarkers().Count < 2)
                    {
                        line.AddMarker(0);
                        AddBreakpointAfterLoad(brpoint);
                    }
                }
                else if ((brpoint.CodePart == ScriptCodePart.Destructor) && (brpoint.State == true) && (m_textDestructor.Enabled == true))
                {
                    Line line = m_textDestructor.Lines[brpoint.LineNumber - 1];
                    if (line.GetMarkers().Count < 2)
                    {
                        line.AddMarker(0);
                        AddBreakpointAfterLoad(brpoint);
                    }
                }
            }
        }

        /// <summary>
        /// Re-raises the loaded breakpoint unchanged, so listeners learn about restored breakpoints
        /// through the same event as user toggles; a disabled breakpoint raises nothing.
        /// </summary>
        void AddBreakpointAfterLoad(Breakpoint brpoint)
        {
            if (brpoint.State == true)
            {
                BreakpointEventArgs args = new BreakpointEventArgs
                {
                    BreakPoint = brpoint,
                    State = brpoint.State
                };
                if (BreakpointChanged != null)
                {
                    BreakpointChanged(this, args);
                }
            }
        }
        #endregion работа с контролом

        #region методы работы с отладчиком
        /// <summary>
        /// Takes the page by ref so the caller's field receives the newly created page.
        /// </summary>
        private static void InitPage(ref TabPage page, string text, System.Drawing.Image image, Control control)
        {
            page = new TabPage { Dock = DockStyle.Fill, Text = text };
            if (image != null)
                page.TabImage = image;
            page.Controls.Add(control);
        }

        /// <summary>
        /// Takes the editor by ref so the caller's field is assigned. Handlers are attached here,
        /// so every event carries the raising editor as its sender.
        /// </summary>
        private void InitTextBox(ref Scintilla textBox)
        {
            textBox = new Scintilla();
            textBox.Dock = DockStyle.Fill;
            textBox.ConfigurationManager.Language = "cs";//язык для подсветки
            textBox.Indentation.SmartIndentType = SmartIndent.CPP;
            
            textBox.LineWrapping.VisualFlags = LineWrappingVisualFlags.End;//стрелка переноса строки
            //бряки и номиреции стр
            textBox.Margins.Margin1.Width = 0;//маржа с бряками
            // Clicking Margin1 toggles marker 0, which is the marker the rest of the control reads
            // and writes as a breakpoint.
            textBox.Margins.Margin1.AutoToggleMarkerNumber = 0;//отключаемые бряки
            textBox.Margins.Margin1.IsClickable = true;
            textBox.Margins.Margin1.Width = 15;
            // Marker 0's foreground and background are both set to the same raw colour value.
            textBox.NativeInterface.MarkerSetFore(0, 200);
            textBox.NativeInterface.MarkerSetBack(0, 200);
            textBox.Margins.Margin2.Width = 16;
            // Width 30 matches the band TextBox_ZoomChanged uses for zoom levels from -2 up to 2,
            // so the default zoom starts consistent.
            textBox.Margins.Margin0.Width = 30;//маржа с номериями
            //подсказки структуры кода(прямые линии)
            textBox.Indentation.ShowGuides = true;
            textBox.AllowDrop = true;

            //ЗУМ
            textBox.ZoomChanged += TextBox_ZoomChanged;
            //Субтитры
            textBox.NativeInterface.UpdateUI += TextBox_UpdateUI;
            textBox.MarginClick += textBox_MarginClick;
            textBox.MouseMove += textBox_MouseMove;
        }

        private void textBox_MouseMove(object sender, MouseEventArgs e)
        {
            Scintilla textBox = (Scintilla)sender;
            // Character offset under the pointer; the tooltip is placed one font height below the
            // pointer so it does not cover the word.
            int position = textBox.PositionFromPoint(e.Location.X, e.Location.Y);

            string temp = string.Empty;
            Point location = e.Location;
            location.Y += this.Font.Height;

            // When the pointer is past the end of the text or not on a word character, temp stays
            // empty; since that differs from any real word, the old tooltip is hidden.
            if (position < textBox.Text.Length)
            {
                // Letters, digits and '_' form a word. Example: in "a foo_1 b", pointing at index
                // 3 scans back to the space at 1, giving wordStart = 2, and forward to the space at 7,
                // giving the substring "foo_1".
                if (Char.IsLetterOrDigit(textBox.Text[position]) || (textBox.Text[position] == '_'))
                {
                    int wordStart = position;
                    for (; (wordStart >= 0) && (wordStart < textBox.Text.Length); wordStart--)
                    {
                        if ((!Char.IsLetterOrDigit(textBox.Text[wordStart])) && (textBox.Text[wordStart] != '_'))
                            break;
                    }
                    // The backward loop stops on the first non-word character, or at -1, so wordStart++
                    // moves back to the first word character.
                    wordStart++;

                    int wordEnd = position;
                    for (; wordEnd < textBox.Text.Length; wordEnd++)
                    {
                        if ((!Char.IsLetterOrDigit(textBox.Text[wordEnd])) && (textBox.Text[wordEnd] != '_'))
                            break;

                    }

                    temp = textBox.Text.Substring(wordStart, wordEnd - wordStart);
                }
            }

            // Repeated moves over the same word do nothing, so subscribers are queried once per
            // word change.
            if (m_pointWord != temp)
            {
                m_pointWord = temp;
                m_toolTip.Hide(textBox.Parent);
                var values = new DebuggerSendMessageEventArgs() { Message = m_pointWord };
                if (GetArgumentValue != null)
                    GetArgumentValue(this, values);
                // The handler signals that it has a value by changing Message; an unchanged
                // message shows no tooltip.
                if (values.Message != m_pointWord)
                    m_toolTip.Show(values.Message, textBox.Parent, location);
            }
        }


        /// <summary>
        /// Maps the selected tab to its editor, or null when no known page is selected.
        /// </summary>
        Scintilla GetTextBox()
        {
            Scintilla textBox = null;
            if (m_scriptPatsTab.SelectedPage == m_scriptPage)
            {
                textBox = m_textScript;
            }
            else if (m_scriptPatsTab.SelectedPage == m_localCodPage)
            {
                textBox = m_textLocalCod;
            }
            else if (m_scriptPatsTab.SelectedPage == m_constructorPage)
            {
                textBox = m_textConstructor;
            }
            else if (m_scriptPatsTab.SelectedPage == m_destructorPage)
            {
                textBox = m_textDestructor;
            }
            return textBox;
        }
        /// <summary>
        /// Same mapping as GetTextBox(), giving Unknown when no known page is selected.
        /// </summary>
        ScriptCodePart GetCodePart()
        {
            ScriptCodePart codePart = ScriptCodePart.Unknown;
            if (m_scriptPatsTab.SelectedPage == m_scriptPage)
            {
                codePart = ScriptCodePart.Script;
            }
            else if (m_scriptPatsTab.SelectedPage == m_localCodPage)
            {
                codePart = ScriptCodePart.LocalCode;
            }
            else if (m_scriptPatsTab.SelectedPage == m_constructorPage)
            {
                codePart = ScriptCodePart.Constructor;
            }
            else if (m_scriptPatsTab.SelectedPage == m_destructorPage)
            {
                codePart = ScriptCodePart.Destructor;
            }
            return codePart;
        }

        /// <summary>
        /// Maps a code part to its editor; Unknown yields null.
        /// </summary>
        Scintilla GetTextBox(ScriptCodePart codePart)
        {
            Scintilla textBox = null;

            if (codePart == ScriptCodePart.Script)
            {
                textBox = m_textScript;
            }
            else if (codePart == ScriptCodePart.Constructor)
            {
                textBox = m_textConstructor;
            }
            else if (codePart == ScriptCodePart.Destructor)
            {
                textBox = m_textDestructor;
            }
            else if (codePart == ScriptCodePart.LocalCode)
            {
                textBox = m_textLocalCod;
            }

            return textBox;
        }

        /// <summary>
        /// Maps a code part to its page; Unknown yields null, which callers check before selecting
        /// it.
        /// </summary>
        TabPage GetPage(ScriptCodePart codePart)
        {
            TabPage page = null;

            if (codePart == ScriptCodePart.Script)
            {
                page = m_scriptPage;
            }
            else if (codePart == ScriptCodePart.Constructor)
            {
                page = m_constructorPage;
            }
            else if (codePart == ScriptCodePart.Destructor)
            {
                page = m_destructorPage;
            }
            else if (codePart == ScriptCodePart.LocalCode)
            {
                page = m_localCodPage;
            }

            return page;
        }

        /// <summary>
        /// Toggles marker 0 on the caret line of the selected editor. state is true when a marker
        /// was added (one or fewer markers before) and false when one was removed. The returned
        /// Breakpoint has no State set and no BreakpointChanged is raised, so the caller must use
        /// the out value.
        /// </summary>
        public Breakpoint ToogleCurrentPositionBreakPoint(out bool state)
        {
            Line pos = GetTextBox().Lines.Current;
            state = (pos.GetMarkers().Count <= 1) ? true : false;
            if (state == false)
            {
                pos.DeleteMarker(0);
            }
            else
            {
                // The line is taken again from the added marker instance, and its number gives the
                // 1-based LineNumber below.
                pos = pos.AddMarker(0).Line;
            }

            Breakpoint brpoint = new Breakpoint(){
                CodePart = GetCodePart(),
                LineNumber = pos.Number + 1,
                ScriptModuleId = m_Id,
                AlgorithmName = m_strId
            };
            return brpoint;

        }

        /// <summary>
        /// When the debugger is inactive nothing changes, so any earlier indicator stays visible.
        /// </summary>
        public void RefreshView(DebugState debugState)
        {
            if (debugState.IsActive)
            {
                IndicateLine(debugState.Position);
            }
        }

       # region отладчик
        /// <summary>
        /// Removes the current-line highlight and raises ChangedDebuggerPosition.
        /// </summary>
        public void DisposePosition()
        {
            DeleteOldIndicator();
        }

        /// <summary>
        /// Clears marker 0 from all four editors without raising BreakpointChanged, so listeners
        /// are not told.
        /// </summary>
        public void DeleteAllBreakPoints()
        {
            m_textScript.Markers.DeleteAll(0);
            m_textConstructor.Markers.DeleteAll(0);
            m_textLocalCod.Markers.DeleteAll(0);
            m_textDestructor.Markers.DeleteAll(0);
        }

        /// <summary>
        /// The previous highlight is removed first, so at most one line is marked at a time. LineNo
        /// is 1-based and only values above zero are shown; e.g. LineNo 7 moves to index 6, puts
        /// indicator 1 over that line and adds marker 10 there.
        /// </summary>
        public void IndicateLine(CodePosition codePos)
        {
            try
            {
                DeleteOldIndicator();
                if (codePos != null)
                {
                    Scintilla textBox = GetTextBox(codePos.CodePart);
                    if (codePos.LineNo > 0)
                    {
                        textBox.NativeInterface.GotoLine(codePos.LineNo - 1);
                        textBox.Indicators[1].Color = Color.Yellow;
                        textBox.Indicators[1].Style = IndicatorStyle.RoundBox;
                        Line line = textBox.Lines.Current;
                        Range range = textBox.GetRange(line.StartPosition, line.EndPosition);
                        range.SetIndicator(1);//Indicator1
                        textBox.Markers[10].AddInstanceTo(codePos.LineNo - 1);
                        textBox.Markers[10].ForeColor = Color.Yellow;
                        textBox.Markers[10].SetImage(Resources.LR.GetIcon("DebugPosition.ico").ToBitmap(), Color.Black);

                        TabPage page = GetPage(codePos.CodePart);
                        if (page != null)
                        {
                            m_scriptPatsTab.SelectedPage = page;
                        }
                        // The caller's CodePosition instance is kept, and DeleteOldIndicator later
                        // calls Clean on that same object.
                        m_oldPosition = codePos;

                        //Произоша ли смена позиции
                        if (ChangedDebuggerPosition != null)
                            ChangedDebuggerPosition(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while highlighting is shown in a message box and not passed to the
                // caller.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Moves the caret and selects the tab without adding a highlight or touching
        /// m_oldPosition; LineNo 0 or less does nothing.
        /// </summary>
        public void GoCursorToLine(CodePosition codePos)
        {
            if (codePos != null)
            {
                Scintilla textBox = GetTextBox(codePos.CodePart);
                if (codePos.LineNo > 0)
                {
                    m_scriptPatsTab.SelectedPage = GetPage(codePos.CodePart);
                    textBox.NativeInterface.GotoLine(codePos.LineNo - 1);
                }
            }
        }

        /// <summary>
        /// m_oldPosition is created in the constructor, so this runs even before any line was
        /// shown. The highlight and marker 10 are cleared only for a position with a positive line
        /// number, but Clean and the event happen in every case.
        /// </summary>
        private void DeleteOldIndicator()
        {
            if (m_oldPosition != null)
            {
                Scintilla textBox = GetTextBox(m_oldPosition.CodePart);
                if (m_oldPosition.LineNo > 0)
                {
                    var line = textBox.Lines[m_oldPosition.LineNo - 1];
                    Range range = textBox.GetRange(line.StartPosition, line.EndPosition);
                    range.ClearIndicator(1);
                    // Removes every marker 10 in that editor, not just the one on the stored line.
                    textBox.Markers.DeleteAll(10);
                }
                m_oldPosition.Clean();

                if (ChangedDebuggerPosition != null)
                    ChangedDebuggerPosition(this, null);
            }
        }
        #endregion

        #endregion методы работы с отладчиком

        /// <summary>
        /// Builds the breakpoint for the selected tab, with lineNumber already 1-based, and raises
        /// BreakpointChanged.
        /// </summary>
        void OnBreakpointChanged(int lineNumber, bool state)
        {
            Breakpoint brPoint = new Breakpoint
            {
                CodePart = GetCodePart(),
                LineNumber = lineNumber,
                AlgorithmName = m_strId,
                ScriptModuleId = m_Id,
                State = state
            };
            BreakpointEventArgs args = new BreakpointEventArgs
            {
                BreakPoint = brPoint,
                State = state
            };
            if (BreakpointChanged != null)
            {
                BreakpointChanged(this, args);
            }
        }

        /// <summary>
        /// Adds marker 0 to the caret line only when it has one marker or fewer, the same rule as
        /// ToogleCurrentPositionBreakPoint, and reports the new breakpoint as enabled.
        /// </summary>
        public void InsertBreakpoint()
        {
            Scintilla textBox = GetTextBox();
            Line line = textBox.Lines.Current;

            if (line.GetMarkers().Count <= 1)
            {
                OnBreakpointChanged(line.AddMarker(0).Line.Number + 1, true);
            }
        }

        /// <summary>
        /// Removes marker 0 only when the caret line has more than one marker, and reports the
        /// breakpoint as disabled.
        /// </summary>
        public void DeleteBreakpoint()
        {
            Scintilla textBox = GetTextBox();
            Line line = textBox.Lines.Current;

            if (line.GetMarkers().Count > 1)
            {
                line.DeleteMarker(0);
                OnBreakpointChanged(line.Number + 1, false);
            }
        }

        /// <summary>
        /// The tooltip is disposed whether or not disposing is true, since it is not part of
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (m_toolTip != null)
            {
                m_toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for the user control itself; the tabs and editors are added afterwards
        /// by InitializeTabs.
        /// </summary>
        void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ScriptViewerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ScriptViewerControl";
            this.Size = new System.Drawing.Size(665, 535);
            this.ResumeLayout(false);

        }
    }
}
