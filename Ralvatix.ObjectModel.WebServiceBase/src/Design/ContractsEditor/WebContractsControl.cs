/*
 * Builds a property sheet page from three child controls: a contracts list, the operation
 * parameter list and a tabbed property sheet, placed in two nested split containers. The public
 * constructor creates and places these children, handing each the same controller. The protected
 * constructor only runs the designer setup and stores the controller, leaving m_Contracts and the
 * child fields for a derived class to assign. As a sheet, it always validates, applies nothing and
 * returns an empty iterator for following sheets. Disposal detaches the children from their panels
 * and then disposes them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
	/// <summary>
	/// Property sheet page that shows the contracts, the operation parameters and their properties.
	/// </summary>
	public class WebContractsControl : 
		System.Windows.Forms.UserControl, ISheet, IValidated, IHelpSupport
	{
		#region Public Constructors

		/// <summary>
		/// Both arguments are required. The designer setup creates the split containers before
		/// CreateControls builds the children and InitializeControls places them in the panels.
		/// </summary>
		public WebContractsControl(ContractDescriptorCollection contracts, IWebContractsSheetController controller)
		{
			Constraints.CheckNotNull(contracts, "contracts");
			Constraints.CheckNotNull(controller, "controller");

			this.InitializeComponent();

			this.m_Contracts = contracts;
			this.m_Controller = controller;

			this.CreateControls();
			this.InitializeControls();
		}
		#endregion // Public Constructors

		#region Protected Constructors

		/// <summary>
		/// No children are created on this path, which is why FinalizeControls checks each child
		/// for null.
		/// </summary>
		protected WebContractsControl(IWebContractsSheetController controller)
		{
			Constraints.CheckNotNull(controller, "controller");

			this.InitializeComponent();

			this.m_Controller = controller;
		}

		#endregion // Protected Constructors

		#region Public Properties

		[Browsable(false)]
		public ContractDescriptorCollection Contracts
		{
			get {return this.m_Contracts;}
		}

		#endregion // Public Properties

		#region Protected Properties

		[Browsable(false)]
		internal ContractsControl SheetContractsControl
		{
			get {return this.m_ContractsControl;}
		}

		[Browsable(false)]
		internal OperationParametersControl SheetOperationParametersControl
		{
			get {return this.m_OperationParametersControl;}
		}

		[Browsable(false)]
		internal ObjectPropertySheetTabControl SheetObjectTabControl
		{
			get {return this.m_TabPropertySheetControl;}
		}

		#endregion //Public Properties

		#region Public Methods

		#endregion // Public Methods

		#region Public Methods: ISheet

		/// <summary>
		/// Always valid, with an empty message.
		/// </summary>
		public bool Validate(out string message)
		{
			message = string.Empty;
			return true;
		}

		/// <summary>
		/// Nothing is applied and ex is left untouched; the result is always success.
		/// </summary>
		public bool ApplyChanges(CompoundException ex)
		{
			return true;
		}

		#endregion // Public Methods: ISheet

		#region Protected Methods

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				this.FinalizeControls();

				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion // Protected Methods

		#region Protected Private Constructors
		#region Controls Helpers

		/// <summary>
		/// Create controls.
		/// </summary>
		private void CreateControls()
		{
			// The same controller goes to all three children, so they share one coordinating
			// object.
			this.m_ContractsControl = new ContractsControl(this.m_Contracts, this.m_Controller);
			this.m_ContractsControl.Dock = DockStyle.Fill;

			this.m_OperationParametersControl = new OperationParametersControl(this.m_Controller);
			this.m_OperationParametersControl.Dock = DockStyle.Fill;

			this.m_TabPropertySheetControl = new ObjectPropertySheetTabControl(this.m_Controller);
			this.m_TabPropertySheetControl.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Initialize the controls.
		/// </summary>
		private void InitializeControls()
		{
			// The top split holds contracts and parameters side by side. The main split holds that
			// top split in Panel1 (from the designer code) and the property tabs in Panel2.
			this.m_TopSplitContainer.Panel1.Controls.Add(this.m_ContractsControl);
			this.m_TopSplitContainer.Panel2.Controls.Add(this.m_OperationParametersControl);
			this.m_MainSplitContainer.Panel2.Controls.Add(this.m_TabPropertySheetControl);

			// The topic is read once here. Changing HelpTopic later does not re-initialise the
			// provider. this.Controls holds only the main split container, so nested children are
			// not passed individually.
			HelpUtilities.InitHelpProvider(ref this.m_HelpProvider, this, this._helpTopicId);
			foreach(Control control in this.Controls)
				HelpUtilities.InitHelpProvider(ref this.m_HelpProvider, control, this._helpTopicId);
		}

		private void FinalizeControls()
		{
			// The panels are emptied before the children are disposed, which happens in the
			// reverse of their creation order.
			this.m_MainSplitContainer.Panel2.Controls.Clear();
			this.m_TopSplitContainer.Panel2.Controls.Clear();
			this.m_TopSplitContainer.Panel1.Controls.Clear();

			if (this.m_TabPropertySheetControl != null)
				this.m_TabPropertySheetControl.Dispose();

			if (this.m_OperationParametersControl != null)
				this.m_OperationParametersControl.Dispose();

			if (this.m_ContractsControl != null)
				this.m_ContractsControl.Dispose();
		}

		#endregion // Controls Helpers

		#endregion // Protected Private Constructors

		#region IHelpSupport Members

		[Browsable(false)]
		public bool IsHelpAvailable 
		{
			get { return true; }
		}

		[Browsable(false)]
		public string HelpFile 
		{
			get { return string.Empty; }
		}

		[Browsable(false)]
		public string HelpTopic 
		{
			get { return this._helpTopicId; }
			// The value takes effect only for calls made after it is set; InitializeControls has
			// already used the default.
			set { this._helpTopicId = value; }
		}
		#endregion

		#region ISheet Members

		[Browsable(false)]
		public Control SheetControl 
		{
			// The page is its own control.
			get { return this; }
		}

		public INextIterator<ISheet> CreateNextIterator()
		{
			// No further sheets follow this one.
			return new EmptyNextIterator<ISheet>();
		}
		#endregion

		#region Private Methods

		#endregion // Private Methods

		#region Designer Methods

		#region InitializeComponent routine
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebContractsControl));
            this.m_MainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_TopSplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_HelpProvider = new System.Windows.Forms.HelpProvider();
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
            // WebContractsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_MainSplitContainer);
            this.m_HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.Name = "WebContractsControl";
            this.m_HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.m_MainSplitContainer.Panel1.ResumeLayout(false);
            this.m_MainSplitContainer.ResumeLayout(false);
            this.m_TopSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion // Designer Methods

		#region Private members

		#region Members

		/// <summary>
		/// The default help topic used when the page is constructed.
		/// </summary>
		private string _helpTopicId = "EditWebService";
		/// <summary>
		/// Protected so that a derived class using the protected constructor can supply the
		/// contracts and children.
		/// </summary>
		protected ContractDescriptorCollection m_Contracts;
		protected IWebContractsSheetController m_Controller;
			
		#endregion // Members

		#region UI members
			
		protected ContractsControl m_ContractsControl;
		protected OperationParametersControl m_OperationParametersControl;
		protected ObjectPropertySheetTabControl m_TabPropertySheetControl;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer m_MainSplitContainer;
		private System.Windows.Forms.SplitContainer m_TopSplitContainer;
		private System.Windows.Forms.HelpProvider m_HelpProvider;

		#endregion // UI members

		#endregion // Private members
	}
}
