#region Using directives
using System;

#endregion

namespace Ralvatix.Clients.WebServiceClient.SharedClient
{

    /// <summary>
    /// Внутренний клиентский канал для асинхронного вызова SOAP-операций.
    /// </summary>
    public interface IClientChannelExecuteAsync
    {
        /// <summary>
        /// Подготавливает начало выполнения SOAP-операций с сервера.
        /// </summary>
        /// <param name="beginOperation">Имя SOAP-операции начала выполнения вызова.</param>
        /// <param name="inputParameters">Оригинальные параметры.</param>
        /// <param name="callback">Делегат, для получения результата выполнения.</param>
        /// <param name="userState">Пользовательское состояние.</param>
        IAsyncResult BeginMethodAsync(string beginOperation, object[] inputParameters, AsyncCallback callback, object userState);

        /// <summary>
        /// Производит окончание выполнения SOAP-операций с сервера.
        /// </summary>
        /// <param name="endOperation">Имя SOAP-операции окончания выполнения вызова.</param>
        /// <param name="outputParameters">Выходные параметры.</param>
        object EndMethodAsync(string endOperation, ref object[] outputParameters, IAsyncResult asyncResult);
    }
}
