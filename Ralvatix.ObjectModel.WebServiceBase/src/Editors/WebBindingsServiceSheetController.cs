/*
 * Extends the bindings sheet controller with a collection of common bindings, which this class
 * only reads, so the user can copy entries into the edited bindings collection. The service
 * control receives both collections and this controller. It calls CreateCommonBinding to turn a
 * chosen common binding into a new, owned copy.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Design.BindingsServiceEditor;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebBindingsServiceSheetController : WebBindingsSheetController, IWebBindingsServiceSheetController
    {
        #region Private members

        readonly private BindingDescriptorCollection m_CommonBindings;

        #endregion // Private members

        #region Constructors and destructors

        public WebBindingsServiceSheetController(BindingDescriptorCollection commonbindings, BindingDescriptorCollection bindings, bool isReadOnly) :
            base(bindings, isReadOnly)
        {
            // Checked up front because CreateParentSheet and CreateCommonBinding both use the
            // common collection.
            Tools.Utilities.Constraints.CheckNotNull(commonbindings, "commonbindings");

            m_CommonBindings = commonbindings;
        }

        #endregion // Constructors and destructors

        #region Methods

        public override ISheet CreateParentSheet()
        {
            InitBeforeCreateSheet();

            m_WebBindingsControl = new WebBindingsServiceControl(m_CommonBindings, m_Bindings, this);

            return m_WebBindingsControl;
        }

        /// <summary>
        /// Unknown ids do nothing. The full clone is attached to a stub owner around the edited
        /// collection's owner and renamed from the source name through CreateName. It is then given
        /// the real owner and inserted at index, leaving the common binding untouched.
        /// </summary>
        public void CreateCommonBinding(Guid id, Int32 index)
        {
            var newcommonbinding = (BindingDescriptor)m_CommonBindings[id];
            if (newcommonbinding == null)
                return;

            var cloednbinding = (IWebSvcBindingDescriptor)newcommonbinding.FullClone(
                new Tools.Base.ModelItemOwnerStub(m_Bindings.Owner as Tools.Base.INamelessModelItem));

            cloednbinding.Name = m_Bindings.CreateName(newcommonbinding.Name);
            ((WebItemBase)cloednbinding).Owner = m_Bindings.Owner;

            m_Bindings.Insert(index, cloednbinding);
        }

        #endregion // Methods
    }
}
