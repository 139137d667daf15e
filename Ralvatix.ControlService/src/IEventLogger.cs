namespace Ralvatix.ControlService
{
    /// <summary>
    /// История событий контрольного сервера
    /// </summary>
    public interface IEventLogger
    {
    }
}
