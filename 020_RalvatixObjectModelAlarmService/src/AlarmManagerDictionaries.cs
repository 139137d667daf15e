using System;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// The dictionaries of one alarm manager as its editor pages share them: a page that replaces
    /// a dictionary tells the other pages through the Changed events.
    /// </summary>
    internal sealed class AlarmManagerDictionaries
    {
        private readonly AlarmManager m_manager;

        public AlarmManagerDictionaries(AlarmManager manager)
        {
            m_manager = manager;
        }

        public event EventHandler GroupsDictionaryChanged;

        public event EventHandler EventsDictionaryChanged;

        public GroupsDictionary GroupsDictionary
        {
            get { return (GroupsDictionary)m_manager.GroupsDictionary; }
            set
            {
                m_manager.GroupsDictionary = value;
                EventHandler handler = GroupsDictionaryChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        public EventsDictionary EventsDictionary
        {
            get { return (EventsDictionary)m_manager.EventsDictionary; }
            set
            {
                m_manager.EventsDictionary = value;
                EventHandler handler = EventsDictionaryChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }
    }
}
