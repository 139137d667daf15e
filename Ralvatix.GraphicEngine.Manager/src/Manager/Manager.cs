/*
 * Coordinates one mnemoscheme drawing surface. The constructor takes the presentation control, a
 * scrolling control and an optional command sender. Run then builds either a design host with a
 * DesignHandler or a runtime host with a RuntimeHandlerOnControl, and routes scroll, wheel and
 * close events to that host. Run must be called before DesignMode, imitation switching or command
 * handling, because DesignMode throws until m_isRunning is set. Shell commands arrive through
 * OnUIUpdate, which sets Enabled and Pushed from design state, selection and read-only status, and
 * through OnCommand, which dispatches by group GUID to selection operations, zoom, edit modes,
 * phases and verbs. OnClosed undoes the subscriptions and detaches the scheme.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.BasePrimitives;
using Ralvatix.GraphicEngine.Design.CleanReactionsWizard;
using Ralvatix.GraphicEngine.Design.CopyReactionsWizard;
using Ralvatix.GraphicEngine.Manager.Resources;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.GraphicEngine.PropertyTabs;

namespace Ralvatix.GraphicEngine.Manager
{
    /// <summary>
    /// The manager of a mnemoschemes.
    /// </summary>
    public class Manager : IShellComponent, ICommandSink, IDisposable
    {
        /// <summary>
        /// The attached scheme. AttachMnemoscheme sets it; before Run it only stores it. OnClosed
        /// clears it, and so does DetachMnemoscheme unless its isClose argument is true.
        /// </summary>
        private Mnemoscheme m_oScheme;

        /// <summary>
        /// Design host and handler, created by Run(true). Run(false) leaves both null, so every
        /// member that reaches HostOnControlDesign or m_oDesignHandler needs a design run.
        /// </summary>
        private HostOnControlDesign m_hostOnControlDesign = null;
        private DesignHandler m_oDesignHandler = null;

        /// <summary>
        /// Runtime host and handler, created by Run(false). In a design run the runtime handler can
        /// still be created lazily by CurrentHandler once imitation turns design mode off.
        /// </summary>
        private HostOnControlRuntime m_HostOnControlRuntime = null;
        private RuntimeHandlerOnControl m_oRuntimeHandler = null;

        /// <summary>
        /// May be null: the constructor accepts a null sender, and OnClosed tests it before
        /// unadvising.
        /// </summary>
        private readonly ICommandSender m_oCommandSender = null;
        private readonly ScrollingControl m_oControl = null;
        private readonly Control m_oPresentationControl = null;
        /// <summary>
        /// Set by Run and not reset anywhere in this class. DesignMode, StartImitation and
        /// StopImitation throw while it is false.
        /// </summary>
        private bool m_isRunning = false;
        /// <summary>
        /// True only while OnClosed clears the host's scheme, so OnMnemoschemePropertyChanged
        /// ignores notifications raised during that teardown.
        /// </summary>
        private bool m_onClosed;
        /// <summary>
        /// Fixed at construction. HostOnControl and DesignMode branch on this flag, not on the
        /// argument passed to Run.
        /// </summary>
        private readonly bool m_isDesign;

        public Manager(Control presentationControl, ScrollingControl oControl, ICommandSender oCommandSender, bool isDesign)
        {
            // Both controls are required and fail fast here. The command sender is optional.
            if (presentationControl == null)
                throw new ArgumentNullException("presentationControl", Strings.Error_Value_Cant_Be_Null);
            if (oControl == null)
                throw new ArgumentNullException("oControl", Strings.Error_Value_Cant_Be_Null);
            m_oPresentationControl = presentationControl;
            m_oControl = oControl;
            m_oCommandSender = oCommandSender;
            m_isDesign = isDesign;
        }
        /// <summary>
        /// Chooses the handler from the live DesignMode value, so the result changes when imitation
        /// toggles the design host. Each handler is created on first use if Run did not already
        /// make it. Example: in a design run after StartImitation, DesignMode is false, so this
        /// returns m_oRuntimeHandler, built over HostOnControl, which in that run is the design
        /// host.
        /// </summary>
        private IHandler CurrentHandler
        {
            get
            {
                if (DesignMode)
                {
                    if (m_oDesignHandler == null)
                        m_oDesignHandler = new DesignHandler(HostOnControlDesign, Control);
                    return m_oDesignHandler;
                }
                else
                {
                    if (m_oRuntimeHandler == null)
                        m_oRuntimeHandler = new RuntimeHandlerOnControl(HostOnControl, Control);
                    return m_oRuntimeHandler;
                }
            }
        }

        /// <summary>
        /// Picks the host by the constructor's isDesign. If Run was called with the opposite flag,
        /// this returns the field Run never filled, which is null.
        /// </summary>
        public HostOnControl HostOnControl
        {
            get
            {
                if (m_isDesign)
                    return m_hostOnControlDesign;
                else
                    return m_HostOnControlRuntime;
            }
        }
        /// <summary>
        /// Design-typed view of the design host. It is null in runtime runs.
        /// </summary>
        private HostOnControlDesign HostOnControlDesign
        {
            get
            {
                return m_hostOnControlDesign;
            }
        }
        public bool IsRunning
        {
            get
            {
                return m_isRunning;
            }
        }

        /// <summary>
        /// Hidden from property grids, as are the other control and sender accessors below.
        /// </summary>
        [Browsable(false)]
        public Mnemoscheme Mnemoscheme
        {
            get
            {
                return m_oScheme;
            }
        }
        [Browsable(false)]
        public Control PresentationControl
        {
            get
            {
                return m_oPresentationControl;
            }
        }
        [Browsable(false)]
        public ScrollingControl Control
        {
            get
            {
                return m_oControl;
            }
        }
        [Browsable(false)]
        public ICommandSender CommandSender
        {
            get
            {
                return m_oCommandSender;
            }
        }
        /// <summary>
        /// Throws before Run. For a runtime manager it is always false. For a design manager it
        /// follows the design host's own DesignMode, which StartImitation clears and StopImitation
        /// sets back.
        /// </summary>
        public bool DesignMode
        {
            get
            {
                if (!m_isRunning)
                    throw new Exception(Strings.Error_Manager_Not_Run);
                if (!m_isDesign)
                    return false;
                return HostOnControlDesign != null && HostOnControlDesign.DesignMode;
            }
        }

        /// <summary>
        /// Disposes both hosts and the design handler when they exist. Fields left null by the mode
        /// that was not run are skipped.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_hostOnControlDesign != null)
                m_hostOnControlDesign.Dispose();

            if (m_HostOnControlRuntime != null)
                m_HostOnControlRuntime.Dispose();

            if (m_oDesignHandler != null)
                m_oDesignHandler.Dispose();
        }

        /// <summary>
        /// Turns off UseScrollOffset and routes the manual scroll events to OnHScroll and
        /// OnVScroll, which move the host's ScrollPosition. Then builds the host and handler pair
        /// for the requested mode.
        /// </summary>
        public void Run(bool isDesignMode)
        {
            m_oControl.UseScrollOffset = false;
            m_oControl.ManualVScroll += OnVScroll;
            m_oControl.ManualHScroll += OnHScroll;

            // The wheel handler is subscribed only when the system reports a wheel. OnClosed
            // checks the same condition when it unsubscribes.
            if (SystemInformation.MouseWheelPresent)
                Control.MouseWheel += OnMouseWheel;

            m_oControl.Closed += OnClosed;
            if (isDesignMode)
            {
                // Host and handler refer to each other: the handler is built over the host, then
                // set as the host's Handler. AdviseOnHost subscribes to selection and mouse-up
                // only for this design host.
                m_hostOnControlDesign = new HostOnControlDesign(PresentationControl, Control, false);
                m_oDesignHandler = new DesignHandler(m_hostOnControlDesign, Control);

                m_hostOnControlDesign.Handler = m_oDesignHandler;
                AdviseOnHost(m_hostOnControlDesign);
                m_hostOnControlDesign.Refresh();

            }
            else
            {
                // The runtime host is started before its first Refresh. AdviseOnHost finds no
                // design host here and subscribes nothing.
                m_HostOnControlRuntime = new HostOnControlRuntime(PresentationControl, Control);
                m_oRuntimeHandler = new RuntimeHandlerOnControl(m_HostOnControlRuntime, Control);

                m_HostOnControlRuntime.Handler = m_oRuntimeHandler;
                AdviseOnHost(m_HostOnControlRuntime);
                m_HostOnControlRuntime.Start();
                m_HostOnControlRuntime.Refresh();
            }
            // Set only after a host exists, so DesignMode and the imitation methods never run
            // before Run has built one.
            m_isRunning = true;
            Control.Show();
        }

        /// <summary>
        /// Switches the surface from editing to live behaviour.
        /// </summary>
        public void StartImitation()
        {
            if (!m_isRunning)
                throw new Exception(Strings.Error_Manager_Not_Run);

            // In a runtime manager DesignMode is always false, so CurrentHandler is the runtime
            // handler. Both the host's and the scheme's DesignMode are cleared.
            if (!m_isDesign)
            {
                m_HostOnControlRuntime.Handler = CurrentHandler;
                m_HostOnControlRuntime.DesignMode = false;
                m_HostOnControlRuntime.Mnemoscheme.DesignMode = false;
            }
            else
            {
                // Runs only while design mode is on, so a repeated call does nothing. The property
                // window is emptied first. Host DesignMode is cleared before CurrentHandler is
                // read, so the getter yields the runtime handler rather than the DesignHandler.
                if (DesignMode)
                {
                    if (Shell.Instance.PropertyWindow.Displayed)
                        Shell.Instance.PropertyWindow.DisplayProperty(null, false);

                    HostOnControlDesign.DesignMode = false;
                    HostOnControlDesign.Handler = CurrentHandler;
                    HostOnControlDesign.Refresh();
                }
            }
        }
        /// <summary>
        /// Reverse of StartImitation. In a design run the host's DesignMode is set back first, so
        /// CurrentHandler yields the DesignHandler again. In a runtime run only the scheme's
        /// DesignMode is set true; the host flag stays as it is.
        /// </summary>
        public void StopImitation()
        {
            if (!m_isRunning)
                throw new Exception(Strings.Error_Manager_Not_Run);

            if (!m_isDesign)
            {
                m_HostOnControlRuntime.Handler = CurrentHandler;
                m_HostOnControlRuntime.Mnemoscheme.DesignMode = true;
            }
            else
            {
                if (!DesignMode)
                {
                    HostOnControlDesign.DesignMode = true;
                    HostOnControlDesign.Handler = CurrentHandler;
                    HostOnControlDesign.Refresh();
                }
            }
        }
        /// <summary>
        /// Acts on the design host, which exists only after Run(true).
        /// </summary>
        public void OnDelete(Command command)
        {
            HostOnControlDesign.Selection_Remove();
        }

        public virtual void AttachMnemoscheme(Mnemoscheme scheme)
        {
            // Accepted at any time, but the host is involved only after Run has created it.
            if (scheme == null)
                throw new ArgumentNullException("scheme", Strings.Error_Value_Cant_Be_Null);
            // With no host yet, the scheme is only stored and PropertyChanged is not subscribed.
            // Run does not pass a stored scheme on to the host.
            if (HostOnControl == null)
            {
                m_oScheme = scheme;
            }
            else
            {
                HostOnControl.Mnemoscheme = scheme;
                // The field is read back from the host after assignment, so m_oScheme is whatever
                // object the host keeps.
                m_oScheme = HostOnControl.Mnemoscheme;
                m_oScheme.PropertyChanged += OnMnemoschemePropertyChanged;
            }
        }
        /// <summary>
        /// Returns at once when no scheme is attached.
        /// </summary>
        public virtual void DetachMnemoscheme(bool isClose)
        {
            if (m_oScheme == null)
                return;

            if (HostOnControl != null)
                HostOnControl.Mnemoscheme = null;
            if (m_oScheme != null)
                m_oScheme.PropertyChanged -= OnMnemoschemePropertyChanged;

            // With isClose true the field keeps the scheme, even though the host no longer holds
            // it and its PropertyChanged is unsubscribed.
            if (!isClose)
                m_oScheme = null;
        }

        /// <summary>
        /// Only the horizontal coordinate changes; Y is taken from the current position. Example:
        /// position (10, 40) and NewValue 120 give (120, 40). OnVScroll mirrors this for Y.
        /// </summary>
        private void OnHScroll(object sender, ScrollEventArgs e)
        {
            HostOnControl.ScrollPosition = new Point(e.NewValue, HostOnControl.ScrollPosition.Y);
        }
        private void OnVScroll(object sender, ScrollEventArgs e)
        {
            HostOnControl.ScrollPosition = new Point(HostOnControl.ScrollPosition.X, e.NewValue);
        }
        /// <summary>
        /// Zooms only when Control is the sole modifier, because ModifierKeys is compared for
        /// equality; Ctrl+Shift does nothing. A positive Delta zooms in by ZoomIn's step, any other
        /// value zooms out. Zoom is read from and written to the scheme's Host, not HostOnControl.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
            {
                float zoom = Mnemoscheme.Host.Zoom;
                zoom = e.Delta > 0 ? ZoomIn(zoom) : ZoomOut(zoom);
                Mnemoscheme.Host.Zoom = zoom;
            }
        }
        /// <summary>
        /// Subscribed by AdviseOnHost for design hosts only.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (DesignMode)
            {
                var oSelected = HostOnControlDesign.Selected;
            }
        }
        /// <summary>
        /// Raised by the design host's SelectionChanged after AdviseOnHost. It is virtual, so
        /// derived managers can react to selection changes.
        /// </summary>
        protected virtual void OnSelectionChanged(object sender, EventArgs e)
        {
            IPropertyWindow oWindow = Shell.Instance.PropertyWindow;
            if (oWindow != null && oWindow.Displayed)
            {
                var oSelected = HostOnControlDesign.Selected;
            }
        }
        /// <summary>
        /// Raises the manager's own PropertyChanging and PropertyChanged events when they have
        /// subscribers.
        /// </summary>
        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, e);
        }
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        /// <summary>
        /// Enables the shell's paste command before raising ClipboardChanged. The command is looked
        /// up by the upper-case string form of its GUID.
        /// </summary>
        protected virtual void OnClipboardChanged()
        {
            Shell.Instance.GetCommand(UICommandsRegistrator.EditPasteCommandId.ToString().ToUpper()).Enabled = true;
            if (ClipboardChanged != null)
                ClipboardChanged(this, new EventArgs());
        }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler ClipboardChanged;

        /// <summary>
        /// Only a HostOnControlDesign gets selection and mouse-up subscriptions; any other host
        /// passes through untouched.
        /// </summary>
        private void AdviseOnHost(HostOnControl controlHost)
        {
            HostOnControlDesign host = controlHost as HostOnControlDesign;
            if (host != null)
            {
                host.SelectionChanged += OnSelectionChanged;
                Control.MouseUp += OnMouseUp;
            }
        }
        /// <summary>
        /// Mirror of AdviseOnHost, called from OnClosed with the same host, so both handlers are
        /// detached.
        /// </summary>
        private void UnAdviseOnHost(HostOnControl controlHost)
        {
            HostOnControlDesign host = controlHost as HostOnControlDesign;
            if (host != null)
            {
                host.SelectionChanged -= OnSelectionChanged;
                Control.MouseUp -= OnMouseUp;
            }
        }

        /// <summary>
        /// Undoes everything Run subscribed, in roughly reverse order, then detaches the scheme
        /// from the host and from the shell.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            UnAdviseOnHost(HostOnControl);
            m_oControl.ManualVScroll -= OnVScroll;
            m_oControl.ManualHScroll -= OnHScroll;
            if (SystemInformation.MouseWheelPresent)
                Control.MouseWheel -= OnMouseWheel;
            m_oControl.Closed -= OnClosed;

            // An open property window is emptied, so it no longer shows the closed scheme's
            // objects.
            if (Shell.Instance.PropertyWindow != null && Shell.Instance.PropertyWindow.Displayed)
                Shell.Instance.PropertyWindow.DisplayProperty(null, false);

            // The flag brackets only the host detach. The scheme's PropertyChanged is already
            // unsubscribed just below, so it guards any notification raised while the host lets go
            // of the scheme.
            m_onClosed = true;
            if (m_oScheme != null)
                m_oScheme.PropertyChanged -= OnMnemoschemePropertyChanged;
            HostOnControl.Mnemoscheme = null;
            m_onClosed = false;

            // The sender is optional, hence the null test.
            if (CommandSender != null)
                CommandSender.UnAdvise(this);

            // Shell unadvise is tied to a scheme having been attached. It must come before
            // m_oScheme is nulled, or the test would always fail.
            if (m_oScheme != null)
                Shell.Instance.UnAdvise(this);

            m_oScheme = null;
        }

        /// <summary>
        /// Keeps an open property window showing the scheme while designing. Changes during close,
        /// or outside design mode, are ignored.
        /// </summary>
        private void OnMnemoschemePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DesignMode && !m_onClosed)
            {
                IPropertyWindow oWindow = Shell.Instance.PropertyWindow;
                if (oWindow != null && oWindow.Displayed && Mnemoscheme != null)
                    oWindow.DisplayProperty(Mnemoscheme, true);
            }
        }

        /// <summary>
        /// Registers the primary, transformations and reactions tabs for DynamicPrimitive objects,
        /// and keeps the transformations and reactions tabs off the Mnemoscheme. Nothing is
        /// registered when the shell has no property window.
        /// </summary>
        public void OnLoad()
        {
            if (Shell.Instance.PropertyWindow != null)
            {
                Shell.Instance.PropertyWindow.RegisterTabType(typeof(DynamicPrimitive), typeof(PrimaryPropertyTabPage));
                Shell.Instance.PropertyWindow.RegisterTabType(typeof(DynamicPrimitive), typeof(TransformationsTabPage));
                Shell.Instance.PropertyWindow.RegisterTabType(typeof(DynamicPrimitive), typeof(ReactionsTabPage));
                Shell.Instance.PropertyWindow.ExcludeTabType(typeof(Mnemoscheme), typeof(TransformationsTabPage));
                Shell.Instance.PropertyWindow.ExcludeTabType(typeof(Mnemoscheme), typeof(ReactionsTabPage));
            }
        }

        /// <summary>
        /// Shell callbacks this manager takes no action on.
        /// </summary>
        public void OnDisplayProperty(object o)
        {
        }

        public void OnWndActivated(IWnd wnd)
        {
        }

        public void OnWndClosed(IWnd wnd)
        {
        }

        /// <summary>
        /// Sets Enabled, and where relevant Pushed, for one command. Branches are tried in order:
        /// registered tool commands, the property command, then the View, Edit, EditMode, Action
        /// and Phases groups, compared by upper-case GUID string. Every editing branch is disabled
        /// unless the surface is in design mode with a writable scheme attached.
        /// </summary>
        public void OnUIUpdate(Command cmd)
        {
            // Tool commands come from ManagerRegistrator. A cast to DesignHandler is safe here
            // because this line is reached only when DesignMode is true.
            if (ManagerRegistrator.IsCommandRegister(cmd))
            {
                if (!DesignMode || Mnemoscheme == null || Mnemoscheme.IsReadOnly)
                {
                    cmd.Enabled = false;
                    return;
                }

                cmd.Enabled = true;
                // A tool button stays pushed only while the handler is creating a primitive.
                // Otherwise it is released, which keeps the buttons in step after OnCommand resets
                // ToolTypes.
                if (((DesignHandler)CurrentHandler).ToolTypes != ToolTypes.CreatePrimitive)
                    cmd.Pushed = false;

                return;
            }
            // The property command is available only in design mode.
            if (cmd == Shell.PropertyCommand)
            {
                cmd.Enabled = DesignMode;
                return;
            }

            // Zoom commands are always enabled, in runtime as well as design.
            if (cmd.GroupCommand.GUID.ToString().ToUpper() == UICommandsRegistrator.ViewGroupId.ToString().ToUpper())
            {
                cmd.Enabled = true;
                return;
            }

            // Passing the guard does not by itself enable the command. Copy, cut and delete need a
            // selected object; paste asks the host's CanPaste. Any other edit command keeps its
            // previous Enabled value.
            if (cmd.GroupCommand.GUID.ToString().ToUpper() == UICommandsRegistrator.EditGroupId.ToString().ToUpper())
            {
                if (!DesignMode || Mnemoscheme == null || Mnemoscheme.IsReadOnly)
                {
                    cmd.Enabled = false;
                    return;
                }

                if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.EditCopyCommandId.ToString().ToUpper())
                    cmd.Enabled = HostOnControlDesign.Selected != null;
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.EditCutCommandId.ToString().ToUpper())
                    cmd.Enabled = HostOnControlDesign.Selected != null;
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.EditDeleteCommandId.ToString().ToUpper())
                    cmd.Enabled = HostOnControlDesign.Selected != null;
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.EditPasteCommandId.ToString().ToUpper())
                    cmd.Enabled = HostOnControlDesign.CanPaste();
            }
            else if (cmd.GroupCommand.GUID.ToString().ToUpper() == UICommandsRegistrator.EditModeGroupId.ToString().ToUpper())
            {
                // Mode buttons are enabled whenever editing is possible.
                if (!DesignMode || Mnemoscheme == null || Mnemoscheme.IsReadOnly)
                {
                    cmd.Enabled = false;
                    return;
                }

                cmd.Enabled = true;
                // Each case marks its button pushed when the host's EditMode matches. The first
                // case also requires that no primitive is being created, so that button shows
                // released during creation.
                switch (cmd.GUID.ToString().ToUpper())
                {
                    case "FF1F0F15-64E4-477E-9F92-4A48613683DF":
                        cmd.Pushed = HostOnControlDesign.EditMode == EditModes.ScaleEditMode && ((DesignHandler)CurrentHandler).ToolTypes != ToolTypes.CreatePrimitive;
                        break;
                    case "0ACC6B39-1417-40E2-9E10-EBA2EA2194F0":
                        cmd.Pushed = HostOnControlDesign.EditMode == EditModes.RotateEditMode;
                        break;
                    case "7BF0F5AE-EC84-499C-A567-C0B7296D1CEC":
                        cmd.Pushed = HostOnControlDesign.EditMode == EditModes.FormEditMode;
                        break;
                }
            }
            else if (cmd.GroupCommand.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionGroupId.ToString().ToUpper())
            {
                // Action commands are enabled by what the current selection allows.
                if (!DesignMode || Mnemoscheme == null || Mnemoscheme.IsReadOnly)
                {
                    cmd.Enabled = false;
                    return;
                }

                // Group and ungroup defer to the host's own checks on the selection.
                if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionGroupCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection_CanCreateGroup();
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionUngroupCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection_CanUngroup();
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionBringToFrontCommandId.ToString().ToUpper())
                {
                    // The four z-order commands need Selection_Test to report something other than
                    // GraphicsObjectTypes.None.
                    cmd.Enabled = (HostOnControlDesign.Selection_Test() != GraphicsObjectTypes.None);
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionSendToBackCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = (HostOnControlDesign.Selection_Test() != GraphicsObjectTypes.None);
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionForwardCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = (HostOnControlDesign.Selection_Test() != GraphicsObjectTypes.None);
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionBackwardCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = (HostOnControlDesign.Selection_Test() != GraphicsObjectTypes.None);
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignLeftCommandId.ToString().ToUpper())
                {
                    // Alignment and size matching need at least two items (Count > 1). One
                    // selected item leaves them disabled.
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignRightCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignTopCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignBottomCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignCenterHorizontalCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignCenterVerticalCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignWidthCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionAlignHeightCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionCopyReactionsCommandId.ToString().ToUpper())
                {
                    // Copying reactions also needs two or more items, because OnCommand copies
                    // from the focused primitive to the rest of the selection.
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 1;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionCleanReactionsAnimationsCommandId.ToString().ToUpper())
                {
                    // Cleaning reactions and moving into the visible area need at least one
                    // selected item.
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 0;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionMoveToAreaVisiblityCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 0;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionHorizontAlignCommandId.ToString().ToUpper())
                {
                    // Equal spacing needs three or more items (Count > 2). Example: two items give
                    // false, three give true.
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 2;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionVerticalAlignCommandId.ToString().ToUpper())
                {
                    cmd.Enabled = m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 2;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionLeftRotateCommandId.ToString().ToUpper())
                {
                    // Enabled only if the selection is non-empty and every item is a
                    // RotableManipulator. An empty selection keeps the initial false, and the
                    // first other item sets false and stops the loop. Example: [rotable, rotable]
                    // gives true; [rotable, other] gives false.
                    cmd.Enabled = false;
                    foreach (var obj in m_oDesignHandler.HostOnControlDesign.Selection.Items)
                        if (obj is RotableManipulator)
                            cmd.Enabled = true;
                        else
                        {
                            cmd.Enabled = false;
                            break;
                        }
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionRightRotateCommandId.ToString().ToUpper())
                {
                    // Same all-items test as left rotation.
                    cmd.Enabled = false;
                    foreach (var obj in m_oDesignHandler.HostOnControlDesign.Selection.Items)
                        if (obj is RotableManipulator)
                            cmd.Enabled = true;
                        else
                        {
                            cmd.Enabled = false;
                            break;
                        }
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionReflectHorizontalCommandId.ToString().ToUpper())
                {
                    // Like rotation, but each item must also be Reflectable. An empty selection is
                    // handled explicitly as false.
                    if (m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 0)
                    {
                        foreach (var obj in m_oDesignHandler.HostOnControlDesign.Selection.Items)
                            if (obj is RotableManipulator && (obj as RotableManipulator).Reflectable)
                                cmd.Enabled = true;
                            else
                            {
                                cmd.Enabled = false;
                                break;
                            }
                    }
                    else
                        cmd.Enabled = false;
                }
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.ActionReflectVerticalCommandId.ToString().ToUpper())
                {
                    // Same test as horizontal reflection.
                    if (m_oDesignHandler.HostOnControlDesign.Selection.Items.Count > 0)
                    {
                        foreach (var obj in m_oDesignHandler.HostOnControlDesign.Selection.Items)
                            if (obj is RotableManipulator && (obj as RotableManipulator).Reflectable)
                                cmd.Enabled = true;
                            else
                            {
                                cmd.Enabled = false;
                                break;
                            }
                    }
                    else
                        cmd.Enabled = false;
                }
            }
            else if (cmd.GroupCommand.GUID.ToString().ToUpper() == UICommandsRegistrator.PhasesGroupId.ToString().ToUpper())
            {
                // ShowAll is pushed only when the mask equals Always exactly. Each phase button is
                // pushed when its bit is set, so several can show pushed at once, even though
                // OnCommand sets one phase at a time.
                if (!DesignMode || Mnemoscheme == null || Mnemoscheme.IsReadOnly)
                {
                    cmd.Enabled = false;
                    return;
                }

                cmd.Enabled = true;
                if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.PhasesShowAllPhasesCommandId.ToString().ToUpper())
                    cmd.Pushed = Mnemoscheme.VisibleMask == VisibleParam.Always;
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.PhasesShowPhase1CommandId.ToString().ToUpper())
                    cmd.Pushed = (Mnemoscheme.VisibleMask & VisibleParam.Phase1) != 0;
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.PhasesShowPhase2CommandId.ToString().ToUpper())
                    cmd.Pushed = (Mnemoscheme.VisibleMask & VisibleParam.Phase2) != 0;
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.PhasesShowPhase3CommandId.ToString().ToUpper())
                    cmd.Pushed = (Mnemoscheme.VisibleMask & VisibleParam.Phase3) != 0;
                else if (cmd.GUID.ToString().ToUpper() == UICommandsRegistrator.PhasesShowPhase4CommandId.ToString().ToUpper())
                    cmd.Pushed = (Mnemoscheme.VisibleMask & VisibleParam.Phase4) != 0;
            }
        }

        /// <summary>
        /// Fills the design-time context menu. Nothing is added in runtime mode or while a tool is
        /// active. Every path returns false.
        /// </summary>
        public bool OnInitContextMenu(Point ptScreen, ContextMenuInfo oContextMenuInfo)
        {
            if (DesignMode)
            {
                if (m_oDesignHandler.ToolTypes != ToolTypes.None)
                    return false;

                // Asks the shell for a forced UI update before the commands are collected into the
                // menu.
                Shell.Instance.ForcedUIUpdate();
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.EditModeScaleCommandId));
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.EditModeRotateCommandId));
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.EditModeEditFormCommandId));
                oContextMenuInfo.AddSeparator();
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.ActionCopyReactionsCommandId));
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.ActionCleanReactionsAnimationsCommandId));
                oContextMenuInfo.AddSeparator();
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.ActionMoveToAreaVisiblityCommandId));
                oContextMenuInfo.AddSeparator();
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.EditCutCommandId.ToString().ToUpper()));
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.EditCopyCommandId.ToString().ToUpper()));
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.EditPasteCommandId.ToString().ToUpper()));
                oContextMenuInfo.AddCommand(Shell.Instance.GetCommand(UICommandsRegistrator.EditDeleteCommandId));

                // Adjusts the point by the control's AutoScrollPosition, then maps it into host
                // coordinates for hit testing. Example: with AutoScrollPosition.X of -100, pt.X
                // grows by 100 before ScreenToHost.
                PointF pt = ptScreen;
                pt.X -= Control.AutoScrollPosition.X;
                pt.Y -= Control.AutoScrollPosition.Y;

                pt = HostOnControlDesign.ScreenToHost(pt);
                HitTestInfo info = HostOnControlDesign.HitTest(pt);
                // The Order submenu with the four z-order commands appears only when a primitive
                // lies under the point.
                if (info.Primitive != null)
                {
                    oContextMenuInfo.AddSeparator();
                    object oOrder = oContextMenuInfo.AddSubmenu(Strings.Order);
                    oContextMenuInfo.AddCommand(oOrder, Shell.Instance.GetCommand(UICommandsRegistrator.ActionBringToFrontCommandId));
                    oContextMenuInfo.AddCommand(oOrder, Shell.Instance.GetCommand(UICommandsRegistrator.ActionSendToBackCommandId));
                    oContextMenuInfo.AddCommand(oOrder, Shell.Instance.GetCommand(UICommandsRegistrator.ActionForwardCommandId));
                    oContextMenuInfo.AddCommand(oOrder, Shell.Instance.GetCommand(UICommandsRegistrator.ActionBackwardCommandId));
                }
                // The Group submenu appears when grouping or ungrouping is possible. It adds its
                // own separator only when no primitive was hit, because the Order block has
                // already added one otherwise.
                if (m_oDesignHandler.HostOnControlDesign.Selection_CanCreateGroup() || m_oDesignHandler.HostOnControlDesign.Selection_CanUngroup())
                {
                    if (info.Primitive == null)
                        oContextMenuInfo.AddSeparator();

                    object oGroup = oContextMenuInfo.AddSubmenu(Strings.Group);
                    oContextMenuInfo.AddCommand(oGroup, Shell.Instance.GetCommand(UICommandsRegistrator.ActionGroupCommandId));
                    oContextMenuInfo.AddCommand(oGroup, Shell.Instance.GetCommand(UICommandsRegistrator.ActionUngroupCommandId));
                }

                // The primitive's verbs at the clicked spot are found in its local coordinates.
                // Each verb becomes a command tagged with the primitive and that local point,
                // which OnCommand passes to DoVerb. A separator is added only if there are verbs.
                if (info.Primitive != null)
                {
                    PointF ptPrimitive = pt;
                    ptPrimitive = info.Primitive.HostToLocal(ptPrimitive, true);
                    ArrayList arrVerbs = info.Primitive.GetVerbByPoint(ptPrimitive);
                    if (arrVerbs.Count != 0)
                        oContextMenuInfo.AddSeparator();
                    foreach (Verb oVerb in arrVerbs)
                    {
                        Command oVerbMenuCommand = Shell.Instance.CreateVerbCommand(oVerb);
                        oVerbMenuCommand.Tag = new VerbTag { oPrimitive = info.Primitive, ptLocal = ptPrimitive };
                        oContextMenuInfo.AddCommand(oVerbMenuCommand);
                    }
                }
                oContextMenuInfo.AddSeparator();

                // Scheme-wide verbs are tagged without a point, so ptLocal keeps its default. They
                // are enabled only when the scheme has items.
                MnemoschemeVerbs oVerbs = new MnemoschemeVerbs(HostOnControlDesign.Mnemoscheme);
                foreach (Verb oVerb in oVerbs.Verbs)
                {
                    Command oVerbMenuCommand = Shell.Instance.CreateVerbCommand(oVerb);
                    oVerbMenuCommand.Tag = new VerbTag { oPrimitive = HostOnControlDesign.Mnemoscheme };
                    oVerbMenuCommand.Enabled = HostOnControlDesign.Mnemoscheme.Items.Count > 0;
                    oContextMenuInfo.AddCommand(oVerbMenuCommand);
                }
            }
            return false;
        }

        /// <summary>
        /// Dispatches one command in order: verb commands, registered tool commands, the property
        /// command, then the group blocks by upper-case GUID string. Each group block tests a
        /// different group id.
        /// </summary>
        public void OnCommand(Command oCommand)
        {
            // The Tag was set by OnInitContextMenu. It carries the target primitive and the local
            // point for DoVerb.
            if (oCommand.IsVerbCommand)
            {
                VerbTag tag = (VerbTag)oCommand.Tag;
                tag.oPrimitive.DoVerb(oCommand.GUID, tag.ptLocal, null);
                return;
            }
            if (ManagerRegistrator.IsCommandRegister(oCommand))
            {
                // Tool commands are meaningful only in design mode; elsewhere they throw.
                if (!DesignMode)
                    throw new Exception(Strings.RuntimeException);

                // A command arriving while the left button is held changes no tool state. For
                // push-button style, Pushed is inverted before returning.
                if (m_oDesignHandler.IsLButtonDown)
                {
                    if (oCommand.Style == ToolBarButtonStyle.PushButton)
                        oCommand.Pushed = !oCommand.Pushed;
                    return;
                }

                // A released tool button clears both the active tool and the type to create.
                if (!(oCommand.Pushed))
                {
                    ((DesignHandler)CurrentHandler).ToolTypes = ToolTypes.None;
                    m_oDesignHandler.CreationType = null;
                    return;
                }

                // The scale command is released and sent through OnCommand first. That call can
                // reach the edit-mode branch, where sticky buttons reset ToolTypes to None, so
                // CreatePrimitive is set afterwards to keep it.
                Command oScaleCommand = Shell.Instance.GetCommand(UICommandsRegistrator.EditModeScaleCommandId);
                if (oScaleCommand != null)
                {
                    oScaleCommand.Pushed = false;
                    OnCommand(oScaleCommand);
                }

                ((DesignHandler)CurrentHandler).ToolTypes = ToolTypes.CreatePrimitive;
                // The descriptor registered for this command's GUID supplies the primitive type to
                // create.
                PrimitiveDescriptor create = ManagerRegistrator.GetPrimitiveDescriptor(oCommand.GUID);
                m_oDesignHandler.CreationType = create.type;
                return;
            }

            // Shows the property window with the selected object, or with the scheme when nothing
            // is selected. If the window is already displayed, nothing happens.
            if (oCommand == Shell.PropertyCommand)
            {
                if (Shell.Instance.PropertyWindow != null && !Shell.Instance.PropertyWindow.Displayed)
                {
                    if (HostOnControlDesign.Selected == null)
                        Shell.Instance.PropertyWindow.DisplayProperty(this.Mnemoscheme, true);
                    else
                        Shell.Instance.PropertyWindow.DisplayProperty(HostOnControlDesign.Selected, true);
                    Shell.Instance.PropertyWindow.ShowWindow(true);
                }
                return;
            }

            string strCommandGUID = oCommand.GUID.ToString().ToUpper();
            string strCommandGroupGUID = oCommand.GroupCommand.GUID.ToString().ToUpper();

            if (strCommandGroupGUID == UICommandsRegistrator.EditGroupId.ToString().ToUpper())
            {
                // Edit and action commands are ignored on a read-only scheme, even if a stale
                // button was enabled.
                if (Mnemoscheme.IsReadOnly)
                    return;

                if (strCommandGUID == UICommandsRegistrator.EditCutCommandId.ToString().ToUpper())
                    HostOnControlDesign.Selection_Cut();
                else if (strCommandGUID == UICommandsRegistrator.EditCopyCommandId.ToString().ToUpper())
                    HostOnControlDesign.Selection_Copy();
                else if (strCommandGUID == UICommandsRegistrator.EditPasteCommandId.ToString().ToUpper())
                    HostOnControlDesign.Selection_Paste();
                else if (strCommandGUID == UICommandsRegistrator.EditDeleteCommandId.ToString().ToUpper())
                    HostOnControlDesign.Selection_Remove();
            }
            // Zoom steps follow ZoomIn and ZoomOut. Original resets to 1.
            if (strCommandGroupGUID == UICommandsRegistrator.ViewGroupId.ToString().ToUpper())
            {
                if (strCommandGUID == UICommandsRegistrator.ViewZoomInCommandId.ToString().ToUpper())
                    HostOnControl.Zoom = ZoomIn(HostOnControl.Zoom);
                else if (strCommandGUID == UICommandsRegistrator.ViewZoomOutCommandId.ToString().ToUpper())
                    HostOnControl.Zoom = ZoomOut(HostOnControl.Zoom);
                else if (strCommandGUID == UICommandsRegistrator.ViewZoomOriginalCommandId.ToString().ToUpper())
                    HostOnControl.Zoom = 1;
            }
            // Choosing scale mode resets the tool only when the host uses sticky buttons. Rotate
            // and form modes always reset it.
            if (strCommandGroupGUID == UICommandsRegistrator.EditModeGroupId.ToString().ToUpper())
            {
                if (strCommandGUID == UICommandsRegistrator.EditModeScaleCommandId.ToString().ToUpper())
                {
                    HostOnControlDesign.EditMode = EditModes.ScaleEditMode;
                    if (HostOnControlDesign.IsStickyButtons)
                        ((DesignHandler)CurrentHandler).ToolTypes = ToolTypes.None;
                }
                else if (strCommandGUID == UICommandsRegistrator.EditModeRotateCommandId.ToString().ToUpper())
                {
                    HostOnControlDesign.EditMode = EditModes.RotateEditMode;
                    ((DesignHandler)CurrentHandler).ToolTypes = ToolTypes.None;
                }
                else if (strCommandGUID == UICommandsRegistrator.EditModeEditFormCommandId.ToString().ToUpper())
                {
                    HostOnControlDesign.EditMode = EditModes.FormEditMode;
                    ((DesignHandler)CurrentHandler).ToolTypes = ToolTypes.None;
                }
            }
            if (strCommandGroupGUID == UICommandsRegistrator.ActionGroupId.ToString().ToUpper())
            {
                if (Mnemoscheme.IsReadOnly)
                    return;

                if (strCommandGUID == UICommandsRegistrator.ActionGroupCommandId.ToString().ToUpper())
                    HostOnControlDesign.Selection_CreateGroup();
                else if (strCommandGUID == UICommandsRegistrator.ActionUngroupCommandId.ToString().ToUpper())
                    HostOnControlDesign.Selection_Ungroup();
                else if (strCommandGUID == UICommandsRegistrator.ActionBringToFrontCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_ChangeZOrder(ZOrderChanges.BringToFront);
                else if (strCommandGUID == UICommandsRegistrator.ActionSendToBackCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_ChangeZOrder(ZOrderChanges.SendToBack);
                else if (strCommandGUID == UICommandsRegistrator.ActionForwardCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_ChangeZOrder(ZOrderChanges.SendForward);
                else if (strCommandGUID == UICommandsRegistrator.ActionBackwardCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_ChangeZOrder(ZOrderChanges.SendBackward);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignLeftCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignLeft);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignRightCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignRight);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignTopCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignTop);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignBottomCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignBottom);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignCenterHorizontalCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignCenterX);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignCenterVerticalCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignCenterY);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignWidthCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignWidth);
                else if (strCommandGUID == UICommandsRegistrator.ActionAlignHeightCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Align(SelectionAlign.AlignHeight);
                else if (strCommandGUID == UICommandsRegistrator.ActionCopyReactionsCommandId.ToString().ToUpper())
                {
                    // The focused item's primitive is the source; the whole selection is passed as
                    // targets.
                    CopyTransformationReactionWizard wizard = new CopyTransformationReactionWizard();
                    wizard.CopyTransformations(HostOnControlDesign.Selection.Focused.Primitive, HostOnControlDesign.Selection.Items);
                }
                else if (strCommandGUID == UICommandsRegistrator.ActionCleanReactionsAnimationsCommandId.ToString().ToUpper())
                {
                    // Only selected primitives that are DynamicPrimitive reach the wizard; OfType
                    // drops the rest.
                    CleanReactionsAnimationsWizard wizard = new CleanReactionsAnimationsWizard(HostOnControlDesign.Selection.Items.Select(m => m.Primitive).OfType<DynamicPrimitive>());
                    wizard.Show();
                }
                else if (strCommandGUID == UICommandsRegistrator.ActionMoveToAreaVisiblityCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_MoveToAreaVisiblity();
                else if (strCommandGUID == UICommandsRegistrator.ActionHorizontAlignCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_AlignSpaceEqual(AlignSpaceEqual.Horizontal);
                else if (strCommandGUID == UICommandsRegistrator.ActionVerticalAlignCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_AlignSpaceEqual(AlignSpaceEqual.Vertical);
                else if (strCommandGUID == UICommandsRegistrator.ActionLeftRotateCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Rotate(RotateDirection.Left);
                else if (strCommandGUID == UICommandsRegistrator.ActionRightRotateCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Rotate(RotateDirection.Right);
                else if (strCommandGUID == UICommandsRegistrator.ActionReflectHorizontalCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Mirror(MirrorDirection.Horizontal);
                else if (strCommandGUID == UICommandsRegistrator.ActionReflectVerticalCommandId.ToString().ToUpper())
                    m_oDesignHandler.HostOnControlDesign.Selection_Mirror(MirrorDirection.Vertical);
            }
            // ShowAll follows the button's pushed state: Always when pushed, None when released.
            // Each phase command replaces the mask with that single phase.
            if (strCommandGroupGUID == UICommandsRegistrator.PhasesGroupId.ToString().ToUpper())
            {
                if (strCommandGUID == UICommandsRegistrator.PhasesShowAllPhasesCommandId.ToString().ToUpper())
                    Mnemoscheme.VisibleMask = oCommand.Pushed ? VisibleParam.Always : VisibleParam.None;
                else if (strCommandGUID == UICommandsRegistrator.PhasesShowPhase1CommandId.ToString().ToUpper())
                    Mnemoscheme.VisibleMask = VisibleParam.Phase1;
                else if (strCommandGUID == UICommandsRegistrator.PhasesShowPhase2CommandId.ToString().ToUpper())
                    Mnemoscheme.VisibleMask = VisibleParam.Phase2;
                else if (strCommandGUID == UICommandsRegistrator.PhasesShowPhase3CommandId.ToString().ToUpper())
                    Mnemoscheme.VisibleMask = VisibleParam.Phase3;
                else if (strCommandGUID == UICommandsRegistrator.PhasesShowPhase4CommandId.ToString().ToUpper())
                    Mnemoscheme.VisibleMask = VisibleParam.Phase4;
            }
        }
        /// <summary>
        /// Reports whether a command belongs to this manager. Registered tool commands always do.
        /// Any other command needs an attached scheme. Edit and action groups count only on a
        /// writable scheme. View, edit-mode and phase groups, and the property command, count
        /// whenever a scheme exists.
        /// </summary>
        public bool CheckCommand(Command cmd)
        {
            if (ManagerRegistrator.IsCommandRegister(cmd))
                return true;
            if (Mnemoscheme == null)
                return false;

            string strCommandGroupGUID = cmd.GroupCommand.GUID.ToString().ToUpper();
            if (strCommandGroupGUID == UICommandsRegistrator.ActionGroupId.ToString().ToUpper()
            || strCommandGroupGUID == UICommandsRegistrator.EditGroupId.ToString().ToUpper())
                return !Mnemoscheme.IsReadOnly;
            if (strCommandGroupGUID == UICommandsRegistrator.ViewGroupId.ToString().ToUpper()
            || strCommandGroupGUID == UICommandsRegistrator.EditModeGroupId.ToString().ToUpper()
            || strCommandGroupGUID == UICommandsRegistrator.PhasesGroupId.ToString().ToUpper())
                return true;

            if (cmd == Shell.PropertyCommand)
                return true;

            return false;
        }

        /// <summary>
        /// The step is 0.1 below 1 and 0.5 from 1 up. A step that would pass MaxZoom is skipped,
        /// leaving zoom unchanged. Examples: 0.5 gives 0.6, 1 gives 1.5, and 0.95 gives 1.05, since
        /// the step is chosen from the starting value.
        /// </summary>
        public static float ZoomIn(float zoom)
        {
            if (zoom < 1)
            {
                if ((zoom + 0.1f) <= HostBase.MaxZoom)
                    zoom += 0.1f;
            }
            else if ((zoom + 0.5f) <= HostBase.MaxZoom)
                zoom += 0.5f;
            return zoom;
        }

        /// <summary>
        /// Mirror of ZoomIn: the step is 0.5 above 1 and 0.1 at or below 1, and it is skipped if it
        /// would go under MinZoom. Examples: 2 gives 1.5, 1.5 gives 1, and 1 gives 0.9.
        /// </summary>
        public static float ZoomOut(float zoom)
        {
            if (zoom > 1)
            {
                if ((zoom - 0.5f) >= HostBase.MinZoom)
                    zoom -= 0.5f;
            }
            else if ((zoom - 0.1f) >= HostBase.MinZoom)
                zoom -= 0.1f;
            return zoom;
        }
    }
}
