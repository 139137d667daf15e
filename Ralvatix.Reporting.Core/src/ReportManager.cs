/*
 * Stores report data snapshots through a pluggable snapshot store and delivers rendered reports by
 * printer, e-mail, folder and FTP. SaveDataSnapshot saves a snapshot and then, depending on the
 * report's flags, queues one job per delivery channel. Each job is an OperationData holding the
 * report, its snapshot and its RDL, and it is handed to the ReportQueue together with the handler
 * that performs the delivery. The handlers pick their targets from semicolon-separated option
 * names, falling back to each collection's default item. They render once per export type, in a
 * throwaway AppDomain through LocalReport, and write or send the resulting streams. The option
 * collections and the snapshot store share this manager as their ExternalServices, and IsDirty
 * combines their dirty flags with the manager's own. Either the constructor or OnDeserialization
 * must run Initialize and InitializeReportQueue before use, because almost every member
 * dereferences these objects without checking for null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Xml;
using System.Drawing.Printing;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

using Microsoft.Reporting.WinForms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Ftp;
using Ralvatix.Tools.Parameters;

using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Reporting.Core.SnapshotAccessing;

using Report = Ralvatix.Reporting.Core.Model.Report;
using ReportDataSource = Microsoft.Reporting.WinForms.ReportDataSource;
using ReportParameter = Microsoft.Reporting.WinForms.ReportParameter;

namespace Ralvatix.Reporting.Core
{
	/// <summary>
	/// Менеджер построения и публикации отчетов.
	/// </summary>
	[Serializable]
	public class ReportManager : IDirtyState, IDisposable, IReportManager, IServiceProvider, IDeserializationCallback
	{
		#region Fields

		/// <summary>
		/// Own dirty flag, combined with the children's flags in IsDirty. A new manager starts
		/// dirty. The field is not serialized, so after deserialization it holds the default false
		/// until it is assigned.
		/// </summary>
		[NonSerialized]
		private bool m_isDirty = true;
		/// <summary>
		/// Store behind every snapshot method of the manager; Initialize puts a file-system store
		/// here when it is null.
		/// </summary>
		private IReportSnapshotAccess m_snapshotAccess;
		/// <summary>
		/// Named printer settings; CreatePrintDocuments looks them up by the names listed in a
		/// report.
		/// </summary>
		private PrinterOptionsCollection m_printerOptions;
		/// <summary>
		/// Named e-mail address lists; GetEmailAddresses reads them by name or falls back to the
		/// default item.
		/// </summary>
		private EmailingOptionsCollection m_emailingOptions;

		/// <summary>
		/// Optional so that serialized data without this collection still loads; the field is then
		/// null until OnDeserializing or Initialize creates an empty collection.
		/// </summary>
		[OptionalField]
		private FolderPublishOptionsCollection m_folderPublishOptions;
		/// <summary>
		/// Optional for the same reason as the folder options; it is refilled with an empty
		/// collection after loading old data.
		/// </summary>
		[OptionalField]
		private FtpPublishOptionsCollection m_ftpPublishOptions;

		/// <summary>
		/// Not serialized, so after deserialization it is null until the host assigns it again;
		/// GetService forwards every request except IReportManager to it.
		/// </summary>
		[NonSerialized]
		private IServiceProvider m_externalServices;
		//процент оставшегося свободного места на диске
		private int m_fileSystemSaveSnapshotFreeSpacePersent;

		/// <summary>
		/// Not serialized; the constructor and OnDeserialization create it through
		/// InitializeReportQueue, and Dispose releases it and sets it to null.
		/// </summary>
		[NonSerialized]
		private ReportQueue m_reportQueue;

		/// <summary>
		/// Событие нехватки свобоного места на сервере
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<NotEnoughFreeSpaceEventArgs> NotEnoughFreeSpaceEvent;

		/// <summary>
		/// Событие ошибки подключения к FTP-серверу
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<FtpNotConnectedEventArgs> FtpNotConnectedEvent;
		#endregion

		#region Constructors

		/// <summary>
		/// Создает менеджер отчетов.
		/// </summary>
		public ReportManager()
		{
			// Initialize must come first so the snapshot store and all option collections exist
			// before any property or IsDirty reads them.
			Initialize();
			InitializeReportQueue();
			// The threshold is assigned after initialization and outside any undo transaction, so
			// the starting value of 90 is not an undoable change.
			m_fileSystemSaveSnapshotFreeSpacePersent = 90;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Внешние сервисы.
		/// </summary>
		[Browsable(false)]
		public IServiceProvider ExternalServices
		{
			// Only stored here; the manager itself goes through GetService, which passes
			// unresolved service types on to this provider.
			get { return m_externalServices; }
			set { m_externalServices = value; }
		}

		/// <summary>
		/// Получает или задает доступ к хранилищу слепков наборов данных.
		/// </summary>
		[Browsable(false)]
		public IReportSnapshotAccess SnapshotAccess
		{
			get { return m_snapshotAccess; }
			set
			{
				// A null store is rejected before any transaction opens, so the old store stays in
				// place.
				Constraints.CheckNotNull(value, "value");

				// The undo policy comes from GetService and therefore from the external services;
				// with no provider it is null. The old store is captured so that an undo can
				// restore it.
				using (Transaction transaction = PropertyCommand<IReportSnapshotAccess>.CreateTransaction(
					((IServiceProvider)this).GetService<UndoPolicy>(),
					Strings.SnapshotAccessChanged, this, "SnapshotAccess", m_snapshotAccess))
				{
					m_snapshotAccess = value;
					// The new store reaches services through this manager, the same wiring that
					// Initialize gives the default store.
					m_snapshotAccess.ExternalServices = this;
					IsDirty = true;
					// A transaction can be null, for example when no undo policy is available; the
					// change then stays applied without an undo record.
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Получает параметры принтеров.
		/// </summary>
		[Browsable(false)]
		public PrinterOptionsCollection PrinterOptions
		{
			get { return m_printerOptions; }
		}

		/// <summary>
		/// Получает параметры отправки отчетов почтой.
		/// </summary>
		[Browsable(false)]
		public EmailingOptionsCollection EmailingOptions
		{
			get { return m_emailingOptions; }
		}

		/// <summary>
		/// Получает параметры публикации отчетов в файловой системе.
		/// </summary>
		[Browsable(false)]
		public FolderPublishOptionsCollection FolderPublishOptions
		{
			get { return m_folderPublishOptions; }
		}

		/// <summary>
		/// Получает параметры публикации отчетов на FTP-сервере.
		/// </summary>
		[Browsable(false)]
		public FtpPublishOptionsCollection FtpPublishOptions
		{
			get { return m_ftpPublishOptions; }
		}

		/// <summary>
		/// Процент свободного места на диске для сохранения слепка.
		/// </summary>
		[Browsable(false)]
		public int FileSystemSaveSnapshotFreeSpacePersent
		{
			get { return m_fileSystemSaveSnapshotFreeSpacePersent; }
			set
			{
				Constraints.CheckNotNull(value, "value");

				// Works like the SnapshotAccess setter: the previous percentage is recorded for
				// undo, the new value is stored and the manager is marked dirty.
				using (Transaction transaction = PropertyCommand<int>.CreateTransaction(
					((IServiceProvider)this).GetService<UndoPolicy>(),
					Strings.FileSystemSaveSnapshotFreeSpacePersentChanged, this, "FileSystemSaveSnapshotFreeSpacePersent", m_fileSystemSaveSnapshotFreeSpacePersent))
				{
					m_fileSystemSaveSnapshotFreeSpacePersent = value;
					IsDirty = true;
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Получает расширение для заданного типа экспорта
		/// </summary>
		public static string GetExtension(ExportType exportType)
		{
			// Starts as ".pdf", so any ExportType value not listed in the switch also gets a PDF
			// extension.
			string extention = ".pdf";
			switch (exportType)
			{
				case ExportType.Pdf :
					extention = ".pdf";
					break;
				case ExportType.Excel :
					extention = ".xls";
					break;
				case ExportType.Png :
					extention = ".png";
					break;
				case ExportType.Jpeg :
					extention = ".jpg";
					break;
				case ExportType.Tiff :
					extention = ".tiff";
					break;
				case ExportType.Gif :
					extention = ".gif";
					break;
				case ExportType.Emf :
					extention = ".emf";
					break;
				case ExportType.Xml :
					extention = ".xml";
					break;
			}
			return extention;
		}

		/// <summary>
		/// Получает mime-type для заданного типа экспорта
		/// </summary>
		public static string GetMediaType(ExportType exportType)
		{
			// Any export type not listed in the switch keeps the generic binary media type.
			string mediaType = "application/octet-stream";
			switch (exportType)
			{
				case ExportType.Pdf :
					mediaType = "application/pdf";
					break;
				case ExportType.Excel :
					mediaType = "application/excel";
					break;
				case ExportType.Png :
					mediaType = "image/png";
					break;
				case ExportType.Jpeg :
					mediaType = "image/jpeg";
					break;
				case ExportType.Tiff :
					mediaType = "image/tiff";
					break;
				case ExportType.Gif :
					mediaType = "image/gif";
					break;
				case ExportType.Emf :
					mediaType = "image/emf";
					break;
				case ExportType.Xml :
					mediaType = "text/xml";
					break;
			}
			return mediaType;
		}

		#endregion

		#region IDirtyState Members

		/// <summary>
		/// Возвращает <b>true</b>, если состояние менеджера менялось с момента последнего 
		/// присваивания ему значения <b>false</b>
		/// </summary>
		[Browsable(false)]
		public bool IsDirty
		{
			get
			{
				// True as soon as one child collection or the snapshot store reports changes,
				// whatever the own flag says. For example, with m_isDirty false and only the
				// e-mailing options dirty, the getter returns true.
				if (m_snapshotAccess.IsDirty ||
					m_printerOptions.IsDirty ||
					m_emailingOptions.IsDirty ||
					m_folderPublishOptions.IsDirty ||
					m_ftpPublishOptions.IsDirty)
				{
					return true;
				}
				return m_isDirty;
			}
			set
			{
				// Clearing has to reset every child as well, otherwise the getter would keep
				// returning true; setting true only raises the own flag and leaves the children
				// unchanged.
				if (!value)
				{
					m_snapshotAccess.IsDirty = false;
					m_printerOptions.IsDirty = false;
					m_emailingOptions.IsDirty = false;
					m_folderPublishOptions.IsDirty = false;
					m_ftpPublishOptions.IsDirty = false;
				}
				m_isDirty = value;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Освобождает ресурсы.
		/// </summary>
		public void Dispose()
		{
			//удаляем очередь обработки
			if (m_reportQueue != null)
			{
				// Releases the queue's resources; afterwards the field is null and
				// InitializeReportQueue would create a new queue.
				m_reportQueue.Dispose();
			}
			m_reportQueue = null;
		}
		#endregion

		#region IReportManager Members

		/// <summary>
		/// Сохраняет слепок набора данных отчета.
		/// </summary>
		/// <param name="reportId">Идентификатор отчета, для которого сохраняется слепок набора данных.</param>
		/// <param name="reportName">Имя отчета, для которого сохраняется слепок набора данных.</param>
		/// <param name="report">Отчет, для которого сохраняется слепок набора данных.</param>
		/// <param name="snapshot">Слепок набора данных, который сохраняется.</param>
		public void SaveDataSnapshot(string reportId, string reportName, Report report, ReportDataSnapshot snapshot)
		{
			try
			{
				// A failed save is logged and rethrown, so none of the delivery steps below run
				// for a snapshot that was not stored.
				m_snapshotAccess.SaveDataSnapshot(reportId, report, snapshot);
			}
			catch (Exception exception)
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
				throw;
			}

			// The conversion runs only after the store has saved the snapshot. The queued
			// deliveries then receive the snapshot with its times converted for the current time
			// zone.
			snapshot.UtcDateTimeToLocalDateTime(TimeZone.CurrentTimeZone);

			// Производим действия после сохранения слепка набора данных
			if (report.IsEmailingWhenDataSnapshotSaved)
			{
				EmailReport(reportName, report, snapshot);
			}
			if (report.IsPrintWhenDataSnapshotSaved)
			{
				PrintReport(reportName, report, snapshot);
			}
			if (report.IsFolderPublishWhenDataSnapshotSaved)
			{
				FolderPublishReport(reportName, report, snapshot);
			}
			if (report.IsFtpPublishWhenDataSnapshotSaved)
			{
				FtpPublishReport(reportName, report, snapshot);
			}
		}

		/// <summary>
		/// Возвращает массив дат слепков для заданного интервала.
		/// </summary>
		/// <param name="reportId">Идентификатор запрашиваемого отчета.</param>
		/// <param name="fromDate">Дата начала интервала.</param>
		/// <param name="toDate">Дата окончания интервала.</param>
		/// <returns>Массив дат слепков для заданного интервала.</returns>
		public DateTime[] GetDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate)
		{
			// Passes straight to the store; the shape of the result, including an empty array, is
			// defined by the store.
			return m_snapshotAccess.GetDataSnapshotHistory(reportId, fromDate, toDate);
		}
		/// <summary>
		/// Возвращает слепок набора данных для заданной даты.
		/// </summary>
		/// <param name="reportId">Идентификатор запрашиваемого отчета.</param>
		/// <param name="snapshotDate">Дата и время слепка.</param>
		/// <returns>Слепок набора данных .</returns>
		public ReportDataSnapshot GetDataSnapshot(string reportId, DateTime snapshotDate)
		{
			return m_snapshotAccess.GetDataSnapshot(reportId, snapshotDate);
		}
		/// <summary>
		/// Возвращает слепок набора данных для заданного индекса.
		/// </summary>
		/// <param name="reportId">Идентификатор запрашиваемого отчета.</param>
		/// <param name="historyIndex">Индекс в истории слепков (положительный индекс - с начала истории, отрицательный - с конца истории).</param>
		/// <returns>Слепок набора данных .</returns>
		public ReportDataSnapshot GetDataSnapshot(string reportId, int historyIndex)
		{
			// The index is passed unchanged; how positive and negative values map onto the history
			// is up to the store.
			return m_snapshotAccess.GetDataSnapshot(reportId, historyIndex);
		}

		/// <summary>
		/// Очищает историю слепков наборов данных для заданного интервала.
		/// </summary>
		/// <param name="reportId">Идентификатор очищаемого отчета.</param>
		/// <param name="fromDate">Дата начала интервала.</param>
		/// <param name="toDate">Дата окончания интервала.</param>
		public void ClearDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate)
		{
			// Deletes through the store with no undo transaction and without touching the dirty
			// flag.
			m_snapshotAccess.ClearDataSnapshotHistory(reportId, fromDate, toDate);
		}

		/// <summary>
		/// Печатает отчет.
		/// </summary>
		/// <param name="reportName">Имя отчета.</param>
		/// <param name="report">Отчет, который печатается.</param>
		/// <param name="snapshot">Слепок набора данных отчета.</param>
		public void PrintReport(string reportName, Report report, ReportDataSnapshot snapshot)
		{
			// Queues a job whose targets are the printers listed in the report's
			// PrinterOptionsName.
			AddReportForProcess(reportName, report, snapshot, new Action<OperationData>(PrintReportAsync));
		}

		/// <summary>
		/// Отправляет отчет по почте.
		/// </summary>
		/// <param name="reportName">Имя отчета.</param>
		/// <param name="report">Отчет, который отправляется.</param>
		/// <param name="snapshot">Слепок набора данных отчета.</param>
		public void EmailReport(string reportName, Report report, ReportDataSnapshot snapshot)
		{
			// Queues a job without explicit addresses, so EmailReportAsync takes the addresses
			// from the report's EmailingOptionsName.
			AddReportForProcess(reportName, report, snapshot, new Action<OperationData>(EmailReportAsync));
		}

		/// <summary>
		/// Отправляет отчет по почте.
		/// </summary>
		/// <param name="reportName">Имя отчета.</param>
		/// <param name="report">Отчет, который отправляется.</param>
		/// <param name="snapshot">Слепок набора данных отчета.</param>
		/// <param name="addresses">Адреса для отправки отчетов.</param>
		public void EmailReport(string reportName, Report report, ReportDataSnapshot snapshot, EmailAddress[] addresses)
		{
			// The RDL is exported now, so the job renders the report definition as it stood at
			// this call.
			EmailOperationData operationData = new EmailOperationData()
			{
				ReportName = reportName,
				Report = report,
				Snapshot = snapshot,
				RDL = report.ExportRdl(),
				Addresses = addresses
			};
			// A null addresses array makes EmailReportAsync fall back to the report's named e-mail
			// options.
			AddReportForProcess(operationData, new Action<OperationData>(EmailReportAsync));
		}

		/// <summary>
		/// Публикует отчет в файловой системе.
		/// </summary>
		/// <param name="reportName">Имя отчета.</param>
		/// <param name="report">Отчет, который публикуется.</param>
		/// <param name="snapshot">Слепок набора данных отчета.</param>
		public void FolderPublishReport(string reportName, Report report, ReportDataSnapshot snapshot)
		{
			AddReportForProcess(reportName, report, snapshot, new Action<OperationData>(FolderPublishReportAsync));
		}

		/// <summary>
		/// Публикует отчет в файловой системе.
		/// </summary>
		/// <param name="reportName">Имя отчета.</param>
		/// <param name="report">Отчет, который публикуется.</param>
		/// <param name="snapshot">Слепок набора данных отчета.</param>
		/// <param name="folderName">Имя папки, в которую сохраняется.</param>
		/// <param name="nameTemplate">Шаблон имени файла, под которым сохраняется отчет.</param>
		/// <param name="exportTypeName">Тип экспорта, под которым сохраняется.</param>
		public void FolderPublishReport(string reportName, Report report, ReportDataSnapshot snapshot, string folderName, string nameTemplate, string exportTypeName)
		{
			// The target built from the arguments replaces the report's named folder options for
			// this one job.
			FolderPublishOperationData operationData = GetFolderPublishState(reportName, report, snapshot, exportTypeName, folderName, nameTemplate);
			AddReportForProcess(operationData, new Action<OperationData>(FolderPublishReportAsync));
		}

		/// <summary>
		/// Публикует отчет на FTP-сервере.
		/// </summary>
		/// <param name="reportName">Имя отчета.</param>
		/// <param name="report">Отчет, который публикуется.</param>
		/// <param name="snapshot">Слепок набора данных отчета.</param>
		public void FtpPublishReport(string reportName, Report report, ReportDataSnapshot snapshot)
		{
			AddReportForProcess(reportName, report, snapshot, new Action<OperationData>(FtpPublishReportAsync));
		}

		/// <summary>
		/// Публикует отчет на FTP-сервере.
		/// </summary>
		/// <param name="reportName">Имя отчета.</param>
		/// <param name="report">Отчет, который публикуется.</param>
		/// <param name="snapshot">Слепок набора данных отчета.</param>
		/// <param name="ftpPassiveMode">Флаг пассивного подключения к FTP-серверу.</param>
		/// <param name="ftpServer">Пеерчень серверов, разделенный запятой.</param>
		/// <param name="ftpLogin">Логин доступа к FTP-серверу.</param>
		/// <param name="ftpPassword">Пароль доступа к FTP-серверу.</param>
		/// <param name="ftpFolder">Имя папки, в которую сохраняется.</param>
		/// <param name="nameTemplate">Шаблон имени файла, под которым сохраняется отчет.</param>
		/// <param name="exportTypeName">Тип экспорта, под которым сохраняется.</param>
		public void FtpPublishReport(string reportName, Report report, ReportDataSnapshot snapshot,
			bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportTypeName)
		{
			// The server, credentials, folder and template are wrapped in one-off FTP options that
			// replace the report's configured FTP targets for this job.
			FtpPublishOperationData operationData = GetFtpPublishState(reportName, ftpPassiveMode,
				ftpServer, ftpLogin, ftpPassword, ftpFolder, report, snapshot, exportTypeName, nameTemplate);
			AddReportForProcess(operationData, new Action<OperationData>(FtpPublishReportAsync));
		}

		/// <summary>
		/// Возвращает количество слепков наборов данных отчета.
		/// </summary>
		/// <param name="reportId">Идентификатор запрашиваемого отчета.</param>
		/// <returns>Количество слепков (0, если идентификатор не задан).</returns>
		public int GetDataSnaphotsCount(string reportId)
		{
			// A null or empty id returns 0 without calling the store.
			if (!string.IsNullOrEmpty(reportId))
			{
				return m_snapshotAccess.GetDataSnaphotsCount(reportId);
			}
			return 0;
		}

		#endregion

		#region IServiceProvider Members

		/// <summary>
		/// Возвращает сервис для заданного типа.
		/// </summary>
		/// <param name="serviceType">Тип сервиса.</param>
		/// <returns>Сервис указанного типа (или <b>null</b>, если сервис не поддерживается).</returns>
		public object GetService(Type serviceType)
		{
			// The manager answers only for IReportManager. Every other type, including UndoPolicy
			// and IEmailOptions, depends on ExternalServices and yields null when that is unset.
			if (serviceType == typeof(IReportManager))
			{
				return this;
			}
			else if (m_externalServices != null)
			{
				return m_externalServices.GetService(serviceType);
			}
			return null;
		}

		#endregion

		#region IDeserializationCallback Members

		/// <summary>
		/// Инициализирует объект после десериализации.
		/// </summary>
		/// <param name="sender">Объект, который вызвал обработчик события.</param>
		public void OnDeserialization(object sender)
		{
			// Initialize recreates any collections that are still missing and points each child
			// back to this manager. The queue is not serialized, so it must be created again here.
			Initialize();
			// infuse the report queue with memory state
			InitializeReportQueue();
		}

		#endregion

		#region Private Support Methods

		/// <summary>
		/// Инициализирует состояние объекта.
		/// </summary>
		private void Initialize()
		{
			// A fresh manager or loaded data without a store gets the file-system snapshot store.
			if (m_snapshotAccess == null)
			{
				m_snapshotAccess = ReportSnapshotAccessManager.CreateObjectByTypeId(ReportSnapshotAccessOnFileSystem.TypeId);
			}
			m_snapshotAccess.ExternalServices = this;

			if (m_printerOptions == null)
			{
				m_printerOptions = new PrinterOptionsCollection();
			}
			// Assigned on every call, including for collections that came from deserialization, so
			// each child always reaches services through the current manager.
			m_printerOptions.ExternalServices = this;

			if (m_emailingOptions == null)
			{
				m_emailingOptions = new EmailingOptionsCollection();
			}
			m_emailingOptions.ExternalServices = this;

			if (m_folderPublishOptions == null)
			{
				m_folderPublishOptions = new FolderPublishOptionsCollection();
			}
			m_folderPublishOptions.ExternalServices = this;

			if (m_ftpPublishOptions == null)
			{
				m_ftpPublishOptions = new FtpPublishOptionsCollection();
			}
			m_ftpPublishOptions.ExternalServices = this;
		}

		/// <summary>
		/// Helper method used to infuse the report queue with a new memory state
		/// </summary>
		public void InitializeReportQueue()
		{
			// Creates the queue only when none exists, so repeated calls keep the queue that is
			// already running.
			if (m_reportQueue == null)
			{
				m_reportQueue = new ReportQueue();
			}
		}

		/// <summary>
		/// Carries a render result back from the rendering AppDomain. It is serializable so it
		/// crosses the boundary by value. The streams are copied into byte arrays because
		/// MemoryStream is a MarshalByRefObject and would otherwise remain a proxy into the
		/// unloaded domain.
		/// </summary>
		[Serializable]
		private class RenderResult
		{
			public RenderResult(IList<MemoryStream> streams, string error, string warning)
			{
				Error = error;
				Warning = warning;
				// One array per rendered stream; for example, three page images give Data.Length
				// == 3.
				Data = new byte[streams.Count][];
				for (int i = 0; i < streams.Count; i++)
				{
					// ToArray copies the whole content whatever the stream's position is.
					Data[i] = streams[i].ToArray();
				}
			}

			public byte[][] Data { get; private set; }
			public string Warning { get; private set; }
			public string Error { get; private set; }
		}

		/// <summary>
		/// Рендерит отчет указанного формата.
		/// </summary>
		private static IList<MemoryStream> RenderReport(OperationData data, ref ExportType exportType, PageSettings pageSettings)
		{
			// Without page settings, the defaults from PrintHelper supply the margins and paper
			// size.
			if (pageSettings == null)
			{
				pageSettings = PrintHelper.CreatePageSettings();
			}

			// Landscape swaps the paper dimensions. For example, a PaperSize of 850 by 1100
			// hundredths of an inch in landscape gives PageWidth 11in and PageHeight 8.5in.
			int paperWidth = pageSettings.Landscape ? pageSettings.PaperSize.Height : pageSettings.PaperSize.Width;
			int paperHeight = pageSettings.Landscape ? pageSettings.PaperSize.Width : pageSettings.PaperSize.Height;

			// The margins and page size are passed to the renderer in inches through ToInches, the
			// same fragment that CreateEMFDeviceInfo builds.
			string commonInfo = string.Format(
				"<MarginTop>{0}</MarginTop><MarginLeft>{1}</MarginLeft><MarginRight>{2}</MarginRight><MarginBottom>{3}</MarginBottom>" +
				"<PageHeight>{4}</PageHeight><PageWidth>{5}</PageWidth>",
				ToInches(pageSettings.Margins.Top), ToInches(pageSettings.Margins.Left),
				ToInches(pageSettings.Margins.Right), ToInches(pageSettings.Margins.Bottom),
				ToInches(paperHeight), ToInches(paperWidth));

			string deviceInfo;
			string renderType;
			// The first argument to LocalReport.Render chooses the renderer ("PDF", "Excel" or
			// "IMAGE"); for image types the OutputFormat element inside DeviceInfo chooses the
			// file format.
			switch (exportType)
			{
				case ExportType.Pdf:
					renderType = "PDF";
					deviceInfo = string.Format("<DeviceInfo><OutputFormat>PDF</OutputFormat>{0}</DeviceInfo>", commonInfo);
					break;
				case ExportType.Excel:
					renderType = "Excel";
					deviceInfo = string.Format("<DeviceInfo><OutputFormat>Excel</OutputFormat>{0}</DeviceInfo>", commonInfo);
					break;
				case ExportType.Png:
					renderType = "IMAGE";
					deviceInfo = string.Format("<DeviceInfo><OutputFormat>PNG</OutputFormat>{0}</DeviceInfo>", commonInfo);
					break;
				case ExportType.Jpeg:
					renderType = "IMAGE";
					deviceInfo = string.Format("<DeviceInfo><OutputFormat>JPEG</OutputFormat>{0}</DeviceInfo>", commonInfo);
					break;
				case ExportType.Tiff:
					renderType = "IMAGE";
					deviceInfo = string.Format("<DeviceInfo><OutputFormat>TIFF</OutputFormat>{0}</DeviceInfo>", commonInfo);
					break;
				case ExportType.Gif:
					renderType = "IMAGE";
					deviceInfo = string.Format("<DeviceInfo><OutputFormat>GIF</OutputFormat>{0}</DeviceInfo>", commonInfo);
					break;
				case ExportType.Emf:
					renderType = "IMAGE";
					deviceInfo = string.Format("<DeviceInfo><OutputFormat>EMF</OutputFormat>{0}</DeviceInfo>", commonInfo);
					break;
				// Any other type, including Xml, is rendered as PDF without the page fragment.
				// Because exportType is passed by ref, the caller then names and caches the result
				// as Pdf.
				default:
					renderType = "PDF";
					exportType = ExportType.Pdf;
					deviceInfo = "<DeviceInfo><OutputFormat>PDF</OutputFormat></DeviceInfo>";
					break;
			}
			return RenderReport(data, renderType, deviceInfo);
		}

		private static IList<MemoryStream> RenderReport(OperationData data, string exportType, string deviceInfo)
		{
			// Rendering always happens in a temporary domain; any failure there comes back as
			// Error text, not as an exception.
			RenderResult result = AnotherDomainRenderer.Render(data, exportType, deviceInfo);

			// Warnings are logged even when the render succeeded. An error and an empty result are
			// both logged as errors, but only the error is logged when both apply.
			if (!string.IsNullOrEmpty(result.Warning))
			{
				ReportingLog.Trace.TraceData(TraceEventType.Warning, 0, result.Warning);
			}
			if (!string.IsNullOrEmpty(result.Error))
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 0, result.Error);
			}
			else if (result.Data == null || result.Data.Length == 0)
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 0,
					StringUtilities.Format(Strings.ErrorWhenRenderReportStreamsEmpty, data.ReportName));
			}
			
			// Callers receive an empty list rather than null and skip the target when the list is
			// empty.
			if (result.Data == null)
			{
				return new List<MemoryStream>();
			}

			List<MemoryStream> streams = new List<MemoryStream>(result.Data.Length);
			foreach (byte[] buffer in result.Data)
			{
				// Each buffer is copied into a new stream whose position ends up at the end after
				// Write, so every caller sets Position to 0 before reading.
				MemoryStream stream = new MemoryStream(buffer.Length);
				stream.Write(buffer, 0, buffer.Length);
				streams.Add(stream);
			}
			return streams;
		}

		/// <summary>
		/// Рендерит слепок набора данных в формат XML
		/// </summary>
		private static IList<MemoryStream> RenderXml(ReportDataSnapshot snapshot)
		{
			MemoryStream stream = new MemoryStream();
			// CloseOutput is false so disposing the writer leaves the stream open to be returned;
			// its position is at the end, and callers rewind it.
			XmlWriterSettings settings = new XmlWriterSettings()
			{
				CloseOutput = false
			};
			using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
			{
				snapshot.Save(xmlWriter);
			}
			// XML export always produces exactly one stream, so it is always written or attached
			// as a single file.
			return new MemoryStream[] { stream };
		}

		private IList<PrintDocument> CreatePrintDocuments(Report report)
		{
			// Names come from PrinterOptionsName split on ';' with empty entries removed, so
			// "A;;B" looks up A and B. Names for which the collection yields null are skipped.
			List<PrintDocument> printDocuments = new List<PrintDocument>(100);
			string[] names = new string[0];
			if (report.PrinterOptionsName != null)
			{
				names = report.PrinterOptionsName.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			}

			foreach (string name in names)
			{
				PrinterOptions printerOptions = m_printerOptions[name];
				if (printerOptions != null)
				{
					PrintDocument printDocument = new PrintDocument()
					{
						PrinterSettings = printerOptions.PrinterSettings,
						DefaultPageSettings = printerOptions.PageSettings,
					};
					printDocuments.Add(printDocument);
				}
			}

			// When no listed name matched, the default printer options are used. If even those are
			// missing, a PrintDocument with system defaults is added, so at least one document is
			// always returned.
			if (printDocuments.Count == 0)
			{
				PrinterOptions printerOptions = m_printerOptions[m_printerOptions.DefaultItem];
				if (printerOptions != null)
				{
					PrintDocument printDocument = new PrintDocument()
					{
						PrinterSettings = printerOptions.PrinterSettings,
						DefaultPageSettings = printerOptions.PageSettings,
					};
					printDocuments.Add(printDocument);
				}
				else
				{
					printDocuments.Add(new PrintDocument());
				}
			}
			return printDocuments;
		}

		/// <summary>
		/// Same lookup as for printers, using EmailingOptionsName. Addresses from several matching
		/// options are concatenated, and the result can be empty when the default item is missing
		/// too.
		/// </summary>
		private IList<EmailAddress> GetEmailAddresses(Report report)
		{
			List<EmailAddress> emailAddresses = new List<EmailAddress>(100);
			string[] names = new string[0];
			if (report.EmailingOptionsName != null)
			{
				names = report.EmailingOptionsName.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			}

			foreach (string name in names)
			{
				EmailingOptions emailingOptions = m_emailingOptions[name];
				if (emailingOptions != null)
				{
					emailAddresses.AddRange(emailingOptions.Emails);
				}
			}

			if (emailAddresses.Count == 0)
			{
				EmailingOptions emailingOptions = m_emailingOptions[m_emailingOptions.DefaultItem];
				if (emailingOptions != null)
				{
					emailAddresses.AddRange(emailingOptions.Emails);
				}
			}
			return emailAddresses;
		}

		/// <summary>
		/// Resolves folder targets from FolderPublishOptionsName in the same way, falling back to
		/// the default item; the list is empty when nothing matches.
		/// </summary>
		private IList<FolderPublishOptions> GetFolderPublishOptions(Report report)
		{
			List<FolderPublishOptions> targetFolders = new List<FolderPublishOptions>(100);
			string[] names = new string[0];
			if (report.FolderPublishOptionsName != null)
			{
				names = report.FolderPublishOptionsName.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			}

			foreach (string name in names)
			{
				FolderPublishOptions folderPublish = m_folderPublishOptions[name];
				if (folderPublish != null)
				{
					targetFolders.Add(folderPublish);
				}
			}

			if (targetFolders.Count == 0)
			{
				FolderPublishOptions folderPublish = m_folderPublishOptions[m_folderPublishOptions.DefaultItem];
				if (folderPublish != null)
				{
					targetFolders.Add(folderPublish);
				}
			}
			return targetFolders;
		}

		/// <summary>
		/// Resolves FTP targets from FtpPublishOptionsName with the same fallback to the
		/// collection's default item.
		/// </summary>
		private IList<FtpPublishOptions> GetFtpPublishOptions(Report report)
		{
			List<FtpPublishOptions> targetFtps = new List<FtpPublishOptions>(100);
			string[] names = new string[0];
			if (report.FtpPublishOptionsName != null)
			{
				names = report.FtpPublishOptionsName.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			}

			foreach (string name in names)
			{
				FtpPublishOptions ftpPublish = m_ftpPublishOptions[name];
				if (ftpPublish != null)
				{
					targetFtps.Add(ftpPublish);
				}
			}

			if (targetFtps.Count == 0)
			{
				FtpPublishOptions ftpPublish = m_ftpPublishOptions[m_ftpPublishOptions.DefaultItem];
				if (ftpPublish != null)
				{
					targetFtps.Add(ftpPublish);
				}
			}
			return targetFtps;
		}

		private void AddReportForProcess(string reportName, Report report, ReportDataSnapshot snapshot, Action<OperationData> action)
		{
			// The RDL is exported when the job is queued, while the Report and the snapshot are
			// stored as references.
			OperationData data = new OperationData()
			{
				ReportName = reportName,
				Report = report,
				Snapshot = snapshot,
				RDL = report.ExportRdl(),
			};
			m_reportQueue.AddReportInQueue(data, action);
		}

		private void AddReportForProcess(OperationData data, Action<OperationData> action)
		{
			// Used by the overloads that build a specialised OperationData with explicit targets.
			m_reportQueue.AddReportInQueue(data, action);
		}

		/// <summary>
		/// Turns hundredths of an inch into the renderer's inch notation. For example, 25 becomes
		/// "0.25in"; the invariant culture keeps the decimal point a dot in every locale.
		/// </summary>
		private static string ToInches(int hundrethsOfInch)
		{
			return (((double)hundrethsOfInch) / 100).ToString(CultureInfo.InvariantCulture) + "in";
		}

		/// <summary>
		/// Builds image DeviceInfo with EMF output, a page range and the page geometry; the
		/// landscape swap works as in RenderReport.
		/// </summary>
		private static string CreateEMFDeviceInfo(PageSettings pageSettings, int startPage, int endPage)
		{
			int paperWidth = pageSettings.Landscape ? pageSettings.PaperSize.Height : pageSettings.PaperSize.Width;
			int paperHeight = pageSettings.Landscape ? pageSettings.PaperSize.Width : pageSettings.PaperSize.Height;
			string info = string.Format(
				"<MarginTop>{0}</MarginTop><MarginLeft>{1}</MarginLeft><MarginRight>{2}</MarginRight><MarginBottom>{3}</MarginBottom>" +
				"<PageHeight>{4}</PageHeight><PageWidth>{5}</PageWidth>",
				ToInches(pageSettings.Margins.Top), ToInches(pageSettings.Margins.Left), ToInches(pageSettings.Margins.Right), ToInches(pageSettings.Margins.Bottom),
				ToInches(paperHeight), ToInches(paperWidth));
			// PrintReportAsync passes 0 for both pages and then prints each returned stream as one
			// page.
			return string.Format("<DeviceInfo><OutputFormat>emf</OutputFormat><StartPage>{0}</StartPage><EndPage>{1}</EndPage>{2}</DeviceInfo>", startPage, endPage, info);
		}
		#endregion
		#region Печать

		/// <summary>
		/// Describes one queued delivery job. RDL holds the definition captured at queue time.
		/// IsStop is checked by every handler before each target, and by printing before each page,
		/// so setting it ends the job early.
		/// </summary>
		[Serializable]
		internal class OperationData
		{
			public bool IsStop;
			public string ReportName;
			public Report Report;
			public ReportDataSnapshot Snapshot;
			public string RDL;
		}

		/// <summary>
		/// For each resolved printer, renders the report to EMF using that printer's page settings
		/// and prints the streams one page at a time. A failure with one printer is logged and the
		/// loop moves on to the next printer.
		/// </summary>
		private void PrintReportAsync(OperationData data)
		{
			try
			{
				IList<PrintDocument> printDocuments = CreatePrintDocuments(data.Report);
				foreach (PrintDocument printDocument in printDocuments)
				{
					if (data.IsStop) // скорее всего поставили на паузу
					{
						break;
					}
					IList<MemoryStream> streams = RenderReport(data, "IMAGE", CreateEMFDeviceInfo(printDocument.DefaultPageSettings, 0, 0));
					// A printer whose render produced no pages is skipped without starting a print
					// job.
					if (streams == null || streams.Count == 0)
					{
						continue;
					}
					foreach (MemoryStream stream in streams)
					{
						// The streams were left at their end by the copy in RenderReport; Metafile
						// reads from the current position.
						stream.Position = 0;
					}

					try
					{
						int pageIndex = 0;
						// pageIndex is captured by both handlers, so PrintPage moves through the
						// pages and EndPrint resets the counter.
						printDocument.PrintPage += (sender, ev) =>
						{
							if (data.IsStop) // скорее всего поставили на паузу
							{
								return;
							}

							Metafile metafile = new Metafile(streams[pageIndex]);
							// The printing Graphics has its origin at the printable area, so the
							// rectangle is moved back by the hard margins so the page image lines
							// up with the paper edge. For example, HardMarginX = 18 puts its left
							// edge at PageBounds.Left - 18.
							Rectangle adjustedRect = new Rectangle(ev.PageBounds.Left - (int)ev.PageSettings.HardMarginX,
																   ev.PageBounds.Top - (int)ev.PageSettings.HardMarginY,
																   ev.PageBounds.Width,
																   ev.PageBounds.Height);
							//Рисуем белый фон, чтобы не было прозрачного.
							using (Brush brush = new SolidBrush(Color.White))
							{
								ev.Graphics.FillRectangle(brush, adjustedRect);
							}
							ev.Graphics.DrawImage(metafile, adjustedRect);
							metafile.Dispose();

							// For example, with 3 streams, pages 1 and 2 ask for more and page 3
							// ends the job because ++pageIndex reaches 3. A set IsStop ends the
							// job at the current page.
							ev.HasMorePages = !data.IsStop && ++pageIndex < streams.Count;
						};
						printDocument.EndPrint += (printSender, e) =>
						{
							// Closing the streams and clearing the list releases the page data
							// once the document has finished printing.
							foreach (MemoryStream stream in streams)
							{
								stream.Close();
							}
							streams.Clear();
							pageIndex = 0;
						};
						printDocument.Print();
					}
					catch (Exception exception)
					{
						ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
					}
					finally
					{
						// The document is disposed in finally, so it is released even when Print
						// throws.
						printDocument.Dispose();
					}
				}
			}
			catch (Exception exception)
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
			}
		}
		#endregion

		#region Отправка отчетов по почте
		/// <summary>
		/// Carries explicit recipients; when Addresses is null the handler falls back to the
		/// report's e-mail options.
		/// </summary>
		[Serializable]
		private class EmailOperationData : OperationData
		{
			public EmailAddress[] Addresses;
		}

		/// <summary>
		/// Reads SMTP settings from the IEmailOptions service, resolves recipients, and sends one
		/// message per address with the report attached in that address's format. Any exception is
		/// logged and ends the remaining sends.
		/// </summary>
		private void EmailReportAsync(OperationData data)
		{
			try
			{
				string smtpServerName = string.Empty;
				int smtpServerPort = 0;
				string smtpLogin = string.Empty;
				string smtpPassword = string.Empty;
				string smtpDomain = string.Empty;
				bool smtpUseSSL = false;

				// Without external services or this service, every setting keeps its empty default
				// and the job stops at the server name check below.
				IEmailOptions emailOptions = (IEmailOptions)GetService(typeof(IEmailOptions));
				if (emailOptions != null)
				{
					smtpServerName = emailOptions.SmtpServerName;
					smtpServerPort = emailOptions.SmtpServerPort;
					smtpLogin = emailOptions.SmtpLogin;
					smtpPassword = emailOptions.SmtpPassword;
					smtpDomain = emailOptions.SmtpDomain;
					smtpUseSSL = emailOptions.SmtpUseSSL;
				}

				if (string.IsNullOrEmpty(smtpServerName))
				{
					ReportingLog.Trace.TraceData(TraceEventType.Error, 0, Strings.NoSmtpServerName);
					return;
				}

				EmailOperationData emailData = data as EmailOperationData;
				IList<EmailAddress> emailAddresses = (emailData == null || emailData.Addresses == null)
					? GetEmailAddresses(data.Report) : emailData.Addresses;
				if (emailAddresses.Count == 0)
				{
					ReportingLog.Trace.TraceData(TraceEventType.Error, 0,
						StringUtilities.Format(Strings.NoEmailsForReport, data.Report.EmailingOptionsName));
					return;
				}
				// A port of 0 or less uses the SmtpClient constructor that takes only the host,
				// leaving the port at its default.
				SmtpClient client = (smtpServerPort <= 0)
					? new SmtpClient(smtpServerName)
					: new SmtpClient(smtpServerName, smtpServerPort);
				// With no login the client sends the default credentials. Otherwise a null
				// password or domain is turned into an empty string before building the
				// NetworkCredential.
				if (string.IsNullOrEmpty(smtpLogin))
				{
					client.UseDefaultCredentials = true;
				}
				else
				{
					client.Credentials = new NetworkCredential(smtpLogin, smtpPassword ?? string.Empty, smtpDomain ?? string.Empty);
				}
				client.EnableSsl = smtpUseSSL;

				// Subject and attachment name are built once per job with ExportType.Pdf as the
				// template's type; each attachment later receives its own extension.
				string subject = ReportingUtilities.GenerateNameFromTemplate(EmailingOptions.Subject, ExternalServices, data.Report, data.ReportName, data.Snapshot.DateTime, data.Snapshot, ExportType.Pdf);
				string attachmentName = ReportingUtilities.GenerateNameFromTemplate(EmailingOptions.AttacmentName, ExternalServices, data.Report, data.ReportName, data.Snapshot.DateTime, data.Snapshot, ExportType.Pdf);
				if (string.IsNullOrEmpty(attachmentName))
				{
					attachmentName = Strings.Report;
				}

				// Rendered streams are cached per export type. For example, five recipients, three
				// wanting PDF and two Excel, cost two renders.
				Dictionary<ExportType, IList<MemoryStream>> exportTypeStreams = new Dictionary<ExportType, IList<MemoryStream>>(2);
				foreach (EmailAddress emailAddress in emailAddresses)
				{
					if (data.IsStop)
					{
						break;
					}

					IList<MemoryStream> streams;
					ExportType exportType = emailAddress.ExportType;
					if (!exportTypeStreams.TryGetValue(exportType, out streams))
					{
						// XML is written straight from the snapshot. Other types go through the
						// renderer, which may change exportType to Pdf; the cache key and the
						// extension then use Pdf.
						streams = (emailAddress.ExportType == ExportType.Xml)
							? RenderXml(data.Snapshot)
							: RenderReport(data, ref exportType, emailAddress.PageSettings);
						exportTypeStreams[exportType] = streams;
					}
					// Cached streams are shared between messages, so they are rewound before each
					// message reads them again.
					foreach (MemoryStream stream in streams)
					{
						stream.Position = 0;
					}

					//Create the mail message object
					MailMessage message = new MailMessage(EmailingOptions.FromAddress, emailAddress.Address);
					// Reply-To is set only when it is configured.
					if (!string.IsNullOrEmpty(EmailingOptions.ReplyToAddress))
					{
						message.ReplyTo = new MailAddress(EmailingOptions.ReplyToAddress);
					}
					message.Subject = subject;
					message.BodyEncoding = Encoding.UTF8;
					message.IsBodyHtml = false;
					message.Body = EmailingOptions.Body ?? string.Empty;
					
					// One stream gives one attachment named attachmentName plus the extension.
					// Several streams give one attachment per page, named with the ReportPage text
					// and a 1-based number, for example page 2 of a PNG export.
					if (streams.Count == 1)
					{
						message.Attachments.Add(new Attachment(streams[0], attachmentName + GetExtension(exportType), GetMediaType(exportType)));
					}
					else
					{
						for (int i = 0; i < streams.Count; i++)
						{
							int pageNumber = i + 1;
							message.Attachments.Add(new Attachment(streams[i], attachmentName + " " + Strings.ReportPage + " " + pageNumber.ToString(CultureInfo.CurrentUICulture) + GetExtension(exportType), GetMediaType(exportType)));
						}
					}
					// Each recipient gets its own message, built and sent here before the loop
					// moves to the next address.
					client.Send(message);
				}
			}
			catch (Exception exception)
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
			}
		}
		#endregion
		#region Публикация в файловой системе
		/// <summary>
		/// Carries a single explicit target that replaces the report's named folder options.
		/// </summary>
		[Serializable]
		private class FolderPublishOperationData : OperationData
		{
			public FolderPublishOptions FolderPublishOptions;
		}

		/// <summary>
		/// Writes the rendered report into each target folder. Each target has its own try, so a
		/// failing folder is logged and the next one is still processed.
		/// </summary>
		private void FolderPublishReportAsync(OperationData data)
		{
			try
			{
				Dictionary<ExportType, IList<MemoryStream>> exportTypeStreams = new Dictionary<ExportType, IList<MemoryStream>>(2);
				IList<FolderPublishOptions> targetFolders = new List<FolderPublishOptions>();
				FolderPublishOperationData folderPublishData = data as FolderPublishOperationData;
				if (folderPublishData != null && folderPublishData.FolderPublishOptions != null)
				{
					targetFolders.Add(folderPublishData.FolderPublishOptions);
				}
				else
				{
					targetFolders = GetFolderPublishOptions(data.Report);
				}
				foreach (FolderPublishOptions targetFolder in targetFolders)
				{
					if (data.IsStop)
					{
						break;
					}

					try
					{
						IList<MemoryStream> streams;
						ExportType exportType = targetFolder.ExportType;
						// The same per-type cache as e-mail, so targets with the same export type
						// share one render.
						if (!exportTypeStreams.TryGetValue(exportType, out streams))
						{
							PageSettings pageSettings = targetFolder.PageSettings;
							streams = targetFolder.ExportType == ExportType.Xml ?
								RenderXml(data.Snapshot) : RenderReport(data, ref exportType, pageSettings);
							exportTypeStreams[exportType] = streams;
						}
						foreach (MemoryStream stream in streams)
						{
							stream.Position = 0;
						}
						// An empty render is skipped without writing anything for this target.
						if (streams.Count == 0)
						{
							continue;
						}

						string folder = targetFolder.Folder;
						// A relative folder is treated as a template and expanded from the report
						// and snapshot, while a rooted path is used as given.
						if (!Path.IsPathRooted(folder))
						{
							folder = ReportingUtilities.GenerateFolderFromTemplate(targetFolder.Folder, ExternalServices, data.Report, data.Snapshot);
						}

						string name = ReportingUtilities.GenerateNameFromTemplate(targetFolder.NameTemplate, ExternalServices, data.Report, data.ReportName, data.Snapshot.DateTime, data.Snapshot, targetFolder.ExportType);

						// A folder that is still relative is resolved against the directory of the
						// path provider's file after path macros are applied. An empty folder
						// becomes that directory itself.
						if (!Path.IsPathRooted(folder))
						{
							IPathProvider pathProvider = (IPathProvider)GetService(typeof(IPathProvider));
							if (pathProvider != null)
							{
								string currentDirectory = Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(pathProvider.FullFileName));
								folder = string.IsNullOrEmpty(folder) ? currentDirectory : Path.Combine(currentDirectory, folder);
							}
						}

						// Without a path provider, an empty folder falls back to the process's
						// current directory.
						if (string.IsNullOrEmpty(folder))
						{
							folder = Environment.CurrentDirectory;
						}

						// This is the base path without an extension; WriteUnsecureFile adds the
						// extension and picks a free name.
						string uniqueFilePath = Path.Combine(folder, name);
						// The free-space check uses the target's own percentage. On failure
						// nothing is written; a warning is logged and NotEnoughFreeSpaceEvent
						// names the report and the target.
						if (ReportingUtilities.CheckFreeSpace(folder, targetFolder.FreeSpacePersent))
						{
							WriteUnsecureFile(uniqueFilePath, targetFolder.ExportType, streams);
						}
						else
						{
							//произошло событие NotEnoughFreeSpace
							//отправим об этом сообщение
							string mes = string.Format(Strings.FreeSpaceLimit, uniqueFilePath);
							ReportingLog.Trace.TraceData(TraceEventType.Warning, 0, mes);
							if (NotEnoughFreeSpaceEvent != null)
							{
								NotEnoughFreeSpaceEvent.Invoke(((IReportManager)this), new NotEnoughFreeSpaceEventArgs(
									mes, data.ReportName, targetFolder.FullName));
							}
						}
					}
					catch (Exception exception)
					{
						ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
					}
				}
			}
			catch (Exception exception)
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
			}
		}
		#endregion
		#region Публикация на FTP-сервере
		[Serializable]
		private class FtpPublishOperationData : OperationData
		{
			public FtpPublishOptions FtpPublishOptions;
		}

		/// <summary>
		/// Uploads the rendered report to each FTP target, with the same target resolution,
		/// per-type render cache and per-target error handling as folder publishing.
		/// </summary>
		private void FtpPublishReportAsync(OperationData data)
		{
			try
			{
				Dictionary<ExportType, IList<MemoryStream>> exportTypeStreams = new Dictionary<ExportType, IList<MemoryStream>>(2);
				IList<FtpPublishOptions> targetFtps = new List<FtpPublishOptions>();
				FtpPublishOperationData folderPublishData = data as FtpPublishOperationData;
				if (folderPublishData != null && folderPublishData.FtpPublishOptions != null)
				{
					targetFtps.Add(folderPublishData.FtpPublishOptions);
				}
				else
				{
					targetFtps = GetFtpPublishOptions(data.Report);
				}

				//для каждого FTP-сервера
				foreach (FtpPublishOptions targetFtp in targetFtps)
				{
					if (data.IsStop)
					{
						break;
					}

					try
					{
						IList<MemoryStream> streams;
						ExportType exportType = targetFtp.ExportType;
						// рендерим
						if (!exportTypeStreams.TryGetValue(exportType, out streams))
						{
							PageSettings pageSettings = targetFtp.PageSettings;
							streams = targetFtp.ExportType == ExportType.Xml
								? RenderXml(data.Snapshot) : RenderReport(data, ref exportType, pageSettings);
							exportTypeStreams[exportType] = streams;
						}
						foreach (MemoryStream stream in streams)
						{
							stream.Position = 0;
						}
						if (streams.Count == 0)
						{
							continue;
						}

						//определяем путь файла по шаблону имени
						string folder = ReportingUtilities.GenerateNameFromTemplate(targetFtp.NameTemplate, ExternalServices, data.Report, data.ReportName, data.Snapshot.DateTime, data.Snapshot, targetFtp.ExportType).Replace("\\", "/");

						//Путь на FTP-сервере.
						string ftpServerLocation = targetFtp.FtpFolder + '/' + folder;
						//Имя (или список через запятую) FTP-сервера.
						string ftpServerUrl = targetFtp.GetFtpServerUri();
						// A server string that IsValidFtpUri rejects skips the target without
						// logging.
						if (ReportingUtilities.IsValidFtpUri(ftpServerUrl))
						{
							FtpClient ftp = new FtpClient(ftpServerUrl, targetFtp.FtpLogin, targetFtp.FtpPassword) { UsePassive = targetFtp.FtpPassiveMode };

							//Получаем статус соединения с ftp-сервером
							string status = ftp.GetConnectionStatus();
							//если не смогли подключиться к ftp-серверу
							if (!string.IsNullOrEmpty(status))
							{
								string mes = string.Format(Strings.FtpNotConnected, ftpServerUrl + " " + status);
								ReportingLog.Trace.TraceData(TraceEventType.Warning, 0, mes);
								if (FtpNotConnectedEvent != null)
								{
									FtpNotConnectedEvent.Invoke(this, new FtpNotConnectedEventArgs(mes, data.ReportName, targetFtp.FullName));
								}
							}
							else
							{
								//Записываем файл на сервер
								WriteUnsecureFileToFtp(ftpServerLocation, ftp, targetFtp.ExportType, streams);
							}
						}
					}
					catch (Exception exception)
					{
						ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
					}
				}
			}
			catch (Exception exception)
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
			}
		}

		/// <summary>
		/// Creates the target directory if needed, then writes one file for a single stream or one
		/// file per page. Each name passes through GetUniqueFileName, so existing files are never
		/// overwritten.
		/// </summary>
		private static void WriteUnsecureFile(string name, ExportType exportType, IList<MemoryStream> streams)
		{
			string dirName = Path.GetDirectoryName(name);
			if (!Directory.Exists(dirName))
			{
				Directory.CreateDirectory(dirName);
			}

			if (streams.Count == 1)
			{
				using (FileStream fs = new FileStream(GetUniqueFileName(name, GetExtension(exportType)), FileMode.CreateNew))
				{
					// GetBuffer can be longer than the data, so only Length bytes are written.
					fs.Write(streams[0].GetBuffer(), 0, (int)streams[0].Length);
				}
			}
			else
			{
				for (int i = 0; i < streams.Count; i++)
				{
					// For example, base "out" with three PNG pages gives names built from "out",
					// the ReportPage text and 1, 2, 3, each followed by ".png".
					string newName = name + " " + Strings.ReportPage + " " + (i + 1).ToString(CultureInfo.CurrentUICulture);
					string extension = GetExtension(exportType);
					using (FileStream fs = new FileStream(GetUniqueFileName(newName, extension), FileMode.CreateNew))
					{
						fs.Write(streams[i].GetBuffer(), 0, (int)streams[i].Length);
					}
				}
			}
		}

		//Записывает файл на FTP-сервер через заданный FtpClient
		private static void WriteUnsecureFileToFtp(string name, FtpClient ftpClient, ExportType exportType, IList<MemoryStream> streams)
		{
			//определяем папку
			string[] path = name.Split('/');
			// Every non-empty segment except the last is treated as a folder: it is created if
			// missing and then entered. For example, "/a/b/name" enters a, then b. The last
			// segment is the file name.
			int i = 0;
			foreach (string s in path)
			{
				++i;
				//если это не папка или она не последняя
				//т.к. смотрим, что есть эта папка, потом код переходит в неё и делает файл
				if (s != string.Empty && i != path.Length)
				{
					if (!ftpClient.FindDirectory(s))
					{
						ftpClient.MakeDirectory(s);
					}
					ftpClient.ChangeWorkingDirectory(s);
				}
			}

			//для каждого из наборов данных или страниц
			for (int j = 0; j < streams.Count; j++)
			{
				//отправляем файл
				ftpClient.UploadFileWithUniqueName(streams[j].ToArray(), name + GetExtension(exportType));
			}
		}

		/// <summary>
		/// Находим свободное имя файла
		/// </summary>
		private static string GetUniqueFileName(string name, string extension)
		{
			// Probes names in order. For example, if "out.pdf" exists it tries "out(1).pdf", then
			// "out(2).pdf", always adding the counter to the original base.
			int counter = 1;
			string testName = name;

			while (File.Exists(testName + extension))
			{
				testName = name + ("(" + counter.ToString(CultureInfo.InvariantCulture) + ")");
				counter++;
			}
			return testName + extension;
		}

		private static FolderPublishOperationData GetFolderPublishState(string reportName, Report report, ReportDataSnapshot snapshot,
			string exportTypeName, string folderName, string nameTemplate)
		{
			ExportType exportType = GetExportTypeByName(exportTypeName);
			// Builds one-off options from the arguments so FolderPublishReportAsync delivers only
			// to this folder.
			FolderPublishOptions options = new FolderPublishOptions("TempFPO", folderName, nameTemplate, "", "", exportType, 99);

			FolderPublishOperationData operationData = new FolderPublishOperationData()
			{
				ReportName = reportName,
				Report = report,
				Snapshot = snapshot,
				RDL = report.ExportRdl(),
				FolderPublishOptions = options
			};
			return operationData;
		}

		private static FtpPublishOperationData GetFtpPublishState(string reportName,
			bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, Report report, ReportDataSnapshot snapshot, string exportTypeName, string nameTemplate)
		{
			ExportType exportType = GetExportTypeByName(exportTypeName);
			// Builds one-off FTP options from the arguments, including passive mode and the server
			// list, for a single job.
			FtpPublishOptions options = new FtpPublishOptions("TempFTPPO", ftpPassiveMode, ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);

			FtpPublishOperationData operationData = new FtpPublishOperationData()
			{
				ReportName = reportName,
				Report = report,
				Snapshot = snapshot,
				RDL = report.ExportRdl(),
				FtpPublishOptions = options
			};
			return operationData;
		}

		/// <summary>
		/// Matching ignores case because the name is upper-cased first. Any unrecognised name, such
		/// as "DOC", maps to Pdf.
		/// </summary>
		private static ExportType GetExportTypeByName(string exportTypeName)
		{
			ExportType exportType = ExportType.Pdf;
			switch (exportTypeName.ToUpper())
			{
				case "PDF":
					exportType = ExportType.Pdf;
					break;
				case "EXCEL":
					exportType = ExportType.Excel;
					break;
				case "PNG":
					exportType = ExportType.Png;
					break;
				case "JPEG":
					exportType = ExportType.Jpeg;
					break;
				case "TIFF":
					exportType = ExportType.Tiff;
					break;
				case "GIF":
					exportType = ExportType.Gif;
					break;
				case "EMF":
					exportType = ExportType.Emf;
					break;
				case "XML":
					exportType = ExportType.Xml;
					break;
				default:
					exportType = ExportType.Pdf;
					break;
			}
			return exportType;
		}
		#endregion

		#region Общий рендеринг
		/// <summary>
		/// Создает после десериализации коллекции параметров публикации, отсутствующие в старых проектах.
		/// </summary>
		[OnDeserialized]
		private void OnDeserializing(StreamingContext context)
		{
			// Runs as the OnDeserialized step and creates collections that older serialized data
			// did not contain. Initialize in OnDeserialization then wires them up the same way as
			// the rest.
			if (m_folderPublishOptions == null)
			{
				m_folderPublishOptions = new FolderPublishOptionsCollection() { ExternalServices = this };
			}
			if (m_ftpPublishOptions == null)
			{
				m_ftpPublishOptions = new FtpPublishOptionsCollection() { ExternalServices = this };
			}
		}

		/// <summary>
		/// Внутренний класс для рендеринга.
		/// Создает для рендеринга отдельный домен, рендерит в нем, после чего домен выгружается.
		/// </summary>
		private class AnotherDomainRenderer : MarshalByRefObject
		{
			/// <summary>
			/// Creates a domain named after the report and creates the renderer inside it from this
			/// assembly. It renders there and unloads the domain in finally, even when rendering
			/// fails.
			/// </summary>
			public static RenderResult Render(OperationData data, string exportType, string deviceInfo)
			{
				AppDomain appDomain = AppDomain.CreateDomain("ReportRenderingDomain_" + data.ReportName);
				try
				{
					string theExecutingAssemblyName = Assembly.GetExecutingAssembly().FullName;
					AnotherDomainRenderer handle = (AnotherDomainRenderer)appDomain.CreateInstanceAndUnwrap(theExecutingAssemblyName, typeof(AnotherDomainRenderer).FullName);
					// The handle is a proxy. The RDL, snapshot and device info are passed into the
					// other domain, and the RenderResult comes back by value.
					return handle.RenderInAnotherDomain(data.RDL, data.Snapshot, exportType, deviceInfo);
				}
				finally
				{
					AppDomain.Unload(appDomain);
				}
			}

			/// <summary>
			/// Builds a LocalReport from the snapshot and the RDL and renders it. Any exception is
			/// returned as the Error text with no data, so failures reach the caller as a value.
			/// </summary>
			private RenderResult RenderInAnotherDomain(string rdl, ReportDataSnapshot snapshot, string exportType, string deviceInfo)
			{
				try
				{
					LocalReport lr = new LocalReport();
					snapshot.UtcDateTimeToLocalDateTime(TimeZone.CurrentTimeZone);
					lr.DataSources.Clear();
					// Each DataTable of the snapshot becomes a data source named after its table,
					// which the RDL refers to by name.
					foreach (DataTable dt in (IEnumerable<DataTable>)snapshot)
					{
						lr.DataSources.Add(new ReportDataSource(dt.TableName, dt));
					}

					using (StringReader reader = new StringReader(rdl))
					{
						lr.LoadReportDefinition(reader);
					}

					List<ReportParameter> parameters = new List<ReportParameter>();
					foreach (ParameterValue parameter in (IEnumerable<ParameterValue>)snapshot)
					{
						// Parameter values are passed as strings through ToString; a null value
						// stays null.
						parameters.Add(new ReportParameter(parameter.Name, parameter.Value == null ? null : parameter.Value.ToString()));
					}
					lr.SetParameters(parameters);

					IList<MemoryStream> streams = new List<MemoryStream>();
					// Every stream the renderer asks for is kept in order; callers treat more than
					// one stream as separate pages.
					CreateStreamCallback callback = (name, extension, encoding, mimeType, willSeek) =>
					{
						MemoryStream stream = new MemoryStream();
						streams.Add(stream);
						return stream;
					};

					Warning[] warnings;
					lr.Render(exportType, deviceInfo, callback, out warnings);
					StringBuilder warning = new StringBuilder();
					if (warnings != null && warnings.Length != 0)
					{
						foreach (Warning w in warnings)
						{
							// Each warning becomes one line with code, severity, object name,
							// object type and message separated by "; ".
							warning.AppendFormat("{0}; {1}; {2}; {3}; {4}" + Environment.NewLine, w.Code, w.Severity, w.ObjectName, w.ObjectType, w.Message);
						}
					}

					foreach (MemoryStream stream in streams)
					{
						stream.Position = 0;//иначе неправильно отобразятся страницы
					}
					return new RenderResult(streams, string.Empty, warning.ToString());
				}
				catch (Exception e)
				{
					return new RenderResult(new List<MemoryStream>(), e.ToString(), string.Empty);
				}
			}
		}
		#endregion
	}
}
