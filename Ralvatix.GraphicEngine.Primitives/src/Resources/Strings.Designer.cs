namespace Ralvatix.GraphicEngine.Primitives.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан средством "StronglyTypedResourceBuilder"
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.GraphicEngine.Primitives.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActiveXControl {
            get {
                return ResourceManager.GetString("ActiveXControl", resourceCulture);
            }
        }
        
        internal static string ActiveXHost {
            get {
                return ResourceManager.GetString("ActiveXHost", resourceCulture);
            }
        }
        
        internal static string ActiveXHost_desc {
            get {
                return ResourceManager.GetString("ActiveXHost_desc", resourceCulture);
            }
        }
        
        internal static string ActiveXHost_tooltip {
            get {
                return ResourceManager.GetString("ActiveXHost_tooltip", resourceCulture);
            }
        }
        
        internal static string AddColumnHeader {
            get {
                return ResourceManager.GetString("AddColumnHeader", resourceCulture);
            }
        }
        
        internal static string AddRow {
            get {
                return ResourceManager.GetString("AddRow", resourceCulture);
            }
        }
        
        internal static string AddRowHeader {
            get {
                return ResourceManager.GetString("AddRowHeader", resourceCulture);
            }
        }
        
        internal static string AlgorithmSliderName {
            get {
                return ResourceManager.GetString("AlgorithmSliderName", resourceCulture);
            }
        }
        
        internal static string Arc {
            get {
                return ResourceManager.GetString("Arc", resourceCulture);
            }
        }
        
        internal static string ArgumentNotFound {
            get {
                return ResourceManager.GetString("ArgumentNotFound", resourceCulture);
            }
        }
        
        internal static string ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("ArgumentOutOfRange", resourceCulture);
            }
        }
        
        internal static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }
        
        internal static string AttributeType {
            get {
                return ResourceManager.GetString("AttributeType", resourceCulture);
            }
        }
        
        internal static string AxisStyle_Dual {
            get {
                return ResourceManager.GetString("AxisStyle_Dual", resourceCulture);
            }
        }
        
        internal static string AxisStyle_None {
            get {
                return ResourceManager.GetString("AxisStyle_None", resourceCulture);
            }
        }
        
        internal static string AxisStyle_SideA {
            get {
                return ResourceManager.GetString("AxisStyle_SideA", resourceCulture);
            }
        }
        
        internal static string AxisStyle_SideB {
            get {
                return ResourceManager.GetString("AxisStyle_SideB", resourceCulture);
            }
        }
        
        internal static string BigArc {
            get {
                return ResourceManager.GetString("BigArc", resourceCulture);
            }
        }
        
        internal static string BigArcEndTypeClosed {
            get {
                return ResourceManager.GetString("BigArcEndTypeClosed", resourceCulture);
            }
        }
        
        internal static string BigArcEndTypeOpen {
            get {
                return ResourceManager.GetString("BigArcEndTypeOpen", resourceCulture);
            }
        }
        
        internal static string CannotBeRelative {
            get {
                return ResourceManager.GetString("CannotBeRelative", resourceCulture);
            }
        }
        
        internal static string Constant {
            get {
                return ResourceManager.GetString("Constant", resourceCulture);
            }
        }
        
        internal static string DataSource {
            get {
                return ResourceManager.GetString("DataSource", resourceCulture);
            }
        }
        
        internal static string DataSource_description {
            get {
                return ResourceManager.GetString("DataSource_description", resourceCulture);
            }
        }
        
        internal static string DataSourceBindingError {
            get {
                return ResourceManager.GetString("DataSourceBindingError", resourceCulture);
            }
        }
        
        internal static string DataSourceRecordIndex {
            get {
                return ResourceManager.GetString("DataSourceRecordIndex", resourceCulture);
            }
        }
        
        internal static string DataSourceRecordIndex_description {
            get {
                return ResourceManager.GetString("DataSourceRecordIndex_description", resourceCulture);
            }
        }
        
        internal static string DataSourceRowCount {
            get {
                return ResourceManager.GetString("DataSourceRowCount", resourceCulture);
            }
        }
        
        internal static string DataSourceRowCount_description {
            get {
                return ResourceManager.GetString("DataSourceRowCount_description", resourceCulture);
            }
        }
        
        internal static string DataSourceRowsCount {
            get {
                return ResourceManager.GetString("DataSourceRowsCount", resourceCulture);
            }
        }
        
        internal static string DataSourceRowsCount_description {
            get {
                return ResourceManager.GetString("DataSourceRowsCount_description", resourceCulture);
            }
        }
        
        internal static string DataSourceStringCount {
            get {
                return ResourceManager.GetString("DataSourceStringCount", resourceCulture);
            }
        }
        
        internal static string DataSourceStringCount_description {
            get {
                return ResourceManager.GetString("DataSourceStringCount_description", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_empty {
            get {
                return ResourceManager.GetString("DateTimeFormats_empty", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format1 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format1", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format10 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format10", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format11 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format11", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format12 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format12", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format13 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format13", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format14 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format14", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format15 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format15", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format16 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format16", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format17 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format17", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format2 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format2", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format3 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format3", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format4 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format4", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format5 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format5", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format6 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format6", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format7 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format7", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format8 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format8", resourceCulture);
            }
        }
        
        internal static string DateTimeFormats_format9 {
            get {
                return ResourceManager.GetString("DateTimeFormats_format9", resourceCulture);
            }
        }
        
        internal static string Description_AppProgID {
            get {
                return ResourceManager.GetString("Description_AppProgID", resourceCulture);
            }
        }
        
        internal static string Description_Arc_BeginAngle {
            get {
                return ResourceManager.GetString("Description_Arc_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Description_Arc_EndAngle {
            get {
                return ResourceManager.GetString("Description_Arc_EndAngle", resourceCulture);
            }
        }
        
        internal static string Description_BigArc_ArcEndType {
            get {
                return ResourceManager.GetString("Description_BigArc_ArcEndType", resourceCulture);
            }
        }
        
        internal static string Description_BigArc_ArcWidthX {
            get {
                return ResourceManager.GetString("Description_BigArc_ArcWidthX", resourceCulture);
            }
        }
        
        internal static string Description_BigArc_ArcWidthY {
            get {
                return ResourceManager.GetString("Description_BigArc_ArcWidthY", resourceCulture);
            }
        }
        
        internal static string Description_BigArc_BeginAngle {
            get {
                return ResourceManager.GetString("Description_BigArc_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Description_BigArc_EndAngle {
            get {
                return ResourceManager.GetString("Description_BigArc_EndAngle", resourceCulture);
            }
        }
        
        internal static string Description_FillColor {
            get {
                return ResourceManager.GetString("Description_FillColor", resourceCulture);
            }
        }
        
        internal static string Description_FillDirectionInfo {
            get {
                return ResourceManager.GetString("Description_FillDirectionInfo", resourceCulture);
            }
        }
        
        internal static string Description_Image_FilePath {
            get {
                return ResourceManager.GetString("Description_Image_FilePath", resourceCulture);
            }
        }
        
        internal static string Description_Image_IsStretch {
            get {
                return ResourceManager.GetString("Description_Image_IsStretch", resourceCulture);
            }
        }
        
        internal static string Description_Image_PathType {
            get {
                return ResourceManager.GetString("Description_Image_PathType", resourceCulture);
            }
        }
        
        internal static string Description_Image_SaveMode {
            get {
                return ResourceManager.GetString("Description_Image_SaveMode", resourceCulture);
            }
        }
        
        internal static string Description_Image_Transparency {
            get {
                return ResourceManager.GetString("Description_Image_Transparency", resourceCulture);
            }
        }
        
        internal static string Description_Image_TransparentColor {
            get {
                return ResourceManager.GetString("Description_Image_TransparentColor", resourceCulture);
            }
        }
        
        internal static string Description_LineColor {
            get {
                return ResourceManager.GetString("Description_LineColor", resourceCulture);
            }
        }
        
        internal static string Description_LineStyle {
            get {
                return ResourceManager.GetString("Description_LineStyle", resourceCulture);
            }
        }
        
        internal static string Description_LineWidth {
            get {
                return ResourceManager.GetString("Description_LineWidth", resourceCulture);
            }
        }
        
        internal static string Description_RoundRect_RoundRadiusX {
            get {
                return ResourceManager.GetString("Description_RoundRect_RoundRadiusX", resourceCulture);
            }
        }
        
        internal static string Description_RoundRect_RoundRadiusY {
            get {
                return ResourceManager.GetString("Description_RoundRect_RoundRadiusY", resourceCulture);
            }
        }
        
        internal static string Description_RtfText_Font {
            get {
                return ResourceManager.GetString("Description_RtfText_Font", resourceCulture);
            }
        }
        
        internal static string Description_RtfText_RtfTextIntervalFactor {
            get {
                return ResourceManager.GetString("Description_RtfText_RtfTextIntervalFactor", resourceCulture);
            }
        }
        
        internal static string Description_RtfText_RtfTextIntervalType {
            get {
                return ResourceManager.GetString("Description_RtfText_RtfTextIntervalType", resourceCulture);
            }
        }
        
        internal static string Description_RtfText_Text {
            get {
                return ResourceManager.GetString("Description_RtfText_Text", resourceCulture);
            }
        }
        
        internal static string Description_RtfText_TextAlignment {
            get {
                return ResourceManager.GetString("Description_RtfText_TextAlignment", resourceCulture);
            }
        }
        
        internal static string Description_RtfText_TextColor {
            get {
                return ResourceManager.GetString("Description_RtfText_TextColor", resourceCulture);
            }
        }
        
        internal static string Description_RtfText_TextTrimming {
            get {
                return ResourceManager.GetString("Description_RtfText_TextTrimming", resourceCulture);
            }
        }
        
        internal static string Description_Sector_BeginAngle {
            get {
                return ResourceManager.GetString("Description_Sector_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Description_Sector_EndAngle {
            get {
                return ResourceManager.GetString("Description_Sector_EndAngle", resourceCulture);
            }
        }
        
        internal static string Description_Segment_BeginAngle {
            get {
                return ResourceManager.GetString("Description_Segment_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Description_Segment_EndAngle {
            get {
                return ResourceManager.GetString("Description_Segment_EndAngle", resourceCulture);
            }
        }
        
        internal static string Description_StrightLine_BeginCap {
            get {
                return ResourceManager.GetString("Description_StrightLine_BeginCap", resourceCulture);
            }
        }
        
        internal static string Description_StrightLine_BeginCapSize {
            get {
                return ResourceManager.GetString("Description_StrightLine_BeginCapSize", resourceCulture);
            }
        }
        
        internal static string Description_StrightLine_EndCap {
            get {
                return ResourceManager.GetString("Description_StrightLine_EndCap", resourceCulture);
            }
        }
        
        internal static string Description_StrightLine_EndCapSize {
            get {
                return ResourceManager.GetString("Description_StrightLine_EndCapSize", resourceCulture);
            }
        }
        
        internal static string Description_Table_BorderColor {
            get {
                return ResourceManager.GetString("Description_Table_BorderColor", resourceCulture);
            }
        }
        
        internal static string Description_Table_BorderWidth {
            get {
                return ResourceManager.GetString("Description_Table_BorderWidth", resourceCulture);
            }
        }
        
        internal static string Description_Table_Bounds {
            get {
                return ResourceManager.GetString("Description_Table_Bounds", resourceCulture);
            }
        }
        
        internal static string Description_Table_Cells {
            get {
                return ResourceManager.GetString("Description_Table_Cells", resourceCulture);
            }
        }
        
        internal static string Description_Table_ColumnHeaders {
            get {
                return ResourceManager.GetString("Description_Table_ColumnHeaders", resourceCulture);
            }
        }
        
        internal static string Description_Table_ColumnName {
            get {
                return ResourceManager.GetString("Description_Table_ColumnName", resourceCulture);
            }
        }
        
        internal static string Description_Table_Columns {
            get {
                return ResourceManager.GetString("Description_Table_Columns", resourceCulture);
            }
        }
        
        internal static string Description_Table_ColumnWidth {
            get {
                return ResourceManager.GetString("Description_Table_ColumnWidth", resourceCulture);
            }
        }
        
        internal static string Description_Table_FillColor {
            get {
                return ResourceManager.GetString("Description_Table_FillColor", resourceCulture);
            }
        }
        
        internal static string Description_Table_Footers {
            get {
                return ResourceManager.GetString("Description_Table_Footers", resourceCulture);
            }
        }
        
        internal static string Description_Table_FootersPosition {
            get {
                return ResourceManager.GetString("Description_Table_FootersPosition", resourceCulture);
            }
        }
        
        internal static string Description_Table_GridLineColor {
            get {
                return ResourceManager.GetString("Description_Table_GridLineColor", resourceCulture);
            }
        }
        
        internal static string Description_Table_GridLineWidth {
            get {
                return ResourceManager.GetString("Description_Table_GridLineWidth", resourceCulture);
            }
        }
        
        internal static string Description_Table_Headers {
            get {
                return ResourceManager.GetString("Description_Table_Headers", resourceCulture);
            }
        }
        
        internal static string Description_Table_HeadersPosition {
            get {
                return ResourceManager.GetString("Description_Table_HeadersPosition", resourceCulture);
            }
        }
        
        internal static string Description_Table_Height {
            get {
                return ResourceManager.GetString("Description_Table_Height", resourceCulture);
            }
        }
        
        internal static string Description_Table_HighlightBackColor {
            get {
                return ResourceManager.GetString("Description_Table_HighlightBackColor", resourceCulture);
            }
        }
        
        internal static string Description_Table_HighlightColor {
            get {
                return ResourceManager.GetString("Description_Table_HighlightColor", resourceCulture);
            }
        }
        
        internal static string Description_Table_RowHeight {
            get {
                return ResourceManager.GetString("Description_Table_RowHeight", resourceCulture);
            }
        }
        
        internal static string Description_Table_Rows {
            get {
                return ResourceManager.GetString("Description_Table_Rows", resourceCulture);
            }
        }
        
        internal static string Description_Table_RowsHeaders {
            get {
                return ResourceManager.GetString("Description_Table_RowsHeaders", resourceCulture);
            }
        }
        
        internal static string Description_Table_SelectedColumnNumber {
            get {
                return ResourceManager.GetString("Description_Table_SelectedColumnNumber", resourceCulture);
            }
        }
        
        internal static string Description_Table_SelectedRowNumber {
            get {
                return ResourceManager.GetString("Description_Table_SelectedRowNumber", resourceCulture);
            }
        }
        
        internal static string Description_Table_SelectedStringNumber {
            get {
                return ResourceManager.GetString("Description_Table_SelectedStringNumber", resourceCulture);
            }
        }
        
        internal static string Description_Table_SelectedValue {
            get {
                return ResourceManager.GetString("Description_Table_SelectedValue", resourceCulture);
            }
        }
        
        internal static string Description_Table_Text {
            get {
                return ResourceManager.GetString("Description_Table_Text", resourceCulture);
            }
        }
        
        internal static string Description_Table_TextAlign {
            get {
                return ResourceManager.GetString("Description_Table_TextAlign", resourceCulture);
            }
        }
        
        internal static string Description_Table_TextColor {
            get {
                return ResourceManager.GetString("Description_Table_TextColor", resourceCulture);
            }
        }
        
        internal static string Description_Table_TextFont {
            get {
                return ResourceManager.GetString("Description_Table_TextFont", resourceCulture);
            }
        }
        
        internal static string Description_Table_Width {
            get {
                return ResourceManager.GetString("Description_Table_Width", resourceCulture);
            }
        }
        
        internal static string Description_TableCell_FillColor {
            get {
                return ResourceManager.GetString("Description_TableCell_FillColor", resourceCulture);
            }
        }
        
        internal static string Description_TableCell_Text {
            get {
                return ResourceManager.GetString("Description_TableCell_Text", resourceCulture);
            }
        }
        
        internal static string Description_TableCell_TextColor {
            get {
                return ResourceManager.GetString("Description_TableCell_TextColor", resourceCulture);
            }
        }
        
        internal static string Description_TableCell_TextFont {
            get {
                return ResourceManager.GetString("Description_TableCell_TextFont", resourceCulture);
            }
        }
        
        internal static string Description_TableColumn_Width {
            get {
                return ResourceManager.GetString("Description_TableColumn_Width", resourceCulture);
            }
        }
        
        internal static string Description_TableColumnHeader_Cells {
            get {
                return ResourceManager.GetString("Description_TableColumnHeader_Cells", resourceCulture);
            }
        }
        
        internal static string Description_TableColumnHeader_FillColor {
            get {
                return ResourceManager.GetString("Description_TableColumnHeader_FillColor", resourceCulture);
            }
        }
        
        internal static string Description_TableColumnHeader_Height {
            get {
                return ResourceManager.GetString("Description_TableColumnHeader_Height", resourceCulture);
            }
        }
        
        internal static string Description_TableColumnHeader_Text {
            get {
                return ResourceManager.GetString("Description_TableColumnHeader_Text", resourceCulture);
            }
        }
        
        internal static string Description_TableColumnHeader_TextColor {
            get {
                return ResourceManager.GetString("Description_TableColumnHeader_TextColor", resourceCulture);
            }
        }
        
        internal static string Description_TableColumnHeader_TextFont {
            get {
                return ResourceManager.GetString("Description_TableColumnHeader_TextFont", resourceCulture);
            }
        }
        
        internal static string Description_TableFooter_FillColor {
            get {
                return ResourceManager.GetString("Description_TableFooter_FillColor", resourceCulture);
            }
        }
        
        internal static string Description_TableFooter_Height {
            get {
                return ResourceManager.GetString("Description_TableFooter_Height", resourceCulture);
            }
        }
        
        internal static string Description_TableFooter_Text {
            get {
                return ResourceManager.GetString("Description_TableFooter_Text", resourceCulture);
            }
        }
        
        internal static string Description_TableFooter_TextColor {
            get {
                return ResourceManager.GetString("Description_TableFooter_TextColor", resourceCulture);
            }
        }
        
        internal static string Description_TableFooter_TextFont {
            get {
                return ResourceManager.GetString("Description_TableFooter_TextFont", resourceCulture);
            }
        }
        
        internal static string Description_TableHeader_FillColor {
            get {
                return ResourceManager.GetString("Description_TableHeader_FillColor", resourceCulture);
            }
        }
        
        internal static string Description_TableHeader_Height {
            get {
                return ResourceManager.GetString("Description_TableHeader_Height", resourceCulture);
            }
        }
        
        internal static string Description_TableHeader_Text {
            get {
                return ResourceManager.GetString("Description_TableHeader_Text", resourceCulture);
            }
        }
        
        internal static string Description_TableHeader_TextColor {
            get {
                return ResourceManager.GetString("Description_TableHeader_TextColor", resourceCulture);
            }
        }
        
        internal static string Description_TableHeader_TextFont {
            get {
                return ResourceManager.GetString("Description_TableHeader_TextFont", resourceCulture);
            }
        }
        
        internal static string Description_TableRow_Cells {
            get {
                return ResourceManager.GetString("Description_TableRow_Cells", resourceCulture);
            }
        }
        
        internal static string Description_TableRow_Height {
            get {
                return ResourceManager.GetString("Description_TableRow_Height", resourceCulture);
            }
        }
        
        internal static string Description_TableRowHeader_Cells {
            get {
                return ResourceManager.GetString("Description_TableRowHeader_Cells", resourceCulture);
            }
        }
        
        internal static string Description_TableRowHeader_Width {
            get {
                return ResourceManager.GetString("Description_TableRowHeader_Width", resourceCulture);
            }
        }
        
        internal static string Description_TextAlign_HorizontalAlign {
            get {
                return ResourceManager.GetString("Description_TextAlign_HorizontalAlign", resourceCulture);
            }
        }
        
        internal static string Description_TextAlign_VerticalAlign {
            get {
                return ResourceManager.GetString("Description_TextAlign_VerticalAlign", resourceCulture);
            }
        }
        
        internal static string Description_TextString_Bounded {
            get {
                return ResourceManager.GetString("Description_TextString_Bounded", resourceCulture);
            }
        }
        
        internal static string Description_TextString_Font {
            get {
                return ResourceManager.GetString("Description_TextString_Font", resourceCulture);
            }
        }
        
        internal static string Description_TextString_Text {
            get {
                return ResourceManager.GetString("Description_TextString_Text", resourceCulture);
            }
        }
        
        internal static string Description_Transparency {
            get {
                return ResourceManager.GetString("Description_Transparency", resourceCulture);
            }
        }
        
        internal static string Description_Trend_BorderColor {
            get {
                return ResourceManager.GetString("Description_Trend_BorderColor", resourceCulture);
            }
        }
        
        internal static string Description_Trend_BorderWidth {
            get {
                return ResourceManager.GetString("Description_Trend_BorderWidth", resourceCulture);
            }
        }
        
        internal static string Description_Trend_DateTimeFormat1 {
            get {
                return ResourceManager.GetString("Description_Trend_DateTimeFormat1", resourceCulture);
            }
        }
        
        internal static string Description_Trend_DateTimeFormat2 {
            get {
                return ResourceManager.GetString("Description_Trend_DateTimeFormat2", resourceCulture);
            }
        }
        
        internal static string Description_Trend_DigitCountX {
            get {
                return ResourceManager.GetString("Description_Trend_DigitCountX", resourceCulture);
            }
        }
        
        internal static string Description_Trend_DigitCountY {
            get {
                return ResourceManager.GetString("Description_Trend_DigitCountY", resourceCulture);
            }
        }
        
        internal static string Description_Trend_FillColor {
            get {
                return ResourceManager.GetString("Description_Trend_FillColor", resourceCulture);
            }
        }
        
        internal static string Description_Trend_FontTimeAxis {
            get {
                return ResourceManager.GetString("Description_Trend_FontTimeAxis", resourceCulture);
            }
        }
        
        internal static string Description_Trend_FontValueAxis {
            get {
                return ResourceManager.GetString("Description_Trend_FontValueAxis", resourceCulture);
            }
        }
        
        internal static string Description_Trend_FontValueAxisColor {
            get {
                return ResourceManager.GetString("Description_Trend_FontValueAxisColor", resourceCulture);
            }
        }
        
        internal static string Description_Trend_GridColor {
            get {
                return ResourceManager.GetString("Description_Trend_GridColor", resourceCulture);
            }
        }
        
        internal static string Description_Trend_GridLineCountX {
            get {
                return ResourceManager.GetString("Description_Trend_GridLineCountX", resourceCulture);
            }
        }
        
        internal static string Description_Trend_GridLineCountY {
            get {
                return ResourceManager.GetString("Description_Trend_GridLineCountY", resourceCulture);
            }
        }
        
        internal static string Description_Trend_GridLineStyle {
            get {
                return ResourceManager.GetString("Description_Trend_GridLineStyle", resourceCulture);
            }
        }
        
        internal static string Description_Trend_GridWidth {
            get {
                return ResourceManager.GetString("Description_Trend_GridWidth", resourceCulture);
            }
        }
        
        internal static string Description_Trend_MaxValue {
            get {
                return ResourceManager.GetString("Description_Trend_MaxValue", resourceCulture);
            }
        }
        
        internal static string Description_Trend_MinValue {
            get {
                return ResourceManager.GetString("Description_Trend_MinValue", resourceCulture);
            }
        }
        
        internal static string Description_Trend_ShowPenNumber {
            get {
                return ResourceManager.GetString("Description_Trend_ShowPenNumber", resourceCulture);
            }
        }
        
        internal static string Description_Trend_TimeAxisStyle {
            get {
                return ResourceManager.GetString("Description_Trend_TimeAxisStyle", resourceCulture);
            }
        }
        
        internal static string Description_Trend_TimeAxisValueCount {
            get {
                return ResourceManager.GetString("Description_Trend_TimeAxisValueCount", resourceCulture);
            }
        }
        
        internal static string Description_Trend_TimeLenght {
            get {
                return ResourceManager.GetString("Description_Trend_TimeLenght", resourceCulture);
            }
        }
        
        internal static string Description_Trend_TrendShowMode {
            get {
                return ResourceManager.GetString("Description_Trend_TrendShowMode", resourceCulture);
            }
        }
        
        internal static string Description_Trend_ValueAxisStyle {
            get {
                return ResourceManager.GetString("Description_Trend_ValueAxisStyle", resourceCulture);
            }
        }
        
        internal static string Description_VertexList {
            get {
                return ResourceManager.GetString("Description_VertexList", resourceCulture);
            }
        }
        
        internal static string Description_VolumeRect_BottomBound {
            get {
                return ResourceManager.GetString("Description_VolumeRect_BottomBound", resourceCulture);
            }
        }
        
        internal static string Description_VolumeRect_FillBrushBottomBound {
            get {
                return ResourceManager.GetString("Description_VolumeRect_FillBrushBottomBound", resourceCulture);
            }
        }
        
        internal static string Description_VolumeRect_FillBrushTopBound {
            get {
                return ResourceManager.GetString("Description_VolumeRect_FillBrushTopBound", resourceCulture);
            }
        }
        
        internal static string Description_VolumeRect_IsInversion {
            get {
                return ResourceManager.GetString("Description_VolumeRect_IsInversion", resourceCulture);
            }
        }
        
        internal static string Description_VolumeRect_TopBound {
            get {
                return ResourceManager.GetString("Description_VolumeRect_TopBound", resourceCulture);
            }
        }
        
        internal static string EditCells {
            get {
                return ResourceManager.GetString("EditCells", resourceCulture);
            }
        }
        
        internal static string Elements {
            get {
                return ResourceManager.GetString("Elements", resourceCulture);
            }
        }
        
        internal static string Ellipse {
            get {
                return ResourceManager.GetString("Ellipse", resourceCulture);
            }
        }
        
        internal static string Error_Value_Must_Be_Positive {
            get {
                return ResourceManager.GetString("Error_Value_Must_Be_Positive", resourceCulture);
            }
        }
        
        internal static string FileOpenDialogTitle {
            get {
                return ResourceManager.GetString("FileOpenDialogTitle", resourceCulture);
            }
        }
        
        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        internal static string HiAlarm {
            get {
                return ResourceManager.GetString("HiAlarm", resourceCulture);
            }
        }
        
        internal static string HiAlarm_Desc {
            get {
                return ResourceManager.GetString("HiAlarm_Desc", resourceCulture);
            }
        }
        
        internal static string HighEU {
            get {
                return ResourceManager.GetString("HighEU", resourceCulture);
            }
        }
        
        internal static string HighEU_Desc {
            get {
                return ResourceManager.GetString("HighEU_Desc", resourceCulture);
            }
        }
        
        internal static string HiHiAlarm {
            get {
                return ResourceManager.GetString("HiHiAlarm", resourceCulture);
            }
        }
        
        internal static string HiHiAlarm_Desc {
            get {
                return ResourceManager.GetString("HiHiAlarm_Desc", resourceCulture);
            }
        }
        
        internal static string HorisontalTextAlign_Left {
            get {
                return ResourceManager.GetString("HorisontalTextAlign_Left", resourceCulture);
            }
        }
        
        internal static string HorisontalTextAlign_Middle {
            get {
                return ResourceManager.GetString("HorisontalTextAlign_Middle", resourceCulture);
            }
        }
        
        internal static string HorisontalTextAlign_Right {
            get {
                return ResourceManager.GetString("HorisontalTextAlign_Right", resourceCulture);
            }
        }
        
        internal static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
        internal static string Image_SizeToImageSize {
            get {
                return ResourceManager.GetString("Image_SizeToImageSize", resourceCulture);
            }
        }
        
        internal static string ImageFilePathType_Absolute {
            get {
                return ResourceManager.GetString("ImageFilePathType_Absolute", resourceCulture);
            }
        }
        
        internal static string ImageFilePathType_Relative {
            get {
                return ResourceManager.GetString("ImageFilePathType_Relative", resourceCulture);
            }
        }
        
        internal static string LoAlarm {
            get {
                return ResourceManager.GetString("LoAlarm", resourceCulture);
            }
        }
        
        internal static string LoAlarm_Desc {
            get {
                return ResourceManager.GetString("LoAlarm_Desc", resourceCulture);
            }
        }
        
        internal static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }
        
        internal static string LoLoAlarm {
            get {
                return ResourceManager.GetString("LoLoAlarm", resourceCulture);
            }
        }
        
        internal static string LoLoAlarm_Desc {
            get {
                return ResourceManager.GetString("LoLoAlarm_Desc", resourceCulture);
            }
        }
        
        internal static string LowEU {
            get {
                return ResourceManager.GetString("LowEU", resourceCulture);
            }
        }
        
        internal static string LowEU_Desc {
            get {
                return ResourceManager.GetString("LowEU_Desc", resourceCulture);
            }
        }
        
        internal static string MuchPens {
            get {
                return ResourceManager.GetString("MuchPens", resourceCulture);
            }
        }
        
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        internal static string NotSupported_ReadOnly {
            get {
                return ResourceManager.GetString("NotSupported_ReadOnly", resourceCulture);
            }
        }
        
        internal static string OnePen {
            get {
                return ResourceManager.GetString("OnePen", resourceCulture);
            }
        }
        
        internal static string PathLine {
            get {
                return ResourceManager.GetString("PathLine", resourceCulture);
            }
        }
        
        internal static string Pen {
            get {
                return ResourceManager.GetString("Pen", resourceCulture);
            }
        }
        
        internal static string PenLink {
            get {
                return ResourceManager.GetString("PenLink", resourceCulture);
            }
        }
        
        internal static string PenLink_Desc {
            get {
                return ResourceManager.GetString("PenLink_Desc", resourceCulture);
            }
        }
        
        internal static string PenRecGuid {
            get {
                return ResourceManager.GetString("PenRecGuid", resourceCulture);
            }
        }
        
        internal static string PenRecorder {
            get {
                return ResourceManager.GetString("PenRecorder", resourceCulture);
            }
        }
        
        internal static string Pens {
            get {
                return ResourceManager.GetString("Pens", resourceCulture);
            }
        }
        
        internal static string Points {
            get {
                return ResourceManager.GetString("Points", resourceCulture);
            }
        }
        
        internal static string Polygon {
            get {
                return ResourceManager.GetString("Polygon", resourceCulture);
            }
        }
        
        internal static string Polygon_AddVertex {
            get {
                return ResourceManager.GetString("Polygon_AddVertex", resourceCulture);
            }
        }
        
        internal static string Polygon_DelVertex {
            get {
                return ResourceManager.GetString("Polygon_DelVertex", resourceCulture);
            }
        }
        
        internal static string Polyline {
            get {
                return ResourceManager.GetString("Polyline", resourceCulture);
            }
        }
        
        internal static string Polyline_AddVertex {
            get {
                return ResourceManager.GetString("Polyline_AddVertex", resourceCulture);
            }
        }
        
        internal static string Polyline_DelVertex {
            get {
                return ResourceManager.GetString("Polyline_DelVertex", resourceCulture);
            }
        }
        
        internal static string PrimitiveArc {
            get {
                return ResourceManager.GetString("PrimitiveArc", resourceCulture);
            }
        }
        
        internal static string PrimitiveArc_desc {
            get {
                return ResourceManager.GetString("PrimitiveArc_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveArc_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveArc_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveBigArc {
            get {
                return ResourceManager.GetString("PrimitiveBigArc", resourceCulture);
            }
        }
        
        internal static string PrimitiveBigArc_desc {
            get {
                return ResourceManager.GetString("PrimitiveBigArc_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveBigArc_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveBigArc_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveEllipse {
            get {
                return ResourceManager.GetString("PrimitiveEllipse", resourceCulture);
            }
        }
        
        internal static string PrimitiveEllipse_desc {
            get {
                return ResourceManager.GetString("PrimitiveEllipse_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveEllipse_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveEllipse_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveImage {
            get {
                return ResourceManager.GetString("PrimitiveImage", resourceCulture);
            }
        }
        
        internal static string PrimitiveImage_desc {
            get {
                return ResourceManager.GetString("PrimitiveImage_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveImage_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveImage_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitivePathLine_desc {
            get {
                return ResourceManager.GetString("PrimitivePathLine_desc", resourceCulture);
            }
        }
        
        internal static string PrimitivePathLine_tooltip {
            get {
                return ResourceManager.GetString("PrimitivePathLine_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitivePolygon {
            get {
                return ResourceManager.GetString("PrimitivePolygon", resourceCulture);
            }
        }
        
        internal static string PrimitivePolygon_desc {
            get {
                return ResourceManager.GetString("PrimitivePolygon_desc", resourceCulture);
            }
        }
        
        internal static string PrimitivePolygon_tooltip {
            get {
                return ResourceManager.GetString("PrimitivePolygon_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitivePolyline {
            get {
                return ResourceManager.GetString("PrimitivePolyline", resourceCulture);
            }
        }
        
        internal static string PrimitivePolyline_desc {
            get {
                return ResourceManager.GetString("PrimitivePolyline_desc", resourceCulture);
            }
        }
        
        internal static string PrimitivePolyline_tooltip {
            get {
                return ResourceManager.GetString("PrimitivePolyline_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveRectangle {
            get {
                return ResourceManager.GetString("PrimitiveRectangle", resourceCulture);
            }
        }
        
        internal static string PrimitiveRectangle_desc {
            get {
                return ResourceManager.GetString("PrimitiveRectangle_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveRectangle_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveRectangle_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveRoundRect {
            get {
                return ResourceManager.GetString("PrimitiveRoundRect", resourceCulture);
            }
        }
        
        internal static string PrimitiveRoundRect_desc {
            get {
                return ResourceManager.GetString("PrimitiveRoundRect_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveRoundRect_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveRoundRect_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveRtfText {
            get {
                return ResourceManager.GetString("PrimitiveRtfText", resourceCulture);
            }
        }
        
        internal static string PrimitiveRtfText_desc {
            get {
                return ResourceManager.GetString("PrimitiveRtfText_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveRtfText_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveRtfText_tooltip", resourceCulture);
            }
        }
        
        internal static string Primitives_command_group {
            get {
                return ResourceManager.GetString("Primitives_command_group", resourceCulture);
            }
        }
        
        internal static string Primitives_command_group_desc {
            get {
                return ResourceManager.GetString("Primitives_command_group_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveSector_desc {
            get {
                return ResourceManager.GetString("PrimitiveSector_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveSector_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveSector_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveSegment_desc {
            get {
                return ResourceManager.GetString("PrimitiveSegment_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveSegment_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveSegment_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveStrightLine_desc {
            get {
                return ResourceManager.GetString("PrimitiveStrightLine_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveStrightLine_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveStrightLine_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveTable {
            get {
                return ResourceManager.GetString("PrimitiveTable", resourceCulture);
            }
        }
        
        internal static string PrimitiveTable_desc {
            get {
                return ResourceManager.GetString("PrimitiveTable_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveTable_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveTable_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveTextString_desc {
            get {
                return ResourceManager.GetString("PrimitiveTextString_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveTextString_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveTextString_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveTrend {
            get {
                return ResourceManager.GetString("PrimitiveTrend", resourceCulture);
            }
        }
        
        internal static string PrimitiveTrend_desc {
            get {
                return ResourceManager.GetString("PrimitiveTrend_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveTrend_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveTrend_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveVolumeRect {
            get {
                return ResourceManager.GetString("PrimitiveVolumeRect", resourceCulture);
            }
        }
        
        internal static string PrimitiveVolumeRect_desc {
            get {
                return ResourceManager.GetString("PrimitiveVolumeRect_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveVolumeRect_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveVolumeRect_tooltip", resourceCulture);
            }
        }
        
        internal static string PrimitiveVolumeRectangle_desc {
            get {
                return ResourceManager.GetString("PrimitiveVolumeRectangle_desc", resourceCulture);
            }
        }
        
        internal static string PrimitiveVolumeRectangle_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveVolumeRectangle_tooltip", resourceCulture);
            }
        }
        
        internal static string ProgressColor {
            get {
                return ResourceManager.GetString("ProgressColor", resourceCulture);
            }
        }
        
        internal static string ProgressColor_description {
            get {
                return ResourceManager.GetString("ProgressColor_description", resourceCulture);
            }
        }
        
        internal static string ProgressDelay {
            get {
                return ResourceManager.GetString("ProgressDelay", resourceCulture);
            }
        }
        
        internal static string ProgressDelay_description {
            get {
                return ResourceManager.GetString("ProgressDelay_description", resourceCulture);
            }
        }
        
        internal static string ProgressOpacity {
            get {
                return ResourceManager.GetString("ProgressOpacity", resourceCulture);
            }
        }
        
        internal static string ProgressOpacity_description {
            get {
                return ResourceManager.GetString("ProgressOpacity_description", resourceCulture);
            }
        }
        
        internal static string Property_AppProgID {
            get {
                return ResourceManager.GetString("Property_AppProgID", resourceCulture);
            }
        }
        
        internal static string Property_Arc_BeginAngle {
            get {
                return ResourceManager.GetString("Property_Arc_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Property_Arc_EndAngle {
            get {
                return ResourceManager.GetString("Property_Arc_EndAngle", resourceCulture);
            }
        }
        
        internal static string Property_BigArc_ArcEndType {
            get {
                return ResourceManager.GetString("Property_BigArc_ArcEndType", resourceCulture);
            }
        }
        
        internal static string Property_BigArc_ArcWidthX {
            get {
                return ResourceManager.GetString("Property_BigArc_ArcWidthX", resourceCulture);
            }
        }
        
        internal static string Property_BigArc_ArcWidthY {
            get {
                return ResourceManager.GetString("Property_BigArc_ArcWidthY", resourceCulture);
            }
        }
        
        internal static string Property_BigArc_BeginAngle {
            get {
                return ResourceManager.GetString("Property_BigArc_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Property_BigArc_EndAngle {
            get {
                return ResourceManager.GetString("Property_BigArc_EndAngle", resourceCulture);
            }
        }
        
        internal static string Property_FillColor {
            get {
                return ResourceManager.GetString("Property_FillColor", resourceCulture);
            }
        }
        
        internal static string Property_FillDirectionInfo {
            get {
                return ResourceManager.GetString("Property_FillDirectionInfo", resourceCulture);
            }
        }
        
        internal static string Property_Image_FilePath {
            get {
                return ResourceManager.GetString("Property_Image_FilePath", resourceCulture);
            }
        }
        
        internal static string Property_Image_IsStretch {
            get {
                return ResourceManager.GetString("Property_Image_IsStretch", resourceCulture);
            }
        }
        
        internal static string Property_Image_PathType {
            get {
                return ResourceManager.GetString("Property_Image_PathType", resourceCulture);
            }
        }
        
        internal static string Property_Image_SaveMode {
            get {
                return ResourceManager.GetString("Property_Image_SaveMode", resourceCulture);
            }
        }
        
        internal static string Property_Image_Transparency {
            get {
                return ResourceManager.GetString("Property_Image_Transparency", resourceCulture);
            }
        }
        
        internal static string Property_Image_TransparentColor {
            get {
                return ResourceManager.GetString("Property_Image_TransparentColor", resourceCulture);
            }
        }
        
        internal static string Property_LineColor {
            get {
                return ResourceManager.GetString("Property_LineColor", resourceCulture);
            }
        }
        
        internal static string Property_LineStyle {
            get {
                return ResourceManager.GetString("Property_LineStyle", resourceCulture);
            }
        }
        
        internal static string Property_LineWidth {
            get {
                return ResourceManager.GetString("Property_LineWidth", resourceCulture);
            }
        }
        
        internal static string Property_RoundRect_RoundRadiusX {
            get {
                return ResourceManager.GetString("Property_RoundRect_RoundRadiusX", resourceCulture);
            }
        }
        
        internal static string Property_RoundRect_RoundRadiusY {
            get {
                return ResourceManager.GetString("Property_RoundRect_RoundRadiusY", resourceCulture);
            }
        }
        
        internal static string Property_RtfText_Font {
            get {
                return ResourceManager.GetString("Property_RtfText_Font", resourceCulture);
            }
        }
        
        internal static string Property_RtfText_RtfTextIntervalFactor {
            get {
                return ResourceManager.GetString("Property_RtfText_RtfTextIntervalFactor", resourceCulture);
            }
        }
        
        internal static string Property_RtfText_RtfTextIntervalType {
            get {
                return ResourceManager.GetString("Property_RtfText_RtfTextIntervalType", resourceCulture);
            }
        }
        
        internal static string Property_RtfText_Text {
            get {
                return ResourceManager.GetString("Property_RtfText_Text", resourceCulture);
            }
        }
        
        internal static string Property_RtfText_TextAlignment {
            get {
                return ResourceManager.GetString("Property_RtfText_TextAlignment", resourceCulture);
            }
        }
        
        internal static string Property_RtfText_TextColor {
            get {
                return ResourceManager.GetString("Property_RtfText_TextColor", resourceCulture);
            }
        }
        
        internal static string Property_RtfText_TextTrimming {
            get {
                return ResourceManager.GetString("Property_RtfText_TextTrimming", resourceCulture);
            }
        }
        
        internal static string Property_Sector_BeginAngle {
            get {
                return ResourceManager.GetString("Property_Sector_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Property_Sector_EndAngle {
            get {
                return ResourceManager.GetString("Property_Sector_EndAngle", resourceCulture);
            }
        }
        
        internal static string Property_Segment_BeginAngle {
            get {
                return ResourceManager.GetString("Property_Segment_BeginAngle", resourceCulture);
            }
        }
        
        internal static string Property_Segment_EndAngle {
            get {
                return ResourceManager.GetString("Property_Segment_EndAngle", resourceCulture);
            }
        }
        
        internal static string Property_StrightLine_BeginCap {
            get {
                return ResourceManager.GetString("Property_StrightLine_BeginCap", resourceCulture);
            }
        }
        
        internal static string Property_StrightLine_BeginCapSize {
            get {
                return ResourceManager.GetString("Property_StrightLine_BeginCapSize", resourceCulture);
            }
        }
        
        internal static string Property_StrightLine_EndCap {
            get {
                return ResourceManager.GetString("Property_StrightLine_EndCap", resourceCulture);
            }
        }
        
        internal static string Property_StrightLine_EndCapSize {
            get {
                return ResourceManager.GetString("Property_StrightLine_EndCapSize", resourceCulture);
            }
        }
        
        internal static string Property_Table_BorderColor {
            get {
                return ResourceManager.GetString("Property_Table_BorderColor", resourceCulture);
            }
        }
        
        internal static string Property_Table_BorderWidth {
            get {
                return ResourceManager.GetString("Property_Table_BorderWidth", resourceCulture);
            }
        }
        
        internal static string Property_Table_Bounds {
            get {
                return ResourceManager.GetString("Property_Table_Bounds", resourceCulture);
            }
        }
        
        internal static string Property_Table_Cells {
            get {
                return ResourceManager.GetString("Property_Table_Cells", resourceCulture);
            }
        }
        
        internal static string Property_Table_ColumnHeaders {
            get {
                return ResourceManager.GetString("Property_Table_ColumnHeaders", resourceCulture);
            }
        }
        
        internal static string Property_Table_ColumnName {
            get {
                return ResourceManager.GetString("Property_Table_ColumnName", resourceCulture);
            }
        }
        
        internal static string Property_Table_Columns {
            get {
                return ResourceManager.GetString("Property_Table_Columns", resourceCulture);
            }
        }
        
        internal static string Property_Table_ColumnWidth {
            get {
                return ResourceManager.GetString("Property_Table_ColumnWidth", resourceCulture);
            }
        }
        
        internal static string Property_Table_DecimalNumericCount {
            get {
                return ResourceManager.GetString("Property_Table_DecimalNumericCount", resourceCulture);
            }
        }
        
        internal static string Property_Table_FillColor {
            get {
                return ResourceManager.GetString("Property_Table_FillColor", resourceCulture);
            }
        }
        
        internal static string Property_Table_Footers {
            get {
                return ResourceManager.GetString("Property_Table_Footers", resourceCulture);
            }
        }
        
        internal static string Property_Table_FootersPosition {
            get {
                return ResourceManager.GetString("Property_Table_FootersPosition", resourceCulture);
            }
        }
        
        internal static string Property_Table_GridLineColor {
            get {
                return ResourceManager.GetString("Property_Table_GridLineColor", resourceCulture);
            }
        }
        
        internal static string Property_Table_GridLineWidth {
            get {
                return ResourceManager.GetString("Property_Table_GridLineWidth", resourceCulture);
            }
        }
        
        internal static string Property_Table_Headers {
            get {
                return ResourceManager.GetString("Property_Table_Headers", resourceCulture);
            }
        }
        
        internal static string Property_Table_HeadersPosition {
            get {
                return ResourceManager.GetString("Property_Table_HeadersPosition", resourceCulture);
            }
        }
        
        internal static string Property_Table_Height {
            get {
                return ResourceManager.GetString("Property_Table_Height", resourceCulture);
            }
        }
        
        internal static string Property_Table_HighlightBackColor {
            get {
                return ResourceManager.GetString("Property_Table_HighlightBackColor", resourceCulture);
            }
        }
        
        internal static string Property_Table_HighlightColor {
            get {
                return ResourceManager.GetString("Property_Table_HighlightColor", resourceCulture);
            }
        }
        
        internal static string Property_Table_RowHeight {
            get {
                return ResourceManager.GetString("Property_Table_RowHeight", resourceCulture);
            }
        }
        
        internal static string Property_Table_Rows {
            get {
                return ResourceManager.GetString("Property_Table_Rows", resourceCulture);
            }
        }
        
        internal static string Property_Table_RowsHeaders {
            get {
                return ResourceManager.GetString("Property_Table_RowsHeaders", resourceCulture);
            }
        }
        
        internal static string Property_Table_SelectedColumnNumber {
            get {
                return ResourceManager.GetString("Property_Table_SelectedColumnNumber", resourceCulture);
            }
        }
        
        internal static string Property_Table_SelectedRowNumber {
            get {
                return ResourceManager.GetString("Property_Table_SelectedRowNumber", resourceCulture);
            }
        }
        
        internal static string Property_Table_SelectedStringNumber {
            get {
                return ResourceManager.GetString("Property_Table_SelectedStringNumber", resourceCulture);
            }
        }
        
        internal static string Property_Table_SelectedValue {
            get {
                return ResourceManager.GetString("Property_Table_SelectedValue", resourceCulture);
            }
        }
        
        internal static string Property_Table_Text {
            get {
                return ResourceManager.GetString("Property_Table_Text", resourceCulture);
            }
        }
        
        internal static string Property_Table_TextAlign {
            get {
                return ResourceManager.GetString("Property_Table_TextAlign", resourceCulture);
            }
        }
        
        internal static string Property_Table_TextColor {
            get {
                return ResourceManager.GetString("Property_Table_TextColor", resourceCulture);
            }
        }
        
        internal static string Property_Table_TextFont {
            get {
                return ResourceManager.GetString("Property_Table_TextFont", resourceCulture);
            }
        }
        
        internal static string Property_Table_Width {
            get {
                return ResourceManager.GetString("Property_Table_Width", resourceCulture);
            }
        }
        
        internal static string Property_TableCell_FillColor {
            get {
                return ResourceManager.GetString("Property_TableCell_FillColor", resourceCulture);
            }
        }
        
        internal static string Property_TableCell_Text {
            get {
                return ResourceManager.GetString("Property_TableCell_Text", resourceCulture);
            }
        }
        
        internal static string Property_TableCell_TextColor {
            get {
                return ResourceManager.GetString("Property_TableCell_TextColor", resourceCulture);
            }
        }
        
        internal static string Property_TableCell_TextFont {
            get {
                return ResourceManager.GetString("Property_TableCell_TextFont", resourceCulture);
            }
        }
        
        internal static string Property_TableColumn_Width {
            get {
                return ResourceManager.GetString("Property_TableColumn_Width", resourceCulture);
            }
        }
        
        internal static string Property_TableColumnHeader_Cells {
            get {
                return ResourceManager.GetString("Property_TableColumnHeader_Cells", resourceCulture);
            }
        }
        
        internal static string Property_TableColumnHeader_FillColor {
            get {
                return ResourceManager.GetString("Property_TableColumnHeader_FillColor", resourceCulture);
            }
        }
        
        internal static string Property_TableColumnHeader_Height {
            get {
                return ResourceManager.GetString("Property_TableColumnHeader_Height", resourceCulture);
            }
        }
        
        internal static string Property_TableColumnHeader_Text {
            get {
                return ResourceManager.GetString("Property_TableColumnHeader_Text", resourceCulture);
            }
        }
        
        internal static string Property_TableColumnHeader_TextColor {
            get {
                return ResourceManager.GetString("Property_TableColumnHeader_TextColor", resourceCulture);
            }
        }
        
        internal static string Property_TableColumnHeader_TextFont {
            get {
                return ResourceManager.GetString("Property_TableColumnHeader_TextFont", resourceCulture);
            }
        }
        
        internal static string Property_TableFooter_FillColor {
            get {
                return ResourceManager.GetString("Property_TableFooter_FillColor", resourceCulture);
            }
        }
        
        internal static string Property_TableFooter_Height {
            get {
                return ResourceManager.GetString("Property_TableFooter_Height", resourceCulture);
            }
        }
        
        internal static string Property_TableFooter_Text {
            get {
                return ResourceManager.GetString("Property_TableFooter_Text", resourceCulture);
            }
        }
        
        internal static string Property_TableFooter_TextColor {
            get {
                return ResourceManager.GetString("Property_TableFooter_TextColor", resourceCulture);
            }
        }
        
        internal static string Property_TableFooter_TextFont {
            get {
                return ResourceManager.GetString("Property_TableFooter_TextFont", resourceCulture);
            }
        }
        
        internal static string Property_TableHeader_FillColor {
            get {
                return ResourceManager.GetString("Property_TableHeader_FillColor", resourceCulture);
            }
        }
        
        internal static string Property_TableHeader_Height {
            get {
                return ResourceManager.GetString("Property_TableHeader_Height", resourceCulture);
            }
        }
        
        internal static string Property_TableHeader_Text {
            get {
                return ResourceManager.GetString("Property_TableHeader_Text", resourceCulture);
            }
        }
        
        internal static string Property_TableHeader_TextColor {
            get {
                return ResourceManager.GetString("Property_TableHeader_TextColor", resourceCulture);
            }
        }
        
        internal static string Property_TableHeader_TextFont {
            get {
                return ResourceManager.GetString("Property_TableHeader_TextFont", resourceCulture);
            }
        }
        
        internal static string Property_TableRow_Cells {
            get {
                return ResourceManager.GetString("Property_TableRow_Cells", resourceCulture);
            }
        }
        
        internal static string Property_TableRow_Height {
            get {
                return ResourceManager.GetString("Property_TableRow_Height", resourceCulture);
            }
        }
        
        internal static string Property_TableRowHeader_Cells {
            get {
                return ResourceManager.GetString("Property_TableRowHeader_Cells", resourceCulture);
            }
        }
        
        internal static string Property_TableRowHeader_Width {
            get {
                return ResourceManager.GetString("Property_TableRowHeader_Width", resourceCulture);
            }
        }
        
        internal static string Property_TextAlign_HorizontalAlign {
            get {
                return ResourceManager.GetString("Property_TextAlign_HorizontalAlign", resourceCulture);
            }
        }
        
        internal static string Property_TextAlign_VerticalAlign {
            get {
                return ResourceManager.GetString("Property_TextAlign_VerticalAlign", resourceCulture);
            }
        }
        
        internal static string Property_TextString_Bounded {
            get {
                return ResourceManager.GetString("Property_TextString_Bounded", resourceCulture);
            }
        }
        
        internal static string Property_TextString_Font {
            get {
                return ResourceManager.GetString("Property_TextString_Font", resourceCulture);
            }
        }
        
        internal static string Property_TextString_Text {
            get {
                return ResourceManager.GetString("Property_TextString_Text", resourceCulture);
            }
        }
        
        internal static string Property_Transparency {
            get {
                return ResourceManager.GetString("Property_Transparency", resourceCulture);
            }
        }
        
        internal static string Property_Trend_BorderColor {
            get {
                return ResourceManager.GetString("Property_Trend_BorderColor", resourceCulture);
            }
        }
        
        internal static string Property_Trend_BorderWidth {
            get {
                return ResourceManager.GetString("Property_Trend_BorderWidth", resourceCulture);
            }
        }
        
        internal static string Property_Trend_DateTimeFormat1 {
            get {
                return ResourceManager.GetString("Property_Trend_DateTimeFormat1", resourceCulture);
            }
        }
        
        internal static string Property_Trend_DateTimeFormat2 {
            get {
                return ResourceManager.GetString("Property_Trend_DateTimeFormat2", resourceCulture);
            }
        }
        
        internal static string Property_Trend_DigitCountX {
            get {
                return ResourceManager.GetString("Property_Trend_DigitCountX", resourceCulture);
            }
        }
        
        internal static string Property_Trend_DigitCountY {
            get {
                return ResourceManager.GetString("Property_Trend_DigitCountY", resourceCulture);
            }
        }
        
        internal static string Property_Trend_FillColor {
            get {
                return ResourceManager.GetString("Property_Trend_FillColor", resourceCulture);
            }
        }
        
        internal static string Property_Trend_FontTimeAxis {
            get {
                return ResourceManager.GetString("Property_Trend_FontTimeAxis", resourceCulture);
            }
        }
        
        internal static string Property_Trend_FontValueAxis {
            get {
                return ResourceManager.GetString("Property_Trend_FontValueAxis", resourceCulture);
            }
        }
        
        internal static string Property_Trend_FontValueAxisColor {
            get {
                return ResourceManager.GetString("Property_Trend_FontValueAxisColor", resourceCulture);
            }
        }
        
        internal static string Property_Trend_GridColor {
            get {
                return ResourceManager.GetString("Property_Trend_GridColor", resourceCulture);
            }
        }
        
        internal static string Property_Trend_GridLineCountX {
            get {
                return ResourceManager.GetString("Property_Trend_GridLineCountX", resourceCulture);
            }
        }
        
        internal static string Property_Trend_GridLineCountY {
            get {
                return ResourceManager.GetString("Property_Trend_GridLineCountY", resourceCulture);
            }
        }
        
        internal static string Property_Trend_GridLineStyle {
            get {
                return ResourceManager.GetString("Property_Trend_GridLineStyle", resourceCulture);
            }
        }
        
        internal static string Property_Trend_GridWidth {
            get {
                return ResourceManager.GetString("Property_Trend_GridWidth", resourceCulture);
            }
        }
        
        internal static string Property_Trend_MaxValue {
            get {
                return ResourceManager.GetString("Property_Trend_MaxValue", resourceCulture);
            }
        }
        
        internal static string Property_Trend_MinValue {
            get {
                return ResourceManager.GetString("Property_Trend_MinValue", resourceCulture);
            }
        }
        
        internal static string Property_Trend_ShowPenNumber {
            get {
                return ResourceManager.GetString("Property_Trend_ShowPenNumber", resourceCulture);
            }
        }
        
        internal static string Property_Trend_TimeAxisStyle {
            get {
                return ResourceManager.GetString("Property_Trend_TimeAxisStyle", resourceCulture);
            }
        }
        
        internal static string Property_Trend_TimeAxisValueCount {
            get {
                return ResourceManager.GetString("Property_Trend_TimeAxisValueCount", resourceCulture);
            }
        }
        
        internal static string Property_Trend_TimeLenght {
            get {
                return ResourceManager.GetString("Property_Trend_TimeLenght", resourceCulture);
            }
        }
        
        internal static string Property_Trend_TrendShowMode {
            get {
                return ResourceManager.GetString("Property_Trend_TrendShowMode", resourceCulture);
            }
        }
        
        internal static string Property_Trend_ValueAxisStyle {
            get {
                return ResourceManager.GetString("Property_Trend_ValueAxisStyle", resourceCulture);
            }
        }
        
        internal static string Property_VertexList {
            get {
                return ResourceManager.GetString("Property_VertexList", resourceCulture);
            }
        }
        
        internal static string Property_VolumeRect_BottomBound {
            get {
                return ResourceManager.GetString("Property_VolumeRect_BottomBound", resourceCulture);
            }
        }
        
        internal static string Property_VolumeRect_FillBrushBottomBound {
            get {
                return ResourceManager.GetString("Property_VolumeRect_FillBrushBottomBound", resourceCulture);
            }
        }
        
        internal static string Property_VolumeRect_FillBrushTopBound {
            get {
                return ResourceManager.GetString("Property_VolumeRect_FillBrushTopBound", resourceCulture);
            }
        }
        
        internal static string Property_VolumeRect_IsInversion {
            get {
                return ResourceManager.GetString("Property_VolumeRect_IsInversion", resourceCulture);
            }
        }
        
        internal static string Property_VolumeRect_TopBound {
            get {
                return ResourceManager.GetString("Property_VolumeRect_TopBound", resourceCulture);
            }
        }
        
        internal static string QQ_Realy_Remove_Pen {
            get {
                return ResourceManager.GetString("QQ_Realy_Remove_Pen", resourceCulture);
            }
        }
        
        internal static string Reaction {
            get {
                return ResourceManager.GetString("Reaction", resourceCulture);
            }
        }
        
        internal static string Rectangle {
            get {
                return ResourceManager.GetString("Rectangle", resourceCulture);
            }
        }
        
        internal static string RoundRect {
            get {
                return ResourceManager.GetString("RoundRect", resourceCulture);
            }
        }
        
        internal static string RtfText {
            get {
                return ResourceManager.GetString("RtfText", resourceCulture);
            }
        }
        
        internal static string RtfTextAlignment_Center {
            get {
                return ResourceManager.GetString("RtfTextAlignment_Center", resourceCulture);
            }
        }
        
        internal static string RtfTextAlignment_Left {
            get {
                return ResourceManager.GetString("RtfTextAlignment_Left", resourceCulture);
            }
        }
        
        internal static string RtfTextAlignment_Right {
            get {
                return ResourceManager.GetString("RtfTextAlignment_Right", resourceCulture);
            }
        }
        
        internal static string RtfTextIntervalType_Double {
            get {
                return ResourceManager.GetString("RtfTextIntervalType_Double", resourceCulture);
            }
        }
        
        internal static string RtfTextIntervalType_Factor {
            get {
                return ResourceManager.GetString("RtfTextIntervalType_Factor", resourceCulture);
            }
        }
        
        internal static string RtfTextIntervalType_Minimum {
            get {
                return ResourceManager.GetString("RtfTextIntervalType_Minimum", resourceCulture);
            }
        }
        
        internal static string RtfTextIntervalType_Sesquialteral {
            get {
                return ResourceManager.GetString("RtfTextIntervalType_Sesquialteral", resourceCulture);
            }
        }
        
        internal static string RtfTextIntervalType_Single {
            get {
                return ResourceManager.GetString("RtfTextIntervalType_Single", resourceCulture);
            }
        }
        
        internal static string RtfTextTrimming_character {
            get {
                return ResourceManager.GetString("RtfTextTrimming_character", resourceCulture);
            }
        }
        
        internal static string RtfTextTrimming_none {
            get {
                return ResourceManager.GetString("RtfTextTrimming_none", resourceCulture);
            }
        }
        
        internal static string RtfTextTrimming_word {
            get {
                return ResourceManager.GetString("RtfTextTrimming_word", resourceCulture);
            }
        }
        
        internal static string ScaleDirection {
            get {
                return ResourceManager.GetString("ScaleDirection", resourceCulture);
            }
        }
        
        internal static string ScaleDirection_DirectScale {
            get {
                return ResourceManager.GetString("ScaleDirection_DirectScale", resourceCulture);
            }
        }
        
        internal static string ScaleDirection_InverseScale {
            get {
                return ResourceManager.GetString("ScaleDirection_InverseScale", resourceCulture);
            }
        }
        
        internal static string Sector {
            get {
                return ResourceManager.GetString("Sector", resourceCulture);
            }
        }
        
        internal static string Segment {
            get {
                return ResourceManager.GetString("Segment", resourceCulture);
            }
        }
        
        internal static string ShowProgress {
            get {
                return ResourceManager.GetString("ShowProgress", resourceCulture);
            }
        }
        
        internal static string ShowProgress_description {
            get {
                return ResourceManager.GetString("ShowProgress_description", resourceCulture);
            }
        }
        
        internal static string SliderAlign {
            get {
                return ResourceManager.GetString("SliderAlign", resourceCulture);
            }
        }
        
        internal static string SliderAlign_Centre {
            get {
                return ResourceManager.GetString("SliderAlign_Centre", resourceCulture);
            }
        }
        
        internal static string SliderAlign_Down {
            get {
                return ResourceManager.GetString("SliderAlign_Down", resourceCulture);
            }
        }
        
        internal static string SliderAlign_Left {
            get {
                return ResourceManager.GetString("SliderAlign_Left", resourceCulture);
            }
        }
        
        internal static string SliderAlign_Right {
            get {
                return ResourceManager.GetString("SliderAlign_Right", resourceCulture);
            }
        }
        
        internal static string SliderAlign_Up {
            get {
                return ResourceManager.GetString("SliderAlign_Up", resourceCulture);
            }
        }
        
        internal static string SliderBinding {
            get {
                return ResourceManager.GetString("SliderBinding", resourceCulture);
            }
        }
        
        internal static string SliderDirection {
            get {
                return ResourceManager.GetString("SliderDirection", resourceCulture);
            }
        }
        
        internal static string SliderDirection_Horizontal {
            get {
                return ResourceManager.GetString("SliderDirection_Horizontal", resourceCulture);
            }
        }
        
        internal static string SliderDirection_Vertical {
            get {
                return ResourceManager.GetString("SliderDirection_Vertical", resourceCulture);
            }
        }
        
        internal static string SliderMaxPosition {
            get {
                return ResourceManager.GetString("SliderMaxPosition", resourceCulture);
            }
        }
        
        internal static string SliderMaxValue {
            get {
                return ResourceManager.GetString("SliderMaxValue", resourceCulture);
            }
        }
        
        internal static string SliderMinPosition {
            get {
                return ResourceManager.GetString("SliderMinPosition", resourceCulture);
            }
        }
        
        internal static string SliderMinValue {
            get {
                return ResourceManager.GetString("SliderMinValue", resourceCulture);
            }
        }
        
        internal static string SliderPathInfo {
            get {
                return ResourceManager.GetString("SliderPathInfo", resourceCulture);
            }
        }
        
        internal static string SliderPathInfoNone {
            get {
                return ResourceManager.GetString("SliderPathInfoNone", resourceCulture);
            }
        }
        
        internal static string StrightLine {
            get {
                return ResourceManager.GetString("StrightLine", resourceCulture);
            }
        }
        
        internal static string Table {
            get {
                return ResourceManager.GetString("Table", resourceCulture);
            }
        }
        
        internal static string Table_Cell {
            get {
                return ResourceManager.GetString("Table_Cell", resourceCulture);
            }
        }
        
        internal static string Table_Collection_Count {
            get {
                return ResourceManager.GetString("Table_Collection_Count", resourceCulture);
            }
        }
        
        internal static string Table_ColumnCollection_FormCaption {
            get {
                return ResourceManager.GetString("Table_ColumnCollection_FormCaption", resourceCulture);
            }
        }
        
        internal static string Table_ColumnCollectionEditor {
            get {
                return ResourceManager.GetString("Table_ColumnCollectionEditor", resourceCulture);
            }
        }
        
        internal static string Table_ColumnHeaders_Count {
            get {
                return ResourceManager.GetString("Table_ColumnHeaders_Count", resourceCulture);
            }
        }
        
        internal static string Table_Columns_Count {
            get {
                return ResourceManager.GetString("Table_Columns_Count", resourceCulture);
            }
        }
        
        internal static string Table_Font_Default {
            get {
                return ResourceManager.GetString("Table_Font_Default", resourceCulture);
            }
        }
        
        internal static string Table_Footers_Count {
            get {
                return ResourceManager.GetString("Table_Footers_Count", resourceCulture);
            }
        }
        
        internal static string Table_Format {
            get {
                return ResourceManager.GetString("Table_Format", resourceCulture);
            }
        }
        
        internal static string Table_HeaderCollection_ActionName {
            get {
                return ResourceManager.GetString("Table_HeaderCollection_ActionName", resourceCulture);
            }
        }
        
        internal static string Table_HeaderCollection_FormCaption {
            get {
                return ResourceManager.GetString("Table_HeaderCollection_FormCaption", resourceCulture);
            }
        }
        
        internal static string Table_Headers_Count {
            get {
                return ResourceManager.GetString("Table_Headers_Count", resourceCulture);
            }
        }
        
        internal static string Table_Position_Bottom {
            get {
                return ResourceManager.GetString("Table_Position_Bottom", resourceCulture);
            }
        }
        
        internal static string Table_Position_Left {
            get {
                return ResourceManager.GetString("Table_Position_Left", resourceCulture);
            }
        }
        
        internal static string Table_Position_Right {
            get {
                return ResourceManager.GetString("Table_Position_Right", resourceCulture);
            }
        }
        
        internal static string Table_Position_Top {
            get {
                return ResourceManager.GetString("Table_Position_Top", resourceCulture);
            }
        }
        
        internal static string Table_Position_Undefined {
            get {
                return ResourceManager.GetString("Table_Position_Undefined", resourceCulture);
            }
        }
        
        internal static string Table_RowHeaders_Count {
            get {
                return ResourceManager.GetString("Table_RowHeaders_Count", resourceCulture);
            }
        }
        
        internal static string Table_Rows_Count {
            get {
                return ResourceManager.GetString("Table_Rows_Count", resourceCulture);
            }
        }
        
        internal static string Table_TableColumnHeaderCollection_FormCaption {
            get {
                return ResourceManager.GetString("Table_TableColumnHeaderCollection_FormCaption", resourceCulture);
            }
        }
        
        internal static string Table_TableColumnHeaderCollectionEditor {
            get {
                return ResourceManager.GetString("Table_TableColumnHeaderCollectionEditor", resourceCulture);
            }
        }
        
        internal static string Table_TableFooter {
            get {
                return ResourceManager.GetString("Table_TableFooter", resourceCulture);
            }
        }
        
        internal static string Table_TableFooterCollection_FormCaption {
            get {
                return ResourceManager.GetString("Table_TableFooterCollection_FormCaption", resourceCulture);
            }
        }
        
        internal static string Table_TableFooterCollectionEditor {
            get {
                return ResourceManager.GetString("Table_TableFooterCollectionEditor", resourceCulture);
            }
        }
        
        internal static string Table_TableRowCollection_FormCaption {
            get {
                return ResourceManager.GetString("Table_TableRowCollection_FormCaption", resourceCulture);
            }
        }
        
        internal static string Table_TableRowHeaderCollection_FormCaption {
            get {
                return ResourceManager.GetString("Table_TableRowHeaderCollection_FormCaption", resourceCulture);
            }
        }
        
        internal static string TableCell_TypeName {
            get {
                return ResourceManager.GetString("TableCell_TypeName", resourceCulture);
            }
        }
        
        internal static string TableCellsChanged {
            get {
                return ResourceManager.GetString("TableCellsChanged", resourceCulture);
            }
        }
        
        internal static string TableColumn_TypeName {
            get {
                return ResourceManager.GetString("TableColumn_TypeName", resourceCulture);
            }
        }
        
        internal static string TableColumnHeader_TypeName {
            get {
                return ResourceManager.GetString("TableColumnHeader_TypeName", resourceCulture);
            }
        }
        
        internal static string TableFooter_TypeName {
            get {
                return ResourceManager.GetString("TableFooter_TypeName", resourceCulture);
            }
        }
        
        internal static string TableHeader_TypeName {
            get {
                return ResourceManager.GetString("TableHeader_TypeName", resourceCulture);
            }
        }
        
        internal static string TableItemsMinLimitMessage {
            get {
                return ResourceManager.GetString("TableItemsMinLimitMessage", resourceCulture);
            }
        }
        
        internal static string TableRow_TypeName {
            get {
                return ResourceManager.GetString("TableRow_TypeName", resourceCulture);
            }
        }
        
        internal static string TableRowHeader_TypeName {
            get {
                return ResourceManager.GetString("TableRowHeader_TypeName", resourceCulture);
            }
        }
        
        internal static string TableRowsRequiredMessage {
            get {
                return ResourceManager.GetString("TableRowsRequiredMessage", resourceCulture);
            }
        }
        
        internal static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        internal static string TextString {
            get {
                return ResourceManager.GetString("TextString", resourceCulture);
            }
        }
        
        internal static string Transformation {
            get {
                return ResourceManager.GetString("Transformation", resourceCulture);
            }
        }
        
        internal static string Transparency_Value_Invalid {
            get {
                return ResourceManager.GetString("Transparency_Value_Invalid", resourceCulture);
            }
        }
        
        internal static string Trend {
            get {
                return ResourceManager.GetString("Trend", resourceCulture);
            }
        }
        
        internal static string Trend_Pens {
            get {
                return ResourceManager.GetString("Trend_Pens", resourceCulture);
            }
        }
        
        internal static string Trend_TimeAxis {
            get {
                return ResourceManager.GetString("Trend_TimeAxis", resourceCulture);
            }
        }
        
        internal static string Trend_ValueAxis {
            get {
                return ResourceManager.GetString("Trend_ValueAxis", resourceCulture);
            }
        }
        
        internal static string TrendLink {
            get {
                return ResourceManager.GetString("TrendLink", resourceCulture);
            }
        }
        
        internal static string TrendParametr {
            get {
                return ResourceManager.GetString("TrendParametr", resourceCulture);
            }
        }
        
        internal static string TrendType {
            get {
                return ResourceManager.GetString("TrendType", resourceCulture);
            }
        }
        
        internal static string UndoCommand_Change_Figure {
            get {
                return ResourceManager.GetString("UndoCommand_Change_Figure", resourceCulture);
            }
        }
        
        internal static string UndoCommand_Primitive_Property {
            get {
                return ResourceManager.GetString("UndoCommand_Primitive_Property", resourceCulture);
            }
        }
        
        internal static string UndoCommand_Primitive_ShowPenNumber {
            get {
                return ResourceManager.GetString("UndoCommand_Primitive_ShowPenNumber", resourceCulture);
            }
        }
        
        internal static string UndoCommand_RoundRect_RoundRadius {
            get {
                return ResourceManager.GetString("UndoCommand_RoundRect_RoundRadius", resourceCulture);
            }
        }
        
        internal static string UndoCommand_VolumeRect_Bound {
            get {
                return ResourceManager.GetString("UndoCommand_VolumeRect_Bound", resourceCulture);
            }
        }
        
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        internal static string ValueOrLink {
            get {
                return ResourceManager.GetString("ValueOrLink", resourceCulture);
            }
        }
        
        internal static string Vertex {
            get {
                return ResourceManager.GetString("Vertex", resourceCulture);
            }
        }
        
        internal static string VerticalTextAlign_Bottom {
            get {
                return ResourceManager.GetString("VerticalTextAlign_Bottom", resourceCulture);
            }
        }
        
        internal static string VerticalTextAlign_Middle {
            get {
                return ResourceManager.GetString("VerticalTextAlign_Middle", resourceCulture);
            }
        }
        
        internal static string VerticalTextAlign_Top {
            get {
                return ResourceManager.GetString("VerticalTextAlign_Top", resourceCulture);
            }
        }
        
        internal static string VolumeRectangle {
            get {
                return ResourceManager.GetString("VolumeRectangle", resourceCulture);
            }
        }
    }
}
