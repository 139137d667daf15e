/*
 * Supplies two modal property-grid editors for presentation parameters. ParametersCollectionEditor
 * finds the Presentation that owns the edited property and opens the combined
 * data-sources-and-parameters editor on its Parameters page through that presentation's view
 * controller, then returns the value unchanged. ParametersEditor works on a deep copy of a
 * ValueParametersCollection, so the grid's value is replaced only when its dialog ends with OK; an
 * empty collection only gets a notice.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.PresentationManaging
{
    internal sealed class ParametersCollectionEditor : UITypeEditor
    {
        // Methods
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Only a property owned by a Presentation can be edited here; with no owner the value
            // is handed back as it came.
            Presentation owner =
                (Presentation)TypeDescriptorContextHelpers.GetPropertyOwner(context);
            if (owner == null)
            {
                return value;
            }
            // The view controller is disposed as soon as Open returns, and the returned value is
            // the original one, so changes reach the presentation only through the opened editor.
            using (ViewControllers.PresentationViewController controller =
                (ViewControllers.PresentationViewController)ViewController.GetViewController(owner))
            {
                PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl.Open(
                    controller, PresentationManaging.Design.EditorInitState.Parameters);
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    /// <summary>
    /// Represents editor for the <see cref="ValueParametersCollection"/> values.
    /// </summary>
    public class ParametersEditor : UITypeEditor
    {
        #region UITypeEditor Members

        /// <summary>
        /// Gets the edit style of the editor.
        /// </summary>
        /// <returns>Modal.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the value.
        /// </summary>
        /// <param name="context">Context of the editing.</param>
        /// <param name="provider">Provides an access to editor services.</param>
        /// <param name="value">Object to edit.</param>
        /// <returns>Edited value.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ValueParametersCollection valueParameters = value as ValueParametersCollection;
            if (valueParameters != null)
            {
                // The copy keeps the same owner but holds deep-cloned items, so closing the dialog
                // without OK leaves the original collection untouched.
                valueParameters = new ValueParametersCollection(
                                                    valueParameters.Owner,
                                                    ArrayUtilities.DeepClone<PresentationValueParameters>(valueParameters));

                // An empty collection only shows an information box and falls through to return
                // the original value.
                if (valueParameters.Count == 0)
                {
                    MessageBox.Show(Resources.Strings.CollectionIsEmpty,
                                    Tools.HostFramework.HostConfiguration.Instance.Name,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                                    UIUtilities.CreateMessageBoxOptions(this));
                }
                else
                {
                    // The dialog opens only when the grid supplies a PropertyDescriptorWrapper;
                    // its Owner becomes the script module client and the context instance's Unwrap
                    // value is passed as the edited object.
                    PropertyDescriptorWrapper pdw = context.PropertyDescriptor as PropertyDescriptorWrapper;
                    if (pdw != null)
                    {
                        object propertyOwner = pdw.Owner;

                        using (Design.PresentationValueParametersForm form =
                                    new Design.PresentationValueParametersForm(valueParameters,
                                                             ((CustomTypeDescriptorWrapper)context.Instance).Unwrap,
                                                             (IScriptModuleClient)propertyOwner))
                        {
                            // Only OK replaces the grid value with the form's Result; any other
                            // result returns the original value.
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                return form.Result;
                            }
                        }
                    }
                }
            }

            return value;
        }

        #endregion
    }
}
