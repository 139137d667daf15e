namespace Ralvatix.Tools.Sound
{
    public class SoundTask
    {
        #region Constructors

        /// <summary>
        /// Each shorter constructor fills in one more default and passes on, so new SoundTask("a")
        /// ends with Priority 0, Loopping false, TimeLife 60 and an empty ProducerName.
        /// </summary>
        public SoundTask(string taskName) : this(taskName, 0)
        {
        }

        public SoundTask(string taskName, int priority) : this(taskName, priority, false)
        {
        }

        public SoundTask(string taskName, int priority, bool loopping) : this(taskName, priority, loopping, 60)
        {
        }

        public SoundTask(string taskName, int priority, bool loopping, int timeLife) : this(taskName, priority, loopping, timeLife, string.Empty)
        {
        }

        /// <summary>
        /// The task name is stored as FileName, and all five values are kept as given, with no
        /// checks.
        /// </summary>
        public SoundTask(string taskName, int priority, bool loopping, int timeLife, string producerName)
        {
            FileName = taskName;
            Priority = priority;
            Loopping = loopping;
            TimeLife = timeLife;
            ProducerName = producerName;
        }

        /// <summary>
        /// Copies all five properties into a separate instance, so later edits to either object
        /// leave the other unchanged; a null task throws NullReferenceException.
        /// </summary>
        public SoundTask(SoundTask task)
        {
            FileName = task.FileName;
            Priority = task.Priority;
            Loopping = task.Loopping;
            TimeLife = task.TimeLife;
            ProducerName = task.ProducerName;
        }

        #endregion Constructors

        #region Properties

        public string FileName { get; set; }

        public string ProducerName { get; set; }

        public int Priority { get; set; }

        public int TimeLife { get; set; }

        public bool Loopping { get; set; }

        #endregion Properties
    }
}
