/*
 * Extends the behaviors sheet controller with a second collection of common behaviors, which this
 * class only reads, so the user can copy entries into the edited collection. The service control
 * it builds gets both collections and this controller. CreateCommonBehavior is the callback that
 * turns a chosen common entry into a new, owned copy in the edited list.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsServiceEditor;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebBehaviorsServiceSheetController : WebBehaviorsSheetController, IWebBehaviorsServiceSheetController
    {
        #region Private members

        readonly private BehaviorDescriptorCollection m_CommonBehaviors;

        #endregion // Private members

        #region Constructors and destructors

        public WebBehaviorsServiceSheetController(BehaviorDescriptorCollection commonbehaviors, BehaviorDescriptorCollection behaviors, bool isReadOnly) :
            base(behaviors, isReadOnly)
        {
            // Checked here because both CreateParentSheet and CreateCommonBehavior use the common
            // collection.
            Tools.Utilities.Constraints.CheckNotNull(commonbehaviors, "commonbehaviors");

            m_CommonBehaviors = commonbehaviors;
        }

        #endregion // Constructors and destructors

        #region Methods

        public override ISheet CreateParentSheet()
        {
            InitBeforeCreateSheet();

            m_WebBehaviorsControl = new WebBehaviorsServiceControl(m_CommonBehaviors, m_Behaviors, this);

            return m_WebBehaviorsControl;
        }

        /// <summary>
        /// Unknown ids do nothing. The full clone first gets a stub owner wrapping the edited
        /// collection's owner. It is renamed from the source name through CreateName, given the
        /// real owner, and inserted at index, so the common entry itself stays untouched.
        /// </summary>
        public void CreateCommonBehavior(Guid id, Int32 index)
        {
            var newcommonbehavior = (BehaviorDescriptor)m_CommonBehaviors[id];
            if (newcommonbehavior == null)
                return;

            var cloednbehavior = (IWebSvcBehaviorDescriptor)newcommonbehavior.FullClone(
                new Tools.Base.ModelItemOwnerStub(m_Behaviors.Owner as Tools.Base.INamelessModelItem));

            cloednbehavior.Name = m_Behaviors.CreateName(newcommonbehavior.Name);
            ((WebItemBase)cloednbehavior).Owner = m_Behaviors.Owner;

            m_Behaviors.Insert(index, cloednbehavior);
        }

        #endregion // Methods
    }
}
