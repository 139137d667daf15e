/*
 * Declares reading the current working status and whether status is used at all. It also declares
 * subscribing and unsubscribing a callback, which the caller keys by a subscriber Guid.
 */
using System;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    public interface IWorkingStatusAccess
    {
        WorkingStatus GetCurrentStatus();
        bool IsUseWorkingStatus();

        void AdviseAll(Guid subscriberId, IWorkingStatusChangedCallback callback);
        void UnadviseAll(Guid subscriberId, IWorkingStatusChangedCallback callback);

		string StatusAccessName { get; }		
    }
}
