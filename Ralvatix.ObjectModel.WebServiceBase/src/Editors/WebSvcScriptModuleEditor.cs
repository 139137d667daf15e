/*
 * Lets a property grid open a web service's script editor. The converter shows one of two fixed
 * labels, depending on whether the script value is set. The modal editor resolves the descriptor
 * that owns the property, then brings an existing editor window to the front or creates a new
 * script view. The edited value is passed back unchanged.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;

using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServiceBase.Design;
using ResLoader = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    internal sealed class WebSvcScriptModuleConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType.Equals(typeof(string)))
            {
                // A null value shows the none label; any other value shows the edit-script label.
                return value != null ? Resources.Strings.EditScript : Resources.Strings.none;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal sealed class WebSvcScriptModuleEditor : UITypeEditor
    {
        ServiceDescriptor m_WebService;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Returns the value unchanged because its only job is opening the editor. It does nothing
        /// when the owner is not a descriptor, has no owner of its own, or belongs to a read-only
        /// owner.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object owner = TypeDescriptorContextHelpers.GetPropertyOwner(context);
            // Property-grid owners may be wrapper objects; unwrapping yields the descriptor they
            // wrap.
            if (owner is CustomTypeDescriptorWrapper)
            {
                owner = ObjectWrapperHelpers.GetUnwrappedObject(owner, typeof(ServiceDescriptor));
            }
            ServiceDescriptor websvc = owner as ServiceDescriptor;
            if (websvc == null || websvc.Owner == null || ((IReadOnlyState)websvc.Owner).IsReadOnly)
                return value;
            m_WebService = websvc;

            EditScript();

            return value;
        }

        public void EditValue(ServiceDescriptor websvc)
        {
            if (websvc == null || websvc.Owner == null || ((IReadOnlyState)websvc.Owner).IsReadOnly)
                return;
            m_WebService = websvc;

            EditScript();
        }

        private void EditScript()
        {
            // The lookup uses the descriptor, which the script view sets as its window's cookie.
            IWnd editorWindow = Shell.Instance.GetWnd(m_WebService);
            if (editorWindow != null)
            {
                editorWindow.Show();
            }
            else
            {
                // No reference is kept, because the constructor creates and shows the window and
                // subscribes this view's handlers to it and to the descriptor.
                var _ = new WebSvcScriptTextEditorView(m_WebService);
            }
        }
    }
}
