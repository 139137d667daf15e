namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    /// <summary>
    /// On web service IO error event handler
    /// </summary>
    public delegate void OnWebSvcIOErrorEventHandler(object sender, WebSvcIOErrorEventArgs e);
}
