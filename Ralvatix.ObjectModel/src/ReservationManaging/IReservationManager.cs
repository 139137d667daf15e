namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Менеджер резервирования элемента проекта.
    /// </summary>
    public interface IReservationManager
    {
    }
}
