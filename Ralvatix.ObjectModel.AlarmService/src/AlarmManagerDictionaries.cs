using System;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// The dictionaries of one alarm manager as its editor pages share them while the editor is
    /// open: copies taken when the editor opens, so that the manager changes only when a page
    /// applies its changes (inside the editor's undo transaction) and not at all on Cancel. A page
    /// that replaces a dictionary tells the other pages through the Changed events.
    /// </summary>
    internal sealed class AlarmManagerDictionaries
    {
        private GroupsDictionary m_groupsDictionary;
        private EventsDictionary m_eventsDictionary;

        public AlarmManagerDictionaries(AlarmManager manager)
        {
            m_groupsDictionary = (GroupsDictionary)manager.GroupsDictionary.Clone();
            m_eventsDictionary = (EventsDictionary)manager.EventsDictionary.Clone();
        }

        public event EventHandler GroupsDictionaryChanged;

        public event EventHandler EventsDictionaryChanged;

        public GroupsDictionary GroupsDictionary
        {
            get { return m_groupsDictionary; }
            set
            {
                m_groupsDictionary = value;
                EventHandler handler = GroupsDictionaryChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        public EventsDictionary EventsDictionary
        {
            get { return m_eventsDictionary; }
            set
            {
                m_eventsDictionary = value;
                EventHandler handler = EventsDictionaryChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }
    }
}
