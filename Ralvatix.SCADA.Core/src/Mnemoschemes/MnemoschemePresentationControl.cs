/*
 * Hosts a mnemoscheme diagram in a WinForms control: the diagram is drawn in a substrate panel
 * below a collapsible runtime-parameters panel. Initialize must run before Open, because Open, the
 * drag-drop handlers and Dispose all go through the Manager it creates. Open attaches a
 * presentation's scheme to that manager, hooks selection, name, state and change events, and
 * switches to runtime when the project item is not in design mode. ClosePresentation undoes this
 * and runs at the start of every Open and during Dispose. In runtime, keyboard messages are
 * forwarded to the scheme's handler only while PreFilterMessage is processing them, which the
 * m_isInFilterMessage flag tracks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Manager;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Collections;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.SCADA.Core.Printing;
using Ralvatix.SCADA.Core.DragDropHandlers;
using Ralvatix.Tools.ViewControllers.Trees;
using static Ralvatix.SCADA.Core.UICommandsRegistrator;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
    public class MnemoschemePresentationControl : ScrollingControl, IEditor, ICommandSink, IMessageFilter, IShellComponent,
        IPresentationControl, IDisposable, IScalablePresentationControl, IRuntimeParametersViewControl
    {
        #region Constructors
        /// <summary>
        /// The requested size is grown so that the parameters panel and the splitter fit above a
        /// diagram area of exactly controlSize, and the parameters panel is then collapsed until
        /// runtime parameters exist.
        /// </summary>
        public MnemoschemePresentationControl(Size controlSize)
            : base(controlSize)
        {
            InitializeComponent();

            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;

            // Registers this control as an application-wide message filter, so PreFilterMessage
            // sees keyboard messages for the whole application; Dispose removes the registration.
            Application.AddMessageFilter(this);

            // InitializeComponent has just run, so Panel1 is still expanded and the splitter width
            // is 2: an 800x600 request becomes 800x692 (600 + 2 + 90).
            Size = CalculateSizeWithParameters(controlSize);
            MnemoParametersSplitContainer.SplitterDistance = SplitterDistance;
            // The diagram is drawn on this substrate inside Panel2, and drag-drop is accepted
            // there rather than on the outer control.
            m_substrateMnemoschemeControl = new ScrollingControl
            {
                AllowDrop = true,
                AutoScroll = false,
                Dock = DockStyle.Fill
            };

            m_substrateMnemoschemeControl.DragDrop += OnDragDrop;
            m_substrateMnemoschemeControl.DragOver += OnDragOver;

            MnemoParametersSplitContainer.Size = controlSize;
            MnemoParametersSplitContainer.Panel2.Controls.Add(m_substrateMnemoschemeControl);
            _runtimeParamsEditControl.Dock = DockStyle.Fill;
            HideParameters();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Adds the splitter width, plus the fixed parameters-panel height when Panel1 is not
        /// collapsed, to the height only; the width is unchanged.
        /// </summary>
        private Size CalculateSizeWithParameters(Size controlSize)
        {
            Size res = controlSize;
            res.Height += MnemoParametersSplitContainer.SplitterWidth;
            if (!MnemoParametersSplitContainer.Panel1Collapsed)
            {
                res.Height += SplitterDistance;
            }
            return res;
        }
        #endregion

        #region Constants
        /// <summary>
        /// Height in pixels of the parameters panel (Panel1, on top because the container's
        /// orientation is horizontal), used both for sizing and by ShowParameters.
        /// </summary>
        private const int SplitterDistance = 90;
        #endregion

        #region Fields
        private ScaleMode m_scaleMode = ScaleMode.GrowAndShrink;
        private IMnemoSchemePresentation m_owner;
        private Mnemoscheme m_mnemoscheme;
        private Manager m_manager;
        private IWnd m_window;
        /// <summary>
        /// True only while PreFilterMessage is running ProcessKeyMessage; OnKeyDown and OnKeyUp
        /// ignore key events raised at any other time.
        /// </summary>
        private bool m_isInFilterMessage;
        /// <summary>
        /// ScaleType.No disables fitting: CalculateZoomFactor then returns 1, and
        /// OnMnemoschemeChanged uses scrolling instead.
        /// </summary>
        private ScaleType m_scaleType = ScaleType.No;
        private SplitContainerWithFilling MnemoParametersSplitContainer;
        private RuntimeParamsEditControl _runtimeParamsEditControl;
        /// <summary>
        /// Diagram surface handed to the Manager; it also receives the DragDrop and DragOver
        /// events.
        /// </summary>
        private readonly ScrollingControl m_substrateMnemoschemeControl;
        // The catch-all history source helper stays last.
        private static readonly IDragDropOnMnemoscheme[] s_dragDropHelpers =
        {
            new TaggedObjectDragDropHelper(), new PresentationDragDropHelper(), new ImageDragDropHelper(),
            new TagDescriptorDragDropHelper(), new HistorySourceDragDropHelper()
        };
        #endregion

        /// <summary>
        /// Управляет объектом Mnemoscheme.
        /// </summary>
        public Mnemoscheme Mnemoscheme { get => m_mnemoscheme;}

        /// <summary>
        /// Управляет объектом IMnemoSchemePresentation.
        /// </summary>
        public IMnemoSchemePresentation Owner { get => m_owner;}

        /// <summary>
        /// Where the context menu was last opened, in control coordinates.
        /// </summary>
        public PointF ContextMenuLeftTop { get; private set; }

        /// <summary>
        /// Propagates the color to the split container fill, the parameters control and the diagram
        /// substrate so the whole area looks the same.
        /// </summary>
        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                MnemoParametersSplitContainer.FillColor = value;
                _runtimeParamsEditControl.BackColor = value;
                m_substrateMnemoschemeControl.BackColor = value;
            }
        }

        /// <summary>
        /// With no Project instance the manager is created in design mode and is neither run nor
        /// subscribed to anything; Dispose reverses these subscriptions.
        /// </summary>
        public void Initialize(IWnd window)
        {
            m_window = window;
            bool designMode = true;
            Project prj = Project.Instance;
            if (prj != null)
                designMode = prj.IsDesignMode;
            m_manager = new Manager(this, m_substrateMnemoschemeControl, m_window != null ? m_window.CommandSender : null, designMode);
            
            if (prj != null)
            {
                // Command-sender and manager subscriptions are made only in design mode, while
                // this control is subscribed to the Shell in both modes.
                m_manager.Run(prj.IsDesignMode);
                if (prj.IsDesignMode)
                {
                    if (m_window != null && m_window.CommandSender != null)
                    {
                        m_window.CommandSender.Advise(m_manager);
                        m_window.CommandSender.Advise(this);
                    }
                    Shell.Instance.Advise(m_manager);
                }

                Shell.Instance.Advise(this);
                m_manager.OnLoad();
            }
        }

        /// <summary>
        /// Открывает презентацию.
        /// </summary>
        public void Open(IPresentation presentation, object parameters)
        {
            // Throws unless presentation is non-null and implements IMnemoSchemePresentation.
            Constraints.CheckNotNull(presentation, "presentation");
            Constraints.CheckInheritance(presentation.GetType(), "presentation", typeof(IMnemoSchemePresentation));

            // Any previously open scheme is fully detached first, so its events no longer reach
            // this control.
            ClosePresentation();

            Mnemoscheme mnsh;
            try
            {
                m_owner = (IMnemoSchemePresentation)presentation;
                mnsh = m_owner.Mnemoscheme;
                // A presentation without a scheme leaves m_owner set but attaches nothing to the
                // manager.
                if (m_owner.Mnemoscheme == null)
                    return;
                // When the scheme already has a host, the value returned by Clone is opened
                // instead, with this presentation set as its owner; ResetDirty follows OnOpen so
                // the opening steps do not count as edits.
                if (mnsh.Host != null)
                {
                    mnsh = (Mnemoscheme)mnsh.Clone();
                    mnsh.OwnerObject = m_owner;
                    mnsh.OnOpen();
                    mnsh.ResetDirty();
                }
                m_owner.AdviceToDataProvider();
            }
            catch (Exception ex)
            {
                // A failure while preparing the scheme is only logged as a warning, and nothing is
                // attached.
                Log.TraceWarning(ObjectModelLog.Trace, ex, this);
                return;
            }

            m_mnemoscheme = mnsh;
            m_manager.AttachMnemoscheme(m_mnemoscheme);

            {
                // Only a design host exposes selection events; the handlers re-raise them as this
                // editor's SelectedItemChanging and SelectedItemChanged.
                HostOnControlDesign host = m_mnemoscheme.Host as HostOnControlDesign;
                if (host != null)
                {
                    host.SelectionChanging += OnSelectionChanging;
                    host.SelectionChanged += OnSelectionChanged;
                }
            }

            // The grandparent owner of the presentation is a tree node whose name is part of the
            // window title, so its renames also refresh the title.
            ObjectTreeNode node = (ObjectTreeNode)m_owner.Owner.Owner;
            node.NameChanged += OnNameChanged;
            m_owner.NameChanged += OnNameChanged;
            m_owner.ProjectItem.ProjectItemStateChanged += OnDesignModePhaseChanged;
            m_mnemoscheme.PrimitiveChanged += OnMnemoschemeChanged;

            // A Starting state switches nothing in ChangeDesigModePhase; the Runtime call that
            // follows starts imitation and loads runtime parameters.
            if (!m_owner.ProjectItem.IsDesignMode)
            {
                ChangeDesigModePhase(ProjectItemState.Starting);
                ChangeDesigModePhase(ProjectItemState.Runtime);
            }

            // Value parameters are applied after the runtime switch, and only when the caller
            // passed a ValueParametersCollection.
            if (parameters is ValueParametersCollection)
            {
                PresentationValueParametersHelper.SetValueParameters(m_mnemoscheme.OwnerObject as IPresentation, m_mnemoscheme, parameters as ValueParametersCollection);
            }

            UpdateWindowTitle();
            var opened = PresentationOpened;
            opened?.Invoke(this, EventArgs.Empty);
            // Raised once so property views re-read the selection of the newly opened scheme.
            OnSelectionChanged(null, EventArgs.Empty);
            Invalidate();
        }

        #region IEditor Members

        public event EventHandler SelectedItemChanging;
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Returns null when no scheme or no design host is present; with nothing sub-selected, a
        /// property grid context gets the scheme together with its host, and any other caller gets
        /// the scheme alone.
        /// </summary>
        public object GetSelectedItem(object context)
        {
            if (m_mnemoscheme == null)
                return null;
            HostOnControlDesign host = m_mnemoscheme.Host as HostOnControlDesign;
            if (host == null)
                return null;
            if (host.SubSelected == null)
            {
                if (context is PropertyGridContext)
                    return new object[] { m_mnemoscheme, m_mnemoscheme.Host };
                return m_mnemoscheme;
            }
            return host.SubSelected;
        }

        /// <summary>
        /// Returns an empty array instead of null when nothing applies; with a sub-selection, a
        /// non-null SubSelectedOnly yields only the sub-selected item, otherwise one entry per
        /// selected manipulator that has a primitive.
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context)
        {
            List<ComplexObject> objects = new List<ComplexObject>();

            if (m_mnemoscheme == null)
            {
                return objects.ToArray();
            }

            HostOnControlDesign host = m_mnemoscheme.Host as HostOnControlDesign;
            if (host == null)
            {
                return objects.ToArray();
            }

            if (host.SubSelected == null)
            {
                if (context is PropertyGridContext)
                {
                    objects.Add(new ComplexObject(new object[] { m_mnemoscheme, m_mnemoscheme.Host }));
                    return objects.ToArray();
                }

                objects.Add(new ComplexObject(new object[] { m_mnemoscheme }));
                return objects.ToArray();
            }

            if (host.SubSelectedOnly != null)
            {
                objects.Add(new ComplexObject(new object[] { host.SubSelected }));
                return objects.ToArray();
            }

            foreach (Manipulator manipulator in host.Selection.Items)
            {
                if (manipulator.Primitive != null)
                {
                    objects.Add(new ComplexObject(new object[] { manipulator.Primitive }));
                }
            }

            return objects.ToArray();
        }

        public UndoPolicy SpecialUndoPolicy => null;

        #endregion

        /// <summary>
        /// Сохраняет данные по мнемосхеме.
        /// </summary>
        public void Save()
        {
            // Only the concrete MnemoSchemePresentation can save; other owners are ignored
            // silently.
            MnemoSchemePresentation sc = m_owner as MnemoSchemePresentation;
            if (sc != null)
            {
                sc.Save();
            }   
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A click activates the hosting window so its commands target this editor.
            if (m_window != null)
                m_window.Activate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Zooms only when Ctrl alone is held, since the comparison is exact; Ctrl+Shift
            // scrolls normally.
            if (ModifierKeys == Keys.Control)
            {
                if (m_mnemoscheme == null || m_mnemoscheme.Host == null)
                {
                    return;
                }

                float zoom = Mnemoscheme.Host.Zoom;
                zoom = e.Delta > 0 ? Manager.ZoomIn(zoom) : Manager.ZoomOut(zoom);

                // A step past the limit is rejected rather than clamped, so the zoom stays at its
                // current value.
                if (zoom > GetMaxZoomLimit())
                {
                    return;
                }

                Mnemoscheme.Host.Zoom = zoom;
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }

        #region PreFilterMessage

        /// <summary>
        /// Always returns false, so every message still goes through normal dispatch; the filter
        /// only observes key messages for an open scheme in runtime.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m_mnemoscheme == null || m_mnemoscheme.DesignMode)
                return false;

            int msg = m.Msg;
            // WM_KEYDOWN, WM_KEYUP, WM_CHAR, WM_SYSKEYDOWN, WM_SYSKEYUP
            if ((msg >= 0x0100 && msg <= 0x0102) || msg == 0x0104 || msg == 0x0105)
            {
                // ProcessKeyMessage raises this control's KeyDown/KeyUp events; the flag lets
                // OnKeyDown and OnKeyUp forward only those to the runtime handler, and finally
                // clears it even if a handler throws.
                m_isInFilterMessage = true;
                try
                {
                    ProcessKeyMessage(ref m);
                }
                finally
                {
                    m_isInFilterMessage = false;
                }
            }
            return false;
        }

        #endregion

        #region Run Time

        /// <summary>
        /// The panel is collapsed first and shown again only if the edit control reports at least
        /// one displayed parameter, so an empty collection leaves it hidden.
        /// </summary>
        public void LoadRunTimeParameters()
        {
            HideParameters();

            var presentation = m_owner;

            // Reads from m_owner, so this requires a presentation to be open.
            IRuntimeParametersCollection runtimeParameters = ParametersHelper.GetAllRuntimeParameters(presentation.Mnemoscheme);

            if (runtimeParameters != null && runtimeParameters.Count > 0)
            {
                int shownCount = _runtimeParamsEditControl.SetParameters(runtimeParameters, true);
                if (shownCount > 0)
                {
                    ShowParameters();
                }
            }
        }

        public void HideParameters()
        {
            MnemoParametersSplitContainer.Panel1Collapsed = true;
        }

        public void ShowParameters()
        {
            MnemoParametersSplitContainer.Panel1Collapsed = false;
            // Reopening always restores the fixed 90-pixel height, discarding any splitter
            // position the user dragged to.
            MnemoParametersSplitContainer.SplitterDistance = SplitterDistance;
        }

        #endregion

        #region ICommandSink Members

        /// <summary>
        /// Only the print command is handled; every other command is ignored.
        /// </summary>
        public void OnCommand(Command cmd)
        {
            Constraints.CheckNotNull(cmd, "cmd");
            if (cmd.GUID.Equals(PrintPrintCommandId))
                Print();
        }
        /// <summary>
        /// Records the click point for later use and returns false, leaving the menu to other
        /// handlers.
        /// </summary>
        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            ContextMenuLeftTop = new PointF(point.X, point.Y);
            return false;
        }
        public bool CheckCommand(Command cmd)
        {
            if (cmd.GUID.Equals(PrintPrintCommandId))
                return true;
            return false;
        }

        /// <summary>
        /// Within the print group, only the print command itself is enabled; commands of other
        /// groups are left untouched.
        /// </summary>
        public void OnUIUpdate(Command cmd)
        {
            Constraints.CheckNotNull(cmd, "cmd");
            if (cmd.GroupCommand.GUID.Equals(PrintGroupId))
                cmd.Enabled = cmd.GUID.Equals(PrintPrintCommandId);
        }

        #endregion

        #region IShellComponent Members

        public void OnLoad()
        {
        }

        public void OnDisplayProperty(object o)
        {
        }

        public void OnWndActivated(IWnd wnd)
        {
        }

        public void OnWndClosed(IWnd wnd)
        {
        }

        #endregion

        #region IPresentationControl Members

        public IPresentation OpenedPresentation => m_owner;

        public bool IsValidPresentation(IPresentation checkingPresentation)
        {
            return checkingPresentation is IMnemoSchemePresentation;
        }

        /// <summary>
        /// Выводит мнемосхему на печать.
        /// </summary>
        public void Print()
        {
            using (MnemoschemePrintSettingsForm form = new MnemoschemePrintSettingsForm(m_mnemoscheme))
            {
                form.ShowDialog(this);
            }
           
        }

        public event EventHandler PresentationOpened;

        /// <summary>
        /// Same as the two-argument overload with no parameters.
        /// </summary>
        public void OpenPresentation(IPresentation openingPresentation)
        {
            OpenPresentation(openingPresentation, null);
        }

        public void OpenPresentation(IPresentation openingPresentation, object parameters)
        {
            // A presentation of another type makes this cast throw; only a null presentation is
            // skipped.
            IMnemoSchemePresentation mnemoschemePresentation = (IMnemoSchemePresentation)openingPresentation;
            if (mnemoschemePresentation != null)
            {
                Open(openingPresentation, parameters);
                // Focus goes to the control after opening so keyboard input reaches it.
                Focus();
            }
        }

        #endregion

        #region IScalablePresentationControl Members

        /// <summary>
        /// Gets or sets the scale type of presentation control.
        /// </summary>
        public ScaleType ScaleType { get => m_scaleType; set {
                if (m_scaleType == value)
                {
                    return;
                }
                m_scaleType = value;
            }
        }

        /// <summary>
        /// Gets or sets the scale mode of pesentation control.
        /// </summary>
        public ScaleMode ScaleMode { get => m_scaleMode; set => m_scaleMode = value; }

        /// <summary>
        /// Requires an open scheme; res is the smallest integer (from 2) at which maxArea*res²
        /// exceeds 41943040, passed through HostBase.LimitZoom. For a 1000x500 scheme maxArea is
        /// 2,000,000, res=4 gives 32,000,000 and res=5 gives 50,000,000, so the limit is
        /// LimitZoom(5).
        /// </summary>
        public float GetMaxZoomLimit()
        {
            var size = m_mnemoscheme.Size;
            var maxArea = size.Width * size.Height * 4;
            var possibleArea = maxArea;
            var res = 1f;
            // If maxArea already exceeds the threshold the loop never runs and the result is
            // LimitZoom(1).
            while (possibleArea <= 41943040)
            {
                res++;
                possibleArea = (float)(maxArea * res * res);
            }

            return HostBase.LimitZoom(res);
        }

        #region IRunTimeParametersViewControl Members

        /// <summary>
        /// Reads 0 when there is no scheme or host, and a set is ignored in that case.
        /// </summary>
        public float Zoom
        {
            get
            {
                if (m_mnemoscheme == null)
                    return 0;
                HostBase host = m_mnemoscheme.Host;
                if (host != null)
                    return host.Zoom;
                return 0;
            }
            set
            {
                if (m_mnemoscheme == null)
                    return;
                HostBase host = m_mnemoscheme.Host;
                if (host != null)
                    host.Zoom = value;
            }
        }

        #endregion

        /// <summary>
        /// Высчитывает коэффициент масштабирования элемента управления в соответствии с коэффициентом масштабированя визуального редактора мнемосхемы.
        /// </summary>
        /// <returns></returns>
        public float CalculateZoomFactor()
        {
            // Integer client size divided by float scheme size gives a float ratio; e.g. an
            // 800x600 client and a 1600x900 scheme give 0.5 and 0.667, and the smaller value, 0.5,
            // is passed to LimitZoom.
            if (m_mnemoscheme == null || m_scaleType == ScaleType.No)
            {
                return 1;
            }

            Size clientSize = ClientSize;
            SizeF size = m_mnemoscheme.Size;
            float zfx = clientSize.Width / size.Width;
            float zfy = clientSize.Height / size.Height;

            float zoom = HostBase.LimitZoom(Math.Min(zfx, zfy));
            // In GrowOnly mode a scheme larger than the client is never shrunk: the 0.5 in that
            // example becomes 1.
            if (m_scaleMode == ScaleMode.GrowOnly && zoom < 1)
            {
                return 1;
            }

            return zoom;
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Teardown order: stop the message filter, return a running scheme to design time, close
        /// the presentation, undo the subscriptions made in Initialize, then force the host to
        /// design mode and dispose the manager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Application.RemoveMessageFilter(this);

                // Runs ChangeDesigModePhase while m_owner and m_mnemoscheme are still set, because
                // ClosePresentation clears them.
                if (m_manager != null && !m_manager.DesignMode)
                {
                    ChangeDesigModePhase(ProjectItemState.DesignTime);
                }

                ClosePresentation();

                if (m_window != null && m_window.CommandSender != null && m_manager != null)
                {
                    m_window.CommandSender.UnAdvise(m_manager);
                    m_window.CommandSender.UnAdvise(this);
                }

                if (Shell.Instance != null)
                {
                    Shell.Instance.UnAdvise(this);
                    if (m_manager != null)
                    {
                        Shell.Instance.UnAdvise(m_manager);
                    }
                }

                if (m_manager != null)
                {
                    // The manager's host is put in design mode before the manager is disposed.
                    m_manager.HostOnControl.DesignMode = true;
                    m_manager.Dispose();
                }

                m_mnemoscheme = null;
                m_manager = null;
                m_owner = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Events handling
        /// <summary>
        /// The delegate is copied to a local before the null check so the check and the call use
        /// the same handler list.
        /// </summary>
        private void OnSelectionChanging(object sender, EventArgs e)
        {
            var changing = SelectedItemChanging;
            changing?.Invoke(this, EventArgs.Empty);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            var changed = SelectedItemChanged;
            changed?.Invoke(this, EventArgs.Empty);
        }

        private void OnNameChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateWindowTitle();
        }

        /// <summary>
        /// Keeps scrolling in sync with the scheme's zoomed size after any primitive change; this
        /// requires the scheme's host to be a HostOnControl.
        /// </summary>
        private void OnMnemoschemeChanged(object sender, EventArgs e)
        {
            Mnemoscheme mnemoscheme = (Mnemoscheme)sender;
            if (mnemoscheme == null)
            {
                return;
            }
            
            var controlcc = ((HostOnControl)mnemoscheme.Host).Control as ScrollableControl;
            if (controlcc == null)
                return;

            // Прокрутка используется только при фиксированном масштабе.
            if (m_scaleType != ScaleType.No)
            {
                controlcc.AutoScrollMinSize = Size.Empty;
                controlcc.AutoScroll = false;
                return;
            }

            // Scroll range is the zoomed scheme size minus one pixel; a 1000-wide scheme at ZoomX
            // 1.5 gives a minimum width of 1499.
            controlcc.AutoScrollMinSize = new Size((int)(mnemoscheme.Width * mnemoscheme.Host.ZoomX) - 1,
                (int)(mnemoscheme.Height * mnemoscheme.Host.ZoomY) - 1);

            // WinForms reports AutoScrollPosition as non-positive offsets, so they are negated
            // before being stored as the host's scroll position.
            Point pos = ((HostOnControl)mnemoscheme.Host).ScrollPosition;

            if (((HostOnControl)mnemoscheme.Host).ScrollPosition.X != controlcc.AutoScrollPosition.X)
            {
                pos.X = -controlcc.AutoScrollPosition.X;
            }

            if (((HostOnControl)mnemoscheme.Host).ScrollPosition.Y != controlcc.AutoScrollPosition.Y)
            {
                pos.Y = -controlcc.AutoScrollPosition.Y;
            }

            ((HostOnControl)mnemoscheme.Host).ScrollPosition = pos;
        }

        /// <summary>
        /// Обработчик изменения состояния проекта.
        /// </summary>
        private void OnDesignModePhaseChanged(object sender, ProjectItemStateChangedEventArgs e)
        {
            // Forwards the new project item state; only Runtime and DesignTime cause changes.
            ChangeDesigModePhase(e.State);
        }

        /// <summary>
        /// Обработчик нажатия клавиши. В режиме исполнения.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Forwards the key only if it came through PreFilterMessage, focus is within this
            // window, and an open scheme in runtime has a handler.
            if (!m_isInFilterMessage || !CheckFocused() || m_mnemoscheme == null || m_mnemoscheme.DesignMode ||
                m_mnemoscheme.Host == null || m_mnemoscheme.Host.Handler == null)
                return;
            m_mnemoscheme.Host.Handler.OnKeyDownInRuntime(this, e);
        }

        /// <summary>
        /// Обработчик отпускания нажатой клавиши. В режиме исполнения.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Same guard as OnKeyDown, for key release.
            if (!m_isInFilterMessage || !CheckFocused() || m_mnemoscheme == null || m_mnemoscheme.DesignMode ||
                m_mnemoscheme.Host == null || m_mnemoscheme.Host.Handler == null)
                return;
            m_mnemoscheme.Host.Handler.OnKeyUpInRuntime(this, e);
        }

        /// <summary>
        /// Активизирует окно, когда  что то перетаскивают на него.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // Activation happens even when the drop is then refused.
            if (m_window != null) m_window.Activate();
            ClipboardBoundObjectCollection objects;
            IDragDropOnMnemoscheme helper = GetDragDropHelper(e.Data, out objects);
            if (helper == null)
                return;
            // The drop goes where the toolbox puts a new primitive: the edit level, at the point.
            HostOnControlDesign host = (HostOnControlDesign)m_mnemoscheme.Host;
            // Screen coordinates are first converted to substrate client coordinates, then to
            // scheme coordinates.
            PointF point = host.ScreenToHost(m_substrateMnemoschemeControl.PointToClient(new Point(e.X, e.Y)));
            Primitive target = host.HitTest(point).Primitive;
            // A drop onto an existing primitive is tried first; if the helper declines it, the
            // drop falls through to creating new primitives.
            if (target != null && helper.DoDragdrop(objects, m_mnemoscheme, target))
                return;
            // Helpers that create their own primitives handle placement themselves and skip the
            // naming, selection and refresh below.
            if (helper is ICreatePrimitives)
            {
                ((ICreatePrimitives)helper).CreatePrimitives(point, objects, m_mnemoscheme);
                return;
            }
            // The returned primitives are stacked downwards from the drop point and become the new
            // selection; e.g. heights 40 and 60 dropped at y=100 are placed at y=100 and y=140.
            IList<Primitive> primitives = helper.DoDragdrop(objects, m_mnemoscheme);
            host.Select(null, SelectModes.New);
            foreach (Primitive primitive in primitives)
            {
                // Names are made unique among the items of the current edit level before the
                // primitive is added there.
                primitive.Name = Helpers.GetUniquePrimitiveNameInCollection(primitive, host.EditLevel.Items);
                host.AddToCurrentEditLevel(point, primitive);
                host.Select(primitive, SelectModes.Add);
                point.Y += primitive.Height;
            }
            helper.AfterDoDragdrop(primitives);
            host.Refresh();
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            ClipboardBoundObjectCollection objects;
            // Copy is the only effect offered, and only when some helper would accept the drop.
            e.Effect = GetDragDropHelper(e.Data, out objects) != null ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// The first helper that takes the first dragged object onto this diagram in design mode, or null.
        /// </summary>
        private IDragDropOnMnemoscheme GetDragDropHelper(IDataObject data, out ClipboardBoundObjectCollection objects)
        {
            // Anything that does not unpack to a non-empty collection, or arrives while no scheme
            // is open, out of design mode or read-only, gets no helper.
            objects = ClipboardBoundObjectFactory.Unpack(data) as ClipboardBoundObjectCollection;
            if (objects == null || objects.Count == 0 || m_mnemoscheme == null || !m_mnemoscheme.DesignMode || m_mnemoscheme.IsReadOnly)
                return null;
            // The out parameter is copied to a local because a lambda cannot capture an out
            // parameter.
            ClipboardBoundObjectCollection dragged = objects;
            // Only the first dragged object is tested; the chosen helper then receives the whole
            // collection.
            return s_dragDropHelpers.FirstOrDefault(helper => helper.CanDragDrop(dragged[0], m_mnemoscheme));
        }
        #endregion

        #region Component initialization

        /// <summary>
        /// The designer sizes set here are overwritten in the constructor by
        /// CalculateSizeWithParameters and the controlSize assignment.
        /// </summary>
        private void InitializeComponent()
        {
            MnemoParametersSplitContainer = new SplitContainerWithFilling();
            _runtimeParamsEditControl = new RuntimeParamsEditControl();
            MnemoParametersSplitContainer.Panel1.SuspendLayout();
            MnemoParametersSplitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // MnemoParametersSplitContainer
            // 
            MnemoParametersSplitContainer.BackColor = SystemColors.Control;
            MnemoParametersSplitContainer.Dock = DockStyle.Fill;
            MnemoParametersSplitContainer.FillColor = Color.DarkGray;
            MnemoParametersSplitContainer.Location = new Point(0, 0);
            MnemoParametersSplitContainer.Name = "MnemoParametersSplitContainer";
            MnemoParametersSplitContainer.Orientation = Orientation.Horizontal;
            MnemoParametersSplitContainer.Panel1.Controls.Add(_runtimeParamsEditControl);
            MnemoParametersSplitContainer.Panel1MinSize = 0;
            MnemoParametersSplitContainer.Panel2MinSize = 0;
            MnemoParametersSplitContainer.Size = new Size(391, 303);
            MnemoParametersSplitContainer.SplitterDistance = 212;
            MnemoParametersSplitContainer.SplitterWidth = 2;
            MnemoParametersSplitContainer.TabIndex = 2;
            // 
            // _runtimeParamsEditControl
            // 
            _runtimeParamsEditControl.Dock = DockStyle.Fill;
            _runtimeParamsEditControl.ForeColor = Color.Transparent;
            _runtimeParamsEditControl.Location = new Point(0, 0);
            _runtimeParamsEditControl.Name = "_runtimeParamsEditControl";
            _runtimeParamsEditControl.Size = new Size(391, 212);
            _runtimeParamsEditControl.TabIndex = 4;
            // 
            // MnemoschemePresentationControl
            // 
            AutoScroll = false;
            Controls.Add(MnemoParametersSplitContainer);
            Size = new Size(391, 303);
            MnemoParametersSplitContainer.Panel1.ResumeLayout(false);
            MnemoParametersSplitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        #region Service methods

        /// <summary>
        /// Закрывает текущую мнемосхему в окне.
        /// </summary>
        private void ClosePresentation()
        {
            // SelectionChanging is raised before anything is torn down, and SelectionChanged after
            // the fields are cleared, so listeners see the empty selection; this is safe to call
            // when nothing is open.
            OnSelectionChanging(this, EventArgs.Empty);

            if (m_mnemoscheme != null)
            {
                HostOnControlDesign host = m_mnemoscheme.Host as HostOnControlDesign;
                if (host != null)
                {
                    // Selection is cleared while the handlers are still attached, then they are
                    // removed.
                    host.Selection.Clear();
                    host.SelectionChanging -= OnSelectionChanging;
                    host.SelectionChanged -= OnSelectionChanged;
                }
                m_mnemoscheme.PrimitiveChanged -= OnMnemoschemeChanged;
                // Forces design mode before Close, so a scheme closed while in runtime is not left
                // in runtime state.
                m_mnemoscheme.DesignMode = true;
                m_mnemoscheme.Close();
            }

            if (m_manager != null)
                m_manager.DetachMnemoscheme(true);

            if (m_owner != null)
            {
                // Mirrors the subscriptions made in Open on the same owner objects.
                ObjectTreeNode node = (ObjectTreeNode)m_owner.Owner.Owner;
                node.NameChanged -= OnNameChanged;
                m_owner.NameChanged -= OnNameChanged;
                m_owner.ProjectItem.ProjectItemStateChanged -= OnDesignModePhaseChanged;
            }

            m_owner = null;
            m_mnemoscheme = null;
            OnSelectionChanged(this, EventArgs.Empty);
            UpdateWindowTitle();
        }

        /// <summary>
        /// Обновляет заголовок окна в соответствии с загруженной мнемосхемой.
        /// </summary>
        private void UpdateWindowTitle()
        {
            // The title is "<tree node name>.<presentation name>", or the generic mnemoscheme
            // string when nothing is open; without a window there is nothing to update.
            if (m_window == null)
                return;

            if (m_owner == null)
                m_window.Control.Text = Strings.Mnemoscheme;
            else
                m_window.Control.Text = 
                    ((ObjectTreeNode)((IProjectItemBoundObject)m_mnemoscheme.OwnerObject).Owner.Owner).Name
                    + "." + ((INamed)m_owner).Name;
        }

        /// <summary>
        /// Изменяет режим презентации.
        /// </summary>
        /// <param name="state">Режим презентации.</param>
        private void ChangeDesigModePhase(ProjectItemState state)
        {
            // Does nothing without an owner, or when the presentation belongs to a tagged-object
            // library node; those schemes never switch mode here.
            if (m_owner != null && m_owner.Owner != null && !(m_owner.Owner.Owner is TaggedObjectLibraryTreeNode))
            {
                if (state == ProjectItemState.Runtime)
                {
                    // Imitation starts before the scheme leaves design mode, and on the way back
                    // the scheme returns to design mode before imitation stops.
                    m_manager.StartImitation();
                    m_mnemoscheme.DesignMode = false;
                    LoadRunTimeParameters();
                }
                else if (state == ProjectItemState.DesignTime)
                {
                    m_mnemoscheme.DesignMode = true;
                    m_manager.StopImitation();
                    HideParameters();
                }
            }
        }

        /// <summary>
        /// Вычисляет кол-во примитивов на мнемосхеме.
        /// </summary>
        /// <returns>Кол-во примитивов на мнемосхеме.</returns>
        private static int Primitives(Primitive primitive)
        {
            // Counts every descendant, not the root: a root with three items, one of which is a
            // container holding two, gives 5.
            int res = 0;

            for (int i = 0; i < primitive.Items.Count; i++)
            {
                res++;
                if (primitive.Items[i].IsContainer)
                    res += Primitives(primitive.Items[i]);
            }

            return res;
        }

        /// <summary>
        /// Проверяет является ли фокус активным в текущем окне.
        /// </summary>
        /// <returns>true - фокус активный в текущем окне.</returns>
        private bool CheckFocused()
        {
            // Starts from the substrate and then from Parent upwards; the outer control's own
            // focus is not checked.
            if (m_substrateMnemoschemeControl.Focused)
                return true;

            for (Control com = Parent; com != null; com = com.Parent)
                if (com.Focused)
                    return true;

            return false;
        }
        #endregion
    }
}
