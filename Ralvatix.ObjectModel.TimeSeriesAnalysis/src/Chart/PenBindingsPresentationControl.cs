/*
 * Edits a chart's binding groups and their pen bindings through a tree view with a toolbar, and
 * docks that editor in a shell window. The static Show finds or creates one window per
 * presentation, keyed by a cookie string built from the presentation Id, and hooks the
 * presentation's rename, design-mode and unregister events to that window. Toolbar clicks, label
 * edits, drag-and-drop and shell commands (cut, copy, paste, multi-paste, delete) all act on the
 * chart the tree view holds. Shell commands reach their handlers and enable-state updaters through
 * two GUID-keyed dictionaries filled in the constructor. Removals and pastes are wrapped in undo
 * transaction sequences. Closing prompts to save dirty groups, then unhooks events and disposes
 * the editor, control and window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
    public partial class PenBindingsPresentationControl : UserControl, IEditor, ICommandSink
    {
        /// <summary>
        /// Presentation being edited. SetPresentation assigns it and hands its Chart to the tree
        /// view, and Chart reads the chart back from there. OnClosing and Save use this field
        /// without a null check, so SetPresentation has to run before either can be reached.
        /// </summary>
        private AnaliticalChartPresentation _presentation;
        /// <summary>
        /// Maps a shell command GUID to the method that sets that command's Enabled state.
        /// CheckCommand reports a command as supported only when it has an entry here, so
        /// PROPERTY_COMMAND_ID is claimed even though it has no handler.
        /// </summary>
        private readonly Dictionary<Guid, Action<Command>> _commandUpdaters = new Dictionary<Guid, Action<Command>>();
        /// <summary>
        /// Maps a shell command GUID to the action OnCommand runs. GUIDs with no entry are ignored
        /// without error.
        /// </summary>
        private readonly Dictionary<Guid, MethodInvoker> _commandHandlers = new Dictionary<Guid, MethodInvoker>();

        /// <summary>
        /// Raised from the tree view's BeforeSelect, before the selection moves.
        /// </summary>
        public event EventHandler SelectedItemChanging;
        /// <summary>
        /// Raised from the tree view's AfterSelect, once the new node is selected.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        public PenBindingsPresentationControl()
        {
            // Creates the designer-built toolbar and tree. Everything below refers to those
            // fields, so this call must come first.
            InitializeComponent();
            // Replaces the toolbar button images, so it has to run after InitializeComponent has
            // applied the resource images.
            Localize();
            // The text box is hooked directly, so every keystroke pushes the pattern to the tree
            // view whether or not the apply-filter button is checked.
            _toolStripTextBox_filterPattern.TextBox.TextChanged += TextBox_TextChanged;
            // The box starts with the tree's current pattern. Because the handler is already
            // attached, a change in text here also writes that same value back to the tree.
            _toolStripTextBox_filterPattern.Text = _penBindingsTreeView.FilterPattern;
            // Dictionary.Add throws on a duplicate key, so each command GUID may be registered
            // only once per dictionary.
            _commandHandlers.Add(CUT_COMMAND_ID, Cut);
            _commandHandlers.Add(COPY_COMMAND_ID, Copy);
            _commandHandlers.Add(PASTE_COMMAND_ID, Paste);
            _commandHandlers.Add(DELETE_COMMAND_ID, Delete);
            _commandHandlers.Add(MULTIPASTE_COMMAND_ID, MultiPaste);
            // Updaters cover one more command than handlers: the property command gets an updater
            // but no handler.
            _commandUpdaters.Add(CUT_COMMAND_ID, UpdateCut);
            _commandUpdaters.Add(COPY_COMMAND_ID, UpdateCopy);
            _commandUpdaters.Add(PASTE_COMMAND_ID, UpdatePaste);
            _commandUpdaters.Add(DELETE_COMMAND_ID, UpdateDelete);
            _commandUpdaters.Add(MULTIPASTE_COMMAND_ID, UpdateMultiPaste);
            _commandUpdaters.Add(PROPERTY_COMMAND_ID, UpdateProperty);
        }

        /// <summary>
        /// Loads each toolbar button image through LR.GetIcon by icon file name and converts it to
        /// a bitmap. Only images are set here; texts and tooltips come from the designer resources.
        /// </summary>
        private void Localize()
        {
            _toolStripButton_addGroup.Image = LR.GetIcon("reference_add.ico").ToBitmap();
            _toolStripButton_removeGroup.Image = LR.GetIcon("reference_del.ico").ToBitmap();
            _toolStripButton_addBind.Image = LR.GetIcon("AddTrendPen.ico").ToBitmap();
            _toolStripButton_removeBind.Image = LR.GetIcon("DeleteTrend.ico").ToBitmap();
            _toolStripButton_moveUp.Image = LR.GetIcon("UpArrow.ico").ToBitmap();
            _toolStripButton_moveDown.Image = LR.GetIcon("DownArrow.ico").ToBitmap();
            _toolStripButton_applyFilter.Image = LR.GetIcon("EditMaskOrExpression.ico").ToBitmap();
            _toolStripButton_refresh.Image = LR.GetIcon("Refreshing.ico").ToBitmap();
        }

        /// <summary>
        /// Command identities shared by the two dictionaries and by OnInitContextMenu.
        /// OnInitContextMenu passes them as strings through ToString, so the GUID values and those
        /// strings must stay consistent.
        /// </summary>
        private static readonly Guid CUT_COMMAND_ID = new Guid("84577CA6-E415-4C95-84A6-AA26E5AB9980");
        private static readonly Guid COPY_COMMAND_ID = new Guid("62DCD531-2FA9-473B-B072-03219EEF45C4");
        private static readonly Guid PASTE_COMMAND_ID = new Guid("DAA639DA-F6BC-43E3-BD3B-29F9D2670CFE");
        private static readonly Guid DELETE_COMMAND_ID = new Guid("BBBF21A4-5585-4DE7-B0AE-B56E227E76EA");
        private static readonly Guid MULTIPASTE_COMMAND_ID = new Guid("A777D477-4A12-42c1-8BDD-0715C7228B0C");
        private static readonly Guid PROPERTY_COMMAND_ID = new Guid("0122FA9B-8B5B-4824-8147-2E452FEB7910");

        /// <summary>
        /// Opens the pen-binding editor for a presentation, one window per presentation. When
        /// GetWnd finds an existing window for the cookie, that window is simply shown again.
        /// Events are subscribed only in the branch that creates the window, so repeated Show calls
        /// do not add duplicate handlers.
        /// </summary>
        public static void Show(AnaliticalChartPresentation chartPresentation)
        {
            Constraints.ParameterNotNull(chartPresentation, "chartPresentation");
            object cookie = GetCookie(chartPresentation);
            IWnd wnd = Shell.Instance.GetWnd(cookie);
            if (wnd == null)
            {
                // Enabled starts from IsDesignMode, and OnChartPresentation_IsDesignModeChanged
                // keeps it in step afterwards.
                PenBindingsPresentationControl control = new PenBindingsPresentationControl
                {
                    Dock = DockStyle.Fill,
                    Enabled = chartPresentation.IsDesignMode
                };
                // This must precede CreateWnd, because the window text reads Title, and Title goes
                // through Chart. Chart stays null until the tree view receives the chart here.
                control.SetPresentation(chartPresentation);
                // HideOnly close action plus a fixed cookie let a later Show find this same window
                // through GetWnd.
                wnd = Shell.Instance.CreateWnd(new WindowInfo
                {
                    CloseAction = CloseAction.HideOnly,
                    Control = control,
                    Cookie = cookie,
                    DockState = DockState.DockRight,
                    Editor = control,
                    Icon = LR.GetIcon("EnergyChart.ico").ToBitmap(),
                    Text = control.Title
                });
                // Registers the control as command sink, so the shell routes OnCommand,
                // CheckCommand and OnUIUpdate to it. OnClosed removes this registration with
                // UnAdvise.
                wnd.CommandSender.Advise(control);
                ((ProjectItemBoundObject)chartPresentation).Unregistered += control.OnChartPresentation_Unregistered;
                // Renaming the presentation changes Title, so the window caption is refreshed
                // through this handler.
                chartPresentation.NameChanged += control.OnChartPresentation_NameChanged;
                chartPresentation.IsDesignModeChanged += control.OnChartPresentation_IsDesignModeChanged;
                // OnClosing may cancel the close or save. OnClosed tears down the subscriptions
                // made above and disposes.
                wnd.Closing += control.OnClosing;
                wnd.Closed += control.OnClosed;
            }
            wnd.Show();
        }

        private void OnChartPresentation_IsDesignModeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Disabling the whole user control blocks both the toolbar and the tree whenever the
            // presentation leaves design mode.
            base.Enabled = ((AnaliticalChartPresentation)sender).IsDesignMode;
        }

        /// <summary>
        /// Builds the window key from the presentation Id, for example Id 42 gives "42
        /// PenBindingsPresentation". Show, the rename handler and the unregister handler all
        /// recompute it, so they only find the same window while this format stays the same.
        /// </summary>
        private static object GetCookie(AnaliticalChartPresentation chartPresentation)
        {
            Constraints.ParameterNotNull(chartPresentation, "chartPresentation");
            return string.Format("{0} PenBindingsPresentation", chartPresentation.Id);
        }

        /// <summary>
        /// Looks the window up by cookie instead of relying on this instance, and reads Title from
        /// the window's editor. It returns quietly when no window exists for the presentation.
        /// </summary>
        private void OnChartPresentation_NameChanged(object sender, PropertyChangedEventArgs e)
        {
            object cookie = GetCookie((AnaliticalChartPresentation)sender);
            IWnd wnd = Shell.Instance.GetWnd(cookie);
            if (wnd == null)
            {
                return;
            }
            wnd.Text = ((PenBindingsPresentationControl)wnd.Editor).Title;
        }

        /// <summary>
        /// Closes the window of a presentation that has been unregistered, then detaches all three
        /// handlers from it.
        /// </summary>
        private void OnChartPresentation_Unregistered(object sender, EventArgs e)
        {
            AnaliticalChartPresentation analiticalChartPresentation = (AnaliticalChartPresentation)sender;
            object cookie = GetCookie(analiticalChartPresentation);
            IWnd wnd = Shell.Instance.GetWnd(cookie);
            if (wnd != null)
            {
                // Closing can run OnClosing and OnClosed, which also detach from _presentation.
                // With standard events, removing a handler that is no longer attached does
                // nothing, so the removals below are harmless.
                wnd.Close();
            }
            ((ProjectItemBoundObject)analiticalChartPresentation).Unregistered -= OnChartPresentation_Unregistered;
            analiticalChartPresentation.NameChanged -= OnChartPresentation_NameChanged;
            analiticalChartPresentation.IsDesignModeChanged -= OnChartPresentation_IsDesignModeChanged;
        }

        /// <summary>
        /// Forced closes and unmodified binding groups skip the prompt. Otherwise Yes saves and
        /// clears the dirty flags down the group tree, No discards changes through
        /// ResetBindingGroupsChanges, and Cancel keeps the window open.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (((IWnd)sender).IsForce)
            {
                return;
            }
            if (!Chart.BindingGroups.IsDirty)
            {
                return;
            }
            switch (MessageBox.Show(Strings.SaveAnalyticPresentation, Strings.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1))
            {
                case DialogResult.Cancel:
                    {
                        e.Cancel = true;
                        return;
                    }
                case DialogResult.Yes:
                    {
                        Save();
                        // The dirty flags are cleared after saving, so a later close of the same
                        // window does not prompt again.
                        Chart.BindingGroups.SetDirtyRecursive(false);
                        return;
                    }
                case DialogResult.No:
                    {
                        _presentation.ResetBindingGroupsChanges();
                        return;
                    }
            }
        }

        /// <summary>
        /// Teardown runs in order: unregister the command sink, detach the presentation events,
        /// then dispose the editor, the control and the window, each only when present and
        /// disposable.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            IWnd iWnd = (IWnd)sender;
            iWnd.CommandSender.UnAdvise(iWnd.Editor as ICommandSink);
            if (_presentation != null)
            {
                ((ProjectItemBoundObject)_presentation).Unregistered -= OnChartPresentation_Unregistered;
                _presentation.NameChanged -= OnChartPresentation_NameChanged;
                _presentation.IsDesignModeChanged -= OnChartPresentation_IsDesignModeChanged;
            }
            if (iWnd.Editor as IDisposable != null)
            {
                (iWnd.Editor as IDisposable).Dispose();
            }
            if (iWnd.Control != null)
            {
                iWnd.Control.Dispose();
            }
            if (iWnd as IDisposable != null)
            {
                (iWnd as IDisposable).Dispose();
            }
        }

        /// <summary>
        /// Caption in the form "&lt;owner's owner name&gt;.&lt;owner name&gt;.&lt;PenBindingSources
        /// text&gt;". For example, names "A" and "B" give "A.B." followed by that resource string.
        /// It needs a non-null Chart with two levels of owners.
        /// </summary>
        public string Title
        {
            get
            {
                return string.Format("{0}.{1}.{2}", ((ITaggedObject)Chart.Owner.Owner).Name, Chart.Owner.Name, Strings.PenBindingSources);
            }
        }

        /// <summary>
        /// Passing null clears the tree's chart. That makes IsReadOnly true, so UpdateCommands and
        /// the command updaters disable editing.
        /// </summary>
        public void SetPresentation(AnaliticalChartPresentation presentation)
        {
            _presentation = presentation;
            _penBindingsTreeView.AnalyticChart = (_presentation == null ? null : _presentation.Chart);
        }

        /// <summary>
        /// Read from the tree view, not from _presentation, so the control and the tree always
        /// refer to the same chart.
        /// </summary>
        private AnalyticChart Chart
        {
            get
            {
                return _penBindingsTreeView.AnalyticChart;
            }
        }

        /// <summary>
        /// Resolves the group an action should target: a selected group is used as is, and a
        /// selected pen binding yields its owner group. Any other selection, or none, gives null.
        /// Paste and MultiPaste use this as the destination for pasted bindings.
        /// </summary>
        private BindingGroup SelectedBindingGroup
        {
            get
            {
                object selected = _penBindingsTreeView.Selected;
                BindingGroup bindingGroup = selected as BindingGroup;
                if (bindingGroup != null)
                {
                    return bindingGroup;
                }
                BindingForPen bindingForPen = selected as BindingForPen;
                if (bindingForPen != null)
                {
                    return bindingForPen.Owner;
                }
                return null;
            }
        }

        /// <summary>
        /// The context argument is ignored; the tree's single selected object is returned.
        /// </summary>
        public object GetSelectedItem(object context)
        {
            return _penBindingsTreeView.Selected;
        }

        /// <summary>
        /// Always returns a one-element array that wraps the tree's single Selected object, even
        /// when that object is null or several nodes are selected.
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context)
        {
            List<ComplexObject> items = new List<ComplexObject>();
            items.Add(new ComplexObject(new object[]
            {
                _penBindingsTreeView.Selected
            }));
            return items.ToArray();
        }

        /// <summary>
        /// Editing is refused when no chart is set, when the chart is read-only, or while the tree
        /// is still rebuilding. This one flag gates the toolbar and every command updater.
        /// </summary>
        private bool IsReadOnly
        {
            get
            {
                return Chart == null || Chart.IsReadOnly || _penBindingsTreeView.IsInProgress;
            }
        }

        public UndoPolicy SpecialUndoPolicy
        {
            get
            {
                // Null here, so edits rely on UndoPolicy.Current through the transaction sequences
                // created in this class.
                return null;
            }
        }

        /// <summary>
        /// Delegates to the presentation. OnClosing calls this when the user answers Yes.
        /// </summary>
        public void Save()
        {
            _presentation.SaveBindingGroups();
        }

        /// <summary>
        /// Recomputes toolbar enablement on each OnUIUpdate. For example, with a pen binding
        /// selected in an editable chart, canEditPenBinding is true and all six buttons are
        /// enabled. With a group selected, remove-binding is disabled. With nothing selected, only
        /// add-group stays enabled. The filter and refresh buttons are not touched.
        /// </summary>
        private void UpdateCommands()
        {
            bool isReadOnly = IsReadOnly;
            object selected = _penBindingsTreeView.Selected;
            bool canEditGroup = selected as BindingGroup != null && !isReadOnly;
            bool canEditPenBinding = selected as BindingForPen != null && !isReadOnly;
            _toolStripButton_addGroup.Enabled = !isReadOnly;
            _toolStripButton_removeGroup.Enabled = (canEditGroup || canEditPenBinding);
            _toolStripButton_addBind.Enabled = (canEditGroup || canEditPenBinding);
            _toolStripButton_removeBind.Enabled = canEditPenBinding;
            _toolStripButton_moveUp.Enabled = (canEditGroup || canEditPenBinding);
            _toolStripButton_moveDown.Enabled = (canEditGroup || canEditPenBinding);
        }

        private void OnToolStripButton_addGroup_ButtonClick(object sender, EventArgs e)
        {
            // CreateUniqueName receives the existing group names and the base text, so the new
            // group's name does not collide with an existing one. The group is then selected so
            // the user sees it.
            BindingGroup bindingGroup = new BindingGroup(ArrayUtilities.CreateUniqueName(Chart.BindingGroups.GetBindingGroupNames(), Strings.BindingsGroup));
            Chart.BindingGroups.Add(bindingGroup);
            _penBindingsTreeView.Selected = bindingGroup;
        }

        private void OnToolStripButton_removeGroup_Click(object sender, EventArgs e)
        {
            // Only BindingGroup objects among all selected nodes are removed; selected pen
            // bindings are ignored here.
            List<BindingGroup> selectedGroups = _penBindingsTreeView.GetSelectedObjects().OfType<BindingGroup>().ToList();
            if (selectedGroups.Count == 0)
            {
                return;
            }
            // Selection is cleared before any group is removed, so no selected node is left
            // pointing at a removed group.
            _penBindingsTreeView.ClearSelectedNodes();
            // The null check allows Create to return no sequence. The removals run either way, and
            // when a sequence exists they are committed as one undo step.
            using (TransactionSequence transactionSequence = TransactionSequence.Create(UndoPolicy.Current, Strings.BindingGroup_Remove))
            {
                selectedGroups.ForEach(delegate (BindingGroup group)
                {
                    Chart.BindingGroups.Remove(group);
                });
                if (transactionSequence != null)
                {
                    transactionSequence.Commit();
                }
            }
        }

        private void OnToolStripButton_addBind_ButtonClick(object sender, EventArgs e)
        {
            // The target group is the selected group, or else the selected pen binding's owner.
            // UpdateCommands enables this button only when one of the two is selected.
            BindingForPen bindingForPen = _penBindingsTreeView.Selected as BindingForPen;
            BindingGroup bindingGroup = _penBindingsTreeView.Selected as BindingGroup;
            if (bindingGroup == null)
            {
                bindingGroup = bindingForPen.Owner;
            }
            PenSourceInfo penSourceInfo = new PenSourceInfo();
            ITrendSourceBinding trendSourceBinding = penSourceInfo.Binding;
            // The wizard edits the binding through ref. Only when it returns true is a new
            // BindingForPen created, added and selected; cancelling leaves the group unchanged.
            if (PenBindingWizardHelper.ChangeBinding(Chart.Owner, Chart.Owner, ref trendSourceBinding))
            {
                penSourceInfo.Binding = trendSourceBinding;
                BindingForPen newBindingForPen = new BindingForPen(bindingGroup, penSourceInfo);
                bindingGroup.BindingForPens.Add(newBindingForPen);
                _penBindingsTreeView.Selected = newBindingForPen;
            }
        }

        private void OnToolStripButton_removeBind_Click(object sender, EventArgs e)
        {
            // Only BindingForPen objects among the selected nodes are taken. Each one is removed
            // from its own Owner group, so a selection spanning several groups works.
            List<BindingForPen> selectedBindings = _penBindingsTreeView.GetSelectedObjects().OfType<BindingForPen>().ToList();
            if (selectedBindings.Count == 0)
            {
                return;
            }
            _penBindingsTreeView.ClearSelectedNodes();
            using (TransactionSequence transactionSequence = TransactionSequence.Create(UndoPolicy.Current, Strings.BindingForPen_Remove))
            {
                selectedBindings.ForEach(delegate (BindingForPen bind4pen)
                {
                    bind4pen.Owner.BindingForPens.Remove(bind4pen);
                });
                if (transactionSequence != null)
                {
                    transactionSequence.Commit();
                }
            }
        }

        /// <summary>
        /// Moves the selected group within the chart's groups, or the selected pen binding within
        /// its owner's list, one place up (delta -1). CanMoveItem guards the ends, so at the first
        /// position nothing happens. Rebuild redraws the tree in the new order. No undo transaction
        /// wraps the move.
        /// </summary>
        private void OnToolStripButton_moveUp_Click(object sender, EventArgs e)
        {
            if (_penBindingsTreeView.Selected is BindingGroup)
            {
                BindingGroup bindingGroup = _penBindingsTreeView.Selected as BindingGroup;
                if (ArrayUtilities.CanMoveItem(Chart.BindingGroups, bindingGroup, -1))
                {
                    ArrayUtilities.MoveItem(Chart.BindingGroups, bindingGroup, -1);
                    _penBindingsTreeView.Rebuild();
                    return;
                }
            }
            else
            {
                if (_penBindingsTreeView.Selected is BindingForPen)
                {
                    BindingForPen bindingForPen = _penBindingsTreeView.Selected as BindingForPen;
                    if (ArrayUtilities.CanMoveItem(bindingForPen.Owner.BindingForPens, bindingForPen, -1))
                    {
                        ArrayUtilities.MoveItem(bindingForPen.Owner.BindingForPens, bindingForPen, -1);
                        _penBindingsTreeView.Rebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Same as moving up, with delta +1. An item already in the last position stays where it
        /// is.
        /// </summary>
        private void OnToolStripButton_moveDown_Click(object sender, EventArgs e)
        {
            if (_penBindingsTreeView.Selected is BindingGroup)
            {
                BindingGroup bindingGroup = _penBindingsTreeView.Selected as BindingGroup;
                if (ArrayUtilities.CanMoveItem(Chart.BindingGroups, bindingGroup, 1))
                {
                    ArrayUtilities.MoveItem(Chart.BindingGroups, bindingGroup, 1);
                    _penBindingsTreeView.Rebuild();
                    return;
                }
            }
            else
            {
                if (_penBindingsTreeView.Selected is BindingForPen)
                {
                    BindingForPen bindingForPen = _penBindingsTreeView.Selected as BindingForPen;
                    if (ArrayUtilities.CanMoveItem(bindingForPen.Owner.BindingForPens, bindingForPen, 1))
                    {
                        ArrayUtilities.MoveItem(bindingForPen.Owner.BindingForPens, bindingForPen, 1);
                        _penBindingsTreeView.Rebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Toggles filtering. Each click flips Checked, enables the pattern box only while the
        /// filter is on, and hands both the flag and the current text to the tree. For example, the
        /// first click turns Checked from false to true and switches filtering on.
        /// </summary>
        private void OnToolStripButton_applyFilter_Click(object sender, EventArgs e)
        {
            bool filterEnabled = !_toolStripButton_applyFilter.Checked;
            _toolStripButton_applyFilter.Checked = filterEnabled;
            _toolStripTextBox_filterPattern.Enabled = filterEnabled;
            _penBindingsTreeView.FilterEnabled = filterEnabled;
            _penBindingsTreeView.FilterPattern = _toolStripTextBox_filterPattern.Text;
        }

        private void OnToolStripButton_refresh_Click(object sender, EventArgs e)
        {
            // Rebuilds the tree. Progress comes back through RefreshProgressChanged, and
            // IsReadOnly stays true while the rebuild runs.
            _penBindingsTreeView.Rebuild();
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Stores the pattern on every keystroke, independent of FilterEnabled.
            _penBindingsTreeView.FilterPattern = _toolStripTextBox_filterPattern.Text;
        }

        private void OnPenBindingsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        private void OnPenBindingsTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (SelectedItemChanging != null)
            {
                SelectedItemChanging(this, EventArgs.Empty);
            }
        }

        private void OnPenBindingsTreeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Nodes without a Tag carry no model object, so their labels cannot be edited.
            e.CancelEdit = (e.Node.Tag == null);
        }

        /// <summary>
        /// An empty label cancels the edit and keeps the old text; WinForms also reports null when
        /// the edit ends without a change. Otherwise the new label is written to the group's or pen
        /// binding's Name, and nodes with any other Tag are left alone.
        /// </summary>
        private void OnPenBindingsTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }
            object tag = e.Node.Tag;
            BindingGroup bindingGroup = tag as BindingGroup;
            if (bindingGroup != null)
            {
                bindingGroup.Name = e.Label;
                return;
            }
            BindingForPen bindingForPen = tag as BindingForPen;
            if (bindingForPen != null)
            {
                bindingForPen.Name = e.Label;
            }
        }

        private void OnPenBindingsTreeView_RefreshProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ToolStripProgressBar with its default 0..100 range throws on values outside it. The
            // value is set before the visibility change, so the bar already shows 0 when it
            // appears and the full value when it hides at 100. Values in between only move the
            // bar.
            _toolStripProgressBar.Value = e.ProgressPercentage;
            if (e.ProgressPercentage == 0)
            {
                _toolStripProgressBar.Visible = true;
                return;
            }
            if (e.ProgressPercentage == 100)
            {
                _toolStripProgressBar.Visible = false;
            }
        }

        private void OnPenBindingsTreeView_DragEnter(object sender, DragEventArgs e)
        {
            // Both DragEnter and DragOver ask QueryDragDropEffects, so the cursor effect follows
            // the node under the pointer.
            e.Effect = QueryDragDropEffects(e);
        }

        private void OnPenBindingsTreeView_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = QueryDragDropEffects(e);
        }

        private void OnPenBindingsTreeView_DragDrop(object sender, DragEventArgs e)
        {
            // DragEventArgs carries screen coordinates, so they are converted to tree client
            // coordinates before the hit test. Without a node under the pointer, the selected node
            // is used as the target.
            TreeNode treeNode = _penBindingsTreeView.GetNodeAt(_penBindingsTreeView.PointToClient(new Point(e.X, e.Y))) ?? _penBindingsTreeView.SelectedNode;
            if (Chart.IsReadOnly && treeNode == null)
            {
                return;
            }
            // The target group is resolved the same way as in SelectedBindingGroup: the group
            // itself, or a pen binding's owner. Without a group the drop does nothing.
            BindingGroup bindingGroup = treeNode.Tag as BindingGroup;
            if (bindingGroup == null && treeNode.Tag is BindingForPen)
            {
                bindingGroup = ((BindingForPen)treeNode.Tag).Owner;
            }
            if (bindingGroup == null)
            {
                return;
            }
            // Indexes the first trend of the active settings group, so that group must contain at
            // least one trend.
            ObjectBinderFactory[] factories = ObjectBinderFactory.GetFactories(e.Data, Chart.ActiveSettingsGroup.Trends[0]);
            foreach (ObjectBinderFactory objectBinderFactory in factories)
            {
                // Only attribute and history-source binder factories add anything. Other factories
                // returned for the data are skipped.
                if (objectBinderFactory as AttributeBinderFactory != null || objectBinderFactory as HistorySourceBinderFactory != null)
                {
                    ObjectBinderExtendedProperties[] items = objectBinderFactory.CreateBinders(e.Data, Chart.ActiveSettingsGroup.Trends[0]);
                    foreach (ObjectBinderExtendedProperties binderProp in items)
                    {
                        AttributeDescriptorLocator attributeDescriptorLocator = binderProp.Binder.Locator as AttributeDescriptorLocator;
                        // Only binders whose locator is an AttributeDescriptorLocator
                        // (history-source locators included) become pen bindings, each added
                        // straight to the group without an undo transaction.
                        if (!(attributeDescriptorLocator == null))
                        {
                            BindingToAttribute source;
                            // For a history-source locator, the history group name is looked up by
                            // matching HistoryGroupId against the historical manager's groups, and
                            // the first match wins. With no match the name stays empty and the
                            // plain attribute constructor is used instead.
                            if (attributeDescriptorLocator as HistorySourceLocator != null)
                            {
                                HistorySourceLocator historySourceLocator = attributeDescriptorLocator as HistorySourceLocator;
                                IHistoricalManager historicalManager = (IHistoricalManager)Chart.GetService(typeof(IHistoricalManager));
                                string str = String.Empty;
                                foreach (IHistorySettingsGroup historySettingsGroup in historicalManager.HistorySettingsGroups)
                                {
                                    if (historySourceLocator.HistoryGroupId == historySettingsGroup.Id)
                                    {
                                        str = historySettingsGroup.Name;
                                        break;
                                    }
                                }
                                if (!String.IsNullOrEmpty(str))
                                {
                                    source = new BindingToAttribute(historySourceLocator, str);
                                }
                                else
                                {
                                    source = new BindingToAttribute(attributeDescriptorLocator);
                                }
                            }
                            else
                            {
                                source = new BindingToAttribute(attributeDescriptorLocator);
                            }

                            BindingForPen item = new BindingForPen(bindingGroup,
                                new PenSourceInfo(source));
                            bindingGroup.BindingForPens.Add(item);
                        }
                    }
                }
            }
        }

        private void OnPenBindingsTreeView_DoubleClick(object sender, EventArgs e)
        {
            // Only pen bindings open the binding wizard on double-click.
            BindingForPen bindingForPen = _penBindingsTreeView.Selected as BindingForPen;
            if (bindingForPen == null)
            {
                return;
            }
            IChartPresentation owner = Chart.Owner;
            // A pen binding without a binding starts the wizard from a fresh PenSourceInfo.
            PenSourceInfo penSourceInfo = bindingForPen.Binding ?? new PenSourceInfo();
            ITrendSourceBinding trendSourceBinding = penSourceInfo.Binding;
            if (PenBindingWizardHelper.ChangeBinding(owner, owner, ref trendSourceBinding))
            {
                // On confirm, a clone is edited and assigned back, so the setter receives a new
                // object and the previous PenSourceInfo instance is not changed.
                PenSourceInfo editedPenSourceInfo = (PenSourceInfo)penSourceInfo.Clone();
                editedPenSourceInfo.Binding = trendSourceBinding;
                bindingForPen.Binding = editedPenSourceInfo;
            }
        }

        public void OnCommand(Command cmd)
        {
            MethodInvoker methodInvoker;
            // Runs the registered handler for the command, if any.
            if (_commandHandlers.TryGetValue(cmd.GUID, out methodInvoker))
            {
                methodInvoker();
            }
        }

        public bool CheckCommand(Command cmd)
        {
            // Support is decided by the updater dictionary, which also holds the property command
            // that has no handler.
            return _commandUpdaters.ContainsKey(cmd.GUID);
        }

        /// <summary>
        /// Lets the command's updater set its state, then refreshes the toolbar. Toolbar enablement
        /// is therefore recalculated on every UI update pass from the shell, whatever the command.
        /// </summary>
        public void OnUIUpdate(Command cmd)
        {
            Action<Command> action;
            if (_commandUpdaters.TryGetValue(cmd.GUID, out action))
            {
                action(cmd);
            }
            UpdateCommands();
        }

        /// <summary>
        /// Adds cut, copy, paste, multi-paste and delete to the context menu in that order, passing
        /// their GUIDs as strings. The property command is not added, and the result is always
        /// true.
        /// </summary>
        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            contextMenuInfo.AddCommand(CUT_COMMAND_ID.ToString());
            contextMenuInfo.AddCommand(COPY_COMMAND_ID.ToString());
            contextMenuInfo.AddCommand(PASTE_COMMAND_ID.ToString());
            contextMenuInfo.AddCommand(MULTIPASTE_COMMAND_ID.ToString());
            contextMenuInfo.AddCommand(DELETE_COMMAND_ID.ToString());
            return true;
        }

        private void UpdateCut(Command cmd)
        {
            // Cut checks the single Selected object, while Copy and Delete check SelectedNodes.
            cmd.Enabled = (_penBindingsTreeView.Selected != null && !IsReadOnly);
        }

        /// <summary>
        /// Copy runs before Delete, so the nodes are put on the clipboard while their model objects
        /// are still in the chart. Both steps share one transaction, and only Delete changes the
        /// model.
        /// </summary>
        private void Cut()
        {
            using (TransactionSequence transactionSequence = TransactionSequence.Create(UndoPolicy.Current, Strings.Cut))
            {
                Copy();
                Delete();
                if (transactionSequence != null)
                {
                    transactionSequence.Commit();
                }
            }
        }

        private void UpdateCopy(Command cmd)
        {
            cmd.Enabled = (_penBindingsTreeView.SelectedNodes.Count > 0 && !IsReadOnly);
        }

        private void Copy()
        {
            // The clipboard format name is the TreeNode type's full name, and Paste, MultiPaste
            // and UpdatePaste read the same key. The pasting code works on the model objects in
            // each node's Tag.
            TreeNode[] data = _penBindingsTreeView.SelectedNodes.ToArray();
            Clipboard.SetData(typeof(TreeNode).ToString(), data);
        }

        private void UpdatePaste(Command cmd)
        {
            // Paste is available whenever the clipboard holds data under the TreeNode key and the
            // chart is editable, whatever is selected.
            cmd.Enabled = (Clipboard.ContainsData(typeof(TreeNode).ToString()) && !IsReadOnly);
        }

        private void Paste()
        {
            TreeNode[] copiedNodes = (TreeNode[])Clipboard.GetData(typeof(TreeNode).ToString());
            // Copied nodes are split by Tag type. Nodes tagged with anything else are dropped.
            List<BindingForPen> copiedBindings = (from node in copiedNodes
                                        where node.Tag is BindingForPen
                                        select node.Tag as BindingForPen).ToList();
            List<BindingGroup> copiedGroups = (from node in copiedNodes
                                        where node.Tag is BindingGroup
                                        select node.Tag as BindingGroup).ToList();
            BindingGroup selectedBindingGroup = SelectedBindingGroup;
            // Strings.Paste is formatted with an empty argument array before being used as the
            // undo step name.
            using (TransactionSequence transactionSequence = TransactionSequence.Create(UndoPolicy.Current, string.Format(Strings.Paste, new object[0])))
            {
                // Pen bindings are pasted only when a target group resolves. Groups below are
                // added to the chart whatever is selected.
                if (selectedBindingGroup != null && copiedBindings.Count > 0)
                {
                    foreach (BindingForPen bindingForPen in copiedBindings)
                    {
                        // The clone's Owner is pointed at the selected group, and the source
                        // keeps its own group.
                        BindingForPen pastedBinding = bindingForPen.Clone() as BindingForPen;
                        pastedBinding.Owner = selectedBindingGroup;
                        selectedBindingGroup.BindingForPens.Add(pastedBinding);
                        // Each pasted item is selected in turn, so the last one pasted stays
                        // selected.
                        _penBindingsTreeView.Selected = pastedBinding;
                    }
                }
                if (copiedGroups.Count > 0)
                {
                    foreach (BindingGroup bindingGroup in copiedGroups)
                    {
                        // The copied group's Owner is set to this chart before it is cloned, and
                        // only the clone is added.
                        bindingGroup.Owner = Chart;
                        BindingGroup pastedGroup = bindingGroup.Clone() as BindingGroup;
                        Chart.BindingGroups.Add(pastedGroup);
                        _penBindingsTreeView.Selected = pastedGroup;
                    }
                }
                if (transactionSequence != null)
                {
                    transactionSequence.Commit();
                }
            }
        }

        private void UpdateDelete(Command cmd)
        {
            cmd.Enabled = (_penBindingsTreeView.SelectedNodes.Count > 0 && !IsReadOnly);
        }

        /// <summary>
        /// Both queries are materialised with ToList before any removal, so removing objects does
        /// not disturb the enumeration of SelectedNodes. Pen bindings are removed from their owners
        /// first, then the groups, all within one transaction.
        /// </summary>
        private void Delete()
        {
            using (TransactionSequence transactionSequence = TransactionSequence.Create(UndoPolicy.Current, Strings.DeleteAllSelected))
            {
                List<BindingGroup> selectedGroups = (from node in _penBindingsTreeView.SelectedNodes
                                           where node.Tag is BindingGroup
                                           select node.Tag as BindingGroup).ToList();
                (from node in _penBindingsTreeView.SelectedNodes
                 where node.Tag is BindingForPen
                 select node.Tag as BindingForPen).ToList().ForEach(delegate (BindingForPen bind4pen)
                 {
                     bind4pen.Owner.BindingForPens.Remove(bind4pen);
                 });
                selectedGroups.ForEach(delegate (BindingGroup bindgroup)
                {
                    Chart.BindingGroups.Remove(bindgroup);
                });
                if (transactionSequence != null)
                {
                    transactionSequence.Commit();
                }
            }
        }

        private void UpdateMultiPaste(Command cmd)
        {
            // Multi-paste is available under exactly the same condition as paste.
            UpdatePaste(cmd);
        }

        /// <summary>
        /// Like Paste, except that a dialog asks for a count and a name template, and every copied
        /// item is repeated that many times. For example, two copied bindings with a count of 3 add
        /// six bindings. The binding and group dialogs are separate, so cancelling one skips only
        /// its part, and both parts share one transaction.
        /// </summary>
        private void MultiPaste()
        {
            TreeNode[] copiedNodes = (TreeNode[])Clipboard.GetData(typeof(TreeNode).ToString());
            List<BindingForPen> copiedBindings = (from node in copiedNodes
                                        where node.Tag is BindingForPen
                                        select node.Tag as BindingForPen).ToList<BindingForPen>();
            List<BindingGroup> copiedGroups = (from node in copiedNodes
                                        where node.Tag is BindingGroup
                                        select node.Tag as BindingGroup).ToList<BindingGroup>();
            BindingGroup selectedBindingGroup = SelectedBindingGroup;
            using (TransactionSequence transactionSequence = TransactionSequence.Create(UndoPolicy.Current, Strings.PluralPaste))
            {
                if (selectedBindingGroup != null && copiedBindings.Count > 0)
                {
                    using (PluralPasteForm pluralPasteForm = new PluralPasteForm())
                    {
                        pluralPasteForm.Text = Strings.PasteBindingForPenPlural;
                        if (pluralPasteForm.ShowDialog() == DialogResult.OK)
                        {
                            int quantityOfElements = pluralPasteForm.GetQuantityOfElements();
                            Template nameTemplate = pluralPasteForm.GetNameTemplate();
                            foreach (BindingForPen bindingForPen in copiedBindings)
                            {
                                // Each clone's Owner is pointed at the target group, and the
                                // source keeps its own group.
                                IList<string> bindingNames = selectedBindingGroup.BindingForPens.GetBindingForPenNames();
                                // Names are generated against a snapshot of the group's existing
                                // names taken before this source binding's copies are added. Each
                                // generated name goes to one clone.
                                foreach (string name in nameTemplate.Generate(quantityOfElements, bindingNames.ToArray<string>()))
                                {
                                    BindingForPen pastedBinding = bindingForPen.Clone() as BindingForPen;
                                    pastedBinding.Owner = selectedBindingGroup;
                                    pastedBinding.Name = name;
                                    selectedBindingGroup.BindingForPens.Add(pastedBinding);
                                }
                            }
                        }
                    }
                }
                if (copiedGroups.Count > 0)
                {
                    // The group dialog appears only when the clipboard holds groups. Names are
                    // checked against the chart's group names, read anew for each copied group.
                    using (PluralPasteForm groupsPasteForm = new PluralPasteForm())
                    {
                        groupsPasteForm.Text = Strings.PasteBindingsGroupPlural;
                        if (groupsPasteForm.ShowDialog() == DialogResult.OK)
                        {
                            int quantityOfGroups = groupsPasteForm.GetQuantityOfElements();
                            Template groupNameTemplate = groupsPasteForm.GetNameTemplate();
                            foreach (BindingGroup bindingGroup in copiedGroups)
                            {
                                bindingGroup.Owner = Chart;
                                IList<string> groupNames = Chart.BindingGroups.GetBindingGroupNames();
                                foreach (string groupName in groupNameTemplate.Generate(quantityOfGroups, groupNames.ToArray<string>()))
                                {
                                    BindingGroup pastedGroup = bindingGroup.Clone() as BindingGroup;
                                    pastedGroup.Name = groupName;
                                    Chart.BindingGroups.Add(pastedGroup);
                                }
                            }
                        }
                    }
                }
                if (transactionSequence != null)
                {
                    transactionSequence.Commit();
                }
            }
        }

        /// <summary>
        /// Reports Copy only when the chart is editable, the dragged data yields at least one
        /// binder factory, and there is either a tagged node under the pointer or a selected node.
        /// In every other case it reports None. DragDrop then narrows the factories down to the
        /// attribute and history-source kinds.
        /// </summary>
        private DragDropEffects QueryDragDropEffects(DragEventArgs e)
        {
            DragDropEffects result = DragDropEffects.None;
            if (!Chart.IsReadOnly)
            {
                TreeNode nodeAt = _penBindingsTreeView.GetNodeAt(_penBindingsTreeView.PointToClient(new Point(e.X, e.Y)));
                if (ObjectBinderFactory.GetFactories(e.Data, Chart.ActiveSettingsGroup.Trends[0]).Length != 0 && ((nodeAt != null && nodeAt.Tag != null) || _penBindingsTreeView.SelectedNode != null))
                {
                    result = DragDropEffects.Copy;
                }
            }
            return result;
        }

        private void UpdateProperty(Command cmd)
        {
            // The property command is claimed through CheckCommand but is always shown disabled.
            cmd.Enabled = false;
        }
    }
}
