namespace Ralvatix.Tools.Scripting.BrowseScripts
{
    /// <summary>
    /// Хелпер просмотра скриптов
    /// </summary>
    public interface IShowScriptHelper
    {
        /// <summary>
        /// Посмотреть скрипт
        /// </summary>
        /// <param name="client">Вызвавший клиент</param>
        /// <param name="addParam">Дополнительная информация</param>
        void ShowScript(IScriptModuleClient client, object addParam);
    }
}
