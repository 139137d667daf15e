#region Using directives


#endregion

namespace Ralvatix.Clients.WebServiceClient.SharedClient
{
    /// <summary>
    /// Событие вызывается после выполнения фоновой операции.
    /// </summary>
    public delegate void OperationCompletedEventHandler(object sender, OperationCompletedEventArgs e);
}
