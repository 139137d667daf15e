namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Делегат для события возникновения ошибки при работе с источником данных
    /// </summary>
    public delegate void OnDataAccessErrorEventHandler(object sender, DataAccessErrorEventArgs e);
}
