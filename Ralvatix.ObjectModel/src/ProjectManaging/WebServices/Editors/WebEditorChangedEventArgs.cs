using Ralvatix.ObjectModel.ProjectManaging.WebServices;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints;
using System;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
	/// <summary>
	/// Класс для хранения информации об окончании редактирования
	/// </summary>
	public class WebEditorChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="isCommit">Результат редактирования (true - применить внесённые изменения, false - отменить внесённые изменения)</param>
		public WebEditorChangedEventArgs(bool isCommit)
		{
            // The setter is private, so the commit decision is fixed once the event arguments are
            // built.
            this.IsCommitChanges = isCommit;
		}

		#region Properties

        /// <summary>
        /// Возвращает или устанавливает результат редактирования (true - применить внесённые изменения, false - отменить внесённые изменения)
        /// </summary>
        public bool IsCommitChanges { get; private set; }

        #endregion Properties
    }

}
