#region Using directives
#endregion

namespace Ralvatix.Clients.WebServiceClient.SharedClient
{
    /// <summary>
    /// Внутренний клиентский канал для синхронного вызова SOAP-операций.
    /// </summary>
    public interface IClientChannelExecuteSync
    {
        /// <summary>
        /// Выполняет заданную SOAP-операцию.
        /// </summary>
        /// <param name="nameOperation">Имя SOAP-операции.</param>
        /// <param name="parameters">Оригинальные параметры.</param>
        /// <param name="result">Результат исполнения.</param>
        void RunMethod(string nameOperation, ref object[] parameters, out object result);
        /// <summary>
        /// Выполняет заданную SOAP-операцию в фоновом режиме, вызывая комплементарную SOAP-операцию на завершение.
        /// </summary>
        /// <param name="beginOperation">Имя SOAP-операции, выполняющейся в фоне.</param>
        /// <param name="endOperation">Имя SOAP-операции, вызываемой со сервера с оригинальными параметрами по завершению выполнения фоновой операции.</param>
        /// <param name="inputParameters">Оригинальные параметры.</param>
        /// <param name="outputParameters">Выходные параметры операции.</param>
        /// <param name="result">Результат исполнения.</param>
        void RunMethodBackground(string beginOperation, string endOperation, object[] inputParameters, ref object[] outputParameters, out object result);
    }
}
