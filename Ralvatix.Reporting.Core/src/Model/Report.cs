/*
 * Holds one report definition as template text, along with its snapshot delivery settings: an
 * expiration period plus printer, e-mail, folder and FTP option names and flags. Template text
 * comes in through ImportRdl, either directly or from a stored file path via Refresh. On import
 * the data source, data set and parameter sections are stripped, and ExportRdl rebuilds them from
 * the descriptors service. Setters go through undo transactions and mark the report dirty.
 * Snapshots merge caller and runtime parameter values, query every data source through a lazily
 * created runtime provider, and then stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Schema;

using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using LR = Ralvatix.Reporting.Core.Resources.LR;
using IParameterDescriptor = Ralvatix.Tools.Parameters.IParameterDescriptor;
using IParameterDescriptorsCollection = Ralvatix.Tools.Parameters.IParameterDescriptorsCollection;
using ParameterDescriptorsCollection = Ralvatix.Tools.Parameters.ParameterDescriptorsCollection;

namespace Ralvatix.Reporting.Core.Model
{
	/// <summary>
	///			Описывает документ
	/// </summary>
	[Serializable]
	public class Report : IDirtyState, IServiceProvider, IDataSourcesAndParametersRuntimeProvider,
		IExtendedParametersProvider, ISerializable, IDeserializationCallback, ICloneable, IVisitable
	{
		#region [Сериализация]

		#region [свойства]

		/// <summary>
		/// Serialization keys shared by GetObjectData and the deserialization constructor, and also
		/// passed as property names when setters create undo transactions. Renaming one means
		/// existing streams no longer yield that value.
		/// </summary>
		private const string ExpirationPeriodPropertyName = "ExpirationPeriod";
		private const string PrinterOptionsNamePropertyName = "PrinterOptionsName";
		private const string IsPrintWhenDataSnapShotSaved = "IsPrintWhenDataSnapshotSaved";
		private const string EmailingOptionsNamePropertyName = "EmailingOptionsName";
		private const string IsEmailingWhenDataSnapshotSavedPropertyName = "IsEmailingWhenDataSnapshotSaved";
		private const string FolderPublishOptionsNamePropertyName = "FolderPublishOptionsName";
		private const string IsFolderPublishWhenDataSnapshotSavedPropertyName = "IsFolderPublishWhenDataSnapshotSaved";
		private const string FtpPublishOptionsNamePropertyName = "FtpPublishOptionsName";
		private const string IsFtpPublishWhenDataSnapshotSavedPropertyName = "IsFtpPublishWhenDataSnapshotSaved";
		// конструктор

		/// <summary>
		/// 		Создает экземпляр класса <see cref="Report"/>
		/// </summary>
		public Report()
		{
			// Option names start as empty strings, which matches what the deserialization
			// constructor substitutes when a stored name is null.
			m_emailingOptionsName = string.Empty;
			m_printerOptionsName = string.Empty;
			m_folderPublishOptionsName = string.Empty;
			m_ftpPublishOptionsName = string.Empty;
			// Each instance gets its own list of the two hidden extended parameters, CreationTime
			// and FullName, which GetRuntimeParameters merges into the runtime collection.
			m_extParams = CreateExtParameters();
		}

		#region CreationTimeParameter

		/// <summary>
		/// 		Имя параметра, содержащего время создания отчета
		/// </summary>
		public const string CreationTimeParameter = "CreationTime";

		/// <summary>
		/// 		Имя параметра, содержащего информацию о полном имени пользователя
		/// </summary>
		public const string FullNameParameter = "FullName";

		#endregion CreationTimeParameter

		/// <summary>
		/// 		Создает экземпляр клсса <see cref="Report"/>
		/// </summary>
		/// <param name="services"></param>
		public Report(IServiceProvider services) : this()
		{
			// The services are only stored here; unlike the ExternalServices setter, this does not
			// load any descriptors into a provider.
			m_externalServices = services;
		}

		/// <summary>
		/// Not serialized, so after deserialization it stays null until ExternalServices is
		/// assigned. ImportRdl with validation, ExportRdl and the parent branch of AcceptVisitor
		/// call GetService on it directly.
		/// </summary>
		[NonSerialized] private IServiceProvider m_externalServices;
		/// <summary>
		/// Read by Refresh to reload the template. It is set only by SetExternalRdlFilePath and by
		/// deserialization.
		/// </summary>
		private string m_rdlcReportDefinitionFilePath;
		private TimeSpan m_expirationPeriod;
		private string m_printerOptionsName;
		private bool m_isPrintWhenDataSnapshotSaved;
		private string m_emailingOptionsName;
		private bool m_isEmailingWhenDataSnapshotSaved;
		private string m_folderPublishOptionsName;
		private bool m_isFolderPublishWhenDataSnapshotSaved;
		private string m_ftpPublishOptionsName;
		private bool m_isFtpPublishWhenDataSnapshotSaved;

		/// <summary>
		/// Cache filled by the ReportTemplate property. ImportRdl and OnReportDefenitionChanged set
		/// it to null so the next access builds it from the new text.
		/// </summary>
		private ReportTemplate m_template;
		/// <summary>
		/// Created on first access to DataProvider. ClearData stops it and drops the reference, so
		/// the next access creates a fresh provider.
		/// </summary>
		private DataSourcesAndParametersRuntimeProvider m_dataProvider;

		/// <summary>
		/// Field initializers run in every constructor here, the deserialization one included, so a
		/// new or freshly deserialized report always starts dirty.
		/// </summary>
		[NonSerialized] private bool m_isDirty = true;

		/// <summary>
		/// These lists carry data source and parameter records read from a stream.
		/// LoadDataSourcesAndParameters copies them into the descriptors provider and then sets
		/// both fields to null.
		/// </summary>
		private List<ReportDataSource> m_dataSourcesList = new List<ReportDataSource>();
		private List<ReportParameter> m_parametersList = new List<ReportParameter>();

		// конструктор десериализации
		/// <summary>
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public Report(SerializationInfo info, StreamingContext context)
		{
			// Both lists are optional in the stream. When a key is absent, the empty lists from
			// the field initializers remain.
			if (SerializationUtilities.IsValueExists("DataSourcesList", info))
			{
				m_dataSourcesList = (List<ReportDataSource>) info.GetValue("DataSourcesList", m_dataSourcesList.GetType());
			}
			if (SerializationUtilities.IsValueExists("ParametersList", info))
			{
				m_parametersList = (List<ReportParameter>) info.GetValue("ParametersList", m_parametersList.GetType());
			}
			// The template text is mandatory: GetString throws a SerializationException when the
			// RdlcDefinition key is missing.
			m_rdlcReportTemplatePresentation = info.GetString("RdlcDefinition");
			if (SerializationUtilities.IsValueExists("RdlcFilePath", info))
			{
				m_rdlcReportDefinitionFilePath = info.GetString("RdlcFilePath");
			}

			// Every delivery setting is optional. A missing key leaves a zero period or a false
			// flag. A missing name stays null, because this constructor does not chain to the
			// parameterless one; a name stored as null becomes empty.
			if (SerializationUtilities.IsValueExists(ExpirationPeriodPropertyName, info))
			{
				m_expirationPeriod = (TimeSpan) info.GetValue(ExpirationPeriodPropertyName, typeof (TimeSpan));
			}

			if (SerializationUtilities.IsValueExists(PrinterOptionsNamePropertyName, info))
			{
				m_printerOptionsName = info.GetString(PrinterOptionsNamePropertyName) ?? string.Empty;
			}

			if (SerializationUtilities.IsValueExists(IsPrintWhenDataSnapShotSaved, info))
			{
				m_isPrintWhenDataSnapshotSaved = info.GetBoolean(IsPrintWhenDataSnapShotSaved);
			}

			if (SerializationUtilities.IsValueExists(EmailingOptionsNamePropertyName, info))
			{
				m_emailingOptionsName = info.GetString(EmailingOptionsNamePropertyName) ?? string.Empty;
			}

			if (SerializationUtilities.IsValueExists(IsEmailingWhenDataSnapshotSavedPropertyName, info))
			{
				m_isEmailingWhenDataSnapshotSaved = info.GetBoolean(IsEmailingWhenDataSnapshotSavedPropertyName);
			}

			if (SerializationUtilities.IsValueExists(FolderPublishOptionsNamePropertyName, info))
			{
				m_folderPublishOptionsName = info.GetString(FolderPublishOptionsNamePropertyName) ?? string.Empty;
			}

			if (SerializationUtilities.IsValueExists(IsFolderPublishWhenDataSnapshotSavedPropertyName, info))
			{
				m_isFolderPublishWhenDataSnapshotSaved = info.GetBoolean(IsFolderPublishWhenDataSnapshotSavedPropertyName);
			}

			if (SerializationUtilities.IsValueExists(FtpPublishOptionsNamePropertyName, info))
			{
				m_ftpPublishOptionsName = info.GetString(FtpPublishOptionsNamePropertyName) ?? string.Empty;
			}

			if (SerializationUtilities.IsValueExists(IsFtpPublishWhenDataSnapshotSavedPropertyName, info))
			{
				m_isFtpPublishWhenDataSnapshotSaved = info.GetBoolean(IsFtpPublishWhenDataSnapshotSavedPropertyName);
			}

			// Extended parameters are never read from the stream; each deserialized report gets a
			// fresh pair.
			m_extParams = CreateExtParameters();
		}

		#endregion [свойства]

		#region [AbstractReport]

		//Выдает список сформированных данных последнего запроса
		[Obsolete("Метод устарел и скоро будет удален!!!")]
		public ReportDataSourceCollection DataSources
		{
			// Each call returns a new, empty collection bound to this report; no data is queried.
			get { return new ReportDataSourceCollection(this, new List<ReportDataSource>()); }
		}

		//Выдает список сформированных параметров последнего запроса
		[Obsolete("Метод устарел и скоро будет удален!!!")]
		public ReportParameterCollection Parameters
		{
			get { return null; }
		}

		#endregion [AbstractReport]

		//
		// Класс обеспечивает выдачу состояния "Только для чтения"
		//

		#region [IReadOnlyState]

		///<summary>
		///Выдает состояние ReadOnly для запрашиваемого объекта. 
		///Если <b>true</b>, то объект которого запрашивается объект считается доступным на изменение
		///</summary>
		///<value></value>
		public bool IsReadOnly
		{
			get
			{
				// Read-only state is delegated to an IReadOnlyState service. Without services, or
				// without that service, the report counts as writable.
				IReadOnlyState readOnlyState = null;
				if (m_externalServices != null)
				{
					readOnlyState = (IReadOnlyState) m_externalServices.GetService(typeof (IReadOnlyState));
				}
				return readOnlyState != null && readOnlyState.IsReadOnly;
			}
		}

		#endregion [IReadOnlyState]

		//
		// Класс поддерживает интерфейс INotifyDirtyState
		//

		#region [INotifyDirtyState]

		///<summary>
		///Проверяет, перешел ли объект в состояние модификации
		///</summary>
		/// Если <b>true</b>, то объект перешел, иначе - нет
		///<value><b>True</b>, если объект изменился. Выдает <b>false</b> - в противном случае</value>
		public bool IsDirty
		{
			// Within this class the flag is only ever set to true, by setters, ImportRdl and
			// Clone. Setting it back to false is up to code outside this class.
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}

		#endregion [INotifyDirtyState]

		/// <summary>
		/// 		Срок действия снимка данных
		/// </summary>
		public TimeSpan ExpirationPeriod
		{
			get { return m_expirationPeriod; }
			set
			{
				// Every setter follows this pattern. An unchanged value returns early, with no
				// transaction and no dirty mark. Otherwise a transaction is opened with the value
				// from before the change, the field is updated, the report is marked dirty, and
				// the transaction commits. A null transaction is tolerated: the change still
				// applies, just without a commit.
				if (value == ExpirationPeriod)
				{
					return;
				}
				// The transaction is opened with the undo policy obtained from services, so with
				// no services it uses UndoPolicy.Disabled.
				using (Transaction transaction = PropertyCommand<TimeSpan>.CreateTransaction(UndoPolicy, Strings.ExpirationPeriodChanged, this, ExpirationPeriodPropertyName, ExpirationPeriod))
				{
					m_expirationPeriod = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Имя опций для принтера
		/// </summary>
		public string PrinterOptionsName
		{
			get { return m_printerOptionsName; }
			set
			{
				// Same undo-and-dirty pattern. String equality is ordinal, so a change that
				// differs only in letter case still counts as a change.
				if (value == PrinterOptionsName)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.PrinterOptionsSet, this, PrinterOptionsNamePropertyName, PrinterOptionsName))
				{
					m_printerOptionsName = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Добавлять ли шаблон печати во время сохранения снимка данных
		/// </summary>
		public bool IsPrintWhenDataSnapshotSaved
		{
			get { return m_isPrintWhenDataSnapshotSaved; }
			set
			{
				// Same pattern for the print flag. Its undo key is the
				// IsPrintWhenDataSnapShotSaved constant, the same key used for serialization.
				if (value == IsPrintWhenDataSnapshotSaved)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.IsPrintWhenDataSnapshotSavedSet, this, IsPrintWhenDataSnapShotSaved, IsPrintWhenDataSnapshotSaved))
				{
					m_isPrintWhenDataSnapshotSaved = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Имя опций для почтового сервера
		/// </summary>
		public string EmailingOptionsName
		{
			get { return m_emailingOptionsName; }
			set
			{
				// Same pattern for the e-mail option name, with an ordinal comparison.
				if (value == EmailingOptionsName)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.EmailingOptionsNameSet, this, EmailingOptionsNamePropertyName, EmailingOptionsName))
				{
					m_emailingOptionsName = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Помечен ли шаблон как предназначенный для публикации в папку во время сохранения снимка данных
		/// </summary>
		public bool IsFolderPublishWhenDataSnapshotSaved
		{
			get { return m_isFolderPublishWhenDataSnapshotSaved; }
			set
			{
				// Same pattern for the folder publishing flag.
				if (value == IsFolderPublishWhenDataSnapshotSaved)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.IsFolderPublishWhenDataSnapshotSavedSet, this, IsFolderPublishWhenDataSnapshotSavedPropertyName, IsFolderPublishWhenDataSnapshotSaved))
				{
					m_isFolderPublishWhenDataSnapshotSaved = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Имя опций для папки публикации
		/// </summary>
		public string FolderPublishOptionsName
		{
			get { return m_folderPublishOptionsName; }
			set
			{
				// Same pattern for the folder option name.
				if (value == FolderPublishOptionsName)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.FolderPublishOptionsNameSet, this, FolderPublishOptionsNamePropertyName, FolderPublishOptionsName))
				{
					m_folderPublishOptionsName = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Помечен ли, шаблон как предназначенный для рассылки во время сохранения снимка данных
		/// </summary>
		/// <value></value>
		public bool IsEmailingWhenDataSnapshotSaved
		{
			get { return m_isEmailingWhenDataSnapshotSaved; }
			set
			{
				// Same pattern, except that the dirty mark comes before the field assignment. Both
				// happen inside the transaction, before the commit.
				if (value == IsEmailingWhenDataSnapshotSaved)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.IsEmailingWhenDataSnapshotSavedSet, this, IsEmailingWhenDataSnapshotSavedPropertyName, IsEmailingWhenDataSnapshotSaved))
				{
					IsDirty = true;
					m_isEmailingWhenDataSnapshotSaved = value;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Имя опций для ftp-сервера
		/// </summary>
		public string FtpPublishOptionsName
		{
			get { return m_ftpPublishOptionsName; }
			set
			{
				// Same pattern for the FTP option name.
				if (value == FtpPublishOptionsName)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.FtpPublishOptionsNameSet, this, FtpPublishOptionsNamePropertyName, FtpPublishOptionsName))
				{
					m_ftpPublishOptionsName = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// 		Помечен ли шаблон как предназначенный для публикации на FTP во время сохранения снимка данных
		/// </summary>
		public bool IsFtpPublishWhenDataSnapshotSaved
		{
			get { return m_isFtpPublishWhenDataSnapshotSaved; }
			set
			{
				// Same pattern for the FTP publishing flag.
				if (value == IsFtpPublishWhenDataSnapshotSaved)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.IsFtpPublishWhenDataSnapshotSavedSet, this, IsFtpPublishWhenDataSnapshotSavedPropertyName, IsFtpPublishWhenDataSnapshotSaved))
				{
					m_isFtpPublishWhenDataSnapshotSaved = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		#endregion [Сериализация]

		/// <summary>
		/// 		Выдает внешние сервисы
		/// </summary>
		public IServiceProvider ExternalServices
		{
			get { return m_externalServices; }
			set
			{
				// Assigning services also pushes any deserialized descriptor lists into the new
				// descriptors provider. If that provider is missing, the lists are kept for a
				// later assignment. Once loaded, the lists are null, so later assignments add
				// nothing.
				m_externalServices = value;
				LoadDataSourcesAndParameters();
			}
		}

		/// <summary>
		/// 		Выдает состояние действия UndoServices
		/// </summary>
		public UndoPolicy UndoPolicy
		{
			get
			{
				// Undo stays disabled unless the services return an UndoPolicy instance.
				var undoState = UndoPolicy.Disabled;
				if (m_externalServices != null)
				{
					var state = (UndoPolicy) m_externalServices.GetService(typeof (UndoPolicy));
					if (state != null)
					{
						undoState = state;
					}
				}
				return undoState;
			}
		}

		//
		// Методы, отсутствующие как таковые в абстрактной отчетности
		//

		#region RdlcPresentation's accessors

		/// <summary>
		/// 		Устанавливает путь к файлу отчета
		/// </summary>
		/// <param name="path">Полный путь к файлу отчета</param>
		public void SetExternalRdlFilePath(string path)
		{
			// Only stores the path; the template is read from it when Refresh is called.
			m_rdlcReportDefinitionFilePath = path;
		}


		/// <summary>
		/// Starting template: a minimal report definition document with a 6in width and a 6in body
		/// height. ImportRdl replaces it, and deserialization overwrites it.
		/// </summary>
		private string m_rdlcReportTemplatePresentation = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\"><Width>6in</Width><Body><Height>6in</Height></Body></Report>";

		/// <summary>
		/// 		Импортирует шаблон из заданного источника. Источник должнен быть представлен в формате RDLC.
		/// </summary>
		/// <param name="rdlPresentation">Источник трансформации в формате RDLC.</param>
		/// <param name="validateDataSources">Активизация валидации источников данных и параметров шаблона</param>
		/// <exception cref="ReportingException"><paramref name="rdlPresentation"/> имеет некорректный формат или источники данных и/или параметры не соответствуют текущим.</exception>
		public void ImportRdl(string rdlPresentation, bool validateDataSources)
		{
			// This overload always notifies ReportDefinitionChanged subscribers.
			ImportRdl(rdlPresentation, validateDataSources, true);
		}

		/// <summary>
		/// 		Импортирует шаблон из заданного источника. Источник должнен быть представлен в формате RDLC
		/// </summary>
		/// <param name="rdlPresentation">Источник трансформации в формате RDLC</param>
		/// <param name="validateDataSources">Активизация валидации источников данных и параметров шаблона</param>
		/// <param name="notifyClients">Уведомлять ли подписчиков об изменениях</param>
		/// <exception cref="ReportingException"><paramref name="rdlPresentation"/> имеет некорректный формат или источники данных и/или параметры не соответствуют текущим</exception>
		public void ImportRdl(string rdlPresentation, bool validateDataSources, bool notifyClients)
		{
			try
			{
				// Any failure from this point on, whether in parsing, validation or change
				// handlers, is caught by the outer catch and rethrown as a ReportingException.
				XmlDocument rdl = LoadRdlDocument(rdlPresentation);
				var reportNamespaceManager = new XmlNamespaceManager(rdl.NameTable);
				// The rpt prefix is bound to the report definition namespace so the XPath queries
				// can match elements in the document's default namespace; an unprefixed XPath name
				// would match only elements with no namespace.
				reportNamespaceManager.AddNamespace("rpt", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");

				// Формируем данные для проверки соответствия параметров и источников данных
				XmlNodeList dataSourcesNodesList = rdl.SelectNodes("/rpt:Report/rpt:DataSources", reportNamespaceManager);
				// Both node lists are taken before anything is removed. The detached nodes are
				// then still handed to RestoreFromRdlPresentation when validation runs.
				XmlNodeList dataSetsNodesList = rdl.SelectNodes("/rpt:Report/rpt:DataSets", reportNamespaceManager);

				// Удаляем коллекции соответствующие источникам данных
				RemoveNodes(dataSourcesNodesList);
				// Data sources and data sets never stay in the stored template text; ExportRdl
				// appends them again from the current descriptors.
				RemoveNodes(dataSetsNodesList);
				// The sections from the imported text are compared with a collection built from
				// the provider's data source descriptors. A mismatch rejects the import before the
				// stored text changes.
				if (validateDataSources)
				{
					// Формируем коллекции описателей источников данных и параметров
					var descriptorFromRdl = new DataSourcesDescriptorsCollection();
					descriptorFromRdl.RestoreFromRdlPresentation(dataSourcesNodesList, dataSetsNodesList);

					// Throws a ReportingException when the services do not offer a descriptors
					// provider.
					IDataSourcesAndParametersDescriptorsProvider collectionProvider = GetDataSourcesProvider();

					if (!descriptorFromRdl.Equals(ReportParametersHelper.GetReportDataSourceDescriptorsCollection(collectionProvider.DataSourceDescriptors)))
					{
						throw new ReportingException(Strings.DataSourcesDoNotMatch);
					}
				}

				// удалаем ненужные коллекции
				RemoveNodes(rdl.SelectNodes("/rpt:Report/rpt:ReportParameters", reportNamespaceManager));

				// The previous template text is kept so that a failing change handler puts it
				// back; the exception is then passed on to the caller.
				string currentRdl = m_rdlcReportTemplatePresentation;
				// The parsed document's OuterXml is stored, not the input string, so the stored
				// text is the XmlDocument serialization of the parsed input, with the three
				// sections removed.
				m_rdlcReportTemplatePresentation = rdl.OuterXml;
				try
				{
					// Dropping the cached template makes the next ReportTemplate access rebuild it
					// from the new text.
					m_template = null;
					IsDirty = true;
					if (notifyClients)
					{
						OnReportDefenitionChanged();
					}
				}
				catch
				{
					// If a handler fails, only the text is restored; m_template stays null and
					// IsDirty stays true.
					m_rdlcReportTemplatePresentation = currentRdl;
					throw;
				}
			}
			catch (Exception e)
			{
				// Every failure reaches the caller as a ReportingException with the RdlTextError
				// message and the original exception nested inside. This includes the
				// DataSourcesDoNotMatch exception and handler exceptions.
				throw new ReportingException(Strings.RdlTextError, e);
			}
		}

		/// <summary>
		/// 		Выдаёт текстовое представление модели данного шаблона в формате RDLC
		/// </summary>
		/// <returns></returns>
		public string ExportRdl()
		{
			// The plain overload leaves the assembled XML unmodified.
			return ExportRdl(false);
		}

		/// <summary>
		/// Builds the full definition: the stored template, then a data source section from the
		/// provider's descriptors, then a parameter section. With modify set to true, the text is
		/// passed through ReplaceTextHelper.ReplaceRNaNWithIIf.
		/// </summary>
		public string ExportRdl(bool modify)
		{
			// The stored text is parsed again on every export, so the appended sections go into
			// this copy and never into the stored template.
			XmlDocument rdl = LoadRdlDocument(m_rdlcReportTemplatePresentation);

			// Throws when the parsed document has no root element.
			if (rdl.DocumentElement == null)
			{
				throw new ReportingException(Strings.RdlDocumentImportFailed);
			}

			// Добавляем источники данных
			IDataSourcesAndParametersDescriptorsProvider provider = GetDataSourcesProvider();
			// Assigning InnerXml parses the whole root content again. The data source section goes
			// after the template's own elements, and the parameter section goes after it.
			rdl.DocumentElement.InnerXml += ReportParametersHelper.GetReportDataSourceDescriptorsCollection(provider.DataSourceDescriptors).GetRdlPresentation();

			// Добавляем параметры
			var parameterDescriptors = new List<IParameterDescriptor>(ReportTemplate.GetHiddenParameterDescriptors());
			// ReSharper disable once PossibleNullReferenceException
			parameterDescriptors.AddRange(provider.ParameterDescriptors);

			// Hidden parameters from ReportTemplate come first, then the provider's parameter
			// descriptors, and both are written into one parameter section.
			rdl.DocumentElement.InnerXml += ReportParametersHelper.GetReportParametersDescriptorsCollection(parameterDescriptors).GetRdlPresentation();

			return modify
				? ReplaceTextHelper.ReplaceRNaNWithIIf(rdl.OuterXml)
				: rdl.OuterXml;
		}

		/// <summary>
		/// 		Выдаёт провайдер описателей источников данных и параметров
		/// </summary>
		/// <returns></returns>
		private IDataSourcesAndParametersDescriptorsProvider GetDataSourcesProvider()
		{
			// Unlike LoadDataSourcesAndParameters, a missing provider is an error here, because
			// validation and export need the descriptors.
			var provider = m_externalServices.GetService(typeof (IDataSourcesAndParametersDescriptorsProvider)) as IDataSourcesAndParametersDescriptorsProvider;
			if (provider == null)
			{
				// ReSharper disable once NotResolvedInText
				throw new ReportingException(string.Format(Strings.ServiceNotAvailable, "IDataSourcesAndParametersDescriptorsProvider"));
			}
			return provider;
		}
		#endregion RdlcPresentation's accessors

		/// <summary>
		/// 		Обновляет шаблон
		/// </summary>
		public void Refresh()
		{
			// With no stored path this does nothing. Otherwise the file is imported again without
			// validation and with subscriber notification.
			if (!string.IsNullOrEmpty(m_rdlcReportDefinitionFilePath))
			{
				RestoreRdlcPresentationFromFile();
			}
		}

		/// <summary>
		/// 		Метод, выполняющий формирование снимка данных
		/// </summary>
		public ReportDataSnapshot QueryDataSnapshot()
		{
			// With no caller values, the snapshot uses only runtime parameter values plus the
			// refreshed hidden ones.
			return QueryDataSnapshot(new ParameterValue[0]);
		}

		/// <summary>
		/// 		Метод, выполняющий формирование снимка данных
		/// </summary>
		/// <param name="parameters">Коллекция параметров источников данных</param>
		public ReportDataSnapshot QueryDataSnapshot(ParameterValue[] parameters)
		{
			// Parameters are merged first, so every data source receives the same full set,
			// including CreationTime and FullName values set just now.
			parameters = UpdateParameters(parameters);

			// Starts the runtime provider if it is not already running.
			IDataSourcesCollection sourcesCollection = GetDataSources();
			var dataTables = new List<DataTable>(sourcesCollection.Count);

			// A failing source does not stop the loop. Every source is queried, and all errors are
			// gathered into one CompoundException.
			CompoundException compound = null;

			foreach (DataSource source in sourcesCollection)
			{
				try
				{
					// Each source gets its own ParameterValuesCollection built from the same
					// merged array.
					dataTables.Add(source.QueryTable(new ParameterValuesCollection(parameters)));
				}
				catch (Exception e)
				{
					if (compound == null)
					{
						compound = new CompoundException(Strings.ErrorsWhenGetDataForReport);
					}
					compound.Add(e);
				}
			}

			// The runtime provider is stopped and dropped before any exception is thrown, so it is
			// released whether or not a source failed.
			ClearData();

			if (compound != null)
			{
				// A single failing source is enough: no snapshot is returned, even if other
				// sources produced tables.
				throw compound;
			}

			// Tables follow data source order, paired with the merged parameter array.
			return new ReportDataSnapshot(dataTables, parameters);
		}

		/// <summary>
		/// </summary>
		public void InitData()
		{
			// Going through the property creates the provider if needed, so the field is set for
			// the subscription on the next line. Parameter changes are then re-raised through
			// ChangeParameters.
			DataProvider.StartRuntime();
			m_dataProvider.ParameterDataChanged += ChangeParameters;
		}

		/// <summary>
		/// Provides pretty matching of event types for clients
		/// </summary>
		public event EventHandler<ParamChangeEventArgs> ParameterDataChanged;

		/// <summary>
		/// 	Provides pretty matching of event types for clients
		/// </summary>
		private void ChangeParameters(object sender, ParamChangeEventArgs e)
		{
			// The delegate is copied to a local so the null check and the call use the same
			// handler list. The event is re-raised with this report as the sender.
			var handler = ParameterDataChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// </summary>
		public void ClearData()
		{
			// Going through the property means a provider is created first if none exists, and
			// then stopped.
			DataProvider.StopRuntime();
			m_dataProvider = null;
		}

		/// <summary>
		/// </summary>
		public DataSourcesAndParametersRuntimeProvider DataProvider
		{
			// The provider receives the raw external services, not this report, together with the
			// reporting trace log.
			get { return m_dataProvider ?? (m_dataProvider = new DataSourcesAndParametersRuntimeProvider(this.m_externalServices, ReportingLog.Trace)); }
		}

		/// <summary>
		/// 		Выдаёт шаблон отчёта
		/// </summary>
		public ReportTemplate ReportTemplate
		{
			// Built on first access from this report.
			get { return m_template ?? (m_template = new ReportTemplate(this)); }
		}

		#region IServiceProvider Members

		public object GetService(Type type)
		{
			// The report itself answers as the runtime provider and as the extended parameters
			// provider. Any other request goes to the external services, or returns null when
			// there are none.
			if (type == typeof (IDataSourcesAndParametersRuntimeProvider))
			{
				return this;
			}
			if(type== typeof(IExtendedParametersProvider))
			{
				return this;
			}
			return m_externalServices == null ? null : m_externalServices.GetService(type);
		}

		#endregion [IServiceProvider]

		#region [ISerializable]

		#region ISerializable Members

		/// <summary>
		/// Code access security: code that links to this method must hold the serialization
		/// formatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the template text, the file path when set, and the delivery settings are
			// written. The descriptor lists are not, so their keys are present only in streams
			// that contain them.
			info.AddValue("RdlcDefinition", m_rdlcReportTemplatePresentation);
			// An empty path is not written, and deserialization then leaves the field null.
			if (!string.IsNullOrEmpty(m_rdlcReportDefinitionFilePath))
			{
				info.AddValue("RdlcFilePath", m_rdlcReportDefinitionFilePath);
			}

			info.AddValue(ExpirationPeriodPropertyName, m_expirationPeriod);

			info.AddValue(PrinterOptionsNamePropertyName, m_printerOptionsName);
			info.AddValue(IsPrintWhenDataSnapShotSaved, m_isPrintWhenDataSnapshotSaved);

			info.AddValue(EmailingOptionsNamePropertyName, m_emailingOptionsName);
			info.AddValue(IsEmailingWhenDataSnapshotSavedPropertyName, m_isEmailingWhenDataSnapshotSaved);

			info.AddValue(FolderPublishOptionsNamePropertyName, m_folderPublishOptionsName);
			info.AddValue(IsFolderPublishWhenDataSnapshotSavedPropertyName, m_isFolderPublishWhenDataSnapshotSaved);

			info.AddValue(FtpPublishOptionsNamePropertyName, m_ftpPublishOptionsName);
			info.AddValue(IsFtpPublishWhenDataSnapshotSavedPropertyName, m_isFtpPublishWhenDataSnapshotSaved);
		}

		#endregion

		#region IDeserializationCallback Members

		public void OnDeserialization(Object sender)
		{
		}

		#endregion ISerializable

		#region [Код для десериализации]

		/// <summary>
		/// Класс добавляет в RuntimeProvider описатели источников данных
		/// и параметров, которые были запомнены при сериализации
		/// </summary>
		private void LoadDataSourcesAndParameters()
		{
			// Returns quietly when the services lack a descriptors provider, leaving both lists in
			// place for a later call.
			var provider = m_externalServices.GetService(typeof (IDataSourcesAndParametersDescriptorsProvider)) as IDataSourcesAndParametersDescriptorsProvider;
			if (provider == null)
			{
				return;
			}

			// Проверяем размерность массива 
			if (m_dataSourcesList != null)
			{
				// Заполняем описатели параметрами
				foreach (ReportDataSource reportDataSource in m_dataSourcesList)
				{
					// Each stored data source is converted to a descriptor and added to the
					// provider's collection.
					provider.DataSourceDescriptors.Add(reportDataSource.ToDataSourceDescriptor());
				}
			}

			if (m_parametersList != null)
			{
				foreach (ReportParameter reportParameter in m_parametersList)
				{
					// CreationTime and FullName are skipped because GetRuntimeParameters supplies
					// them from m_extParams. The name match is ordinal and case-sensitive.
					if (reportParameter.Name.Equals(CreationTimeParameter) ||
						reportParameter.Name.Equals(FullNameParameter))
					{
						continue;
					}
					provider.ParameterDescriptors.Add(new ViewParameter(reportParameter.Name, reportParameter.Prompt, reportParameter.Hidden, reportParameter.DataType, reportParameter.Value));
				}
			}
			// Clearing both lists makes the load one-shot.
			m_dataSourcesList = null;
			m_parametersList = null;
		}

		#endregion код для десериализации

		#endregion ISerializable

		#region ICloneable Members

		/// <summary>
		/// 	Создает копию текущего экземпляра <see cref="Report"/>
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// MemberwiseClone is shallow: the copy shares services, the data provider, the
			// descriptor lists and the m_extParams list with the original. Only an already built
			// template is cloned.
			var cloned = (Report) MemberwiseClone();
			if (m_template != null)
			{
				cloned.m_template = (ReportTemplate) m_template.Clone();
			}
			// The copy starts dirty and with no ReportDefinitionChanged subscribers, so the
			// original's handlers are not called for changes to the copy.
			cloned.m_isDirty = true;
			cloned.ReportDefinitionChanged = null;
			return cloned;
		}

		#endregion

		/// <summary>
		///  <see cref="ReportTemplate"/> changed event
		/// </summary>
		public event EventHandler ReportDefinitionChanged;

		/// <summary>
		/// 		Рассылает оповещение об изменении <see cref="ReportTemplate"/>
		/// </summary>
		private void OnReportDefenitionChanged()
		{
			// The cache is dropped before handlers run, so a handler that reads ReportTemplate
			// sees one built from the new text.
			m_template = null;
			var handler = ReportDefinitionChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void RestoreRdlcPresentationFromFile()
		{
			try
			{
				// The whole file is read at once. StreamReader detects the encoding from a byte
				// order mark and otherwise reads the file as UTF-8.
				using (TextReader textReader = new StreamReader(m_rdlcReportDefinitionFilePath))
				{
					// Не пытаемся проверять источники данных и параметры.
					// Это сделает Репорт-Процессор
					ImportRdl(textReader.ReadToEnd(), false);
				}
			}
			catch (Exception e)
			{
				// Opening and import errors are wrapped again, so an import failure arrives two
				// levels deep: ErrorImportingRdlcFromGivenPath around RdlTextError.
				throw new ReportingException(Strings.ErrorImportingRdlcFromGivenPath, e);
			}
		}

		/// <summary>
		/// 		Загружает RDL из текстового представления
		/// </summary>
		/// <param name="rdlPresentation">Текстовое представление RDL</param>
		/// <returns></returns>
		private static XmlDocument LoadRdlDocument(string rdlPresentation)
		{
			XmlSchema schema;
			// The schema is read from an embedded resource on every call.
			using (var schemaStream = LR.GetResourceStream("RdlSchema", "ReportDefinition.xsd"))
			{
				schema = XmlSchema.Read(schemaStream, null);
			}
			var validatingSettings = new XmlReaderSettings();
			validatingSettings.Schemas.Add(schema);
			validatingSettings.ValidationType = ValidationType.Schema;
			// Malformed text makes Load throw an XmlException, which the calling methods wrap in a
			// ReportingException.
			XmlReader xmlReader = XmlReader.Create(new StringReader(rdlPresentation));
			var document = new XmlDocument();
			document.Load(xmlReader);
			return document;
		}

		/// <summary>
		/// 		Удаляет коллекции представляющие источники данных в RDLC
		/// </summary>
		private static void RemoveNodes(XmlNodeList dataSourcesNodesList)
		{
			// Nodes without a parent are skipped, so the same list can be passed more than once.
			foreach (XmlNode node in dataSourcesNodesList)
			{
				if (node.ParentNode != null)
				{
					node.ParentNode.RemoveChild(node);
				}
			}
		}

		/// <summary>
		/// </summary>
		public ParameterValue[] UpdateParameters(IEnumerable<ParameterValue> parameters)
		{
			// Caller values come first and take precedence: a runtime value is added only when no
			// caller value has the same name, compared ordinally. For example, caller A=1 and
			// runtime A=2, B=3 give A=1, B=3.
			List<ParameterValue> resultingParameters = new List<ParameterValue>(parameters);
			IRuntimeParametersCollection runtimeParameters = GetRuntimeParameters();

			// Without runtime parameters, an empty collection is iterated and the caller's values
			// pass through unchanged.
			foreach (ParameterValue parameterValue in runtimeParameters != null ? ParametersHelper.GetParameterValues(runtimeParameters) : new ParameterValuesCollection(new List<ParameterValue>(0)))
			{
				ParameterValue localParameterValue = parameterValue;
				if (!resultingParameters.Exists(item => String.Equals(item.Name, localParameterValue.Name)))
				{
					resultingParameters.Add(parameterValue);
				}
			}

			// When CreationTime is present, from the caller or the runtime set, its value is
			// replaced by the current UTC time with an empty Guid; a caller-supplied time never
			// survives.
			int index = resultingParameters.FindIndex(0, item => String.Equals(item.Name, CreationTimeParameter));
			if (index != -1)
			{
				resultingParameters[index] = new ParameterValue(Guid.Empty, resultingParameters[index].Name, DateTime.UtcNow);
			}

			// FullName is replaced only when the services supply INamed; otherwise the caller's or
			// the runtime value is kept.
			if (this.ExternalServices != null)
			{
				var userInfo = (INamed) ExternalServices.GetService(typeof (INamed));
				if (userInfo != null)
				{
					index = resultingParameters.FindIndex(0, item => String.Equals(item.Name, FullNameParameter));
					if (index != -1)
					{
						resultingParameters[index] = new ParameterValue(Guid.Empty, resultingParameters[index].Name, userInfo.FullName);
					}
				}
			}


			return resultingParameters.ToArray();
		}

		//
		// TreeWalking support
		//

		#region IVisitable Members

		/// <summary>
		/// 		Принимает посетителя -
		/// 		-	В режиме посещения - отдает своих наследуемх провайдеров
		/// 		-	В режиме перехода - отдает родителя (если нужно)
		/// </summary>
		/// <param name="visitor">Посетитель, желающий получить информацию</param>
		public virtual void AcceptVisitor(Visitor visitor)
		{
			// Going toward children, the runtime data provider is reported, created if needed.
			// Going the other way, the parent from the IParent service is reported, or nothing if
			// that service is missing.
			var list = new ArrayList();
			if (visitor.IsGoChild())
			{
				list.Add(DataProvider);
			}
			else
			{
				// This branch calls GetService on the external services directly.
				var parentService = (IParent) m_externalServices.GetService(typeof (IParent));
				if (parentService != null)
				{
					list.Add(parentService.Parent);
				}
			}
			visitor.Visit(this, list.ToArray());
		}

		#endregion [IVisitable]

		//
		// AbstractReport functions members wrappers
		//

		public IDataSourcesCollection GetDataSources()
		{
			// Starts the runtime on demand; the returned collection wraps the provider's data
			// sources.
			if (!DataProvider.IsRun)
			{
				DataProvider.StartRuntime();
			}
			return new DataSourcesCollection(DataProvider.GetDataSources());
		}

		public void UpdateParameters()
		{
			// Builds the same merged collection as GetRuntimeParameters but returns nothing, so
			// its only effect is the SetValue calls on the parameter objects.
			ICollection<IRuntimeParameter> paramsTemp = DataProvider.GetRuntimeParameters();
			IRuntimeParameter[] parameters = new IRuntimeParameter[paramsTemp.Count];
			paramsTemp.CopyTo(parameters, 0);

			List<IRuntimeParameter> listOfParams = new List<IRuntimeParameter>();
			listOfParams.AddRange(parameters);
			IRuntimeParametersCollection collection = new RuntimeParametersCollection(listOfParams);
			foreach (IRuntimeParameter extPar in new RuntimeParametersCollection(new List<IParameterDescriptor>(m_extParams).
			                                                                     	ConvertAll(param => RuntimeParameterStrategyFactory.
			                                                                     	                    	CreateRuntimeParameter(param, DataProvider, this)))
			                                                      )
			{
				IRuntimeParameter parameter = (IRuntimeParameter) collection[extPar.Name];
				if (parameter == null)
				{
					collection.Add(extPar);
					parameter = extPar;
				}
				if (parameter.Name == FullNameParameter)
				{
					if (ExternalServices != null)
					{
						var userInfo = (INamed) ExternalServices.GetService(typeof (INamed));
						if (userInfo != null)
						{
							parameter.SetValue(userInfo.FullName);
						}
					}
				}
				else if (parameter.Name == CreationTimeParameter)
				{
					parameter.SetValue(DateTime.UtcNow);
				}
			}
		}

		public IRuntimeParametersCollection GetRuntimeParameters()
		{
			// The provider's parameters are copied into a fresh list before wrapping, so the
			// hidden parameters added below go into this list.
			ICollection<IRuntimeParameter> paramsTemp = DataProvider.GetRuntimeParameters();
			IRuntimeParameter[] parameters = new IRuntimeParameter[paramsTemp.Count];
			paramsTemp.CopyTo(parameters, 0);

			List<IRuntimeParameter> listOfParams = new List<IRuntimeParameter>();
			listOfParams.AddRange(parameters);
			IRuntimeParametersCollection collection = new RuntimeParametersCollection(listOfParams);
			// Each descriptor in m_extParams becomes a runtime parameter through the factory. The
			// factory runs on every call, so each call gets new objects.
			foreach (IRuntimeParameter extPar in new RuntimeParametersCollection(new List<IParameterDescriptor>(m_extParams).
			                                                                     	ConvertAll(param => RuntimeParameterStrategyFactory.
			                                                                     	                    	CreateRuntimeParameter(param, DataProvider, this)))
			                                                      )
			{
				// A provider parameter with the same name takes precedence and the newly made one
				// is discarded. Either way, the kept object receives the fresh value below.
				IRuntimeParameter parameter = (IRuntimeParameter) collection[extPar.Name];
				if (parameter == null)
				{
					collection.Add(extPar);
					parameter = extPar;
				}
				// FullName is left unchanged without an INamed service; CreationTime is set to the
				// current UTC time on every call.
				if (parameter.Name == FullNameParameter)
				{
					if (ExternalServices != null)
					{
						var userInfo = (INamed) ExternalServices.GetService(typeof (INamed));
						if (userInfo != null)
						{
							parameter.SetValue(userInfo.FullName);
						}
					}
				}
				else if (parameter.Name == CreationTimeParameter)
				{
					parameter.SetValue(DateTime.UtcNow);
				}
			}
			// The result is a new collection on each call.
			return collection;
		}

		public IEnumerable<IDataSourcesAndParametersRuntimeProvider> GetChaildProviders()
		{
			// This report never has child providers, so the result is always an empty list.
			return new List<IDataSourcesAndParametersRuntimeProvider>(0);
		}

		public void SetRuntimeParameterValue(ParameterValue itemRuntimeParameterValue)
		{
			// Setting a single runtime value is not supported by this class; every call throws.
			throw new NotSupportedException();
		}

		public IRuntimeParametersCollection GetRuntimeParametersWithStart()
		{
			// Unlike GetRuntimeParameters, this starts the runtime first if it is not already
			// running.
			if (!DataProvider.IsRun)
			{
				DataProvider.StartRuntime();
			}
			return GetRuntimeParameters();
		}

		#region extended parameters

		/// <summary>
		/// Both constructors replace this list with one from CreateExtParameters.
		/// </summary>
		private IList<IParameterDescriptor> m_extParams = new List<IParameterDescriptor>();

		private static IList<IParameterDescriptor> CreateExtParameters()
		{
			// CreationTime is typed DateTime with a null value; FullName is typed string with an
			// empty value.
			return new List<IParameterDescriptor>{new ViewParameter(CreationTimeParameter, Strings.CreationTimeParameter, true, typeof(DateTime), null),
				new ViewParameter(FullNameParameter, Strings.FullNameParameter, true, typeof(string), string.Empty)};
		}

		public IParameterDescriptorsCollection GetExtendedParameterDescriptors()
		{
			// A new collection on each call, built from AppendHiddenParameters rather than
			// m_extParams, so edits to the result do not reach this report.
			return new ParameterDescriptorsCollection(AppendHiddenParameters());
		}

		private static IList<IParameterDescriptor> AppendHiddenParameters()
		{
			// Same two names and types as CreateExtParameters, but FullName's value here is null
			// rather than empty.
			return new List<IParameterDescriptor> {
					new ViewParameter(CreationTimeParameter, Strings.CreationTimeParameter, true, typeof(DateTime), null),
					new ViewParameter(FullNameParameter, Strings.FullNameParameter, true, typeof(string), null)
				};
		}

		#endregion extended parameters
	}
}
