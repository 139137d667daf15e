/*
 * Draws a straight line from the shape origin to (Width, Height) with a start cap and an end cap,
 * each having a style and a size. Each cap property setter follows one pattern: changing
 * notification, before-change hook, undo transaction, assignment, after-change hook, changed
 * notification, then commit or rollback. LinePen attaches GDI+ custom caps built by
 * GetCustomLineCap. GetDeltaBounds measures how far those caps reach, so that GetBounds and the
 * manipulator's bound rectangle can grow to include them. State persists two ways: as named values
 * through SerializationInfo, and through a custom serializer as a version number followed by four
 * Int32 values after the base data.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.UndoCommands;
using Res = Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
	[Serializable]
	public class StrightLine : Figure, IStrightLineProperty
	{
		#region Property Generation Results 
		/// <summary>
		/// Cap sizes start at Middle, as their DefaultValue attributes declare; the cap styles keep
		/// the enum's zero value.
		/// </summary>
		private Ralvatix.GraphicEngine.Primitives.CapStyle	m_BeginCap;
		private Ralvatix.GraphicEngine.Primitives.CapStyle	m_EndCap;
		private Ralvatix.GraphicEngine.Primitives.CapSize	m_BeginCapSize = CapSize.Middle;
		private Ralvatix.GraphicEngine.Primitives.CapSize	m_EndCapSize = CapSize.Middle;
		#endregion

		#region Constructors
		/// <summary>
		/// Names the figure from resources, turns on NullSizes and limits hit testing to the
		/// outline.
		/// </summary>
		public StrightLine(): base()
		{
			m_sName		= Res.Strings.StrightLine;			
			NullSizes = true;
			HitTestMode = HitTestModes.OutlineOnly;
		}

    #region [.ISerialize.]

		/// <summary>
		/// Reads the four cap values under the same names that GetObjectData writes, after the base
		/// constructor has restored the base state.
		/// </summary>
		protected StrightLine(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
			m_BeginCap = (Ralvatix.GraphicEngine.Primitives.CapStyle)info.GetValue("BeginCap", typeof(Ralvatix.GraphicEngine.Primitives.CapStyle));
			m_EndCap = (Ralvatix.GraphicEngine.Primitives.CapStyle)info.GetValue("EndCap", typeof(Ralvatix.GraphicEngine.Primitives.CapStyle));
			m_BeginCapSize = (Ralvatix.GraphicEngine.Primitives.CapSize)info.GetValue("BeginCapSize", typeof(Ralvatix.GraphicEngine.Primitives.CapSize));
			m_EndCapSize= (Ralvatix.GraphicEngine.Primitives.CapSize)info.GetValue("EndCapSize", typeof(Ralvatix.GraphicEngine.Primitives.CapSize));
		}

    /// <summary>
    /// Builds the line from the custom stream, then calls OnDeserialization with no sender before
    /// returning it.
    /// </summary>
    public static object Create(ICustomDeserializer deserializer)
    {
      StrightLine sl = new StrightLine(deserializer);
      sl.OnDeserialization(null);
      return sl;
    }

    protected StrightLine(ICustomDeserializer deserializer) : base(deserializer)
		{
      // Reads the version that Serialize writes after the base data. Only version 1 is known; any
      // other value throws NotImplementedException.
      int Version = deserializer.ReadInt32();
      if ( Version == 1 )
      {
        // Values are read in Serialize's order: begin cap, end cap, begin size, end size.
        m_BeginCap = (CapStyle) deserializer.ReadInt32();
        m_EndCap = (CapStyle) deserializer.ReadInt32();
        m_BeginCapSize = (CapSize) deserializer.ReadInt32();
        m_EndCapSize = (CapSize) deserializer.ReadInt32();
      }
      else
        throw new NotImplementedException( 
          string.Format( "Ralvatix.GraphicEngine.Primitives.StrightLine: Unknown serialize version \"{0}\"", Version));
		}

    #endregion [.ISerialize.]

		#endregion

		[Browsable(false)]
		public override Pen LinePen
		{
			get
			{
				// Starts from the base pen and sets each end: None gives a flat cap, and any other
				// style gets a custom cap built by GetCustomLineCap from the style and size.
				Pen	drawPen = base.LinePen;

				if (m_BeginCap == CapStyle.None)
                    drawPen.StartCap = LineCap.Flat;
				else
                    drawPen.CustomStartCap = GetCustomLineCap(BeginCap, BeginCapSize);

				if (m_EndCap == CapStyle.None)
                    drawPen.EndCap = LineCap.Flat;
				else
					drawPen.CustomEndCap = GetCustomLineCap(EndCap, EndCapSize);

				return drawPen;
			}
		}

		[ LCategory("StrightLine")]
		[ LDescription("Description_StrightLine_BeginCap")]
		[ LDisplayName("Property_StrightLine_BeginCap")]
		[ SortIndex(50)]
		[ Transform]
		[ DefaultValue(Ralvatix.GraphicEngine.Primitives.CapStyle.None)]
		public Ralvatix.GraphicEngine.Primitives.CapStyle BeginCap
		{
			get { return m_BeginCap; }
			set 
			{
				// Setting the current value returns before any notification or undo record.
				if (value == m_BeginCap)
					return;

				OnPrimitiveChanging();
				PropertyBeforeChange("BeginCap");

				// When undo is available, the command records the property name and the old value,
				// because BeginCap is read here before the assignment.
				object undoTransaction = null;
				if (CanUndo())
				{
					string undoName = string.Format(Res.Strings.UndoCommand_Primitive_Property, 
                        Res.Strings.Property_StrightLine_BeginCap);
					SimplePrimitiveUndoCommand undoCommand = new SimplePrimitiveUndoCommand(	undoName, this, 
						"BeginCap", BeginCap);
					undoTransaction = UndoPolicy.BeginTransaction(undoCommand);
				}
				
				// On failure the transaction is rolled back and the exception rethrown. The
				// finally block raises OnPrimitiveChanged either way, so the changed notification
				// follows the changing one even when the assignment or PropertyAfterChange fails.
				// The commit is reached only after success.
				try
				{
					m_BeginCap = (Ralvatix.GraphicEngine.Primitives.CapStyle)value;
					PropertyAfterChange("BeginCap");
				}
				catch (Exception)
				{
					if (CanUndo())
						UndoPolicy.RollbackTransaction(undoTransaction);
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

				if (CanUndo())
					UndoPolicy.CommitTransaction(undoTransaction);
			}
		}

		[ LCategory("StrightLine")]
		[ LDescription("Description_StrightLine_BeginCapSize")]
		[ LDisplayName("Property_StrightLine_BeginCapSize")]
		[ SortIndex(51)]
		[ Transform]
		[ DefaultValue(Ralvatix.GraphicEngine.Primitives.CapSize.Middle)]
		public Ralvatix.GraphicEngine.Primitives.CapSize BeginCapSize
		{
			get { return m_BeginCapSize; }
			set 
			{
				// Same sequence as BeginCap: skip an equal value, notify, record the old size in
				// an undo transaction, assign, then roll back or commit.
				if (value == m_BeginCapSize)
					return;

				OnPrimitiveChanging();
				PropertyBeforeChange("BeginCapSize");

				object undoTransaction = null;
				if (CanUndo())
				{
					string undoName = string.Format(Res.Strings.UndoCommand_Primitive_Property, 
                        Res.Strings.Property_StrightLine_BeginCapSize);
					SimplePrimitiveUndoCommand undoCommand = new SimplePrimitiveUndoCommand(	undoName, this, 
						"BeginCapSize", BeginCapSize);
					undoTransaction = UndoPolicy.BeginTransaction(undoCommand);
				}
				
				try
				{
					m_BeginCapSize = (Ralvatix.GraphicEngine.Primitives.CapSize)value;					
					PropertyAfterChange("BeginCapSize");
				}
				catch (Exception)
				{
					if (CanUndo())
						UndoPolicy.RollbackTransaction(undoTransaction);
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

				if (CanUndo())
					UndoPolicy.CommitTransaction(undoTransaction);
			}
		}

		[ LCategory("StrightLine")]
		[ LDescription("Description_StrightLine_EndCap")]
		[ LDisplayName("Property_StrightLine_EndCap")]
		[ SortIndex(52)]
		[ Transform]
		[ DefaultValue(Ralvatix.GraphicEngine.Primitives.CapStyle.None)]
		public Ralvatix.GraphicEngine.Primitives.CapStyle EndCap
		{
			get { return m_EndCap; }
			set 
			{
				// Same pattern as BeginCap, for the end cap style.
				if (value == EndCap)
					return;

				OnPrimitiveChanging();
				PropertyBeforeChange("EndCap");

				object undoTransaction = null;
				if (CanUndo())
				{
					string undoName = string.Format(Res.Strings.UndoCommand_Primitive_Property, 
                        Res.Strings.Property_StrightLine_EndCap);
					SimplePrimitiveUndoCommand undoCommand = new SimplePrimitiveUndoCommand(	undoName, this, 
						"EndCap", EndCap);
					undoTransaction = UndoPolicy.BeginTransaction(undoCommand);
				}
				
				try
				{
					m_EndCap = (Ralvatix.GraphicEngine.Primitives.CapStyle)value;					
					PropertyAfterChange("EndCap");
				}
				catch (Exception)
				{
					if (CanUndo())
						UndoPolicy.RollbackTransaction(undoTransaction);
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

				if (CanUndo())
					UndoPolicy.CommitTransaction(undoTransaction);
			}
		}
		
		[ LCategory("StrightLine")]
		[ LDescription("Description_StrightLine_EndCapSize")]
		[ LDisplayName("Property_StrightLine_EndCapSize")]
		[ SortIndex(53)]
		[ Transform]
		[ DefaultValue(Ralvatix.GraphicEngine.Primitives.CapSize.Middle)]
		public Ralvatix.GraphicEngine.Primitives.CapSize EndCapSize
		{
			get { return m_EndCapSize; }
			set 
			{
				// Same pattern as BeginCap, for the end cap size.
				if (value == EndCapSize)
					return;

				OnPrimitiveChanging();
				PropertyBeforeChange("EndCapSize");

				object undoTransaction = null;
				if (CanUndo())
				{
					string undoName = string.Format(Res.Strings.UndoCommand_Primitive_Property, 
                        Res.Strings.Property_StrightLine_EndCapSize);
					SimplePrimitiveUndoCommand undoCommand = new SimplePrimitiveUndoCommand(	undoName, this, 
						"EndCapSize", EndCapSize);
					undoTransaction = UndoPolicy.BeginTransaction(undoCommand);
				}
				
				try
				{
					m_EndCapSize = (Ralvatix.GraphicEngine.Primitives.CapSize)value;
					PropertyAfterChange("EndCapSize");
				}
				catch (Exception)
				{
					if (CanUndo())
						UndoPolicy.RollbackTransaction(undoTransaction);
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

				if (CanUndo())
					UndoPolicy.CommitTransaction(undoTransaction);
			}
		}
						
		/// <summary>
		/// Property sets that are not figure properties go to the base. Otherwise the shape path is
		/// cleared and given one segment from (0, 0) to (Width, Height), so negative sizes point
		/// the line into other quadrants.
		/// </summary>
		public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
		{
			IFigureProperty figProp = primitiveProperty as IFigureProperty;
			if (figProp == null)
			{
				base.GenerateFigure (primitiveProperty);
				return;
			}

			figProp.Shape.Reset();
			// Add a line
			figProp.Shape.AddLine( 0, 0, figProp.Width, figProp.Height);
		}

        /// <summary>
        /// Computes how far the bounds must grow on each axis so the caps fit. Each margin starts
        /// at the line width. An arrow or round cap raises the required box to its scaled size and
        /// the margin to line width times WidthScale. When the diagonal of the largest box is
        /// longer than a source side, half the excess is added to that side's margin.
        /// </summary>
        internal void GetDeltaBounds(RectangleF source, out float dx, out float dy)
        {
			float	fBegin = LineWidth;
			float	fXSum = fBegin;
			float	fYSum = fBegin;

			float	reqWidth = 0;
			float	reqHeight = 0;
			switch(BeginCap)
			{
				case CapStyle.Arrow:
				case CapStyle.HollowArrow:
				{
					// Only an AdjustableArrowCap exposes Width and Height, so the type check
					// guards the cast; otherwise the margins stay at the line width.
					if (LinePen.CustomStartCap is AdjustableArrowCap)
					{
						AdjustableArrowCap arrCap = (AdjustableArrowCap)LinePen.CustomStartCap;
						reqWidth = fBegin * arrCap.Width * arrCap.WidthScale;
						reqHeight = fBegin * arrCap.Height * arrCap.WidthScale;
						fXSum = fYSum = fBegin * arrCap.WidthScale;
					}
					break;
				}
				case CapStyle.Round:
				case CapStyle.HollowRound:
				{
					CustomLineCap cap = LinePen.CustomStartCap;
					reqWidth = reqHeight = fBegin *cap.BaseInset * cap.WidthScale;;
					fXSum = fYSum = fBegin * cap.WidthScale;
					break;
				}
			}

			// The begin cap's box is merged with the source size before the end cap is measured,
			// and each margin keeps the larger of the two caps.
			float	width = Math.Max(reqWidth, source.Width);
			float	height = Math.Max(reqHeight, source.Height);
			

			reqWidth = reqHeight = 0;
			switch(EndCap)
			{
				case CapStyle.Arrow:
				case CapStyle.HollowArrow:
				{
					if (LinePen.CustomEndCap is AdjustableArrowCap)
					{
						AdjustableArrowCap arrCap = (AdjustableArrowCap)LinePen.CustomEndCap;
						float	wScale = fBegin * arrCap.WidthScale;
						reqWidth = wScale *arrCap.Width;
						reqHeight = wScale * arrCap.Height;
						fYSum = Math.Max(wScale, fYSum);
						fXSum = Math.Max(wScale, fXSum);
					}
					break;
				}
				case CapStyle.Round:
				case CapStyle.HollowRound:
				{
					CustomLineCap cap = LinePen.CustomEndCap;
					float	wScale = fBegin * cap.WidthScale;
					reqHeight = reqWidth = wScale * cap.BaseInset;
					fXSum = Math.Max(wScale, fXSum);
					fYSum = Math.Max(wScale, fYSum);
					break;
				}
			}

			width = Math.Max(reqWidth, width); 
			height = Math.Max(reqHeight, height);

			// Example: source 100 by 0, line width 2, no begin cap, and an arrow end cap of 6 by 6
			// with WidthScale 2. The box is 100 by 24 and its diagonal about 102.84, so dx ≈ 4 +
			// 1.42 = 5.42 and dy ≈ 4 + 51.42 = 55.42.
			float	maxCapSize = (float)Math.Sqrt(height * height + width * width);
			dx = fXSum + (maxCapSize > source.Width ? (maxCapSize - source.Width) / 2.0F : 0);
			dy = fYSum + (maxCapSize > source.Height ? (maxCapSize - source.Height) / 2.0F : 0);
		}

		public override RectangleF GetBounds(bool isOutlined, bool allLevels)
		{
			RectangleF rcRetval = base.GetBounds(isOutlined, allLevels);

            float   delta_X=0F,
                    delta_Y=0F;

            GetDeltaBounds(rcRetval, out delta_X, out delta_Y);
			// Inflate grows the rectangle by the deltas on both sides of each axis, so there is
			// room for a cap at either end.
			rcRetval.Inflate(delta_X, delta_Y);
			return rcRetval;
		}
		
		protected override Ralvatix.GraphicEngine.Manipulator CreateManipulator()
		{
			return new StrightLineManipulator(this);
		}

		public override string ToString()
		{
			return Res.Strings.StrightLine;
		}

        [Browsable(false)]
		public override System.Drawing.Icon Icon
		{
			get
			{
				// Loads the embedded icon on every read. A missing resource gives null instead of
				// an exception, and the stream is disposed once the Icon is built.
				using (System.IO.Stream str = System.Reflection.Assembly.GetExecutingAssembly().
					GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveStrightLine.ico"))
					return str != null ? new System.Drawing.Icon(str) : null;
			}
		}

		#region ISerialize members
		/// <summary>
		/// Stores the cap values under the names the protected constructor reads, then lets the
		/// base add its own.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue("BeginCap", BeginCap);
            info.AddValue("EndCap", EndCap);
            info.AddValue("BeginCapSize", BeginCapSize);
            info.AddValue("EndCapSize", EndCapSize);

            base.GetObjectData(info, context);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
            // Base data comes first, then version 1 and the four caps as Int32; the deserializing
            // constructor reads them back in this order.
            base.Serialize(serializer);

			serializer.Write(1);

			serializer.Write((Int32)BeginCap);
			serializer.Write((Int32)EndCap);
			serializer.Write((Int32)BeginCapSize);
			serializer.Write((Int32)EndCapSize);
		}
		#endregion

		private CustomLineCap GetCustomLineCap(Ralvatix.GraphicEngine.Primitives.CapStyle cap, Ralvatix.GraphicEngine.Primitives.CapSize size)
		{
			// Enum.Format with "d" gives the enum's numeric value, which is used as the size
			// multiplier.
			int		sizeValue = Convert.ToInt32(Enum.Format(typeof(Ralvatix.GraphicEngine.Primitives.CapSize), size, "d"));
			
			// Filled 6 by 6 arrow, scaled by the size value through WidthScale.
			if (cap == CapStyle.Arrow)
			{
				AdjustableArrowCap	cArrow = new AdjustableArrowCap(6, 6, false);
				cArrow.WidthScale = sizeValue;
				return cArrow;
			}

			if (cap == CapStyle.HollowArrow)
			{
				float	fSize = 6;
				// Hollow arrows shrink to 4 by 4 at Middle size; other sizes keep 6.
				if (size == CapSize.Middle)
					fSize /= 1.5f;

				AdjustableArrowCap	cArrow = new AdjustableArrowCap(fSize, fSize, true);
				cArrow.WidthScale = sizeValue;
				return cArrow;
			}

            // The circle's diameter is 5 times the size value plus twice the line width. The path
            // centres it across the line, with its y range running from minus one diameter to
            // zero. Coordinates are divided by the line width, floored at 1, because GDI+ scales
            // custom cap paths by pen width. Example: size value 2 and line width 3 give diameter
            // 16 and offsets -8 and -16, scaled to 5.33, -2.67 and -5.33.
            if (cap == CapStyle.Round || cap == CapStyle.HollowRound)
            {
                float   fLineWidth = LineWidth, 
                        fDiam = 5f * sizeValue,
                        fDiam1 = fDiam + 2f * fLineWidth,
                        fDisp = -fDiam1 / 2f,
                        fDisp1 = -fDiam1;

                fDiam1 /= Math.Max(fLineWidth, 1f);
                fDisp /= Math.Max(fLineWidth, 1f);
                fDisp1 /= Math.Max(fLineWidth, 1f);

                CustomLineCap   rlineCap = null;
	            using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
                {
                    bool    isFilled = cap == CapStyle.Round;
                    int     divderde = !isFilled && fLineWidth <= 1f ? 2 : 1;
                    path.AddEllipse(fDisp / divderde, fDisp1 / divderde, fDiam1 / divderde, fDiam1 / divderde);

                    rlineCap = new System.Drawing.Drawing2D.CustomLineCap(
                    (isFilled ? path : null), (isFilled ? null : path), LineCap.Flat, fDiam1);
                    return rlineCap;
                }
            }

            // Any other style, None included, returns null.
            return null;
        }
	}
}
