/*
 * Draws a rectangle with a bevelled frame: two bands of one brush along the top and left edges and
 * two bands of another along the bottom and right edges, which together give a raised or sunken
 * look. The band widths TopBound and BottomBound, the two band brushes and an inversion flag are
 * editable properties. Each setter runs the same sequence: change notifications, an undo
 * transaction that records the old value, assignment, figure regeneration (brush setters skip this
 * step), and then commit or rollback. The state is persisted two ways, through ISerializable keys
 * and through a versioned binary format, and OnDraw paints the four bands on top of the base
 * rectangle.
 */
namespace Ralvatix.GraphicEngine.Primitives
{
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Linq;
  using System.ComponentModel;
  using System.Globalization;
  using System.Runtime.Serialization;
  using Ralvatix.Tools.Utilities;

  using Ralvatix.Tools.CustomSerialize;
  using Ralvatix.Tools.Colors;
  using Ralvatix.Tools.PropertyGridCustomize;
  using Ralvatix.GraphicEngine.Primitives.Resources;
  using Ralvatix.Tools.UndoServices;
  using Ralvatix.GraphicEngine.UndoCommands;
  using Assertions = System.Diagnostics.Debug;
  using Strings = Ralvatix.GraphicEngine.Primitives.Resources.Strings;

  /// <summary>
  /// Фигура Volume Прямоугольник
  /// </summary>
  [Serializable]
  public class VolumeRectangle : Rectangle, IVolumeRectProperty
  {
    /// <summary>
    /// Максимальное значение границ топа и боттома
    /// </summary>
    public const int MaxBound = 100;
    /// <summary>
    /// Минимальное значение границы топа и боттома
    /// </summary>
    public const int MinBound = 0;

    #region Поля для сериализации

    /// <summary>
    /// Граница топа
    /// </summary>
    protected float m_fTopBound = 3;
    /// <summary>
    /// Граница боттома
    /// </summary>
    protected float m_fBottomBound = 3;

    /// <summary>
    /// Цвет заливки 
    /// </summary>
    protected BrushX m_oFillBrushTopBound = null;

    /// <summary>
    /// Цвет заливки 
    /// </summary>
    protected BrushX m_oFillBrushBottomBound = null;

    /// <summary>
    /// Признак инверсии
    /// </summary>
    protected bool m_bIsInversion = false;

    #endregion

    /// <summary>
    /// Конструктор класса
    /// </summary>
    public VolumeRectangle()
    {
      // The frame line is zeroed so that no outline is drawn under the bevel bands; the LineWidth
      // getter below also reports 0.
      m_LineWidth = 0f;

      // ToString returns the localized resource string for this shape, so the default name follows
      // the resource culture that is active when the object is created.
      m_sName = this.ToString();
      // New shapes start with a light top/left band and a darker bottom/right band, which gives a
      // raised look; IsInversion swaps these when drawing.
      m_oFillBrushTopBound = BrushX.CreateSolid(Color.WhiteSmoke);
      m_oFillBrushBottomBound = BrushX.CreateSolid(Color.DarkGray);
    }

    #region Для сериализации
    /// <summary>
    /// Десериализация
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected VolumeRectangle(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // These keys must match the ones written in GetObjectData exactly. A missing key makes
      // SerializationInfo throw, so renaming a key breaks data that was already saved.
      m_fTopBound = info.GetSingle("TopBound");
      m_fBottomBound = info.GetSingle("BottomBound");
      m_oFillBrushTopBound = (BrushX)info.GetValue("FillBrushTopBound", typeof(BrushX));
      m_oFillBrushBottomBound = (BrushX)info.GetValue("FillBrushBottomBound", typeof(BrushX));
      // IsInversion is read back as a boxed bool through GetValue, while the two bounds are read
      // with GetSingle, matching how they were added.
      m_bIsInversion = (bool)info.GetValue("IsInversion", typeof(bool));
    }

