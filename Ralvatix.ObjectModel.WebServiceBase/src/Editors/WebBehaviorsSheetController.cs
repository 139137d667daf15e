/*
 * Connects a behavior collection to its editing control, which shows a list of behaviors, a list
 * of the selected behavior's elements and a property tab area. The control calls the Before and
 * After select methods. The After methods record the current behavior and element and choose which
 * object the tab control edits. Create, remove and move act on the collection by id, and element
 * operations apply only to the current behavior. Collection changes are forwarded to
 * NotifySheetChanged. CreateParentSheet has to run before the selection callbacks, because they
 * use the control it creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebBehaviorsSheetController : BaseSheetController, IWebBehaviorsSheetController
    {
        #region Fields

        /// <summary>
        /// Edited collection, non-null after construction; the derived service controller also
        /// inserts copies into it.
        /// </summary>
        protected BehaviorDescriptorCollection m_Behaviors;
        protected WebBehaviorsControl m_WebBehaviorsControl;

        /// <summary>
        /// Current selection, written by the AfterSelect callbacks and cleared by
        /// InitBeforeCreateSheet; every element operation targets m_CurrentBehavior.
        /// </summary>
        protected BehaviorElementDescriptor m_CurrentBehaviorElement;
        protected BehaviorDescriptor m_CurrentBehavior;

        #endregion // Fields

        #region Constructors and destructors

        public WebBehaviorsSheetController(BehaviorDescriptorCollection behaviors, Boolean isReadOnly) :
            base(isReadOnly)
        {
            Tools.Utilities.Constraints.CheckNotNull(behaviors, "behaviors");
            m_Description = Strings.Behaviors;
            m_Behaviors = behaviors;
            m_Behaviors.CollectionOrChildPropertiesChanged += Behaviors_CollectionOrChildPropertiesChanged;
        }
        public override void Dispose()
        {
            // Unsubscribing first means later changes to the collection no longer call
            // NotifySheetChanged on this disposed controller.
            m_Behaviors.CollectionOrChildPropertiesChanged -= Behaviors_CollectionOrChildPropertiesChanged;

            m_WebBehaviorsControl = null;

            base.Dispose();
        }

        #endregion // Constructors and destructors

        #region ISheetController Members

        public override String Description
        {
            set 
            {
                // A null value falls back to the default behaviors caption instead of being
                // stored.
                m_Description = value != null ? value : Strings.Behaviors; 
            }
        }
        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("WebBehaviors.ico");
            }
        }
        public override ISheetObject SheetObject
        {
            get
            {
                // Yields null when the collection does not implement ISheetObject.
                return m_Behaviors as ISheetObject;
            }
        }
        protected override Control SheetObjectControl
        {
            get
            {
                return m_WebBehaviorsControl;
            }
        }

        #endregion // ISheetController Members

        #region Methods

        public override ISheet CreateParentSheet()
        {
            InitBeforeCreateSheet();

            m_WebBehaviorsControl = new WebBehaviorsControl(m_Behaviors, this){_helpTopicId="WebServiceBehaviours"};

            return m_WebBehaviorsControl;
        }

        /// <summary>
        /// Clears both selections so a previous sheet's state does not carry over into the control
        /// about to be created.
        /// </summary>
        protected void InitBeforeCreateSheet()
        {
            m_CurrentBehavior = null;
            m_CurrentBehaviorElement = null;
        }

        #endregion // Methods

        #region IBehaviorCollectionController members

        /// <summary>
        /// Creating the behavior from its type id and inserting it are both left to the
        /// collection's InsertBehavior.
        /// </summary>
        public void CreateBehavior(Guid typeid, Int32 index)
        {
            m_Behaviors.InsertBehavior(index, typeid);
        }

        /// <summary>
        /// Ids not found are ignored. Confirmation is asked only when the behavior still has
        /// elements. The dialog defaults to No, and answering No keeps the behavior. A behavior
        /// with no elements is removed without asking.
        /// </summary>
        public void RemoveBehavior(Guid id)
        {
            var behavior = m_Behaviors[id];
            if (behavior == null)
                return;

            if (behavior.Elements.Count > 0)
            {
                if (MessageBox.Show(m_WebBehaviorsControl,
                                    StringUtilities.FormatString(Strings.QuestionOnDeleteBehavior, behavior.Name),
                                    Tools.HostFramework.HostConfiguration.Instance.Name,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2,
                                    UIUtilities.CreateMessageBoxOptions(this)) == 
                                            DialogResult.No)
                    return;
            }

            m_Behaviors.Remove(behavior);
        }

        /// <summary>
        /// Moves by the behavior's current index; an unknown id does nothing, and this method does
        /// not check whether the entry is already first or last.
        /// </summary>
        public void MoveUpBehavior(Guid id)
        {
            var behavior = m_Behaviors[id];
            if (behavior != null)
                m_Behaviors.MoveUp(m_Behaviors.IndexOf(behavior));
        }

        public void MoveDownBehavior(Guid id)
        {
            var behavior = m_Behaviors[id];
            if (behavior != null)
                m_Behaviors.MoveDown(m_Behaviors.IndexOf(behavior));
        }

        /// <summary>
        /// Entering a selection is always allowed. Leaving one (isSelecting false) is allowed only
        /// if CheckSheet accepts the sheet being left. The id is not used.
        /// </summary>
        public Boolean BeforeSelectBehavior(Boolean isSelecting, Guid id, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// Deselection or Guid.Empty give no current behavior. Example: selecting a behavior with
        /// three elements shows those three in the element list and puts the behavior in the tabs.
        /// With null, the element list gets null, the tab control edits null, and its tabs are
        /// cleared.
        /// </summary>
        public void  AfterSelectBehavior(Boolean isSelected, Guid id, Control sheet)
        {
            if (!isSelected)
                m_CurrentBehavior = null;

            else
                m_CurrentBehavior = id == Guid.Empty ? null : m_Behaviors[id] as BehaviorDescriptor;
            
            m_WebBehaviorsControl.SheetBehaviorElementsControl.BehaviorElements = m_CurrentBehavior != null ? m_CurrentBehavior.ElementsCollection : null;
            m_WebBehaviorsControl.SheetObjectTabControl.EditingObject = m_CurrentBehavior;
            if (m_CurrentBehavior == null)
                m_WebBehaviorsControl.SheetObjectTabControl.ClearTabs();
        }

        #endregion // IBehaviorCollectionController members

        #region IBehaviorElementCollectionController members

        /// <summary>
        /// Element operations do nothing while no behavior is current, since elements live in the
        /// current behavior's ElementsCollection.
        /// </summary>
        public void CreateBehaviorElement(Guid typeid, Int32 index)
        {
            if (m_CurrentBehavior != null)
                m_CurrentBehavior.ElementsCollection.InsertBehaviorElement(index, typeid);
        }

        /// <summary>
        /// The argument is used as the key into the current element collection. Unlike
        /// RemoveBehavior, no confirmation is asked.
        /// </summary>
        public void RemoveBehaviorElement(Guid typeid)
        {
            if (m_CurrentBehavior == null)
                return;

            var becd = m_CurrentBehavior.ElementsCollection[typeid];

            if (becd != null)
                m_CurrentBehavior.ElementsCollection.Remove(becd);
        }

        /// <summary>
        /// Same guard and lookup as RemoveBehaviorElement, then a move by the element's current
        /// index.
        /// </summary>
        public void MoveUpBehaviorElement(Guid typeid)
        {
            if (m_CurrentBehavior == null)
                return;

            var becd = m_CurrentBehavior.ElementsCollection[typeid];
            if (becd != null)
                m_CurrentBehavior.ElementsCollection.MoveUp(m_CurrentBehavior.ElementsCollection.IndexOf(becd));
        }

        public void MoveDownBehaviorElement(Guid typeid)
        {
            if (m_CurrentBehavior == null)
                return;

            var becd = m_CurrentBehavior.ElementsCollection[typeid];
            if (becd != null)
                m_CurrentBehavior.ElementsCollection.MoveDown(m_CurrentBehavior.ElementsCollection.IndexOf(becd));
        }

        /// <summary>
        /// Same rule as BeforeSelectBehavior: entering is free, and leaving depends on CheckSheet.
        /// </summary>
        public Boolean BeforeSelectBehaviorElement(Boolean isSelecting, Guid id, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// Deselection or an empty id clear the current element. When no element is current, the
        /// tab control edits the current behavior instead. If that behavior has no elements at all,
        /// the behaviors list control is activated.
        /// </summary>
        public void AfterSelectBehaviorElement(Boolean isSelected, Guid id, Control sheet)
        {
            if (!isSelected)
                m_CurrentBehaviorElement = null;

            else if (id == Guid.Empty)
                m_CurrentBehaviorElement = null;

            else if (m_CurrentBehavior != null)
                m_CurrentBehaviorElement = m_CurrentBehavior.ElementsCollection[id] as BehaviorElementDescriptor;

            if (m_CurrentBehaviorElement == null)
            {
                m_WebBehaviorsControl.SheetObjectTabControl.EditingObject = m_CurrentBehavior;
                if (m_CurrentBehavior != null && m_CurrentBehavior.ElementsCollection.Count == 0)
                    m_WebBehaviorsControl.SheetBehaviorsControl.Activate();
            }
            else
                m_WebBehaviorsControl.SheetObjectTabControl.EditingObject = m_CurrentBehaviorElement;
        }

        #endregion // IBehaviorElementCollectionController members

        #region ITabPropertyController

        /// <summary>
        /// Tab switches follow the same rule: leaving a tab is gated by CheckSheet.
        /// </summary>
        public Boolean BeforeSelectTabProperty(Boolean isSelecting, ObjectTabData data, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// Nothing needs updating after a tab change.
        /// </summary>
        public void AfterSelectTabProperty(Boolean isSelected, ObjectTabData data, Control control)
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reports each collection or child property change to the base controller.
        /// </summary>
        void Behaviors_CollectionOrChildPropertiesChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifySheetChanged();
        }

        #endregion
    }
}
