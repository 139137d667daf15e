using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Класс содержит свойства привязки пределов.
	/// </summary>
	[TypeConverter(typeof(ExpandableReadonlyPropertiesConverter))]
	public class LimitBindingPropertiesSet: IEnumerable<LimitBindingProperties>, IDisposable
	{
		#region Internal members

		/// <summary>
		/// Создает новый экземпляр класса <see cref="LimitBindingPropertiesSet"/>.
		/// </summary>
		/// <param name="limitBindings">Привязки свойств пределов.</param>
		/// <param name="parent">Родительский для пределов примитив.</param>
		internal LimitBindingPropertiesSet(LimitDataSetEx<PenLimitBindingInfo> limitBindings, Primitive parent)
		{
			// Both arguments are required, because the limits are built from the bindings and the
			// parent is kept for Parent.
			if(limitBindings == null)
			{
				throw new ArgumentNullException("limitBindings");
			}
			if(parent == null)
			{
				throw new ArgumentEmptyException("parent");
			}

			// Each limit pairs its binding with a localized caption. The order here runs from the
			// high scale limit down to the low scale limit.
			m_highScaleLimit = new LimitBindingProperties(limitBindings.HighScaleLimit, Strings.Trend_HighScaleLimit);
			m_highAlarmLimit = new LimitBindingProperties(limitBindings.HighAlarmLimit, Strings.Trend_HighAlarmLimit);
			m_highWarningLimit = new LimitBindingProperties(limitBindings.HighWarningLimit, Strings.Trend_HighWarningLimit);

			m_lowWarningLimit = new LimitBindingProperties(limitBindings.LowWarningLimit, Strings.Trend_LowWarningLimit);
			m_lowAlarmLimit = new LimitBindingProperties(limitBindings.LowAlarmLimit, Strings.Trend_LowAlarmLimit);
			m_lowScaleLimit = new LimitBindingProperties(limitBindings.LowScaleLimit, Strings.Trend_LowScaleLimit);

			// The order of this array fixes the indices: 0 is high scale, 1 high alarm, 2 high
			// warning, 3 low warning, 4 low alarm and 5 low scale. The indexer, LimitCount and
			// both enumerators use this order, and it matches SortIndex 1 to 6 on the public
			// properties.
			m_allLimits = new LimitBindingProperties[] { m_highScaleLimit, m_highAlarmLimit, m_highWarningLimit, m_lowWarningLimit, m_lowAlarmLimit, m_lowScaleLimit };
			m_parent = parent;
		}

		/// <summary>
		/// Получает родительский примитив.
		/// </summary>
		internal Primitive Parent
		{
			get
			{
				return m_parent;
			}
		}

		/// <summary>
		/// Количество пределов.
		/// </summary>
		internal int LimitCount
		{
			get
			{
				// This is always 6, the length of the array built in the constructor.
				return m_allLimits.Length;
			}
		}

		/// <summary>
		/// Получает указанный по порядковому номеру <paramref name="index"/> предел.
		/// </summary>
		/// <param name="index">Порядковый номер предела.</param>
		/// <returns>Предел.</returns>
		internal LimitBindingProperties this[int index]
		{
			get
			{
				// With six limits the valid range is 0 to 5, so an index of 6 or -1 throws.
				if(index < 0 || index > m_allLimits.Length - 1)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				return m_allLimits[index];
			}
		}

		#endregion

		#region Public members

		/// <summary>
		/// Свойства, связанные с верхней границей шкалы.
		/// </summary>
		[SortIndex(1)]
		[LDescription("Description_Limit_HighScaleLimit")]
		[LCategory("General")]
		[LDisplayName("Property_Limit_HighScaleLimit")]
		public LimitBindingProperties HighScaleLimit
		{
			get
			{
				return m_highScaleLimit;
			}
		}

		/// <summary>
		/// Свойства, связанные с верхней границей зоны тревоги.
		/// </summary>
		[LCategory("General")]
		[LDescription("Description_Limit_HighAlarmLimit")]
		[SortIndex(2)]
		[LDisplayName("Property_Limit_HighAlarmLimit")]
		public LimitBindingProperties HighAlarmLimit
		{
			get
			{
				return m_highAlarmLimit;
			}
		}

		/// <summary>
		/// Свойства, связанные с верхней границей зоны предупреждения.
		/// </summary>
		[LCategory("General")]
		[LDescription("Description_Limit_HighWarningLimit")]
		[SortIndex(3)]
		[LDisplayName("Property_Limit_HighWarningLimit")]
		public LimitBindingProperties HighWarningLimit
		{
			get
			{
				return m_highWarningLimit;
			}
		}

		/// <summary>
		/// Свойства, связанные с нижней границей зоны предупреждения.
		/// </summary>
		[LDisplayName("Property_Limit_LowWarningLimit")]
		[LDescription("Description_Limit_LowWarningLimit")]
		[SortIndex(4)]
		[LCategory("General")]
		public LimitBindingProperties LowWarningLimit
		{
			get
			{
				return m_lowWarningLimit;
			}
		}

		/// <summary>
		/// Свойства, связанные с нижней границей зоны тревоги.
		/// </summary>
		[LDescription("Description_Limit_LowAlarmLimit")]
		[SortIndex(5)]
		[LDisplayName("Property_Limit_LowAlarmLimit")]
		[LCategory("General")]
		public LimitBindingProperties LowAlarmLimit
		{
			get
			{
				return m_lowAlarmLimit;
			}
		}

		/// <summary>
		/// Свойства, связанные с нижней границей шкалы.
		/// </summary>
		[SortIndex(6)]
		[LCategory("General")]
		[LDescription("Description_Limit_LowScaleLimit")]
		[LDisplayName("Property_Limit_LowScaleLimit")]
		public LimitBindingProperties LowScaleLimit
		{
			get
			{
				return m_lowScaleLimit;
			}
		}

		/// <summary>
		/// Освобождает ресурсы класса.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region IEnumerable members

		/// <summary>
		/// Возвращает перечислитель по коллекции пределов.
		/// </summary>
		IEnumerator<LimitBindingProperties> IEnumerable<LimitBindingProperties>.GetEnumerator()
		{
			// Both enumerators yield the same six objects in array order.
			foreach(LimitBindingProperties limitBinding in m_allLimits)
			{
				yield return limitBinding;
			}
		} 

		/// <summary>
		/// Возвращает перечислитель по коллекции пределов.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach(LimitBindingProperties limitBinding in m_allLimits)
			{
				yield return limitBinding;
			}
		}

		#endregion

		#region Protected members

		/// <summary>
		/// Освобождает неуправляемые/управляемые ресурсы.
		/// </summary>
		/// <param name="disposing">Задает режим освобождения.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Each limit is disposed at most once, because its field is set to null after Dispose
			// and a second call skips it.
			if(disposing)
			{
				if(m_highScaleLimit != null)
				{
					m_highScaleLimit.Dispose();
					m_highScaleLimit = null;
				}
				if(m_highAlarmLimit != null)
				{
					m_highAlarmLimit.Dispose();
					m_highAlarmLimit = null;
				}
				if(m_highWarningLimit != null)
				{
					m_highWarningLimit.Dispose();
					m_highWarningLimit = null;
				}
				if(m_lowWarningLimit != null)
				{
					m_lowWarningLimit.Dispose();
					m_lowWarningLimit = null;
				}
				if(m_lowAlarmLimit != null)
				{
					m_lowAlarmLimit.Dispose();
					m_lowAlarmLimit = null;
				}
				if(m_lowScaleLimit != null)
				{
					m_lowScaleLimit.Dispose();
					m_lowScaleLimit = null;
				}
			}
		}

		#endregion

		#region Private members

		/// <summary>
		/// Свойства, связанные с верхней границей шкалы.
		/// </summary>
		private LimitBindingProperties m_highScaleLimit;

		/// <summary>
		/// Свойства, связанные с верхней границей зоны тревоги.
		/// </summary>
		private LimitBindingProperties m_highAlarmLimit;

		/// <summary>
		/// Свойства, связанные с верхней границей зоны предупреждения.
		/// </summary>
		private LimitBindingProperties m_highWarningLimit;

		/// <summary>
		/// Свойства, связанные с нижней границей зоны предупреждения.
		/// </summary>
		private LimitBindingProperties m_lowWarningLimit;

		/// <summary>
		/// Свойства, связанные с нижней границей зоны тревоги.
		/// </summary>
		private LimitBindingProperties m_lowAlarmLimit;

		/// <summary>
		/// Свойства, связанные с нижней границей шкалы.
		/// </summary>
		private LimitBindingProperties m_lowScaleLimit;

		/// <summary>
		/// Массив всех свойств привязки пределов.
		/// </summary>
		private LimitBindingProperties[] m_allLimits;

		/// <summary>
		/// Родительский для пределов примитив.
		/// </summary>
		private Primitive m_parent;

		#endregion
	}
}