    /// <summary>
    /// Сериализация класса
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Values are read through the public properties rather than the fields, so a derived class
      // that overrides TopBound, BottomBound or IsInversion controls what gets stored.
      info.AddValue("TopBound", TopBound);
      info.AddValue("BottomBound", BottomBound);
      info.AddValue("FillBrushTopBound", FillBrushTopBound);
      info.AddValue("FillBrushBottomBound", FillBrushBottomBound);
      info.AddValue("IsInversion", IsInversion);
      base.GetObjectData(info, context);
    }
    #endregion

    #region Для бинарной сериализации
    /// <summary>
    /// Метод, вызываемый BinaryReader для восстановления данных из объекта
    /// </summary>
    /// <param name="deserializer">BinaryReader под конкретный тип потока</param>
    public static object Create(ICustomDeserializer deserializer)
    {
      // Entry point for the custom binary reader: it builds the object from the stream and then
      // runs OnDeserialization, the same step the standard formatter would run after construction.
      VolumeRectangle primitive = new VolumeRectangle(deserializer);
      // A null sender is passed because nothing is deserializing this object in the standard
      // formatter's sense; any post-load fix-up in the base class runs here.
      primitive.OnDeserialization(null);
      return primitive;
    }

    /// <summary>
    /// Конструктор, использующийся для бинарной сериализации
    /// </summary>
    /// <param name="deserializer"></param>
    protected VolumeRectangle(ICustomDeserializer deserializer)
      : base(deserializer)
    {
      // The base constructor has already consumed the base class data, so the next Int32 is this
      // class's own format version, written by Serialize.
      int version = deserializer.ReadInt32();
      if (version == 1)
      {
        m_fTopBound = deserializer.ReadSingle();
        m_fBottomBound = deserializer.ReadSingle();
        // Each brush is created empty and then filled from the stream. Both brushes are always
        // present in the stream because Serialize writes both unconditionally.
        m_oFillBrushTopBound = new BrushX();
        CustomSerializerHelper.ReadObject(deserializer, m_oFillBrushTopBound);
        m_oFillBrushBottomBound = new BrushX();
        CustomSerializerHelper.ReadObject(deserializer, m_oFillBrushBottomBound);
        // The read order is TopBound, BottomBound, top brush, bottom brush, inversion flag,
        // mirroring Serialize; changing either side without the other corrupts every field that
        // follows.
        m_bIsInversion = deserializer.ReadBoolean();
        return;
      }
      // Any version other than 1 is rejected, so a stream written with a newer layout fails here
      // instead of being misread.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Методов, вызываемый BinaryWriter для сериализации объекта
    /// </summary>
    /// <param name="serializer">BinaryWriter, записывающий данные под конкретый тип потока</param>
    public override void Serialize(ICustomSerializer serializer)
    {
      // Base data goes first so that the deserializing constructor, which calls base(deserializer)
      // before reading anything, finds it at the front of this object's record.
      base.Serialize(serializer);
      serializer.Write(1); // Версия сериализации данного класса
      // After the version number the field order must stay in step with the version 1 branch of
      // the deserializing constructor.
      serializer.Write(TopBound);
      serializer.Write(BottomBound);
      CustomSerializerHelper.WriteObject(serializer, FillBrushTopBound);
      CustomSerializerHelper.WriteObject(serializer, FillBrushBottomBound);
      serializer.Write(IsInversion);
    }
    #endregion

    /// <summary>
    /// Размер рамки
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [Transform(false)]
    public override float LineWidth
    {
      get
      {
        // Always reports 0 whatever was stored, so every LineWidth offset used in OnDraw evaluates
        // to 0 for this class.
        return 0f;
      }
      set
      {
        // The value still goes to the base class, so the stored width can differ from the reported
        // one.
        base.LineWidth = value;
      }
    }

    /// <summary>
    /// Цвет рамки
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [Transform(false)]
    public override Color LineColor
    {
      // Pass-through override whose only effect is hiding the property from the property grid via
      // Browsable(false).
      get { return base.LineColor; }
      set
      {
        base.LineColor = value;
      }

    }

    /// <summary>
    /// Тип линии отрисовки рамки
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [Transform(false)]
    public override DashStyle LineStyle
    {
      get
      {
        // The getter is fixed to Solid; a set stores the value in the base class, but reads
        // through this property never see it.
        return DashStyle.Solid;
      }
      set
      {
        base.LineStyle = value;
      }
    }

    /// <summary>
    /// Создает манипулятор, соответствующий примитиву
    /// </summary>
    /// <returns>Новый манипулятор</returns>
    protected override Manipulator CreateManipulator()
    {
      // Gives this shape its own manipulator type instead of the plain rectangle's, bound to this
      // instance.
      return new VolumeRectManipulator(this);
    }

    #region IVolumeRectProperty Members
    /// <summary>
    /// Граница топа
    /// </summary>
    [LCategory("VolumeRectangle")]
    [LDescription("Description_VolumeRect_TopBound")]
    [LDisplayName("Property_VolumeRect_TopBound")]
    [Transform]
    [DefaultValue(3f)]
    [SortIndex(50)]
    public virtual float TopBound
    {
      get { return m_fTopBound; }
      set
      {
        // An exact float comparison; setting the current value produces no notifications and no
        // undo entry.
        if (value == m_fTopBound)
          return;

        // The lower check uses 0 directly and MinBound appears only in the error message, so the
        // two must stay equal.
        if ((value < 0) || (value > MaxBound))
        {
          if (DesignMode)
          {
            // In design mode an out-of-range value is rejected with a localized message that
            // includes the value and the allowed range.
            throw new ArgumentOutOfRangeException(
              "value",
              string.Format(
                Strings.ArgumentOutOfRange,
                Strings.Property_VolumeRect_TopBound,
                value,
                MinBound,
                MaxBound));
          }
          else
          {
            // Outside design mode the value is clamped instead: for example -5 becomes 0 and 150
            // becomes MaxBound (100). After clamping the value may equal the current one, and the
            // change sequence still runs.
            if (value < 0)
              value = 0;
            else
              value = MaxBound;
          }
        }
        // The before-change notifications fire before the undo transaction opens and before the
        // field changes, so listeners still see the old value.
        OnPrimitiveChanging();
        PropertyBeforeChange("TopBound");
        object item = null;
        if (CanUndo())
        {
          string undoCommandName = String.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_VolumeRect_TopBound);
          // TopBound is read here, before the assignment below, so the undo command holds the
          // previous value that it will restore.
          SimplePrimitiveUndoCommand undoCommand = new SimplePrimitiveUndoCommand(undoCommandName, this, "TopBound", TopBound);
          item = UndoPolicy.BeginTransaction(undoCommand);
        }
        try
        {
          m_fTopBound = value;
          // While updates are locked the field changes but the figure is not rebuilt; whoever
          // holds the lock is expected to regenerate later.
          if (!IsLockUpdate)
            GenerateFigure(this);
          PropertyAfterChange("TopBound");
        }
        catch (Exception e)
        {
          // On failure the undo transaction is rolled back and the exception is rethrown. The
          // field has already been assigned at this point and is not reset here.
          if (CanUndo())
            UndoPolicy.RollbackTransaction(item);
          throw;
        }
        finally
        {
          // OnPrimitiveChanged runs on both success and failure, so each OnPrimitiveChanging call
          // is always paired with it.
          OnPrimitiveChanged();
        }
        // The commit happens only on the success path, after the changed notification has run.
        if (CanUndo())
          UndoPolicy.CommitTransaction(item);
      }
    }

