/*
 * Groups the six limit line styles of a trend pen into one expandable, read-only property-grid
 * node. These are the high and low scale, alarm and warning limits. The constructor wraps each
 * LineStyle from one LimitDataSetEx in a LimitStyleProperties labelled with its localized name. It
 * also stores all six in a fixed high-to-low array used for enumeration. The property setters
 * discard what is assigned, so the grid can edit inside each wrapper but cannot replace it.
 * Dispose disposes each wrapper and clears the named fields.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.PropertyGridCustomize;

#endregion

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	[TypeConverter(typeof(ExpandableReadonlyPropertiesConverter))]
	public class LimitStylePropertiesSet : IEnumerable<LimitStyleProperties>, IEnumerable, IDisposable
	{

	#region Конструкторы

		/// <summary>
		/// Every limit is taken from the same limitStyles instance, so limitStyles must be non-null
		/// and expose all six entries.
		/// </summary>
		internal LimitStylePropertiesSet(LimitDataSetEx<LineStyle> limitStyles)
		{
			m_highScaleLimit = new LimitStyleProperties(limitStyles.HighScaleLimit, 
													Strings.Trend_HighScaleLimit);
			m_highAlarmLimit = new LimitStyleProperties(limitStyles.HighAlarmLimit, 
													Strings.Trend_HighAlarmLimit);
			m_highWarningLimit = new LimitStyleProperties(limitStyles.HighWarningLimit, 
													Strings.Trend_HighWarningLimit);
			m_lowWarningLimit = new LimitStyleProperties(limitStyles.LowWarningLimit, 
													Strings.Trend_LowWarningLimit);
			m_lowAlarmLimit = new LimitStyleProperties(limitStyles.LowAlarmLimit, 
													Strings.Trend_LowAlarmLimit);
			m_lowScaleLimit = new LimitStyleProperties(limitStyles.LowScaleLimit, 
													Strings.Trend_LowScaleLimit);

			// Order here fixes enumeration order: high scale, high alarm, high warning, low
			// warning, low alarm, low scale.
			m_allLimits = new LimitStyleProperties[]{m_highScaleLimit, m_highAlarmLimit, 
				m_highWarningLimit, m_lowWarningLimit, m_lowAlarmLimit, m_lowScaleLimit};
		}

	#endregion

	#region Специфические свойства тренда

		[SortIndex(1)]
		[LCategory("General")]
		[LDescription("Description_Limit_HighScaleLimit")]
		[LDisplayName("Property_Limit_HighScaleLimit")]
		public LimitStyleProperties HighScaleLimit
		{
			get
			{
				return m_highScaleLimit;
			}
			// Assigned value is ignored; the getter keeps returning the wrapper built in the
			// constructor.
			set
			{
				_ShutUpWarnings(value);
			}
		}

		[SortIndex(2)]
		[LCategory("General")]
		[LDescription("Description_Limit_HighAlarmLimit")]
		[LDisplayName("Property_Limit_HighAlarmLimit")]
		public LimitStyleProperties HighAlarmLimit
		{
			get
			{
				return m_highAlarmLimit;
			}
			set
			{
				_ShutUpWarnings(value);
			}
		}

		[SortIndex(3)]
		[LCategory("General")]
		[LDescription("Description_Limit_HighWarningLimit")]
		[LDisplayName("Property_Limit_HighWarningLimit")]
		public LimitStyleProperties HighWarningLimit
		{
			get
			{
				return m_highWarningLimit;
			}
			set
			{
				_ShutUpWarnings(value);
			}
		}

		[SortIndex(4)]
		[LCategory("General")]
		[LDescription("Description_Limit_LowWarningLimit")]
		[LDisplayName("Property_Limit_LowWarningLimit")]
		public LimitStyleProperties LowWarningLimit
		{
			get
			{
				return m_lowWarningLimit;
			}
			set
			{
				_ShutUpWarnings(value);
			}
		}

		[SortIndex(5)]
		[LCategory("General")]
		[LDescription("Description_Limit_LowAlarmLimit")]
		[LDisplayName("Property_Limit_LowAlarmLimit")]
		public LimitStyleProperties LowAlarmLimit
		{
			get
			{
				return m_lowAlarmLimit;
			}
			set
			{
				_ShutUpWarnings(value);
			}
		}

		[SortIndex(6)]
		[LCategory("General")]
		[LDescription("Description_Limit_LowScaleLimit")]
		[LDisplayName("Property_Limit_LowScaleLimit")]
		public LimitStyleProperties LowScaleLimit
		{
			get
			{
				return m_lowScaleLimit;
			}
			set
			{
				_ShutUpWarnings(value);
			}
		}

	#endregion

		#region IDisposable Members

		/// <summary>
		/// Calls the protected overload with true, so all six wrappers are disposed.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion


		#region IEnumerable<LimitStyleProperties> Members

		/// <summary>
		/// Explicit implementation, reached only through an IEnumerable&lt;LimitStyleProperties&gt;
		/// reference; it walks the same array as the public method.
		/// </summary>
		IEnumerator<LimitStyleProperties> IEnumerable<LimitStyleProperties>.
															GetEnumerator()
		{
			foreach (LimitStyleProperties limitStyle in m_allLimits)
			{
				yield return limitStyle;
			}
		}

		#endregion


		#region IEnumerable Members

		/// <summary>
		/// Public and non-generic, so foreach over a LimitStylePropertiesSet variable binds here
		/// and yields elements typed as object.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (LimitStyleProperties limitStyle in m_allLimits)
			{
				yield return limitStyle;
			}
		}

		#endregion

		/// <summary>
		/// Each field is checked and nulled after disposal, so a second call skips those already
		/// done. Only the six named fields are nulled; m_allLimits keeps its references.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_highScaleLimit != null)
				{
					m_highScaleLimit.Dispose();
					m_highScaleLimit = null;
				}

				if (m_highAlarmLimit != null)
				{
					m_highAlarmLimit.Dispose();
					m_highAlarmLimit = null;
				}

				if (m_highWarningLimit != null)
				{
					m_highWarningLimit.Dispose();
					m_highWarningLimit = null;
				}

				if (m_lowWarningLimit != null)
				{
					m_lowWarningLimit.Dispose();
					m_lowWarningLimit = null;
				}

				if (m_lowAlarmLimit != null)
				{
					m_lowAlarmLimit.Dispose();
					m_lowAlarmLimit = null;
				}

				if (m_lowScaleLimit != null)
				{
					m_lowScaleLimit.Dispose();
					m_lowScaleLimit = null;
				}
			}
		}

		#region Приватные методы

		/// <summary>
		/// Only reads the argument and discards the comparison result; it has no effect on state.
		/// </summary>
		private static void _ShutUpWarnings(object foo)
		{
			object.ReferenceEquals(foo, foo);
		}

		#endregion

		#region Закрытые поля

		LimitStyleProperties m_highScaleLimit;
		LimitStyleProperties m_highAlarmLimit;
		LimitStyleProperties m_highWarningLimit;
		LimitStyleProperties m_lowWarningLimit;
		LimitStyleProperties m_lowAlarmLimit;
		LimitStyleProperties m_lowScaleLimit;

		/// <summary>
		/// Holds the same six instances as the named fields, in display order; it is filled once in
		/// the constructor and never changed.
		/// </summary>
		LimitStyleProperties[] m_allLimits;
	#endregion
	}
}
