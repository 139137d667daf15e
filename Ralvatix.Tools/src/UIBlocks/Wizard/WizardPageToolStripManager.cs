using System;
using Ralvatix.Tools.UIManager;

namespace Ralvatix.Tools.UIBlocks.Wizard
{
	/// <summary>
	/// Показывает действие, которое необходимо выполнить с панелью инструментов для данной страницы. 
	/// </summary>
	public enum ToolStripWizardAction
	{
		/// <summary>
		/// Создать и представить панель инструментов для даннной страницы.
		/// </summary>
		Create,

		/// <summary>
		///  Обновить панель инструментов для данной страницы.
		/// </summary>
		Update,

		/// <summary>
		/// Удалить панель инструментов для данной страницы.
		/// </summary>
		Remove,
	}

    /// <summary>
    /// Делегат, создающий/обновляющий панель инструментов на странице.
    /// </summary>
    /// <param name="manager"> Менеджер панели инструментов.</param>
    /// <param name="action"> Действие с панелью инструментов </param>
    public delegate void ToolStripManagerWizardDelegate(IToolStripUIManager manager, ToolStripWizardAction action);

    /// <summary>
    /// Delegate for tool strip creation/update.
    /// </summary>
    /// <param name="page">
    /// Страница, для которой необходимо выполнить действие с панелью инструментов.
    /// </param>
    /// <param name="manager"> Менеджер панели инструментов.</param>
    /// <param name="action"> Действие с панелью инструментов.</param>
    public delegate void ToolStripPageDelegate(IWizardPage page, IToolStripUIManager manager, ToolStripWizardAction action);
}
