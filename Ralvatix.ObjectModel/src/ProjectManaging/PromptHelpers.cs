using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

using Ralvatix.InterfaceProvider;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Предоставляет функциональность проверки необходимости сохранения при закрытии объектов проекта.
	/// </summary>
	public static class PromptHelpers
	{
		/// <summary>
		/// Событие после остановки проекта
		/// </summary>
		private static  SimpleAction _afterStopAction;

		/// <summary>
		/// Добавить операцию после остановки проекта
		/// </summary>
		/// <param name="afterStopAction">операция</param>
		public static void AddAfterStopAction(SimpleAction afterStopAction)
		{
			_afterStopAction += afterStopAction;
		}

		/// <summary>
		/// Проверяет необходимость сохранения проекта и его объектов перед закрытием
		/// </summary>
		/// <returns>true - закрытие выполнено; false - закрытие (добавление в проект) отменено</returns>
		public static bool IsCloseProject()
		{
			Project project = Project.Instance;
			if (project == null)
				return true;

			if (project.IsImitation)
			{
				DialogResult dialog = MessageBox.Show(Strings.StopProjectPrompt,
					HostConfiguration.Instance.Name, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation,
					MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
				if (dialog != DialogResult.OK)
					return false;
			}

			if (_afterStopAction != null)
			{
				_afterStopAction();
			}

			// Edits left in the open editors are asked about too; a project already changed asks first, so that No writes
			// nothing (a scheme's editor writes its project item).
			if (!project.IsDirty)
				Shell.Instance.EditorManager.SaveEditors();

			if (!project.IsDirty)
				return true;

			DialogResult result = MessageBox.Show(Strings.SaveProject_prompt,
				HostConfiguration.Instance.Name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
			switch (result)
			{
				// отмена закрытия проекта / добавления проекта к проекта
				case DialogResult.Cancel:
					return false;
				// сохранение проекта и его объектов
				case DialogResult.Yes:
					try
					{
						DialogResult saveResult = SaveProjectWarnings(true);
						
						if (saveResult == DialogResult.Cancel)
						{
							return false;
						}
						if (saveResult == DialogResult.Yes || saveResult == DialogResult.OK)
						{
							Shell.Instance.EditorManager.SaveEditors();
							SaveAndShowSavingProgress(project);
						}
						
					}
					catch (Exception exc)
					{
						Log.TraceWarning(ObjectModelLog.Trace, exc, Shell.Instance.MainFrame);
					}
					break;
			}
			return true;
		}
		
		/// <summary>
		/// Сохранить проект и отобразить прогресс сохранения 
		/// </summary>
		/// <param name="project">проект</param>
		private static void SaveAndShowSavingProgress(Project project)
		{
			SavingProgressForm progress = new SavingProgressForm()
			{
				ShowInTaskbar = false,
			};

			BackgroundWorker saveProject = new BackgroundWorker();
			saveProject.DoWork += delegate(object sender, DoWorkEventArgs e)
			{
				SaveHandler saveHandler = new SaveHandler(project.Save);
				saveHandler();
				Thread.Sleep(1000);
			};
			saveProject.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
			{
				//закрываем окно прогресса, если оно не закрылось само
				if (progress.Visible)
					progress.Close();
			};

			saveProject.RunWorkerAsync();
			progress.ShowDialog();
			progress.Dispose();
		}

		/// <summary>
		/// Проверяет необходимость сохранения объекта перед закрытием
		/// </summary>
		/// <param name="item">элемент проекта</param>
		/// <returns>факт закрытия объекта</returns>
		public static bool IsCloseProjectItem(IProjectItem item)
		{
			Constraints.CheckNotNull(item, "item");

			Shell.Instance.EditorManager.SaveEditors();

			IPersistenceService persistenceService =
				(IPersistenceService)item.GetService(typeof(IPersistenceService));

			if (persistenceService == null)
				return true;

			if (!persistenceService.IsDirty)
				return true;

			DialogResult result = MessageBox.Show(Strings.SaveProjectItem_prompt, HostConfiguration.Instance.Name,
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
			if (result == DialogResult.Yes)
			{
				DialogResult dialogResult = SaveProjectItemWarnings(item, true);
				if (dialogResult == DialogResult.Yes || dialogResult == DialogResult.OK)
					persistenceService.Save(null);
				else if (dialogResult == DialogResult.Cancel)
					return false;
			}
			else if (result == DialogResult.Cancel)
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Показать предупреждения по открытию проекта
		/// </summary>
		public static void LoadProjectWarnings()
		{
			if (!IsProjectOldVersion())
				return;

			MessageBox.Show(Strings.ProjectOldVersionOpened, HostConfiguration.Instance.Name,
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		
		/// <summary>
		/// Показать предупреждения по открытию элемента проекта
		/// </summary>
		public static void LoadProjectItemWarnings(IProjectItem projectItem)
		{
			if (!IsProjectItemOldVersion(projectItem))
				return;
			
			MessageBox.Show(Strings.ProjectItemOldVersionOpened, HostConfiguration.Instance.Name,
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		
		/// <summary>
		/// Показать предупреждения по закрытию проекта
		/// </summary>
		/// <param name="isClose">закрытие проекта</param>
		/// <returns>результат диалога</returns>
		public static DialogResult SaveProjectWarnings(bool isClose)
		{
			if (!IsProjectOldVersion())
				return DialogResult.Yes;
			
			return MessageBox.Show(isClose ? Strings.ProjectOldVersionClosing : Strings.ProjectOldVersionSaving, HostConfiguration.Instance.Name,
				isClose ? MessageBoxButtons.OKCancel : MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
		
		/// <summary>
		/// Показать предупреждения по закрытию элемента проекта
		/// </summary>
		/// <param name="isClose">закрытие проекта</param>
		/// <returns>результат диалога</returns>
		public static DialogResult SaveProjectItemWarnings(IProjectItem projectItem, bool isClose)
		{
			if (!IsProjectItemOldVersion(projectItem))
				return DialogResult.Yes;
			
			return MessageBox.Show(isClose ? Strings.ProjectItemOldVersionClosing : Strings.ProjectItemOldVersionSaving, HostConfiguration.Instance.Name,
				isClose ? MessageBoxButtons.OKCancel : MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
		
		/// <summary>
		/// Определить факт использования старой версии компоновщика среди элементов проекта
		/// </summary>
		/// <returns>версия устарела</returns>
		public static bool IsProjectOldVersion()
		{
			Project project = Project.Instance;
			if (project == null)
				return false;
			
			foreach (IProjectItem item in project.ProjectItems)
			{
				if (IsProjectItemOldVersion(item))
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Определить факт использования старой версии компоновщика для элемента проекта
		/// </summary>
		/// <returns>версия устарела</returns>
		public static bool IsProjectItemOldVersion(IProjectItem projectItem)
		{
			string version = TypeUtilities.GetMajorMinorVersion(Assembly.GetExecutingAssembly());
			LocalProjectItem localProjectItem = projectItem as LocalProjectItem;
			if (localProjectItem == null)
				return false;
			
			if (string.Equals(localProjectItem.m_projectItemInternalVersion, version))
				return false;
			
			return true;
		}
		/// <summary>
		/// Сохранить проект
		/// </summary>
		private delegate void SaveHandler();
	}
}
