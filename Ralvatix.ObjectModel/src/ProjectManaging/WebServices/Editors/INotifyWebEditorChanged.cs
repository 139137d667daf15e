namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
	/// <summary>
	/// Интерфейс редактора веб-сервиса, к которому следует обращаться для оповешения
	/// окна о необходимости вызова диалога Developer_PublicationAppliedQuestion
	/// </summary>
	internal interface INotifyWebEditorChanged
	{
		event WebEditorChangedEventHandler WebEditorChanged;

		/// <summary>
		/// Вызывается из редактора, когда окно должно вызвать диалог Developer_PublicationAppliedQuestion
		/// </summary>
		/// <param name="bCommit">Вызывать ли диалог немедленно или только модифицировать окно</param>
		void NotifyFromEditor( bool bCommit );
	}
}
