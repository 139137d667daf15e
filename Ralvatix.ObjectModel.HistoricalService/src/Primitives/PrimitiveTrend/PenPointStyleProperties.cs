/*
 * Property-grid view of a PenStyle's point settings. Each getter reads straight from the PenStyle.
 * Each setter calls SetUndoHoldProperty with the property name, its localized display name, the
 * current value, the new value and a lambda that writes into the PenStyle.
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
	/// Свойства отображения точек пера.
	/// </summary>
	[TypeConverter(typeof(ExpandableReadonlyPropertiesConverter))]
	public class PenPointStyleProperties : ReducedPrimitive
	{
		/// <summary>
		/// Создает новый экземпляр класса <see cref="PenPointStyleProperties"/>.
		/// </summary>
		/// <param name="penStyle">Стиль пера.</param>
		internal PenPointStyleProperties(PenStyle penStyle)
		{
			// Keeps a reference to the PenStyle, so the lambdas below change the caller's style
			// object itself.
			m_penStyle = penStyle;
		}

		/// <summary>
		/// Откуда берутся параметры точек.
		/// </summary>
		[Transform]
		[SortIndex(1)]
		[LCategory("General")]
		[LDisplayName("Property_PenPoints_PenPointStyleType")]
		[LDescription("Description_PenPoints_PenPointStyleType")]
		public PenPointStyleType PenPointStyleType
		{
			get { return m_penStyle.PenPointStyleType; }
			set
			{
				// The current value is read through the getter before the new value is passed on.
				this.SetUndoHoldProperty("PenPointStyleType", Strings.Property_PenPoints_PenPointStyleType, PenPointStyleType, value, newValue => m_penStyle.PenPointStyleType = newValue);
			}
		}

		/// <summary>
		/// Цвет точек пера.
		/// </summary>
		[Transform]
		[SortIndex(2)]
		[LCategory("General")]
		[LDisplayName("Property_PenPoints_PointColor")]
		[LDescription("Description_PenPoints_PointColor")]
		public Color PointColor
		{
			get { return m_penStyle.Points.PointColor; }
			set
			{
				this.SetUndoHoldProperty("PointColor", Strings.Property_PenPoints_PointColor, PointColor, value, newValue => m_penStyle.Points.PointColor = newValue);
			}
		}

		/// <summary>
		/// Радиус точек пера.
		/// </summary>
		[Transform]
		[SortIndex(3)]
		[LCategory("General")]
		[LDisplayName("Property_PenPoints_PointRadius")]
		[LDescription("Description_PenPoints_PointRadius")]
		public float PointRadius
		{
			get { return m_penStyle.Points.PointRadius; }
			set
			{
				// A zero or negative radius, such as 0 or -2.5, is ignored silently, and
				// SetUndoHoldProperty is not called.
				if (value <= 0)
				{
					return;
				}
				this.SetUndoHoldProperty("PointRadius", Strings.Property_PenPoints_PointRadius, PointRadius, value, newValue => m_penStyle.Points.PointRadius = newValue);
			}
		}

		/// <summary>
		/// Returns empty text, so any display built from ToString shows nothing for this object.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}

		private readonly PenStyle m_penStyle;
	}
}
