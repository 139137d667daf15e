/*
 * Provides an editor sheet for web service behaviors. It is a user control whose split panels hold
 * a behaviors list, a behavior-elements view and a tabbed property sheet, and all three share one
 * controller. The public constructor checks its arguments, builds the designer layout, creates the
 * three children and then docks them into the panels and sets up help. Dispose detaches the
 * children from the panels before disposing them. As a sheet it imposes nothing: validation and
 * apply report success without checks, and no next sheet is offered.
 */
#region Using directives

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;

using Ralvatix.Tools;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

using System.ComponentModel;
using System.Windows.Forms;

#endregion Using directives

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor {
    public class WebBehaviorsControl : UserControl, ISheet {

        #region Constructors

        /// <summary>
        /// Meant for derived classes, this constructor only checks and stores the controller.
        /// m_Behaviors and the child controls stay null, and InitializeControls is not run here.
        /// </summary>
        protected WebBehaviorsControl(IWebBehaviorsSheetController controller) {

            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(controller, nameof(controller));

            InitializeComponent();

            m_Controller = controller;
        }

        public WebBehaviorsControl(BehaviorDescriptorCollection behaviors, IWebBehaviorsSheetController controller) {

            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(behaviors, nameof(behaviors));
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(controller, nameof(controller));

            InitializeComponent();

            m_Behaviors = behaviors;
            m_Controller = controller;

            // CreateControls must run first, because InitializeControls adds the controls it
            // creates to the panels.
            CreateControls();
            InitializeControls();
        }

        private void CreateControls() {

            // The same controller goes to all three children, and only the behaviors list also
            // receives the collection. DockStyle.Fill makes each child fill its panel.
            m_BehaviorsControl = new BehaviorsControl(m_Behaviors, m_Controller) { Dock = DockStyle.Fill };

            m_BehaviorElementsControl = new BehaviorElementsControl(m_Controller) { Dock = DockStyle.Fill };

            m_TabPropertySheetControl = new ObjectPropertySheetTabControl(m_Controller) { Dock = DockStyle.Fill };
        }

        protected void InitializeControls() {

            // The behaviors list and the elements view sit in the top split, which is in Panel1 of
            // the main split. The property tabs fill Panel2 of the main split.
            m_TopSplitContainer.Panel1.Controls.Add(m_BehaviorsControl);

            m_TopSplitContainer.Panel2.Controls.Add(m_BehaviorElementsControl);

            m_MainSplitContainer.Panel2.Controls.Add(m_TabPropertySheetControl);

            // The help provider is set first for this control and then for each direct child.
            // After InitializeComponent the only direct child is the main split container.
            HelpUtilities.InitHelpProvider(ref m_HelpProvider, this, _helpTopicId);

            foreach (var l_item in Controls) {
                HelpUtilities.InitHelpProvider(ref m_HelpProvider, (Control)l_item, _helpTopicId);
            }
        }

        #endregion Constructors

        #region Overrides

        protected override void Dispose(bool disposing) {
            if (disposing) {
                FinalizeControls();
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void FinalizeControls() {

            // Panels are cleared before the children are disposed. The null checks cover the
            // protected constructor path, where no children are created.
            m_MainSplitContainer.Panel2.Controls.Clear();
            m_TopSplitContainer.Panel2.Controls.Clear();
            m_TopSplitContainer.Panel1.Controls.Clear();

            if (m_TabPropertySheetControl != null) m_TabPropertySheetControl.Dispose();

            if (m_BehaviorElementsControl != null) m_BehaviorElementsControl.Dispose();

            if (m_BehaviorsControl != null) m_BehaviorsControl.Dispose();
        }

        #endregion Overrides

        #region Properties

        [Browsable(false)]
        public BehaviorDescriptorCollection Behaviors {
            get {
                return m_Behaviors;
            }
        }

        [Browsable(false)]
        internal BehaviorsControl SheetBehaviorsControl {
            get {
                return m_BehaviorsControl;
            }
        }

        [Browsable(false)]
        internal BehaviorElementsControl SheetBehaviorElementsControl {
            get {
                return m_BehaviorElementsControl;
            }
        }

        [Browsable(false)]
        internal ObjectPropertySheetTabControl SheetObjectTabControl {
            get {
                return m_TabPropertySheetControl;
            }
        }

        #endregion Properties

        #region Protected members

        protected BehaviorDescriptorCollection m_Behaviors;
        protected IWebBehaviorsSheetController m_Controller;

        protected BehaviorsControl m_BehaviorsControl;
        protected BehaviorElementsControl m_BehaviorElementsControl;

        protected ObjectPropertySheetTabControl m_TabPropertySheetControl;

        #endregion Protected members

        #region Designer members

        private IContainer components;
        private SplitContainer m_MainSplitContainer;
        private SplitContainer m_TopSplitContainer;
        private HelpProvider m_HelpProvider;

        /// <summary>
        /// Both HelpTopic and InitializeControls read this field. A value set after construction is
        /// not passed to InitHelpProvider again.
        /// </summary>
        public string _helpTopicId = "EditWebService";

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WebBehaviorsControl));
            this.m_MainSplitContainer = new SplitContainer();
            this.m_TopSplitContainer = new SplitContainer();
            this.m_HelpProvider = new HelpProvider();
            this.m_MainSplitContainer.Panel1.SuspendLayout();
            this.m_MainSplitContainer.SuspendLayout();
            this.m_TopSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_MainSplitContainer
            // 
            resources.ApplyResources(this.m_MainSplitContainer, "m_MainSplitContainer");
            this.m_MainSplitContainer.Name = "m_MainSplitContainer";
            // 
            // m_MainSplitContainer.Panel1
            // 
            this.m_MainSplitContainer.Panel1.Controls.Add(this.m_TopSplitContainer);
            // 
            // m_TopSplitContainer
            // 
            resources.ApplyResources(this.m_TopSplitContainer, "m_TopSplitContainer");
            this.m_TopSplitContainer.Name = "m_TopSplitContainer";
            // 
            // WebBehaviorsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_MainSplitContainer);
            this.m_HelpProvider.SetHelpNavigator(this, ((HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.Name = "WebBehaviorsControl";
            this.m_HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.m_MainSplitContainer.Panel1.ResumeLayout(false);
            this.m_MainSplitContainer.ResumeLayout(false);
            this.m_TopSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Designer members

        #region ISheet Members

        [Browsable(false)]
        public virtual Control SheetControl {
            get {
                return this;
            }
        }

        #endregion ISheet Members

        /// <summary>
        /// Always succeeds with an empty message, since this sheet has no checks of its own.
        /// </summary>
        public bool Validate(out string message) {
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Adds nothing to ex and always reports success.
        /// </summary>
        public bool ApplyChanges(CompoundException ex) {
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
                _helpTopicId = value;
            }
        }

        #endregion IHelpSupport implementation

        #region ISupportNextIterator implementation

        /// <summary>
        /// An empty iterator, so no sheet follows this one.
        /// </summary>
        public INextIterator<ISheet> CreateNextIterator() {
            return new EmptyNextIterator<ISheet>();
        }

        #endregion ISupportNextIterator implementation
    }
}
