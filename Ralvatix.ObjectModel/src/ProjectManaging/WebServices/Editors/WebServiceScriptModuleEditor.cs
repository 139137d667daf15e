using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
    /// <summary>
    /// Скриптовый редактор для веб сервисов
    /// </summary>
    internal sealed class WebServiceScriptModuleEditor : UITypeEditor
    {
        /// <summary>
        /// widget editor that is used
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style makes the property grid show a button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// This method will display a UI for a value if the GetEditStyle method
        /// returns DropDown or Modal. If the GetEditStyle method returns None this
        /// method will never be called. The value returned from this method is
        /// the new value of the object after editing.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The owner may be wrapped by a custom type descriptor and is unwrapped to the web
            // service before use.
            object owner = TypeDescriptorContextHelpers.GetPropertyOwner(context);
            if (owner is CustomTypeDescriptorWrapper)
            {
                owner = ObjectWrapperHelpers.GetUnwrappedObject(owner, typeof(WebService));
            }
            var websvc = owner as WebService;
            if (websvc == null || websvc.Owner == null || websvc.Owner.Owner == null)
            {
                return value;
            }
            // The script is opened only in design mode; in other modes the click does nothing.
            if (!websvc.Owner.Owner.IsDesignMode)
            {
                // web debugging mode
                return value;
            }
            m_WebService = websvc;
            EditScript();
            // The value itself is never replaced; editing happens in a separate script window.
            return value;
        }

        /// <summary>
        /// Same entry as the property-grid path, for callers that already hold the service, with
        /// the same design-mode guard.
        /// </summary>
        public void EditValue(WebService websvc)
        {
            if (websvc == null || websvc.Owner == null || websvc.Owner.Owner == null || !websvc.Owner.Owner.IsDesignMode)
            {
                // web debugging mode
                return;
            }
            m_WebService = websvc;
            EditScript();
        }

        private void EditScript()
        {
            // An existing window for the service is brought forward instead of opening a second
            // one.
            IWnd wsWnd = Shell.Instance.GetWnd(m_WebService);
            if (wsWnd != null)
            {
                wsWnd.Show();
            }
            else
            {
                // The view is constructed for its side effects only; the reference is not kept.
                var editor = new WebServiceScriptTextEditorView(m_WebService);
            }
        }
        
        /// <summary>
        /// Текущий веб сервис
        /// </summary>
        private WebService m_WebService;

    }
}
