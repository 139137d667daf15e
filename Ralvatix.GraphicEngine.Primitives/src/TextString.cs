/*
 * Draws a line of text as a filled closed figure. The text and font are turned into a GraphicsPath
 * outline, and the outline's bounds become the figure's width and height. The Text and Font
 * setters wrap each change in the primitive change events. When undo is available they also open
 * an undo transaction, which is rolled back if the change fails. State is saved two ways, as
 * ISerializable keys and as a versioned custom stream, and each reader must follow the field order
 * of its writer. TextStringManipulator exposes the same text and font, so outline generation can
 * also fill the manipulator's shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.ComponentModel;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using GP = Ralvatix.GraphicEngine.Primitives;
using TC = Ralvatix.Tools.TypeConverters;
using PGM = Ralvatix.Tools.PropertyGridCustomize;
using UfCmds = Ralvatix.GraphicEngine.UndoCommands;

namespace Ralvatix.GraphicEngine.Primitives
{
  /// <summary>
  /// Надпись
  /// </summary>
	[Serializable]
	public class TextString : ClosedFigure, ITextStringProperty
	{
    /// <summary>
    /// Font used to build the outline. The Font setter replaces it, and Clone gives each copy its
    /// own instance.
    /// </summary>
    protected System.Drawing.Font m_oFont;
    protected string m_oText;
    /// <summary>
    /// Result of MeasureString in GenerateFigure, exposed read-only through TextSize.
    /// </summary>
    protected SizeF m_TextSize;                 //Размер текста
    
    /// <summary>
    /// Width and height of the outline bounds from the last GenerateFigure call, taken before
    /// mirroring. The Font setter copies them into the stored size.
    /// </summary>
    private SizeF m_FigureSize = new SizeF(0, 0); //Размер полуенной надписи
    
    /// <summary>
    /// A new text starts as 18-point Arial with a localized sample text and a black fill.
    /// </summary>
    public TextString()
		{
      m_sName = Resources.Strings.TextString;
      m_oFont = FontHelper.CreateFont("Arial", 18, GraphicsUnit.Point);
      m_oText = GP.Resources.Strings.Text;
      this.FillBrush.ForegroundColor = Color.Black;
		}

    /// <summary>
    /// ISerializable constructor. The font is rebuilt from the four values GetObjectData writes, so
    /// those keys must stay in step with it.
    /// </summary>
    protected TextString(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
        string sFontName = info.GetString("FontName");
        float fFontSize = info.GetSingle("FontSize");
        FontStyle FontStyle = (FontStyle)info.GetValue("FontStyle", typeof(FontStyle));
        GraphicsUnit FontUnit = (GraphicsUnit)info.GetValue("FontUnit", typeof(GraphicsUnit));
        m_oFont = FontHelper.CreateFont(sFontName, fFontSize, FontStyle, FontUnit);
        m_oText = info.GetString("Text");
    }
    
    /// <summary>
    /// Load callback for the custom format. It builds the primitive from the stream, then runs the
    /// OnDeserialization step before handing the primitive back.
    /// </summary>
    public static object Create(ICustomDeserializer deserializer)
    {
      TextString Primitive = new TextString(deserializer);
      Primitive.OnDeserialization(null);
      return Primitive;
    }

    /// <summary>
    /// Base fields are read first and this class's block follows, matching Serialize: version 1,
    /// then the text, then the font.
    /// </summary>
    protected TextString(ICustomDeserializer deserializer)
      : base(deserializer)
    {
      int nVer = deserializer.ReadInt32();
      if (nVer == 1)
      {
        m_oText = deserializer.ReadString();
        // A font that cannot be read falls back to the default font and a warning is logged, so
        // the text already read is still kept.
        try
        {
          m_oFont = CustomSerializerHelper.ReadFont(deserializer);
        }
        catch (Exception err)
        {
          m_oFont = Ralvatix.Tools.FontHelper.DefaultFont;
          if (GraphicEngineLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
            GraphicEngineLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, string.Format("Ошибка чтения при десериализации: {1} {0}", err.Message, this.m_sName));
        }
      }
      else
      {
        // Any version other than 1 is rejected here rather than being misread.
        throw new NotImplementedException(string.Format("Ralvatix.GraphicEngine.Primitives.TextString: Unknown serialize version \"{0}\"", nVer));
      }
    }

    [Resources.LCategory("Text")]
    [Resources.LDescription("Description_TextString_Text")]
		[Resources.LDisplayName("Property_TextString_Text")]
		[Transform]
		[PGM.SortIndex(50)]
    public virtual string Text
    {
      get { return m_oText; }
      set
      {
        // Setting the same text returns before any event is raised or any undo record is created.
        if (m_oText == value)
          return;
        OnPrimitiveChanging();
        PropertyBeforeChange("Text");
        object oTx = null;
        if (CanUndo())
        {
          string sUndoName = string.Format(Ralvatix.GraphicEngine.Primitives.Resources.Strings.UndoCommand_Primitive_Property, Ralvatix.GraphicEngine.Primitives.Resources.Strings.Property_TextString_Text);
          // The undo command captures the current Text before the assignment below, so undo
          // restores the old value.
          UfCmds.SimplePrimitiveUndoCommand oUndoCmd = new UfCmds.SimplePrimitiveUndoCommand(sUndoName, this, "Text", Text);
          oTx = UndoPolicy.BeginTransaction(oUndoCmd);
        }
        try
        {
          m_oText = value;
          PropertyAfterChange("Text");
          OnBoundsChanged();
          Update();
        }
        catch (System.Exception)
        {
          // A failure rolls back the open transaction and rethrows. OnPrimitiveChanged still runs
          // through finally, and the commit below is reached only on success.
          if (CanUndo())
            UndoPolicy.RollbackTransaction(oTx);
          throw;
        }
        finally
        {
          OnPrimitiveChanged();
        }
        if (CanUndo())
          UndoPolicy.CommitTransaction(oTx);        
      }
    }

    [Resources.LCategory("Text")]
		[Resources.LDescription("Description_TextString_Font")]
		[Resources.LDisplayName("Property_TextString_Font")]
		[TypeConverter(typeof(TC.LFontConverter))]
    [PGM.SortIndex(51)]
    public System.Drawing.Font Font
    {
      get { return m_oFont; }
      set
      {
        // Null is rejected with FormatException, and the old font stays in place.
        if (value == null)
        {
          throw new FormatException();
        }
        if (value == m_oFont)
          return;
        OnPrimitiveChanging();
        PropertyBeforeChange("Font");
        object oTx = null;
        if (CanUndo())
        {
          string sUndoName = string.Format(Ralvatix.GraphicEngine.Primitives.Resources.Strings.UndoCommand_Primitive_Property, Ralvatix.GraphicEngine.Primitives.Resources.Strings.Property_TextString_Font);
          UfCmds.SimplePrimitiveUndoCommand oUndoCmd = new UfCmds.SimplePrimitiveUndoCommand(sUndoName, this, "Font", Font);
          oTx = UndoPolicy.BeginTransaction(oUndoCmd);
        }
        try
        {
          // A change in size, unit, family or style alters the outline extent, so then the path and
          // the stored width and height are rebuilt.
          bool needRegerate = false;
          if (m_oFont.Size != value.Size ||
            m_oFont.Unit != value.Unit ||
            m_oFont.Name != value.Name ||
            m_oFont.Style != value.Style)
            needRegerate = true;
          m_oFont = value;
          if (needRegerate)
          {
            GenerateFigure(this);
            // Sign keeps a mirrored figure mirrored. For example, a width of -40 with a new
            // outline 55 wide gives -55, and a width of 0 stays 0.
            m_fWidth = System.Math.Sign(this.Width) * m_FigureSize.Width;
            m_fHeight = System.Math.Sign(this.Height) * m_FigureSize.Height;
          }
          PropertyAfterChange("Font");
          OnBoundsChanged();
          Update();
        }
        catch (System.Exception)
        {
          if (CanUndo())
            UndoPolicy.RollbackTransaction(oTx);
          throw;
        }
        finally
        {
          OnPrimitiveChanged();
        }
        if (CanUndo())
          UndoPolicy.CommitTransaction(oTx);        
      }
    }

    /// <summary>
    /// Размер текста
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public SizeF TextSize { get { return m_TextSize; } }

    /// <summary>
    /// The font is stored as name, size, style and unit rather than as one object. Base data is
    /// added after these values.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("Text", this.Text);
      info.AddValue("FontName", this.Font.Name);
      info.AddValue("FontSize", this.Font.Size);
      info.AddValue("FontStyle", this.Font.Style);
      info.AddValue("FontUnit", this.Font.Unit);
      base.GetObjectData(info, context);
    }

    public override void Serialize(ICustomSerializer serializer)
    {
      base.Serialize(serializer);
      // This version tag follows the base data, and the deserializing constructor accepts only 1.
      serializer.Write(1);
      serializer.Write(Text);
      CustomSerializerHelper.WriteFont(serializer, Font);
    }

		public override object Clone()
		{
			TextString oPs = (TextString)base.Clone();
			// Gives the copy its own Font instance, so disposing one copy's font leaves the other
			// intact.
			oPs.m_oFont = (Font)this.m_oFont.Clone();
			return oPs;
		}
    
    public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
    {
      // A property object that lacks text and font falls back to the base outline.
      ITextStringProperty _this = primitiveProperty as ITextStringProperty;
      if (_this == null) { base.GenerateFigure(primitiveProperty); return; }
      // The 1x1 bitmap supplies a Graphics for measuring the text and for reading its DPI.
      using (Bitmap oBitmap = new Bitmap(1, 1))
      using (Graphics graphics = Graphics.FromImage(oBitmap))
      using (Matrix oMatrix = new Matrix())
      using (StringFormat format = StringFormat.GenericDefault)
      {
        m_TextSize = graphics.MeasureString(this.m_oText, this.m_oFont);
        // A NullReferenceException while the path is being built is caught and not rethrown. The
        // path is left as it stands, and its bounds are still read below.
        try
        {
          _this.Shape.Reset();
          _this.Shape.AddString(this.Text, this.Font.FontFamily, (int)this.m_oFont.Style, 
            (graphics.DpiX * this.m_oFont.SizeInPoints) / 72,
            new PointF(0, 0), format);
          _this.Shape.CloseFigure();
        }
        catch (NullReferenceException)
        {
        }
        // Bounds are read before mirroring, so m_FigureSize holds positive extents.
        RectangleF rect = _this.Shape.GetBounds();
        m_FigureSize.Width = rect.Width;
        m_FigureSize.Height = rect.Height;
        // Winding fill keeps overlapping glyph contours filled.
        _this.Shape.FillMode = FillMode.Winding;
        
        // A negative width or height flips the outline across that axis, so the text draws
        // mirrored.
        if (_this.Width < 0) oMatrix.Scale(-1, 1);
        if (_this.Height < 0) oMatrix.Scale(1, -1);
        _this.Shape.Transform(oMatrix);
        
        base.GenerateFigure(primitiveProperty);
        format.Dispose();
      }
    }

    protected override Ralvatix.GraphicEngine.Manipulator CreateManipulator()
    {
      return new TextStringManipulator(this);
    }

    public override string ToString()
    {
      return Ralvatix.GraphicEngine.Primitives.Resources.Strings.TextString;
    }

    /// <summary>
    /// Each read opens the embedded icon resource and returns a new Icon.
    /// </summary>
    [Browsable(false)]
    public override Icon Icon
    {
      get
      {
        using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveTextString.ico"))
          return new Icon(stream);
      }
    }  
	}

  /// <summary>
  /// Reads text and font from the TextString it wraps, so GenerateFigure can build the same outline
  /// into the manipulator's Shape.
  /// </summary>
  public class TextStringManipulator : ClosedFigureManipulator, ITextStringProperty
	{
    public virtual string Text
    {
      get { return ((TextString)Primitive).Text; }
      set { }
    }

    public virtual Font Font
    {
      get { return ((TextString)Primitive).Font; }
      set { }
    }

    public TextStringManipulator(TextString oPrimitive)
      :base(oPrimitive)
    {
      // Uses the same winding fill as the primitive's outline.
      Shape.FillMode = FillMode.Winding;
    }
  }
}
