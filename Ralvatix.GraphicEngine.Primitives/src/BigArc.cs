using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Reflection;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.UndoCommands;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Represents big arc object
	/// </summary>
	[Serializable]
	public class BigArc : ClosedFigure, IBigArcProperty, IClosedFigureProperty, IFigureProperty, IRotablePrimitiveProperty, IPrimitiveProperty
	{
		#region Variables
		/// <summary>
		/// m_fStartAngle
		/// </summary>
		protected float m_fStartAngle;

		/// <summary>
		/// m_fEndAngle
		/// </summary>
		protected float m_fEndAngle;

		/// <summary>
		/// Width of arc ( along X axis )
		/// </summary>
		protected float m_fArcWidthX;

		/// <summary>
		/// Width of arc ( along Y axis )
		/// </summary>
		protected float m_fArcWidthY;
		#endregion Variables

		/// <summary>
		/// Constructor
		/// </summary>
		public BigArc()
			: base()
		{
			// ToString returns the localized type name, so a new arc is named after its type.
			m_sName = ToString();

			m_fStartAngle = 0;
			// The defaults match the DefaultValue attributes on the properties, so the property
			// grid shows them as unchanged.
			m_fEndAngle = -57;
			m_fArcWidthX = 10;
			m_fArcWidthY = 10;
		}

		#region Serialize
		#region .Net serialization
		/// <summary>
		/// Serialization constructor
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Serialization context</param>
		protected BigArc(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// These key names must stay in step with GetObjectData.
			m_fStartAngle = info.GetSingle("BeginAngle");
			m_fEndAngle = info.GetSingle("EndAngle");
			m_fArcWidthX = info.GetSingle("ArcWidthX");
			m_fArcWidthY = info.GetSingle("ArcWidthY");
		}

		#endregion .Net serialization

		#region Custom serialization
		/// <summary>
		/// Deserialization creator.
		/// It is recommend using this method for calling "deserialize." constructor!
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		/// <returns>New BigArc object</returns>
		public static object Create(ICustomDeserializer deserializer)
		{
			BigArc obj = new BigArc(deserializer);
			// The custom path calls OnDeserialization itself, which the .NET formatter would
			// otherwise do.
			obj.OnDeserialization(null);
			return obj;
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		protected BigArc(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Field order must match Serialize: version, begin, end, width X, width Y, read after
			// the base fields.
			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				m_fStartAngle = deserializer.ReadSingle();
				m_fEndAngle = deserializer.ReadSingle();
				m_fArcWidthX = deserializer.ReadSingle();
				m_fArcWidthY = deserializer.ReadSingle();
				return;
			}
			throw new NotImplementedException(string.Format("Ralvatix.GraphicEngine.Primitives.BigArc: Unknown serialize version \"{0}\"", version));
		}
		#endregion Custom serialization
		#endregion Serialize

		#region Properties
		/// <summary>
		/// Primitive start angle
		/// </summary>
		[LCategory("PrimitiveBigArc")]
		[LDescription("Description_BigArc_BeginAngle")]
		[LDisplayName("Property_BigArc_BeginAngle")]
		[TypeConverter(typeof(FloatTypeConverter))]
		[SortIndex(52)]
		[Transform]
		[DefaultValue(0f)]
		public virtual float BeginAngle
		{
			get { return m_fStartAngle; }
			set
			{
				if (value != m_fStartAngle)
				{
					this.OnPrimitiveChanging();
					PropertyBeforeChange("BeginAngle");
					object transaction = null;
					if (CanUndo())
					{
						string sUndoCommandName = string.Format(Resources.Strings.UndoCommand_Primitive_Property, Resources.Strings.Property_BigArc_BeginAngle);
						UndoCommand oUndoCommand = new SimplePrimitiveUndoCommand(sUndoCommandName, this, "BeginAngle", BeginAngle);
						transaction = UndoPolicy.BeginTransaction(oUndoCommand);
					}
					try
					{
						//Clear the value
						float fClearValue = value - (float)Math.Floor(value / 360.0) * 360;
						// Math.Floor leaves a value in [0, 360), so only results above 180 get
						// shifted down, and exactly 180 is kept.
						if (Math.Abs(fClearValue) > 180)
							fClearValue = fClearValue - 360;

						//Set the new value
						m_fStartAngle = fClearValue;

						//Generate new figure if need
						if (!this.IsLockUpdate)
							GenerateFigure(this);

						PropertyAfterChange("BeginAngle");
					}
					catch (Exception)
					{
						// Rolls back only the undo transaction; the field may already hold the new
						// value when GenerateFigure throws.
						if (CanUndo())
							UndoPolicy.RollbackTransaction(transaction);
						throw;
					}
					finally
					{
						this.OnPrimitiveChanged();
					}
					// The commit runs only when no exception escaped, after OnPrimitiveChanged has
					// fired in the finally block.
					if (CanUndo())
						UndoPolicy.CommitTransaction(transaction);
				}
			}
		}

		/// <summary>
		/// Primitive end angle
		/// </summary>
		[LCategory("PrimitiveBigArc")]
		[LDescription("Description_BigArc_EndAngle")]
		[LDisplayName("Property_BigArc_EndAngle")]
		[TypeConverter(typeof(FloatTypeConverter))]
		[SortIndex(53)]
		[Transform]
		[DefaultValue(-57f)]
		public virtual float EndAngle
		{
			get { return m_fEndAngle; }
			set
			{
				if (value != m_fEndAngle)
				{
					this.OnPrimitiveChanging();
					PropertyBeforeChange("EndAngle");
					object transaction = null;
					if (CanUndo())
					{
						string sUndoCommandName = string.Format(Resources.Strings.UndoCommand_Primitive_Property, Resources.Strings.Property_BigArc_EndAngle);
						UndoCommand oUndoCommand = new SimplePrimitiveUndoCommand(sUndoCommandName, this, "EndAngle", EndAngle);
						transaction = UndoPolicy.BeginTransaction(oUndoCommand);
					}
					try
					{
						//Clear the value
						float fClearValue = value - (float)Math.Floor(value / 360.0) * 360;
						if (Math.Abs(fClearValue) > 180)
							fClearValue = fClearValue - 360;

						//Set the new value
						m_fEndAngle = fClearValue;

						//Generate new figure if need
						if (!this.IsLockUpdate)
							GenerateFigure(this);

						PropertyAfterChange("EndAngle");
					}
					catch (Exception)
					{
						if (CanUndo())
							UndoPolicy.RollbackTransaction(transaction);
						throw;
					}
					finally
					{
						this.OnPrimitiveChanged();
					}
					if (CanUndo())
						UndoPolicy.CommitTransaction(transaction);
				}
			}
		}

		/// <summary>
		/// Width of arc ( along x axis )
		/// </summary>
		[LCategory("PrimitiveBigArc")]
		[LDescription("Description_BigArc_ArcWidthX")]
		[LDisplayName("Property_BigArc_ArcWidthX")]
		[TypeConverter(typeof(FloatTypeConverter))]
		[SortIndex(50)]
		[Transform]
		[DefaultValue(10f)]
		public virtual float ArcWidthX
		{
			get { return m_fArcWidthX; }
			set
			{
				if (value != m_fArcWidthX)
				{
					// Negative widths are rejected before the undo transaction opens, so nothing
					// needs rolling back.
					if (value < 0)
					{
						throw new Exception(Resources.Strings.Error_Value_Must_Be_Positive);
					}

					OnPrimitiveChanging();
					PropertyBeforeChange("ArcWidthX");
					object transaction = null;
					if (CanUndo())
					{
						string sUndoCommandName = string.Format(Resources.Strings.UndoCommand_Primitive_Property, Resources.Strings.Property_BigArc_ArcWidthX);
						UndoCommand oUndoCommand = new SimplePrimitiveUndoCommand(sUndoCommandName, this, "ArcWidthX", ArcWidthX);
						transaction = UndoPolicy.BeginTransaction(oUndoCommand);
					}
					try
					{
						// The band along X is clamped to half the current width so the inner
						// ellipse cannot be inflated past its center; the clamped value is what
						// gets stored, not the one passed in.
						if (value > Math.Abs(Width / 2.0))
							value = (float)Math.Abs(Width / 2.0);

						m_fArcWidthX = value;

						// Generate new figure if need
						if (!this.IsLockUpdate)
							GenerateFigure(this);

						PropertyAfterChange("ArcWidthX");
					}
					catch (Exception)
					{
						if (CanUndo())
							UndoPolicy.RollbackTransaction(transaction);
						throw;
					}
					finally
					{
						this.OnPrimitiveChanged();
					}
					if (CanUndo())
						UndoPolicy.CommitTransaction(transaction);
				}
			}
		}

		/// <summary>
		/// Width of arc ( along Y axis )
		/// </summary>
		[LCategory("PrimitiveBigArc")]
		[LDescription("Description_BigArc_ArcWidthY")]
		[LDisplayName("Property_BigArc_ArcWidthY")]
		[TypeConverter(typeof(FloatTypeConverter))]
		[SortIndex(51)]
		[Transform]
		[DefaultValue(10f)]
		public virtual float ArcWidthY
		{
			get { return m_fArcWidthY; }
			set
			{
				if (value != m_fArcWidthY)
				{
					if (value < 0)
					{
						throw new Exception(Resources.Strings.Error_Value_Must_Be_Positive);
					}

					OnPrimitiveChanging();
					PropertyBeforeChange("ArcWidthY");
					object transaction = null;
					if (CanUndo())
					{
						string sUndoCommandName = string.Format(Resources.Strings.UndoCommand_Primitive_Property, Resources.Strings.Property_BigArc_ArcWidthY);
						UndoCommand oUndoCommand = new SimplePrimitiveUndoCommand(sUndoCommandName, this, "ArcWidthY", ArcWidthY);
						transaction = UndoPolicy.BeginTransaction(oUndoCommand);
					}
					try
					{
						// Height / 2 is float division here, unlike the double division used for
						// ArcWidthX; the clamp rule is the same.
						if (value > Math.Abs(Height / 2))
							value = Math.Abs(Height / 2);

						m_fArcWidthY = value;

						// Generate new figure if need
						if (!this.IsLockUpdate)
							GenerateFigure(this);

						PropertyAfterChange("ArcWidthY");
					}
					catch (Exception)
					{
						if (CanUndo())
							UndoPolicy.RollbackTransaction(transaction);
						throw;
					}
					finally
					{
						this.OnPrimitiveChanged();
					}
					if (CanUndo())
						UndoPolicy.CommitTransaction(transaction);
				}
			}
		}
		#endregion Properties

		/// <summary>
		/// Get serialize data.
		/// Implements in base classes.
		/// </summary>
		/// <param name="info">Serialize info object</param>
		/// <param name="context">Serialize context</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("BeginAngle", BeginAngle);
			info.AddValue("EndAngle", EndAngle);
			info.AddValue("ArcWidthX", ArcWidthX);
			info.AddValue("ArcWidthY", ArcWidthY);
			base.GetObjectData(info, context);
		}

		#region Serialize
		/// <summary>
		/// CustomSerialize is implemented in every primitive class for faster serialization of primitive
		/// </summary>
		/// <param name="serializer">Serializer</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// The version number is written after the base data and must match the check in the
			// deserialization constructor.
			serializer.Write(1);//Version
			serializer.Write(BeginAngle);
			serializer.Write(EndAngle);
			serializer.Write(ArcWidthX);
			serializer.Write(ArcWidthY);
		}

		/// <summary>
		/// Serialize special function.
		/// Used only for serialization from V3.0.
		/// Not implemented in current version!
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		/// <exception cref="NotImplementedException">Not implemented in current version!</exception>
		public override void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotImplementedException();
		}
		#endregion Serialize

		/// <summary>
		/// См. Primitive.CreateManipulator
		/// </summary>
		protected override Manipulator CreateManipulator()
		{
			return new BigArcManipulator(this);
		}

		/// <summary>
		/// Generates geometry figure
		/// </summary>
		/// <param name="primitiveProperty">Properties which are used for generating figure</param>
		public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
		{
			IBigArcProperty oBigArc = primitiveProperty as IBigArcProperty;
			if (oBigArc == null)
			{
				base.GenerateFigure(primitiveProperty);
				return;
			}
			oBigArc.Shape.Reset();
			oBigArc.Shape.StartFigure();

			// Equal angles are drawn as a full ellipse, not as an empty sector.
			if (oBigArc.BeginAngle == oBigArc.EndAngle)
				oBigArc.Shape.AddEllipse(0, 0, Math.Abs(oBigArc.Width), Math.Abs(oBigArc.Height));
			else
			{
				//Calculating arc angles
				float fBeginAngle, fEndAngle;
				// Stored angles are counter-clockwise in (-180, 180], while GDI+ arcs sweep
				// clockwise from the X axis; this maps them to [0, 360). Example: -57 gives 57,
				// and 90 gives 270.
				fEndAngle = oBigArc.EndAngle;
				if (fEndAngle < 0)
					fEndAngle = -fEndAngle;
				else if (fEndAngle != 0)
					fEndAngle = 360 - fEndAngle;//0-360
				fBeginAngle = oBigArc.BeginAngle;
				if (fBeginAngle < 0)
					fBeginAngle = -fBeginAngle;
				else if (fBeginAngle != 0)
					fBeginAngle = 360 - fBeginAngle;//0-360

				float fHipa;
				// The sweep runs clockwise from end to begin. Example: begin 0 and end 57 (stored
				// -57) give a sweep of 360 - 57 = 303.
				if (fEndAngle > fBeginAngle)
					fHipa = 360 - (fEndAngle - fBeginAngle);
				else
					fHipa = fBeginAngle - fEndAngle;

				RectangleF rect = new RectangleF(0, 0, Math.Abs(oBigArc.Width), Math.Abs(oBigArc.Height));
				// The outer arc runs forward and the inner arc runs backward over the same span,
				// so CloseFigure joins them into one ring-sector outline.
				oBigArc.Shape.AddArc(rect, fEndAngle, fHipa);
				rect.Inflate(-oBigArc.ArcWidthX, -oBigArc.ArcWidthY);
				// Inflate can leave a zero or negative size when the band covers the whole box;
				// the minimum of 1 keeps AddArc supplied with a positive rectangle.
				if (rect.Width <= 0)
					rect.Width = 1;
				if (rect.Height <= 0)
					rect.Height = 1;
				oBigArc.Shape.AddArc(rect, fEndAngle + fHipa, -fHipa);

			}
			oBigArc.Shape.CloseFigure();

			// The outline is built with absolute sizes and then mirrored, so negative Width or
			// Height flips the shape instead of producing an invalid rectangle.
			Matrix oResizeMatrix = new Matrix();
			if (oBigArc.Width < 0)
				oResizeMatrix.Scale(-1, 1);
			if (oBigArc.Height < 0)
				oResizeMatrix.Scale(1, -1);
			oBigArc.Shape.Transform(oResizeMatrix);
			oResizeMatrix.Dispose();
		}
		/// <summary>
		/// См. Primitive.OnChangeSizes
		/// </summary>
		protected override void OnChangeSizes(float fOldWidth, float fOldHeight, float fNewWidth, float fNewHeight)
		{
			// Scales the band in proportion to the resize. Example: a width going from 100 to 50
			// turns a band of 10 into 5. An old size of 0 leaves the band as it is.
			if (fOldWidth != 0)
				m_fArcWidthX = Math.Abs(fNewWidth * m_fArcWidthX / fOldWidth);
			if (fOldHeight != 0)
				m_fArcWidthY = Math.Abs(fNewHeight * m_fArcWidthY / fOldHeight);
			base.OnChangeSizes(fOldWidth, fOldHeight, fNewWidth, fNewHeight);
		}

		/// <summary>
		/// See Primitive.ToString
		/// </summary>
		public override string ToString()
		{
			return Resources.Strings.BigArc;
		}

		/// <summary>
		/// Primitive icon
		/// </summary>
		[Browsable(false)]
		public override Icon Icon
		{
			get
			{
				// A new Icon is created on every get, so each caller owns the one it receives.
				using (System.IO.Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveBigArc.ico"))
				{
					return new Icon(iconStream);
				}
			}
		}
	}
}
