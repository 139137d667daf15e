namespace Ralvatix.ObjectModel.Reports.Resources {
	using System;


	/// <summary>
	///    Строго типизированный класс ресурсов для поиска локализованных строк и т.д.
	/// </summary>
	// Этот класс был автоматически создан средством StronglyTypedResourceBuilder
	// класс с помощью такого средства, как ResGen или Visual Studio.
	// Чтобы добавить или удалить член, измените файл .ResX и перезапустите ResGen
	// с параметром /str или перестройте свой проект VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings {
		
		/// <summary>
		/// Built lazily on first use by the ResourceManager getter, with no lock. Two threads may
		/// each build one and the last write wins, which gives the same lookups either way.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;
		
		/// <summary>
		/// Null by default. GetString then uses the calling thread's CurrentUICulture, so text
		/// follows the UI thread language unless Culture is set.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		/// <summary>
		/// Everything here is static, and the constructor exists only so the class can be
		/// instantiated.
		/// </summary>
		internal Strings() {
		}

		/// <summary>
		///    Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				// The reference check avoids the overhead of an overloaded equality operator on
				// each access. After the first call the cached instance is reused.
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded .resources name, namespace plus file
					// name. If it does not match, every getter fails with
					// MissingManifestResourceException.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.Reports.Resources.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				// Each getter below looks up its key by exact, case-sensitive name. A key missing
				// from every culture makes GetString return null rather than throw.
				return resourceMan;
			}
		}

		/// <summary>
		///    Перезаписывает свойство CurrentUICulture текущего потока для всех
		///    обращений к ресурсу с помощью этого класса ресурсов со строгим типом.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				// A value set here affects all later lookups from every thread, because the field
				// is static.
				return resourceCulture;
			}
			set {
				// Setting null restores lookup by the current UI culture of each calling thread.
				resourceCulture = value;
			}
		}

		/// <summary>
		///    Ищет локализованную строку, похожую на Не найден AlarmManager в ReportManager.
		/// </summary>
		internal static string AlarmManagerInReportManagerNotFound {
			get {
				// Plain text with no placeholders, so it can be shown without string.Format.
				return ResourceManager.GetString("AlarmManagerInReportManagerNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на {0} ожидается тип аргумента {1}.
		/// </summary>
		internal static string ArgumentMismatchExpectedType {
			get {
				// Two placeholders: {0} is the argument and {1} the expected type. Formatting with
				// fewer than two arguments throws FormatException.
				return ResourceManager.GetString("ArgumentMismatchExpectedType", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Значение аргумента {0} не может быть null.
		/// </summary>
		internal static string ArgumentNull {
			get {
				// One placeholder {0}, the argument name. Example: Format(text, "value") puts
				// value into the message.
				return ResourceManager.GetString("ArgumentNull", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Измененое имя атрибута на: "{0}".
		/// </summary>
		internal static string AttributeNameChanged {
			get {
				// One placeholder {0}, filled with the single new attribute name and shown in
				// quotes.
				return ResourceManager.GetString("AttributeNameChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Измененые имена атрибутов на: "{0}".
		/// </summary>
		internal static string AttributeNamesChanged {
			get {
				// Plural form of the entry above. {0} is expected to carry the names already
				// joined into one string.
				return ResourceManager.GetString("AttributeNamesChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Атрибут "{0}" тега "{1}" не трендируется..
		/// </summary>
		internal static string AttributeNotTrending {
			get {
				// {0} is the attribute and {1} the tag, in that order. Swapping the arguments
				// swaps the names in the text.
				return ResourceManager.GetString("AttributeNotTrending", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Проверьте атрибут "{2}" тега "{3}". Текущий атрибут не трендируется..
		/// </summary>
		internal static string AttributeNotTrendingDescription {
			get {
				// Uses only {2} and {3}, so string.Format must get at least four arguments.
				// Indexes 0 and 1 are consumed but not shown; for example Format(text, a, b,
				// "Attr", "Tag") names Attr and Tag.
				return ResourceManager.GetString("AttributeNotTrendingDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Базовый.
		/// </summary>
		internal static string Basic {
			get {
				// A label with no placeholders.
				return ResourceManager.GetString("Basic", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Файл формата не поддерживается..
		/// </summary>
		internal static string CannotOpenInvalidType {
			get {
				// Message text with no placeholders.
				return ResourceManager.GetString("CannotOpenInvalidType", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Очистить снимки.
		/// </summary>
		internal static string ClearSnapshots {
			get {
				// Command caption. ClearSnapshotsDesc below is its description.
				return ResourceManager.GetString("ClearSnapshots", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Очистить снимки отчета.
		/// </summary>
		internal static string ClearSnapshotsDesc {
			get {
				// Description paired with the ClearSnapshots caption.
				return ResourceManager.GetString("ClearSnapshotsDesc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Источники данных.
		/// </summary>
		internal static string Create_DataSource_Window {
			get {
				// Window caption. Its text is the same as DataSources and ShowDataSources, but the
				// keys are separate, so each can be translated on its own.
				return ResourceManager.GetString("Create_DataSource_Window", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Показать окно источников данных.
		/// </summary>
		internal static string Create_DataSource_Window_desc {
			get {
				// Description paired with Create_DataSource_Window.
				return ResourceManager.GetString("Create_DataSource_Window_desc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Используется для работы с различными источниками данных.
		/// </summary>
		internal static string Create_DataSources_Window_tooltip {
			get {
				// Tooltip text. The key spells DataSources in the plural, unlike the two entries
				// above, so lookups must use this exact spelling.
				return ResourceManager.GetString("Create_DataSources_Window_tooltip", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Инструменты.
		/// </summary>
		internal static string Create_Tools_Window {
			get {
				// Caption; _desc and _tooltip below complete the set for the same window.
				return ResourceManager.GetString("Create_Tools_Window", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Показать окно инструментов.
		/// </summary>
		internal static string Create_Tools_Window_desc {
			get {
				return ResourceManager.GetString("Create_Tools_Window_desc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Панель инструментов при создании отчетов.
		/// </summary>
		internal static string Create_Tools_Window_tooltip {
			get {
				return ResourceManager.GetString("Create_Tools_Window_tooltip", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Создается снимок из отчета.
		/// </summary>
		internal static string CreatingReport {
			get {
				// Singular progress text. CreatingReports is the plural form.
				return ResourceManager.GetString("CreatingReport", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Создаются снимки из отчетов.
		/// </summary>
		internal static string CreatingReports {
			get {
				return ResourceManager.GetString("CreatingReports", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на При создании отчетов возникла ошибка из-за отсутствия необходимого шаблона..
		/// </summary>
		internal static string CreatingReportsErrorBadTemplate {
			get {
				// Error text with no placeholders.
				return ResourceManager.GetString("CreatingReportsErrorBadTemplate", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Источники данных.
		/// </summary>
		internal static string DataSources {
			get {
				return ResourceManager.GetString("DataSources", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Дата и время.
		/// </summary>
		internal static string DateTime {
			get {
				// Column or label caption for a timestamp.
				return ResourceManager.GetString("DateTime", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на 1 д..
		/// </summary>
		internal static string Days {
			get {
				// A fixed one-unit period label ("1 d."), not a format. Hours, Minutes, Seconds,
				// Month and Year follow the same pattern, and none of them can take a count.
				return ResourceManager.GetString("Days", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Удалить снимки.
		/// </summary>
		internal static string DeleteReportSnapshots {
			get {
				return ResourceManager.GetString("DeleteReportSnapshots", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Изменить.
		/// </summary>
		internal static string Edit {
			get {
				return ResourceManager.GetString("Edit", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Мастер источников данных.
		/// </summary>
		internal static string EditDataSourceWizard {
			get {
				return ResourceManager.GetString("EditDataSourceWizard", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Изменение "{0}" .
		/// </summary>
		internal static string EditReportItem {
			get {
				// One placeholder {0}, the item name. The resource text ends with a trailing space
				// before the end.
				return ResourceManager.GetString("EditReportItem", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Редактировать.
		/// </summary>
		internal static string EditVerb {
			get {
				// Verb caption, separate from Edit so the two can differ per language.
				return ResourceManager.GetString("EditVerb", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Редактировать текущий объект в редакторе шаблонов..
		/// </summary>
		internal static string EditVerbDescription {
			get {
				return ResourceManager.GetString("EditVerbDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Email.
		/// </summary>
		internal static string EmailingOptionsName {
			get {
				// Short property name. EmailingOptionsNameDescription is its description text.
				return ResourceManager.GetString("EmailingOptionsName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя настроек отправки по email..
		/// </summary>
		internal static string EmailingOptionsNameDescription {
			get {
				return ResourceManager.GetString("EmailingOptionsNameDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не выбрано имя настроек отправки по email..
		/// </summary>
		internal static string EmailingOptionsNameEmpty {
			get {
				// Validation message shown when no emailing settings name is chosen. It has no
				// placeholders.
				return ResourceManager.GetString("EmailingOptionsNameEmpty", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки рассылки.
		/// </summary>
		internal static string EmailOptions {
			get {
				return ResourceManager.GetString("EmailOptions", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отчет (формат pdf).
		/// </summary>
		internal static string EmailOptionsAttacmentName {
			get {
				// Attachment name text. The key spelling "Attacment" must be kept for lookups to
				// find it.
				return ResourceManager.GetString("EmailOptionsAttacmentName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Формируются автоматически на основе настроек снимка..
		/// </summary>
		internal static string EmailOptionsBody {
			get {
				// Placeholder text explaining that the body is built from the snapshot settings.
				return ResourceManager.GetString("EmailOptionsBody", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Адрес отправителя не указан.
		/// </summary>
		internal static string EmailOptionsFrom {
			get {
				return ResourceManager.GetString("EmailOptionsFrom", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Адреса рассылки отсутствуют.
		/// </summary>
		internal static string EmailOptionsNoAddresses {
			get {
				return ResourceManager.GetString("EmailOptionsNoAddresses", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Адрес для ответов не указан.
		/// </summary>
		internal static string EmailOptionsReplyTo {
			get {
				return ResourceManager.GetString("EmailOptionsReplyTo", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Формируется автоматически на основе настроек снимка..
		/// </summary>
		internal static string EmailOptionsSubject {
			get {
				// Same idea as EmailOptionsBody, but for the subject line.
				return ResourceManager.GetString("EmailOptionsSubject", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Задана некорректная конфигурация email..
		/// </summary>
		internal static string EmailParametersInvalid {
			get {
				return ResourceManager.GetString("EmailParametersInvalid", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Источник данных не поддерживает загрузку удаленного отчета..
		/// </summary>
		internal static string ErrorWhenLoadRemoteDataServiceNotSupported {
			get {
				// Message text with no placeholders.
				return ResourceManager.GetString("ErrorWhenLoadRemoteDataServiceNotSupported", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на При загрузке отчета произошла ошибка.
		/// </summary>
		internal static string ErrorWhenLoadReport {
			get {
				return ResourceManager.GetString("ErrorWhenLoadReport", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Время хранения снимков.
		/// </summary>
		internal static string ExpirationPeriod {
			get {
				// Property name. ExpirationPeriodDescription holds its description.
				return ResourceManager.GetString("ExpirationPeriod", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Время хранения снимков отчетов..
		/// </summary>
		internal static string ExpirationPeriodDescription {
			get {
				return ResourceManager.GetString("ExpirationPeriodDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Экспорт в rdlc.
		/// </summary>
		internal static string ExportRdlc {
			get {
				// Command caption, paired with ExportRdlcDesc.
				return ResourceManager.GetString("ExportRdlc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Экспорт отчета в формат rdlc..
		/// </summary>
		internal static string ExportRdlcDesc {
			get {
				return ResourceManager.GetString("ExportRdlcDesc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Сохранение на каталог.
		/// </summary>
		internal static string FolderPublishOptionsName {
			get {
				// Property name for the folder publishing settings group, the value the drop-down
				// editor edits.
				return ResourceManager.GetString("FolderPublishOptionsName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя настроек сохранения в каталог..
		/// </summary>
		internal static string FolderPublishOptionsNameDescription {
			get {
				// Description of the folder settings name property.
				return ResourceManager.GetString("FolderPublishOptionsNameDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на FTP сохранение.
		/// </summary>
		internal static string FtpPublishOptionsName {
			get {
				// FTP counterpart of FolderPublishOptionsName.
				return ResourceManager.GetString("FtpPublishOptionsName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя настроек сохранения на FTP сервере..
		/// </summary>
		internal static string FtpPublishOptionsNameDescription {
			get {
				return ResourceManager.GetString("FtpPublishOptionsNameDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Генерация.
		/// </summary>
		internal static string Generation {
			get {
				return ResourceManager.GetString("Generation", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Скрыть.
		/// </summary>
		internal static string Hide {
			get {
				return ResourceManager.GetString("Hide", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найден сервис истории.
		/// </summary>
		internal static string HistoryServiceNotFound {
			get {
				return ResourceManager.GetString("HistoryServiceNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найден клиент истории.
		/// </summary>
		internal static string HistorySettingsGroupsNotFound {
			get {
				// The key says SettingsGroups, but it is looked up only by this exact name.
				return ResourceManager.GetString("HistorySettingsGroupsNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на 1 ч..
		/// </summary>
		internal static string Hours {
			get {
				// Fixed one-hour label with no count placeholder.
				return ResourceManager.GetString("Hours", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Импорт из rdlc.
		/// </summary>
		internal static string ImportRdlc {
			get {
				// Command caption, paired with ImportRdlcDesc.
				return ResourceManager.GetString("ImportRdlc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Импорт в формат rdlc..
		/// </summary>
		internal static string ImportRdlcDesc {
			get {
				return ResourceManager.GetString("ImportRdlcDesc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправлять по Email.
		/// </summary>
		internal static string IsEmailingWhenDataSnapshotSaved {
			get {
				// Caption of a boolean option. The Description entry below explains it.
				return ResourceManager.GetString("IsEmailingWhenDataSnapshotSaved", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправлять снимок по email при сохранении..
		/// </summary>
		internal static string IsEmailingWhenDataSnapshotSavedDescription {
			get {
				return ResourceManager.GetString("IsEmailingWhenDataSnapshotSavedDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправлять в каталог.
		/// </summary>
		internal static string IsFolderPublishWhenDataSnapshotSaved {
			get {
				// Folder publishing counterpart of IsEmailingWhenDataSnapshotSaved.
				return ResourceManager.GetString("IsFolderPublishWhenDataSnapshotSaved", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправлять снимок отчеты в каталог при сохранении..
		/// </summary>
		internal static string IsFolderPublishWhenDataSnapshotSavedDescription {
			get {
				return ResourceManager.GetString("IsFolderPublishWhenDataSnapshotSavedDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправлять на FTP.
		/// </summary>
		internal static string IsFtpPublishWhenDataSnapshotSaved {
			get {
				// FTP counterpart of the folder option above.
				return ResourceManager.GetString("IsFtpPublishWhenDataSnapshotSaved", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправлять снимок на FTP при сохранении..
		/// </summary>
		internal static string IsFtpPublishWhenDataSnapshotSavedDescription {
			get {
				return ResourceManager.GetString("IsFtpPublishWhenDataSnapshotSavedDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Печатать на принтере.
		/// </summary>
		internal static string IsPrintWhenDataSnapshotSaved {
			get {
				// Printing counterpart of the publishing options.
				return ResourceManager.GetString("IsPrintWhenDataSnapshotSaved", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Печатать снимок отчета на принтере при сохранении..
		/// </summary>
		internal static string IsPrintWhenDataSnapshotSavedDescription {
			get {
				return ResourceManager.GetString("IsPrintWhenDataSnapshotSavedDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправить сообщение о созданном отчете.
		/// </summary>
		internal static string IsSendMessageRollingWhenSnapshotGenerated {
			get {
				// Caption of the message-sending option. The key contains "Rolling", which lookups
				// must keep.
				return ResourceManager.GetString("IsSendMessageRollingWhenSnapshotGenerated", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отправлять по сети сообщения о созданных изображений отчетов..
		/// </summary>
		internal static string IsSendMessageRollingWhenSnapshotGeneratedDescription {
			get {
				return ResourceManager.GetString("IsSendMessageRollingWhenSnapshotGeneratedDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Ревизионный отчет..
		/// </summary>
		internal static string LicenseDescription {
			get {
				return ResourceManager.GetString("LicenseDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не определена должная лицензия.
		/// </summary>
		internal static string LicenseDisabled {
			get {
				return ResourceManager.GetString("LicenseDisabled", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на 1 мин..
		/// </summary>
		internal static string Minutes {
			get {
				// Fixed one-minute label.
				return ResourceManager.GetString("Minutes", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на 1 месяц.
		/// </summary>
		internal static string Month {
			get {
				// Fixed one-month label.
				return ResourceManager.GetString("Month", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя.
		/// </summary>
		internal static string Name {
			get {
				return ResourceManager.GetString("Name", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отчет.
		/// </summary>
		internal static string NewReportWizardCategory {
			get {
				return ResourceManager.GetString("NewReportWizardCategory", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Показывает выбор шаблона для создания отчета..
		/// </summary>
		internal static string NewReportWizardDescription {
			get {
				return ResourceManager.GetString("NewReportWizardDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на (Нету).
		/// </summary>
		internal static string none {
			get {
				// Lower-case key. Lookups are case-sensitive, so "None" would not be found.
				return ResourceManager.GetString("none", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Недостаточно пространства на диске..
		/// </summary>
		internal static string NotEnoughFreeSpaceException {
			get {
				return ResourceManager.GetString("NotEnoughFreeSpaceException", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Группа данных источника данных не найдена.
		/// </summary>
		internal static string NotFounDataGroup {
			get {
				// The key is spelled "NotFounDataGroup", and the two following entries share that
				// spelling.
				return ResourceManager.GetString("NotFounDataGroup", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на В источнике с именем "{0}" группа данных "{1}" не была найдена..
		/// </summary>
		internal static string NotFounDataGroupDescription {
			get {
				// {0} is the source name and {1} the data group name.
				return ResourceManager.GetString("NotFounDataGroupDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найдена группа данных SQL источника данных..
		/// </summary>
		internal static string NotFounDataGroupException {
			get {
				return ResourceManager.GetString("NotFounDataGroupException", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Атрибут не найден.
		/// </summary>
		internal static string NotFoundAttribute {
			get {
				return ResourceManager.GetString("NotFoundAttribute", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найде атрибут тега.
		/// </summary>
		internal static string NotFoundAttributeInTag {
			get {
				// Short title. NotFoundAttributeInTagDescription holds the details.
				return ResourceManager.GetString("NotFoundAttributeInTag", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Проверьте атрибут "{2}" тега "{3}". Атрибут не найден.
		/// </summary>
		internal static string NotFoundAttributeInTagDescription {
			get {
				// Uses {2} and {3} only, so at least four format arguments are needed; indexes 0
				// and 1 are not shown.
				return ResourceManager.GetString("NotFoundAttributeInTagDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Тег не найден.
		/// </summary>
		internal static string NotFoundTag {
			get {
				return ResourceManager.GetString("NotFoundTag", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Проверьте тег "{2}" в источнике "{3}"..
		/// </summary>
		internal static string NotFoundTagDescription {
			get {
				// {2} is the tag and {3} the source, again needing four arguments.
				return ResourceManager.GetString("NotFoundTagDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Email адрес для рассылки.
		/// </summary>
		internal static string NotificationEmailEmailAddress {
			get {
				return ResourceManager.GetString("NotificationEmailEmailAddress", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Неиспользуется.
		/// </summary>
		internal static string NotUsed {
			get {
				return ResourceManager.GetString("NotUsed", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найдено представление отчета.
		/// </summary>
		internal static string PresentationNotFound {
			get {
				return ResourceManager.GetString("PresentationNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Представление отчета не найдено в ReportManager.ProjectItems..
		/// </summary>
		internal static string PresentationNotInProjectItems {
			get {
				// Message text naming ReportManager.ProjectItems literally, with no placeholders.
				return ResourceManager.GetString("PresentationNotInProjectItems", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Печать на принтере.
		/// </summary>
		internal static string PrinterOptionsName {
			get {
				return ResourceManager.GetString("PrinterOptionsName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя настроек печати отчета..
		/// </summary>
		internal static string PrinterOptionsNameDescription {
			get {
				return ResourceManager.GetString("PrinterOptionsNameDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Некорректно задано значение свойства..
		/// </summary>
		internal static string PropertyIncorrect {
			get {
				return ResourceManager.GetString("PropertyIncorrect", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Публикация.
		/// </summary>
		internal static string Publishing {
			get {
				return ResourceManager.GetString("Publishing", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Качество.
		/// </summary>
		internal static string Quality {
			get {
				return ResourceManager.GetString("Quality", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на n реальных значений.
		/// </summary>
		internal static string QualityN {
			get {
				// Quality label text with no placeholders.
				return ResourceManager.GetString("QualityN", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Запрос всех изменений тегов в заданный период (за исключением конечной точки)..
		///[Параметры]
		///Start - начало заданного периода.
		///End - конечное время заданного периода.
		///AttributesName - атрибуты. Если задан только один параметр Timestamp, запрашиваются все атрибуты указанного тега. Если n атрибутов, запрашиваются все указанные атрибуты. Пример: [A,B,C] или D.
		///Timestamp - тег для запроса за исключением конечной точки..
		/// </summary>
		internal static string QueryAllDataForPeriodToolTip {
			get {
				// A multi-line tooltip. Line breaks are part of the resource, and the braces-free
				// text is safe to show without string.Format.
				return ResourceManager.GetString("QueryAllDataForPeriodToolTip", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Запрос только изменений тегов..
		///[Параметры]
		///AttributesName - атрибуты. Если задан только один параметр Timestamp, запрашиваются все атрибуты указанного тега. Если n атрибутов, запрашиваются все значения всех указанных атрибутов. Пример: [A,B,C] или D.
		///Timestamp - тег для запроса..
		/// </summary>
		internal static string QueryDataOnChangingToolTip {
			get {
				// A multi-line tooltip with no placeholders.
				return ResourceManager.GetString("QueryDataOnChangingToolTip", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Запрос всех изменений тегов начиная с текущего времени..
		///Данный запрос аналогичен 'Timestamp.*' с определенными параметрами.
		///[Параметры]
		///AttributesName - атрибуты. Если задан только один параметр Timestamp, запрашиваются все атрибуты указанного тега. Если n атрибутов, запрашиваются все указанные атрибуты. Пример: [A,B,C] или D.
		///Timestamp - тег для запроса. Если задан атрибут, запрашивается только данный атрибут..
		/// </summary>
		internal static string QueryFromCurrentTimeToolTip {
			get {
				// A multi-line tooltip. The quoted 'Timestamp.*' is literal text, not a format
				// item.
				return ResourceManager.GetString("QueryFromCurrentTimeToolTip", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Запрос всех изменений тегов начиная с текущего времени y смещением x..
		///Данный запрос аналогичен 'TimeStamp.x.y' с определенными параметрами.
		///[Параметры]
		///x - смещение. Задается в секундах.
		///y - продолжительность времени, на которое следует искать изменения тегов. Задается в секундах.
		///AttributesName - атрибуты. Если задан только один параметр Timestamp, запрашиваются все атрибуты указанного тега. Если n атрибутов, запрашиваются все указанные атрибуты. Пример: [A,B,C] или D.
		///Timestamp - тег для запроса. Если задан атрибут, запрашивается только данный атрибут..
		/// </summary>
		internal static string QueryFromCurrentTimeWhitOffsetToolTip {
			get {
				// The key is spelled "Whit". x and y in the text are literal letters, not format
				// items.
				return ResourceManager.GetString("QueryFromCurrentTimeWhitOffsetToolTip", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Запрос данных в интервале т с интервалом j..
		///Данный запрос аналогичен выборке 'Timestamp.*' начиная с времени C на объем L..
		///[Параметры]
		///j - интервал между выбираемыми временными метками.
		///t - время в интервале которого данные будут запрошены.
		///AttributesName - атрибуты. Если задан только один параметр Timestamp, запрашиваются все атрибуты указанного тега. Если n атрибутов, запрашиваются все указанные атрибуты. Пример: [A,B,C] или D.
		///Timestamp - тег для запроса. Если задан атрибут, запрашивается только данный атрибут..
		/// </summary>
		internal static string QueryIntervalDataToolTip {
			get {
				// A multi-line tooltip with no format items.
				return ResourceManager.GetString("QueryIntervalDataToolTip", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Сохранить изменения отчета?.
		/// </summary>
		internal static string QuestionToSave {
			get {
				return ResourceManager.GetString("QuestionToSave", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Файл формата rdlc (*.rdlc)|*.rdlc.
		/// </summary>
		internal static string RdlcFileFilter {
			get {
				// A FileDialog.Filter string in "description|pattern" pairs. Translations must
				// keep exactly one '|' per pair, or assigning it to Filter throws
				// ArgumentException.
				return ResourceManager.GetString("RdlcFileFilter", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найден SqlDataReader..
		/// </summary>
		internal static string ReaderNotFoundException {
			get {
				// Message text naming SqlDataReader literally.
				return ResourceManager.GetString("ReaderNotFoundException", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Перегенерировать и обновить отчет.
		/// </summary>
		internal static string RefreshReport {
			get {
				return ResourceManager.GetString("RefreshReport", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Формирует копию текущего отчета и заново заполняет полученные данные..
		/// </summary>
		internal static string RefreshReportDesc {
			get {
				return ResourceManager.GetString("RefreshReportDesc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Печать отчета.
		/// </summary>
		internal static string Report {
			get {
				return ResourceManager.GetString("Report", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найдены настройки отправки Email отчетов.
		/// </summary>
		internal static string ReportFolderPublishOptionsNotFound {
			get {
				return ResourceManager.GetString("ReportFolderPublishOptionsNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки FTP отправки отчетов не найдены.
		/// </summary>
		internal static string ReportFtpPublishOptionsNotFound {
			get {
				return ResourceManager.GetString("ReportFtpPublishOptionsNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Менеджер отчетов.
		/// </summary>
		internal static string ReportManager {
			get {
				return ResourceManager.GetString("ReportManager", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки менеджера отчетов изменены..
		/// </summary>
		internal static string ReportManagerSettingsChanged {
			get {
				return ResourceManager.GetString("ReportManagerSettingsChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя отчета.
		/// </summary>
		internal static string ReportNameSample {
			get {
				return ResourceManager.GetString("ReportNameSample", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Генерация отчета невозможна.
		/// </summary>
		internal static string ReportNotFound {
			get {
				return ResourceManager.GetString("ReportNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Некорректное представление отчета: вместо имени представления пердают тип.
		/// </summary>
		internal static string ReportPresentationInvalidType {
			get {
				return ResourceManager.GetString("ReportPresentationInvalidType", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на IsSendMessageSnapshotGenerated изменен на "{0}".
		/// </summary>
		internal static string ReportPresentationIsSendMessageSnapshotGeneratedChanged {
			get {
				// {0} is the new value.
				return ResourceManager.GetString("ReportPresentationIsSendMessageSnapshotGeneratedChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя презентации.
		/// </summary>
		internal static string ReportPresentationName {
			get {
				return ResourceManager.GetString("ReportPresentationName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найдена презентация.
		/// </summary>
		internal static string ReportPresentationNotFound {
			get {
				return ResourceManager.GetString("ReportPresentationNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Расписание у отчета изменено на {0}.
		/// </summary>
		internal static string ReportPresentationScheduleChanged {
			get {
				// {0} is the new schedule, which appears without quotes.
				return ResourceManager.GetString("ReportPresentationScheduleChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на У отчета не задано расписание.
		/// </summary>
		internal static string ReportPresentationScheduleNotFoundTroubleDescription {
			get {
				return ResourceManager.GetString("ReportPresentationScheduleNotFoundTroubleDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Скриптовое представление.
		/// </summary>
		internal static string ReportPresentationScript {
			get {
				return ResourceManager.GetString("ReportPresentationScript", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Отчет, определенный при помощи скрипта, написанного на языке C#..
		/// </summary>
		internal static string ReportPresentationScriptDescription {
			get {
				return ResourceManager.GetString("ReportPresentationScriptDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Удаление снимков отчетов с удаленного сервера не поддерживается..
		/// </summary>
		internal static string ReportServerServiceNotSupported {
			get {
				return ResourceManager.GetString("ReportServerServiceNotSupported", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Снимок отчета не найден.
		/// </summary>
		internal static string ReportShapshotNotFound {
			get {
				// The key is spelled "Shapshot". ReportSnapshotNotFound below is a separate entry.
				return ResourceManager.GetString("ReportShapshotNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Снимок с именем &quot;{0}&quot; не найден.
		/// </summary>
		internal static string ReportSnapshotNotFound {
			get {
				// {0} is the snapshot name. The &quot; sequences are XML escapes in the comment,
				// and the text itself holds plain quote marks.
				return ResourceManager.GetString("ReportSnapshotNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Cнимок {0} не найден.
		/// </summary>
		internal static string ReportSnapshotNotFoundEx {
			get {
				// {0} is the snapshot, shown without quotes.
				return ResourceManager.GetString("ReportSnapshotNotFoundEx", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Шалон отчета был изменен. Сохранить?.
		/// </summary>
		internal static string ReportTemplateChangingNotSaved {
			get {
				return ResourceManager.GetString("ReportTemplateChangingNotSaved", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Элементы отчета.
		/// </summary>
		internal static string ReportToolBox {
			get {
				return ResourceManager.GetString("ReportToolBox", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Подождите загружается отчет.
		/// </summary>
		internal static string ReportViewerWaitForLoadReport {
			get {
				return ResourceManager.GetString("ReportViewerWaitForLoadReport", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найден изменяемый параметр {0}.
		/// </summary>
		internal static string RuntimeParameterNotFound {
			get {
				// {0} is the parameter name.
				return ResourceManager.GetString("RuntimeParameterNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Шаблон отчета "{0}" был изменен. Сохранить изменения?.
		/// </summary>
		internal static string SaveReportQuestion {
			get {
				// {0} is the template name.
				return ResourceManager.GetString("SaveReportQuestion", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Сохранить файл скрипта?.
		/// </summary>
		internal static string SaveScript {
			get {
				return ResourceManager.GetString("SaveScript", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Расписание.
		/// </summary>
		internal static string Schedule {
			get {
				return ResourceManager.GetString("Schedule", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Имя расписания..
		/// </summary>
		internal static string ScheduleDescription {
			get {
				return ResourceManager.GetString("ScheduleDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найден ScheduleManager.
		/// </summary>
		internal static string ScheduleManagerNotFound {
			get {
				return ResourceManager.GetString("ScheduleManagerNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Cхема не найдена.
		/// </summary>
		internal static string ScheduleNotFound {
			get {
				// Message text with no placeholders.
				return ResourceManager.GetString("ScheduleNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Ошибка выполнения скрипта.
		/// </summary>
		internal static string ScriptError {
			get {
				return ResourceManager.GetString("ScriptError", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на 1 с..
		/// </summary>
		internal static string Seconds {
			get {
				// Fixed one-second label.
				return ResourceManager.GetString("Seconds", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Выбрать группу источника данных.
		/// </summary>
		internal static string SelectSqlDataGroup {
			get {
				return ResourceManager.GetString("SelectSqlDataGroup", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Выбрать тег.
		/// </summary>
		internal static string SelectTag {
			get {
				return ResourceManager.GetString("SelectTag", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Выберите тег..
		/// </summary>
		internal static string SelectTagOrHistorySource {
			get {
				return ResourceManager.GetString("SelectTagOrHistorySource", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки.
		/// </summary>
		internal static string Settings {
			get {
				return ResourceManager.GetString("Settings", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не задано имя группы..
		/// </summary>
		internal static string SettingsGroupNameCannotBeEmpty {
			get {
				return ResourceManager.GetString("SettingsGroupNameCannotBeEmpty", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Установлено имя группы настроек "{0}".
		/// </summary>
		internal static string SettingsGroupNameChanged {
			get {
				// {0} is the group name that was set.
				return ResourceManager.GetString("SettingsGroupNameChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Источники данных.
		/// </summary>
		internal static string ShowDataSources {
			get {
				return ResourceManager.GetString("ShowDataSources", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Показывает список доступных источников данных.
		/// </summary>
		internal static string ShowDataSourcesDesc {
			get {
				return ResourceManager.GetString("ShowDataSourcesDesc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Показать панель инструментов.
		/// </summary>
		internal static string ShowPanel {
			get {
				return ResourceManager.GetString("ShowPanel", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Параметры.
		/// </summary>
		internal static string ShowParameters {
			get {
				return ResourceManager.GetString("ShowParameters", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Показывает панель параметров.
		/// </summary>
		internal static string ShowParametersDesc {
			get {
				return ResourceManager.GetString("ShowParametersDesc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на SMTP сервер не указан.
		/// </summary>
		internal static string SmtpServerNameNotAssign {
			get {
				return ResourceManager.GetString("SmtpServerNameNotAssign", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на В настройках ReportManager не указано имя SMTP-сервера..
		/// </summary>
		internal static string SmtpServerNameNotAssignDescr {
			get {
				// Message text naming ReportManager literally.
				return ResourceManager.GetString("SmtpServerNameNotAssignDescr", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки доступа.
		/// </summary>
		internal static string SnapshotAccessSettings {
			get {
				return ResourceManager.GetString("SnapshotAccessSettings", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки рассылки.
		/// </summary>
		internal static string SnapshotEmailingOptionsSettings {
			get {
				return ResourceManager.GetString("SnapshotEmailingOptionsSettings", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки рассылки отчетов в каталог. .
		/// </summary>
		internal static string SnapshotFolderPublishOptionsSettings {
			get {
				return ResourceManager.GetString("SnapshotFolderPublishOptionsSettings", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки рассылки отчетов по FTP..
		/// </summary>
		internal static string SnapshotFtpPublishOptionsSettings {
			get {
				return ResourceManager.GetString("SnapshotFtpPublishOptionsSettings", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Ошибка при создании снимка на &quot;{0}&quot;.
		/// </summary>
		internal static string SnapshotGenerateError {
			get {
				// {0} is the time or target named in the error. The quotes in the summary are
				// XML-escaped.
				return ResourceManager.GetString("SnapshotGenerateError", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Снимок на "{0}" создан..
		/// </summary>
		internal static string SnapshotGenerateSuccess {
			get {
				// {0} matches the value used for SnapshotGenerateError.
				return ResourceManager.GetString("SnapshotGenerateSuccess", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Настройки печати.
		/// </summary>
		internal static string SnapshotPrinterOptionsSettings {
			get {
				return ResourceManager.GetString("SnapshotPrinterOptionsSettings", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Выбор источника данных из БД SQL..
		/// </summary>
		internal static string SqlDataSourceWizardDescription {
			get {
				return ResourceManager.GetString("SqlDataSourceWizardDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Источник  данных SQL.
		/// </summary>
		internal static string SqlDataSourceWizardName {
			get {
				return ResourceManager.GetString("SqlDataSourceWizardName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Задать ... {0}.
		/// </summary>
		internal static string StringAssign {
			get {
				// {0} is the item being assigned.
				return ResourceManager.GetString("StringAssign", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Задать ... {0} {1}-го тега .
		/// </summary>
		internal static string StringAssign2 {
			get {
				// {0} is the item and {1} the tag ordinal, so with "name" and 2 the text reads
				// "... name 2-го тега".
				return ResourceManager.GetString("StringAssign2", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Задать ... {0} {1}-го набора тегов.
		/// </summary>
		internal static string StringAssign3 {
			get {
				// The same as StringAssign2, but {1} counts tag sets.
				return ResourceManager.GetString("StringAssign3", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на [{0} {1} {2}].Задать ... {3}.
		/// </summary>
		internal static string StringAssign4 {
			get {
				// Four placeholders: the first three go inside the brackets and {3} follows. At
				// least four arguments are required.
				return ResourceManager.GetString("StringAssign4", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Выбор источника данных из тегов..
		/// </summary>
		internal static string TagDataSourceWizardDescription {
			get {
				return ResourceManager.GetString("TagDataSourceWizardDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Источник данных тегов.
		/// </summary>
		internal static string TagDataSourceWizardName {
			get {
				return ResourceManager.GetString("TagDataSourceWizardName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Тег не найден.
		/// </summary>
		internal static string TaggedObjectNotFound {
			get {
				return ResourceManager.GetString("TaggedObjectNotFound", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Проверьте имя тега "{2}".
		/// </summary>
		internal static string TaggedObjectNotFoundDescription {
			get {
				// Uses only {2}, so at least three format arguments are needed.
				return ResourceManager.GetString("TaggedObjectNotFoundDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Запрос изменен на {0}.
		/// </summary>
		internal static string TagLocatorChanged {
			get {
				// {0} is the new query.
				return ResourceManager.GetString("TagLocatorChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на В теге "{0}" отсутствуют атрибуты, имеющие значение Trending.
		/// </summary>
		internal static string TagWithoutTrendingAttributes {
			get {
				// {0} is the tag name.
				return ResourceManager.GetString("TagWithoutTrendingAttributes", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Создание снимка не выполнено. Настройки ReportManager неверны..
		/// </summary>
		internal static string TimeSettingsChanged {
			get {
				// The key says TimeSettingsChanged, but the text reports a failed snapshot, so use
				// it by key and not by its wording.
				return ResourceManager.GetString("TimeSettingsChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Временная метка.
		/// </summary>
		internal static string TimeStamp {
			get {
				return ResourceManager.GetString("TimeStamp", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Панель инструментов.
		/// </summary>
		internal static string ToolBox {
			get {
				return ResourceManager.GetString("ToolBox", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Группа изменена на {0}.
		/// </summary>
		internal static string TreeNodeGroupLocatorChanged {
			get {
				// {0} is the new group.
				return ResourceManager.GetString("TreeNodeGroupLocatorChanged", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Не найдено TreeNode..
		/// </summary>
		internal static string TreeNodeNotFoundException {
			get {
				return ResourceManager.GetString("TreeNodeNotFoundException", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Выбор тега для запроса истории значений..
		/// </summary>
		internal static string TrendDataSourceWizardDescription {
			get {
				return ResourceManager.GetString("TrendDataSourceWizardDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Исторический источник данных.
		/// </summary>
		internal static string TrendDataSourceWizardName {
			get {
				return ResourceManager.GetString("TrendDataSourceWizardName", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Используется.
		/// </summary>
		internal static string Used {
			get {
				return ResourceManager.GetString("Used", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Значение.
		/// </summary>
		internal static string Value {
			get {
				return ResourceManager.GetString("Value", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Проверка.
		/// </summary>
		internal static string Verify {
			get {
				return ResourceManager.GetString("Verify", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Проверяет отчет на правильность введенных значений в свойства и параметры..
		/// </summary>
		internal static string Verify_desc {
			get {
				return ResourceManager.GetString("Verify_desc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Просмотр.
		/// </summary>
		internal static string View {
			get {
				return ResourceManager.GetString("View", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Вид.
		/// </summary>
		internal static string View_command_group_desc {
			get {
				return ResourceManager.GetString("View_command_group_desc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Вид.
		/// </summary>
		internal static string View_command_group_name {
			get {
				return ResourceManager.GetString("View_command_group_name", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Управление отчетами..
		/// </summary>
		internal static string ViewReportPresentationDesc {
			get {
				return ResourceManager.GetString("ViewReportPresentationDesc", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Предупреждение.
		/// </summary>
		internal static string Warning {
			get {
				return ResourceManager.GetString("Warning", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на 1 г..
		/// </summary>
		internal static string Year {
			get {
				return ResourceManager.GetString("Year", resourceCulture);
			}
		}
		
		/// <summary>
		///    Ищет локализованную строку, похожую на Да.
		/// </summary>
		internal static string YesSmall {
			get {
				// A short "yes" caption with no placeholders.
				return ResourceManager.GetString("YesSmall", resourceCulture);
			}
		}
	}
}
