using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Dundas.Charting.WebControl;

using Ralvatix.SCADA.WebControl.Lib;


namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Вспомогательные функции.
	/// </summary>
	static class Utilities
	{
		/// <summary>
		/// Конвертор стилей линии. Переводит System.Drawing.Drawing2D.DashStyle в Dundas.Charting.WebControl.ChartDashStyle.
		/// </summary>
		/// <param name="dashStyle">Стиль линии из пространства имен System.Drawing.Drawing2D.</param>
		/// <returns>Новый стиль, из пространства Dundas.Charting.WebControl.ChartDashStyle.</returns>
		public static ChartDashStyle ConvertToDashStyle(DashStyle dashStyle)
		{
			switch (dashStyle)
			{
				case DashStyle.Solid:
					return ChartDashStyle.Solid;
				case DashStyle.Dot:
					return ChartDashStyle.Dot;
				case DashStyle.DashDotDot:
					return ChartDashStyle.DashDotDot;
				case DashStyle.DashDot:
					return ChartDashStyle.DashDot;
				case DashStyle.Dash:
					return ChartDashStyle.Dash;
				// Custom dash patterns have no Dundas counterpart, so they fall back to the
				// chart's default style instead of failing.
				case DashStyle.Custom:
					return ChartDashStyle.NotSet;
				// Any other value, including an undefined cast, throws rather than drawing with a
				// guessed style.
				default:
					throw new ArgumentException("Такое значение не поддерживается");
			}
		}

		/// <summary>
		/// Builds a drawing font from saved font settings; fontInfo must not be null.
		/// </summary>
		public static Font CreateFontByFontInfo(FontInfo fontInfo)
		{
			return FontHelper.CreateFont(fontInfo.Name, fontInfo.Size, fontInfo.Style);
		}
	}
}
