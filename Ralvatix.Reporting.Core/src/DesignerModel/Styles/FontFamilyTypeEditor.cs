/*
 * Adds a FontViewerControl to the font family expression editor as its only extension control.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using System.Collections.Generic;
    using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;

    /// <summary>
    /// Represents TypeEditor for FontFamily property for report item.
    /// </summary>
    internal class FontFamilyTypeEditor : ExpressionTypeEditor
    {
        /// <summary>
        /// Builds a new list on every call, with capacity for exactly its one entry.
        /// </summary>
        protected override IList<IEditorExtensionControl> GetExtentionControls()
        {
            return new List<IEditorExtensionControl>(1)
                       {
                           new FontViewerControl()
                       };
        }
    }
}
