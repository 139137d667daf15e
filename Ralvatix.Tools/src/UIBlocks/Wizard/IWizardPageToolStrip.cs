namespace Ralvatix.Tools.UIBlocks.Wizard
{
    /// <summary>
    /// Таблица страницы с обработчиком панели инструментов.
    /// </summary>
    public interface IWizardPageToolStrip
    {
        /// <summary>
        /// Handler called with the tool strip manager and a create, update or remove action.
        /// </summary>
        ToolStripManagerWizardDelegate ToolBarWorker { get; }
    }
}
