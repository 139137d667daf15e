using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;
namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Ветвь, фильтрующая данные с учетом приоритета.
    /// </summary>
    [Serializable]
	public class SeverityEventFilter : EventFilter
	{
        /// <summary>
        /// Severities above this cap are rejected by the constructor and both setters; no lower
        /// bound is checked, so negative values are accepted.
        /// </summary>
        private const int LIMIT_SEVERITY = 1000;
		int m_maxSeverity;
		int m_minSeverity;
		/// <summary>
		/// Инициализирует ветвь максимальным и минимальным значением приоритета
		/// </summary>
		/// <param name="minSeverity">Минимальный приоритет.</param>
		/// <param name="maxSeverity">Максимальный приоритет.</param>
		public SeverityEventFilter(int minSeverity, int maxSeverity)
		{
			if (minSeverity > LIMIT_SEVERITY)
			{
				throw new ArgumentOutOfRangeException("minSeverity", "Minimum severity cannot be more 1000");
			}
			if (maxSeverity > LIMIT_SEVERITY)
			{
				throw new ArgumentOutOfRangeException("maxSeverity", "Maximum severity cannot be more 1000");
			}
			// Checked after both caps, so an over-limit value is reported against its own
			// parameter first; equal bounds are allowed and match one severity.
			if (maxSeverity < minSeverity)
			{
				throw new ArgumentOutOfRangeException("minSeverity", "Minimum severity cannot be more maximum severity");
			}

			m_maxSeverity = maxSeverity;
			m_minSeverity = minSeverity;
		}

		/// <summary>
		/// Возвращает максимальный приоритет.
		/// </summary>
		/// <returns>Максимальный приоритет.</returns>
		[LDisplayName("Property_MaximumSeverity"), LCategory("General")]
		public int MaximumSeverity
		{
			get
			{
				return m_maxSeverity;
			}
			set
			{
				// Setters check the cap and, as the constructor does, the order of the bounds.
				if (value > LIMIT_SEVERITY)
				{
					throw new ArgumentOutOfRangeException ("MaximumSeverity", "Maximum severity cannot be more 1000");
				}
				if (value < m_minSeverity)
				{
					throw new ArgumentOutOfRangeException ("MaximumSeverity", "Minimum severity cannot be more maximum severity");
				}
				m_maxSeverity = value;
			}
		}

		/// <summary>
		/// Возвращает минимальный приоритет.
		/// </summary>
		/// <returns>Минимальный приоритет.</returns>
		[LDisplayName("Property_MinimumSeverity"), LCategory("General")]
		public int MinimumSeverity
		{
			get
			{
				return m_minSeverity;
			}
			set
			{
				if (value > LIMIT_SEVERITY)
				{
					throw new ArgumentOutOfRangeException ("MinimumSeverity", "Minimum severity cannot be more 1000");
				}
				if (value > m_maxSeverity)
				{
					throw new ArgumentOutOfRangeException ("MinimumSeverity", "Minimum severity cannot be more maximum severity");
				}
				m_minSeverity = value;
			}
		}

		/// <summary>
		/// Возвращает значение, определяющее соответствует ли переданный объект правилу фильтрации.
		/// </summary>
		/// <param name="userEvent">Объект событий.</param>
		/// <returns>Значение, определяющее соответствует ли переданный объект правилу фильтрации.</returns>
		public override bool Filter(UserEvent userEvent)
		{
            if (userEvent == null)
            {
                throw new ArgumentNullException("userEvent");
            }
            // Both bounds are inclusive: with 100 and 500, severities 100 and 500 pass, 99 and 501
            // do not.
            return userEvent.DictionaryEvent.Severity >= m_minSeverity &&
			userEvent.DictionaryEvent.Severity <= m_maxSeverity;
		}
	}
}
