/*
 * Exposes entries of the Strings resource set as read-only properties, each named after its
 * resource key. The ResourceManager is built lazily on first use and then shared by every
 * property. Each getter asks that manager for its key in Culture. Culture starts null, in which
 * case the manager resolves against the thread's current UI culture; assigning it redirects all
 * later reads. LR in this assembly opens the same resource base name through its own manager and
 * ignores Culture, so the two can return different languages for one key.
 */
using System.Globalization;
using System.Resources;

namespace Ralvatix.Reporting.Core.Resources
{
	/// <summary>
	/// Strongly typed access to the Strings resources.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// Stays null until the first read of ResourceManager. After that, every getter reuses this
		/// instance along with the resource sets it has already loaded.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// Also lets other code in the assembly use the manager directly, for example to read a key
		/// with an explicit culture or a key that has no property here.
		/// </summary>
		internal static ResourceManager ResourceManager
		{
			get
			{
				// Creation waits until this point, so merely loading the class touches no
				// resources; the first property read anywhere pays the cost of building the
				// manager.
				if (s_resourceManager == null)
				{
					// The base name is fixed text here, whereas LR derives its base name from its
					// namespace. The two coincide only while that namespace stays
					// Ralvatix.Reporting.Core.Resources, and the name must match the embedded
					// resources for any lookup to succeed.
					s_resourceManager = new ResourceManager("Ralvatix.Reporting.Core.Resources.Strings", typeof(Strings).Assembly);
				}
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Null by default, in which case ResourceManager.GetString uses
		/// CultureInfo.CurrentUICulture. For example, with Culture null and a ru-RU UI culture, the
		/// lookup tries ru-RU, then ru, then the neutral resources. Because the property is static,
		/// one assignment changes the language for every thread.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Like every property below, this getter performs the lookup on each access and keeps
		/// nothing itself. If no culture in the fallback chain, the neutral one included, holds the
		/// key, the result is null.
		/// </summary>
		internal static string AbsOrRelPathToDataDir
		{
			get { return ResourceManager.GetString("AbsOrRelPathToDataDir", Culture); }
		}

		internal static string ActionSet
		{
			get { return ResourceManager.GetString("ActionSet", Culture); }
		}

		/// <summary>
		/// For example, with Culture set to CultureInfo.InvariantCulture the lookup skips satellite
		/// assemblies and reads the neutral resources directly.
		/// </summary>
		internal static string Add
		{
			get { return ResourceManager.GetString("Add", Culture); }
		}

		internal static string AggregateFunctions
		{
			get { return ResourceManager.GetString("AggregateFunctions", Culture); }
		}

		/// <summary>
		/// The text comes back exactly as stored. If it contains placeholders, the caller must
		/// format it, since unlike LR.GetString(name, args) no arguments are applied here.
		/// </summary>
		internal static string ArgumentNull
		{
			get { return ResourceManager.GetString("ArgumentNull", Culture); }
		}

		internal static string ArgumentTypeMismatch
		{
			get { return ResourceManager.GetString("ArgumentTypeMismatch", Culture); }
		}

		internal static string ArithmeticOperators
		{
			get { return ResourceManager.GetString("ArithmeticOperators", Culture); }
		}

		internal static string AtLeastOneSectionMustBePresent
		{
			get { return ResourceManager.GetString("AtLeastOneSectionMustBePresent", Culture); }
		}

		internal static string AuthorSet
		{
			get { return ResourceManager.GetString("AuthorSet", Culture); }
		}

		internal static string AutoRefreshSet
		{
			get { return ResourceManager.GetString("AutoRefreshSet", Culture); }
		}

		internal static string AxisVisibleSet
		{
			get { return ResourceManager.GetString("AxisVisibleSet", Culture); }
		}

		internal static string BackButtonToolTip
		{
			get { return ResourceManager.GetString("BackButtonToolTip", Culture); }
		}

		internal static string BackMenuItemText
		{
			get { return ResourceManager.GetString("BackMenuItemText", Culture); }
		}

		internal static string BitShiftOperators
		{
			get { return ResourceManager.GetString("BitShiftOperators", Culture); }
		}

		internal static string BookMarkSet
		{
			get { return ResourceManager.GetString("BookMarkSet", Culture); }
		}

		/// <summary>
		/// BookMarkSet and Bookmark differ only in the case of one letter. ResourceManager compares
		/// keys case-sensitively by default, so each property must keep its own exact spelling.
		/// </summary>
		internal static string Bookmark
		{
			get { return ResourceManager.GetString("Bookmark", Culture); }
		}

		internal static string BooleanParameter
		{
			get { return ResourceManager.GetString("BooleanParameter", Culture); }
		}

		internal static string BorderColorChanged
		{
			get { return ResourceManager.GetString("BorderColorChanged", Culture); }
		}

		internal static string BorderStyleChanged
		{
			get { return ResourceManager.GetString("BorderStyleChanged", Culture); }
		}

		internal static string BorderWidthChanged
		{
			get { return ResourceManager.GetString("BorderWidthChanged", Culture); }
		}

		internal static string BottomMarginSet
		{
			get { return ResourceManager.GetString("BottomMarginSet", Culture); }
		}

		internal static string CanGrowSet
		{
			get { return ResourceManager.GetString("CanGrowSet", Culture); }
		}

		internal static string CanShrinkSet
		{
			get { return ResourceManager.GetString("CanShrinkSet", Culture); }
		}

		/// <summary>
		/// Members follow ordinal key order, where uppercase letters rank below lowercase, so
		/// Cancel sorts after CanShrinkSet ('S' is 0x53, 'c' is 0x63). A new key belongs at its
		/// ordinal position.
		/// </summary>
		internal static string Cancel
		{
			get { return ResourceManager.GetString("Cancel", Culture); }
		}

		internal static string CannotDecreaseZindex
		{
			get { return ResourceManager.GetString("CannotDecreaseZindex", Culture); }
		}

		internal static string CannotIncreaseZindex
		{
			get { return ResourceManager.GetString("CannotIncreaseZindex", Culture); }
		}

		internal static string CaptionSet
		{
			get { return ResourceManager.GetString("CaptionSet", Culture); }
		}

		internal static string CategoryGroupingAdded
		{
			get { return ResourceManager.GetString("CategoryGroupingAdded", Culture); }
		}

		internal static string CategoryGroupingChanged
		{
			get { return ResourceManager.GetString("CategoryGroupingChanged", Culture); }
		}

		internal static string CategoryGroupingRemoved
		{
			get { return ResourceManager.GetString("CategoryGroupingRemoved", Culture); }
		}

		internal static string CellMustContainExactlyOneReportItem
		{
			get { return ResourceManager.GetString("CellMustContainExactlyOneReportItem", Culture); }
		}

		internal static string CellNotFoundInCollection
		{
			get { return ResourceManager.GetString("CellNotFoundInCollection", Culture); }
		}

		internal static string ChangeCredentialsText
		{
			get { return ResourceManager.GetString("ChangeCredentialsText", Culture); }
		}

		internal static string ChartElementOutputSet
		{
			get { return ResourceManager.GetString("ChartElementOutputSet", Culture); }
		}

		internal static string ChartMustBeMultivalueType
		{
			get { return ResourceManager.GetString("ChartMustBeMultivalueType", Culture); }
		}

		internal static string ChartSeriesAdded
		{
			get { return ResourceManager.GetString("ChartSeriesAdded", Culture); }
		}

		internal static string ChartSeriesChanged
		{
			get { return ResourceManager.GetString("ChartSeriesChanged", Culture); }
		}

		internal static string ChartSeriesRemoved
		{
			get { return ResourceManager.GetString("ChartSeriesRemoved", Culture); }
		}

		internal static string ChartSeriesReusing
		{
			get { return ResourceManager.GetString("ChartSeriesReusing", Culture); }
		}

		internal static string ChartSubtypeSet
		{
			get { return ResourceManager.GetString("ChartSubtypeSet", Culture); }
		}

		internal static string ChartTypeSet
		{
			get { return ResourceManager.GetString("ChartTypeSet", Culture); }
		}

		internal static string ClusteredSet
		{
			get { return ResourceManager.GetString("ClusteredSet", Culture); }
		}

		internal static string ColSpanChanged
		{
			get { return ResourceManager.GetString("ColSpanChanged", Culture); }
		}

		internal static string ColumnNotFound
		{
			get { return ResourceManager.GetString("ColumnNotFound", Culture); }
		}

		internal static string ColumnSpacingSet
		{
			get { return ResourceManager.GetString("ColumnSpacingSet", Culture); }
		}

		internal static string ColumnsSet
		{
			get { return ResourceManager.GetString("ColumnsSet", Culture); }
		}

		internal static string CommonFunctions
		{
			get { return ResourceManager.GetString("CommonFunctions", Culture); }
		}

		internal static string ComparisonOperators
		{
			get { return ResourceManager.GetString("ComparisonOperators", Culture); }
		}

		internal static string ConcatenationOperators
		{
			get { return ResourceManager.GetString("ConcatenationOperators", Culture); }
		}

		/// <summary>
		/// For example, with Culture null and a de-AT UI culture, the manager looks for de-AT, then
		/// de, then the neutral resources, and returns the first entry it finds.
		/// </summary>
		internal static string Constants
		{
			get { return ResourceManager.GetString("Constants", Culture); }
		}

		internal static string ConversionFunctions
		{
			get { return ResourceManager.GetString("ConversionFunctions", Culture); }
		}

		internal static string CreationTimeParameter
		{
			get { return ResourceManager.GetString("CreationTimeParameter", Culture); }
		}

		internal static string CrossAtSet
		{
			get { return ResourceManager.GetString("CrossAtSet", Culture); }
		}

		internal static string CurrentPageTextBoxToolTip
		{
			get { return ResourceManager.GetString("CurrentPageTextBoxToolTip", Culture); }
		}

		internal static string DataElementNameSet
		{
			get { return ResourceManager.GetString("DataElementNameSet", Culture); }
		}

		internal static string DataElementOutputSet
		{
			get { return ResourceManager.GetString("DataElementOutputSet", Culture); }
		}

		internal static string DataElementStyleSet
		{
			get { return ResourceManager.GetString("DataElementStyleSet", Culture); }
		}

		internal static string DataPointAdded
		{
			get { return ResourceManager.GetString("DataPointAdded", Culture); }
		}

		internal static string DataPointChanged
		{
			get { return ResourceManager.GetString("DataPointChanged", Culture); }
		}

		internal static string DataPointRemoved
		{
			get { return ResourceManager.GetString("DataPointRemoved", Culture); }
		}

		internal static string DataSetNameSet
		{
			get { return ResourceManager.GetString("DataSetNameSet", Culture); }
		}

		internal static string DataSourceName
		{
			get { return ResourceManager.GetString("DataSourceName", Culture); }
		}

		internal static string DataSourceNameIsEmpty
		{
			get { return ResourceManager.GetString("DataSourceNameIsEmpty", Culture); }
		}

		internal static string DataSourceNameIsNotUnique
		{
			get { return ResourceManager.GetString("DataSourceNameIsNotUnique", Culture); }
		}

		internal static string DataSourceTypeIsNotSelected
		{
			get { return ResourceManager.GetString("DataSourceTypeIsNotSelected", Culture); }
		}

		internal static string DataSourcesDoNotMatch
		{
			get { return ResourceManager.GetString("DataSourcesDoNotMatch", Culture); }
		}

		internal static string DataValueIndexIsOutOfRange
		{
			get { return ResourceManager.GetString("DataValueIndexIsOutOfRange", Culture); }
		}

		internal static string Datasets
		{
			get { return ResourceManager.GetString("Datasets", Culture); }
		}

		internal static string DateFunctions
		{
			get { return ResourceManager.GetString("DateFunctions", Culture); }
		}

		internal static string DateTimeParameter
		{
			get { return ResourceManager.GetString("DateTimeParameter", Culture); }
		}

		internal static string DefaultEmailingOptionsChanged
		{
			get { return ResourceManager.GetString("DefaultEmailingOptionsChanged", Culture); }
		}

		internal static string DefaultEmailingOptionsName
		{
			get { return ResourceManager.GetString("DefaultEmailingOptionsName", Culture); }
		}

		internal static string DefaultFolderPublishOptionsChanged
		{
			get { return ResourceManager.GetString("DefaultFolderPublishOptionsChanged", Culture); }
		}

		internal static string DefaultFolderPublishOptionsName
		{
			get { return ResourceManager.GetString("DefaultFolderPublishOptionsName", Culture); }
		}

		internal static string DefaultFtpPublishOptionsChanged
		{
			get { return ResourceManager.GetString("DefaultFtpPublishOptionsChanged", Culture); }
		}

		internal static string DefaultFtpPublishOptionsName
		{
			get { return ResourceManager.GetString("DefaultFtpPublishOptionsName", Culture); }
		}

		internal static string DefaultPrinterOptionsChanged
		{
			get { return ResourceManager.GetString("DefaultPrinterOptionsChanged", Culture); }
		}

		internal static string DefaultPrinterOptionsName
		{
			get { return ResourceManager.GetString("DefaultPrinterOptionsName", Culture); }
		}

		internal static string DescriptionSet
		{
			get { return ResourceManager.GetString("DescriptionSet", Culture); }
		}

		/// <summary>
		/// Changing Culture does not alter strings already handed out; a caller sees the new
		/// language only by reading the property again.
		/// </summary>
		internal static string DeserializationError
		{
			get { return ResourceManager.GetString("DeserializationError", Culture); }
		}

		internal static string DetailsPresentChanged
		{
			get { return ResourceManager.GetString("DetailsPresentChanged", Culture); }
		}

		internal static string DimensionOutOfRange
		{
			get { return ResourceManager.GetString("DimensionOutOfRange", Culture); }
		}

		internal static string DocumentMapButtonToolTip
		{
			get { return ResourceManager.GetString("DocumentMapButtonToolTip", Culture); }
		}

		internal static string DocumentMapMenuItemText
		{
			get { return ResourceManager.GetString("DocumentMapMenuItemText", Culture); }
		}

		internal static string DrawingStyleSet
		{
			get { return ResourceManager.GetString("DrawingStyleSet", Culture); }
		}

		internal static string Edit
		{
			get { return ResourceManager.GetString("Edit", Culture); }
		}

		internal static string EditExpression
		{
			get { return ResourceManager.GetString("EditExpression", Culture); }
		}

		internal static string EditImagesExpression
		{
			get { return ResourceManager.GetString("EditImagesExpression", Culture); }
		}

		internal static string EmailAttachmentName
		{
			get { return ResourceManager.GetString("EmailAttachmentName", Culture); }
		}

		internal static string EmailBody
		{
			get { return ResourceManager.GetString("EmailBody", Culture); }
		}

		internal static string EmailFromAddress
		{
			get { return ResourceManager.GetString("EmailFromAddress", Culture); }
		}

		internal static string EmailReplyToAddress
		{
			get { return ResourceManager.GetString("EmailReplyToAddress", Culture); }
		}

		internal static string EmailSubject
		{
			get { return ResourceManager.GetString("EmailSubject", Culture); }
		}

		internal static string EmailingOptionsAdded
		{
			get { return ResourceManager.GetString("EmailingOptionsAdded", Culture); }
		}

		internal static string EmailingOptionsChanged
		{
			get { return ResourceManager.GetString("EmailingOptionsChanged", Culture); }
		}

		internal static string EmailingOptionsCleared
		{
			get { return ResourceManager.GetString("EmailingOptionsCleared", Culture); }
		}

		internal static string EmailingOptionsNameIsNotValid
		{
			get { return ResourceManager.GetString("EmailingOptionsNameIsNotValid", Culture); }
		}

		internal static string EmailingOptionsNameSet
		{
			get { return ResourceManager.GetString("EmailingOptionsNameSet", Culture); }
		}

		internal static string EmailingOptionsRemoved
		{
			get { return ResourceManager.GetString("EmailingOptionsRemoved", Culture); }
		}

		internal static string EmbeddedImages
		{
			get { return ResourceManager.GetString("EmbeddedImages", Culture); }
		}

		internal static string EmptyValueIsNotAcceptedHere
		{
			get { return ResourceManager.GetString("EmptyValueIsNotAcceptedHere", Culture); }
		}

		internal static string EnabledSet
		{
			get { return ResourceManager.GetString("EnabledSet", Culture); }
		}

		internal static string ErrorImportingRdlcFromGivenPath
		{
			get { return ResourceManager.GetString("ErrorImportingRdlcFromGivenPath", Culture); }
		}

		internal static string ErrorWhenRenderReportStreamsEmpty
		{
			get { return ResourceManager.GetString("ErrorWhenRenderReportStreamsEmpty", Culture); }
		}

		internal static string ErrorsWhenGetDataForReport
		{
			get { return ResourceManager.GetString("ErrorsWhenGetDataForReport", Culture); }
		}

		internal static string ExpContextMenu_Copy
		{
			get { return ResourceManager.GetString("ExpContextMenu_Copy", Culture); }
		}

		internal static string ExpContextMenu_Cut
		{
			get { return ResourceManager.GetString("ExpContextMenu_Cut", Culture); }
		}

		internal static string ExpContextMenu_Paste
		{
			get { return ResourceManager.GetString("ExpContextMenu_Paste", Culture); }
		}

		internal static string ExpContextMenu_Redo
		{
			get { return ResourceManager.GetString("ExpContextMenu_Redo", Culture); }
		}

		internal static string ExpContextMenu_SelectAll
		{
			get { return ResourceManager.GetString("ExpContextMenu_SelectAll", Culture); }
		}

		internal static string ExpContextMenu_Undo
		{
			get { return ResourceManager.GetString("ExpContextMenu_Undo", Culture); }
		}

		internal static string ExpirationPeriodChanged
		{
			get { return ResourceManager.GetString("ExpirationPeriodChanged", Culture); }
		}

		internal static string ExportButtonToolTip
		{
			get { return ResourceManager.GetString("ExportButtonToolTip", Culture); }
		}

		internal static string ExportMenuItemText
		{
			get { return ResourceManager.GetString("ExportMenuItemText", Culture); }
		}

		internal static string FailedToGetReportItemNameCreationService
		{
			get { return ResourceManager.GetString("FailedToGetReportItemNameCreationService", Culture); }
		}

		internal static string FailedToGetViewForReportItem
		{
			get { return ResourceManager.GetString("FailedToGetViewForReportItem", Culture); }
		}

		internal static string FalseValue
		{
			get { return ResourceManager.GetString("FalseValue", Culture); }
		}

		/// <summary>
		/// The property name and the key are spelled alike, and the lookup succeeds only for a
		/// resource entry with exactly this spelling, Persent included.
		/// </summary>
		internal static string FileSystemSaveSnapshotFreeSpacePersentChanged
		{
			get { return ResourceManager.GetString("FileSystemSaveSnapshotFreeSpacePersentChanged", Culture); }
		}

		internal static string FindButtonText
		{
			get { return ResourceManager.GetString("FindButtonText", Culture); }
		}

		internal static string FindButtonToolTip
		{
			get { return ResourceManager.GetString("FindButtonToolTip", Culture); }
		}

		internal static string FindNextButtonText
		{
			get { return ResourceManager.GetString("FindNextButtonText", Culture); }
		}

		internal static string FindNextButtonToolTip
		{
			get { return ResourceManager.GetString("FindNextButtonToolTip", Culture); }
		}

		internal static string FirstPageButtonToolTip
		{
			get { return ResourceManager.GetString("FirstPageButtonToolTip", Culture); }
		}

		internal static string FixedHeaderChanged
		{
			get { return ResourceManager.GetString("FixedHeaderChanged", Culture); }
		}

		internal static string FloatParameter
		{
			get { return ResourceManager.GetString("FloatParameter", Culture); }
		}

		internal static string FolderNameIsInvalid
		{
			get { return ResourceManager.GetString("FolderNameIsInvalid", Culture); }
		}

		internal static string FolderOptionsNameIsEmpty
		{
			get { return ResourceManager.GetString("FolderOptionsNameIsEmpty", Culture); }
		}

		internal static string FolderOptionsNameIsNotUnique
		{
			get { return ResourceManager.GetString("FolderOptionsNameIsNotUnique", Culture); }
		}

		internal static string FolderOptionsNameNotContainComma
		{
			get { return ResourceManager.GetString("FolderOptionsNameNotContainComma", Culture); }
		}

		internal static string FolderPublishOptionCleared
		{
			get { return ResourceManager.GetString("FolderPublishOptionCleared", Culture); }
		}

		internal static string FolderPublishOptionsAdded
		{
			get { return ResourceManager.GetString("FolderPublishOptionsAdded", Culture); }
		}

		internal static string FolderPublishOptionsChanged
		{
			get { return ResourceManager.GetString("FolderPublishOptionsChanged", Culture); }
		}

		internal static string FolderPublishOptionsNameSet
		{
			get { return ResourceManager.GetString("FolderPublishOptionsNameSet", Culture); }
		}

		internal static string FolderPublishOptionsRemoved
		{
			get { return ResourceManager.GetString("FolderPublishOptionsRemoved", Culture); }
		}

		internal static string FontChanged
		{
			get { return ResourceManager.GetString("FontChanged", Culture); }
		}

		internal static string FontSizeChanged
		{
			get { return ResourceManager.GetString("FontSizeChanged", Culture); }
		}

		internal static string FontStyleChanged
		{
			get { return ResourceManager.GetString("FontStyleChanged", Culture); }
		}

		internal static string FontWeightChanged
		{
			get { return ResourceManager.GetString("FontWeightChanged", Culture); }
		}

		internal static string FooterIsNotPresent
		{
			get { return ResourceManager.GetString("FooterIsNotPresent", Culture); }
		}

		internal static string FooterIsPresentSet
		{
			get { return ResourceManager.GetString("FooterIsPresentSet", Culture); }
		}

		internal static string FooterPresentChanged
		{
			get { return ResourceManager.GetString("FooterPresentChanged", Culture); }
		}

		/// <summary>
		/// For example, with Culture set to fr-CA and only a neutral and an fr satellite present,
		/// the lookup misses fr-CA, finds fr, and returns its text.
		/// </summary>
		internal static string FreeSpaceLimit
		{
			get { return ResourceManager.GetString("FreeSpaceLimit", Culture); }
		}

		internal static string FtpNotConnected
		{
			get { return ResourceManager.GetString("FtpNotConnected", Culture); }
		}

		internal static string FtpOptionsNameIsEmpty
		{
			get { return ResourceManager.GetString("FtpOptionsNameIsEmpty", Culture); }
		}

		internal static string FtpOptionsNameIsNotUnique
		{
			get { return ResourceManager.GetString("FtpOptionsNameIsNotUnique", Culture); }
		}

		internal static string FtpOptionsNameNotContainComma
		{
			get { return ResourceManager.GetString("FtpOptionsNameNotContainComma", Culture); }
		}

		internal static string FtpPublishOptionCleared
		{
			get { return ResourceManager.GetString("FtpPublishOptionCleared", Culture); }
		}

		internal static string FtpPublishOptionsAdded
		{
			get { return ResourceManager.GetString("FtpPublishOptionsAdded", Culture); }
		}

		internal static string FtpPublishOptionsChanged
		{
			get { return ResourceManager.GetString("FtpPublishOptionsChanged", Culture); }
		}

		internal static string FtpPublishOptionsNameSet
		{
			get { return ResourceManager.GetString("FtpPublishOptionsNameSet", Culture); }
		}

		internal static string FtpPublishOptionsRemoved
		{
			get { return ResourceManager.GetString("FtpPublishOptionsRemoved", Culture); }
		}

		internal static string FtpUriStarting
		{
			get { return ResourceManager.GetString("FtpUriStarting", Culture); }
		}

		internal static string FullNameParameter
		{
			get { return ResourceManager.GetString("FullNameParameter", Culture); }
		}

		/// <summary>
		/// Keys that share a prefix sit together because of the ordinal ordering. This is why the
		/// Functions entries form runs such as FunctionsAggregate, FunctionsConversion and
		/// FunctionsDateTime.
		/// </summary>
		internal static string FunctionsAggregateAvgDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateAvgDescription", Culture); }
		}

		internal static string FunctionsAggregateCountDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateCountDescription", Culture); }
		}

		internal static string FunctionsAggregateCountDistinctDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateCountDistinctDescription", Culture); }
		}

		internal static string FunctionsAggregateCountRowsDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateCountRowsDescription", Culture); }
		}

		internal static string FunctionsAggregateFirstDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateFirstDescription", Culture); }
		}

		internal static string FunctionsAggregateInScopeDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateInScopeDescription", Culture); }
		}

		internal static string FunctionsAggregateLastDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateLastDescription", Culture); }
		}

		internal static string FunctionsAggregateLevelDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateLevelDescription", Culture); }
		}

		internal static string FunctionsAggregateMaxDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateMaxDescription", Culture); }
		}

		internal static string FunctionsAggregateMinDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateMinDescription", Culture); }
		}

		internal static string FunctionsAggregatePreviousDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregatePreviousDescription", Culture); }
		}

		internal static string FunctionsAggregateRowNumberDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateRowNumberDescription", Culture); }
		}

		internal static string FunctionsAggregateRunningValueDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateRunningValueDescription", Culture); }
		}

		internal static string FunctionsAggregateStDevDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateStDevDescription", Culture); }
		}

		internal static string FunctionsAggregateStDevPDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateStDevPDescription", Culture); }
		}

		internal static string FunctionsAggregateSumDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateSumDescription", Culture); }
		}

		internal static string FunctionsAggregateVarDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateVarDescription", Culture); }
		}

		internal static string FunctionsAggregateVarPDescription
		{
			get { return ResourceManager.GetString("FunctionsAggregateVarPDescription", Culture); }
		}

		internal static string FunctionsConversionCBoolDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCBoolDescription", Culture); }
		}

		internal static string FunctionsConversionCByteDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCByteDescription", Culture); }
		}

		internal static string FunctionsConversionCCharDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCCharDescription", Culture); }
		}

		internal static string FunctionsConversionCDateDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCDateDescription", Culture); }
		}

		internal static string FunctionsConversionCDblDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCDblDescription", Culture); }
		}

		internal static string FunctionsConversionCDecDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCDecDescription", Culture); }
		}

		internal static string FunctionsConversionCIntDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCIntDescription", Culture); }
		}

		internal static string FunctionsConversionCLngDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCLngDescription", Culture); }
		}

		internal static string FunctionsConversionCObjDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCObjDescription", Culture); }
		}

		internal static string FunctionsConversionCShortDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCShortDescription", Culture); }
		}

		internal static string FunctionsConversionCSngDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCSngDescription", Culture); }
		}

		internal static string FunctionsConversionCStrDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionCStrDescription", Culture); }
		}

		/// <summary>
		/// Not every key in this family ends in Description; each property has to repeat whatever
		/// the resource entry is actually called, with or without that suffix.
		/// </summary>
		internal static string FunctionsConversionHex
		{
			get { return ResourceManager.GetString("FunctionsConversionHex", Culture); }
		}

		internal static string FunctionsConversionOct
		{
			get { return ResourceManager.GetString("FunctionsConversionOct", Culture); }
		}

		internal static string FunctionsConversionRNaNDescription
		{
			get { return ResourceManager.GetString("FunctionsConversionRNaNDescription", Culture); }
		}

		internal static string FunctionsConversionStr
		{
			get { return ResourceManager.GetString("FunctionsConversionStr", Culture); }
		}

		internal static string FunctionsConversionVal
		{
			get { return ResourceManager.GetString("FunctionsConversionVal", Culture); }
		}

		internal static string FunctionsDateTimeCDateDescription
		{
			get { return ResourceManager.GetString("FunctionsDateTimeCDateDescription", Culture); }
		}

		internal static string FunctionsDateTimeDateAdd
		{
			get { return ResourceManager.GetString("FunctionsDateTimeDateAdd", Culture); }
		}

		internal static string FunctionsDateTimeDateDiff
		{
			get { return ResourceManager.GetString("FunctionsDateTimeDateDiff", Culture); }
		}

		internal static string FunctionsDateTimeDatePart
		{
			get { return ResourceManager.GetString("FunctionsDateTimeDatePart", Culture); }
		}

		internal static string FunctionsDateTimeDateSerial
		{
			get { return ResourceManager.GetString("FunctionsDateTimeDateSerial", Culture); }
		}

		internal static string FunctionsDateTimeDateString
		{
			get { return ResourceManager.GetString("FunctionsDateTimeDateString", Culture); }
		}

		internal static string FunctionsDateTimeDateValue
		{
			get { return ResourceManager.GetString("FunctionsDateTimeDateValue", Culture); }
		}

		internal static string FunctionsDateTimeDay
		{
			get { return ResourceManager.GetString("FunctionsDateTimeDay", Culture); }
		}

		internal static string FunctionsDateTimeFormatDateTime
		{
			get { return ResourceManager.GetString("FunctionsDateTimeFormatDateTime", Culture); }
		}

		internal static string FunctionsDateTimeHour
		{
			get { return ResourceManager.GetString("FunctionsDateTimeHour", Culture); }
		}

		internal static string FunctionsDateTimeMinute
		{
			get { return ResourceManager.GetString("FunctionsDateTimeMinute", Culture); }
		}

		internal static string FunctionsDateTimeMonth
		{
			get { return ResourceManager.GetString("FunctionsDateTimeMonth", Culture); }
		}

		internal static string FunctionsDateTimeMonthName
		{
			get { return ResourceManager.GetString("FunctionsDateTimeMonthName", Culture); }
		}

		internal static string FunctionsDateTimeNow
		{
			get { return ResourceManager.GetString("FunctionsDateTimeNow", Culture); }
		}

		internal static string FunctionsDateTimeSecond
		{
			get { return ResourceManager.GetString("FunctionsDateTimeSecond", Culture); }
		}

		internal static string FunctionsDateTimeTimeOfDay
		{
			get { return ResourceManager.GetString("FunctionsDateTimeTimeOfDay", Culture); }
		}

		internal static string FunctionsDateTimeTimeSerial
		{
			get { return ResourceManager.GetString("FunctionsDateTimeTimeSerial", Culture); }
		}

		internal static string FunctionsDateTimeTimeString
		{
			get { return ResourceManager.GetString("FunctionsDateTimeTimeString", Culture); }
		}

		internal static string FunctionsDateTimeTimeValue
		{
			get { return ResourceManager.GetString("FunctionsDateTimeTimeValue", Culture); }
		}

		internal static string FunctionsDateTimeTimer
		{
			get { return ResourceManager.GetString("FunctionsDateTimeTimer", Culture); }
		}

		internal static string FunctionsDateTimeToday
		{
			get { return ResourceManager.GetString("FunctionsDateTimeToday", Culture); }
		}

		internal static string FunctionsDateTimeWeekday
		{
			get { return ResourceManager.GetString("FunctionsDateTimeWeekday", Culture); }
		}

		internal static string FunctionsDateTimeWeekdayName
		{
			get { return ResourceManager.GetString("FunctionsDateTimeWeekdayName", Culture); }
		}

		internal static string FunctionsDateTimeYear
		{
			get { return ResourceManager.GetString("FunctionsDateTimeYear", Culture); }
		}

		internal static string FunctionsIsArray
		{
			get { return ResourceManager.GetString("FunctionsIsArray", Culture); }
		}

		internal static string FunctionsIsDate
		{
			get { return ResourceManager.GetString("FunctionsIsDate", Culture); }
		}

		internal static string FunctionsIsNothing
		{
			get { return ResourceManager.GetString("FunctionsIsNothing", Culture); }
		}

		internal static string FunctionsIsNumeric
		{
			get { return ResourceManager.GetString("FunctionsIsNumeric", Culture); }
		}

		internal static string FunctionsMathAbs
		{
			get { return ResourceManager.GetString("FunctionsMathAbs", Culture); }
		}

		internal static string FunctionsMathAcos
		{
			get { return ResourceManager.GetString("FunctionsMathAcos", Culture); }
		}

		internal static string FunctionsMathAsin
		{
			get { return ResourceManager.GetString("FunctionsMathAsin", Culture); }
		}

		internal static string FunctionsMathAtan
		{
			get { return ResourceManager.GetString("FunctionsMathAtan", Culture); }
		}

		/// <summary>
		/// A key that extends another sorts right after it, because a shorter prefix ranks first:
		/// FunctionsMathAtan precedes FunctionsMathAtan2, just as FunctionsMathLog precedes
		/// FunctionsMathLog10.
		/// </summary>
		internal static string FunctionsMathAtan2
		{
			get { return ResourceManager.GetString("FunctionsMathAtan2", Culture); }
		}

		internal static string FunctionsMathBigMul
		{
			get { return ResourceManager.GetString("FunctionsMathBigMul", Culture); }
		}

		internal static string FunctionsMathCeiling
		{
			get { return ResourceManager.GetString("FunctionsMathCeiling", Culture); }
		}

		internal static string FunctionsMathCos
		{
			get { return ResourceManager.GetString("FunctionsMathCos", Culture); }
		}

		internal static string FunctionsMathCosh
		{
			get { return ResourceManager.GetString("FunctionsMathCosh", Culture); }
		}

		internal static string FunctionsMathExp
		{
			get { return ResourceManager.GetString("FunctionsMathExp", Culture); }
		}

		internal static string FunctionsMathFix
		{
			get { return ResourceManager.GetString("FunctionsMathFix", Culture); }
		}

		internal static string FunctionsMathFloor
		{
			get { return ResourceManager.GetString("FunctionsMathFloor", Culture); }
		}

		internal static string FunctionsMathInt
		{
			get { return ResourceManager.GetString("FunctionsMathInt", Culture); }
		}

		internal static string FunctionsMathLog
		{
			get { return ResourceManager.GetString("FunctionsMathLog", Culture); }
		}

		internal static string FunctionsMathLog10
		{
			get { return ResourceManager.GetString("FunctionsMathLog10", Culture); }
		}

		internal static string FunctionsMathMax
		{
			get { return ResourceManager.GetString("FunctionsMathMax", Culture); }
		}

		internal static string FunctionsMathMin
		{
			get { return ResourceManager.GetString("FunctionsMathMin", Culture); }
		}

		internal static string FunctionsMathPow
		{
			get { return ResourceManager.GetString("FunctionsMathPow", Culture); }
		}

		internal static string FunctionsMathRnd
		{
			get { return ResourceManager.GetString("FunctionsMathRnd", Culture); }
		}

		internal static string FunctionsMathRound
		{
			get { return ResourceManager.GetString("FunctionsMathRound", Culture); }
		}

		internal static string FunctionsMathSign
		{
			get { return ResourceManager.GetString("FunctionsMathSign", Culture); }
		}

		internal static string FunctionsMathSin
		{
			get { return ResourceManager.GetString("FunctionsMathSin", Culture); }
		}

		internal static string FunctionsMathSinh
		{
			get { return ResourceManager.GetString("FunctionsMathSinh", Culture); }
		}

		internal static string FunctionsMathSqrt
		{
			get { return ResourceManager.GetString("FunctionsMathSqrt", Culture); }
		}

		internal static string FunctionsMathTan
		{
			get { return ResourceManager.GetString("FunctionsMathTan", Culture); }
		}

		internal static string FunctionsMathTanh
		{
			get { return ResourceManager.GetString("FunctionsMathTanh", Culture); }
		}

		internal static string FunctionsProgramFlowChoose
		{
			get { return ResourceManager.GetString("FunctionsProgramFlowChoose", Culture); }
		}

		internal static string FunctionsProgramFlowIIf
		{
			get { return ResourceManager.GetString("FunctionsProgramFlowIIf", Culture); }
		}

		internal static string FunctionsProgramFlowSwitch
		{
			get { return ResourceManager.GetString("FunctionsProgramFlowSwitch", Culture); }
		}

		internal static string GetFreeSpaceError
		{
			get { return ResourceManager.GetString("GetFreeSpaceError", Culture); }
		}

		internal static string Globals
		{
			get { return ResourceManager.GetString("Globals", Culture); }
		}

		internal static string GlobalsExecutionTimeDescription
		{
			get { return ResourceManager.GetString("GlobalsExecutionTimeDescription", Culture); }
		}

		internal static string GlobalsLanguageIdDescription
		{
			get { return ResourceManager.GetString("GlobalsLanguageIdDescription", Culture); }
		}

		internal static string GlobalsPageNumberDescription
		{
			get { return ResourceManager.GetString("GlobalsPageNumberDescription", Culture); }
		}

		internal static string GlobalsTotalPagesDescription
		{
			get { return ResourceManager.GetString("GlobalsTotalPagesDescription", Culture); }
		}

		internal static string GlobalsUserIdDescription
		{
			get { return ResourceManager.GetString("GlobalsUserIdDescription", Culture); }
		}

		internal static string HeaderIsNotPresent
		{
			get { return ResourceManager.GetString("HeaderIsNotPresent", Culture); }
		}

		internal static string HeaderIsPresentSet
		{
			get { return ResourceManager.GetString("HeaderIsPresentSet", Culture); }
		}

		internal static string HeaderPresentChanged
		{
			get { return ResourceManager.GetString("HeaderPresentChanged", Culture); }
		}

		internal static string HeightSet
		{
			get { return ResourceManager.GetString("HeightSet", Culture); }
		}

		internal static string HideDuplicatesSet
		{
			get { return ResourceManager.GetString("HideDuplicatesSet", Culture); }
		}

		internal static string Hyperlink
		{
			get { return ResourceManager.GetString("Hyperlink", Culture); }
		}

		internal static string InclinationSet
		{
			get { return ResourceManager.GetString("InclinationSet", Culture); }
		}

		internal static string IndexOutOfRange
		{
			get { return ResourceManager.GetString("IndexOutOfRange", Culture); }
		}

		internal static string InitialAndNewZindexValuesMustBeDifferent
		{
			get { return ResourceManager.GetString("InitialAndNewZindexValuesMustBeDifferent", Culture); }
		}

		internal static string InitialToggleStateSet
		{
			get { return ResourceManager.GetString("InitialToggleStateSet", Culture); }
		}

		internal static string InsidePlotAreaSet
		{
			get { return ResourceManager.GetString("InsidePlotAreaSet", Culture); }
		}

		internal static string InspectionFunctions
		{
			get { return ResourceManager.GetString("InspectionFunctions", Culture); }
		}

		internal static string IntegerParameter
		{
			get { return ResourceManager.GetString("IntegerParameter", Culture); }
		}

		internal static string InteractiveHeightSet
		{
			get { return ResourceManager.GetString("InteractiveHeightSet", Culture); }
		}

		internal static string InteractiveWidthSet
		{
			get { return ResourceManager.GetString("InteractiveWidthSet", Culture); }
		}

		internal static string InterlacedSet
		{
			get { return ResourceManager.GetString("InterlacedSet", Culture); }
		}

		/// <summary>
		/// The lookup uses the key exactly as written here, Referece included. Renaming the
		/// property alone keeps the lookup working, but changing only the string makes it return
		/// null.
		/// </summary>
		internal static string InvalidDataSourceReferece
		{
			get { return ResourceManager.GetString("InvalidDataSourceReferece", Culture); }
		}

		internal static string InvalidIdentifier
		{
			get { return ResourceManager.GetString("InvalidIdentifier", Culture); }
		}

		internal static string InvalidReportParameterFormat
		{
			get { return ResourceManager.GetString("InvalidReportParameterFormat", Culture); }
		}

		internal static string InvalidReportParameterType
		{
			get { return ResourceManager.GetString("InvalidReportParameterType", Culture); }
		}

		internal static string InvalidSizeRepresentationString
		{
			get { return ResourceManager.GetString("InvalidSizeRepresentationString", Culture); }
		}

		internal static string InvalidStringPresentationForType
		{
			get { return ResourceManager.GetString("InvalidStringPresentationForType", Culture); }
		}

		internal static string InvalidToggleItem
		{
			get { return ResourceManager.GetString("InvalidToggleItem", Culture); }
		}

		internal static string InvalidUnitType
		{
			get { return ResourceManager.GetString("InvalidUnitType", Culture); }
		}

		/// <summary>
		/// Fallback works key by key. A key missing from a satellite but present in the neutral
		/// resources still yields text, only in the neutral language.
		/// </summary>
		internal static string IsDefault
		{
			get { return ResourceManager.GetString("IsDefault", Culture); }
		}

		internal static string IsDirtyChanged
		{
			get { return ResourceManager.GetString("IsDirtyChanged", Culture); }
		}

		internal static string IsEmailingWhenDataSnapshotSavedSet
		{
			get { return ResourceManager.GetString("IsEmailingWhenDataSnapshotSavedSet", Culture); }
		}

		internal static string IsFolderPublishWhenDataSnapshotSavedSet
		{
			get { return ResourceManager.GetString("IsFolderPublishWhenDataSnapshotSavedSet", Culture); }
		}

		internal static string IsFtpPublishWhenDataSnapshotSavedSet
		{
			get { return ResourceManager.GetString("IsFtpPublishWhenDataSnapshotSavedSet", Culture); }
		}

		internal static string IsNestedInCellChanged
		{
			get { return ResourceManager.GetString("IsNestedInCellChanged", Culture); }
		}

		internal static string IsPrintWhenDataSnapshotSavedSet
		{
			get { return ResourceManager.GetString("IsPrintWhenDataSnapshotSavedSet", Culture); }
		}

		internal static string ItemAlreadyOwned
		{
			get { return ResourceManager.GetString("ItemAlreadyOwned", Culture); }
		}

		internal static string KeepTogetherSet
		{
			get { return ResourceManager.GetString("KeepTogetherSet", Culture); }
		}

		internal static string LabelSet
		{
			get { return ResourceManager.GetString("LabelSet", Culture); }
		}

		internal static string LastPageButtonToolTip
		{
			get { return ResourceManager.GetString("LastPageButtonToolTip", Culture); }
		}

		internal static string LayoutSet
		{
			get { return ResourceManager.GetString("LayoutSet", Culture); }
		}

		internal static string LeftMarginSet
		{
			get { return ResourceManager.GetString("LeftMarginSet", Culture); }
		}

		internal static string LeftSet
		{
			get { return ResourceManager.GetString("LeftSet", Culture); }
		}

		internal static string LocationDesc
		{
			get { return ResourceManager.GetString("LocationDesc", Culture); }
		}

		/// <summary>
		/// LogScaleSet comes before LogicalAndBitwiseOperators because the uppercase 'S' ranks
		/// below the lowercase 'i' in ordinal order.
		/// </summary>
		internal static string LogScaleSet
		{
			get { return ResourceManager.GetString("LogScaleSet", Culture); }
		}

		internal static string LogicalAndBitwiseOperators
		{
			get { return ResourceManager.GetString("LogicalAndBitwiseOperators", Culture); }
		}

		/// <summary>
		/// MIMETypeSet precedes MajorIntervalSet because its second character 'I' (0x49) ranks
		/// below 'a' (0x61).
		/// </summary>
		internal static string MIMETypeSet
		{
			get { return ResourceManager.GetString("MIMETypeSet", Culture); }
		}

		internal static string MajorIntervalSet
		{
			get { return ResourceManager.GetString("MajorIntervalSet", Culture); }
		}

		internal static string MajorTickMarksSet
		{
			get { return ResourceManager.GetString("MajorTickMarksSet", Culture); }
		}

		internal static string MarginSet
		{
			get { return ResourceManager.GetString("MarginSet", Culture); }
		}

		internal static string MarkerSizeSet
		{
			get { return ResourceManager.GetString("MarkerSizeSet", Culture); }
		}

		internal static string MarkerTypeSet
		{
			get { return ResourceManager.GetString("MarkerTypeSet", Culture); }
		}

		internal static string MathFunctions
		{
			get { return ResourceManager.GetString("MathFunctions", Culture); }
		}

		internal static string MaxSet
		{
			get { return ResourceManager.GetString("MaxSet", Culture); }
		}

		internal static string MemberWithGivenNameAlreadyRegistered
		{
			get { return ResourceManager.GetString("MemberWithGivenNameAlreadyRegistered", Culture); }
		}

		internal static string MergedCellsCannotBeMerged
		{
			get { return ResourceManager.GetString("MergedCellsCannotBeMerged", Culture); }
		}

		internal static string MinSet
		{
			get { return ResourceManager.GetString("MinSet", Culture); }
		}

		internal static string MinorIntervalSet
		{
			get { return ResourceManager.GetString("MinorIntervalSet", Culture); }
		}

		internal static string MinorTickMarksSet
		{
			get { return ResourceManager.GetString("MinorTickMarksSet", Culture); }
		}

		/// <summary>
		/// Property and key share the spelling Munuend, and an entry only matches if it uses that
		/// same spelling.
		/// </summary>
		internal static string MunuendMustBeGreaterThanSubtrahend
		{
			get { return ResourceManager.GetString("MunuendMustBeGreaterThanSubtrahend", Culture); }
		}

		internal static string NameSet
		{
			get { return ResourceManager.GetString("NameSet", Culture); }
		}

		internal static string NestedReportItemChanged
		{
			get { return ResourceManager.GetString("NestedReportItemChanged", Culture); }
		}

		internal static string NextPageButtonToolTip
		{
			get { return ResourceManager.GetString("NextPageButtonToolTip", Culture); }
		}

		internal static string NoEmailsForReport
		{
			get { return ResourceManager.GetString("NoEmailsForReport", Culture); }
		}

		internal static string NoMoreMatches
		{
			get { return ResourceManager.GetString("NoMoreMatches", Culture); }
		}

		internal static string NoOwnerForSection
		{
			get { return ResourceManager.GetString("NoOwnerForSection", Culture); }
		}

		internal static string NoRowsSet
		{
			get { return ResourceManager.GetString("NoRowsSet", Culture); }
		}

		internal static string NoSmtpServerName
		{
			get { return ResourceManager.GetString("NoSmtpServerName", Culture); }
		}

		internal static string NotSupported
		{
			get { return ResourceManager.GetString("NotSupported", Culture); }
		}

		internal static string NotValidValueEnter
		{
			get { return ResourceManager.GetString("NotValidValueEnter", Culture); }
		}

		/// <summary>
		/// Despite its name, this getter behaves like the rest. It returns the stored text, or null
		/// only when no culture in the chain has the key.
		/// </summary>
		internal static string NullValue
		{
			get { return ResourceManager.GetString("NullValue", Culture); }
		}

		/// <summary>
		/// The key consists of two capital letters, so an entry stored as Ok would not match under
		/// the default case-sensitive comparison.
		/// </summary>
		internal static string OK
		{
			get { return ResourceManager.GetString("OK", Culture); }
		}

		internal static string OpenReportSnapshotAccessOnFileSystemFolder
		{
			get { return ResourceManager.GetString("OpenReportSnapshotAccessOnFileSystemFolder", Culture); }
		}

		internal static string OperatorAdd
		{
			get { return ResourceManager.GetString("OperatorAdd", Culture); }
		}

		internal static string OperatorAnd
		{
			get { return ResourceManager.GetString("OperatorAnd", Culture); }
		}

		internal static string OperatorAndAlso
		{
			get { return ResourceManager.GetString("OperatorAndAlso", Culture); }
		}

		internal static string OperatorConcat
		{
			get { return ResourceManager.GetString("OperatorConcat", Culture); }
		}

		internal static string OperatorConcatPlus
		{
			get { return ResourceManager.GetString("OperatorConcatPlus", Culture); }
		}

		internal static string OperatorDivide
		{
			get { return ResourceManager.GetString("OperatorDivide", Culture); }
		}

		internal static string OperatorEqualTo
		{
			get { return ResourceManager.GetString("OperatorEqualTo", Culture); }
		}

		internal static string OperatorGreaterThan
		{
			get { return ResourceManager.GetString("OperatorGreaterThan", Culture); }
		}

		internal static string OperatorGreaterThanOrEquals
		{
			get { return ResourceManager.GetString("OperatorGreaterThanOrEquals", Culture); }
		}

		internal static string OperatorIntegerDivide
		{
			get { return ResourceManager.GetString("OperatorIntegerDivide", Culture); }
		}

		internal static string OperatorIs
		{
			get { return ResourceManager.GetString("OperatorIs", Culture); }
		}

		internal static string OperatorLessThan
		{
			get { return ResourceManager.GetString("OperatorLessThan", Culture); }
		}

		internal static string OperatorLessThanOrEquals
		{
			get { return ResourceManager.GetString("OperatorLessThanOrEquals", Culture); }
		}

		internal static string OperatorLike
		{
			get { return ResourceManager.GetString("OperatorLike", Culture); }
		}

		internal static string OperatorMod
		{
			get { return ResourceManager.GetString("OperatorMod", Culture); }
		}

		internal static string OperatorMultiply
		{
			get { return ResourceManager.GetString("OperatorMultiply", Culture); }
		}

		internal static string OperatorNot
		{
			get { return ResourceManager.GetString("OperatorNot", Culture); }
		}

		internal static string OperatorNotEqualTo
		{
			get { return ResourceManager.GetString("OperatorNotEqualTo", Culture); }
		}

		internal static string OperatorOr
		{
			get { return ResourceManager.GetString("OperatorOr", Culture); }
		}

		internal static string OperatorOrElse
		{
			get { return ResourceManager.GetString("OperatorOrElse", Culture); }
		}

		internal static string OperatorPower
		{
			get { return ResourceManager.GetString("OperatorPower", Culture); }
		}

		internal static string OperatorShiftLeft
		{
			get { return ResourceManager.GetString("OperatorShiftLeft", Culture); }
		}

		internal static string OperatorShiftRight
		{
			get { return ResourceManager.GetString("OperatorShiftRight", Culture); }
		}

		internal static string OperatorSubtract
		{
			get { return ResourceManager.GetString("OperatorSubtract", Culture); }
		}

		internal static string OperatorXor
		{
			get { return ResourceManager.GetString("OperatorXor", Culture); }
		}

		/// <summary>
		/// OperatorsNode follows OperatorXor because 'X' (0x58) ranks below 's' (0x73) in ordinal
		/// order.
		/// </summary>
		internal static string OperatorsNode
		{
			get { return ResourceManager.GetString("OperatorsNode", Culture); }
		}

		internal static string OrientationSet
		{
			get { return ResourceManager.GetString("OrientationSet", Culture); }
		}

		internal static string PaddingChanged
		{
			get { return ResourceManager.GetString("PaddingChanged", Culture); }
		}

		internal static string PageBreakAtEndSet
		{
			get { return ResourceManager.GetString("PageBreakAtEndSet", Culture); }
		}

		internal static string PageBreakAtStartSet
		{
			get { return ResourceManager.GetString("PageBreakAtStartSet", Culture); }
		}

		internal static string PageHeightSet
		{
			get { return ResourceManager.GetString("PageHeightSet", Culture); }
		}

		internal static string PageOf
		{
			get { return ResourceManager.GetString("PageOf", Culture); }
		}

		internal static string PageSetupButtonToolTip
		{
			get { return ResourceManager.GetString("PageSetupButtonToolTip", Culture); }
		}

		internal static string PageSetupMenuItemText
		{
			get { return ResourceManager.GetString("PageSetupMenuItemText", Culture); }
		}

		internal static string PageWidthSet
		{
			get { return ResourceManager.GetString("PageWidthSet", Culture); }
		}

		internal static string PaletteSet
		{
			get { return ResourceManager.GetString("PaletteSet", Culture); }
		}

		internal static string ParameterAreaButtonToolTip
		{
			get { return ResourceManager.GetString("ParameterAreaButtonToolTip", Culture); }
		}

		internal static string Parameters
		{
			get { return ResourceManager.GetString("Parameters", Culture); }
		}

		internal static string ParseErrorNoNumericValue
		{
			get { return ResourceManager.GetString("ParseErrorNoNumericValue", Culture); }
		}

		internal static string ParseErrorNumericValueConversion
		{
			get { return ResourceManager.GetString("ParseErrorNumericValueConversion", Culture); }
		}

		internal static string PartDate
		{
			get { return ResourceManager.GetString("PartDate", Culture); }
		}

		internal static string PartDay
		{
			get { return ResourceManager.GetString("PartDay", Culture); }
		}

		internal static string PartDayOfWeekFull
		{
			get { return ResourceManager.GetString("PartDayOfWeekFull", Culture); }
		}

		internal static string PartExportType
		{
			get { return ResourceManager.GetString("PartExportType", Culture); }
		}

		internal static string PartFullDate
		{
			get { return ResourceManager.GetString("PartFullDate", Culture); }
		}

		internal static string PartFullMonth
		{
			get { return ResourceManager.GetString("PartFullMonth", Culture); }
		}

		internal static string PartHour
		{
			get { return ResourceManager.GetString("PartHour", Culture); }
		}

		internal static string PartMillisecond
		{
			get { return ResourceManager.GetString("PartMillisecond", Culture); }
		}

		internal static string PartMinute
		{
			get { return ResourceManager.GetString("PartMinute", Culture); }
		}

		internal static string PartMonth
		{
			get { return ResourceManager.GetString("PartMonth", Culture); }
		}

		internal static string PartReportFolder
		{
			get { return ResourceManager.GetString("PartReportFolder", Culture); }
		}

		internal static string PartReportFtp
		{
			get { return ResourceManager.GetString("PartReportFtp", Culture); }
		}

		internal static string PartReportFullName
		{
			get { return ResourceManager.GetString("PartReportFullName", Culture); }
		}

		internal static string PartReportName
		{
			get { return ResourceManager.GetString("PartReportName", Culture); }
		}

		internal static string PartReportParameter
		{
			get { return ResourceManager.GetString("PartReportParameter", Culture); }
		}

		internal static string PartSecond
		{
			get { return ResourceManager.GetString("PartSecond", Culture); }
		}

		internal static string PartTime
		{
			get { return ResourceManager.GetString("PartTime", Culture); }
		}

		internal static string PartYear
		{
			get { return ResourceManager.GetString("PartYear", Culture); }
		}

		internal static string Password
		{
			get { return ResourceManager.GetString("Password", Culture); }
		}

		internal static string PasswordPrompt
		{
			get { return ResourceManager.GetString("PasswordPrompt", Culture); }
		}

		/// <summary>
		/// The key is Peport, exactly as the property is named, and resolves only against a
		/// resource entry spelled the same way.
		/// </summary>
		internal static string PeportParameterNotFound
		{
			get { return ResourceManager.GetString("PeportParameterNotFound", Culture); }
		}

		internal static string PerspectiveSet
		{
			get { return ResourceManager.GetString("PerspectiveSet", Culture); }
		}

		internal static string PlotTypeSet
		{
			get { return ResourceManager.GetString("PlotTypeSet", Culture); }
		}

		internal static string PointWidthSet
		{
			get { return ResourceManager.GetString("PointWidthSet", Culture); }
		}

		internal static string PositionSet
		{
			get { return ResourceManager.GetString("PositionSet", Culture); }
		}

		internal static string PreviousPageButtonToolTip
		{
			get { return ResourceManager.GetString("PreviousPageButtonToolTip", Culture); }
		}

		internal static string PrintButtonToolTip
		{
			get { return ResourceManager.GetString("PrintButtonToolTip", Culture); }
		}

		internal static string PrintLayoutButtonToolTip
		{
			get { return ResourceManager.GetString("PrintLayoutButtonToolTip", Culture); }
		}

		internal static string PrintLayoutMenuItemText
		{
			get { return ResourceManager.GetString("PrintLayoutMenuItemText", Culture); }
		}

		internal static string PrintMenuItemText
		{
			get { return ResourceManager.GetString("PrintMenuItemText", Culture); }
		}

		internal static string PrintOnFirstPageSet
		{
			get { return ResourceManager.GetString("PrintOnFirstPageSet", Culture); }
		}

		internal static string PrintOnLastPageSet
		{
			get { return ResourceManager.GetString("PrintOnLastPageSet", Culture); }
		}

		internal static string PrintOptionsNameIsEmpty
		{
			get { return ResourceManager.GetString("PrintOptionsNameIsEmpty", Culture); }
		}

		internal static string PrintOptionsNameIsNotUnique
		{
			get { return ResourceManager.GetString("PrintOptionsNameIsNotUnique", Culture); }
		}

		internal static string PrintOptionsNameNotContainComma
		{
			get { return ResourceManager.GetString("PrintOptionsNameNotContainComma", Culture); }
		}

		internal static string PrinterOptionsAdded
		{
			get { return ResourceManager.GetString("PrinterOptionsAdded", Culture); }
		}

		internal static string PrinterOptionsChanged
		{
			get { return ResourceManager.GetString("PrinterOptionsChanged", Culture); }
		}

		internal static string PrinterOptionsCleared
		{
			get { return ResourceManager.GetString("PrinterOptionsCleared", Culture); }
		}

		internal static string PrinterOptionsRemoved
		{
			get { return ResourceManager.GetString("PrinterOptionsRemoved", Culture); }
		}

		internal static string PrinterOptionsSet
		{
			get { return ResourceManager.GetString("PrinterOptionsSet", Culture); }
		}

		internal static string ProgramFlowFunctions
		{
			get { return ResourceManager.GetString("ProgramFlowFunctions", Culture); }
		}

		internal static string ProgressText
		{
			get { return ResourceManager.GetString("ProgressText", Culture); }
		}

		internal static string ProjectionModeSet
		{
			get { return ResourceManager.GetString("ProjectionModeSet", Culture); }
		}

		internal static string PublishOptions
		{
			get { return ResourceManager.GetString("PublishOptions", Culture); }
		}

		/// <summary>
		/// If the neutral resources for the base name are missing entirely, this getter throws
		/// MissingManifestResourceException rather than returning null.
		/// </summary>
		internal static string RdlDeserializationError
		{
			get { return ResourceManager.GetString("RdlDeserializationError", Culture); }
		}

		internal static string RdlDocumentImportFailed
		{
			get { return ResourceManager.GetString("RdlDocumentImportFailed", Culture); }
		}

		internal static string RdlFieldsElementMissing
		{
			get { return ResourceManager.GetString("RdlFieldsElementMissing", Culture); }
		}

		internal static string RdlQueryDataSourceSubelementIsMissing
		{
			get { return ResourceManager.GetString("RdlQueryDataSourceSubelementIsMissing", Culture); }
		}

		internal static string RdlQueryElementNotFound
		{
			get { return ResourceManager.GetString("RdlQueryElementNotFound", Culture); }
		}

		internal static string RdlTextError
		{
			get { return ResourceManager.GetString("RdlTextError", Culture); }
		}

		internal static string RefreshButtonToolTip
		{
			get { return ResourceManager.GetString("RefreshButtonToolTip", Culture); }
		}

		internal static string RefreshMenuItemText
		{
			get { return ResourceManager.GetString("RefreshMenuItemText", Culture); }
		}

		internal static string Remove
		{
			get { return ResourceManager.GetString("Remove", Culture); }
		}

		internal static string RepeatOnNewPageSet
		{
			get { return ResourceManager.GetString("RepeatOnNewPageSet", Culture); }
		}

		internal static string RepeatWithSet
		{
			get { return ResourceManager.GetString("RepeatWithSet", Culture); }
		}

		/// <summary>
		/// The lookup is scoped to the Strings base name, so this key never reads an entry of the
		/// same name from the Objects resources that LR opens separately.
		/// </summary>
		internal static string Report
		{
			get { return ResourceManager.GetString("Report", Culture); }
		}

		internal static string ReportDataSourceAdded
		{
			get { return ResourceManager.GetString("ReportDataSourceAdded", Culture); }
		}

		internal static string ReportDataSourceCleared
		{
			get { return ResourceManager.GetString("ReportDataSourceCleared", Culture); }
		}

		internal static string ReportDataSourceNameChanged
		{
			get { return ResourceManager.GetString("ReportDataSourceNameChanged", Culture); }
		}

		internal static string ReportDataSourceReusing
		{
			get { return ResourceManager.GetString("ReportDataSourceReusing", Culture); }
		}

		internal static string ReportDataSourceUp
		{
			get { return ResourceManager.GetString("ReportDataSourceUp", Culture); }
		}

		internal static string ReportDeserializationError
		{
			get { return ResourceManager.GetString("ReportDeserializationError", Culture); }
		}

		internal static string ReportItemAdded
		{
			get { return ResourceManager.GetString("ReportItemAdded", Culture); }
		}

		internal static string ReportItemClassNameAlreadyRegistered
		{
			get { return ResourceManager.GetString("ReportItemClassNameAlreadyRegistered", Culture); }
		}

		internal static string ReportItemNameMustBeClsCompliant
		{
			get { return ResourceManager.GetString("ReportItemNameMustBeClsCompliant", Culture); }
		}

		internal static string ReportItemNameMustBeUnique
		{
			get { return ResourceManager.GetString("ReportItemNameMustBeUnique", Culture); }
		}

		internal static string ReportItemNotFoundForView
		{
			get { return ResourceManager.GetString("ReportItemNotFoundForView", Culture); }
		}

		internal static string ReportItemNotFoundInContainer
		{
			get { return ResourceManager.GetString("ReportItemNotFoundInContainer", Culture); }
		}

		internal static string ReportItemRemoved
		{
			get { return ResourceManager.GetString("ReportItemRemoved", Culture); }
		}

		internal static string ReportItemReusing
		{
			get { return ResourceManager.GetString("ReportItemReusing", Culture); }
		}

		internal static string ReportItemSizeOutOfRange
		{
			get { return ResourceManager.GetString("ReportItemSizeOutOfRange", Culture); }
		}

		internal static string ReportItemTypeNotRegisteredInMap
		{
			get { return ResourceManager.GetString("ReportItemTypeNotRegisteredInMap", Culture); }
		}

		internal static string ReportItemsReordered
		{
			get { return ResourceManager.GetString("ReportItemsReordered", Culture); }
		}

		internal static string ReportPaddingChanged
		{
			get { return ResourceManager.GetString("ReportPaddingChanged", Culture); }
		}

		internal static string ReportPage
		{
			get { return ResourceManager.GetString("ReportPage", Culture); }
		}

		internal static string ReportParameterAdded
		{
			get { return ResourceManager.GetString("ReportParameterAdded", Culture); }
		}

		internal static string ReportParameterChanged
		{
			get { return ResourceManager.GetString("ReportParameterChanged", Culture); }
		}

		internal static string ReportParameterRemoved
		{
			get { return ResourceManager.GetString("ReportParameterRemoved", Culture); }
		}

		internal static string ReportParametersCleared
		{
			get { return ResourceManager.GetString("ReportParametersCleared", Culture); }
		}

		internal static string ReportSnapshotAccessOnFileSystemFriendlyName
		{
			get { return ResourceManager.GetString("ReportSnapshotAccessOnFileSystemFriendlyName", Culture); }
		}

		/// <summary>
		/// ReportitemNameIsMissing sorts after every ReportS... key because its lowercase 'i' ranks
		/// above any uppercase letter.
		/// </summary>
		internal static string ReportitemNameIsMissing
		{
			get { return ResourceManager.GetString("ReportitemNameIsMissing", Culture); }
		}

		internal static string ReverseSet
		{
			get { return ResourceManager.GetString("ReverseSet", Culture); }
		}

		internal static string RightMarginSet
		{
			get { return ResourceManager.GetString("RightMarginSet", Culture); }
		}

		internal static string RotationSet
		{
			get { return ResourceManager.GetString("RotationSet", Culture); }
		}

		internal static string RowCellsCountExceedsTableColumnsCount
		{
			get { return ResourceManager.GetString("RowCellsCountExceedsTableColumnsCount", Culture); }
		}

		internal static string RowNotFoundInCollection
		{
			get { return ResourceManager.GetString("RowNotFoundInCollection", Culture); }
		}

		internal static string SaveFoldersChanged
		{
			get { return ResourceManager.GetString("SaveFoldersChanged", Culture); }
		}

		internal static string ScalarSet
		{
			get { return ResourceManager.GetString("ScalarSet", Culture); }
		}

		internal static string SearchTextBoxToolTip
		{
			get { return ResourceManager.GetString("SearchTextBoxToolTip", Culture); }
		}

		internal static string SelectAValue
		{
			get { return ResourceManager.GetString("SelectAValue", Culture); }
		}

		internal static string SelectAll
		{
			get { return ResourceManager.GetString("SelectAll", Culture); }
		}

		internal static string SeriesGroupingAdded
		{
			get { return ResourceManager.GetString("SeriesGroupingAdded", Culture); }
		}

		internal static string SeriesGroupingChanged
		{
			get { return ResourceManager.GetString("SeriesGroupingChanged", Culture); }
		}

		internal static string SeriesGroupingRemoved
		{
			get { return ResourceManager.GetString("SeriesGroupingRemoved", Culture); }
		}

		internal static string ServiceNotAvailable
		{
			get { return ResourceManager.GetString("ServiceNotAvailable", Culture); }
		}

		internal static string ShadingSet
		{
			get { return ResourceManager.GetString("ShadingSet", Culture); }
		}

		internal static string ShowGridLinesSet
		{
			get { return ResourceManager.GetString("ShowGridLinesSet", Culture); }
		}

		internal static string SizeDesc
		{
			get { return ResourceManager.GetString("SizeDesc", Culture); }
		}

		internal static string SizeParameterMustBeWithinRange
		{
			get { return ResourceManager.GetString("SizeParameterMustBeWithinRange", Culture); }
		}

		internal static string SizingSet
		{
			get { return ResourceManager.GetString("SizingSet", Culture); }
		}

		internal static string SnapshotAccessChanged
		{
			get { return ResourceManager.GetString("SnapshotAccessChanged", Culture); }
		}

		internal static string SourceSet
		{
			get { return ResourceManager.GetString("SourceSet", Culture); }
		}

		internal static string StopButtonToolTip
		{
			get { return ResourceManager.GetString("StopButtonToolTip", Culture); }
		}

		internal static string StopMenuItemText
		{
			get { return ResourceManager.GetString("StopMenuItemText", Culture); }
		}

		internal static string StringFunctions
		{
			get { return ResourceManager.GetString("StringFunctions", Culture); }
		}

		internal static string StringParameter
		{
			get { return ResourceManager.GetString("StringParameter", Culture); }
		}

		/// <summary>
		/// Culture is static, so setting it switches every thread at once. Code that needs a
		/// per-thread language can leave it null and set the thread's CurrentUICulture instead.
		/// </summary>
		internal static string StyleBackgroundColorValueSet
		{
			get { return ResourceManager.GetString("StyleBackgroundColorValueSet", Culture); }
		}

		internal static string StyleBackgroundGradientEndColorValueSet
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientEndColorValueSet", Culture); }
		}

		internal static string StyleBackgroundGradientTypeCenter
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeCenter", Culture); }
		}

		internal static string StyleBackgroundGradientTypeDiagonalLeft
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeDiagonalLeft", Culture); }
		}

		internal static string StyleBackgroundGradientTypeDiagonalRight
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeDiagonalRight", Culture); }
		}

		internal static string StyleBackgroundGradientTypeHorizontalCenter
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeHorizontalCenter", Culture); }
		}

		internal static string StyleBackgroundGradientTypeLeftRight
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeLeftRight", Culture); }
		}

		internal static string StyleBackgroundGradientTypeNone
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeNone", Culture); }
		}

		internal static string StyleBackgroundGradientTypeTopBottom
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeTopBottom", Culture); }
		}

		internal static string StyleBackgroundGradientTypeValueSet
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeValueSet", Culture); }
		}

		internal static string StyleBackgroundGradientTypeVerticalCenter
		{
			get { return ResourceManager.GetString("StyleBackgroundGradientTypeVerticalCenter", Culture); }
		}

		internal static string StyleBackgroundImageNoRepeat
		{
			get { return ResourceManager.GetString("StyleBackgroundImageNoRepeat", Culture); }
		}

		internal static string StyleBackgroundImageRepeat
		{
			get { return ResourceManager.GetString("StyleBackgroundImageRepeat", Culture); }
		}

		internal static string StyleBackgroundImageRepeatX
		{
			get { return ResourceManager.GetString("StyleBackgroundImageRepeatX", Culture); }
		}

		internal static string StyleBackgroundImageRepeatY
		{
			get { return ResourceManager.GetString("StyleBackgroundImageRepeatY", Culture); }
		}

		internal static string StyleBackgroundImageValueSet
		{
			get { return ResourceManager.GetString("StyleBackgroundImageValueSet", Culture); }
		}

		internal static string StyleBorderColorSegmentValueSet
		{
			get { return ResourceManager.GetString("StyleBorderColorSegmentValueSet", Culture); }
		}

		internal static string StyleBorderStyleDashed
		{
			get { return ResourceManager.GetString("StyleBorderStyleDashed", Culture); }
		}

		internal static string StyleBorderStyleDotted
		{
			get { return ResourceManager.GetString("StyleBorderStyleDotted", Culture); }
		}

		internal static string StyleBorderStyleDouble
		{
			get { return ResourceManager.GetString("StyleBorderStyleDouble", Culture); }
		}

		internal static string StyleBorderStyleGroove
		{
			get { return ResourceManager.GetString("StyleBorderStyleGroove", Culture); }
		}

		internal static string StyleBorderStyleInset
		{
			get { return ResourceManager.GetString("StyleBorderStyleInset", Culture); }
		}

		internal static string StyleBorderStyleNone
		{
			get { return ResourceManager.GetString("StyleBorderStyleNone", Culture); }
		}

		internal static string StyleBorderStyleOutset
		{
			get { return ResourceManager.GetString("StyleBorderStyleOutset", Culture); }
		}

		internal static string StyleBorderStyleRidge
		{
			get { return ResourceManager.GetString("StyleBorderStyleRidge", Culture); }
		}

		internal static string StyleBorderStyleSolid
		{
			get { return ResourceManager.GetString("StyleBorderStyleSolid", Culture); }
		}

		internal static string StyleBorderStyleWindowInset
		{
			get { return ResourceManager.GetString("StyleBorderStyleWindowInset", Culture); }
		}

		/// <summary>
		/// Assigning null to Culture again restores lookup by the current UI culture for this and
		/// every other property.
		/// </summary>
		internal static string StyleColor
		{
			get { return ResourceManager.GetString("StyleColor", Culture); }
		}

		internal static string StyleFontFamily
		{
			get { return ResourceManager.GetString("StyleFontFamily", Culture); }
		}

		internal static string StyleFontFamilyValueSet
		{
			get { return ResourceManager.GetString("StyleFontFamilyValueSet", Culture); }
		}

		internal static string StyleFontStyleItalic
		{
			get { return ResourceManager.GetString("StyleFontStyleItalic", Culture); }
		}

		internal static string StyleFontStyleNormal
		{
			get { return ResourceManager.GetString("StyleFontStyleNormal", Culture); }
		}

		internal static string StyleFontWeightBold
		{
			get { return ResourceManager.GetString("StyleFontWeightBold", Culture); }
		}

		internal static string StyleFontWeightBolder
		{
			get { return ResourceManager.GetString("StyleFontWeightBolder", Culture); }
		}

		internal static string StyleFontWeightExtraBold
		{
			get { return ResourceManager.GetString("StyleFontWeightExtraBold", Culture); }
		}

		internal static string StyleFontWeightExtraLight
		{
			get { return ResourceManager.GetString("StyleFontWeightExtraLight", Culture); }
		}

		internal static string StyleFontWeightHeavy
		{
			get { return ResourceManager.GetString("StyleFontWeightHeavy", Culture); }
		}

		internal static string StyleFontWeightLight
		{
			get { return ResourceManager.GetString("StyleFontWeightLight", Culture); }
		}

		internal static string StyleFontWeightLighter
		{
			get { return ResourceManager.GetString("StyleFontWeightLighter", Culture); }
		}

		internal static string StyleFontWeightMedium
		{
			get { return ResourceManager.GetString("StyleFontWeightMedium", Culture); }
		}

		internal static string StyleFontWeightNormal
		{
			get { return ResourceManager.GetString("StyleFontWeightNormal", Culture); }
		}

		internal static string StyleFontWeightSemiBold
		{
			get { return ResourceManager.GetString("StyleFontWeightSemiBold", Culture); }
		}

		internal static string StyleFontWeightThin
		{
			get { return ResourceManager.GetString("StyleFontWeightThin", Culture); }
		}

		internal static string StyleFormatValueSet
		{
			get { return ResourceManager.GetString("StyleFormatValueSet", Culture); }
		}

		internal static string StyleImages
		{
			get { return ResourceManager.GetString("StyleImages", Culture); }
		}

		internal static string StyleInvalidColor
		{
			get { return ResourceManager.GetString("StyleInvalidColor", Culture); }
		}

		internal static string StyleSelectColor
		{
			get { return ResourceManager.GetString("StyleSelectColor", Culture); }
		}

		internal static string StyleTextAlignCenter
		{
			get { return ResourceManager.GetString("StyleTextAlignCenter", Culture); }
		}

		internal static string StyleTextAlignGeneral
		{
			get { return ResourceManager.GetString("StyleTextAlignGeneral", Culture); }
		}

		internal static string StyleTextAlignLeft
		{
			get { return ResourceManager.GetString("StyleTextAlignLeft", Culture); }
		}

		internal static string StyleTextAlignRight
		{
			get { return ResourceManager.GetString("StyleTextAlignRight", Culture); }
		}

		internal static string StyleTextAlignValueSet
		{
			get { return ResourceManager.GetString("StyleTextAlignValueSet", Culture); }
		}

		internal static string StyleTextColorValueSet
		{
			get { return ResourceManager.GetString("StyleTextColorValueSet", Culture); }
		}

		internal static string StyleTextDecorationLineOverline
		{
			get { return ResourceManager.GetString("StyleTextDecorationLineOverline", Culture); }
		}

		internal static string StyleTextDecorationLineThrough
		{
			get { return ResourceManager.GetString("StyleTextDecorationLineThrough", Culture); }
		}

		internal static string StyleTextDecorationLineUnderline
		{
			get { return ResourceManager.GetString("StyleTextDecorationLineUnderline", Culture); }
		}

		internal static string StyleTextDecorationNone
		{
			get { return ResourceManager.GetString("StyleTextDecorationNone", Culture); }
		}

		internal static string StyleTextDecorationValueSet
		{
			get { return ResourceManager.GetString("StyleTextDecorationValueSet", Culture); }
		}

		internal static string StyleTextParseFailedFormat
		{
			get { return ResourceManager.GetString("StyleTextParseFailedFormat", Culture); }
		}

		internal static string StyleTextVerticalAlignBottom
		{
			get { return ResourceManager.GetString("StyleTextVerticalAlignBottom", Culture); }
		}

		internal static string StyleTextVerticalAlignMiddle
		{
			get { return ResourceManager.GetString("StyleTextVerticalAlignMiddle", Culture); }
		}

		internal static string StyleTextVerticalAlignTop
		{
			get { return ResourceManager.GetString("StyleTextVerticalAlignTop", Culture); }
		}

		/// <summary>
		/// The ...ofColumnSpacing, ...ofFontSize and ...ofPadding variants follow this key by the
		/// prefix rule; the lowercase "of" is part of each of those keys.
		/// </summary>
		internal static string StyleValueNotInToleranceRange
		{
			get { return ResourceManager.GetString("StyleValueNotInToleranceRange", Culture); }
		}

		internal static string StyleValueNotInToleranceRangeofColumnSpacing
		{
			get { return ResourceManager.GetString("StyleValueNotInToleranceRangeofColumnSpacing", Culture); }
		}

		internal static string StyleValueNotInToleranceRangeofFontSize
		{
			get { return ResourceManager.GetString("StyleValueNotInToleranceRangeofFontSize", Culture); }
		}

		internal static string StyleValueNotInToleranceRangeofPadding
		{
			get { return ResourceManager.GetString("StyleValueNotInToleranceRangeofPadding", Culture); }
		}

		internal static string StyleVerticalAlignValueSet
		{
			get { return ResourceManager.GetString("StyleVerticalAlignValueSet", Culture); }
		}

		internal static string TableCellAdded
		{
			get { return ResourceManager.GetString("TableCellAdded", Culture); }
		}

		internal static string TableCellRemoved
		{
			get { return ResourceManager.GetString("TableCellRemoved", Culture); }
		}

		internal static string TableColumnAdded
		{
			get { return ResourceManager.GetString("TableColumnAdded", Culture); }
		}

		internal static string TableColumnRemoved
		{
			get { return ResourceManager.GetString("TableColumnRemoved", Culture); }
		}

		internal static string TableColumnWidthSet
		{
			get { return ResourceManager.GetString("TableColumnWidthSet", Culture); }
		}

		internal static string TableHeaderFixedChanged
		{
			get { return ResourceManager.GetString("TableHeaderFixedChanged", Culture); }
		}

		internal static string TableHeightChanged
		{
			get { return ResourceManager.GetString("TableHeightChanged", Culture); }
		}

		internal static string TableRowAdded
		{
			get { return ResourceManager.GetString("TableRowAdded", Culture); }
		}

		internal static string TableRowHeightChanged
		{
			get { return ResourceManager.GetString("TableRowHeightChanged", Culture); }
		}

		internal static string TableRowRemoved
		{
			get { return ResourceManager.GetString("TableRowRemoved", Culture); }
		}

		internal static string TableWidthChanged
		{
			get { return ResourceManager.GetString("TableWidthChanged", Culture); }
		}

		internal static string TextAsc
		{
			get { return ResourceManager.GetString("TextAsc", Culture); }
		}

		internal static string TextChr
		{
			get { return ResourceManager.GetString("TextChr", Culture); }
		}

		internal static string TextChrW
		{
			get { return ResourceManager.GetString("TextChrW", Culture); }
		}

		internal static string TextFilter
		{
			get { return ResourceManager.GetString("TextFilter", Culture); }
		}

		/// <summary>
		/// TextFormat sorts ahead of TextFormatCurrency, TextFormatDateTime, TextFormatNumber and
		/// TextFormatPercent because it is a prefix of each of them.
		/// </summary>
		internal static string TextFormat
		{
			get { return ResourceManager.GetString("TextFormat", Culture); }
		}

		internal static string TextFormatCurrency
		{
			get { return ResourceManager.GetString("TextFormatCurrency", Culture); }
		}

		internal static string TextFormatDateTime
		{
			get { return ResourceManager.GetString("TextFormatDateTime", Culture); }
		}

		internal static string TextFormatNumber
		{
			get { return ResourceManager.GetString("TextFormatNumber", Culture); }
		}

		internal static string TextFormatPercent
		{
			get { return ResourceManager.GetString("TextFormatPercent", Culture); }
		}

		internal static string TextGetChar
		{
			get { return ResourceManager.GetString("TextGetChar", Culture); }
		}

		internal static string TextInStr
		{
			get { return ResourceManager.GetString("TextInStr", Culture); }
		}

		internal static string TextInStrRev
		{
			get { return ResourceManager.GetString("TextInStrRev", Culture); }
		}

		internal static string TextJoin
		{
			get { return ResourceManager.GetString("TextJoin", Culture); }
		}

		internal static string TextLCase
		{
			get { return ResourceManager.GetString("TextLCase", Culture); }
		}

		internal static string TextLTrim
		{
			get { return ResourceManager.GetString("TextLTrim", Culture); }
		}

		internal static string TextLeft
		{
			get { return ResourceManager.GetString("TextLeft", Culture); }
		}

		internal static string TextLen
		{
			get { return ResourceManager.GetString("TextLen", Culture); }
		}

		internal static string TextMid
		{
			get { return ResourceManager.GetString("TextMid", Culture); }
		}

		/// <summary>
		/// Every read goes back to the manager, but the manager keeps the resource sets it has
		/// loaded, so repeated reads do not reload a satellite assembly.
		/// </summary>
		internal static string TextNotFound
		{
			get { return ResourceManager.GetString("TextNotFound", Culture); }
		}

		internal static string TextRTrim
		{
			get { return ResourceManager.GetString("TextRTrim", Culture); }
		}

		internal static string TextReplace
		{
			get { return ResourceManager.GetString("TextReplace", Culture); }
		}

		internal static string TextRight
		{
			get { return ResourceManager.GetString("TextRight", Culture); }
		}

		internal static string TextSpace
		{
			get { return ResourceManager.GetString("TextSpace", Culture); }
		}

		internal static string TextSplit
		{
			get { return ResourceManager.GetString("TextSplit", Culture); }
		}

		internal static string TextStrComp
		{
			get { return ResourceManager.GetString("TextStrComp", Culture); }
		}

		internal static string TextStrConv
		{
			get { return ResourceManager.GetString("TextStrConv", Culture); }
		}

		internal static string TextStrDup
		{
			get { return ResourceManager.GetString("TextStrDup", Culture); }
		}

		internal static string TextStrReverse
		{
			get { return ResourceManager.GetString("TextStrReverse", Culture); }
		}

		internal static string TextTrim
		{
			get { return ResourceManager.GetString("TextTrim", Culture); }
		}

		internal static string TextUCase
		{
			get { return ResourceManager.GetString("TextUCase", Culture); }
		}

		internal static string ToggleItemChanged
		{
			get { return ResourceManager.GetString("ToggleItemChanged", Culture); }
		}

		internal static string ToolTipSet
		{
			get { return ResourceManager.GetString("ToolTipSet", Culture); }
		}

		internal static string TopMarginSet
		{
			get { return ResourceManager.GetString("TopMarginSet", Culture); }
		}

		internal static string TopSet
		{
			get { return ResourceManager.GetString("TopSet", Culture); }
		}

		internal static string TotalPagesToolTip
		{
			get { return ResourceManager.GetString("TotalPagesToolTip", Culture); }
		}

		/// <summary>
		/// LDisplayNameAttribute and LDescriptionAttribute fetch their text through LR rather than
		/// through this class, so Culture has no effect on them.
		/// </summary>
		internal static string TrueValue
		{
			get { return ResourceManager.GetString("TrueValue", Culture); }
		}

		internal static string UnitSet
		{
			get { return ResourceManager.GetString("UnitSet", Culture); }
		}

		internal static string UnknownImageMimeType
		{
			get { return ResourceManager.GetString("UnknownImageMimeType", Culture); }
		}

		internal static string UnknownReportSnapshotAccessTypeId
		{
			get { return ResourceManager.GetString("UnknownReportSnapshotAccessTypeId", Culture); }
		}

		internal static string UriFtpFormatException
		{
			get { return ResourceManager.GetString("UriFtpFormatException", Culture); }
		}

		internal static string UserFunctions
		{
			get { return ResourceManager.GetString("UserFunctions", Culture); }
		}

		internal static string UserNamePrompt
		{
			get { return ResourceManager.GetString("UserNamePrompt", Culture); }
		}

		internal static string ValueSet
		{
			get { return ResourceManager.GetString("ValueSet", Culture); }
		}

		internal static string ViewInstanceNotRegistered
		{
			get { return ResourceManager.GetString("ViewInstanceNotRegistered", Culture); }
		}

		internal static string ViewIsNotRegistered
		{
			get { return ResourceManager.GetString("ViewIsNotRegistered", Culture); }
		}

		internal static string ViewNotFoundForReportItem
		{
			get { return ResourceManager.GetString("ViewNotFoundForReportItem", Culture); }
		}

		internal static string ViewPresenterMapServiceNotAvailable
		{
			get { return ResourceManager.GetString("ViewPresenterMapServiceNotAvailable", Culture); }
		}

		internal static string ViewReportButtonText
		{
			get { return ResourceManager.GetString("ViewReportButtonText", Culture); }
		}

		internal static string ViewReportButtonToolTip
		{
			get { return ResourceManager.GetString("ViewReportButtonToolTip", Culture); }
		}

		internal static string VisibilityHiddenChanged
		{
			get { return ResourceManager.GetString("VisibilityHiddenChanged", Culture); }
		}

		internal static string VisibleSet
		{
			get { return ResourceManager.GetString("VisibleSet", Culture); }
		}

		internal static string WallThicknessSet
		{
			get { return ResourceManager.GetString("WallThicknessSet", Culture); }
		}

		internal static string WidthSet
		{
			get { return ResourceManager.GetString("WidthSet", Culture); }
		}

		internal static string ZIndexSet
		{
			get { return ResourceManager.GetString("ZIndexSet", Culture); }
		}

		internal static string ZoomControlToolTip
		{
			get { return ResourceManager.GetString("ZoomControlToolTip", Culture); }
		}

		internal static string ZoomMenuItemText
		{
			get { return ResourceManager.GetString("ZoomMenuItemText", Culture); }
		}

		internal static string ZoomToPageWidth
		{
			get { return ResourceManager.GetString("ZoomToPageWidth", Culture); }
		}

		/// <summary>
		/// This is the last key in ordinal order; a new key beginning with a lowercase letter would
		/// sort after it.
		/// </summary>
		internal static string ZoomToWholePage
		{
			get { return ResourceManager.GetString("ZoomToWholePage", Culture); }
		}
	}
}
