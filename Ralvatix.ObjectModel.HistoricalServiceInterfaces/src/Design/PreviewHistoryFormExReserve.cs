/*
 * A Windows Forms dialog for previewing trend history from one source, loaded through
 * ILoadHistoryHelper and optionally checked against a reserve storage. GetHistoryBtn_Click first
 * takes a settings snapshot from GetDataReserveControl into m_settings. It then runs the main load
 * on a BackgroundWorker while a modal WaitAsyncOperationDialog blocks the form, and shows m_values
 * once the worker's completion handler has closed that dialog. When reservation is on, it repeats
 * this for the reserve storage into m_valuesReserve and compares the two sets. Deleting a point
 * asks for confirmation, runs the delete on its own worker, and then reloads both sets. The
 * workers share state with the UI thread only through these fields, which are read after the modal
 * dialog returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
	/// <summary>
	/// Окно предварительного просмотра считанных данных из резервного хранилища трендов.
	/// </summary>
	public class PreviewHistoryFormExReserve : Form
	{
		/// <summary>
		/// Helper for every history read; the constructor rejects null, so the load paths never
		/// check it.
		/// </summary>
		readonly ILoadHistoryHelper m_loadHistoryHelper;
		/// <summary>
		/// Rows bound to the main grid; ShowResults appends to it, so callers clear it before each
		/// load.
		/// </summary>
		readonly List<AttributeValue> m_pointsList = new List<AttributeValue>();
		/// <summary>
		/// Rows bound to the reserve grid, filled the same way by ShowReserveResults.
		/// </summary>
		readonly List<AttributeValue> m_pointsListReserve = new List<AttributeValue>();
		// Диалог ожидания.
		WaitAsyncOperationDialog m_waitDialog;
		/// <summary>
		/// Text of the compare result; ValuesCompare resets it on every call.
		/// </summary>
		string m_lastResultMessage = string.Empty;

		/// <summary>
		/// Created in every constructor call; the reserve worker exists only with trend
		/// reservation, and the delete worker only with a delete helper.
		/// </summary>
		readonly BackgroundWorker m_getHistoryBackgroundWorker;
		readonly BackgroundWorker m_getHistoryFromReserveBackgroundWorker;
		readonly BackgroundWorker m_deletePointFromHistoryBackgroundWorker;
		/// <summary>
		/// Set by the main worker: empty when no settings, null when the load threw.
		/// </summary>
		AttributeValue[] m_values;
		AttributeValue[] m_valuesReserve;
		TimeSpan m_loadingTime;
		TimeSpan m_loadingTimeReserve;
		bool m_selectFromAttrubutesList;
		/// <summary>
		/// Settings snapshot taken on the UI thread before a worker starts; all three DoWork
		/// handlers read it.
		/// </summary>
		GetDataSettings m_settings;

		/// <summary>
		/// Stays null when no delete helper was passed, and deleting is then switched off in the
		/// control.
		/// </summary>
		IPointDeleteFromHistoryHelper m_pointDeleteHistoryHelper;
		/// <summary>
		/// Passes the point to the delete worker, which is started without an argument.
		/// </summary>
		AttributeValue m_pointValueToDelete;
		const string HelpTopicID = "PreviewHistory";
		#region Конструктор
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="loadHistoryHelper">Объект загрузки истории.</param>
		/// <param name="pointDeleteHelper">Объект удаления точки истории из хранилища.</param>
		/// <param name="syncAsyncSupport">синхронно-асинхронная поддержка</param>
		public PreviewHistoryFormExReserve(ILoadHistoryHelper loadHistoryHelper, IPointDeleteFromHistoryHelper pointDeleteHelper, bool syncAsyncSupport)
			: this(loadHistoryHelper, pointDeleteHelper, syncAsyncSupport, true)
		{
		}

		/// <summary>
		/// The preview with or without the reserve storages: PreviewHistoryForm shows it without, and asks its
		/// helper for no reserve setting.
		/// </summary>
		protected PreviewHistoryFormExReserve(ILoadHistoryHelper loadHistoryHelper, IPointDeleteFromHistoryHelper pointDeleteHelper, bool syncAsyncSupport, bool isTrendReservation)
		{
			// Only this helper is required; pointDeleteHelper may be null.
			Constraints.CheckNotNull(loadHistoryHelper, "loadHistoryHelper");

			m_loadHistoryHelper = loadHistoryHelper;

			// Must run before any control is used; it also sets IsTrendReservation to false, which
			// the next lines overwrite.
			InitializeComponent();

			// Appends the source's full name to the title loaded from resources.
			Text += @" - " + m_loadHistoryHelper.GetSourceFullName();

			m_pointsCountLabel.Text = "";

			m_loadingTime = TimeSpan.Zero;
			m_getHistoryBackgroundWorker = new BackgroundWorker();
			m_getHistoryBackgroundWorker.DoWork += OnGetHistoryBackgroundWorkerDoWork;
			m_getHistoryBackgroundWorker.RunWorkerCompleted += OnGetHistoryBackgroundWorkerRunWorkerCompleted;

			// Subscribed before reservation is set up, so the control can widen or narrow the form
			// whatever the mode.
			m_getDataControl.ShowReserveStorage += ShowReserveStorage;
			m_getDataControl.IsTrendReservation = isTrendReservation;
			// The reserve worker exists whenever IsTrendReservation is set, which GetHistoryBtn_Click
			// relies on under the same check.
			if (m_getDataControl.IsTrendReservation)
			{
				// A null or empty group list disables the another-group option instead of giving
				// the control an empty list.
				var anotherGroupList = m_loadHistoryHelper.GetHistorySettingsGroupsName();
				if (anotherGroupList != null && anotherGroupList.Count > 0) m_getDataControl.AnotherGroups = anotherGroupList;
				else m_getDataControl.SetAnotherGroupStorageState(false);
				m_getDataControl.TrendStorageType = m_loadHistoryHelper.GetSourceTrendStorageType();
				m_getDataControl.SetSelfReserveStorageState(m_loadHistoryHelper.GetIsTrendReservation());
				m_loadingTimeReserve = TimeSpan.Zero;
				m_getHistoryFromReserveBackgroundWorker = new BackgroundWorker();
				m_getHistoryFromReserveBackgroundWorker.DoWork += OnGetHistoryReserveStorageBackgroundWorkerDoWork;
				// Shares the main worker's completion handler, which only closes the wait dialog.
				m_getHistoryFromReserveBackgroundWorker.RunWorkerCompleted += OnGetHistoryBackgroundWorkerRunWorkerCompleted;
			}

			// Deleting is offered only when a delete helper was given.
			if (pointDeleteHelper != null)
			{
				m_pointDeleteHistoryHelper = pointDeleteHelper;
				m_getDataControl.IsDeletePointFromTrendStorage = true;
				m_getDataControl.DeletePointFromTrendStorage += OnDeletePointFromTrendStorage;

				m_deletePointFromHistoryBackgroundWorker = new BackgroundWorker();
				m_deletePointFromHistoryBackgroundWorker.DoWork += OnDeletePointFromHistoryBackgroundWorkerDoWork;
				m_deletePointFromHistoryBackgroundWorker.RunWorkerCompleted += OnDeletePointFromHistoryBackgroundWorkerRunWorkerCompleted;
			}
			else
			{
				m_getDataControl.IsDeletePointFromTrendStorage = false;
			}

			m_resultMessageLabel.Text = string.Empty;
			// Opens in the narrow layout without the reserve grid.
			Size = this.DefaultMinimumSize;
		}

		/// <summary>
		/// The form's size without the reserve storage's grid, the one ShowReserveStorage returns to; the form opens
		/// at it (Control's own default, an empty size, gave a form too small to use, under Mono 65531 px high).
		/// </summary>
		protected override Size DefaultMinimumSize
		{
			// The same 588 x 714 is written out again in ShowReserveStorage.
			get { return new Size(588, 714); }
		}

		void ShowReserveStorage(Object sender, EventArgs e)
		{
			// A direct cast, so e must be IsCheckedEventArgs or null; a null e is ignored.
			var isCheckedEventArgs = (IsCheckedEventArgs)e;
			if (isCheckedEventArgs != null)
			{
				if (isCheckedEventArgs.State)
				{
					// Widened for the reserve grid, and MinimumSize is pinned to it so the user
					// cannot shrink the form over that grid.
					Size = new Size(1153, 714);
					this.MinimumSize = Size;
					ClearStatusBar();
				}
				else
				{
					// MinimumSize is lowered first because WinForms clamps Size to MinimumSize, so
					// a 588 px width would otherwise stay at 1153.
					this.MinimumSize = new Size(588, 714);
					Size = new Size(588, 714);
					ClearStatusBar();
					// Hiding the reserve side also empties its grid, so stale reserve rows do not
					// reappear.
					m_getDataControl.UpdateReserveData(new List<AttributeValue>());
				}
			}
		}

		#endregion

		BindingSource m_pointBindingSource;
		/// <summary>
		/// Hosts the settings, both grids and the reserve and delete events this form handles.
		/// </summary>
		GetDataReserveControl m_getDataControl;
		Button GetHistoryBtn;
		Button StopBtn;
		Label label1;
		Label m_bottomLabel;
		IContainer components;
		
		#region События кнопок
		/// <summary>
		/// Реакция на нажатие кнопки "Загрузить".
		/// </summary>
		void GetHistoryBtn_Click(object sender, EventArgs e)
		{
			// вызов загрузки истории в синхронном режиме.
			// После вызова создается диалог и если загрузка происходит в синхроном режиме то окно диалога блокирует ввод пользователю.
			// Если происходит в ассинхронной то диалог закроется когда загрузка истории закончится.
			m_settings = m_getDataControl.GetSettings();
			// The worker's completion is posted to the UI thread, so it is handled inside
			// ShowDialog's message loop, and ShowDialog returns only after the load ends.
			using (m_waitDialog = new WaitAsyncOperationDialog())
			{
				// The load cannot be cancelled, so the dialog stays up until the worker finishes.
				m_waitDialog.IsCancelButtonVisible = false;
				m_waitDialog.WaitDescription = string.Format(Strings.WaitGetHistoryFromHistorySource, m_loadHistoryHelper.GetSourceFullName());
				m_getHistoryBackgroundWorker.RunWorkerAsync();
				m_waitDialog.ShowDialog();
			}

			// очистим списки
			m_pointsCountLabel.Text = "";
			// Must be cleared because ShowResults appends; without this, points would pile up
			// across loads.
			m_pointsList.Clear();

			// если после ассинхронной загрузки данные пришли то вывести их на форму
			if(m_values != null && (m_values.Length > 0))
				ShowResults(m_values);
			else
				ShowResults(null);

			// Safe only because the reserve worker is created under this same flag in the
			// constructor.
			if (m_getDataControl.IsTrendReservation)
			{
				// Теперь заберем данные из резервного хранилища.
				m_getDataControl.UpdateReserveData(new List<AttributeValue>());
				// Runs after the main load has finished, so both loads use the same m_settings
				// snapshot and never overlap.
				using (m_waitDialog = new WaitAsyncOperationDialog())
				{
					m_waitDialog.IsCancelButtonVisible = false;
					m_waitDialog.WaitDescription = string.Format(Strings.WaitGetHistoryFromHistorySource, m_loadHistoryHelper.GetSourceFullName());
					m_getHistoryFromReserveBackgroundWorker.RunWorkerAsync();
					m_waitDialog.ShowDialog();
				}
				// очистим списки
				m_pointsListReserve.Clear();

				// если после загрузки из резервного хранилища данные пришли то вывести их на форму
				if (m_valuesReserve != null && (m_valuesReserve.Length > 0))
					ShowReserveResults(m_valuesReserve);
				else
					ShowReserveResults(null);

				// Runs only after both result sets are in their fields.
				ValuesCompare();
			}
		}

		void ValuesCompare()
		{
			// Cleared first so a message from an earlier load is not left on the label.
			m_lastResultMessage = string.Empty;
			if (m_valuesReserve != null && m_valuesReserve.Length > 0)
				if (m_values != null && m_values.Length > 0)
				{
					// Points are compared pairwise by index, and only on LastChangingTime, so both
					// sets must come back in the same order. The label is always written, and it stays
					// empty unless both sets are non-empty. A message is set for a full match or for
					// any difference.
					if (m_values.Length == m_valuesReserve.Length)
					{
						// Example: three points each, with times equal at two indexes, gives
						// counter 2, not 3, so the sets are reported as different.
						int counter = 0;
						for (int i = 0; i < m_values.Length; i++)
							if (m_values[i].LastChangingTime.Equals(m_valuesReserve[i].LastChangingTime)) counter++;
						if (counter == m_values.Length)
							m_lastResultMessage = "Данные основного и резервного хранилищ идентичны";
						else
							m_lastResultMessage = "Данные основного и резервного хранилищ различны";
					} else
					{
						// A difference in point count alone is reported as different, and no times
						// are compared.
						m_lastResultMessage = "Данные основного и резервного хранилищ различны";
					}
				}
			m_resultMessageLabel.Text = m_lastResultMessage;
		}

		/// <summary>
		/// Обработчик события кнопки "Удалить из хранилища"
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnDeletePointFromTrendStorage(object sender, EventArgs e)
		{
			// Events that do not carry a point are ignored.
			var pointInfoEventArgs = e as PointInfoEventArgs;

			if (pointInfoEventArgs != null)
			{
				AttributeValue pointValue = pointInfoEventArgs.AttributeValue;

				DialogResult result = MessageBox.Show(
					this,
					Strings.DeletePointFromTrendStorageMesage,
					Strings.DeletePointFromTrendStorage,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);
				// Anything but Yes, including closing the box, leaves storage untouched.
				if (result != DialogResult.Yes)
					return;

				DeletePointFromTrendStorage(pointValue);
			}
		}

		/// <summary>
		/// Удалить точку истории из хранилища.
		/// </summary>
		/// <param name="pointValue"></param>
		void DeletePointFromTrendStorage(AttributeValue pointValue)
		{
			//Удаляем данные из хранилища. Запускаем работу с хранилищем асинхронно.
			using (m_waitDialog = new WaitAsyncOperationDialog())
			{
				m_waitDialog.IsCancelButtonVisible = false;
				m_waitDialog.WaitDescription = Strings.DeletePointFromTrendStorage;
				// Set before RunWorkerAsync so the worker reads the right point.
				m_pointValueToDelete = pointValue;
				m_deletePointFromHistoryBackgroundWorker.RunWorkerAsync();
				m_waitDialog.ShowDialog();
			}
		}
		/// <summary>
		/// Событие вызываемое после окончания обработки события "Удалить из хранилища".
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnDeletePointFromHistoryBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// закрываем диалог ожидания.
			m_waitDialog.Close();
			// и запускаем загрузку данных
			GetHistoryBtn_Click(null, null);
		}
		/// <summary>
		/// Обработка события  в котором происходит вызов обращения к источнику истории для обработки данных.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnDeletePointFromHistoryBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a worker thread, so the host language is applied to this thread before any
			// work.
			HostConfiguration.Instance.ApplyLanguageToThread();

			try
			{
				string loadAttr = "Value";
				if (m_selectFromAttrubutesList)
				{
					// Only the first '|'-separated part is used, trimmed; for example "Value |
					// Quality" gives "Value". The load paths pass the whole name.
					loadAttr = m_settings.LoadAttributeName.Split('|')[0].Trim();
				}

				m_pointDeleteHistoryHelper.DeletePointFormTrendStorage(m_pointValueToDelete, loadAttr);
			}
			catch (Exception ex)
			{
				// Failures are only traced; the completion handler still closes the dialog and
				// reloads.
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
		}

		void OnGetHistoryBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// закрываем диалог ожидания.
			m_waitDialog.Close();
		}

		/// <summary>
		/// Runs on a worker thread and reports only through m_values and m_loadingTime.
		/// </summary>
		void OnGetHistoryBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			try
			{
				// Stays empty when m_settings is null, so the form then shows zero points.
				AttributeValue[] values = new AttributeValue[0];

				m_loadingTime = TimeSpan.Zero;
				if (m_settings != null)
				{
					string loadAttr = "Value";
					if (m_selectFromAttrubutesList)
					{
						loadAttr = m_settings.LoadAttributeName;
					}
					// Start times before 1 January 1754, taken as local time, are sent as
					// DateTime.MinValue. For example, a start of 1700-01-01 becomes MinValue.
					DateTime currDate = new DateTime(1754, 1, 1, 0, 0, 0);
					currDate = currDate.ToLocalTime();
					DateTime startDate = m_settings.StartDateTime;
					if (startDate < currDate)
						startDate = DateTime.MinValue;

					// SyncAsyncQuery true sends false as the sixth argument, and false sends true.
					if (m_settings.SyncAsyncQuery)
					{
						m_loadingTime = m_loadHistoryHelper.LoadHistory(
							startDate,
							m_settings.EndDateTime,
							m_settings.PointsCount,
							m_settings.IncludeBounds,
							out values, false, loadAttr);
					}
					else
					{
						m_loadingTime = m_loadHistoryHelper.LoadHistory(
							startDate,
							m_settings.EndDateTime,
							m_settings.PointsCount,
							m_settings.IncludeBounds,
							out values, true, loadAttr);
					}

				}
				// Assigned only after a load finishes without error.
				m_values = values;
			}
			catch (Exception ex)
			{
				// Null after a failure; GetHistoryBtn_Click treats it the same as an empty result.
				m_values = null;
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
		}

		void OnGetHistoryReserveStorageBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// With no reserve the result is an empty array, and no language setup or load is done.
			if (m_settings.UseReserveStorageType == UseReserveStorage.NoReserve)
			{
				m_valuesReserve = new AttributeValue[0];
				return;
			}
			HostConfiguration.Instance.ApplyLanguageToThread();

			try
			{
				AttributeValue[] values = new AttributeValue[0];

				m_loadingTimeReserve = TimeSpan.Zero;
				if (m_settings != null)
				{
					string loadAttr = "Value";
					if (m_selectFromAttrubutesList)
					{
						loadAttr = m_settings.LoadAttributeName;
					}
					DateTime currDate = new DateTime(1754, 1, 1, 0, 0, 0);
					currDate = currDate.ToLocalTime();
					DateTime startDate = m_settings.StartDateTime;
					if (startDate < currDate)
						startDate = DateTime.MinValue;

					// The three storage types are tested independently; any other value leaves
					// values empty.
					if (m_settings.UseReserveStorageType == UseReserveStorage.ProjectReserve)
					{
						if (m_settings.SyncAsyncQuery)
						{
							m_loadingTimeReserve = m_loadHistoryHelper.LoadReserveHistoryFromProject(
								startDate,
								m_settings.EndDateTime,
								m_settings.PointsCount,
								m_settings.IncludeBounds,
								out values, false, loadAttr);
						}
						else
						{
							m_loadingTimeReserve = m_loadHistoryHelper.LoadReserveHistoryFromProject(
								startDate,
								m_settings.EndDateTime,
								m_settings.PointsCount,
								m_settings.IncludeBounds,
								out values, true, loadAttr);
						}
					}
					if (m_settings.UseReserveStorageType == UseReserveStorage.AnotherReserve)
					{
						// Only the other-storage load takes the master storage id; the group load
						// passes just the path.
						var masterStorageId = m_loadHistoryHelper.GetMasterStorageId();
						if (m_settings.SyncAsyncQuery)
						{
							m_loadingTimeReserve = m_loadHistoryHelper.LoadReserveHistoryFromAnotherStorage(
								startDate,
								m_settings.EndDateTime,
								m_settings.PointsCount,
								m_settings.IncludeBounds,
								out values, false, loadAttr, m_settings.ReserveStoragePath, masterStorageId);
						}
						else
						{
							m_loadingTimeReserve = m_loadHistoryHelper.LoadReserveHistoryFromAnotherStorage(
								startDate,
								m_settings.EndDateTime,
								m_settings.PointsCount,
								m_settings.IncludeBounds,
								out values, true, loadAttr, m_settings.ReserveStoragePath, masterStorageId);
						}
					}
					if (m_settings.UseReserveStorageType == UseReserveStorage.AnotherGroup)
					{
						if (m_settings.SyncAsyncQuery)
						{
							m_loadingTimeReserve = m_loadHistoryHelper.LoadReserveHistoryFromAnotherGroup(
								startDate,
								m_settings.EndDateTime,
								m_settings.PointsCount,
								m_settings.IncludeBounds,
								out values, false, loadAttr, m_settings.ReserveStoragePath);
						}
						else
						{
							m_loadingTimeReserve = m_loadHistoryHelper.LoadReserveHistoryFromAnotherGroup(
								startDate,
								m_settings.EndDateTime,
								m_settings.PointsCount,
								m_settings.IncludeBounds,
								out values, true, loadAttr, m_settings.ReserveStoragePath);
						}
					}
				}
				// Assigned only after a load finishes without error.
				m_valuesReserve = values;
			}
			catch (Exception ex)
			{
				// Null after a failure, which clears the reserve grid and skips the comparison.
				m_valuesReserve = null;
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
		}
		#endregion
		
		/// <summary>
		/// A null array clears the grid but leaves the count and time labels as they are.
		/// </summary>
		void ShowResults(AttributeValue[] values)
		{
			if (values == null)
			{
				m_getDataControl.UpdateData(new List<AttributeValue>());
				return;
			}

			// An empty array still binds the list and sets the count label to 0.
			if (values.Length > 0)
				foreach (AttributeValue val in values)
					m_pointsList.Add(val);
			// Binds the shared list itself, not a copy, so it holds the appended rows.
			m_getDataControl.UpdateData(m_pointsList);

			// обновим количество точек.
			m_pointsCountLabel.Text = m_pointsList.Count.ToString();
			// обновим данные со временем загрузки истории.

			m_loadingPointsTimeLabel.Text = string.Format("{0:00}:{1:00}:{2:00}.{3:00}",
				m_loadingTime.Hours, m_loadingTime.Minutes,
				m_loadingTime.Seconds, m_loadingTime.Milliseconds / 10);

		}

		/// <summary>
		/// Same as ShowResults for the reserve grid, but the labels then show both storages.
		/// </summary>
		void ShowReserveResults(AttributeValue[] values)
		{
			if (values == null)
			{
				m_getDataControl.UpdateReserveData(new List<AttributeValue>());
				return;
			}

			if (values.Length > 0)
				foreach (AttributeValue val in values)
					m_pointsListReserve.Add(val);
			// Binds the shared reserve list, which GetHistoryBtn_Click cleared just before.
			m_getDataControl.UpdateReserveData(m_pointsListReserve);

			// обновим количество точек.
			m_pointsCountLabel.Text = string.Format(Strings.PointsMasterReserveCount, m_pointsList.Count, m_pointsListReserve.Count);
			// обновим данные со временем загрузки истории.
			var masterTime = string.Format("{0:00}:{1:00}:{2:00}.{3:00}",
				m_loadingTime.Hours, m_loadingTime.Minutes,
				m_loadingTime.Seconds, m_loadingTime.Milliseconds / 10);

			// TimeSpan.Hours runs from 0 to 23 and Milliseconds / 10 keeps hundredths. For
			// example, 1 min 2.345 s shows as 00:01:02.34, and 25 h shows as 01.
			var reserveTime = string.Format("{0:00}:{1:00}:{2:00}.{3:00}",
				m_loadingTimeReserve.Hours, m_loadingTimeReserve.Minutes,
				m_loadingTimeReserve.Seconds, m_loadingTimeReserve.Milliseconds / 10);

			// Combines both durations through a resource format string.
			m_loadingPointsTimeLabel.Text = string.Format(Strings.HistoryLoadingTime, masterTime, reserveTime);
		}

		/// <summary>
		/// Used when the reserve view is toggled, so counts and times from the other layout are not
		/// left behind.
		/// </summary>
		void ClearStatusBar()
		{
			m_pointsCountLabel.Text = string.Empty;
			m_loadingPointsTimeLabel.Text = string.Empty;
			m_resultMessageLabel.Text = string.Empty;
		}

		#region Рисование формы
		/// <summary>
		/// Текст на форме.
		/// </summary>
		public override sealed string Text
		{
			// A sealed pass-through to Form.Text; the constructor appends the source name through
			// it.
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		#endregion

		private StatusStrip statusStrip1;
        private ToolStripStatusLabel m_countlabel;
		private ToolStripStatusLabel m_pointsCountLabel;
        private ToolStripStatusLabel m_timeLoadLabel;
		private ToolStripStatusLabel m_loadingPointsTimeLabel;
		Button m_HelpBtn;
		/// <summary>
		/// Shows the ValuesCompare result and is cleared by ClearStatusBar.
		/// </summary>
		ToolStripStatusLabel m_resultMessageLabel;

		#region События Show/HelpRequestedEventFires

		private void m_HelpBtn_Click(object sender, EventArgs e)
		{
			// The topic id comes from the helper, so each history source can point to its own
			// page.
			string helpTopicId = m_loadHistoryHelper.LoadHistoryHelpTopicId;
			HelpUtilities.ShowTopic(this, helpTopicId);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// The container disposes the designer components such as the binding source;
			// base.Dispose handles the child controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewHistoryFormExReserve));
			this.GetHistoryBtn = new Button();
			this.StopBtn = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_pointBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.m_countlabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_pointsCountLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_timeLoadLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_loadingPointsTimeLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_resultMessageLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_HelpBtn = new System.Windows.Forms.Button();
			this.m_getDataControl = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design.GetDataReserveControl();
			((System.ComponentModel.ISupportInitialize)(this.m_pointBindingSource)).BeginInit();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// GetHistoryBtn
			// 
			resources.ApplyResources(this.GetHistoryBtn, "GetHistoryBtn");
			this.GetHistoryBtn.Name = "GetHistoryBtn";
			this.GetHistoryBtn.UseVisualStyleBackColor = true;
			this.GetHistoryBtn.Click += new System.EventHandler(this.GetHistoryBtn_Click);
			// 
			// StopBtn
			// 
			resources.ApplyResources(this.StopBtn, "StopBtn");
			this.StopBtn.Name = "StopBtn";
			this.StopBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.StopBtn.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// statusStrip1
			// 
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_countlabel,
            this.m_pointsCountLabel,
            this.m_timeLoadLabel,
            this.m_loadingPointsTimeLabel,
			this.m_resultMessageLabel});
			this.statusStrip1.Name = "statusStrip1";
			// 
			// m_countlabel
			// 
			resources.ApplyResources(this.m_countlabel, "m_countlabel");
			this.m_countlabel.Name = "m_countlabel";
			// 
			// m_pointsCountLabel
			// 
			resources.ApplyResources(this.m_pointsCountLabel, "m_pointsCountLabel");
			this.m_pointsCountLabel.Name = "m_pointsCountLabel";
			// 
			// m_timeLoadLabel
			// 
			resources.ApplyResources(this.m_timeLoadLabel, "m_timeLoadLabel");
			this.m_timeLoadLabel.Name = "m_timeLoadLabel";
			// 
			// m_loadingPointsTimeLabel
			// 
			resources.ApplyResources(this.m_loadingPointsTimeLabel, "m_loadingPointsTimeLabel");
			this.m_loadingPointsTimeLabel.Name = "m_loadingPointsTimeLabel";
			// 
			// m_resultMessageLabel
			// 
			resources.ApplyResources(this.m_resultMessageLabel, "m_resultMessageLabel");
			this.m_resultMessageLabel.Name = "m_resultMessageLabel";
			// 
			// m_HelpBtn
			// 
			resources.ApplyResources(this.m_HelpBtn, "m_HelpBtn");
			this.m_HelpBtn.Name = "m_HelpBtn";
			this.m_HelpBtn.UseVisualStyleBackColor = true;
			this.m_HelpBtn.Click += new System.EventHandler(this.m_HelpBtn_Click);
			// 
			// m_getDataControl
			// 
			resources.ApplyResources(this.m_getDataControl, "m_getDataControl");
			this.m_getDataControl.IsDeletePointFromTrendStorage = false;
			this.m_getDataControl.IsTrendReservation = false;
			this.m_getDataControl.Name = "m_getDataControl";
			this.m_getDataControl.TrendStorageType = Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design.TrendStorageTypes.CompoundStorage;
			// 
			// PreviewHistoryFormExReserve
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_HelpBtn);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.m_bottomLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.StopBtn);
			this.Controls.Add(this.m_getDataControl);
			this.Controls.Add(this.GetHistoryBtn);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PreviewHistoryFormExReserve";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_pointBindingSource)).EndInit();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
