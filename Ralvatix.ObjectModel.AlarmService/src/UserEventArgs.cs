/*
 * Carries one UserEvent to event handlers; because the event is settable, a handler can swap it
 * for later readers of the same arguments.
 */
using System;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService
{
    public class UserEventArgs : EventArgs
    {
        private UserEvent m_event;
        public UserEventArgs(UserEvent userEvent)
        {
            this.m_event = userEvent;
        }

        public UserEvent Event
        {
            get { return m_event; }
            set { m_event = value; }
        }
    }
}
