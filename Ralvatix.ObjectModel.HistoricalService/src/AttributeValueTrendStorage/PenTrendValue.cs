using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    /// <summary>
    /// Значение пера
    /// </summary>
    [Serializable]
    public class PenTrendValue<T>
    {
        /// <summary>
        /// Идентификатор тренда
        /// </summary>
        private readonly string m_name;

        /// <summary>
        /// Точки
        /// </summary>
        private readonly IList<T> m_points;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Идентификатор тренда</param>
        /// <param name="points">Точки</param>
        public PenTrendValue(string name, IList<T> points)
        {
            m_name = name;
            // The list is kept by reference, not copied, so later changes made by the caller show
            // through Points.
            m_points = points;
        }

        /// <summary>
        /// Идентификатор тренда
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Точки
        /// </summary>
        public IList<T> Points
        {
            get
            {
                return m_points;
            }
        }
    }
}
