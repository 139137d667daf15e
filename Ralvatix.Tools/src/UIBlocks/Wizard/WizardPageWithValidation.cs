using System;

namespace Ralvatix.Tools.UIBlocks.Wizard
{
	/// <summary>
	/// Метод обратного вызова для уведомления мастера о необходимости разрешить проверку страницы.
	/// </summary>
	public delegate void SetDirtyDelegate();

	/// <summary>
	/// Базовое  представление для страницы мастера.
	/// </summary>
	public interface IWizardPage: IDisposable
	{
		/// <summary>
		/// Отображение страницы в виде контрола
		/// </summary>
		System.Windows.Forms.Control Control
		{
			// Control that displays the page. Verify receives the navigation action so a page can
			// judge Back, Next, Ok and Cancel differently.
			get;
		}

		/// <summary>
		/// Проверка введеных данных на странице при смене страницы или завершения работы мастера.
		/// </summary>
		/// <param name="action"> Действие по навигации мастера.</param>
		bool Verify(WizardAction action);

		/// <summary>
		/// Событие об изменении данных на странице.
		/// </summary>
		event SetDirtyDelegate SetDirtyEvent;
	}
}
