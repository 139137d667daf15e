/*
 * Shows one tab per script section in a SandDock document container and routes debugger actions to
 * the ScriptViewerControl inside each tab. AddScriptTab builds the tabs and tags each page with
 * its AlgoritmInfo. Later lookups by full name (GetScriptCodePart, GetTabByScriptName) rely on
 * that tag, so a page created without one can never be found again. Toolbar methods act on the
 * active tab's viewer, taken as the page's first child control. Viewer events (breakpoint changes,
 * argument value requests, caret moves) are re-raised from this control, and the viewer that last
 * reported a debugger position is remembered so DisposePosition can remove its marker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using TD.SandDock;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    public partial class ScriptsControl : UserControl
    {
        /// <summary>
        /// Raised when any tab's viewer reports a breakpoint change; the viewer's args are passed
        /// on unchanged.
        /// </summary>
        public event EventHandler<BreakpointEventArgs> ToogleBreakPoint;
        public event EventHandler<DebuggerSendMessageEventArgs> GetArgumentValue;
        public event EventHandler<CarretPositionEventArgs> ChangedCarretPosition;
        public event EventHandler<TabChangedEventArgs> TabChanged;

        /// <summary>
        /// The viewer that most recently raised ChangedDebuggerPosition; it stays null until one
        /// does. Clear does not reset it.
        /// </summary>
        ScriptViewerControl m_lastPositionControl;

        public ScriptsControl()
        {
            InitializeComponent();

            m_lastPositionControl = null;
            // TabChanged is driven by a Click on the container, not by a tab-selection event.
            m_documentContainer.Click += new EventHandler(OnTabClick);
        }

        #region View Operation

        #region Script View Operation

        /// <summary>
        /// The tab title is the last dot-separated part of the full name, e.g. "Lib.Math.Sum" gives
        /// "Sum", while the tooltip keeps the whole name. fullName must not be null.
        /// </summary>
        void AddScriptTab(ScriptCode sc, AlgoritmInfo fullName)
        {
            string title = fullName.FullName;

            string[] nameParts = title.Split('.');
            title = nameParts[nameParts.Length - 1];

            System.Guid id = sc.ScriptId;
            ScriptViewerControl scriptControl = new ScriptViewerControl() { Dock = DockStyle.Fill };
            // The breakpoint and argument handlers are attached before LoadScript, but the caret
            // and debugger-position handlers only after it, so those two events, if raised while
            // the script loads, are not forwarded.
            scriptControl.BreakpointChanged += new EventHandler<BreakpointEventArgs>(BreakpointChanged);
            scriptControl.GetArgumentValue += new EventHandler<DebuggerSendMessageEventArgs>(OnGetArgumentValue);
            scriptControl.LoadScript(sc, fullName);
            scriptControl.ChangedCarretPosition += new EventHandler<CarretPositionEventArgs>(OnChangedCarretPosition);
            scriptControl.ChangedDebuggerPosition += new EventHandler<EventArgs>(OnChangedDebuggerPosition);
            Image scriptImage = LR.GetIcon("ScriptType.ico").ToBitmap();
            TabbedDocument tabbedDocument = InitPage(title, scriptImage, scriptControl, id, fullName);

            // InitPage always adds the viewer, so the page holds it here; this check keeps an
            // empty page out of the container.
            if (tabbedDocument.Controls.Count > 0)
            {
                m_documentContainer.Controls.Add(tabbedDocument);
                tabbedDocument.Open();
            }
        }

        /// <summary>
        /// Handles ChangedDebuggerPosition event from ScriptViewerControl.
        /// Set LastPosition to this scriptViewerControl
        /// </summary>
        private void OnChangedDebuggerPosition(object sender, EventArgs e)
        {
            // The sender is taken to be a viewer, and the last one to report a position wins.
            ScriptViewerControl svControl = (ScriptViewerControl)sender;
            if (svControl != null)
            {
                m_lastPositionControl = svControl;
            }
        }

        /// <summary>
        /// The AlgoritmInfo is stored as the Tag only when id is not Guid.Empty and the full name
        /// is non-empty. An untagged page is invisible to GetScriptCodePart and GetTabByScriptName,
        /// so ActivateScript would add a fresh tab for that script every time.
        /// </summary>
        TabbedDocument InitPage(string title, Image image, Control control, System.Guid id, AlgoritmInfo fullName)
        {
            TabbedDocument page = new TD.SandDock.TabbedDocument()
            {
                AllowClose = true,
                AllowCollapse = false,
                AllowDockCenter = false,
                Manager = m_sandDockManager,
            };

            if (id != System.Guid.Empty && !string.IsNullOrEmpty(fullName.FullName))
            {
                page.Tag = fullName;
            }

            // With an empty title, the page gets neither text nor tooltip.
            if (!string.IsNullOrEmpty(title))
            {
                page.Text = title;
                page.ToolTipText = fullName.FullName;
            }

            if (image != null)
            {
                page.TabImage = image;
            }

            page.Controls.Add(control);
            return page;
        }

        /// <summary>
        /// A linear search over the open tabs for an exact, case-sensitive FullName match. An empty
        /// fullName or an untagged page never matches, and no match returns null.
        /// </summary>
        TabbedDocument GetScriptCodePart(string fullName)
        {
            foreach (TD.SandDock.TabbedDocument td in m_documentContainer.Controls)
            {
                if (td != null)
                {
                    AlgoritmInfo name = (AlgoritmInfo)td.Tag;

                    if (name != null && (fullName != string.Empty) && (fullName == name.FullName))
                    {
                        return td;
                    }
                }
            }
            return null;
        }

        #endregion

        #endregion

        #region Toolbar actions

        /// <summary>
        /// When no tab is active, state is set to false and a new default Breakpoint is returned
        /// rather than null, so callers always get an object.
        /// </summary>
        public Breakpoint ToogleCurrentPositionBreakPoint(out bool state)
        {
            TabbedDocument td = (TabbedDocument)m_documentContainer.ActiveDocument;

            if (td != null)
            {
                ScriptViewerControl scriptControl = (ScriptViewerControl)td.Controls[0];

                if (scriptControl != null)
                {
                    Breakpoint bp = scriptControl.ToogleCurrentPositionBreakPoint(out state);
                    return bp;
                }
            }

            state = false;
            return new Breakpoint();
        }

        /// <summary>
        /// Applies to every open tab, not just the active one.
        /// </summary>
        public void DeleteAllBreakPoints()
        {
            foreach (TabbedDocument td in m_documentContainer.Controls)
            {
                ScriptViewerControl scriptControl = (ScriptViewerControl)td.Controls[0];

                if (scriptControl != null)
                {
                    scriptControl.DeleteAllBreakPoints();
                }
            }
        }
        /// <summary>
        /// Like the delete counterpart below, this does nothing when no tab is active.
        /// </summary>
        public void InsertBreakpointInCurrentPosition()
        {
            TabbedDocument td = (TabbedDocument)m_documentContainer.ActiveDocument;

            if (td != null)
            {
                ScriptViewerControl scriptControl = (ScriptViewerControl)td.Controls[0];

                if (scriptControl != null)
                {
                    scriptControl.InsertBreakpoint();
                }
            }
        }
        public void DeleteBreakpointInCurrentPosition()
        {
            TabbedDocument td = (TabbedDocument)m_documentContainer.ActiveDocument;

            if (td != null)
            {
                ScriptViewerControl scriptControl = (ScriptViewerControl)td.Controls[0];

                if (scriptControl != null)
                {
                    scriptControl.DeleteBreakpoint();
                }
            }
        }
        #endregion

        #region Loading - Moved into Program State

        /// <summary>
        /// Tabs from any previous load are closed first. Then every section of every ScriptCode
        /// gets its own tab, all inside one progress scope that reports each section's PublishName.
        /// </summary>
        public void LoadScripts(Dictionary<Guid, ScriptCode> scripts, System.Threading.ManualResetEvent ev)
        {
            Clear();
            using (new LongProcessUI(Strings.DebuggerLoadScripts))
            {
                foreach (KeyValuePair<Guid, ScriptCode> scriptContainer in scripts)
                {
                    ScriptCode script = scriptContainer.Value;

                    foreach (ScriptSection fileName in scriptContainer.Value.Scripts)
                    {
                        LongProcessUI.DoStep(Strings.LoadScripts + " " + fileName.PublishName);

                        AlgoritmInfo algInfo = new AlgoritmInfo();
                        // This is the same lookup the scripts tree uses: the first ScriptNames
                        // entry whose FullName equals the section's PublishName. With no match a
                        // new AlgoritmInfo is used, which leaves the tab untagged if its FullName
                        // is empty.
                        foreach (AlgoritmInfo ai in scriptContainer.Value.ScriptNames)
                        {
                            if (ai.FullName == fileName.PublishName)
                            {
                                algInfo = ai;
                                break;
                            }
                        }

                        AddScriptTab(script, algInfo);
                    }
                }
            }

            // ev is signalled only after the progress scope has ended, so a thread waiting on it
            // resumes once every tab has been added. A failure in Set is traced at Information
            // level and not rethrown.
            try
            {
                if (ev != null)
                {
                    ev.Set();
                }
            }
            catch (Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
        }

        /// <summary>
        /// Closes whichever document is active, repeating until none is left active.
        /// </summary>
        public void Clear()
        {
            while (m_documentContainer.ActiveDocument != null)
            {
                m_documentContainer.ActiveDocument.Close();
            }
        }

        #endregion

        #region Debugger operation

        /// <summary>
        /// Disposes the last position.
        /// </summary>
        public void DisposePosition()
        {
            // Only the viewer that last reported a position is told to remove it; other tabs are
            // not touched.
            if (m_lastPositionControl != null)
            {
                ScriptViewerControl scriptControl = m_lastPositionControl;
                if (scriptControl != null)
                {
                    scriptControl.DisposePosition();
                }
            }
        }

        /// <summary>
        /// Refreshes the view of Scripts.
        /// </summary>
        /// <param name="state">The state.</param>
        public void RefreshView(DebugState state)
        {
            // state must not be null. A null Position or an empty ModuleId means there is nothing
            // to show, and a script name with no open tab is ignored as well.
            if (state.Position != null && state.Position.ModuleId != System.Guid.Empty)
            {
                TabbedDocument dc = GetScriptCodePart(state.Position.ScriptFullName);

                if (dc != null)
                {
                    ScriptViewerControl script = (ScriptViewerControl)dc.Controls[0];
                    if (script != null)
                    {
                        // The viewer is refreshed first, and only then is its tab made active.
                        script.RefreshView(state);
                        m_documentContainer.ActiveDocument = dc;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the current script and activates him in tabs" window.
        /// </summary>
        /// <param name="pos">The position.</param>
        public void ChangeCurrentScriptTab(CodePosition pos)
        {
            // Uses the same lookup as RefreshView, but here the tab is activated before the cursor
            // is moved to the position.
            if (pos != null && pos.ModuleId != System.Guid.Empty)
            {
                TabbedDocument dc = GetScriptCodePart(pos.ScriptFullName);

                if (dc != null)
                {
                    ScriptViewerControl script = (ScriptViewerControl)dc.Controls[0];
                    if (script != null)
                    {
                        m_documentContainer.ActiveDocument = dc;
                        script.GoCursorToLine(pos);
                    }
                }
            }
        }

        #endregion

        #region Using Operation

        /// <summary>
        /// A null scriptCode does nothing. An open tab with the same FullName is reused and made
        /// active; otherwise AddScriptTab adds a new tab and opens it.
        /// </summary>
        public void ActivateScript(ScriptCode scriptCode, AlgoritmInfo fullName)
        {
            if (scriptCode != null)
            {
                TabbedDocument page = GetTabByScriptName(fullName);

                if (page != null)
                {
                    m_documentContainer.ActiveDocument = page;
                }
                else
                {
                    AddScriptTab(scriptCode, fullName);
                }
            }
        }

        /// <summary>
        /// Unlike GetScriptCodePart, this compares scriptName.FullName directly, so scriptName must
        /// not be null; untagged pages are skipped.
        /// </summary>
        TabbedDocument GetTabByScriptName(AlgoritmInfo scriptName)
        {
            foreach (TabbedDocument tabPage in m_documentContainer.Controls)
            {
                AlgoritmInfo algInfo = (AlgoritmInfo)tabPage.Tag;

                if (algInfo != null && scriptName.FullName == algInfo.FullName)
                {
                    return tabPage;
                }
            }
            return null;
        }

        #endregion

        #region Events

        void OnChangedCarretPosition(object sender, CarretPositionEventArgs e)
        {
            if (ChangedCarretPosition != null)
            {
                ChangedCarretPosition(this, e);
            }
        }

        void BreakpointChanged(object sender, BreakpointEventArgs e)
        {
            if (ToogleBreakPoint != null)
            {
                ToogleBreakPoint(this, e);
            }
        }

        private void OnGetArgumentValue(object sender, DebuggerSendMessageEventArgs e)
        {
            if (GetArgumentValue != null)
            {
                GetArgumentValue(this, e);
            }
        }

        /// <summary>
        /// Reports the active tab's full name, or null when no tab is active or its Tag is not an
        /// AlgoritmInfo. The event fires on every click, even when the active tab has not changed.
        /// </summary>
        private void OnTabClick(object sender, EventArgs e)
        {
            TabbedDocument td = (TabbedDocument)m_documentContainer.ActiveDocument;
            if (TabChanged != null)
            {
                TabChanged(this, new TabChangedEventArgs() { ScriptFullName = td != null && td.Tag is AlgoritmInfo ? (td.Tag as AlgoritmInfo).FullName : null });
            }
        }

        #endregion
    }
}
