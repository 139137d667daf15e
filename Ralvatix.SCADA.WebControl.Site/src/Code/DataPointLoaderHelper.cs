using System.Drawing;
using System.Linq;

using Dundas.Charting.WebControl;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Вспомогательный класс, отвечает за работу с DataPoint.
	/// </summary>
	public static class DataPointLoaderHelper
	{
		/// <summary>
		/// Создает информацию для точки. 
		/// Используется когда производится вставка истории в историю.
		/// </summary>
		public static DataPointInfo GetDataPointInfo(DataPoint dataPoint)
		{
			// YValues is assigned by reference, so the record shares the point's array until one
			// side replaces it.
			return new DataPointInfo
			{
				XValue = dataPoint.XValue,
				YValues = dataPoint.YValues,
				LabelFormat = dataPoint.LabelFormat,
				Label = dataPoint.Label,

				Font = new FontInfo
				{
					Name = dataPoint.Font.Name,
					Size = dataPoint.Font.Size,
					Style = dataPoint.Font.Style,
				},
				FontColor = dataPoint.FontColor,
				MarkerStyle = (int)dataPoint.MarkerStyle,
				MarkerSize = dataPoint.MarkerSize,
				MarkerColor = dataPoint.MarkerColor,
				ToolTip = dataPoint.ToolTip,
				AxisLabel = dataPoint.AxisLabel,
				Color = dataPoint.Color
			};
		}


		/// <summary>
		/// Заполнение точки данных информацией из точки, полученной по каналу связи.
		/// </summary>
		/// <param name="dataPoint">Точка для заполнения информации.</param>
		/// <param name="dataPointInfo">Источник данных для заполнения информации.</param>
		public static void FillDataPoint(DataPoint dataPoint, DataPointInfo dataPointInfo)
		{
			// All Y values are compared, so an array that differs in length or in any value is
			// copied.
			if (dataPoint.XValue != dataPointInfo.XValue)
				dataPoint.XValue = dataPointInfo.XValue;

			if (dataPoint.YValues.Length != dataPointInfo.YValues.Length
				|| !dataPoint.YValues.SequenceEqual(dataPointInfo.YValues))
				dataPoint.YValues = dataPointInfo.YValues;

			// Null fields in the record mean "keep the point's current value"; Label is the
			// exception and is always overwritten.
			if (dataPointInfo.LabelFormat != null)
				dataPoint.LabelFormat = dataPointInfo.LabelFormat;

			dataPoint.Label = dataPointInfo.Label ?? string.Empty;
			// Font colour is applied only together with a font, so a record without a font keeps
			// the old colour.
			if (dataPointInfo.Font != null)
			{
				dataPoint.Font = FontHelper.CreateFont(dataPointInfo.Font.Name, dataPointInfo.Font.Size, dataPointInfo.Font.Style);
				dataPoint.FontColor = dataPointInfo.FontColor;
			}

			if ((int)dataPoint.MarkerStyle != dataPointInfo.MarkerStyle)
				dataPoint.MarkerStyle = (MarkerStyle)dataPointInfo.MarkerStyle;
			// Zero size and Color.Empty mean "not set" here, so they can never be used to clear an
			// existing value.
			if (dataPointInfo.MarkerSize != 0)
				dataPoint.MarkerSize = dataPointInfo.MarkerSize;
			if (dataPointInfo.MarkerColor != Color.Empty)
				dataPoint.MarkerColor = dataPointInfo.MarkerColor;

			if (dataPointInfo.ToolTip != null)
				dataPoint.ToolTip = dataPointInfo.ToolTip;

			if (dataPointInfo.AxisLabel != null)
				dataPoint.AxisLabel = dataPointInfo.AxisLabel;

			if (dataPointInfo.Color != Color.Empty)
				dataPoint.Color = dataPointInfo.Color;
		}

		public static DataPoint CreateDataPoint(DataPointInfo dataPointInfo)
		{
			var dataPoint = new DataPoint();
			FillDataPoint(dataPoint, dataPointInfo);
			return dataPoint;
		}
	}
}
