/*
 * Keeps one optional value per limit type, indexed by LimitType, with a parallel flag array that
 * tells whether each slot is assigned. GetLimitValue throws InvalidOperationException for an
 * unassigned slot, so callers check IsLimitAssigned first. Clone copies both arrays, so the copy's
 * flags and values change independently.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
	/// <summary>
	/// Текущие значения пределов пера; предел без значения не отображается.
	/// </summary>
	public class LimitCache : ICloneable
	{
		/// <summary>
		/// LimitType.Count, or any value outside the enum, indexes past these arrays and throws
		/// IndexOutOfRangeException.
		/// </summary>
		private bool[] m_assigned = new bool[(int)LimitType.Count];
		private AttributeValue[] m_values = new AttributeValue[(int)LimitType.Count];

		public bool IsLimitAssigned(LimitType limit)
		{
			return m_assigned[(int)limit];
		}

		public AttributeValue GetLimitValue(LimitType limit)
		{
			if (!m_assigned[(int)limit])
				throw new InvalidOperationException();

			return m_values[(int)limit];
		}

		public void SetLimitValue(LimitType limit, AttributeValue value)
		{
			m_values[(int)limit] = value;
			m_assigned[(int)limit] = true;
		}

		public void UnsetLimitValue(LimitType limit)
		{
			// Unsetting also resets the slot to an empty value.
			m_values[(int)limit] = new AttributeValue();
			m_assigned[(int)limit] = false;
		}

		public object Clone()
		{
			LimitCache clone = (LimitCache)MemberwiseClone();
			clone.m_assigned = (bool[])m_assigned.Clone();
			clone.m_values = (AttributeValue[])m_values.Clone();
			return clone;
		}
	}
}
