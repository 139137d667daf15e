/*
 * Wraps a PenInfo so a property grid can edit its drawing-start mode and start time, with labels
 * taken from localized resource keys. Each setter writes straight to the wrapped PenInfo and then
 * raises Changed with that PenInfo as sender, so listeners read the value already stored.
 */
using System.Drawing.Design;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public class PenAlarmInfoEditor
	{
		public PenAlarmInfoEditor(PenInfo penInfo)
		{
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

		private void OnPropertyChanged()
		{
			// Copying the delegate first means a handler removed between the check and the call
			// cannot cause a null invocation.
			var eventHandler = Changed;
			if (eventHandler != null)
			{
				eventHandler(m_penInfo, System.EventArgs.Empty);
			}
		}
	}
}
