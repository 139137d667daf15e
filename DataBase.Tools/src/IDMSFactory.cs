using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools
{
    /// <summary>
    /// Interface для работы с БД данных
    /// </summary>
    public interface IDMSFactory
    {
        /// <summary>
        /// Создать объект для идентификации интерфейса
        /// </summary>
        DMSInfo CreateDMSInfo();
        /// <summary>
        /// Создать саму реализацию интерфейса 
        /// </summary>
        IDMSTools CreateDMSTools();
        /// <summary>
        /// Создать сallback для формирования sql запросов
        /// </summary>
        ISqlQueryCallback CreateSqlQueryCallback();
        /// <summary>
        /// Создать контрол для wizard-а (формирования строки соединения специфичной для определенной реализации ИД)
        /// </summary>
        IWizardPage CreateConnectionStringControl(object callback);

        /// <summary>
        /// Returns the callback object intended for CreateConnectionStringControl; its type is left
        /// open, so the receiver has to cast it.
        /// </summary>
        object CreateConnectionStringControlCalback();        
    }
}
