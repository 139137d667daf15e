/*
 * Hosts an EndpointsControl in the left panel of a split container and an
 * ObjectPropertySheetTabControl in the right panel, both built from the same controller, and
 * exposes the pair as an ISheet. The constructor requires non-null arguments and creates both
 * children before placing them; Dispose detaches and disposes them. As a sheet it always
 * validates, applies nothing, reports success and yields an empty next-sheet iterator.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;


namespace Ralvatix.ObjectModel.WebServiceBase.Design.EndpointsEditor
{
    public partial class WebEndpointsControl : System.Windows.Forms.UserControl, ISheet
    {
        protected EndpointDescriptorCollection m_Endpoints = null;
        /// <summary>
        /// Passed to both child controls, so it serves as the controller for the endpoint list and
        /// for the property tabs.
        /// </summary>
        protected IWebEndpointsSheetController m_Controller = null;

        protected EndpointsControl m_EndpointsControl = null;
        protected ObjectPropertySheetTabControl m_TabPropertySheetControl = null;

        /// <summary>
        /// Topic handed to the help providers when the control is built.
        /// </summary>
        string _helpTopicId = "EditWebService";

        public WebEndpointsControl(EndpointDescriptorCollection endpoints, IWebEndpointsSheetController controller)
        {
            Constraints.CheckNotNull(endpoints, "endpoints");
            Constraints.CheckNotNull(controller, "controller");

            InitializeComponent();

            m_Endpoints = endpoints;
            m_Controller = controller;

            CreateControls();
            InitializeControls();
        }

        private void CreateControls()
        {
            m_EndpointsControl = new EndpointsControl(m_Endpoints, m_Controller);
            m_EndpointsControl.Dock = DockStyle.Fill;

            m_TabPropertySheetControl = new ObjectPropertySheetTabControl(m_Controller);
            m_TabPropertySheetControl.Dock = DockStyle.Fill;
        }

        protected void InitializeControls()
        {
            m_MainSplitContainer.Panel1.Controls.Add(m_EndpointsControl);
            m_MainSplitContainer.Panel2.Controls.Add(m_TabPropertySheetControl);

            HelpUtilities.InitHelpProvider(ref m_HelpProvider, this, _helpTopicId);
            // Only direct children are visited, which here means the split container.
            foreach ( Control ctrl in Controls )
            {
                HelpUtilities.InitHelpProvider(ref m_HelpProvider, ctrl, _helpTopicId);
            }
        }

        #region OnDispose resourses...
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FinalizeControls();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void FinalizeControls()
        {
            // The children are removed from the panels first, so they are no longer disposed with
            // the container and are disposed here explicitly.
            m_MainSplitContainer.Panel2.Controls.Clear();
            m_MainSplitContainer.Panel1.Controls.Clear();

            if ( m_TabPropertySheetControl != null )
                m_TabPropertySheetControl.Dispose();

            if ( m_EndpointsControl != null )
                m_EndpointsControl.Dispose();
        }
        #endregion

        [Browsable(false)]
        public EndpointDescriptorCollection Endpoints
        {
            get { return m_Endpoints; }
        }

        [Browsable(false)]
        internal EndpointsControl SheetEndpointsControl
        {
            get { return m_EndpointsControl; }
        }

        [Browsable(false)]
        internal ObjectPropertySheetTabControl SheetObjectTabControl
        {
            get { return m_TabPropertySheetControl; }
        }



        #region ISheet Members
        [Browsable(false)]
        public virtual Control SheetControl
        {
            get { return this; }
        }

        public bool Validate(out string message)
        {
            // There is nothing to check, so validation always passes with an empty message.
            message = string.Empty;
            return true;
        }

        public bool ApplyChanges(Tools.Logging.CompoundException ex)
        {
            return true;
        }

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

        /// <summary>
        /// The setter changes the topic of this control only.
        /// </summary>
        [Browsable(false)]
        public string HelpTopic
        {
            // The setter only stores the field; the help providers set up in the constructor are
            // not changed here.
            get { return (string) _helpTopicId; }
            set { _helpTopicId = (string) value; }
        }

        public INextIterator<ISheet> CreateNextIterator()
        {
            // Returns an empty iterator, so nothing is enumerated after this sheet.
            return ( new EmptyNextIterator<ISheet>() );
        }
        #endregion
    }
}
