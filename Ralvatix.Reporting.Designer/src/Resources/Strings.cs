/*
 * Gives typed, read-only access to the localized texts in the embedded Strings resources. One
 * ResourceManager is created on first use and shared by every property. Each property looks up the
 * key equal to its own name under Culture on every read. Nothing is cached in this class, so a
 * change to Culture affects the next read of any property. The report viewer uses these texts as
 * error messages, document map captions and zoom menu labels.
 */
using System.Globalization;
using System.Resources;

namespace Ralvatix.Reporting.Designer.Resources
{
	/// <summary>
	/// Strongly typed access to the Strings resources.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// Stays null until the ResourceManager property is first read, then holds the single
		/// manager that all lookups go through.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// All string properties reach the resources only through this getter, so none of them
		/// needs to know the resource's base name or assembly.
		/// </summary>
		internal static ResourceManager ResourceManager
		{
			get
			{
				// Because of this null check, the manager is built once and reused. The resource
				// sets it has already loaded for a culture serve later lookups instead of being
				// read from the assembly again.
				if (s_resourceManager == null)
				{
					// The base name must match the embedded resource's full name. If no resources
					// exist under this name for the requested culture or its neutral fallback,
					// GetString throws MissingManifestResourceException instead of returning a
					// text.
					s_resourceManager = new ResourceManager("Ralvatix.Reporting.Designer.Resources.Strings", typeof(Strings).Assembly);
				}
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Null until a caller sets it. With null, GetString uses the current thread's UI culture.
		/// With a specific culture, texts missing there are taken from its parent cultures and
		/// finally from the neutral resources, so a partly translated set still returns a text for
		/// every key the neutral set has.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Every property from here on passes a literal key equal to its own name, so renaming a
		/// property without renaming its resource key, or the reverse, breaks that lookup.
		/// GetString returns null, not an exception, when a key exists in no culture, so callers
		/// can get null text.
		/// </summary>
		internal static string AddColumn
		{
			get { return ResourceManager.GetString("AddColumn", Culture); }
		}

		internal static string Blank
		{
			get { return ResourceManager.GetString("Blank", Culture); }
		}

		internal static string Body
		{
			get { return ResourceManager.GetString("Body", Culture); }
		}

		internal static string BringToFront
		{
			get { return ResourceManager.GetString("BringToFront", Culture); }
		}

		internal static string CannotAddFildFromDifferentTables
		{
			get { return ResourceManager.GetString("CannotAddFildFromDifferentTables", Culture); }
		}

		internal static string CannotSaveBecauseErrors
		{
			get { return ResourceManager.GetString("CannotSaveBecauseErrors", Culture); }
		}

		internal static string ChartAreaType
		{
			get { return ResourceManager.GetString("ChartAreaType", Culture); }
		}

		internal static string ChartBarType
		{
			get { return ResourceManager.GetString("ChartBarType", Culture); }
		}

		internal static string ChartBobleType
		{
			get { return ResourceManager.GetString("ChartBobleType", Culture); }
		}

		internal static string ChartColumnType
		{
			get { return ResourceManager.GetString("ChartColumnType", Culture); }
		}

		internal static string ChartDataChanged
		{
			get { return ResourceManager.GetString("ChartDataChanged", Culture); }
		}

		internal static string ChartDoughuntType
		{
			get { return ResourceManager.GetString("ChartDoughuntType", Culture); }
		}

		internal static string ChartExplodedeSubType
		{
			get { return ResourceManager.GetString("ChartExplodedeSubType", Culture); }
		}

		internal static string ChartLineSubType
		{
			get { return ResourceManager.GetString("ChartLineSubType", Culture); }
		}

		internal static string ChartLineType
		{
			get { return ResourceManager.GetString("ChartLineType", Culture); }
		}

		internal static string ChartPercentStackedSubType
		{
			get { return ResourceManager.GetString("ChartPercentStackedSubType", Culture); }
		}

		internal static string ChartPieType
		{
			get { return ResourceManager.GetString("ChartPieType", Culture); }
		}

		internal static string ChartPlainSubType
		{
			get { return ResourceManager.GetString("ChartPlainSubType", Culture); }
		}

		internal static string ChartScatterType
		{
			get { return ResourceManager.GetString("ChartScatterType", Culture); }
		}

		internal static string ChartSmoothSubType
		{
			get { return ResourceManager.GetString("ChartSmoothSubType", Culture); }
		}

		internal static string ChartStackedSubType
		{
			get { return ResourceManager.GetString("ChartStackedSubType", Culture); }
		}

		internal static string ChartType
		{
			get { return ResourceManager.GetString("ChartType", Culture); }
		}

		internal static string ControlNotFound
		{
			get { return ResourceManager.GetString("ControlNotFound", Culture); }
		}

		internal static string Copy
		{
			get { return ResourceManager.GetString("Copy", Culture); }
		}

		internal static string CsvFileNameEditor_Filter
		{
			get { return ResourceManager.GetString("CsvFileNameEditor_Filter", Culture); }
		}

		internal static string Cut
		{
			get { return ResourceManager.GetString("Cut", Culture); }
		}

		internal static string DataSources
		{
			get { return ResourceManager.GetString("DataSources", Culture); }
		}

		internal static string DefaultParameterName
		{
			get { return ResourceManager.GetString("DefaultParameterName", Culture); }
		}

		internal static string Delete
		{
			get { return ResourceManager.GetString("Delete", Culture); }
		}

		internal static string DeleteColumn
		{
			get { return ResourceManager.GetString("DeleteColumn", Culture); }
		}

		internal static string DeleteRow
		{
			get { return ResourceManager.GetString("DeleteRow", Culture); }
		}

		internal static string DirectionColumn
		{
			get { return ResourceManager.GetString("DirectionColumn", Culture); }
		}

		internal static string DragDropOperation
		{
			get { return ResourceManager.GetString("DragDropOperation", Culture); }
		}

		internal static string ExportExcel
		{
			get { return ResourceManager.GetString("ExportExcel", Culture); }
		}

		internal static string ExportPDF
		{
			get { return ResourceManager.GetString("ExportPDF", Culture); }
		}

		internal static string ExportToExcel
		{
			get { return ResourceManager.GetString("ExportToExcel", Culture); }
		}

		internal static string Expression
		{
			get { return ResourceManager.GetString("Expression", Culture); }
		}

		internal static string ExpressionColumn
		{
			get { return ResourceManager.GetString("ExpressionColumn", Culture); }
		}

		internal static string FilterExpressionValueEmpty
		{
			get { return ResourceManager.GetString("FilterExpressionValueEmpty", Culture); }
		}

		internal static string FilterExpressionValueError
		{
			get { return ResourceManager.GetString("FilterExpressionValueError", Culture); }
		}

		internal static string FiltersList
		{
			get { return ResourceManager.GetString("FiltersList", Culture); }
		}

		internal static string FixErrorsAndSave
		{
			get { return ResourceManager.GetString("FixErrorsAndSave", Culture); }
		}

		internal static string Footer
		{
			get { return ResourceManager.GetString("Footer", Culture); }
		}

		internal static string GroupExpressionNotSet
		{
			get { return ResourceManager.GetString("GroupExpressionNotSet", Culture); }
		}

		internal static string Header
		{
			get { return ResourceManager.GetString("Header", Culture); }
		}

		internal static string HostNotFound
		{
			get { return ResourceManager.GetString("HostNotFound", Culture); }
		}

		internal static string InsertColumnError
		{
			get { return ResourceManager.GetString("InsertColumnError", Culture); }
		}

		internal static string InsertColumnToLeft
		{
			get { return ResourceManager.GetString("InsertColumnToLeft", Culture); }
		}

		internal static string InsertColumnToRight
		{
			get { return ResourceManager.GetString("InsertColumnToRight", Culture); }
		}

		internal static string InsertRowAbove
		{
			get { return ResourceManager.GetString("InsertRowAbove", Culture); }
		}

		internal static string InsertRowBelow
		{
			get { return ResourceManager.GetString("InsertRowBelow", Culture); }
		}

		internal static string InsertRowError
		{
			get { return ResourceManager.GetString("InsertRowError", Culture); }
		}

		internal static string ItemNotFoundInCollection
		{
			get { return ResourceManager.GetString("ItemNotFoundInCollection", Culture); }
		}

		internal static string MergeCells
		{
			get { return ResourceManager.GetString("MergeCells", Culture); }
		}

		internal static string ModelItemAlreadyAssigned
		{
			get { return ResourceManager.GetString("ModelItemAlreadyAssigned", Culture); }
		}

		internal static string NestedReportItemReplaced
		{
			get { return ResourceManager.GetString("NestedReportItemReplaced", Culture); }
		}

		internal static string OperatorColumn
		{
			get { return ResourceManager.GetString("OperatorColumn", Culture); }
		}

		internal static string ParameterDisplayNameIsEmpty
		{
			get { return ResourceManager.GetString("ParameterDisplayNameIsEmpty", Culture); }
		}

		internal static string ParameterNameIsEmpty
		{
			get { return ResourceManager.GetString("ParameterNameIsEmpty", Culture); }
		}

		internal static string ParameterNameIsNotUnique
		{
			get { return ResourceManager.GetString("ParameterNameIsNotUnique", Culture); }
		}

		internal static string ParameterNameIsNotValid
		{
			get { return ResourceManager.GetString("ParameterNameIsNotValid", Culture); }
		}

		internal static string Paste
		{
			get { return ResourceManager.GetString("Paste", Culture); }
		}

		internal static string Properties
		{
			get { return ResourceManager.GetString("Properties", Culture); }
		}

		internal static string RefreshDataSource
		{
			get { return ResourceManager.GetString("RefreshDataSource", Culture); }
		}

		internal static string ReportChartName
		{
			get { return ResourceManager.GetString("ReportChartName", Culture); }
		}

		/// <summary>
		/// The viewer uses this as the caption of the document map's root node whenever no
		/// non-empty name has been given to LoadDocmapRootName. It is read again on each rename, so
		/// it follows Culture.
		/// </summary>
		internal static string ReportDocMap
		{
			get { return ResourceManager.GetString("ReportDocMap", Culture); }
		}

		internal static string ReportImageName
		{
			get { return ResourceManager.GetString("ReportImageName", Culture); }
		}

		internal static string ReportItemAdded
		{
			get { return ResourceManager.GetString("ReportItemAdded", Culture); }
		}

		internal static string ReportItemsDeserializationError
		{
			get { return ResourceManager.GetString("ReportItemsDeserializationError", Culture); }
		}

		internal static string ReportLineName
		{
			get { return ResourceManager.GetString("ReportLineName", Culture); }
		}

		internal static string ReportParametersChanged
		{
			get { return ResourceManager.GetString("ReportParametersChanged", Culture); }
		}

		internal static string ReportRectangleName
		{
			get { return ResourceManager.GetString("ReportRectangleName", Culture); }
		}

		internal static string ReportTableName
		{
			get { return ResourceManager.GetString("ReportTableName", Culture); }
		}

		internal static string ReportTextBoxName
		{
			get { return ResourceManager.GetString("ReportTextBoxName", Culture); }
		}

		internal static string ReportToolBoxItems
		{
			get { return ResourceManager.GetString("ReportToolBoxItems", Culture); }
		}

		internal static string ReportVeiwerFindStringNotFound
		{
			get { return ResourceManager.GetString("ReportVeiwerFindStringNotFound", Culture); }
		}

		internal static string ReportVeiwerTitle
		{
			get { return ResourceManager.GetString("ReportVeiwerTitle", Culture); }
		}

		internal static string ReportViewerCurrentPage
		{
			get { return ResourceManager.GetString("ReportViewerCurrentPage", Culture); }
		}

		internal static string ReportViewerExportReport
		{
			get { return ResourceManager.GetString("ReportViewerExportReport", Culture); }
		}

		internal static string ReportViewerFind
		{
			get { return ResourceManager.GetString("ReportViewerFind", Culture); }
		}

		internal static string ReportViewerFindNext
		{
			get { return ResourceManager.GetString("ReportViewerFindNext", Culture); }
		}

		internal static string ReportViewerFindThis
		{
			get { return ResourceManager.GetString("ReportViewerFindThis", Culture); }
		}

		internal static string ReportViewerFirstPage
		{
			get { return ResourceManager.GetString("ReportViewerFirstPage", Culture); }
		}

		internal static string ReportViewerHelp
		{
			get { return ResourceManager.GetString("ReportViewerHelp", Culture); }
		}

		internal static string ReportViewerLastPage
		{
			get { return ResourceManager.GetString("ReportViewerLastPage", Culture); }
		}

		internal static string ReportViewerNextPage
		{
			get { return ResourceManager.GetString("ReportViewerNextPage", Culture); }
		}

		internal static string ReportViewerPageSetup
		{
			get { return ResourceManager.GetString("ReportViewerPageSetup", Culture); }
		}

		/// <summary>
		/// This text becomes a dictionary key and a menu caption in the viewer's zoom submenu, and
		/// it is passed to the toolbar's SetZooming when that item is clicked. It must not be null
		/// and must differ from the whole-page text and from labels such as "100%". Otherwise
		/// Dictionary.Add throws when the context menu opens.
		/// </summary>
		internal static string ReportViewerPageWidth
		{
			get { return ResourceManager.GetString("ReportViewerPageWidth", Culture); }
		}

		internal static string ReportViewerPreviousPage
		{
			get { return ResourceManager.GetString("ReportViewerPreviousPage", Culture); }
		}

		internal static string ReportViewerPrint
		{
			get { return ResourceManager.GetString("ReportViewerPrint", Culture); }
		}

		internal static string ReportViewerPrintLayout
		{
			get { return ResourceManager.GetString("ReportViewerPrintLayout", Culture); }
		}

		/// <summary>
		/// The viewer uses this as the message of a ReportingException that wraps a failure to
		/// queue the print dialog. The exception is shown in a modal message dialog.
		/// </summary>
		internal static string ReportViewerPrintingError
		{
			get { return ResourceManager.GetString("ReportViewerPrintingError", Culture); }
		}

		internal static string ReportViewerRefresh
		{
			get { return ResourceManager.GetString("ReportViewerRefresh", Culture); }
		}

		/// <summary>
		/// The viewer's ReportError handler puts this text in a ReportingException around the
		/// viewer's own exception and shows it. The handler then marks the error handled, and the
		/// toolbar stays disabled until a later render completes or rendering is stopped.
		/// </summary>
		internal static string ReportViewerRenderingError
		{
			get { return ResourceManager.GetString("ReportViewerRenderingError", Culture); }
		}

		internal static string ReportViewerShowHideDocMap
		{
			get { return ResourceManager.GetString("ReportViewerShowHideDocMap", Culture); }
		}

		internal static string ReportViewerShowHideParms
		{
			get { return ResourceManager.GetString("ReportViewerShowHideParms", Culture); }
		}

		internal static string ReportViewerShowHideReportParams
		{
			get { return ResourceManager.GetString("ReportViewerShowHideReportParams", Culture); }
		}

		internal static string ReportViewerStopRendering
		{
			get { return ResourceManager.GetString("ReportViewerStopRendering", Culture); }
		}

		/// <summary>
		/// Like the page-width text, this becomes a key in the zoom submenu's dictionary, mapped to
		/// FullPage mode with a percent of 0 that the viewer ignores. A translation equal to the
		/// page-width text or a percent label, or a missing key that yields null, makes the submenu
		/// fail to build.
		/// </summary>
		internal static string ReportViewerWholePage
		{
			get { return ResourceManager.GetString("ReportViewerWholePage", Culture); }
		}

		/// <summary>
		/// Read on each lookup like the others, so a Culture change made while the viewer is open
		/// shows up on the next read of this caption.
		/// </summary>
		internal static string ReportViewerZoom
		{
			get { return ResourceManager.GetString("ReportViewerZoom", Culture); }
		}

		internal static string Rotate
		{
			get { return ResourceManager.GetString("Rotate", Culture); }
		}

		internal static string Select
		{
			get { return ResourceManager.GetString("Select", Culture); }
		}

		internal static string SelectReport
		{
			get { return ResourceManager.GetString("SelectReport", Culture); }
		}

		internal static string SendToBack
		{
			get { return ResourceManager.GetString("SendToBack", Culture); }
		}

		internal static string ServiceNotFound
		{
			get { return ResourceManager.GetString("ServiceNotFound", Culture); }
		}

		internal static string SortingList
		{
			get { return ResourceManager.GetString("SortingList", Culture); }
		}

		internal static string SplitCells
		{
			get { return ResourceManager.GetString("SplitCells", Culture); }
		}

		internal static string TableDetails
		{
			get { return ResourceManager.GetString("TableDetails", Culture); }
		}

		internal static string TableFooter
		{
			get { return ResourceManager.GetString("TableFooter", Culture); }
		}

		internal static string TableHeader
		{
			get { return ResourceManager.GetString("TableHeader", Culture); }
		}

		internal static string TableSizeChanged
		{
			get { return ResourceManager.GetString("TableSizeChanged", Culture); }
		}

		/// <summary>
		/// This is the last of the keyed properties. Adding a text means adding a resource entry
		/// and a property whose name and literal key are the same.
		/// </summary>
		internal static string ValueColumn
		{
			get { return ResourceManager.GetString("ValueColumn", Culture); }
		}
	}
}
