/*
 * Exposes the color, width and dash style of one limit line as editable property-grid items. Each
 * item reads and writes through the LineStyle given at construction. Each setter passes the
 * property name, localized caption, current value, new value and an applying lambda to
 * SetUndoHoldProperty, so the style field changes only inside that lambda. Name returns the limit
 * name given to the constructor. ToString returns an empty string.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.BasePrimitives;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using System.ComponentModel;
namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Свойства отображения линий пределов.
	/// </summary>
	[TypeConverter(typeof(ExpandableReadonlyPropertiesConverter))]
	public class LimitStyleProperties: ReducedPrimitive
	{
		#region Internal members

		/// <summary>
		/// Создает новый экземпляр класса <see cref="LimitStyleProperties"/>.
		/// </summary>
		/// <param name="lineStyle">Стиль линии.</param>
		/// <param name="limitName">Название предела.</param>
		internal LimitStyleProperties(LineStyle lineStyle, string limitName)
		{
			// Every getter and every setter lambda goes through this stored style, so it must be
			// present before any property is read or set.
			m_lineStyle = lineStyle;
			m_limitName = limitName;
		}

		#endregion

		#region Public members

		/// <summary>
		/// Переопределение имени для показа в dropdown-меню property-grid.
		/// </summary>
		[Browsable(false)]
		[Transform(false)]
		public override string Name
		{
			get
			{
				// Name has no setter, so the name passed to the constructor stays fixed for the
				// object's lifetime.
				return m_limitName;
			}
		}

		/// <summary>
		/// Цвет линии тренда.
		/// </summary>
		[Transform]
		[SortIndex(1)]
		[LCategory("General")]
		[LDisplayName("Property_LimitViewSettings_LineColor")]
		[LDescription("Description_LimitViewSettings_LineColor")]
		public Color LineColor
		{
			get
			{
				return m_lineStyle.Color;
			}
			set
			{
				// The current color is read through the getter before the call, giving
				// SetUndoHoldProperty both the old and the new value.
				this.SetUndoHoldProperty("LineColor", Strings.Property_LimitViewSettings_LineColor, LineColor, value, newValue => m_lineStyle.Color = newValue);
			}
		}

		/// <summary>
		/// Толщина линии тренда.
		/// </summary>
		[SortIndex(2)]
		[LCategory("General")]
		[Transform]
		[LDisplayName("Property_LimitViewSettings_LineWidth")]
		[LDescription("Description_LimitViewSettings_LineWidth")]
		[Editor(typeof(UILineWidthTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public float LineWidth
		{
			get
			{
				return m_lineStyle.Width;
			}
			set
			{
				// Zero or negative widths are dropped without notice. Setting 0 or -1.5 keeps the
				// current width and skips SetUndoHoldProperty, while 0.5 is passed on.
				if(value <= 0)
				{
					return;
				}
				this.SetUndoHoldProperty("LineWidth", Strings.Property_LimitViewSettings_LineWidth, LineWidth, value, newValue => m_lineStyle.Width = newValue);
			}
		}


		/// <summary>
		/// Стиль штриховки.
		/// </summary>
		[SortIndex(3)]
		[LCategory("General")]
		[Transform]
		[LDisplayName("Property_LimitViewSettings_DashStyle")]
		[LDescription("Description_LimitViewSettings_DashStyle")]
		[TypeConverter(typeof(DashStyleTypeConverter))]
		[Editor(typeof(UIDashStyleTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public DashStyle DashStyle
		{
			get
			{
				return m_lineStyle.DashStyle;
			}
			set
			{
				// Follows the same undo path as LineColor, with only the lambda writing DashStyle
				// into the style.
				this.SetUndoHoldProperty("DashStyle", Strings.Property_LimitViewSettings_DashStyle, DashStyle, value, newValue => m_lineStyle.DashStyle = newValue);
			}
		}

		/// <summary>
		/// Возвращает строку, представляющую текущий объект.
		/// </summary>
		public override string ToString()
		{
			// Always returns an empty string, whatever the style values are.
			return string.Empty;
		}

		#endregion

		#region Private members

		/// <summary>
		/// Стиль линии.
		/// </summary>
		private LineStyle m_lineStyle;

		/// <summary>
		/// Название предела.
		/// </summary>
		private string m_limitName;

		#endregion
	}
}
