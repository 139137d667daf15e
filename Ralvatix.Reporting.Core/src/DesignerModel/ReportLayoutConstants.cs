/*
 * Holds fixed defaults and limits for page, margin, grid, section, item, border, padding, line
 * height, column spacing and font sizes, plus default colors and style values. All of them are
 * static readonly fields set once, in declaration order, and a few are computed from fields
 * declared earlier. Style defaults are stored as enum member names obtained with ToString, not as
 * the enum values themselves.
 */
using System;

using Ralvatix.Reporting.Core.DesignerModel.Styles;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    public static class ReportLayoutConstants
    {
        /// <summary>
        /// A shared zero-length Dimension.
        /// </summary>
        public static readonly Dimension ZeroDimension = new Dimension(0);

        //Constant values used for snap-to-grid in designer.
        public static readonly Dimension GridDimensionDefault = new Dimension(0.25, DimensionUnit.Cm);
        /// <summary>
        /// Grid spacing ranges from 0.025 inch to 2 inches, and the 0.25 cm default is about 0.098
        /// inch, which is inside that range.
        /// </summary>
        public static readonly Dimension GridDimensionMax = new Dimension(2, DimensionUnit.Inch);
        public static readonly Dimension GridDimensionMin = new Dimension(0.025, DimensionUnit.Inch); //0.025 inch

        public static readonly Dimension PageHeightDefault = new Dimension(29.7, DimensionUnit.Cm); //29.7 cm - A4 portrait
        public static readonly Dimension PageHeightMin = new Dimension(10);
        public static readonly Dimension PageHeightMax = new Dimension(1189, DimensionUnit.Mm); //1189 mm
        public static readonly Dimension PageWidthDefault = new Dimension(21, DimensionUnit.Cm); //21cm - A4 portrait
        public static readonly Dimension PageWidthMin = new Dimension(10);
        public static readonly Dimension PageWidthMax = new Dimension(841, DimensionUnit.Mm); //841mm

        public static readonly Dimension ItemWidthMin = new Dimension(10);
        public static readonly Dimension ItemHeightMin = new Dimension(10);

        /// <summary>
        /// With 2.5 cm on each side, the default 21 cm by 29.7 cm page leaves 16 cm by 24.7 cm
        /// inside the margins.
        /// </summary>
        public static readonly Dimension TopMarginDefault = new Dimension(2.5, DimensionUnit.Cm);
        public static readonly Dimension BottomMarginDefault = new Dimension(2.5, DimensionUnit.Cm);
        public static readonly Dimension LeftMarginDefault = new Dimension(2.5, DimensionUnit.Cm);
        public static readonly Dimension RightMarginDefault = new Dimension(2.5, DimensionUnit.Cm);
        /// <summary>
        /// The 1 cm default spacing is well below the 10 inch maximum.
        /// </summary>
        public static readonly Dimension ColumnSpacingDefault = new Dimension(1, DimensionUnit.Cm);
        public static readonly Dimension ColumnSpacingMin = new Dimension(10);
        public static readonly Dimension ColumnSpacingMax = new Dimension(10, DimensionUnit.Inch); // 10in;

        public static readonly Dimension SectionHeightMin = new Dimension(4);
        public static readonly Dimension SectionHeightMax = new Dimension(1414, DimensionUnit.Mm); //1414mm
        public static readonly Dimension SectionWidthMin = new Dimension(4);
        public static readonly Dimension SectionWidthMax = new Dimension(1000, DimensionUnit.Mm); //1000mm

        //Default dimensions for various elemets in rdl editor.
        public static readonly Dimension BodyHeightDefault = new Dimension(15, DimensionUnit.Cm);
        public static readonly Dimension PageHeaderHeightDefault = new Dimension(0.75, DimensionUnit.Cm);

        //Default dimensions for various types of report items
        public static readonly Dimension DefaultTextBoxWidth = new Dimension(1, DimensionUnit.Inch);
        public static readonly Dimension DefaultTextBoxHeight = new Dimension(0.25, DimensionUnit.Inch);
        /// <summary>
        /// Static initializers run in textual order, so DefaultTextBoxWidth and
        /// DefaultTextBoxHeight must stay above these lines. The table defaults come out at 3
        /// inches by 0.75 inch.
        /// </summary>
        public static readonly Dimension DefaultTableWidth = 3 * DefaultTextBoxWidth;
        public static readonly Dimension DefaultTableHeight = 3 * DefaultTextBoxHeight;
        /// <summary>
        /// Each default table row is as tall as a default text box, 0.25 inch.
        /// </summary>
        public static readonly Dimension DefaultTableRowHeight = DefaultTextBoxHeight;
        public static readonly Dimension DefaultTableColWidth = new Dimension(1.76367, DimensionUnit.Cm);

        /// <summary>
        /// Equal to Int32.MaxValue, so a check against this limit rejects no int value.
        /// </summary>
        public static readonly int MaxAutoRefreshRate = Int32.MaxValue;

        public static readonly ReportColor DefaultBorderColor = new ReportColor(System.Drawing.Color.Black);
        public static readonly ReportColor DefaultBackgroundColor = new ReportColor(System.Drawing.Color.White);
        /// <summary>
        /// Uses ReportColor.Empty rather than a concrete color.
        /// </summary>
        public static readonly ReportColor DefaultEmptyColor = ReportColor.Empty;
        public static readonly ReportColor DefaultTextColor = new ReportColor(System.Drawing.Color.Black);
        public static readonly ReportColor DefaultBackgroundGradientEndColor = new ReportColor(System.Drawing.Color.White);
        public static readonly ReportBorderStyleEnum DefaultBorderStyle = ReportBorderStyleEnum.None;
        /// <summary>
        /// The 1 pt default border width is inside the 0.25 pt to 20 pt range.
        /// </summary>
        public static readonly Dimension DefaultBorderWidth = new Dimension(1, DimensionUnit.Point);
        public static readonly Dimension MaxBorderWidth = new Dimension(20, DimensionUnit.Point);
        public static readonly Dimension MinBorderWidth = new Dimension(0.25, DimensionUnit.Point);

        public static readonly Dimension MaxPaddingSize = new Dimension(1000, DimensionUnit.Point); //1000pt
        public static readonly Dimension MaxLineHeight = new Dimension(1000, DimensionUnit.Point);
        public static readonly Dimension MinLineHeight = new Dimension(1, DimensionUnit.Point); //1pt

        public static readonly Dimension MaxColumnSpacing = new Dimension(1000, DimensionUnit.Point);
        public static readonly Dimension MinColumnSpacing = new Dimension(10, DimensionUnit.Point); // 10pt

        public static readonly int ColumnsDefault = 1;

        /// <summary>
        /// These hold enum member names as text, for example "General", "None" and "Top".
        /// </summary>
        public static readonly string DefaultTextAlign = TextAlignEnum.General.ToString();
        public static readonly string DefaultTextDecoration = TextDecorationEnum.None.ToString();
        public static readonly string DefaultTextVerticalAlign = TextVerticalAlignEnum.Top.ToString();

        public static readonly string DefaultBackgroundGradientType = GradientTypesEnum.None.ToString();
        public static readonly string DefaultLineHeight = GradientTypesEnum.None.ToString();

        public static readonly string DefaultFontStyle = FontStyleEnum.Normal.ToString();
        public static readonly string DefaultFontFamily = "Arial";
        /// <summary>
        /// The 10 pt default font size is inside the 1 pt to 200 pt range.
        /// </summary>
        public static readonly Dimension DefaultFontSize = new Dimension(10, DimensionUnit.Point); //10pt
        public static readonly string DefaultFontWeight = FontWeightEnum.Normal.ToString();
        public static readonly Dimension MinFontSize = new Dimension(1, DimensionUnit.Point); //1pt
        public static readonly Dimension MaxFontSize = new Dimension(200, DimensionUnit.Point); //200pt


        /// <summary>
        /// Holds the text "Repeat", the name of the BackgroundImageRepeatEnum member.
        /// </summary>
        public static readonly string ConstDefaultBackgroundImageRepeat = BackgroundImageRepeatEnum.Repeat.ToString();
    }
}
