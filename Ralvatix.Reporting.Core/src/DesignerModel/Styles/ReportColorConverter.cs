/*
 * Converts report colors between ReportColor values and property-grid text, and supplies a grid
 * editor that opens a color dialog and paints a swatch. The converter trims incoming text. Empty
 * text becomes ReportColor.Empty, text starting with '=' is kept as an expression, and anything
 * else is parsed by ReportColor.RdfStringToColor. Conversion back to text reverses these cases.
 * The editor adds a color-selection control and one named editor, EditColor, to the expression
 * editor base, and wraps string results from that base back into ReportColor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
using Ralvatix.Tools.UIBlocks.ColorCustomize;
using Ralvatix.Tools.Colors;


namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    internal class ReportColorConverter : DesignerModel.Utils.StringListConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A ReportColor passes through unchanged, and non-string values fall to the base
            // converter.
            if (value is ReportColor)
            {
                return value;
            }

            if (!(value is string))
            {
                return base.ConvertFrom(context, culture, value);
            }

            var text = ((string)value).Trim();
            // Whitespace-only input counts as empty: "   " trims to "" and yields
            // ReportColor.Empty.
            if (text == string.Empty)
            {
                return ReportColor.Empty;
            }

            // A leading '=' marks an expression, so "=x" is stored as expression text and is never
            // parsed as a color.
            if (text[0] == '=')
            {
                return new ReportColor(text);
            }

            return new ReportColor(ReportColor.RdfStringToColor(text));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(ReportColor) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException();
            }

            // Only ReportColor-to-string is handled here; every other pairing goes to the base
            // converter.
            if (destinationType != typeof(string) || !(value is ReportColor))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            var color = (ReportColor)value;
            // Expression colors display as their expression text.
            if (!color.IsColorRgb)
            {
                return color.ColorExpression;
            }

            // Empty colors display as "", which ConvertFrom maps back to ReportColor.Empty.
            if (color.Equals(ReportColor.Empty) || color.ColorRgb.IsEmpty)
            {
                return string.Empty;
            }

            return ReportColor.ColorToRdfString(color.ColorRgb);
        }
    }

    public class ReportColorTypeEditor : DesignerModel.Utils.ExpressionTypeEditor
    {
        /// <summary>
        /// Built on the first read of Editors and reused afterwards.
        /// </summary>
        private IDictionary<string, EditValueDelegate> m_editor;

        protected override IList<ExpressionEditor.IEditorExtensionControl> GetExtentionControls()
        {
            return new List<ExpressionEditor.IEditorExtensionControl> { new ReportColorSelectionControl() };
        }

        protected override IDictionary<string, EditValueDelegate> Editors
        {
            get
            {
                if (m_editor == null)
                {
                    m_editor = new Dictionary<string, EditValueDelegate>();
                    // The single entry maps a resource label to EditColor.
                    m_editor.Add(Resources.Strings.StyleSelectColor, EditColor);
                }
                return m_editor;
            }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Text typed in the expression editor comes back as a string, so it is wrapped in a
            // ReportColor to keep the property's type.
            var result = base.EditValue(context, provider, value);
            var str = result as string;
            if (str != null)
            {
                result = new ReportColor(str);
            }
            return result;
        }

        private static object EditColor(object value, ITypeDescriptorContext context, TypeConverter converter)
        {
            ReportColor color;
            if (value is ReportColor)
            {
                color = (ReportColor)value;
            }
            else
            {
                var str = value as string;
                // A value that is neither a ReportColor nor a string is returned as is, and no
                // dialog opens.
                if (str == null)
                {
                    return value;
                }
                color = new ReportColor(str);
            }

            using (var dialog = new ColorCustomizeDialog())
            {
                // The dialog starts from the current RGB color. Cancel returns the original color,
                // so the property stays unchanged.
                var temp = new ColorX(color.ColorRgb);
                dialog.ColorX = temp;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return new ReportColor(dialog.ColorX.Color);
                }
                return color;
            }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value is ReportColor)
            {
                var color = (ReportColor)e.Value;
                // Expression colors have no RGB value to show, so they paint with Color.Empty.
                var value = Color.Empty;
                if (color.IsColorRgb)
                {
                    value = color.ColorRgb;
                }

                var brush = new SolidBrush(value);
                e.Graphics.FillRectangle(brush, e.Bounds);
                brush.Dispose();
            }
            else
            {
                base.PaintValue(e);
            }
        }
    }
}
