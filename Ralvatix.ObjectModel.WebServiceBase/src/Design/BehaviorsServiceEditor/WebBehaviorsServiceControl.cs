/*
 * Builds the service-level behaviors sheet. It uses a BehaviorsServiceControl for the behaviors
 * list, so common behaviors can be added from a drop-down. Both collections are checked and stored
 * before the child controls are made, because CreateControls passes them on. InitializeControls
 * then places the children, and all of them share the sheet controller.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor;

using BehaviorDescriptorCollection = Ralvatix.ObjectModel.WebServiceBase.Behaviors.BehaviorDescriptorCollection;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsServiceEditor
{
    public class WebBehaviorsServiceControl: WebBehaviorsControl
    {
        #region Fields

        // container of behaviors that can be applied to the service
        private BehaviorDescriptorCollection m_CommonBehaviors;

        #endregion Fields

        public WebBehaviorsServiceControl(BehaviorDescriptorCollection commonbehaviors, BehaviorDescriptorCollection behaviors, IWebBehaviorsServiceSheetController controller)
            : base(controller)
        {
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(commonbehaviors, "commonbehaviors");
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(behaviors, "bindings");
                       
            m_CommonBehaviors = commonbehaviors;
            // The base constructor here takes only the controller, so this class assigns the
            // inherited behaviors field itself, before CreateControls reads it.
            m_Behaviors = behaviors;

            // Manually create any UI control.
            this.CreateControls();

            // For UI controls, manually add them to the form hierarchy, 
            //  and  any other initialization steps.
            this.InitializeControls();
        }

        #region CreateControls / InitializeControls methods

        // <summary>
        // Manually create any UI control.
        // </summary>
        private void CreateControls()
        {
            // The same controller instance goes to every child. Because it is passed where
            // BehaviorsServiceControl expects an IServiceBehaviorCollectionController, the sheet
            // controller type also fulfils that interface. DockStyle.Fill makes each child fill
            // its container.
            m_BehaviorsControl = new BehaviorsServiceControl(m_CommonBehaviors, m_Behaviors, this.WebBehaviorServiceController) { Dock = DockStyle.Fill };
            m_BehaviorElementsControl = new BehaviorElementsControl(this.WebBehaviorServiceController) { Dock = DockStyle.Fill };
            m_TabPropertySheetControl = new Tools.UIBlocks.HierarchicalPropertySheets.ObjectPropertySheetTabControl(this.WebBehaviorServiceController) { Dock = DockStyle.Fill };
        }

        #endregion CreateControls / InitializeControls methods

        #region Properties
        /// <summary>
        /// Controller of the service behaviors sheet.
        /// </summary>
        [Browsable(false)]
        private IWebBehaviorsServiceSheetController WebBehaviorServiceController
        {
            get
            {
                // Casts the inherited controller back to the type the constructor received.
                return (IWebBehaviorsServiceSheetController)m_Controller;
            }
        } // WebBehaviorServiceController

        [Browsable(false)]
        public override Control SheetControl
        {
            get
            {
                // The sheet shows itself as its own page content.
                return this;
            } // get-Browsable(false)]
        } // SheetControl

        #endregion Properties
    }
}
