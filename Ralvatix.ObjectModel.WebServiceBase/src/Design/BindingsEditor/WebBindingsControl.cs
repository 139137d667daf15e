using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

using BindingDescriptorCollection = Ralvatix.ObjectModel.WebServiceBase.Bindings.BindingDescriptorCollection;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor
{
    // <summary>
    // UI element responsfor defining web Bindings.
    // </summary>
    public class WebBindingsControl : UserControl, ISheet, IHelpSupport
    {
        // <summary>
        // Bindings collections.
        // </summary>
        protected BindingDescriptorCollection m_Bindings; 


        // <summary>
        // Controller that manages the Bindings and provides page/sheet management methods.
        // </summary>
        protected IWebBindingsSheetController m_Controller;


        // <summary>
        // The property control to manage/define the properties and behaviors of the Bindings.
        // </summary>
        protected BindingsControl m_BindingsControl;

        // <summary>
        // Bindings additonal properties control.
        // </summary>
        protected ObjectPropertySheetTabControl m_TabPropertySheetControl;

        #region WinForms Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.HelpProvider m_HelpProvider;
        private System.Windows.Forms.SplitContainer m_MainSplitContainer;
        #endregion

        public string _helpTopicId = "EditWebService";

        // <summary>
        // Constructor
        // </summary>
        // <param name="controller" type="IWebBindingsSheetController">
        //      <para>
        //	    Controller to related Bindings to the page and other sheets in the page.
        //      </para>
        // </param>
        protected WebBindingsControl(IWebBindingsSheetController controller)
        {
            // The controller is checked before InitializeComponent so a missing one fails before
            // any child control is built; this constructor leaves bindings and child controls for
            // a derived class to supply.
            Constraints.CheckNotNull(controller, "controller");
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            m_Controller = controller;
        }

        // <summary>
        // Constructor
        // </summary>
        // <param name="bindings" type="BidningDescriptorCollection">
        //      <para>
        //	    Bindings collection to edit with this control.
        //      </para>
        // </param>
        // <param name="controller" type="IWebBindingsSheetController">
        //      <para>
        //	    Controller to manage the Bindings and the related sheets.
        //      </para>
        // </param>
        public WebBindingsControl(BindingDescriptorCollection bindings, IWebBindingsSheetController controller)
        {
            // Both arguments are checked before any control is built, so a null argument fails
            // without leaving half-initialized controls to dispose.
            Constraints.CheckNotNull(bindings, "bindings");
            Constraints.CheckNotNull(controller, "controller");
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            m_Bindings = bindings;
            m_Controller = controller;

            // Manually create any UI control.
            this.CreateControls();

            // For UI controls, manually add them to the form hierarchy, 
            //  and any other initialization steps.
            this.InitializeControls();
        } // WebBindingsControl(BindingDescriptorCollection, IWebBindingsSheetController)...ctor

        #region UI Methods

        /// <summary>
        /// Children are created here but only attached in InitializeControls, so both must already
        /// exist before they are placed into the split panels.
        /// </summary>
        private void CreateControls()
        {
            m_BindingsControl = new BindingsControl(m_Bindings, m_Controller) { Dock = DockStyle.Fill };

            m_TabPropertySheetControl = new ObjectPropertySheetTabControl(m_Controller) { Dock = DockStyle.Fill };
        }

        /// <summary>
        /// Runs after InitializeComponent, since it adds children to m_MainSplitContainer, which
        /// that method creates.
        /// </summary>
        protected void InitializeControls()
        {
            // m_MainSplitContainer.Panel1
            //      => Bindings collection display/manipulation control (Up/Down/Add/Remove) on top of the Nodes tree view
            //         to add/remove/select/move Nodes.
            m_MainSplitContainer.Panel1.Controls.Add(m_BindingsControl);

            // m_MainSplitContainer.Panel2
            //      => Control to expose the properties sheet of each Bindings or Node and
            //         some other UI and event handling controlling Bindings operation.
            m_MainSplitContainer.Panel2.Controls.Add(m_TabPropertySheetControl);

            // Help
            HelpUtilities.InitHelpProvider(ref m_HelpProvider, this, _helpTopicId);
            //   Load the help provider for the child controls.
            foreach (Control child in this.Controls) HelpUtilities.InitHelpProvider(ref m_HelpProvider, child, _helpTopicId);
        } // InitializeControls()

        #endregion UI Methods

		#region IDisposable Implementation

		// <summary>
		// Clean up any resources being used.
		// </summary>
        // <param name="disposing">
        //    If true, dispose UI resources.
        // </param>
		protected override void Dispose(bool disposing)
		{
			// Child controls are released only on an explicit Dispose; when called from a
			// finalizer, managed controls must not be touched.
			if (disposing) 
			{
                // Remove any controls created to be sure they do NOT handle events and (unlikey that they have focus).
                FinalizeControls();

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        // <summary>
        // Release any UI control.
        // </summary>
        private void FinalizeControls()
        {
            // The children are detached from the panels before being disposed so the split
            // container holds no reference to disposed controls. FinalizeControls assumes
            // m_MainSplitContainer exists, which InitializeComponent guarantees in both
            // constructors.
            m_MainSplitContainer.Panel2.Controls.Clear();
            m_MainSplitContainer.Panel1.Controls.Clear();
            // The null checks cover the protected constructor, which never creates these children.
            if (m_TabPropertySheetControl != null) m_TabPropertySheetControl.Dispose();
            if (m_BindingsControl != null) m_BindingsControl.Dispose();
        } // FinalizeControls()
        #endregion IDisposable Implementation

		#region Component Designer generated code

		// <summary>
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebBindingsControl));
            this.m_HelpProvider = new System.Windows.Forms.HelpProvider();
            this.m_MainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_MainSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_MainSplitContainer
            // 
            resources.ApplyResources(this.m_MainSplitContainer, "m_MainSplitContainer");
            this.m_MainSplitContainer.Name = "m_MainSplitContainer";
            // 
            // WebBindingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_MainSplitContainer);
            this.Name = "WebBindingsControl";
            this.m_MainSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		#endregion
        #region ISheet Members

        [Browsable(false)]
        public bool IsHelpAvailable
        {
            get 
            {
                return true;
            } // get-Browsable(false)]
        } // IsHelpAvailable

        [Browsable(false)]
        public string HelpFile
        {
            get 
            {
                return String.Empty;
            } // get-Browsable(false)]
        } // HelpFile

        [Browsable(false)]
        public string HelpTopic
        {
            get
            {
                return _helpTopicId;
            } // get

            set
            {
                _helpTopicId = value;
            } // set
        } // HelpTopic

        /// <summary>
        /// This sheet has no following sheets, so iteration over it yields nothing.
        /// </summary>
        public INextIterator<ISheet> CreateNextIterator()
        {
            return new EmptyNextIterator<ISheet>();
        } // CreateNextIterator()

        #endregion ISheet Members

        #region Properties

        // <summary>
        // Control to manage Bindings and its descendents.
        // </summary>
        [Browsable(false)]
        internal BindingsControl SheetBindingsControl
        {
            get
            {
                return m_BindingsControl;
            } // get
        } // SheetBindingsControl

        // <summary>
        // Control to manage the additional properties of Bindings and its descendents.
        // </summary>
        [Browsable(false)]
        internal ObjectPropertySheetTabControl SheetObjectTabControl
        {
            get
            {
                return m_TabPropertySheetControl;
            } // get
        } // SheetObjectTabControl

        [Browsable(false)]
        public virtual Control SheetControl
        {
            get
            {
                return this;
            } // get-Browsable(false)]
        } // SheetControl

        // <summary>
        // Bindings collection.
        // </summary>
        [Browsable(false)]
        public BindingDescriptorCollection Bindings
        {
            get
            {
                return m_Bindings;
            } // get-Browsable(false)]
        } // Bindings

        #endregion Properties

        #region IValidated Members

        /// <summary>
        /// This sheet has nothing of its own to check, so validation always succeeds with an empty
        /// message.
        /// </summary>
        public bool Validate(out string message)
        {
            message = String.Empty;
            return true;
        } // Validate(out String)

        /// <summary>
        /// Edits are applied directly to the bindings collection as they are made, so there is
        /// nothing pending here and the result is always true.
        /// </summary>
        public bool ApplyChanges(CompoundException ex)
        {
            return true;
        } // ApplyChanges()

        #endregion IValidated Members
    } // public class WebBindingsControl
}
