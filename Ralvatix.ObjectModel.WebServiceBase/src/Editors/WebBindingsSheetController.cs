/*
 * Connects a binding collection to its editing control, which shows a list of bindings and a
 * property tab area. Collection operations are addressed by id. The After select callback sets the
 * current binding and what the tab control edits, and leaving a binding or a tab is allowed only
 * when CheckSheet accepts the sheet. Collection and child property changes go to
 * NotifySheetChanged. CreateParentSheet has to be called before the selection callbacks, which use
 * the control it creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebBindingsSheetController : BaseSheetController, IWebBindingsSheetController
    {
        #region Fields

        /// <summary>
        /// Edited collection, non-null after construction; the derived service controller also
        /// inserts copies into it.
        /// </summary>
        protected BindingDescriptorCollection m_Bindings;
        protected WebBindingsControl m_WebBindingsControl;

        protected BindingDescriptor m_CurrentBinding;

        #endregion // Fields

        #region Constructors and destructors

        public WebBindingsSheetController(BindingDescriptorCollection bindings, Boolean isReadOnly) :
            base(isReadOnly)
        {
            Tools.Utilities.Constraints.CheckNotNull(bindings, "bindings");
            m_Description = Strings.Bindings;
            m_Bindings = bindings;
            m_Bindings.CollectionOrChildPropertiesChanged += Bindings_CollectionOrChildPropertiesChanged;
        }
        public override void Dispose()
        {
            // Unsubscribing keeps later collection changes from calling NotifySheetChanged on this
            // disposed controller.
            m_Bindings.CollectionOrChildPropertiesChanged -= Bindings_CollectionOrChildPropertiesChanged;

            m_WebBindingsControl = null;

            base.Dispose();
        }

        #endregion // Constructors and destructors

        #region ISheetController Members

        public override String Description
        {
            set 
            {
                // Null restores the default bindings caption.
                m_Description = value != null ? value : Strings.Bindings; 
            }
        }
        public override Icon Icon
        {
            get
            {
                return LR.GetIcon("WebBindings.ico");
            }
        }
        public override ISheetObject SheetObject
        {
            get
            {
                // Null if the collection does not implement ISheetObject.
                return m_Bindings as ISheetObject;
            }
        }
        protected override Control SheetObjectControl
        {
            get
            {
                return m_WebBindingsControl;
            }
        }

        #endregion // ISheetController Members

        #region Methods

        public override ISheet CreateParentSheet()
        {
            InitBeforeCreateSheet();

            m_WebBindingsControl = new WebBindingsControl(m_Bindings, this){_helpTopicId = "WebServiceBindings"};

            return m_WebBindingsControl;
        }

        /// <summary>
        /// Clears the selection so the new control starts with no current binding.
        /// </summary>
        protected void InitBeforeCreateSheet()
        {
            m_CurrentBinding = null;
        }

        #endregion // Methods

        #region IBindingCollectionController members

        public void CreateBinding(Guid typeid, Int32 index)
        {
            m_Bindings.InsertBinding(index, typeid);
        }

        /// <summary>
        /// Unknown ids are ignored; unlike behaviors, bindings are removed without any
        /// confirmation.
        /// </summary>
        public void RemoveBinding(Guid id)
        {
            var binding = m_Bindings[id];
            if (binding == null)
                return;

            m_Bindings.Remove(binding);
        }

        /// <summary>
        /// Moves by the binding's current index; an unknown id does nothing.
        /// </summary>
        public void MoveUpBinding(Guid id)
        {
            var binding = m_Bindings[id];
            if (binding != null)
                m_Bindings.MoveUp(m_Bindings.IndexOf(binding));
        }

        public void MoveDownBinding(Guid id)
        {
            var binding = m_Bindings[id];
            if (binding != null)
                m_Bindings.MoveDown(m_Bindings.IndexOf(binding));
        }

        /// <summary>
        /// Entering is always allowed; leaving the selected binding depends on CheckSheet. The id
        /// is not used.
        /// </summary>
        public Boolean BeforeSelectBinding(Boolean isSelecting, Guid id, Control sheet)
        {
            if (isSelecting)
                return true;

            return CheckSheet(sheet);
        }

        /// <summary>
        /// Deselection or an empty id leave no current binding, so the tab control edits null. Tabs
        /// are cleared only when the id is Guid.Empty.
        /// </summary>
        public void AfterSelectBinding(Boolean isSelected, Guid id, Control sheet)
        {
            if (!isSelected)
                m_CurrentBinding = null;

            else
                m_CurrentBinding = id == Guid.Empty ? null : m_Bindings[id] as BindingDescriptor;

            m_WebBindingsControl.SheetObjectTabControl.EditingObject = m_CurrentBinding;
            if (id == Guid.Empty)
                m_WebBindingsControl.SheetObjectTabControl.ClearTabs();
        }

        #endregion // IBindingCollectionController members

        #region ITabPropertyController

        /// <summary>
        /// Leaving a tab uses the same CheckSheet gate.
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
        void Bindings_CollectionOrChildPropertiesChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifySheetChanged();
        }

        #endregion
    }
}
