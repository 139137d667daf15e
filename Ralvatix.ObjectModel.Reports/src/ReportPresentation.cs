using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Reports.Design;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.ObjectModel.Reports.VerificationService;
using Ralvatix.ObjectModel.Reports.Viewer;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix
{
	namespace ObjectModel
	{
		namespace Reports
		{
			/// <summary>
			/// The report presentation.
			/// </summary>
			[LDisplayName("ReportPresentationName")]
			[ValidParent(typeof(TaggedObject))]
			[Serializable]
			public partial class ReportPresentation: Presentation, IReportPresentation, IArgumentHolder3, IScriptModuleClient, IParent
			{
				#region Constants

				private const Int32 Version = 1;

				/// <summary>
				/// The schedule property name.
				/// </summary>
				public const String ScheduleProperty = "Schedule";

				/// <summary>
				/// The is send message snapshot generated property name.
				/// </summary>
				public const String IsSendMessageSnapshotGeneratedProperty = "IsSendMessageSnapshotGenerated";

			    private static readonly Guid ScheduleId = new Guid("{7D5231C3-8CD9-4918-BCC4-95E4C7146B98}");
			    private static readonly Guid ArgumentBindersId = new Guid("{7FF564BE-706E-4639-A661-DB2621ED951F}");
                #endregion // Constants

                #region Fields

				private Report m_report;
				private BoundValueBasedScriptModule m_scriptModule;
				private ScheduleLocator m_schedule;
				private Boolean m_isSendMessageSnapshotGenerated;

				#endregion // Fields

				#region ScheduleChanged event

				[Browsable(false)]
				public event PropertyChangedEventHandler ScheduleChanged
				{
					add
					{
						PropertyChangedEventHandlerMap.AddHandler(ScheduleProperty, value);
					}
					remove
					{
						PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ScheduleProperty, value);
					}
				}

				#endregion // ScheduleChanged event
                #region Constructors

				/// <summary>
				/// Initializes a new instance of the <see cref="ReportPresentation"/> class.
				/// </summary>
				/// <param name="name">The name.</param>
				public ReportPresentation(String name):
					base(name)
				{
					Initialize();
				}
				
				/// <summary>
				/// Initializes a new instance of the <see cref="ReportPresentation"/> class.
				/// </summary>
                /// <param name="info">The <see cref="SerializationInfo"/>.</param>
                /// <param name="context">The <see cref="StreamingContext"/>.</param>
				public ReportPresentation(SerializationInfo info, StreamingContext context):
					base(info, context)
				{
					Constraints.CheckNotNull(info, "info");

					if (SerializationUtilities.IsValueExists("Report", info))
					{
						m_report = (Report)info.GetValue("Report", typeof(Report));
					}

					if (SerializationUtilities.IsValueExists("ScriptModule", info))
					{
						m_scriptModule = (BoundValueBasedScriptModule)info.GetValue("ScriptModule", typeof(BoundValueBasedScriptModule));				
					}

				    if (SerializationUtilities.IsValueExists(ScheduleProperty, info))
					{
						m_schedule = (ScheduleLocator)info.GetValue(ScheduleProperty, typeof(ScheduleLocator));
					}

					if (SerializationUtilities.IsValueExists(IsSendMessageSnapshotGeneratedProperty, info))
					{
						m_isSendMessageSnapshotGenerated = info.GetBoolean(IsSendMessageSnapshotGeneratedProperty);
					}
				}
				
				/// <summary>
				/// Initializes a new instance of the <see cref="ReportPresentation"/> class.
				/// </summary>
				/// <param name="deserializer">The deserializer.</param>
				public ReportPresentation(ICustomDeserializer deserializer):
					base(deserializer)
				{
					Constraints.CheckVersion(deserializer.ReadInt32(), Version);
					m_report = (Report)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
					m_report.ParameterDataChanged += ParameterDataChanged;
					m_scriptModule = (BoundValueBasedScriptModule)BoundValueBasedScriptModule.Load(deserializer);
                    m_schedule = deserializer.ReadRegisteregObject<ScheduleLocator>();
					m_isSendMessageSnapshotGenerated = deserializer.ReadBoolean();
				}
				#endregion // Constructors

				#region IDataSourceDescriptorControl Members

				/// <summary>
				/// Gets the <see cref="IDataSourcesAndParametersRuntimeProvider"/> to use at runtime.
				/// </summary>
				/// <returns>The <see cref="IDataSourcesAndParametersRuntimeProvider"/> to use at runtime.</returns>
				public override IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider()
				{
					Report.InitData();
					return Report.DataProvider;
				}
				
				#endregion // IDataSourceDescriptorControl Members

				#region Public Properties

				/// <summary>
				/// Gets or sets the schedule.
				/// </summary>
				/// <value>The schedule.</value>
				[LDisplayName("Schedule")]
				[LDescription("ScheduleDescription")]
				[LCategory("Generation")]
				public ScheduleLocator Schedule
				{
					get
					{
						return m_schedule;
					}
					set
					{
						Constraints.CheckNotIsReadOnly(GetPropertyReadOnlyState(ScheduleProperty));

						using (Transaction scope = PropertyCommand<ScheduleLocator>.CreateTransaction(
							UndoPolicy, StringUtilities.Format(Strings.ReportPresentationScheduleChanged, Name), this, ScheduleProperty, m_schedule))
						{
							m_schedule = value;
							OnScheduleChanged();

							if (scope != null)
							{
								scope.Commit();
							}
						}
					}
				}

				/// <summary>
				/// Gets or sets the expiration period.
				/// </summary>
				/// <value>The expiration period.</value>
				[LDisplayName("ExpirationPeriod")]
				[LDescription("ExpirationPeriodDescription")]
				[LCategory("Generation")]
				[Editor(typeof(ExpirationPeriodEditor), typeof(UITypeEditor))]
				[TypeConverter(typeof(ExpirationPeriodTypeConverter))]
				public TimeSpan ExpirationPeriod
				{
					get
					{					
						return Report.ExpirationPeriod;
					}
					set
					{
						Report.ExpirationPeriod = value;
					}
				}

				/// <summary>
				/// Gets or sets the is print when data snapshot is saved.
				/// </summary>
				/// <value>
				/// <c>true</c> if [is print when data snapshot is saved]; otherwise, <c>false</c>.
				/// </value>
				[LDisplayName("IsPrintWhenDataSnapshotSaved")]
				[LDescription("IsPrintWhenDataSnapshotSavedDescription")]
				[LCategory("Publishing")]
				[SortIndex(4)]
				public bool IsPrintWhenDataSnapshotSaved
				{
					get
					{
						return Report.IsPrintWhenDataSnapshotSaved;
					}
					set
					{
						Report.IsPrintWhenDataSnapshotSaved = value;
					}
				}

				/// <summary>
				/// Gets or sets the printer options name.
				/// </summary>
				/// <value>The printer options name.</value>
				[LDisplayName("PrinterOptionsName")]
				[LDescription("PrinterOptionsNameDescription")]
				[LCategory("Publishing")]
				[SortIndex(3)]
				[Editor(typeof(PrinterOptionsNameDropDownEditor), typeof(UITypeEditor))]
				public string PrinterOptionsName
				{
					get
					{
						return Report.PrinterOptionsName;
					}
					set
					{
						Report.PrinterOptionsName = value;
					}
				}

                /// <summary>
                /// Gets or sets the is emailing when data snapshot is saved.
                /// </summary>
                /// <value>
                /// <c>true</c> if [is emailing when data snapshot is saved]; otherwise, <c>false</c>.
                /// </value>
                [LDisplayName("IsEmailingWhenDataSnapshotSaved")]
                [LDescription("IsEmailingWhenDataSnapshotSavedDescription")]
                [LCategory("Publishing")]
                [SortIndex(6)]
				public bool IsEmailingWhenDataSnapshotSaved
				{
					get
					{
                        return Report.IsEmailingWhenDataSnapshotSaved;
					}
					set
					{
                        Report.IsEmailingWhenDataSnapshotSaved = value;
                        if (Report.IsEmailingWhenDataSnapshotSaved)
                        {
                            ReportPresentationEmailParametersValidRule rule = new ReportPresentationEmailParametersValidRule();
                            if (rule.Check(this))
                            {
                                MessageBox.Show(Strings.EmailParametersInvalid,
                                HostConfiguration.Instance.Name,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                                MessageBoxDefaultButton.Button1,
                                UIUtilities.CreateMessageBoxOptions(this));
                            }
                        }
					}
				}

				/// <summary>
				/// Gets or sets the emailing options name.
				/// </summary>
				/// <value>The emailing options name.</value>
				[LDisplayName("EmailingOptionsName")]
				[LDescription("EmailingOptionsNameDescription")]
				[LCategory("Publishing")]
				[SortIndex(5)]
				[Editor(typeof(EmailingOptionsNameDropDownEditor), typeof(UITypeEditor))]
				public string EmailingOptionsName
				{
					get
					{
                        return Report.EmailingOptionsName;
					}
					set
					{
                        Report.EmailingOptionsName = value;
					}
				}

                /// <summary>
                /// Gets or sets the is folderpublish when data snapshot is saved.
                /// </summary>
                /// <value>
                /// <c>true</c> if [is folderpublish when data snapshot is saved]; otherwise, <c>false</c>.
                /// </value>
                [LDisplayName("IsFolderPublishWhenDataSnapshotSaved")]
                [LDescription("IsFolderPublishWhenDataSnapshotSavedDescription")]
                [LCategory("Publishing")]
                [SortIndex(2)]
				public bool IsFolderPublishWhenDataSnapshotSaved
				{
					get
					{
                        return Report.IsFolderPublishWhenDataSnapshotSaved;
					}
					set
					{
                        Report.IsFolderPublishWhenDataSnapshotSaved = value;
					}
				}

				/// <summary>
				/// Gets or sets the folderpublish options name.
				/// </summary>
				/// <value>The folderpublish options name.</value>
				[LDisplayName("FolderPublishOptionsName")]
				[LDescription("FolderPublishOptionsNameDescription")]
				[LCategory("Publishing")]
				[SortIndex(1)]
				[Editor(typeof(FolderPublishingOptionsNameDropDownEditor), typeof(UITypeEditor))]
				public string FolderPublishOptionsName
				{
					get
					{
                        return Report.FolderPublishOptionsName;
					}
					set
					{
                        Report.FolderPublishOptionsName = value;
					}
				}

                /// <summary>
                /// Gets or sets the is ftppublish when data snapshot is saved.
                /// </summary>
                /// <value>
                /// <c>true</c> if [is ftppublish when data snapshot is saved]; otherwise, <c>false</c>.
                /// </value>
                [LDisplayName("IsFtpPublishWhenDataSnapshotSaved")]
                [LDescription("IsFtpPublishWhenDataSnapshotSavedDescription")]
                [LCategory("Publishing")]
                [SortIndex(8)]
				public bool IsFtpPublishWhenDataSnapshotSaved
				{
					get
					{
                        return Report.IsFtpPublishWhenDataSnapshotSaved;
					}
					set
					{
                        Report.IsFtpPublishWhenDataSnapshotSaved = value;
					}
				}

				/// <summary>
				/// Gets or sets the ftppublish options name.
				/// </summary>
				/// <value>The ftppublish options name.</value>
				[LDisplayName("FtpPublishOptionsName")]
				[LDescription("FtpPublishOptionsNameDescription")]
				[LCategory("Publishing")]
				[SortIndex(7)]
				[Editor(typeof(FtpPublishingOptionsNameDropDownEditor), typeof(UITypeEditor))]
				public string FtpPublishOptionsName
				{
					get
					{
                        return Report.FtpPublishOptionsName;
					}
					set
					{
                        Report.FtpPublishOptionsName = value;
					}
				}

                /// <summary>
                /// Gets or sets the is rolling message when snapshot generated.
                /// </summary>
                /// <value>
                /// <c>true</c> if [is rolling message when snapshot generated]; otherwise, <c>false</c>.
                /// </value>
                [LDisplayName("IsSendMessageRollingWhenSnapshotGenerated")]
                [LDescription("IsSendMessageRollingWhenSnapshotGeneratedDescription")]
                [LCategory("Publishing")]
                [SortIndex(0)]
                public bool IsSendMessageSnapshotGenerated
				{
					get
					{
						return m_isSendMessageSnapshotGenerated;
					}
					set
					{
						Constraints.CheckNotIsReadOnly(IsReadOnly);

						using (Transaction scope = PropertyCommand<bool>.CreateTransaction(
							UndoPolicy, 
							StringUtilities.Format(Strings.ReportPresentationIsSendMessageSnapshotGeneratedChanged, Name), 
							this, IsSendMessageSnapshotGeneratedProperty, m_isSendMessageSnapshotGenerated))
						{
							m_isSendMessageSnapshotGenerated = value;	
							IsDirty = true;

							if (scope != null)
							{
								scope.Commit();
							}
						}
					}
				}

				/// <summary>
				/// Gets a value indicating whether this instance, its script or its report is dirty.
				/// </summary>
				[Browsable(false)]
				public override bool IsDirty
				{
					get
					{
						if (base.IsDirty)
						{
							return true;
						}
						if (m_scriptModule.IsDirty)
						{
							return true;
						}
						return m_report.IsDirty;
					}
				}

				/// <summary>
				/// Gets the prefered size taken from the report template.
				/// </summary>
				public override Size PreferedSize
				{
					get
					{
						if (m_report != null)
						{
							return new Size(m_report.ReportTemplate.Width.Pixels, m_report.ReportTemplate.Height.Pixels);
						}
						return base.PreferedSize;
					}
				}

				/// <summary>
				/// Gets a value indicating whether auto refresh is allowed.
				/// </summary>
				[Browsable(false)]
				public bool AllowAutoRefresh
				{
					get
					{
						return false;
					}
				}

				/// <summary>
				/// Gets the report.
				/// </summary>
				/// <value>The report.</value>
				[Browsable(false)]
				public Report Report
				{
					get
					{
						return m_report;
					}
				}

				#endregion // Public Properties

				#region Public Methods

				/// <summary>
				/// Loads the presentation with the specified deserializer.
				/// </summary>
				/// <param name="deserializer">The deserializer.</param>
				/// <returns>The loaded presentation.</returns>
				public static object Load(ICustomDeserializer deserializer)
				{
					return new ReportPresentation(deserializer);
				}

                /// <summary>
                /// Queries the data snapshot.
                /// </summary>
                /// <returns>The data snapshot.</returns>
                public ReportDataSnapshot QueryDataSnapshot()
                {
                    return Report.QueryDataSnapshot();
                }

                /// <summary>
                /// Queries the data snapshot.
                /// </summary>
                /// <param name="parameters">The <see cref="ParameterValue"/> array.</param>
                /// <returns>The data snapshot.</returns>
                public ReportDataSnapshot QueryDataSnapshot(ParameterValue[] parameters)
                {
                    return Report.QueryDataSnapshot(parameters);
                }

                /// <summary>
                /// Gets the snapshot.
                /// </summary>
                /// <param name="snapshotDate">The snapshot date.</param>
                /// <returns>The generated snapshot</returns>
                public ReportDataSnapshot QueryDataSnapshot(DateTime snapshotDate)
                {
                    IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
                    if (manager != null)
                    {
                        return manager.GetDataSnapshot(this, snapshotDate);
                    }

                    return null;
                }

				/// <summary>
				/// Saves the snapshot.
				/// </summary>
				public void SaveDataSnapshot()
				{
					SaveDataSnapshotCore(true, new Ralvatix.Tools.Parameters.ParameterValue[0]);
				}

				/// <summary>
				/// Saves the snapshot.
				/// </summary>
				/// <param name="parameters">The parameters.</param>
				public void SaveDataSnapshot(Ralvatix.Tools.Parameters.ParameterValue[] parameters)
				{
					SaveDataSnapshotCore(true, parameters);
				}

				/// <summary>
				/// Saves the snapshot.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				public void SaveDataSnapshot(ReportDataSnapshot snapshot)
				{
					SaveDataSnapshotCore(true, snapshot);
				}

				/// <summary>
				/// Prints the report for generation time.
				/// </summary>
				/// <param name="snapshotDate">The snapshot date.</param>
				public void Print(DateTime snapshotDate)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.PrintReport(this, snapshotDate);
					}
				}

				/// <summary>
				/// Prints the report for generation index.
				/// </summary>
				/// <param name="historyIndex">Index of the history.</param>
				public void Print(Int32 historyIndex)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.PrintReport(this, historyIndex);
					}
				}

				/// <summary>
				/// Prints the report for custom snapshot.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				public void Print(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.PrintReport(this, snapshot);
					}
				}

				/// <summary>
				/// Emails the report for generated time.
				/// </summary>
				/// <param name="snapshotDate">The snapshot date.</param>
				public void Email(DateTime snapshotDate)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.EmailReport(this, snapshotDate);
					}
				}

				/// <summary>
				/// Emails the report for generation index.
				/// </summary>
				/// <param name="historyIndex">Index of the history.</param>
				public void Email(Int32 historyIndex)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.EmailReport(this, historyIndex);
					}
				}

				/// <summary>
				/// Emails the report for custom snapshot.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				public void Email(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.EmailReport(this, snapshot);
					}
				}

				/// <summary>
				/// Emails the report for generated time to given addresses.
				/// </summary>
				/// <param name="snapshotDate">The snapshot date.</param>
				/// <param name="addresses">The email addresses.</param>
				public void Email(DateTime snapshotDate, EmailAddress[] addresses)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.EmailReport(this, snapshotDate, addresses);
					}
				}

				/// <summary>
				/// Emails the report for generation index to given addresses.
				/// </summary>
				/// <param name="historyIndex">Index of the history.</param>
				/// <param name="addresses">The email addresses.</param>
				public void Email(Int32 historyIndex, EmailAddress[] addresses)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.EmailReport(this, historyIndex, addresses);
					}
				}

				/// <summary>
				/// Emails the report for custom snapshot to given addresses.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				/// <param name="addresses">The email addresses.</param>
				public void Email(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot, EmailAddress[] addresses)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.EmailReport(this, snapshot, addresses);
					}
				}

				/// <summary>
				/// folder publish the report to with global parameters.
				/// </summary>
				/// <param name="snapshotDate">The snapshot date.</param>
				public void FolderPublish(DateTime snapshotDate)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FolderPublishReport(this, snapshotDate);
					}
				}

				/// <summary>
				/// folder publish the report to with special parameters.
				/// </summary>
				/// <param name="snapshotDate">The snapshot date.</param>
				/// <param name="folderName">Name of the folder.</param>
				/// <param name="nameTemplate">The name template.</param>
				/// <param name="exportType">Type of the export.</param>
				public void FolderPublish(DateTime snapshotDate,
					String folderName,
					String nameTemplate,
					String exportType)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FolderPublishReport(this, snapshotDate, folderName, nameTemplate, exportType);
					}
				}

				/// <summary>
				/// folder publish the report to with global parameters for generation index.
				/// </summary>
				/// <param name="historyIndex">Index of the history.</param>
				public void FolderPublish(Int32 historyIndex)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FolderPublishReport(this, historyIndex);
					}
				}

				/// <summary>
				/// folder publish the report to with special parameters for generation index.
				/// </summary>
				/// <param name="historyIndex">Index of the history.</param>
				/// <param name="folderName">Name of the folder.</param>
				/// <param name="nameTemplate">The name template.</param>
				/// <param name="exportType">Type of the export.</param>
				public void FolderPublish(Int32 historyIndex,
					String folderName,
					String nameTemplate,
					String exportType)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
                        manager.FolderPublishReport(this, historyIndex, folderName, nameTemplate, exportType);
					}
				}

				/// <summary>
				/// folder publish the report to with global parameters for custom snapshot.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				public void FolderPublish(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FolderPublishReport(this, snapshot);
					}
				}

				/// <summary>
				/// folder publish the report to with special parameters for custom snapshot.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				/// <param name="folderName">Name of the folder.</param>
				/// <param name="nameTemplate">The name template.</param>
				/// <param name="exportType">Type of the export.</param>
				public void FolderPublish(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot,
					String folderName,
					String nameTemplate,
					String exportType)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FolderPublishReport(this, snapshot, folderName, nameTemplate, exportType);
					}
				}

                private void CheckNotNullOrEmptyFtpParameters(
                    String ftpServer,
                    String ftpLogin,
                    String ftpPassword,
                    String ftpFolder,
                    String nameTemplate,
                    String exportType)
                {
                    Constraints.ParameterNotNullOrEmpty(ftpServer, "ftpServer");
                    Constraints.ParameterNotNullOrEmpty(ftpLogin, "ftpLogin");
                    Constraints.ParameterNotNullOrEmpty(ftpPassword, "ftpPassword");
                    Constraints.ParameterNotNullOrEmpty(ftpFolder, "ftpFolder");
                    Constraints.ParameterNotNullOrEmpty(nameTemplate, "nameTemplate");
                    Constraints.ParameterNotNullOrEmpty(exportType, "exportType");
                }

				/// <summary>
				/// Ftps the publish the report to with global parameters.
				/// </summary>
				/// <param name="snapshotDate">The snapshot date.</param>
				public void FtpPublish(DateTime snapshotDate)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FtpPublishReport(this, snapshotDate);
					}
				}

				/// <summary>
				/// Ftps the publish the report to with special parameters.
				/// </summary>
				/// <param name="snapshotDate">The snapshot date.</param>
				/// <param name="ftpPassiveMode">Value whenever use passive FTP mode.</param>
				/// <param name="ftpServer">The FTP server.</param>
				/// <param name="ftpLogin">The FTP login.</param>
				/// <param name="ftpPassword">The FTP password.</param>
				/// <param name="ftpFolder">The FTP folder.</param>
				/// <param name="nameTemplate">The name template.</param>
				/// <param name="exportType">Type of the export.</param>
				public void FtpPublish(DateTime snapshotDate,
					Boolean ftpPassiveMode,
					String ftpServer,
					String ftpLogin,
					String ftpPassword,
					String ftpFolder,
					String nameTemplate,
					String exportType)
				{
					CheckNotNullOrEmptyFtpParameters(ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);

					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FtpPublishReport(this,
							snapshotDate, ftpPassiveMode,
							ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
					}
				}

				/// <summary>
				/// Ftps the publish the report to with global parameters for generation index.
				/// </summary>
				/// <param name="historyIndex">Index of the history.</param>
				public void FtpPublish(Int32 historyIndex)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FtpPublishReport(this, historyIndex);
					}
				}
				
				/// <summary>
				/// Ftps the publish the report to with special parameters for generation index.
				/// </summary>
				/// <param name="historyIndex">Index of the history.</param>
				/// <param name="ftpPassiveMode">Value whenever use passive FTP mode.</param>
				/// <param name="ftpServer">The FTP server.</param>
				/// <param name="ftpLogin">The FTP login.</param>
				/// <param name="ftpPassword">The FTP password.</param>
				/// <param name="ftpFolder">The FTP folder.</param>
				/// <param name="nameTemplate">The name template.</param>
				/// <param name="exportType">Type of the export.</param>
				public void FtpPublish(Int32 historyIndex,
					Boolean ftpPassiveMode,
					String ftpServer,
					String ftpLogin,
					String ftpPassword,
					String ftpFolder,
					String nameTemplate,
					String exportType)
				{
					CheckNotNullOrEmptyFtpParameters(ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);

					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FtpPublishReport(this, historyIndex, ftpPassiveMode,
							ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
					}
				}

				/// <summary>
				/// Ftps the publish the report to with global parameters for custom snapshot.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				public void FtpPublish(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
				{
					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FtpPublishReport(this, snapshot);
					}
				}

				/// <summary>
				/// Ftps the publish the report to with special parameters for custom snapshot.
				/// </summary>
				/// <param name="snapshot">The snapshot.</param>
				/// <param name="ftpPassiveMode">Value whenever use passive FTP mode.</param>
				/// <param name="ftpServer">The FTP server.</param>
				/// <param name="ftpLogin">The FTP login.</param>
				/// <param name="ftpPassword">The FTP password.</param>
				/// <param name="ftpFolder">The FTP folder.</param>
				/// <param name="nameTemplate">The name template.</param>
				/// <param name="exportType">Type of the export.</param>
				public void FtpPublish(Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot,
					Boolean ftpPassiveMode,
					String ftpServer,
					String ftpLogin,
					String ftpPassword,
					String ftpFolder,
					String nameTemplate,
					String exportType)
				{
					CheckNotNullOrEmptyFtpParameters(ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);

					IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
					if (manager != null)
					{
						manager.FtpPublishReport(this, snapshot, ftpPassiveMode,
							ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
					}
				}
				#endregion // Public Methods

                [Browsable(false)]
                public IArgumentEngine ArgumentEngine
				{
					get
					{
						return m_scriptModule.ArgumentEngine;
					}
				}

				[Browsable(false)]
				public bool IsObjectBinderReadOnly
				{
					get
					{
						if (Owner != null && Owner.IsReadOnly)
						{
							return true;
						}
						if (ProjectItem == null)
						{
							return true;
						}
						return false;
					}
				}

				[Browsable(false)]
				public bool IsRunScriptReadOnly
				{
					get
					{
						if (Owner != null && Owner.IsReadOnly)
						{
							return true;
						}
						return false;
					}
				}

				[Browsable(false)]
				public bool IsArgumentPropertiesReadOnly
				{
					get
					{
						return IsReadOnly;
					}
				}

				[Browsable(false)]
				public object OwnerObject
				{
					get
					{
						return this;
					}
				}

				[Browsable(false)]
				public object Context
				{
					get
					{
						return this;
					}
				}

				[LDisplayName("ReportPresentationScript")]
				[LCategory("Basic")]
				[LDescription("ReportPresentationScriptDescription")]
				[Editor(typeof(ReportScriptModuleEditor), typeof(UITypeEditor))]
				[TypeConverter(typeof(ReportScriptModuleConverter))]
				public ScriptModule ScriptModule
				{
					get
					{
						return m_scriptModule;
					}
				}

				[Browsable(false)]
				public bool NoScriptInvoke
				{
					get
					{
						return false;
					}
				}

				public String GetPath(Ralvatix.Tools.Scripting.PathType type)
				{
					if (type == PathType.Name)
					{
						return Name;
					}

					if (Owner == null || Owner.Owner == null || ProjectItem == null)
					{
						return Name;
					}

					return ProjectItem.Name + "." + ((ObjectTreeNode)Owner.Owner).FullName + "." + Name;
				}

				public Object GetEventSourceInstance(String itemName)
				{
					return null;
				}

				public void OnArgumentsChanged()
				{
					IsDirty = true;
				}

			    public bool IsLibraryStatus()
			    {
			        return IsLibrary;
			    }

                #region IVisitable Members

				public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
				{
					ArrayList children = new ArrayList();
					if (visitor.IsGoChild())
					{
						children.Add(m_report);
						children.Add(m_scriptModule);
						ICollection dsdCollect = DataSourceDescriptors as ICollection;
						if (dsdCollect != null)
						{
							children.AddRange(dsdCollect);
						}
						ICollection pdCollect = ParameterDescriptors as ICollection;
						if (pdCollect != null)
						{
							children.AddRange(pdCollect);
						}
					}
					else
					{
						children.Add(Owner);
					}
					visitor.Visit(this, children.ToArray());
				}

				#endregion // IVisitable Members

				#region IParent Members

				[Browsable(false)]
				public object Parent
				{
					get
					{
						return this;
					}
				}

				#endregion // IParent Members

				#region Virtual methods

				/// <summary>
				/// Raises the schedule changed event.
				/// </summary>
				protected virtual void OnScheduleChanged()
				{
					IsDirty = true;
					if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ScheduleProperty))
					{
						PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap,
							ScheduleProperty, this, new PropertyChangedEventArgs(ScheduleProperty));
					}
				}

				#endregion // Virtual methods

                #region Private methods

                private void OnGenerate(object sender, EventArgs e)
                {
                    HostConfiguration.Instance.ApplyLanguageToThread();
                    SaveDataSnapshotCore(false, new ParameterValue[0]);
                }

				private void Initialize()
				{
					if (m_report == null)
					{
						m_report = new Report();
					}
					m_report.ExternalServices = this;

					if (m_scriptModule == null)
					{
						m_scriptModule = new Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule(new ArgumentEngineWithBoundValues());
						m_scriptModule.SetUserReferences(new String[] { "Ralvatix.Reporting.Core.dll", "Ralvatix.ObjectModel.Reports.dll" });
						m_scriptModule.AddImport("Ralvatix.Reporting.Core");
						m_scriptModule.AddImport("Ralvatix.ObjectModel.Reports");
					}

					m_scriptModule.Client = this;
				}

                protected void SaveDataSnapshotCore(bool isTrowError, Ralvatix.Tools.Parameters.ParameterValue[] parameters)
                {
                    try
                    {
                        IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
                        if (manager != null)
                        {
                            manager.SaveDataSnapshoot(this, parameters);
                        }
                    }
                    catch (Exception exception)
                    {
                        ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
                        if (isTrowError)
                        {
                            throw;
                        }
                    }
                }

                protected void SaveDataSnapshotCore(bool isTrowError, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
                {
                    try
                    {
                        IReportManager manager = (IReportManager)GetService(typeof(IReportManager));
                        if (manager != null)
                        {
                            manager.SaveDataSnapshoot(this, snapshot);
                        }
                    }
                    catch (Exception exception)
                    {
                        ReportingLog.Trace.TraceData(TraceEventType.Error, 0, exception);
                        if (isTrowError)
                        {
                            throw;
                        }
                    }
                }

                #endregion // Private methods

				#region Overrides 

				/// <summary>
				/// Creates the control.
				/// </summary>
				public override IPresentationControl CreateControl(IWnd window)
				{
					ReportPresentationViewerControl control = new ReportPresentationViewerControl();
					control.Initialize(window);
					return control;
				}

				[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
				public override void GetObjectData(SerializationInfo info, StreamingContext context)
				{
					Constraints.CheckNotNull(info, "info");
					base.GetObjectData(info, context);
					info.AddValue("Report", m_report);
					info.AddValue("ScriptModule", m_scriptModule);
					info.AddValue(ScheduleProperty, m_schedule);
					info.AddValue(IsSendMessageSnapshotGeneratedProperty, m_isSendMessageSnapshotGenerated);
				}

				public override void Serialize(ICustomSerializer serializer)
				{
					base.Serialize(serializer);
					serializer.Write(Version);
					CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_report);
					m_scriptModule.Serialize(serializer);
					serializer.Write(m_schedule);
					serializer.Write(m_isSendMessageSnapshotGenerated);
				}

				protected override void OnCompleteLoading(Ralvatix.ObjectModel.ProjectManaging.SerializationType loadingType)
				{
					base.OnCompleteLoading(loadingType);
					Initialize();
				}

				protected override Presentation CloneWithContext(CloneContext context)
				{
					ReportPresentation clone = (ReportPresentation)base.CloneWithContext(context);
					clone.m_report = (Report)m_report.Clone();
					clone.m_scriptModule = (BoundValueBasedScriptModule)m_scriptModule.Clone();
					clone.Initialize();
					return clone;
				}

				public override bool GetPropertyReadOnlyState(string propertyName)
				{
					if (Owner != null && Owner.IsReadOnly)
					{
						return true;
					}

					if (propertyName.Equals(ScheduleProperty) && IsLibrary)
					{
						return false;
					}

					return base.GetPropertyReadOnlyState(propertyName);
				}

				public override Type[] GetChildTypes()
				{
					return ProtectedTypesMap.Instance.GetChildTypes(typeof(ReportPresentation));
				}

				public override object GetService(Type serviceType)
				{
					if (serviceType == typeof(IObjectProvider))
					{
						if (Owner == null)
						{
							return null;
						}
						return Owner.Owner;
					}

					if (serviceType == typeof(UndoPolicy))
					{
						return UndoPolicy;
					}

					if (serviceType == typeof(IDataSourcesAndParametersDescriptorsProvider))
					{
						return this;
					}

					if (serviceType == typeof(INamed))
					{
						return this;
					}

					if (serviceType == typeof(IParent))
					{
						return this;
					}

					if (serviceType == typeof(IDataSourcesAndParametersRuntimeProvider))
					{
						return Report;
					}

					return base.GetService(serviceType);
				}

				// Runtime parameter changes of the report; the presentation itself keeps no state
				// that depends on them, so nothing is done here.
				private void ParameterDataChanged(object sender, ParamChangeEventArgs e)
				{
				}

				protected override void OnDesignModeChanging(Ralvatix.ObjectModel.ProjectManaging.ProjectItemState state)
				{
					base.OnDesignModeChanging(state);

					if (m_schedule != null)
					{
						if (state == Ralvatix.ObjectModel.ProjectManaging.ProjectItemState.Starting)
						{
							IScheduleManager scheduleManager = (IScheduleManager)GetService(typeof(IScheduleManager));
							if (scheduleManager != null)
							{
								if (!scheduleManager.Advise(m_schedule.ScheduleId, new EventHandler(OnGenerate)))
								{
									Log.Warnings.TraceData(TraceEventType.Warning, 0,
										Strings.ScheduleNotFound, m_schedule.SavedHintPath, FullName);
								}
							}
							else
							{
								ReportingLog.Trace.TraceData(TraceEventType.Warning, 0, Strings.ScheduleManagerNotFound);
							}
						}
						else if (state == Ralvatix.ObjectModel.ProjectManaging.ProjectItemState.Stopping)
						{
							IScheduleManager scheduleManager = (IScheduleManager)GetService(typeof(IScheduleManager));
							if (scheduleManager != null)
							{
								scheduleManager.Unadvise(m_schedule.ScheduleId, new EventHandler(OnGenerate));
							}
							else
							{
								ReportingLog.Trace.TraceData(TraceEventType.Warning, 0, Strings.ScheduleManagerNotFound);
							}
						}
					}
				}

				protected override void ResetDirtyRecursive()
				{
					m_report.IsDirty = false;
					m_scriptModule.IsDirty = false;
					base.ResetDirtyRecursive();
				}

				protected override void OnReloading()
				{
                    var scriptManager = (TaggedObjectScriptManager)GetService(typeof(TaggedObjectScriptManager));
                    if (scriptManager != null && m_scriptModule != null && Owner.Owner is TaggedObjectPrimaryTreeNode)
                    {
                        scriptManager.RemoveModule(m_scriptModule);
                    }
				}  

				protected override void OnProjectItemChanging(Ralvatix.ObjectModel.ProjectManaging.IProjectItem newProjectItem)
				{
					if (ProjectItem != null && newProjectItem == null)
					{
                        var scriptManager = (TaggedObjectScriptManager)GetService(typeof(TaggedObjectScriptManager));
                        if (scriptManager != null && m_scriptModule != null && Owner.Owner is TaggedObjectPrimaryTreeNode)
						{
                            scriptManager.RemoveModule(m_scriptModule);
						}
					}

					base.OnProjectItemChanging(newProjectItem);
				}

				protected override void OnProjectItemChanged()
				{
					if (ProjectItem != null)
					{
                        var scriptManager = (TaggedObjectScriptManager)GetService(typeof(TaggedObjectScriptManager));
                        if (scriptManager != null && m_scriptModule != null && Owner.Owner is TaggedObjectPrimaryTreeNode)
						{
                            scriptManager.AddModule(m_scriptModule);
						}
					}

					base.OnProjectItemChanged();
				}

                /// <summary>
                /// Saves the additional data.
                /// </summary>
                /// <param name="data">The data.</param>
                protected override void SaveAdditionalData(Dictionary<Guid, Object> data)
                {
                    data[ReportPresentation.ScheduleId] = m_schedule;

                    var saveArgumentsLibrary = new List<Argument>(ArgumentEngine.Arguments);

                    data[ReportPresentation.ArgumentBindersId] = saveArgumentsLibrary;
                }

                /// <summary>
                /// Updates the argument library.
                /// </summary>
                protected override void UpdateFromAdditionalData(Dictionary<Guid, Object> data)
                {
                    object obj;

                    if (data.TryGetValue(ReportPresentation.ScheduleId, out obj))
                    {
                        m_schedule = (ScheduleLocator)obj;
                    }

                    if (data.TryGetValue(ReportPresentation.ArgumentBindersId, out obj))
                    {
                        IList<Argument> argumentsProject = (IList<Argument>)obj;
                        IArgumentCollection argumentsLibrary = ArgumentEngine.Arguments;

                        var missingInLibrary = argumentsProject.Where(projArg => argumentsLibrary.All(argument => projArg.Id != argument.Id)).ToList();
                        missingInLibrary.ForEach(argument => argumentsLibrary.Add(argument));

                        var missingInProject = argumentsLibrary.Where(libArg => argumentsProject.All(projArg => libArg.Id != projArg.Id)).ToList();
                        missingInProject.ForEach(argumentsProject.Add);
                    }
                }

				#endregion // Overrides
			}
		}
	}
}
