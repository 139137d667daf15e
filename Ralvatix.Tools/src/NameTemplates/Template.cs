/*
 * Defines two enums for name templates: where a template is visible, and what kind of replacement
 * it makes. Each member carries an LDisplayName attribute.
 */
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.NameTemplates
{
    /// <summary>
    /// Указывает тип области видимости шаблона
    /// </summary>
    public enum TemplateVisibilityType
    {
        [LDisplayName("TemplateVisibilityType_Project")]
        Project,
        [LDisplayName("TemplateVisibilityType_Global")]
        Global
    }

    /// <summary>
    /// Members take implicit values 0, 1 and 2 in declaration order.
    /// </summary>
    public enum ReplacementType
    {
        [LDisplayName("ReplacementType_Numbers")]
        Numbers,
        [LDisplayName("ReplacementType_Letters")]
        Letters,
        [LDisplayName("ReplacementType_Strings")]
        Strings,
    }
}
