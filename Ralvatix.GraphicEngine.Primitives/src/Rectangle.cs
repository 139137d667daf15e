/*
 * Draws a rectangle primitive whose shape is the normalized Width x Height box. Its fill can cover
 * only part of that box: m_rtFill is sized by the fill percentages and pinned to a side by the
 * fill orientation. It is recomputed on deserialization, on shape generation and when
 * FillDirectionInfo changes. Custom serialization adds only a version tag after the base data.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.CustomSerialize;
namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Rectangle primitive.
	/// </summary>
	[Serializable()]
	public class Rectangle: ClosedFigure
	{
		public Rectangle()
			:base()
		{
			m_sName = this.ToString();
			// Every constructor sets this flag, so it holds however the object was created.
			m_isUseCustomFillDraw = true;
		}


		/// <summary>
		/// Constructor for Deserialization.
		/// </summary>
		protected Rectangle(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_isUseCustomFillDraw = true;
		}

        static public object Create(ICustomDeserializer deserilaizer)
        {
            // Running OnDeserialization here also rebuilds the fill rectangle.
            Rectangle r = new Rectangle(deserilaizer);
            ((Primitive)r).OnDeserialization(null);

            return r;
        }

        protected Rectangle(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            int nSerializeVersion = deserializer.ReadInt32();
            // Version 1 carries no rectangle-specific data, only the tag.
            if (nSerializeVersion == 0x00000001)
            {
                m_isUseCustomFillDraw = true;

            }
            else
            {
                throw new NotImplementedException(string.Format("Ralvatix.GraphicEngine.Primitives.Rectangle: Unknown serialize version \"{0}\"",
                    nSerializeVersion));
            }
        }
    
        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            // Neither deserialization constructor restores m_rtFill, so it is rebuilt from the
            // loaded size and fill settings.
            UpdateFillRectangle();
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(0x00000001);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }

        protected override void OnDraw(Graphics g, Region rg)
		{
			// Normalizing turns a negative-width or negative-height fill area into an equivalent
			// positive one before painting.
			m_rtFill = Helpers.NormalizeRect(m_rtFill);
			// Draw fill
			if (FillBrush != null && FillBrush.BrushXType != Tools.Colors.BrushXTypes.None && m_isFilling)
			{
				// The brush spans the whole Width x Height box, so a gradient keeps its full
				// extent while only the m_rtFill part is painted.
				using(Brush oBrush = DrawingFillBrush.GetBrush(new RectangleF(0f, 0f, Width, Height)))
				{
					g.FillRectangle(oBrush, m_rtFill);
				}
			}
			// Base drawing runs after the fill, on top of it.
			base.OnDraw(g, rg);
		}

		/// <summary>
		/// Generate shape of figure.
		/// </summary>
		/// <param name="primitiveProperty"></param>
		public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
		{
			IFigureProperty fig = primitiveProperty as IFigureProperty;
			if(fig == null)
			{
				base.GenerateFigure(primitiveProperty);
				return;
			}

			// Rectangle shape
			RectangleF rt = new RectangleF(0, 0, primitiveProperty.Width, primitiveProperty.Height);
			rt = Helpers.NormalizeRect(rt);

			// Refreshing the fill here lets size changes carry into the partial fill.
			UpdateFillRectangle();

            fig.Shape.Reset();
			fig.Shape.AddRectangle(rt);
			fig.Shape.CloseFigure();
		}

		public override string ToString()
		{
			return Strings.Rectangle;
		}

		/// <summary>
		/// Get associated icon for object.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override Icon Icon
		{
			get
			{
				// The icon is loaded from an embedded resource stream, which is disposed once the
				// Icon is built.
				using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveRectangle.ico"))
					return new Icon(stream);
			}
		}

		/// <summary>
		/// Override if it is nessesary to run some code after the selected property is changed.
		/// </summary>
		protected override void OnPropertyChanged(string PropertyName)
		{
			// Only fill-direction changes need the fill area rebuilt here; size changes reach it
			// through GenerateFigure.
			if (PropertyName == "FillDirectionInfo")
			{
				UpdateFillRectangle();
			}

			base.OnPropertyChanged(PropertyName);
		}

		/// <summary>
		/// Example: with Width 100 and the percentage scaling the width to 30, a Left orientation
		/// keeps 0..30, and any other orientation shifts it by 70 to 70..100.
		/// </summary>
		private void UpdateFillRectangle()
		{
			m_rtFill = new RectangleF(0f, 0f, Width, Height);
			// A negative width flips which branch applies, so after normalizing in OnDraw the fill
			// still sits on the chosen screen side.
			if (m_fillDirectionInfo.FillOrientationX == FillOrientationX.Left && Width > 0f ||
				m_fillDirectionInfo.FillOrientationX != FillOrientationX.Left && Width < 0f)
			{
				m_rtFill.Width *= m_fillDirectionInfo.FillPercentX / 100;
			}
			else
			{
				float wOld;
				wOld = m_rtFill.Width;
				m_rtFill.Width *= m_fillDirectionInfo.FillPercentX / 100;
				m_rtFill.Offset(wOld - m_rtFill.Width, 0);
			}

			// The vertical axis follows the same rule, with Top in place of Left.
			if (m_fillDirectionInfo.FillOrientationY == FillOrientationY.Top && Height > 0f ||
				m_fillDirectionInfo.FillOrientationY != FillOrientationY.Top && Height < 0f)
			{
				m_rtFill.Height *= m_fillDirectionInfo.FillPercentY / 100;
			}
			else
			{
				float hOld;
				hOld = m_rtFill.Height;
				m_rtFill.Height *= m_fillDirectionInfo.FillPercentY / 100;
				m_rtFill.Offset(0, hOld - m_rtFill.Height);
			}
		}

		/// <summary>
		/// Rectangle part filled with fill brush.
		/// </summary>
		private RectangleF m_rtFill = RectangleF.Empty;
	}

}
