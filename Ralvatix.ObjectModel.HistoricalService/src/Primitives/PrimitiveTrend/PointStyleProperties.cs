/*
 * Exposes the trend style's point settings, a radius and three quality colors, as editable
 * properties. Nothing is stored here: each getter reads the TrendStyle given at construction, and
 * each setter records an undoable change through SetUndoHoldProperty, whose callback writes the
 * new value back into that style's TrendPointStyle.
 */
using System.ComponentModel;
using System.Drawing;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.BasePrimitives;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Свойства отображения точек тренда: радиус и цвета по качеству значения.
	/// </summary>
	[TypeConverter(typeof(ExpandableReadonlyPropertiesConverter))]
	public class PointStyleProperties : ReducedPrimitive
	{
		/// <summary>
		/// Создает новый экземпляр класса <see cref="PointStyleProperties"/>.
		/// </summary>
		/// <param name="trendStyle">Стиль тренда.</param>
		internal PointStyleProperties(TrendStyle trendStyle)
		{
			m_trendStyle = trendStyle;
		}

		[Transform]
		[SortIndex(1)]
		[LCategory("General")]
		[LDisplayName("Property_TrendPointStyle_PointRadius")]
		[LDescription("Description_TrendPointStyle_PointRadius")]
		public float PointRadius
		{
			get { return m_trendStyle.TrendPointStyle.PointRadius; }
			set
			{
				// Zero and negative radii are dropped without an error or an undo step. For
				// example, setting -2 leaves the current radius in place.
				if (value <= 0)
				{
					return;
				}
				// The current radius is passed as the old value so that undo can restore it. The
				// lambda is what actually changes the style.
				this.SetUndoHoldProperty("PointRadius", Strings.Property_TrendPointStyle_PointRadius, PointRadius, value, newValue => m_trendStyle.TrendPointStyle.PointRadius = newValue);
			}
		}

		[Transform]
		[SortIndex(2)]
		[LCategory("General")]
		[LDisplayName("Property_TrendPointStyle_GoodQualityColor")]
		[LDescription("Description_TrendPointStyle_GoodQualityColor")]
		public Color GoodQualityColor
		{
			get { return m_trendStyle.TrendPointStyle.GoodQualityColor; }
			set
			{
				this.SetUndoHoldProperty("GoodQualityColor", Strings.Property_TrendPointStyle_GoodQualityColor, GoodQualityColor, value, newValue => m_trendStyle.TrendPointStyle.GoodQualityColor = newValue);
			}
		}

		[Transform]
		[SortIndex(3)]
		[LCategory("General")]
		[LDisplayName("Property_TrendPointStyle_UncertainQualityColor")]
		[LDescription("Description_TrendPointStyle_UncertainQualityColor")]
		public Color UncertainQualityColor
		{
			get { return m_trendStyle.TrendPointStyle.UncertainQualityColor; }
			set
			{
				this.SetUndoHoldProperty("UncertainQualityColor", Strings.Property_TrendPointStyle_UncertainQualityColor, UncertainQualityColor, value, newValue => m_trendStyle.TrendPointStyle.UncertainQualityColor = newValue);
			}
		}

		[Transform]
		[SortIndex(4)]
		[LCategory("General")]
		[LDisplayName("Property_TrendPointStyle_BadQualityColor")]
		[LDescription("Description_TrendPointStyle_BadQualityColor")]
		public Color BadQualityColor
		{
			get { return m_trendStyle.TrendPointStyle.BadQualityColor; }
			set
			{
				this.SetUndoHoldProperty("BadQualityColor", Strings.Property_TrendPointStyle_BadQualityColor, BadQualityColor, value, newValue => m_trendStyle.TrendPointStyle.BadQualityColor = newValue);
			}
		}

		public override string ToString()
		{
			// The object has no text of its own; only its properties carry values.
			return string.Empty;
		}

		/// <summary>
		/// This is the same style object the owning trend passes in. Being readonly, it is never
		/// replaced, so every property reads and writes that one style.
		/// </summary>
		private readonly TrendStyle m_trendStyle;
	}
}
