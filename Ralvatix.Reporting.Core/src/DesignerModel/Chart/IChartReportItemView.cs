/*
 * Declares the chart view contract and the enumerations that chart settings use. The view exposes
 * four settable properties, each paired with a PropertyChangedEventHandler event, and six setters
 * for title and legend that have no matching events. Series groupings, category groupings and
 * chart series are edited by position through Add, Remove and Replace methods, and each of those
 * lists has its own Added, Removed and Changed events. RefreshChartData takes no arguments. Enum
 * members without explicit values number from 0 in declaration order, so inserting or reordering a
 * member changes the underlying integer of every member after it.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// Represents a view of the chart report item
    /// </summary>
    public interface IChartReportItemView : IDataRegionView, IReportItemView, IReportWidgetView, IModelItemView
    {
        event PropertyChangedEventHandler ChartTypeChanged;
        event PropertyChangedEventHandler ChartSubtypeChanged;
        event PropertyChangedEventHandler PointWidthChanged;
        event PropertyChangedEventHandler PaletteChanged;

        /// <summary>
        /// ChartType and ChartSubtype are independent properties here: the interface does not tie a
        /// subtype to a type, so it does not stop a value such as Candlestick from being paired
        /// with Pie.
        /// </summary>
        ChartType ChartType { get; set; }
        ChartSubType ChartSubtype { get; set; }
        /// <summary>
        /// PointWidth is a plain int, and the interface states no range for it.
        /// </summary>
        int PointWidth { get; set; }
        ChartPalette Palette { get; set; }

        /// <summary>
        /// These six setters return nothing and have no paired events, unlike the four properties
        /// above, so a listener cannot observe title or legend changes through this interface.
        /// </summary>
        void SetTitleCaption(string titleCaption);
        void SetTitlePosition(TitlePosition titlePosition);
        void SetLegendVisible(bool isLegendVisible);
        void SetLegendPosition(LegendPosition position);
        void SetLegendLayout(LegendLayout layout);
        void SetLegendInsidePlotArea(bool insidePlotArea);

        /// <summary>
        /// Each grouping event is typed by its grouping class through DataGroupingEventArgs, so
        /// series and category handlers take different argument types even though both lists are
        /// edited the same way.
        /// </summary>
        event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingAdded;
        event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingRemoved;
        event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingChanged;
        event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingAdded;
        event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingRemoved;
        event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingChanged;
        event EventHandler<ChartSeriesEventArgs> ChartSeriesAdded;
        event EventHandler<ChartSeriesEventArgs> ChartSeriesRemoved;
        event EventHandler<ChartSeriesEventArgs> ChartSeriesChanged;
        /// <summary>
        /// DataValueChanged has no matching setter method in this interface.
        /// </summary>
        event EventHandler<DataValueEventArgs> DataValueChanged;

        /// <summary>
        /// Add, Remove and Replace each address the entry by orderIdx; Remove takes no grouping
        /// object, so entries are identified only by their position.
        /// </summary>
        void AddSeriesGrouping(int orderIdx, SeriesGrouping grouping);
        void RemoveSeriesGrouping(int orderIdx);
        void ReplaceSeriesGrouping(int orderIdx, SeriesGrouping grouping);
        /// <summary>
        /// The category methods use the plural Categories while their events use Category; apart
        /// from that, their signatures mirror the series grouping methods.
        /// </summary>
        void AddCategoriesGrouping(int orderIdx, CategoryGrouping grouping);
        void RemoveCategoriesGrouping(int orderIdx);
        void ReplaceCategoriesGrouping(int orderIdx, CategoryGrouping grouping);
        /// <summary>
        /// Chart series follow the same position-based pattern, with ChartSeriesEventArgs carried
        /// on their events.
        /// </summary>
        void AddChartSeries(int orderIdx, ChartSeries series);
        void RemoveChartSeries(int orderIdx);
        void ReplaceChartSeries(int orderIdx, ChartSeries series);
        /// <summary>
        /// RefreshChartData takes no arguments, so the call itself cannot say which part of the
        /// chart changed.
        /// </summary>
        void RefreshChartData();
    }

    /// <summary>
    /// Enumerates possible chart's title positins
    /// </summary>
    public enum TitlePosition
    {
        [LDisplayName("TitlePositionCenter")]  Center,     //  Center (0),
        [LDisplayName("TitlePositionNear")]    Near,       //  Near (1)
        [LDisplayName("TitlePositionFar")]     Far,        //  Far (2)
    }

    /// <summary>
    /// Enumerates possible chart types
    /// </summary>
    public enum ChartType
    {
        [LDisplayName("ChartTypeColumn")]   Column,
        [LDisplayName("ChartTypeBar")]      Bar,
        [LDisplayName("ChartTypeLine")]     Line,
        [LDisplayName("ChartTypePie")]      Pie,
        [LDisplayName("ChartTypeScatter")]  Scatter,
        [LDisplayName("ChartTypeBubble")]   Bubble,
        [LDisplayName("ChartTypeArea")]     Area,
        [LDisplayName("ChartTypeDoughnut")] Doughnut,
        /// <summary>
        /// Stock is 8. Browsable(false) hides it from browsing surfaces that honour that attribute,
        /// such as property grids, but it remains a valid value.
        /// </summary>
        [LDisplayName("ChartTypeStock"), Browsable(false)] Stock,
    }

    /// <summary>
    /// Enumerates possible chart's subtypes
    /// </summary>
    public enum ChartSubType
    {
        /// <summary>
        /// Plain is 0, so default(ChartSubType) is Plain. The last three members are HighLowClose
        /// (7), OpenHighLowClose (8) and Candlestick (9).
        /// </summary>
        [LDisplayName("ChartSubTypePlain")]           Plain,
        [LDisplayName("ChartSubTypeStacked")]         Stacked,
        [LDisplayName("ChartSubTypePercentStacked")]  PercentStacked,
        [LDisplayName("ChartSubTypeSmooth")]          Smooth,
        [LDisplayName("ChartSubTypeExploded")]        Exploded,
        [LDisplayName("ChartSubTypeLine")]            Line,
        [LDisplayName("ChartSubTypeSmoothLine")]      SmoothLine,
        [LDisplayName("ChartSubTypeHighLowClose")]    HighLowClose,
        [LDisplayName("ChartSubTypeOpenHighLowClose")]OpenHighLowClose,
        [LDisplayName("ChartSubTypeCandlestick")]     Candlestick,
    }

    /// <summary>
    /// Enumerates possible chart palettes
    /// </summary>
    public enum ChartPalette
    {
        /// <summary>
        /// Default is 0, which is also the value an unset ChartPalette field holds.
        /// </summary>
        [LDisplayName("ChartPaletteDefault")]         Default,
        [LDisplayName("ChartPaletteEarthTones")]      EarthTones,
        [LDisplayName("ChartPaletteExcel")]           Excel,
        [LDisplayName("ChartPaletteGrayScale")]       GrayScale,
        [LDisplayName("ChartPaletteLight")]           Light,
        [LDisplayName("ChartPalettePastel")]          Pastel,
        [LDisplayName("ChartPaletteSemiTransparent")] SemiTransparent,
    }

    /// <summary>
    /// Enumerates possible chart legend positions
    /// </summary>
    public enum LegendPosition
    {
        /// <summary>
        /// The values are explicit and do not follow the sides in order: the right side takes 0, 7
        /// and 8, and the left side takes 4 to 6. A new member must take a fresh number rather than
        /// rely on its position. RightTop, at 0, is the default.
        /// </summary>
        [LDisplayName("LegendPositionRightTop")]    RightTop = 0,
        [LDisplayName("LegendPositionTopLeft")]     TopLeft = 1,
        [LDisplayName("LegendPositionTopCenter")]   TopCenter = 2,
        [LDisplayName("LegendPositionTopRight")]    TopRight = 3,
        [LDisplayName("LegendPositionLeftTop")]     LeftTop = 4,
        [LDisplayName("LegendPositionLeftCenter")]  LeftCenter = 5,
        [LDisplayName("LegendPositionLeftBottom")]  LeftBottom = 6,
        [LDisplayName("LegendPositionRightCenter")] RightCenter = 7,
        [LDisplayName("LegendPositionRightBottom")] RightBottom = 8,
        [LDisplayName("LegendPositionBottomRight")] BottomRight = 9,
        [LDisplayName("LegendPositionBottomCenter")]BottomCenter = 10,
        [LDisplayName("LegendPositionBottomLeft")]  BottomLeft = 11,
    }

    /// <summary>
    /// Enumerates possible chart legend layouts
    /// </summary>
    public enum LegendLayout
    {
        /// <summary>
        /// Column is 0 and therefore the default; Table is 2.
        /// </summary>
        [LDisplayName("ChartLegendLayoutColumn")]Column,
        [LDisplayName("ChartLegendLayoutRow")]   Row,
        [LDisplayName("ChartLegendTable")]       Table,
    }

    /// <summary>
    /// Enumerates possible chart ticks' marks
    /// </summary>
    public enum TickMarks
    {
        /// <summary>
        /// None is 0, so an unset TickMarks value means no tick marks.
        /// </summary>
        [LDisplayName("ChartTickMarksNone")]   None,
        [LDisplayName("ChartTickMarksInside")] Inside,
        [LDisplayName("ChartTickMarksOutside")]Outside,
        [LDisplayName("ChartTickMarksCross")]  Cross,
    }

    /// <summary>
    /// Enumerates possible chart data label positions
    /// </summary>
    public enum DataLabelPosition
    {
        /// <summary>
        /// The ten members run from Auto (0) to BottomLeft (9), so an unset value is Auto.
        /// </summary>
        [LDisplayName("DataLabelPositionAuto")]       Auto,
        [LDisplayName("DataLabelPositionTop")]        Top,
        [LDisplayName("DataLabelPositionTopLeft")]    TopLeft,
        [LDisplayName("DataLabelPositionTopRight")]   TopRight,
        [LDisplayName("DataLabelPositionLeft")]       Left,
        [LDisplayName("DataLabelPositionCenter")]     Center,
        [LDisplayName("DataLabelPositionRight")]      Right,
        [LDisplayName("DataLabelPositionBottomRight")]BottomRight,
        [LDisplayName("DataLabelPositionBottom")]     Bottom,
        [LDisplayName("DataLabelPositionBottomLeft")] BottomLeft,
    }
    
    /// <summary>
    /// Enumerates possible chart elements output's types
    /// </summary>
    public enum ChartElementOutput
    {
        /// <summary>
        /// Output is 0 and NoOutput is 1.
        /// </summary>
        [LDisplayName("ChartElementOutputOutput")]  Output,
        [LDisplayName("ChartElementOutputNoOutput")]NoOutput,
    }
    /// <summary>
    /// Enumerates possible data point's data elements output's types
    /// </summary>
    public enum DataPointDataElementOutput
    {
        /// <summary>
        /// This enum uses the same names and numbers as ChartElementOutput but has no LDisplayName
        /// keys, so an integer cast between the two maps Output to Output and NoOutput to NoOutput.
        /// </summary>
        Output =0,                //  Output (0),
        NoOutput = 1,        //  NoOutput (1)
    }

    /// <summary>
    /// Enumerates possible chart data point marker types
    /// </summary>
    public enum MarkerType
    {
        /// <summary>
        /// Auto is declared last, at 6, so default(MarkerType) is None and not Auto.
        /// </summary>
        [LDisplayName("ChartDataPointMarkerTypeNone")]    None,     //  None (0),
        [LDisplayName("ChartDataPointMarkerTypeSquare")]  Square,     //  Square (1),
        [LDisplayName("ChartDataPointMarkerTypeCircle")]  Circle,     //  Circle (2),
        [LDisplayName("ChartDataPointMarkerTypeDiamond")] Diamond,     //  Diamond (3),
        [LDisplayName("ChartDataPointMarkerTypeTriangle")]Triangle,     //  Triangle (4),
        [LDisplayName("ChartDataPointMarkerTypeCross")]   Cross,     //  Cross (5),
        [LDisplayName("ChartDataPointMarkerTypeAuto")]    Auto,     //  Auto (6)
    }

    /// <summary>
    /// Enumerates possible plot types
    /// </summary>
    public enum PlotType
    {
        /// <summary>
        /// Both values are explicit, and neither member carries an LDisplayName key.
        /// </summary>
        Auto = 0,            //  Auto (0),
        Line = 1             //  Line (1)
    }

    /// <summary>
    /// Enumerates possible three dimension projection modes
    /// </summary>
    public enum ThreeDProjectionMode
    {
        [LDisplayName("ChartThreeDProjectionModePerspective")]  Perspective,  //Perspective (0),
        [LDisplayName("ChartThreeDProjectionModeOrthographic")] Orthographic, //Orthographic (1)
    }
    
    /// <summary>
    /// Enumerates possible three dimension shading types
    /// </summary>
    public enum ThreeDShadingType
    {
        /// <summary>
        /// None is 0, so an unset shading value is None.
        /// </summary>
        [LDisplayName("ChartThreeDShadingTypeNone")]   None, //  None (0),
        [LDisplayName("ChartThreeDShadingTypeSimple")] Simple, //  Simple (1),
        [LDisplayName("ChartThreeDShadingTypeReal")]   Real //  Real (2)
    }
    
    /// <summary>
    /// Enumerates possible three dimension drawing style types
    /// </summary>
    public enum ChartThreeDDrawingStyle
    {
        [LDisplayName("ChartThreeDDrawingStyleCube")]    Cube, // Cube - 0,
        [LDisplayName("ChartThreeDDrawingStyleCylinder")]Cylinder // Cylinder - 1
    }
}
