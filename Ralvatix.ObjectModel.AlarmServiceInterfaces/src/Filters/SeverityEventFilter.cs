using System;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces.Filters
{
    /// <summary>
    /// Фильтр для диапазона срочности.
    /// </summary>
    [Serializable]
    public class SeverityEventFilter : EventFilter
    {
        // Лимит на максимальную срочность событий
        private const int LIMIT_SEVERITY = 1000;

        private int m_maxSeverity;
        private int m_minSeverity;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="minSeverity">Минимальный уровень срочности для фильтра.</param>
        /// <param name="maxSeverity">Максимальный уровень срочности для фильтра.</param>
        public SeverityEventFilter(int minSeverity, int maxSeverity)
        {
            // Both bounds are inclusive and capped at LIMIT_SEVERITY, so 1000 is accepted and 1001
            // throws. There is no lower cap, so negative values pass.
            if (minSeverity > LIMIT_SEVERITY)
                throw new ArgumentOutOfRangeException("minSeverity", "Minimum severity cannot be more 1000");
            if (maxSeverity > LIMIT_SEVERITY)
                throw new ArgumentOutOfRangeException("maxSeverity", "Maximum severity cannot be more 1000");
            // Checked after the caps. Equal bounds are allowed: (500, 500) passes only events of
            // severity exactly 500.
            if (maxSeverity < minSeverity)
                throw new ArgumentOutOfRangeException("minSeverity", "Minimum severity cannot be more maximum severity");

            m_maxSeverity = maxSeverity;
            m_minSeverity = minSeverity;
        }

        #region EventFilter Overrides
        /// <summary>
        /// Фильтр по событию из пользовательских событий.
        /// </summary>
        /// <param name="userEvent">Пользовательские событие.</param>
        /// <returns>Результат фильтрации.</returns>
        public override bool Filter(UserEvent userEvent)
        {
            // Both ends of the range are inclusive: with 100..200, severities 100 and 200 pass and
            // 99 does not. This must stay consistent with the IEventNotification overload.
            return userEvent.DictionaryEvent.Severity >= m_minSeverity &&
                userEvent.DictionaryEvent.Severity <= m_maxSeverity;
        }

        /// <summary>
        /// Фильтр по событию.
        /// </summary>
        /// <param name="eventNotification">Событие.</param>
        /// <returns>Результат фильтрации.</returns>
        public override bool Filter(IEventNotification eventNotification)
        {
            // The same inclusive range test as the UserEvent overload, so both kinds of event are
            // judged by identical bounds.
            return eventNotification.Severity >= m_minSeverity && eventNotification.Severity <= m_maxSeverity;
        } 
        #endregion

        #region Properties
        /// <summary>
        /// Максимальная срочность события.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_MaximumSeverity")]
        public int MaximumSeverity
        {
            get
            {
                return m_maxSeverity;
            }
            set
            {
                // These limits are edited as named properties in a settings editor. An exception
                // thrown here rejects the edit and leaves the stored value unchanged.
                if (value > LIMIT_SEVERITY)
                    throw new ArgumentOutOfRangeException("value", "Maximum severity cannot be more 1000");
                else if (value < m_minSeverity)
                    throw new ArgumentOutOfRangeException("value", "Minimum severity cannot be more maximum severity");
                else
                    m_maxSeverity = value;
            }
        }

        /// <summary>
        /// Минимальная срочноть события.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_MinimumSeverity")]
        public int MinimumSeverity
        {
            get
            {
                return m_minSeverity;
            }
            set
            {
                // The same cap as MaximumSeverity applies to the lower bound, and the value may not
                // exceed the current maximum.
                if (value > LIMIT_SEVERITY)
                    throw new ArgumentOutOfRangeException("value", "Maximum severity cannot be more 1000");
                else if (value > m_maxSeverity)
                    throw new ArgumentOutOfRangeException("value", "Minimum severity cannot be more maximum severity");
                else
                    m_minSeverity = value;
            }
        } 
        #endregion
    }
}
