/*
 * Lets the user bind to a schedule by picking a node in an embedded project browser, and turns
 * that choice into a ScheduleBinder. Picking a schedule node whose stored descriptor is set
 * assigns a new binder through the Binder setter, which reselects the node via the locator and
 * recomputes HintPath, raising HintPathChanged. Initialize must run before the control is shown,
 * because it builds the child controls and hooks the selection event. OnLoad then restores the
 * saved tree state and reapplies the current binder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ScheduleService.Binding.Design {

    [EditorSortIndex(2)]
    public class ScheduleBindingEditorControl : UserControl, IObjectBinderEditor {
        /// <summary>
        /// Key shared by SaveState and OnLoad, so tree state saved by one is the state restored by
        /// the other.
        /// </summary>
        private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.ScheduleService.Design.ScheduleBindingEditorControl.ProjectViewerControl";
        private readonly Icon m_errorIcon = LR.GetIcon("exclamation_small.ico");
        private readonly Icon m_OKIcon = LR.GetIcon("Ok_small.ico");
        private string m_hintPath = string.Empty;
        private ScheduleBinder m_binder;

        private bool m_isInitialized;

        public override string Text {
            get { return Strings.Schedules; }
        }

        public Guid Id {
            get { return new Guid("{0A076009-8CAC-49c5-8557-C6EC3CA6BC00}"); }
        }

        public string HintPath {
            get { return m_hintPath; }
            set {
                m_hintPath = value;
                OnHintPathChanged();
            }
        }

        public Type ObjectBinderType {
            get;
            set;
        }

        public Type ValidLocatorContextType {
            get { return typeof (object); }
        }

        public ObjectBinder Binder {
            get { return m_binder; }
            set {
                // The cast throws InvalidCastException for any other binder type, while null
                // passes and clears HintPath in OnBinderChanged.
                m_binder = (ScheduleBinder) value;
                OnBinderChanged();
            }
        }

        public object Context {
            get { return null; }
            set { }
        }

        public Bitmap BinderIcon {
            get {
                // An empty hint path means no binder is set, so no icon is shown.
                if (m_hintPath.Length == 0)
                    return null;
                // The error icon needs all three conditions: a binder exists, the current
                // selection is not a schedule node, and the locator reports invalid; otherwise the
                // OK icon is returned.
                if (m_binder != null && !(m_projectBrowser.SelectedNode is ScheduleTreeNode) && !m_binder.Locator.CheckValid(null))
                    return m_errorIcon.ToBitmap();
                return m_OKIcon.ToBitmap();
            }
        }

        public bool IsReadOnly {
            get;
            set;
        }

        public Control Control {
            get { return this; }
        }

        /// <summary>
        /// Writes m_binder directly, so unlike the selection handler it neither reselects the node
        /// nor updates HintPath; returns None and leaves the binder untouched when the selection is
        /// unusable.
        /// </summary>
        public DialogResult CreateBinder() {
            ScheduleTreeNode stn = (m_projectBrowser.SelectedNode as ScheduleTreeNode);
            if (stn != null && stn.StoredScheduleDescriptor != null) {
                m_binder = new ScheduleBinder(new ScheduleLocator(stn), new ExchangeStrategy());
                return DialogResult.OK;
            }
            else return DialogResult.None;
        }

        public void Initialize() {
            // Guards against building the child controls twice and subscribing SelectedItemChanged
            // more than once.
            if (!m_isInitialized) {
                InitializeComponent();
                m_projectBrowser.SelectedItemChanged += SelectedItemChanged;
                m_isInitialized = true;
                m_projectBrowser.MultiSelect = false;
            }
        }

        #region ConfigurationElement

        public event PropertyChangedEventHandler HintPathChanged;

        public void SaveState() {
            TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectBrowser.TreeBuilder.TreeView);
        }

        public ConfigurationElementWithCachedProperties GetConfigurationElement() {
            return new ObjectBindingControlConfigurationElement {
                ControlId = Id,
                MainSplitterDistance = m_projectBrowser.GetSplitterDistance()
            };
        }

        public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element) {
            // A null element fails the type test too, so only this element type changes the
            // splitter.
            if (element != null && element is ObjectBindingControlConfigurationElement) {
                ObjectBindingControlConfigurationElement e = (ObjectBindingControlConfigurationElement) element;
                m_projectBrowser.SetSplitterDistance(e.MainSplitterDistance);
            }
        }

        #endregion ConfigurationElement

        #region private

        protected override void OnLoad(EventArgs e) {
            // Restores tree state first so that OnBinderChanged selects the bound node in the
            // restored tree.
            TreeViewState.GetState(ProjectViewerControlStateKey).Update(m_projectBrowser.TreeBuilder.TreeView);
            OnBinderChanged();
            base.OnLoad(e);
        }

        protected virtual void OnHintPathChanged() {
            if (HintPathChanged != null)
                HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
        }

        protected virtual void OnBinderChanged() {
            // Without a binder there is nothing to locate, so only the hint path is cleared.
            if (m_binder == null) {
                HintPath = string.Empty;
                return;
            }
            // The cast assumes the locator resolves to a ScheduleTreeNode; any other non-null
            // result throws.
            ScheduleTreeNode stn = (ScheduleTreeNode) m_binder.Locator.Find(null);
            m_projectBrowser.SelectedNode = stn;
            if (m_binder != null)
                HintPath = m_binder.Locator.GetHintPath(null);
        }

        /// <summary>
        /// Any selection that is not a schedule node with a stored descriptor clears the binder,
        /// which empties HintPath through the Binder setter.
        /// </summary>
        private void SelectedItemChanged(object sender, EventArgs e) {
            ScheduleTreeNode stn = (m_projectBrowser.SelectedNode as ScheduleTreeNode);
            if (stn != null && stn.StoredScheduleDescriptor != null) {
                Binder = new ScheduleBinder(new ScheduleLocator(stn), new ExchangeStrategy());
            }
            else Binder = null;
        }

        #endregion private

        #region Component Designer

        private Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl m_projectBrowser;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases designer-created components only on explicit disposal, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleBindingEditorControl));
            this.m_projectBrowser = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_projectBrowser
            // 
            resources.ApplyResources(this.m_projectBrowser, "m_projectBrowser");
            this.m_projectBrowser.HideList = false;
            this.m_projectBrowser.Name = "m_projectBrowser";
            this.m_projectBrowser.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_projectBrowser.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
            this.m_projectBrowser.SelectedNode = null;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ScheduleBindingEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_projectBrowser);
            this.Name = "ScheduleBindingEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
