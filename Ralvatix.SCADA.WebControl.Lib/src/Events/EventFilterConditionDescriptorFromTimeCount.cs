namespace Ralvatix.SCADA.WebControl.Lib.Events
{
	using System;

	/// <summary>
	/// Класс порождённый <see cref="EventFilterConditionDescriptor" />, описывает условие фильтра "За период времени".
	/// </summary>
	[Serializable]
	public class EventFilterConditionDescriptorFromTimeCount : EventFilterConditionDescriptor, IEquatable<EventFilterConditionDescriptorFromTimeCount>
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public EventFilterConditionDescriptorFromTimeCount()
		{
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="from">Время начала.</param>
		/// <param name="count">Количество событий.</param>
		public EventFilterConditionDescriptorFromTimeCount(DateTime from, int count)
		{
			// To, Enable and UseNowTime keep their defaults: DateTime.MinValue, false and false.
			From = from;
			Count = count;
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="from">Время начала.</param>
		/// <param name="count">Количество событий.</param>
		/// <param name="interactive">Возможность настраивать.</param>
		public EventFilterConditionDescriptorFromTimeCount(DateTime from, int count, bool interactive)
			: this(from, count)
		{
			// Interactive is the base class flag. This constructor is the only one here that sets
			// it.
			Interactive = interactive;
		}

		/// <summary>
		/// Признак: активен/не активен.
		/// </summary>
		public bool Enable { get; set; }

		/// <summary>
		/// Время начала интервала событий.
		/// </summary>
		public DateTime From { get; set; }

		/// <summary>
		/// Время окончания интервала событий.
		/// </summary>
		public DateTime To { get; set; }

		/// <summary>
		/// Признак: использовать текущее время.
		/// </summary>
		public bool UseNowTime { get; set; }

		/// <summary>
		/// Количество событий, которое следует вернуть.
		/// </summary>
		public int Count { get; set; }

		public bool Equals(EventFilterConditionDescriptorFromTimeCount other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Equality covers only Enable, From, To, UseNowTime and Count. The base class
			// Interactive and Description are ignored, so conditions that differ only there
			// compare equal. DateTime.Equals compares ticks and ignores Kind.
			return other.Enable.Equals(Enable) && other.From.Equals(From) && other.To.Equals(To) && other.UseNowTime.Equals(UseNowTime)
				   && other.Count == Count;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// The exact type test means a derived instance never equals this type, even with
			// identical fields, which keeps Equals symmetric.
			if (obj.GetType() != typeof(EventFilterConditionDescriptorFromTimeCount))
			{
				return false;
			}

			return Equals((EventFilterConditionDescriptorFromTimeCount)obj);
		}

		public override int GetHashCode()
		{
			// unchecked lets the multiplications wrap instead of throwing when the build uses
			// checked arithmetic.
			unchecked
			{
				int result = Enable.GetHashCode();
				result = (result * 397) ^ From.GetHashCode();
				result = (result * 397) ^ To.GetHashCode();
				result = (result * 397) ^ UseNowTime.GetHashCode();
				// The hash uses the same fields as Equals, so equal objects always get equal
				// hashes.
				result = (result * 397) ^ Count;
				return result;
			}
		}

		public static bool operator ==(EventFilterConditionDescriptorFromTimeCount left, EventFilterConditionDescriptorFromTimeCount right)
		{
			// The static object.Equals handles nulls: two nulls are equal and one null is not.
			// Otherwise it calls the override.
			return Equals(left, right);
		}

		public static bool operator !=(EventFilterConditionDescriptorFromTimeCount left, EventFilterConditionDescriptorFromTimeCount right)
		{
			return !Equals(left, right);
		}
	}
}
