/*
 * Wraps a TrendInfo so a property grid can edit its refresh period, background colour, time-axis
 * interval and alignment, and limit mode, with labels taken from localized resource keys. All
 * state lives in the wrapped TrendInfo. Each setter stores the value there and then raises Changed
 * with the TrendInfo as sender, so listeners can read the updated object directly.
 */
using System;
using System.Drawing.Design;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public class TrendInfoEditor
	{
		/// <summary>
		/// The interval type is stored as an int matching the member's position here (Year 0, Month
		/// 1, through Millisecond 7), so reordering or inserting members changes how stored values
		/// are read.
		/// </summary>
		public enum DateTimeUnit
		{
			[LDisplayName(nameof(Strings.Year))]
			Year,
			[LDisplayName(nameof(Strings.Month))]
			Month,
			[LDisplayName(nameof(Strings.Week))]
			Week,
			[LDisplayName(nameof(Strings.Day))]
			Day,
			[LDisplayName(nameof(Strings.Hour))]
			Hour,
			[LDisplayName(nameof(Strings.Minute))]
			Minute,
			[LDisplayName(nameof(Strings.Second))]
			Second,
			[LDisplayName(nameof(Strings.Millisecond))]
			Millisecond
		}

		public TrendInfoEditor(TrendInfo trendInfo)
		{
			m_trendInfo = trendInfo;
		}
		private readonly TrendInfo m_trendInfo;

		public event System.EventHandler<System.EventArgs> Changed;

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.General_Name_PeriodRefresh))]
		[LDescription(nameof(Strings.General_Desc_PeriodRefresh))]
		public int PeriodRefresh
		{
			get
			{
				return m_trendInfo.PeriodRefresh;
			}
			set
			{
				m_trendInfo.PeriodRefresh = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.BackColor_Name))]
		[LDescription(nameof(Strings.BackColor_Name))]
		public System.Drawing.Color BackColor
		{
			get
			{
				return m_trendInfo.BackColor;
			}
			set
			{
				m_trendInfo.BackColor = value;
				OnPropertyChanged();
			}
		}

		[LDisplayName(nameof(Strings.TimeInterval_Type_Name))]
		public DateTimeUnit AxisTimeIntervalType
		{
			get
			{
				// No range check: a stored 9 casts to an undefined DateTimeUnit rather than
				// throwing.
				return (DateTimeUnit)m_trendInfo.AxisTimeIntervalType;
			}
			set
			{
				m_trendInfo.AxisTimeIntervalType = (int)value;
				OnPropertyChanged();
			}
		}

		[LDisplayName(nameof(Strings.Value_Name))]
		public int AxisTimeIntervalValue
		{
			get
			{
				return m_trendInfo.AxisTimeIntervalValue;
			}
			set
			{
				// Stored as given, with no check against zero or negative counts.
				m_trendInfo.AxisTimeIntervalValue = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_AxisTime))]
		[LDisplayName(nameof(Strings.Grid_Name_AxisTimeIntervalsPerShift))]
		[LDescription(nameof(Strings.Grid_Name_AxisTimeIntervalsPerShift))]
		public int AxisTimeIntervalsPerShift
		{
			get
			{
				return m_trendInfo.AxisTimeIntervalsPerShift;
			}
			set
			{
				m_trendInfo.AxisTimeIntervalsPerShift = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_AxisTime))]
		[LDisplayName(nameof(Strings.Grid_Name_AxisTimeAlignment))]
		[LDescription(nameof(Strings.Grid_Desc_AxisTimeAlignment))]
		public bool AxisTimeAlignment
		{
			get
			{
				return m_trendInfo.AxisTimeAlignment;
			}
			set
			{
				m_trendInfo.AxisTimeAlignment = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_ValueAxis))]
		[LDisplayName(nameof(Strings.LimitKind_Name))]
		public LimitMode LimitMode
		{
			get
			{
				return (LimitMode)m_trendInfo.LimitMode;
			}
			set
			{
				m_trendInfo.LimitMode = (int)value;
				OnPropertyChanged();
			}
		}

		private void OnPropertyChanged()
		{
			// The local copy guards against a handler being removed between the null check and the
			// call, and the TrendInfo is sent as sender.
			var eventHandler = Changed;
			if (eventHandler != null)
			{
				eventHandler(m_trendInfo, System.EventArgs.Empty);
			}
		}
	}
}
