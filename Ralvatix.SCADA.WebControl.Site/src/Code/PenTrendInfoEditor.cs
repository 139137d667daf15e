/*
 * Exposes the line and filling appearance, start time, coefficient and limit mode of a PenInfo as
 * editable properties for a property grid, labelled through localized resource keys. The editor
 * holds no values of its own: every getter reads from the PenInfo given to the constructor, and
 * every setter writes to it and then raises Changed. Changed passes the PenInfo, not the editor,
 * as sender. Two editors built on the same PenInfo therefore see each other's changes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public class PenTrendInfoEditor
	{
		public PenTrendInfoEditor(PenInfo penInfo)
		{
			// Edits made through this editor land in the object passed here.
			m_penInfo = penInfo;
		}
		private readonly PenInfo m_penInfo;

		public event System.EventHandler<System.EventArgs> Changed;

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.DrawingStartTime_Name))]
		[LDescription(nameof(Strings.Limit_Desc_DrawingStartStyle))]
		public DrawingStartTimeMode DrawingTimeDrawingStartMode
		{
			get
			{
				// The mode is kept as an int, and the cast has no range check, so an unknown
				// stored number comes back as an undefined enum value rather than failing.
				return (DrawingStartTimeMode)m_penInfo.DrawingTimeDrawingStartMode;
			}
			set
			{
				m_penInfo.DrawingTimeDrawingStartMode = (int)value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.DateTime_Name))]
		[LDescription(nameof(Strings.Limit_Desc_DrawingStartStyle))]
		public System.DateTime DrawingTimeStartTime
		{
			get
			{
				return m_penInfo.DrawingTimeStartTime;
			}
			set
			{
				m_penInfo.DrawingTimeStartTime = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.Limit_Name_Coefficient))]
		[LDescription(nameof(Strings.Limit_Desc_Coefficient))]
		public double Coefficient
		{
			get
			{
				return m_penInfo.Coefficient;
			}
			set
			{
				// No range check is made; any value, including zero or a negative number, is
				// stored and reported to listeners.
				m_penInfo.Coefficient = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.Limit_Name_LineColor))]
		[LDescription(nameof(Strings.Limit_Desc_LineColor))]
		public System.Drawing.Color LineColor
		{
			get
			{
				return m_penInfo.LineColor;
			}
			set
			{
				m_penInfo.LineColor = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.Limit_Name_LineWidth))]
		[LDescription(nameof(Strings.Limit_Desc_LineWidth))]
		public int LineWidth
		{
			get
			{
				return m_penInfo.LineWidth;
			}
			set
			{
				m_penInfo.LineWidth = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.Limit_Name_DashStyle))]
		[LDescription(nameof(Strings.Limit_Desc_DashStyle))]
		public System.Drawing.Drawing2D.DashStyle DashStyle
		{
			get
			{
				return m_penInfo.DashStyle;
			}
			set
			{
				m_penInfo.DashStyle = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.Limit_Name_FillingColor))]
		[LDescription(nameof(Strings.Limit_Desc_FillingColor))]
		public System.Drawing.Color FillingColor
		{
			get
			{
				return m_penInfo.FillingColor;
			}
			set
			{
				m_penInfo.FillingColor = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_Basic))]
		[LDisplayName(nameof(Strings.Limit_Name_ShowFilling))]
		[LDescription(nameof(Strings.Limit_Desc_ShowFilling))]
		public bool ShowFilling
		{
			get
			{
				return m_penInfo.ShowFilling;
			}
			set
			{
				m_penInfo.ShowFilling = value;
				OnPropertyChanged();
			}
		}

		[LCategory(nameof(Strings.Category_ValueAxis))]
		[LDisplayName(nameof(Strings.LimitKind_Name))]
		public LimitMode LimitMode
		{
			get
			{
				// Same int-to-enum mapping as the start mode: the stored number is cast without
				// checking that LimitMode defines it.
				return (LimitMode)m_penInfo.LimitMode;
			}
			set
			{
				m_penInfo.LimitMode = (int)value;
				OnPropertyChanged();
			}
		}

		private void OnPropertyChanged()
		{
			// The local copy guards against a handler being removed between the null check and the
			// call.
			var eventHandler = Changed;
			if (eventHandler != null)
			{
				eventHandler(m_penInfo, System.EventArgs.Empty);
			}
		}
	}
}
