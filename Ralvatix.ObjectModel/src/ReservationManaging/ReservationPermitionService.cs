/*
 * Tells callers whether user functions may run. It returns false only when the project supports
 * reservation and is currently the slave, and true otherwise, including for a master or a project
 * without reservation support.
 */
using ReservationPermissions = Ralvatix.Tools.Reservation;
using Ralvatix.Tools.Reservation;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.ProjectManaging;


namespace Ralvatix.ObjectModel.ReservationManaging
{
    public sealed class ReservationPermitionService : ReservationPermissions.IReservationPermissions
    {
        private readonly Project m_owner;
        
        public ReservationPermitionService(Project owner)
        {
            m_owner = owner;
        }

        public bool CheckUserFunctionPremission()
        {

            //если резервирование на поддерживается, то всегда разрешаем
            //или для слэйва запрещаем
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
                return false;
            return true;
        }
    }
}
