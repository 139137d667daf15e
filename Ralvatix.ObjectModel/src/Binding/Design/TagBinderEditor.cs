namespace Ralvatix.ObjectModel.Binding.Design
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Windows.Forms;

    using Ralvatix.ObjectModel.TagManaging;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.PropertyGridCustomize;

    /// <summary>
    /// Represents the tag binder editor.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
        Justification = "Acceptable.")]
    public class TagBinderEditor : LocatorEditor
    {
        /// <summary>
        /// Edits the tag.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        /// <returns>The tag if edited otherwise null.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The cast throws if the property owner is not a TagDescriptor. A null owner returns
            // null instead of the incoming value.
            TagDescriptor tagDescriptor = (TagDescriptor)TypeDescriptorContextHelpers.GetPropertyOwner(context);
            if (tagDescriptor == null)
            {
                return null;
            }

            using (TagBinderEditorForm editorForm = new TagBinderEditorForm(tagDescriptor))
            {
                // When the dialog ends with anything but OK, the original value is returned
                // unchanged.
                DialogResult dialogResult = editorForm.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    value = editorForm.TagBinder;
                }
            }

            return value;
        }

        /// <summary>
        /// Gets edit style.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>Edit style.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
            => UITypeEditorEditStyle.Modal;

        /// <summary>
        /// Gets locator state.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="context">The context.</param>
        /// <returns>The locator state.</returns>
        protected override LocatorState GetLocatorState(object value, object context)
        {
            // A missing binder or a binder without a locator both report None.
            if (value == null)
            {
                return LocatorState.None;
            }

            // The value must be a TagBinder; any other type throws here.
            Locator locator = ((TagBinder)value).Locator;
            if (locator == null)
            {
                return LocatorState.None;
            }

            if (locator.CheckValid(context))
            {
                return LocatorState.Ok;
            }

            return LocatorState.Failed;
        }
    }
}
