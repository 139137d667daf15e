/*
 * Declares one boolean check of user function permission for reservation.
 */
namespace Ralvatix.Tools.Reservation
{
    public interface IReservationPermissions
    {
        bool CheckUserFunctionPremission();
    }
}