    /// <summary>
    /// Граница боттома
    /// </summary>
    [LCategory("VolumeRectangle")]
    [LDescription("Description_VolumeRect_BottomBound")]
    [LDisplayName("Property_VolumeRect_BottomBound")]
    [Transform]
    [DefaultValue(3f)]
    [SortIndex(51)]
    public virtual float BottomBound
    {
      get { return m_fBottomBound; }
      set
      {
        // Same flow as TopBound: exact equality exit, then a range check with a design-mode throw
        // or a clamp.
        if (value == m_fBottomBound)
          return;

        if ((value < 0) || (value > MaxBound))
        {
          if (DesignMode)
          {
            throw new ArgumentOutOfRangeException(
              "value",
              string.Format(
                Strings.ArgumentOutOfRange,
                Strings.Property_VolumeRect_BottomBound,
                value,
                MinBound,
                MaxBound));
          }
          else
          {
            // Clamped in the same way, for example 120 becomes 100.
            if (value < 0)
              value = 0;
            else
              value = MaxBound;
          }
        }
        OnPrimitiveChanging();
        PropertyBeforeChange("BottomBound");
        object item = null;
        if (CanUndo())
        {
          string undoCommandName = String.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_VolumeRect_BottomBound);
          // The old BottomBound is captured before assignment for undo.
          SimplePrimitiveUndoCommand undoCommand = new SimplePrimitiveUndoCommand(undoCommandName, this, "BottomBound", BottomBound);
          item = UndoPolicy.BeginTransaction(undoCommand);
        }
        try
        {
          m_fBottomBound = value;
          if (!IsLockUpdate)
            GenerateFigure(this);
          PropertyAfterChange("BottomBound");
        }
        catch (Exception e)
        {
          if (CanUndo())
            UndoPolicy.RollbackTransaction(item);
          throw;
        }
        finally
        {
          OnPrimitiveChanged();
        }
        if (CanUndo())
          UndoPolicy.CommitTransaction(item);
      }
    }

    /// <summary>
    /// Внутренний цвет топа
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [LCategory("VolumeRectangle")]
    [LDescription("Description_VolumeRect_FillBrushTopBound")]
    [LDisplayName("Description_VolumeRect_FillBrushTopBound")]
    [SortIndex(52)]
    [Transform]
    public BrushX FillBrushTopBound
    {
      get { return m_oFillBrushTopBound; }
      set
      {
        // A reference check first, then value equality. A reference-equal or value-equal brush
        // ends the setter with no notifications.
        if (m_oFillBrushTopBound == value)
          return;

        if (m_oFillBrushTopBound.Equals(value))
          return;
        // Null is rejected only after the equality checks, before any notification or undo work
        // starts.
        Constraints.CheckNotNull(value, "value");

        OnPrimitiveChanging();
        PropertyBeforeChange("FillBrushTopBound");
        object item = null;
        if (CanUndo())
        {
          string undoCommandName = string.Format(CultureInfo.InvariantCulture, Strings.UndoCommand_Primitive_Property, Strings.Property_VolumeRect_FillBrushTopBound);
          // The undo command stores a clone of the current brush rather than the live object, so
          // the recorded state is separate from the instance that was in use.
          SimpleUndoCommand undoCommand = new SimpleUndoCommand(undoCommandName, this, "FillBrushTopBound", FillBrushTopBound.Clone());
          item = UndoPolicy.BeginTransaction(undoCommand);
        }
        // Unlike the bound setters, the brush is assigned before the try block and no
        // GenerateFigure call follows; the change only shows up on the next draw.
        m_oFillBrushTopBound = value;
        try
        {
          // If after-change handling throws, the transaction is rolled back and the exception is
          // rethrown, with OnPrimitiveChanged still running in the finally block.
          PropertyAfterChange("FillBrushTopBound");
        }
        catch (Exception e)
        {
          if (CanUndo())
            UndoPolicy.RollbackTransaction(item);
          throw;
        }
        finally
        {
          OnPrimitiveChanged();
        }
        if (CanUndo())
          UndoPolicy.CommitTransaction(item);
      }

    }

    /// <summary>
    /// Внутренний цвет боттома
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [LCategory("VolumeRectangle")]
    [LDescription("Description_VolumeRect_FillBrushBottomBound")]
    [LDisplayName("Description_VolumeRect_FillBrushBottomBound")]
    [SortIndex(53)]
    [Transform]
    public BrushX FillBrushBottomBound
    {
      get { return m_oFillBrushBottomBound; }
      set
      {
        if (m_oFillBrushBottomBound == value)
          return;

        // The same equality and null rules as the top brush apply.
        if (m_oFillBrushBottomBound.Equals(value))
          return;
        Constraints.CheckNotNull(value, "value");

        OnPrimitiveChanging();
        PropertyBeforeChange("FillBrushBottomBound");
        object item = null;
        if (CanUndo())
        {
          string undoCommandName = string.Format(CultureInfo.InvariantCulture, Strings.UndoCommand_Primitive_Property, Strings.Property_VolumeRect_FillBrushBottomBound);
          // A clone of the current bottom brush is recorded for undo before it is replaced.
          SimpleUndoCommand undoCommand = new SimpleUndoCommand(undoCommandName, this, "FillBrushBottomBound", FillBrushBottomBound.Clone());
          item = UndoPolicy.BeginTransaction(undoCommand);
        }
        m_oFillBrushBottomBound = value;
        try
        {
          PropertyAfterChange("FillBrushBottomBound");
        }
        catch (Exception e)
        {
          if (CanUndo())
            UndoPolicy.RollbackTransaction(item);
          throw;
        }
        finally
        {
          OnPrimitiveChanged();
        }
        if (CanUndo())
          UndoPolicy.CommitTransaction(item);
      }
    }

    /// <summary>
    /// Признак инверсии. DefaultValue(false)
    /// </summary>
    [LCategory("VolumeRectangle")]
    [LDescription("Description_VolumeRect_IsInversion")]
    [LDisplayName("Property_VolumeRect_IsInversion")]
    [Transform]
    [DefaultValue(false)]
    [SortIndex(54)]
    public virtual bool IsInversion
    {
      get { return m_bIsInversion; }
      set
      {
        // Toggling to the current value is a no-op; a real change regenerates the figure unless
        // updates are locked, because the flag decides which brush goes on which edge.
        if (value == m_bIsInversion)
          return;

        OnPrimitiveChanging();
        PropertyBeforeChange("IsInversion");
        object item = null;
        if (CanUndo())
        {
          string undoCommandName = String.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_VolumeRect_IsInversion);
          // The current flag is captured before assignment so that undo restores the previous
          // orientation.
          SimplePrimitiveUndoCommand undoCommand = new SimplePrimitiveUndoCommand(undoCommandName, this, "IsInversion", IsInversion);
          item = UndoPolicy.BeginTransaction(undoCommand);
        }
        try
        {
          m_bIsInversion = value;
          if (!IsLockUpdate)
            GenerateFigure(this);
          PropertyAfterChange("IsInversion");
        }
        catch (Exception e)
        {
          if (CanUndo())
            UndoPolicy.RollbackTransaction(item);
          throw;
        }
        finally
        {
          OnPrimitiveChanged();
        }
        if (CanUndo())
          UndoPolicy.CommitTransaction(item);
      }
    }


    #endregion

    /// <summary>
    /// Отрисовка примитива
    /// </summary>
    /// <param name="g">Графика</param>
    /// <param name="rg">Регион</param>
    protected override void OnDraw(Graphics g, Region rg)
    {
      // Ограничиваем границы половиной размеров
      float fTopBound = Math.Min(Math.Abs(Width) / 2f, TopBound);
      // Each band is capped at half of both the absolute width and the absolute height so that
      // opposite bands cannot cross. For example, Width 10, Height 4 and TopBound 3 give min(5, 3)
      // = 3 and then min(2, 3) = 2.
      fTopBound = Math.Min(Math.Abs(Height) / 2f, fTopBound);
      float fBottomBound = Math.Min(Math.Abs(Width) / 2f, BottomBound);
      fBottomBound = Math.Min(Math.Abs(Height) / 2f, fBottomBound);
      // The base rectangle is drawn first and the bevel bands are painted over it.
      base.OnDraw(g, rg);

      BrushX topBound, bottomBound;
      // Inversion only swaps which brush paints the top/left bands and which paints the
      // bottom/right ones; the band widths stay tied to TopBound and BottomBound.
      if (m_bIsInversion)
      {
        topBound = m_oFillBrushBottomBound;
        bottomBound = m_oFillBrushTopBound;
      }
      else
      {
        topBound = m_oFillBrushTopBound;
        bottomBound = m_oFillBrushBottomBound;
      }

      // A null brush, or one whose BrushXType is 0, skips both top/left bands entirely.
      if ((topBound != null) && (topBound.BrushXType != 0))
      {
        // Width and Height can be negative, as when the shape was dragged up or left. The four
        // branches mirror the x and/or y coordinates so that the bands are drawn along the same
        // edges of the shape in every case.
        if ((Width >= 0f) && (Height >= 0f))
        {
          // Отрисовка топа
          using (Brush myBrush = topBound.GetBrush(new RectangleF(LineWidth, LineWidth, Width - 2 * LineWidth, fTopBound)))
          {
            // The brush is created even when the band width is 0, but nothing is filled in that
            // case.
            if (fTopBound > 0)
            {
              // With LineWidth 0, Width 10, Height 6, top 3 and bottom 2, this trapezoid is (0,0),
              // (10,0), (8,3), (3,3): the top band, whose inner corners are set by both bounds.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(LineWidth, LineWidth);
              pts[1] = new PointF(Width - LineWidth, LineWidth);
              pts[2] = new PointF(Width - fBottomBound, fTopBound);
              pts[3] = new PointF(fTopBound, fTopBound);
              pts[4] = new PointF(LineWidth, LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          // The gradient rectangle for each band is that band's own strip, so a gradient brush
          // runs across the band rather than across the whole shape.
          using (Brush myBrush = topBound.GetBrush(new RectangleF(LineWidth, LineWidth, fTopBound, Height - 2 * LineWidth)))
          {
            if (fTopBound > 0)
            {
              // Left band for the same example: (0,0), (3,3), (3,4), (0,6). It shares its diagonal
              // edges with the top and bottom bands.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(LineWidth, LineWidth);
              pts[1] = new PointF(fTopBound, fTopBound);
              pts[2] = new PointF(fTopBound, Height - fBottomBound);
              pts[3] = new PointF(LineWidth, Height - LineWidth);
              pts[4] = new PointF(LineWidth, LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
        }
        else if (Height >= 0)
        {
          // Отрисовка топа
          using (Brush myBrush = topBound.GetBrush(new RectangleF(-LineWidth, LineWidth, Width + 2 * LineWidth, fTopBound)))
          {
            if (fTopBound > 0)
            {
              // Width is negative here, so x values are negated: the left band lies between x = 0
              // and x = -fTopBound, and the right inner edge is at Width + fBottomBound.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(-LineWidth, LineWidth);
              pts[1] = new PointF(Width + LineWidth, LineWidth);
              pts[2] = new PointF(Width + fBottomBound, fTopBound);
              pts[3] = new PointF(-fTopBound, fTopBound);
              pts[4] = new PointF(-LineWidth, LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          using (Brush myBrush = topBound.GetBrush(new RectangleF(-LineWidth, LineWidth, -fTopBound, Height - 2 * LineWidth)))
          {
            if (fTopBound > 0)
            {
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(-LineWidth, LineWidth);
              pts[1] = new PointF(-fTopBound, fTopBound);
              pts[2] = new PointF(-fTopBound, Height - fBottomBound);
              pts[3] = new PointF(-LineWidth, Height - LineWidth);
              pts[4] = new PointF(-LineWidth, LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
        }
        else if (Width >= 0)
        {
          // Отрисовка топа
          using (Brush myBrush = topBound.GetBrush(new RectangleF(LineWidth, -LineWidth, Width - 2 * LineWidth, -fTopBound)))
          {
            if (fTopBound > 0)
            {
              // Height is negative here, so y values are negated: the top band runs from y = 0 to
              // y = -fTopBound, and the bottom inner edge is at Height + fBottomBound.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(LineWidth, -LineWidth);
              pts[1] = new PointF(Width - LineWidth, -LineWidth);
              pts[2] = new PointF(Width - fBottomBound, -fTopBound);
              pts[3] = new PointF(fTopBound, -fTopBound);
              pts[4] = new PointF(LineWidth, -LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          using (Brush myBrush = topBound.GetBrush(new RectangleF(1, -1, fTopBound, Height + 2)))
          {
            if (fTopBound > 0)
            {
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(LineWidth, -LineWidth);
              pts[1] = new PointF(fTopBound, -fTopBound);
              pts[2] = new PointF(fTopBound, Height + fBottomBound);
              pts[3] = new PointF(LineWidth, Height + LineWidth);
              pts[4] = new PointF(LineWidth, -LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
        }
        else
        {
          // Отрисовка топа
          using (Brush myBrush = topBound.GetBrush(new RectangleF(-LineWidth, -LineWidth, Width + 2 * LineWidth, -fTopBound)))
          {
            if (fTopBound > 0)
            {
              // Both dimensions are negative, so every offset is mirrored in x and y and the bands
              // still hug the shape's outer edges.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(-LineWidth, -LineWidth);
              pts[1] = new PointF(Width + LineWidth, -LineWidth);
              pts[2] = new PointF(Width + fBottomBound, -fTopBound);
              pts[3] = new PointF(-fTopBound, -fTopBound);
              pts[4] = new PointF(-LineWidth, -LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          using (Brush myBrush = topBound.GetBrush(new RectangleF(-LineWidth, -LineWidth, -fTopBound, Height + 2 * LineWidth)))
          {
            if (fTopBound > 0)
            {
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(-LineWidth, -LineWidth);
              pts[1] = new PointF(-fTopBound, -fTopBound);
              pts[2] = new PointF(-fTopBound, Height + fBottomBound);
              pts[3] = new PointF(-LineWidth, Height + LineWidth);
              pts[4] = new PointF(-LineWidth, -LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
        }
      }
      // The bottom/right bands use the second brush under the same rules: a null brush or
      // BrushXType 0 skips them, and nothing is filled when the band width is 0.
      if ((bottomBound != null) && (bottomBound.BrushXType != 0))
      {
        // The same four sign cases as the top/left bands, so the inner corners of all four bands
        // meet at matching points.
        if ((Width >= 0f) && (Height >= 0f))
        {
          // Отрисовка боттома
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(1, Height - fBottomBound - LineWidth, Width - 2 * LineWidth, fBottomBound)))
          {
            if (fBottomBound > 0)
            {
              // Bottom band for the example Width 10, Height 6, top 3, bottom 2: (0,6), (3,4),
              // (8,4), (10,6).
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(LineWidth, Height - LineWidth);
              pts[1] = new PointF(fTopBound, Height - fBottomBound);
              pts[2] = new PointF(Width - fBottomBound, Height - fBottomBound);
              pts[3] = new PointF(Width - LineWidth, Height - LineWidth);
              pts[4] = new PointF(LineWidth, Height - LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(Width - fBottomBound - LineWidth, LineWidth, fBottomBound, Height - 2 * LineWidth)))
          {
            if (fBottomBound > 0)
            {
              // Right band for the same example: (10,0), (8,3), (8,4), (10,6). The four bands tile
              // the frame around the inner rectangle (3,3)-(8,4).
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(Width - LineWidth, LineWidth);
              pts[1] = new PointF(Width - fBottomBound, fTopBound);
              pts[2] = new PointF(Width - fBottomBound, Height - fBottomBound);
              pts[3] = new PointF(Width - LineWidth, Height - LineWidth);
              pts[4] = new PointF(Width - LineWidth, LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
        }
        else if (Height >= 0)
        {
          // Отрисовка боттома
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(-LineWidth, Height - fBottomBound - LineWidth, Width + 2 * LineWidth, fBottomBound)))
          {
            if (fBottomBound > 0)
            {
              // Negative width: the bottom band's inner corners move to x = -fTopBound and x =
              // Width + fBottomBound.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(-LineWidth, Height - LineWidth);
              pts[1] = new PointF(-fTopBound, Height - fBottomBound);
              pts[2] = new PointF(Width + fBottomBound, Height - fBottomBound);
              pts[3] = new PointF(Width + LineWidth, Height - LineWidth);
              pts[4] = new PointF(-LineWidth, Height - LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(Width + fBottomBound + LineWidth, LineWidth, -fBottomBound, Height - 2 * LineWidth)))
          {
            if (fBottomBound > 0)
            {
              // The right band lies between x = Width and x = Width + fBottomBound, which is
              // inward because Width is negative.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(Width + LineWidth, LineWidth);
              pts[1] = new PointF(Width + fBottomBound, fTopBound);
              pts[2] = new PointF(Width + fBottomBound, Height - fBottomBound);
              pts[3] = new PointF(Width + LineWidth, Height - LineWidth);
              pts[4] = new PointF(Width + LineWidth, LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }

        }
        else if (Width >= 0)
        {
          // Отрисовка боттома
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(LineWidth, Height + fBottomBound + LineWidth, Width - 2 * LineWidth, -fBottomBound)))
          {
            if (fBottomBound > 0)
            {
              // Negative height: the bottom band lies between y = Height and y = Height +
              // fBottomBound.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(LineWidth, Height + LineWidth);
              pts[1] = new PointF(fTopBound, Height + fBottomBound);
              pts[2] = new PointF(Width - fBottomBound, Height + fBottomBound);
              pts[3] = new PointF(Width - LineWidth, Height + LineWidth);
              pts[4] = new PointF(LineWidth, Height + LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(Width - fBottomBound - LineWidth, -LineWidth, fBottomBound, Height + 2 * LineWidth)))
          {
            if (fBottomBound > 0)
            {
              // The right band's inner top corner is at y = -fTopBound, to match the mirrored top
              // band.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(Width - LineWidth, -LineWidth);
              pts[1] = new PointF(Width - fBottomBound, -fTopBound);
              pts[2] = new PointF(Width - fBottomBound, Height + fBottomBound);
              pts[3] = new PointF(Width - LineWidth, Height + LineWidth);
              pts[4] = new PointF(Width - LineWidth, -LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
        }
        else
        {
          // Отрисовка боттома
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(-LineWidth, Height + fBottomBound + LineWidth, Width + 2 * LineWidth, -fBottomBound)))
          {
            if (fBottomBound > 0)
            {
              // Both dimensions are mirrored for the bottom band.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(-LineWidth, Height + LineWidth);
              pts[1] = new PointF(-fTopBound, Height + fBottomBound);
              pts[2] = new PointF(Width + fBottomBound, Height + fBottomBound);
              pts[3] = new PointF(Width + LineWidth, Height + LineWidth);
              pts[4] = new PointF(-LineWidth, Height + LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
          using (Brush myBrush = bottomBound.GetBrush(new RectangleF(Width + fBottomBound + LineWidth, -LineWidth, -fBottomBound, Height + 2 * LineWidth)))
          {
            if (fBottomBound > 0)
            {
              // Both dimensions are mirrored for the right band, which closes the frame.
              PointF[] pts = new PointF[5];
              pts[0] = new PointF(Width + LineWidth, -LineWidth);
              pts[1] = new PointF(Width + fBottomBound, -fTopBound);
              pts[2] = new PointF(Width + fBottomBound, Height + fBottomBound);
              pts[3] = new PointF(Width + LineWidth, Height + LineWidth);
              pts[4] = new PointF(Width + LineWidth, -LineWidth);
              g.FillPolygon(myBrush, pts);
            }
          }
        }
      }
    }
    /// <summary>
    /// Возвращает строковое представление объекта
    /// </summary>
    /// <returns>Возвращает строковое представление объекта</returns>
    public override string ToString()
    {
      // Returns the localized display name; the constructor also uses it as the default object
      // name.
      return Strings.VolumeRectangle;
    }

    #region IPrimitiveProperty
    /// <summary>
    /// Hidden from the property grid. Each read builds a new Icon from the embedded resource, so
    /// callers get a separate instance every time.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public override Icon Icon
    {
      get 
      {
        // The resource is looked up by its fully qualified manifest name, so moving or renaming
        // the .ico file or the namespace changes that name.
        using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().
            GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveVolumeRect.ico"))
          return new Icon(stream);
      }
    }
    #endregion
  }
}
