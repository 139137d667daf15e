/*
 * Declares the style enumerations for gradients, fonts, text decoration and alignment, borders and
 * background image repeat. Every enum except BorderSegmentEnum tags each member with an
 * LDisplayName key string. None of them assigns explicit values, so each member's integer is its
 * position counted from 0. The member declared first is therefore the value of an unset field, and
 * that is not always the member named None.
 */
using System;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    /// <summary>
    /// Enumerates possible repeat GradientTypesEnums
    /// </summary>
    public enum GradientTypesEnum
    {
        /// <summary>
        /// None is 0, so default(GradientTypesEnum) means no gradient; the other seven members
        /// follow as 1 to 7.
        /// </summary>
        [LDisplayName("StyleBackgroundGradientTypeNone")]             None,
        [LDisplayName("StyleBackgroundGradientTypeLeftRight")]        LeftRight,
        [LDisplayName("StyleBackgroundGradientTypeTopBottom")]        TopBottom,
        [LDisplayName("StyleBackgroundGradientTypeCenter")]           Center,
        [LDisplayName("StyleBackgroundGradientTypeDiagonalLeft")]     DiagonalLeft,
        [LDisplayName("StyleBackgroundGradientTypeDiagonalRight")]    DiagonalRight,
        [LDisplayName("StyleBackgroundGradientTypeHorizontalCenter")] HorizontalCenter,
        [LDisplayName("StyleBackgroundGradientTypeVerticalCenter")]   VerticalCenter,
    }

    /// <summary>
    /// Enumerates possible these of font styles
    /// </summary>
    public enum FontStyleEnum
    {
        /// <summary>
        /// Normal is 0 and Italic is 1.
        /// </summary>
        [LDisplayName("StyleFontStyleNormal")]Normal,
        [LDisplayName("StyleFontStyleItalic")]Italic,
    }

    /// <summary>
    /// Enumerates possible these of font weights
    /// </summary>
    public enum FontWeightEnum
    {
        /// <summary>
        /// The weights are ordinal positions, not numeric weights such as 400: Lighter is 0, Normal
        /// 4, Bold 7 and Bolder 10. The integer only orders them, and default(FontWeightEnum) is
        /// Lighter, not Normal.
        /// </summary>
        [LDisplayName("StyleFontWeightLighter")]   Lighter,
        [LDisplayName("StyleFontWeightThin")]      Thin,
        [LDisplayName("StyleFontWeightExtraLight")]ExtraLight,
        [LDisplayName("StyleFontWeightLight")]     Light,
        [LDisplayName("StyleFontWeightNormal")]    Normal,
        [LDisplayName("StyleFontWeightMedium")]    Medium,
        [LDisplayName("StyleFontWeightSemiBold")]  SemiBold,
        [LDisplayName("StyleFontWeightBold")]      Bold,
        [LDisplayName("StyleFontWeightExtraBold")] ExtraBold,
        [LDisplayName("StyleFontWeightHeavy")]     Heavy,
        [LDisplayName("StyleFontWeightBolder")]    Bolder,
    }

    /// <summary>
    /// Enumerates possible text decoration these
    /// </summary>
    public enum TextDecorationEnum
    {
        /// <summary>
        /// None is declared last, at 3, so default(TextDecorationEnum) is Underline (0); a field
        /// left unset gets Underline rather than None.
        /// </summary>
        [LDisplayName("StyleTextDecorationLineUnderline")] Underline,
        [LDisplayName("StyleTextDecorationLineOverline")]  Overline,
        [LDisplayName("StyleTextDecorationLineThrough")]   LineThrough,
        [LDisplayName("StyleTextDecorationLineNone")]      None,
    }

    /// <summary>
    /// Enumerates possible border styles for item
    /// </summary>
    public enum ReportBorderStyleEnum
    {
        /// <summary>
        /// None is 0 and the default. WindowInset (8) sits between Inset (7) and Outset, which puts
        /// Outset at 9.
        /// </summary>
        [LDisplayName("StyleBorderStyleNone")]             None,
        [LDisplayName("StyleBorderStyleSolid")]            Solid,
        [LDisplayName("StyleBorderStyleDotted")]           Dotted,
        [LDisplayName("StyleBorderStyleDashed")]           Dashed,
        [LDisplayName("StyleBorderStyleDouble")]           Double,
        [LDisplayName("StyleBorderStyleGroove")]           Groove,
        [LDisplayName("StyleBorderStyleRidge")]            Ridge,
        [LDisplayName("StyleBorderStyleInset")]            Inset,
        [LDisplayName("StyleBorderStyleWindowInset")]      WindowInset,
        [LDisplayName("StyleBorderStyleOutset")]           Outset,
    }

    /// <summary>
    /// Enumerates possible text align types
    /// </summary>
    public enum TextAlignEnum
    {
        /// <summary>
        /// General is declared last, at 3, so the default value 0 is Left.
        /// </summary>
        [LDisplayName("StyleTextAlignLeft")]    Left,
        [LDisplayName("StyleTextAlignCenter")]  Center,
        [LDisplayName("StyleTextAlignRight")]   Right,
        [LDisplayName("StyleTextAlignGeneral")] General,
    }

    /// <summary>
    /// Enumerates possible text align vertical types
    /// </summary>
    public enum TextVerticalAlignEnum
    {
        /// <summary>
        /// Top is 0 and the default, Middle is 1 and Bottom is 2.
        /// </summary>
        [LDisplayName("StyleTextVerticalAlignTop")]     Top,
        [LDisplayName("StyleTextVerticalAlignMiddle")]  Middle,
        [LDisplayName("StyleTextVerticalAlignBottom")]  Bottom,
    }
    
    /// <summary>
    /// Enumerates possible border segments
    /// </summary>
    public enum BorderSegmentEnum
    {
        /// <summary>
        /// These members carry no LDisplayName keys. Default is 0, Top 1, Left 2, Bottom 3 and
        /// Right 4, which puts NumSegments at 5, the length an array indexed by this enum needs.
        /// Any new segment must go above NumSegments to keep that count right.
        /// </summary>
        Default,
        Top,
        Left,
        Bottom,
        Right,
        /// <summary>
        /// The number of segments above.
        /// </summary>
        NumSegments
    }

    /// <summary>
    /// Enumerates possible background image repeat types
    /// </summary>
    public enum BackgroundImageRepeatEnum
    {
        /// <summary>
        /// Repeat is 0 and therefore the default; RepeatY is the last member, at 3.
        /// </summary>
        [LDisplayName("StyleBackgroundImageRepeat")]  Repeat,
        [LDisplayName("StyleBackgroundImageNoRepeat")]NoRepeat,
        [LDisplayName("StyleBackgroundImageRepeatX")] RepeatX,
        [LDisplayName("StyleBackgroundImageRepeatY")] RepeatY,
    }
}
