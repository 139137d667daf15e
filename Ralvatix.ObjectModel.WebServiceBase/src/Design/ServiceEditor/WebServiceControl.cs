/*
 * Shows one service for editing inside a property-sheet host. The constructor checks both
 * arguments, builds the designer layout and creates the tab control from the controller. It then
 * places that control in the split container's first panel and registers help. The service itself
 * reaches the tab control only in OnLoad. Validation, applying changes and iteration are no-ops
 * that report success or an empty sequence, and Dispose detaches the panels' children before
 * disposing the tab control.
 */
#region Using directives

using Ralvatix.ObjectModel.WebServiceBase.Services;

using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion Using directives

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ServiceEditor {

    /// <summary>
    /// Property-sheet page that edits one service through a single tabbed property sheet; the
    /// second split panel is kept collapsed.
    /// </summary>
    public class WebServiceControl : UserControl, ISheet {

        #region Constructors

        /// <summary>
        /// Both arguments are checked before any control is built, so a null argument stops
        /// construction before InitializeComponent runs.
        /// </summary>
        public WebServiceControl(ServiceDescriptor service, IWebServiceSheetController controller) {

            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(service, nameof(service));
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(controller, nameof(controller));

            // InitializeComponent creates m_MainSplitContainer, which InitializeControls uses, so
            // this call has to come before both helper calls below.
            InitializeComponent();

            m_Service = service;
            m_Controller = controller;

            // The tab control must exist before InitializeControls adds it to Panel1.
            CreateControls();
            InitializeControls();
        }

        private void CreateControls() {

            // Only the controller is passed here; the tab control has no editing object until
            // OnLoad calls LoadControls.
            m_TabPropertySheetControl = new ObjectPropertySheetTabControl(m_Controller) { Dock = DockStyle.Fill };
        }

        protected void InitializeControls() {

            // Collapsing Panel2 lets the property sheet take the whole area.
            m_MainSplitContainer.Panel2Collapsed = true;
            m_MainSplitContainer.Panel1.Controls.Add(m_TabPropertySheetControl);

            // The topic passed is the value of _helpTopicId at construction, so a later HelpTopic
            // assignment does not reach these registrations.
            HelpUtilities.InitHelpProvider(ref m_HelpProvider, this, _helpTopicId);

            // Controls holds only direct children, which at this point is the split container; the
            // tab control nested in Panel1 is not visited.
            foreach (var l_item in Controls) {
                HelpUtilities.InitHelpProvider(ref m_HelpProvider, (Control)l_item, _helpTopicId);
            }
        }

        #endregion Constructors

        #region Overrides

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // FinalizeControls runs before the designer components are disposed and only when
                // disposing is true, so a finalizer call skips it.
                FinalizeControls();
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void FinalizeControls() {

            m_MainSplitContainer.Panel2.Controls.Clear();
            // Panels are emptied before the tab control is disposed, so it is detached from Panel1
            // first.
            m_MainSplitContainer.Panel1.Controls.Clear();

            if (m_TabPropertySheetControl != null)
                m_TabPropertySheetControl.Dispose();
        }

        #endregion Overrides

        #region Properties

        [Browsable(false)]
        internal ObjectPropertySheetTabControl SheetObjectTabControl {
            get {
                return m_TabPropertySheetControl;
            }
        }

        #endregion Properties

        #region Privates

        private ServiceDescriptor m_Service;

        private IWebServiceSheetController m_Controller;

        private ObjectPropertySheetTabControl m_TabPropertySheetControl;

        /// <summary>
        /// Per instance, so setting HelpTopic changes the topic of this control only.
        /// </summary>
        private string _helpTopicId = "EditWebService";

        #endregion Privates

        #region Designer members

        private IContainer components;
        private HelpProvider m_HelpProvider;
        private SplitContainer m_MainSplitContainer;

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WebServiceControl));
            this.m_HelpProvider = new HelpProvider();
            this.m_MainSplitContainer = new SplitContainer();
            this.m_MainSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_MainSplitContainer
            // 
            resources.ApplyResources(this.m_MainSplitContainer, "m_MainSplitContainer");
            this.m_MainSplitContainer.Name = "m_MainSplitContainer";
            // 
            // WebServiceControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_MainSplitContainer);
            this.Name = "WebServiceControl";
            this.m_MainSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Designer members

        #region ISheet members

        [Browsable(false)]
        public virtual Control SheetControl {
            get {
                return this;
            }
        }

        /// <summary>
        /// Always valid, with an empty message.
        /// </summary>
        public bool Validate(out string message) {
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Always succeeds without recording anything in the compound exception.
        /// </summary>
        public bool ApplyChanges(CompoundException ex) {
            // No validation or writing happens here, so edits made in the tab control are not
            // applied through this method.
            return true;
        }

        #region IHelpSupport implementation

        [Browsable(false)]
        public bool IsHelpAvailable {
            get {
                return true;
            }
        }

        [Browsable(false)]
        public string HelpFile {
            get {
                return string.Empty;
            }
        }

        [Browsable(false)]
        public string HelpTopic {

            get {

                return _helpTopicId;
            }

            set {

                // Changing the topic updates only what HelpTopic returns; the help provider
                // registrations made in InitializeControls are not redone.
                _helpTopicId = value;
            }
        }

        #endregion IHelpSupport implementation

        #region ISupportNextIterator implementation

        public INextIterator<ISheet> CreateNextIterator() {
            // An empty iterator means no further sheet follows this one.
            return new EmptyNextIterator<ISheet>();
        }

        #endregion ISupportNextIterator implementation

        #region Privates

        /// <summary>
        /// The editing object is assigned on load rather than in the constructor, so the tab
        /// control only receives the service once the control is being shown.
        /// </summary>
        private void LoadControls() {
            m_TabPropertySheetControl.EditingObject = m_Service;
        }

        #endregion Privates

        #endregion ISheet members

        #region Overrides

        protected override void OnLoad(EventArgs e) {
            // Base load handlers run before the tab control receives the service.
            base.OnLoad(e);

            LoadControls();
        }

        #endregion Overrides
    }
}
