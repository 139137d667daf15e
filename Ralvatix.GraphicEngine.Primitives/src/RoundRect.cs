/*
 * Defines a closed figure shaped as a rectangle with elliptically rounded corners, keeping one X
 * and one Y corner radius. The radii are saved both through the .NET SerializationInfo path and
 * through a versioned custom stream. GenerateFigure turns the size and radii into a GraphicsPath
 * outline. Each radius setter validates or clamps the value, wraps the change in an undo
 * transaction when undo is available, and rebuilds the outline unless updates are locked.
 * CreateManipulator supplies a RoundRectManipulator whose handle edits the radii and writes them
 * back through these setters.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.UndoCommands;

#endregion

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// Class realizes Rectanlge with rounded edges.
    /// </summary>
    [Serializable]
    public class RoundRect : ClosedFigure, IRoundRectProperty
    {

        #region ============  Constants  ============

        /// <summary>
        /// Valid range for both radii in pixels; the setters throw outside it in design mode and
        /// clamp to it otherwise.
        /// </summary>
        public const float RoundRadiusYMin = 0;
        public const float RoundRadiusYMax = 1000;

        public const float RoundRadiusXMin = 0;
        public const float RoundRadiusXMax = 1000;

        #endregion


        #region ============  Data  ============

        /// <summary>
        /// Defaults of 20 match the DefaultValue attributes on the properties; the deserializing
        /// constructors assign these fields directly, so loaded values skip the setters' range
        /// checks and undo handling.
        /// </summary>
        protected float m_fRoundRadiusX = 20;
        protected float m_fRoundRadiusY = 20;

        #endregion

        #region ============  Constructors  ============

        /// <summary>
        /// Constructs a default RoundRect.
        /// </summary>
        public RoundRect()
        {
            // The name starts as the localized display string that ToString returns.
            m_sName = ToString();
        }

        /// <summary>
        /// Constructs a new Primitive by using serialization framework.
        /// </summary>
        /// <param name="info">Serialize data.</param>
        /// <param name="context">Streaming context.</param>
        protected RoundRect(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Keys are the property names, matching what GetObjectData adds, so renaming a
            // property changes the key that is looked up.
            m_fRoundRadiusX = info.GetSingle(nameof(RoundRadiusX));
            m_fRoundRadiusY = info.GetSingle(nameof(RoundRadiusY));
        }

        /// <summary>
        /// Factory used by the custom deserializer: it reads the fields through the protected
        /// constructor, then calls OnDeserialization with a null sender before returning the
        /// object.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            RoundRect obj = new RoundRect(deserializer);
            obj.OnDeserialization(null);
            return obj;
        }

        /// <summary>
        /// Constructs a new Primitive by using custom serialization framework.
        /// </summary>
        /// <param name="deserializer">Custom deserializer.</param>
        protected RoundRect(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The base constructor has already read its own data, so the stream is now at the
            // version number written by Serialize. Version 1 holds the X radius and then the Y
            // radius; any other version throws, so a new format needs its own case while this one
            // stays readable.
            int ver = deserializer.ReadInt32();
            switch (ver)
            {
                case 0x0001:
                {
                    m_fRoundRadiusX = deserializer.ReadSingle();
                    m_fRoundRadiusY = deserializer.ReadSingle();
                }
                break;
                default:
                    throw new System.NotImplementedException(
                        $"Ralvatix.GraphicEngine.Primitives.RoundRect: Unknown serialize version \"{ver}\"");
            }
        }

        #endregion

        #region ============  Properties  ============

        /// <summary>
        /// X radius of round rounding, pixels.
        /// </summary>
        [LCategory("PrimitiveRoundRect")]
        [LDescription(nameof(Strings.Description_RoundRect_RoundRadiusX))]
        [LDisplayName(nameof(Strings.Property_RoundRect_RoundRadiusX))]
        [TransformAttribute]
        [DefaultValue(20f)]
        [SortIndex(50)]
        public virtual float RoundRadiusX
        {
            get => m_fRoundRadiusX;
            set
            {
                if (value < RoundRadiusXMin || value > RoundRadiusXMax)
                {
                    // In design mode out-of-range input is rejected with an exception; otherwise
                    // it is clamped to the nearer bound, e.g. -5 becomes 0 and 1500 becomes 1000.
                    if (DesignMode)
                    {
                        throw new ArgumentOutOfRangeException(
                            Strings.Property_RoundRect_RoundRadiusX,
                            string.Format(Strings.ArgumentOutOfRange,
                                Strings.Property_RoundRect_RoundRadiusX,
                                value,
                                RoundRadiusYMin,
                                RoundRadiusYMax)
                        );
                    }
                    else
                    {
                        if (value < RoundRadiusXMin)
                            value = RoundRadiusXMin;
                        else
                            value = RoundRadiusXMax;
                    }
                }

                // Assigning the current value does nothing: no change notifications, no
                // regeneration and no undo entry.
                if (value == m_fRoundRadiusX) return;

                // Listeners are told before anything is modified; the matching OnPrimitiveChanged
                // sits in the finally block, so it fires even when the update throws.
                OnPrimitiveChanging();
                PropertyBeforeChange(nameof(RoundRadiusX));

                object trans = null;
                if (CanUndo())
                {
                    string commandName = string.Format(
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_RoundRect_RoundRadiusX);
                    // The command captures the old radius, because the field has not been assigned
                    // yet, and opens a transaction that is committed only after the whole update
                    // succeeds.
                    var undo =
                        new SimplePrimitiveUndoCommand(
                            commandName,
                            this,
                            nameof(RoundRadiusX),
                            RoundRadiusX);
                    trans = UndoPolicy.BeginTransaction(undo);
                }

                try
                {
                    m_fRoundRadiusX = value;
                    // While updates are locked, the field changes but the outline is not rebuilt
                    // here.
                    if (!IsLockUpdate)
                        GenerateFigure(this);
                    PropertyAfterChange(nameof(RoundRadiusX));
                }
                catch (Exception)
                {
                    // On failure the transaction is rolled back and the exception rethrown, so the
                    // commit below is never reached.
                    if (CanUndo())
                        UndoPolicy.RollbackTransaction(trans);
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                if (CanUndo())
                    UndoPolicy.CommitTransaction(trans);
            }
        }

        /// <summary>
        /// Y radius of round rounding, pixels.
        /// </summary>
        [LCategory("PrimitiveRoundRect")]
        [LDescription(nameof(Strings.Description_RoundRect_RoundRadiusY))]
        [LDisplayName(nameof(Strings.Property_RoundRect_RoundRadiusY))]
        [TransformAttribute]
        [DefaultValue(20f)]
        [SortIndex(51)]
        public virtual float RoundRadiusY
        {
            get => m_fRoundRadiusY;
            set
            {
                // Same validation, notification and undo sequence as RoundRadiusX, applied to the
                // Y radius and its field.
                if (value < RoundRadiusYMin || value > RoundRadiusYMax)
                {
                    if (DesignMode)
                    {
                        throw new ArgumentOutOfRangeException(
                            Strings.Property_RoundRect_RoundRadiusY,
                            string.Format(Strings.ArgumentOutOfRange,
                                Strings.Property_RoundRect_RoundRadiusY,
                                value,
                                RoundRadiusYMin,
                                RoundRadiusYMax)
                        );
                    }
                    else
                    {
                        if (value < RoundRadiusXMin)
                            value = RoundRadiusXMin;
                        else
                            value = RoundRadiusXMax;
                    }
                }

                if (value == m_fRoundRadiusY) return;

                OnPrimitiveChanging();
                PropertyBeforeChange(nameof(RoundRadiusY));

                object trans = null;
                if (CanUndo())
                {
                    string commandName = string.Format(
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_RoundRect_RoundRadiusY);
                    var undo =
                        new SimplePrimitiveUndoCommand(
                            commandName,
                            this,
                            nameof(RoundRadiusY),
                            RoundRadiusY);
                    trans = UndoPolicy.BeginTransaction(undo);
                }

                try
                {
                    m_fRoundRadiusY = value;
                    if (!IsLockUpdate)
                        GenerateFigure(this);
                    PropertyAfterChange(nameof(RoundRadiusY));
                }
                catch (Exception)
                {
                    if (CanUndo())
                        UndoPolicy.RollbackTransaction(trans);
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                if (CanUndo())
                    UndoPolicy.CommitTransaction(trans);
            }
        }

        #endregion


        #region ============  Members of ISerializable  ============

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the RoundRect
        /// instance.
        /// </summary>
        /// <param name="info">The object to populate with data.</param>
        /// <param name="context">Streaming context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Radii go in under their property names, the same keys the serialization constructor
            // reads, before the base data is added.
            info.AddValue(nameof(RoundRadiusX), RoundRadiusX);
            info.AddValue(nameof(RoundRadiusY), RoundRadiusY);

            base.GetObjectData(info, context);
        }

        #endregion


        #region ============  Members of ICustomSerialize  ============

        /// <summary>
        /// Serializes the RoundRect instance using internal format. 
        /// If some serialization version changes, 
        /// Previous version data structures realization must store using the same version 
        /// serialization format.
        /// </summary>
        /// <param name="serializer">Custom serializer.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            // Order must match the deserializing constructor: base data first, then version 1,
            // then the X and Y radius.
            base.Serialize(serializer);

            serializer.Write(0x0001);

            serializer.Write(RoundRadiusX);
            serializer.Write(RoundRadiusY);
        }

        #endregion


        #region ============  Methods  ============

        /// <summary>
        /// Creates manipulator for this primitive.
        /// </summary>
        protected override Manipulator CreateManipulator()
        {
            return new RoundRectManipulator(this);
        }

        /// <summary>
        /// Generate figure for primitive.
        /// </summary>
        /// <param name="primitiveProperty">Properties of primitive for figure generation.</param>
        public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
        {
            // A property source that does not expose radii gets the base class outline instead.
            if (!(primitiveProperty is IRoundRectProperty prop))
            {
                base.GenerateFigure(primitiveProperty);
                return;
            }

            // The path is rebuilt from scratch in local coordinates, with the top-left corner at
            // the origin.
            prop.Shape.Reset();
            prop.Shape.StartFigure();

            // A zero radius on either axis gives a plain rectangle built from absolute sizes;
            // mirroring for negative sizes is done by the matrix at the end.
            if (prop.RoundRadiusX == 0f || prop.RoundRadiusY == 0f)
            {
                prop.Shape.AddRectangle(
                    new RectangleF(0f, 0f, Math.Abs(prop.Width), Math.Abs(prop.Height)));
            }
            else
            {
                // Each corner ellipse is limited to half the side, so opposite arcs meet instead
                // of overlapping; e.g. width 30 with RoundRadiusX 20 gives arcWidth 15.
                RectangleF rect = new RectangleF(0f, 0f, prop.Width, prop.Height);
                rect = Helpers.NormalizeRect(rect);

                float arcWidth;
                if (prop.RoundRadiusX > (rect.Width / 2f))
                {
                    arcWidth = rect.Width / 2f;
                }
                else
                {
                    arcWidth = prop.RoundRadiusX;
                }

                float arcHeight;
                if (prop.RoundRadiusY > (rect.Height / 2f))
                {
                    arcHeight = rect.Height / 2f;
                }
                else
                {
                    arcHeight = prop.RoundRadiusY;
                }

                // Each corner is a quarter of an ellipse whose box is 2*arcWidth by 2*arcHeight.
                // The box moves clockwise from top-left to top-right, bottom-right and
                // bottom-left, with start angles 180, 270, 0 and 90, so the arcs join into one
                // outline. For example, a 100 by 60 rectangle with radii 20 places the second box
                // at x 60.
                RectangleF arcRect = new RectangleF(0f, 0f, arcWidth * 2, arcHeight * 2);
                arcRect = Helpers.NormalizeRect(arcRect);

                prop.Shape.AddArc(arcRect, 180f, 90f);

                arcRect.Offset(rect.Width - arcWidth * 2, 0f);
                prop.Shape.AddArc(arcRect, 270f, 90f);

                arcRect.Offset(0f, rect.Height - arcHeight * 2);
                prop.Shape.AddArc(arcRect, 0f, 90f);
                
                arcRect.Offset(-(rect.Width - arcWidth * 2), 0f);
                prop.Shape.AddArc(arcRect, 90f, 90f);
            }

            // CloseFigure adds the final straight edge from the last arc back to the first.
            prop.Shape.CloseFigure();

            // A negative width or height means the figure extends left or up from its origin.
            // Mirroring about the origin puts the outline on that side, e.g. width -100 maps x
            // 0..100 to -100..0.
            using (Matrix mtx = new Matrix())
            {
                if (prop.Width < 0) mtx.Scale(-1, 1);
                if (prop.Height < 0) mtx.Scale(1, -1);
                prop.Shape.Transform(mtx);
            }
        }

        /// <summary>
        /// Returns a string that represents the current RoundRect.
        /// </summary>
        public override string ToString()
        {
            return Strings.RoundRect;
        }

        #endregion

        #region ============  Properties  ============

        [Browsable(false)]
        public override Icon Icon
        {
            get
            {
                // Each read creates a new Icon from the embedded resource stream, and the stream
                // is disposed once the Icon has been built.
                using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                        "Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveRoundRect.ico"))
                    return new Icon(stream);
            }
        }

        #endregion
    }
}
