using System;
using System.ComponentModel;
using System.Drawing.Design;

using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    /// <summary>
    /// <see cref="Presentation.DataSources"/> collection editor.
    /// </summary>
    internal sealed class DataSourcesCollectionEditor : UITypeEditor
    {
        /// <summary>
        /// Edits and return supplied value.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/>.</param>
        /// <param name="provider">IService provider.</param>
        /// <param name="value">An object to edit.</param>
        /// <returns>Edited value.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The editor only opens for a property owned by a Presentation. For any other owner,
            // the value is returned unchanged.
            Presentation presentation = (Presentation)TypeDescriptorContextHelpers.GetPropertyOwner(context);
            if (presentation == null) return value;

            // The view controller is disposed as soon as the modal editor closes.
            using (PresentationViewController presentationViewController = (PresentationViewController)ViewController.GetViewController(presentation))
            {
                DataSourcesAndParametersCollectionsEditorControl.Open(presentationViewController, EditorInitState.DataSources);
            }

            // The editor works on the presentation directly, so the same value object is handed
            // back.
            return value;
        }

        /// <summary>
        /// Gets editor style.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/>.</param>
        /// <returns>
        /// <see cref="UITypeEditorEditStyle.Modal"/>.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
