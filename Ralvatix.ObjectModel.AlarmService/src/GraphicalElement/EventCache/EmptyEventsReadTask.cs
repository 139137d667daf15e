/*
 * An events read task whose Execute does nothing when run.
 */
namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventCache
{
    public class EmptyEventsReadTask : BaseEventsReadTask
    {
        public override void Execute()
        {
        }
    }
}
