/*
 * Hosts the debugger's four information panes (watch, arguments, call stack and breakpoints) as
 * pages of one SandDock tab control that is built in code after the designer setup. The host
 * pushes data in through RefreshDebugInfos, UpdateInfo and DisposeInfos, which hand each list to
 * the matching child control, and picks the visible page with ActivateDebugInfo. Going the other
 * way, breakpoint navigation and variable requests from the child controls are re-raised from this
 * control with itself as sender, so the host only needs to subscribe here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;
using TD.SandDock;
using TD.SandDock.Rendering;
using TabPage = TD.SandDock.TabPage;
using TabControl = TD.SandDock.TabControl;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    public partial class DebugInfoControl : UserControl
    {
        /// <summary>
        /// One page per pane. InitPage fills these during construction, and GetPage looks them up
        /// when a pane has to be brought to the front.
        /// </summary>
        TabPage m_argumentsPage;
        TabPage m_watchPage;
        TabPage m_callStackPage;
        TabPage m_breakpointsPage;
        TD.SandDock.TabControl m_debugInfosTab;
        /// <summary>
        /// The child controls are created once in InitializeTabs and reused for every refresh; the
        /// public methods assume they already exist.
        /// </summary>
        WatchControl m_watch;
        ArgumentsControl m_arguments;
        BreakPointsControl m_breakPoints;
        CallStackControl m_callStack;

        public event EventHandler<DebugBreakpointEventArgs> GotoSelectedBreakPoint;
        public event EventHandler<RequestVariablesEventArgs> RequestVariables;

        /// <summary>
        /// The designer pass runs first so that the control's own layout and scaling are set before
        /// the tab control is added to Controls.
        /// </summary>
        public DebugInfoControl()
        {
            InitializeComponent();
            InitializeTabs();
        }

        void InitializeTabs()
        {
            m_arguments = new ArgumentsControl() { Dock = DockStyle.Fill };
            m_watch = new WatchControl() { Dock = DockStyle.Fill };
            m_callStack = new CallStackControl() { Dock = DockStyle.Fill };
            m_breakPoints = new BreakPointsControl() { Dock = DockStyle.Fill };

            Image argumentsImage = LR.GetIcon("argumWnd.ico").ToBitmap();
            Image watchImage = LR.GetIcon("locals.ico").ToBitmap();
            Image callStackImage = LR.GetIcon("callstack.ico").ToBitmap();
            Image breakpointsImage = LR.GetIcon("breakpointsWnd.ico").ToBitmap();

            // InitPage assigns through ref, so each page field is set here; the tab control built
            // below needs all four to be non-null.
            InitPage(ref m_argumentsPage, Strings.TabArguments, argumentsImage, m_arguments);
            InitPage(ref m_watchPage, Strings.TabWatch, watchImage, m_watch);
            InitPage(ref m_callStackPage, Strings.TabCallStack, callStackImage, m_callStack);
            InitPage(ref m_breakpointsPage, Strings.TabBreakpoints, breakpointsImage, m_breakPoints);

            m_debugInfosTab = new TabControl();
            m_debugInfosTab.Renderer = new WhidbeyRenderer();
            m_debugInfosTab.Dock = DockStyle.Fill;
            // The tab order is Watch, Arguments, CallStack, Breakpoints, which differs from the
            // order in which the controls were created above.
            m_debugInfosTab.TabPages.AddRange(new TabPage[] { m_watchPage, m_argumentsPage, m_callStackPage, m_breakpointsPage });

            Controls.Add(m_debugInfosTab);

            // Only these two child events are forwarded; this control does not subscribe to
            // anything from the arguments or call stack controls.
            m_breakPoints.GotoSelectedBreakPoint += OnGotoSelectedBreakPoint;
            m_watch.RequestVariables += new EventHandler<RequestVariablesEventArgs>(OnRequestVariables);
        }

        /// <summary>
        /// Re-raises the watch control's request with this control as sender, as a new
        /// RequestVariablesEventArgs that shares the same VarNames list.
        /// </summary>
        void OnRequestVariables(object sender, RequestVariablesEventArgs e)
        {
            if (e.VarNames.Count >= 0)
            {
                if (RequestVariables != null)
                {
                    RequestVariables(this, new RequestVariablesEventArgs() { VarNames = e.VarNames });
                }
            }
        }

        /// <summary>
        /// Passes the breakpoint args through unchanged; only the sender is replaced.
        /// </summary>
        void OnGotoSelectedBreakPoint(object sender, DebugBreakpointEventArgs e)
        {
            if (GotoSelectedBreakPoint != null)
            {
                GotoSelectedBreakPoint(this, e);
            }
        }

        /// <summary>
        /// Returns the watch control's own list of variable names, or null when there is no watch
        /// control.
        /// </summary>
        public List<string> GetActualVarNames()
        {
            if (m_watch != null)
            {
                return m_watch.GetActualVarNames();
            }

            return null;
        }

        /// <summary>
        /// page works as an output: whatever it held is replaced by a new page that owns control. A
        /// null image leaves the page without a tab image.
        /// </summary>
        static void InitPage(ref TabPage page, string text, Image image, Control control)
        {
            page = new TabPage() { Dock = DockStyle.Fill, Text = text };
            if (image != null)
            {
                page.TabImage = image;
            }
            page.Controls.Add(control);
        }

        /// <summary>
        /// Only Watch does any work. For it, info must be a List&lt;DebugVariable&gt;, since any
        /// other non-null type fails the cast. A null or empty list is skipped, so the watch pane
        /// keeps its last values. The other kinds are accepted and ignored.
        /// </summary>
        public void UpdateInfo(DebugInfoTypeEnum infoType, object info)
        {
            Constraints.CheckNotNull(infoType, "infoType");

            switch (infoType)
            {
                case DebugInfoTypeEnum.Watch:
                    List<DebugVariable> list = (List<DebugVariable>)info;
                    if ((list != null) && (list.Count > 0))
                    {
                        m_watch.RefreshWatches(list);
                    }
                    break;
                case DebugInfoTypeEnum.Arguments:
                    break;
                case DebugInfoTypeEnum.CallStack:
                    break;
                case DebugInfoTypeEnum.Breakpoints:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An infoType that has no page in GetPage leaves the current selection unchanged.
        /// </summary>
        public void ActivateDebugInfo(DebugInfoTypeEnum infoType)
        {
            Constraints.CheckNotNull(infoType, "infoType");

            ActivetePage(infoType);
        }

        void ActivetePage(DebugInfoTypeEnum infoType)
        {
            TD.SandDock.TabPage page = GetPage(infoType);

            if (page != null)
            {
                m_debugInfosTab.SelectedPage = page;
            }
        }

        TabPage GetPage(DebugInfoTypeEnum infoType)
        {
            switch (infoType)
            {
                case DebugInfoTypeEnum.Watch:
                    return m_watchPage;
                case DebugInfoTypeEnum.Arguments:
                    return m_argumentsPage;
                case DebugInfoTypeEnum.CallStack:
                    return m_callStackPage;
                case DebugInfoTypeEnum.Breakpoints:
                    return m_breakpointsPage;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Clears the arguments, watches and call stack; the breakpoints list is left as it is.
        /// </summary>
        public void DisposeInfos()
        {
            m_arguments.ClearList();
            m_watch.ClearList();
            m_callStack.ClearList();
        }

        /// <summary>
        /// state must not be null. Each list is handed to its control in this order: breakpoints,
        /// watches, arguments, call stack.
        /// </summary>
        public void RefreshDebugInfos(DebugState state)
        {
            Constraints.CheckNotNull(state, "state");

            LoadBreakpoints(state.Breakpoints);
            LoadWatches(state.Variables);
            LoadArguments(state.Arguments);
            LoadCallSteak(state.CallStack);
        }

        void LoadBreakpoints(List<DebugBreakpoint> breakpoints)
        {
            m_breakPoints.RefreshBreakpoints(breakpoints);
        }

        void LoadWatches(List<DebugVariable> vars)
        {
            m_watch.LoadWatches(vars);
        }

        void LoadArguments(List<DebugArgument> arguments)
        {
            m_arguments.RefreshArguments(arguments);
        }

        void LoadCallSteak(List<string> callStack)
        {
            m_callStack.RefreshCallStack(callStack);
        }
    }
}
