/*
 * Wraps the event storage compound file in the CompoundStorage base, passing an empty second
 * argument and the alarm service trace, and exposes its root storage under a fixed version stream
 * name.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.EventStorage
{
    internal sealed class EventsCompoundStorage : CompoundStorage
    {
        public EventsCompoundStorage(string fileName)
            : base(fileName, string.Empty, AlarmServiceLog.Trace)
        {
            // Runs only after the base constructor has already been given fileName.
            Constraints.CheckNotNullOrEmpty(fileName, "fileName");
        }

        public Storage FileStorage
        {
            get
            {
                return RootStorage;
            }
        }

        protected override string VersionId
        {
            get { return "EventStorageVersionStream"; }
        }
    }
}
