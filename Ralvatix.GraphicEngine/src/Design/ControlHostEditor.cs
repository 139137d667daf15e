/*
 * Opens a modal ChooseControlForm so the user can pick the control hosted by a ControlHost from a
 * property grid. Before showing the form it sets SystemComponentsInfo.ComWrappersPath to the
 * directory of the owner's file, after expanding path macros. OK assigns the chosen control
 * straight to the ControlHost and Ignore clears it. The edited value is returned unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Ralvatix.GraphicEngine.BasePrimitives;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.SystemComponents;

namespace Ralvatix.GraphicEngine.Design
{
    public class ControlHostEditor : UITypeEditor
    {
        #region Fields

        /// <summary>
        /// Holds the editor service only during EditValue; it is set back to null after the dialog
        /// closes.
        /// </summary>
        private IWindowsFormsEditorService service;

        #endregion
        #region Methods

        #endregion
        #region Overloads

        /// <summary>
        /// Nothing happens unless context, its instance and provider are present, the host's owner
        /// implements IPathProvider, and the editor service is available. The change is made by
        /// assigning controlHost.Control, not through the returned value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context !=null && context.Instance !=null && provider != null)
            {
                // get the editor service
                service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                ControlHost controlHost = (ControlHost)(
                  context.GetPropertyOwner<ControlHost>());

                IPathProvider pathProvider = controlHost.OwnerObject as IPathProvider;

                if (pathProvider != null)
                {
                    // Set before the form opens, so the form can use the directory of the owner's
                    // file.
                    SystemComponentsInfo.ComWrappersPath = System.IO.Path.GetDirectoryName(
                      PathMacroses.ProcessPathMacroses(pathProvider.FullFileName));

                    // check if it is available
                    if (service != null)
                    {
                        DialogResult res;
                        using (ChooseControlForm form = new ChooseControlForm())
                        {
                            form.Control = value as System.Windows.Forms.Control;
                            // The form is shown with its own ShowDialog; the editor service is
                            // only checked for presence.
                            res = form.ShowDialog();
                            if (res == DialogResult.OK)
                            {
                                controlHost.Control = form.Control;
                            }

                            // Ignore removes the hosted control; Cancel or any other result leaves
                            // it as it was.
                            if (res == DialogResult.Ignore)
                            {
                                controlHost.Control = null;
                            }
                        }

                        // reset the service
                        service = null;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Modal only when an instance is being edited; otherwise the base editor decides.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }

        #endregion
    }
}
