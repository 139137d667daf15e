/*
 * Stores a pie slice of an ellipse as begin and end angles in degrees that grow counter-clockwise
 * on screen; the setters keep them in (-180, 180]. Each setter normalizes the value, wraps the
 * change in an undo transaction, and rebuilds the GraphicsPath through GenerateFigure unless
 * updates are locked. GenerateFigure converts the angles to the clockwise degrees GDI+ expects,
 * draws the pie inside the absolute width and height, and then mirrors it for negative sizes. The
 * angles are persisted through ISerializable and through a versioned custom serializer, and
 * SectorManipulator edits them by dragging.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.UndoCommands;


namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// Summary description for Sector.
    /// </summary>
    [Serializable()]
    public class Sector : ClosedFigure, ISectorProperty
    {
        /// <exclude/>
        protected float m_fStartAngle;
        /// <exclude/>
        protected float m_fEndAngle = -57;


        /// <summary>
        /// Default constructor.
        /// </summary>
        public Sector()
        {
            // The initial name is the display string from ToString.
            m_sName = ToString();
        }

        #region Serialize/Deserialize functions

        /// <exclude/>
        protected Sector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must match the ones written in GetObjectData.
            m_fStartAngle = info.GetSingle("BeginAngle");
            m_fEndAngle = info.GetSingle("EndAngle");
        }

        /// <summary>
        /// New factory function. Deserializes an object and then performs the OnDeserialization event on it.
        /// <seealso cref="Primitive.OnDeserialization"/>
        /// </summary>
        /// <param name="deserializer">Deserializer object.</param>
        /// <returns>A new Sector object.</returns>
        public new static object Create(ICustomDeserializer deserializer)
        {
            // The object is finished with OnDeserialization before it is returned, and null is
            // passed because this path has no sender.
            var primitive = new Sector(deserializer);
            primitive.OnDeserialization(null);
            return primitive;
        }

        /// <exclude/>
        protected Sector(ICustomDeserializer deserializer): base(deserializer)
        {
            // The base constructor has already read its own data. Next come a version number and
            // then the begin and end angles, in the order Serialize writes them; any version other
            // than 1 throws.
            var serializeVersion = deserializer.ReadInt32();
            switch (serializeVersion)
            {
                case 1:
                    // serialize version = 1
                    m_fStartAngle = deserializer.ReadSingle();
                    m_fEndAngle = deserializer.ReadSingle();
                    break;                
                default:
                    throw new NotImplementedException(
                        string.Format("Ralvatix.GraphicEngine.Primitives.Sector: Unknown serialize version \"{0}\"",
                        serializeVersion));
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a starting angle in degree. In the interval [-180, 180].
        /// </summary>
        [LCategory("Location"),
        LDescription("Description_Sector_BeginAngle"),
        LDisplayName("Property_Sector_BeginAngle"),
        TypeConverter(typeof(FloatTypeConverter)),
        SortIndex(50),
        Transform(),
        DefaultValue(0f)]
        public virtual float BeginAngle
        {
            get
            {
                return m_fStartAngle;
            }

            set
            {
                // The raw input is compared with the stored normalized value, so an equivalent
                // value such as 360 while 0 is stored still runs the whole path.
                if (value == m_fStartAngle)
                    return;

                OnPrimitiveChanging();
                // property was changed
                PropertyBeforeChange("BeginAngle");

                object oTransaction = null;

                if (CanUndo())
                {
                    var sName = string.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_Sector_BeginAngle);
                    // The getter still returns the old value at this point, so the command records
                    // what undo restores.
                    var command = new SimplePrimitiveUndoCommand(sName, this, "BeginAngle", BeginAngle);
					oTransaction = UndoPolicy.BeginTransaction(command);
				}

				try
				{
					// normalize the angle to be between -180 and 180
					var fAngle = value - (float)Math.Floor(value/360)*360;

					// Worked examples: 270 gives floor(0.75)=0, stays 270 and becomes -90; -450
					// gives floor(-1.25)=-2, becomes 270 and then -90; 180 stays 180, so -180 is
					// stored as 180.
					if (Math.Abs(fAngle) > 180)
						fAngle -= 360;

					// set value
					m_fStartAngle = fAngle;

					// regenerate our shape
					if (!IsLockUpdate)
					{
						// While updates are locked the path is not rebuilt here.
						GenerateFigure(this);
					}

                    // property was changed
                    PropertyAfterChange("BeginAngle");
                }
                catch(Exception)
                {
					// On failure the transaction is rolled back and the exception is rethrown.
					// OnPrimitiveChanged still runs through finally, so it always follows
					// OnPrimitiveChanging.
					if (CanUndo())
						UndoPolicy.RollbackTransaction(oTransaction);

					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

                // The commit happens after OnPrimitiveChanged and only when no exception escaped.
                if (CanUndo())
                    UndoPolicy.CommitTransaction(oTransaction);
            }
        }

        /// <summary>
        /// Gets or sets an ending angle in degree. In the interval [-180, 180].
        /// </summary>
        [LCategory("Location"),
        LDescription("Description_Sector_EndAngle"),
        LDisplayName("Property_Sector_EndAngle"),
        TypeConverter(typeof(FloatTypeConverter)),
        SortIndex(51),
        Transform(),
        DefaultValue(-57f)]
        public virtual float EndAngle
        {
            get
            {
                return m_fEndAngle;
            }

            set
            {
                // Same sequence as BeginAngle, applied to the end angle field.
                if (value == m_fEndAngle)
                    return;

                OnPrimitiveChanging();
                // property was changed
                PropertyBeforeChange("EndAngle");

                object oTransaction = null;

                if (CanUndo())
                {
                    var sName = string.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_Sector_EndAngle);
                    var command = new SimplePrimitiveUndoCommand(sName, this, "EndAngle", EndAngle);
					oTransaction = UndoPolicy.BeginTransaction(command);
				}

				try
				{
					// normalize the angle to be between -180 and 180
					var fAngle = value - (float)Math.Floor(value/360)*360;

					// For example, the default -57 gives floor(-0.158)=-1, then 303, then -57
					// again.
					if (Math.Abs(fAngle) > 180)
						fAngle -= 360;

					// set value
					m_fEndAngle = fAngle;

					// regenerate our shape
					if (!IsLockUpdate)
					{
						GenerateFigure(this);
					}

                    // property was changed
                    PropertyAfterChange("EndAngle");
                }
                catch(Exception)
                {
					if (CanUndo())
						UndoPolicy.RollbackTransaction(oTransaction);

					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

                if (CanUndo())
                    UndoPolicy.CommitTransaction(oTransaction);
            }
        }

        #endregion

        #region Virtual functions overriden

        /// <exclude/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // BeginAngle and EndAngle are added before the base data, under the keys the
            // serialization constructor reads.
            info.AddValue("BeginAngle", BeginAngle);
            info.AddValue("EndAngle", EndAngle);

            base.GetObjectData(info, context);
        }

        /// <exclude/>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // The write order (base, version 1, begin, end) must match the reads in the
            // deserializing constructor.
            serializer.Write(1); // serialize version

            serializer.Write(BeginAngle);
            serializer.Write(EndAngle);
        }

        /// <exclude/>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }

        /// <exclude/>
        protected override Manipulator CreateManipulator()
        {
            return new SectorManipulator(this);
        }

        /// <exclude/>
        public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
        {
            var sectorProperty = primitiveProperty as ISectorProperty;

            if(sectorProperty == null)
            {
                base.GenerateFigure(primitiveProperty);
                return;
            }

            sectorProperty.Shape.Reset();
            sectorProperty.Shape.StartFigure();

            // Equal angles produce a full ellipse rather than a pie with zero sweep.
            if(sectorProperty.BeginAngle == sectorProperty.EndAngle)
                sectorProperty.Shape.AddEllipse(0, 0, Math.Abs(sectorProperty.Width), Math.Abs(sectorProperty.Height));
            else
            {
                float fEndAngle = sectorProperty.EndAngle;

                // Counter-clockwise angles are converted to GDI+ clockwise degrees: negative
                // values are negated and positive values are subtracted from 360. For example, -57
                // becomes 57, 90 becomes 270, and 0 stays 0.
                if (fEndAngle < 0)
                    fEndAngle = -fEndAngle;
                else if (fEndAngle != 0)
                    fEndAngle = 360 - fEndAngle;

                float fBeginAngle = sectorProperty.BeginAngle;

                if (fBeginAngle < 0)
                    fBeginAngle = -fBeginAngle;
                else if (fBeginAngle != 0)
                    fBeginAngle = 360 - fBeginAngle;

                float fSweepAngle;

                // The sweep runs clockwise from the converted end to the converted begin, which
                // covers the counter-clockwise turn from BeginAngle to EndAngle. With defaults 0
                // and -57, the converted angles are 0 and 57 and the sweep is 360-57=303. With
                // begin 90 and end 0, they are 270 and 0 and the sweep is 270.
                if (fEndAngle > fBeginAngle)
                    fSweepAngle = 360 - (fEndAngle - fBeginAngle);
                else
                    fSweepAngle = (fBeginAngle - fEndAngle);

                // The path is built at the origin with the absolute size; the sign of the size is
                // applied afterwards by the matrix.
                sectorProperty.Shape.AddPie(0, 0,
                    Math.Abs(sectorProperty.Width), Math.Abs(sectorProperty.Height), fEndAngle, fSweepAngle);
            }

            sectorProperty.Shape.CloseFigure();

            // set mirrored properties
            var transform = new Matrix();

            // A negative size mirrors the path across that axis, placing it in the negative
            // quadrant the signed size describes. Both scales combine in one matrix.
            if (sectorProperty.Width < 0)
                transform.Scale(-1, 1);

            if (sectorProperty.Height < 0)
                transform.Scale(1, -1);

            sectorProperty.Shape.Transform(transform);

            // The Matrix is released here because it wraps a GDI+ object.
            transform.Dispose();
        }

		/// <exclude/>
		public override string ToString()
		{
			return Strings.Sector;
		}
        #endregion

        #region Public static properties

        /// <summary>
        /// Gets an icon contained in an assembly's manifest resource.
        /// </summary>
        [Browsable(false)]
        public override Icon Icon
        {
			get
			{
                // Each read builds a new Icon from the embedded resource, and the stream is
                // disposed when the getter returns.
                var a = Assembly.GetExecutingAssembly();
                using (var stream = a.GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveSector.ico"))
			        return new Icon(stream);
			}
        }
        #endregion
    }
}
