/*
 * Shows the templates array in the property grid as one fixed localized label, whatever value or
 * destination type is asked for.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.Tools.Scripting.Resources;

namespace Ralvatix.Tools.Scripting.ScriptEditorSettings.TemplateEditor
{
    internal class UserTemplatesArrayConverter : CollectionConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return Strings.Templates;
        }
    }
}
