/*
 * Provides a modal property-grid editor for presentation locators. It opens a project element
 * picker that allows a single Presentation, preselects the item the current locator finds, and
 * builds a new locator for the chosen item when the user confirms; if the dialog is cancelled, the
 * incoming value comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding.Design
{
    /// <summary>
    /// Редактор <see cref="PresentationLocator">локаторов</see> для абсолютного автомата (отображения).
    /// </summary>
    public class AbsolutePresentationLocatorEditor : LocatorEditor
    {
        /// <summary>
        /// Переопределяет метод <see cref="UITypeEditor.EditValue(ITypeDescriptorContext,IServiceProvider,object)"/>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A value of any other type throws on this cast; null is accepted and only means
            // nothing is preselected.
            PresentationLocator loc = (PresentationLocator)value;   // Существующий локатор
            using (PeekProjectElementForm form = new PeekProjectElementForm())
            {
                form.Text = Strings.SelectPresentations;
                form.CurrentPeekStyle = PeekStyle.PeekFromProject;
                form.TypeToSelect = typeof(Presentation);
                form.IsMultySelect = false;
                if (loc != null)
                {
                    // The element found with a null context becomes the picker's initial
                    // selection.
                    form.SelectedItem = loc.Find(null);
                }
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The new locator gets a null context and the default PathType, matching the
                    // null context used in Find above; if the user does not press OK, loc keeps
                    // its incoming value.
                    loc = PresentationLocator.Create((IPresentation)form.SelectedItem, null, default(PathType));
                }
            }
            return loc;
        }

        /// <summary>
        /// Переопределяет метод <see cref="UITypeEditor.GetEditStyle(ITypeDescriptorContext)"/>
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
