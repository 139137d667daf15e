/*
 * Implements a rotatable text-block primitive that draws word-wrapped text inside its own
 * rectangle, using a chosen font, color, alignment, trimming mode, line spacing and transparency.
 * The fields hold the state, and a MultilineTextRenderer does the drawing. Each setter for text,
 * font, color, alignment, trimming, interval, transparency or size copies its new value into that
 * renderer, so the renderer must be built before any of those setters run. Most setters wrap the
 * change in change notifications and an undo transaction. Two persistence paths exist: named keys
 * through GetObjectData and the SerializationInfo constructor, and a versioned custom stream
 * through Serialize and the ICustomDeserializer constructor, whose read order must match the write
 * order. Hit testing measures the text itself with GDI+ rather than asking the renderer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.PropertyWindow;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.GraphicEngine.UndoCommands;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// [ru]Элемент представляющий блок текста. 
	/// Содержит логику обработки и отрисовки текста.</summary>
	/// <summary>
	/// <para>Текст выводится в пределах прямоугольной области, заданной текущими размерами графического примитива,</para>
	/// <para>с использованием текущих характеристик выводимого текста: цвет, шрифт, фон, прозрачность и t.д.</para>
	/// <para>Текст автоматически переносится словам при несоответствии его длины текущей ширине графического примитива.</para>
	/// </summary>
	[Serializable]
	[TypeDescriptionProvider(typeof(RtfTextTypeDescriptionProvider))]
	public class RtfText : RotablePrimitive, 
		IRtfTextProperty, 
		IRotablePrimitiveProperty, 
		IPrimitiveProperty, 
		ITransparentable
	{
		#region Field members

		/// <summary>[ru]Шрифт</summary>
		protected Font m_font; 
		
		/// <summary>[ru]Текст</summary>
		protected string m_text;

        /// <summary>[ru]Прозрачность</summary>
        private float m_transparency;

		/// <summary>[ru]Цвет текста</summary>
		private Color m_textColor;

        /// <summary>[ru]Выравнивание текста</summary>
        private RtfTextAlignment m_textAlignment;

        /// <summary>[ru]Формат вывода текста. Автоматически обновляется при изменении других свойств текст</summary>
        private MultilineTextRenderer m_textRenderer;

        /// <summary>[ru]Тип межстрочного интервала</summary>
		private RtfTextIntervalType m_rtftextIntervalType;

		/// <summary>[ru]Множитель межстрочного интервала</summary>
		private float m_rtftextIntervalFactor;

		/// <summary>[ru]Перенос слов длинее ширины строки</summary>
		private RtfTextTrimming m_trimming;

		#endregion


		#region Constructors

		/// <summary>
		/// [ru]Создает новый объект типа RtfText
		/// </summary>
		public RtfText()
		{
			// The defaults must be assigned before the renderer is built on the following lines.
			// The interval, color and string format used to build the renderer are all read from
			// these fields.
			m_sName = Strings.RtfText;
			m_font = FontHelper.CreateFont("Arial", 12f, GraphicsUnit.Point);
			m_text = Strings.Text;
			m_textColor = Color.Black;
		    m_textAlignment = RtfTextAlignment.Left;
			m_trimming = RtfTextTrimming.Word;
			// Minimum makes GetTextRenderInterval return 0, so the initial renderer gets a zero
			// interval. The interval factor keeps its default value of 0.
			m_rtftextIntervalType = RtfTextIntervalType.Minimum;

			// The renderer is created from the inherited Size before the default size is set. This
			// order matters because the overridden Size setter writes to m_textRenderer, which
			// must not be null at that point.
			m_textRenderer = new MultilineTextRenderer(Size, m_text, m_font, GetTextRenderInterval())
			                 	{
			                 		Color = Helpers.RecursiveGetTransparencyValue(this, TextColor),
			                 		Format = GetTextRendererStringFormat()
			                 	};
			// This assignment goes through the overridden Size setter, so the renderer's
			// ClientSize also becomes 125×20.
			Size = new SizeF(125, 20);
		}

		#endregion


		#region Serialization

		/// <summary>
		/// [ru]Создает новый элемент типа RtfText и производит его инициализацию значениями из info
		/// </summary>
		/// <param name="info">Содержит сериализованные данные, которые необходимы для инициализации свойства Text</param>
		/// <param name="context">Контекст сериализации, который задает, откуда пришел поток, и куда он сериализован</param>
		protected RtfText(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The keys read here are the same ones written by GetObjectData. The font is rebuilt
			// from its name, size, style and unit rather than read back as a Font object.
			m_transparency = info.GetSingle("Transparency");
			float fontSize = info.GetSingle("FontSize");
			string fontName = info.GetString("FontName");
			FontStyle fontStyle = (FontStyle) info.GetValue("FontStyle", typeof (FontStyle));
			GraphicsUnit fontUnit = (GraphicsUnit)info.GetValue("FontUnit", typeof(GraphicsUnit));
			m_font = FontHelper.CreateFont(fontName, fontSize, fontStyle, fontUnit);
			m_text = info.GetString("Text");
			m_textColor = (Color) info.GetValue("TextColor", typeof (Color));
            // If TextAlignment is absent from the data, m_textAlignment keeps the default value of
            // its enum type.
            if(SerializationUtilities.IsValueExists("TextAlignment", info))
            {
                m_textAlignment = (RtfTextAlignment)info.GetValue("TextAlignment", typeof(RtfTextAlignment));
            }
            // Missing keys fall back to the same defaults the parameterless constructor uses:
            // interval type Minimum, factor 0 and trimming Word.
            m_rtftextIntervalType = SerializationUtilities.IsValueExists("RtfTextIntervalType", info) ? (RtfTextIntervalType)SerializationUtilities.GetValue<RtfTextIntervalType>(info, "RtfTextIntervalType") : RtfTextIntervalType.Minimum;
			m_rtftextIntervalFactor = SerializationUtilities.IsValueExists("RtfTextIntervalFactor", info) ? SerializationUtilities.GetValue<float>(info, "RtfTextIntervalFactor") : 0f;
			m_trimming = SerializationUtilities.GetValueOrDefault(info, "Trimming", RtfTextTrimming.Word);
			
			// The renderer is built last because GetTextRenderInterval and
			// GetTextRendererStringFormat read the fields restored above.
			m_textRenderer = new MultilineTextRenderer(Size, m_text, m_font, GetTextRenderInterval())
			                 	{
			                 		Color = Helpers.RecursiveGetTransparencyValue(this, TextColor),
			                 		Format = GetTextRendererStringFormat()
			                 	};
		}
		
		/// <summary>
		/// [ru]Десериализация. Вызывается из filter'а.
		/// </summary>
		/// <param name="deserializer"></param>
		/// <returns></returns>
		public static object Create(ICustomDeserializer deserializer)
		{
			// The object is first built from the stream and then finished through
			// OnDeserialization(null), mirroring the standard deserialization callback.
			RtfText result = new RtfText(deserializer);
			result.OnDeserialization(null);
			return result;
		}

		/// <summary>
		/// [ru]Десериализация. Вызывается из filter'а.
		/// </summary>
		/// <param name="deserializer"></param>
		protected RtfText(ICustomDeserializer deserializer) : base(deserializer)
		{
			// This version number is the one written by Serialize, currently 3. Each version block
			// below reads, in a fixed order, only the fields added in that version.
			Int32 currentVersion = deserializer.ReadInt32();
			if (currentVersion >= 1)
			{
				// Version 1 fields are text, color, transparency, font and alignment. The order
				// must stay identical to the writes in Serialize.
				m_text = deserializer.ReadString();
				m_textColor = CustomSerializerHelper.ReadColor(deserializer);
				m_transparency = deserializer.ReadSingle();
				try
				{
					// A font that cannot be read is replaced by FontHelper.DefaultFont and logged
					// as a warning, so deserialization continues instead of failing.
					m_font = CustomSerializerHelper.ReadFont(deserializer);
				}
				catch (Exception ex)
				{
					m_font = Ralvatix.Tools.FontHelper.DefaultFont;
					if (GraphicEngineLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
					{
						GraphicEngineLog.Trace.TraceData(TraceEventType.Warning,
						                                 0,
						                                 string.Format(
						                                 	"Ошибка чтения при десериализации: {1} {0}", ex.Message, m_sName));
					}
				}
				m_textAlignment = (RtfTextAlignment)deserializer.ReadInt32();
				// These are the values used for version-1 data. A version-2 stream overwrites them
				// in the next block.
				m_rtftextIntervalType = RtfTextIntervalType.Minimum;
				m_rtftextIntervalFactor = 0f;
			}
			if(currentVersion >= 2)
			{
				try
				{
					// Each version-2 field has its own try/catch, so a failed read falls back to
					// Minimum or 0, logs a warning, and loading goes on.
					m_rtftextIntervalType = (RtfTextIntervalType) deserializer.ReadInt32();
				}
				catch(Exception ex)
				{
					m_rtftextIntervalType = RtfTextIntervalType.Minimum;
					if (GraphicEngineLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
					{
						GraphicEngineLog.Trace.TraceData(TraceEventType.Warning,
						                                 0,
						                                 string.Format(
						                                 	"Ошибка чтения при десериализации: {1} {0}", ex.Message, m_sName));
					}
				}
				try
				{
					m_rtftextIntervalFactor = deserializer.ReadSingle();
				}
				catch(Exception ex)
				{
					RtfTextIntervalFactor = 0f;
					if (GraphicEngineLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
					{
						GraphicEngineLog.Trace.TraceData(TraceEventType.Warning,
						                                 0,
						                                 string.Format(
						                                 	"Ошибка чтения при десериализации: {1} {0}", ex.Message, m_sName));
					}
				}

				// Word is the trimming mode for version-2 data. Version 3 overwrites it with the
				// stored value.
				m_trimming = RtfTextTrimming.Word;			
			}
			if(currentVersion >= 3)
			{
			     m_trimming = (RtfTextTrimming)deserializer.ReadInt32();
			}
			
			// Any version of 4 or higher is rejected, because its layout after the version-3
			// fields is unknown.
			if (currentVersion >= 4)
			{
				throw new NotImplementedException(string.Format("Ralvatix.GraphicEngine.Primitives.RtfText: Unknown serialize version \"{0}\"", currentVersion));
			}

			// The renderer is rebuilt after all the version blocks so that it reflects whatever
			// values they produced.
			m_textRenderer = new MultilineTextRenderer(Size, m_text, m_font, GetTextRenderInterval())
			                 	{
			                 		Color = Helpers.RecursiveGetTransparencyValue(this, TextColor),
			                 		Format = GetTextRendererStringFormat(),
									Interval = GetTextRenderInterval()
			                 	};
		}
		
		#endregion


		#region Public Properties

		/// <summary>
		/// [ru]Текст, выводимый на экран
		/// </summary>
		[LCategory("Text")]
		[LDescription("Description_RtfText_Text")]
		[LDisplayName("Property_RtfText_Text")]
		[SortIndex(50)]
		[Transform]
		[Editor(typeof(RtfTextPrimitiveTextUITypeEditor), typeof(UITypeEditor))]
		public virtual string Text
		{
			get { return m_text;}
			set
			{
				// Assigning the same string returns before any change notification or undo record.
				if (m_text == value)
					return;
				OnPrimitiveChanging();
				PropertyBeforeChange("Text");
				object transaction = null;
				if (CanUndo())
				{
					string name = string.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_RtfText_Text);
					// The undo command stores the current text, which is still the old value at
					// this point, under the property name "Text".
					UndoCommand undo = new SimplePrimitiveUndoCommand(name, this, "Text", Text);
					transaction = UndoPolicy.BeginTransaction(undo);
				}
				// If anything in the body throws, the undo transaction is rolled back and the
				// exception is rethrown. OnPrimitiveChanged still runs in the finally block. The
				// transaction is committed only when the body succeeds.
				try
				{
					m_text = value;
					PropertyAfterChange("Text");
					Update();
					// The renderer is updated last, after PropertyAfterChange and Update, so it
					// always ends up holding m_text.
					m_textRenderer.Text = m_text;
				}
				catch (Exception)
				{
					if (CanUndo())
					{
						UndoPolicy.RollbackTransaction(transaction);
					}
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

				if (CanUndo())
				{
					UndoPolicy.CommitTransaction(transaction);
				}
			}
		}

		/// <summary>
		/// [ru]Шрифт, которым отрисовывается текст
		/// </summary>
		[LCategory("Text")]
		[LDescription("Description_RtfText_Font")]
		[LDisplayName("Property_RtfText_Font")]
		[SortIndex(51)]
		[TypeConverter(typeof(LFontConverter))]
		public Font Font
		{
			get { return m_font;}
			set
			{
				// A null font is rejected with a FormatException before any notification or undo
				// step.
				if (value == null) 
					throw new FormatException();
				// Font.Equals compares font attributes, so assigning a different Font instance
				// with the same settings is ignored.
				if (Equals(value, m_font) )
					return;

				OnPrimitiveChanging();
				PropertyBeforeChange("Font");

				object transaction = null;
				if (CanUndo())
				{
					string name = string.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_RtfText_Font);
					UndoCommand undo = new SimplePrimitiveUndoCommand(name, this, "Font", Font);
					transaction = UndoPolicy.BeginTransaction(undo);
				}
				try
				{
					m_font = value;
					PropertyAfterChange("Font");
					Update();
					m_textRenderer.Font = value;
					// The interval is recomputed because every interval type except Minimum scales
					// with Font.Height.
					m_textRenderer.Interval = GetTextRenderInterval();
				}
				catch (Exception)
				{
					if (CanUndo())
					{
						UndoPolicy.RollbackTransaction(transaction);
					}
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}
				if (CanUndo())
				{
					UndoPolicy.CommitTransaction(transaction);
				}
			}
		}
		
		/// <summary>
		/// [en]Text intervals type
		/// </summary>
		[LCategory("Text")]
		[LDisplayName("Property_RtfText_RtfTextIntervalType")]
		[LDescription("Description_RtfText_RtfTextIntervalType")]
		[Transform]
		[DefaultValue(RtfTextIntervalType.Minimum)]
		[SortIndex(54)]
		public RtfTextIntervalType RtfTextIntervalType
		{
			get
			{
				return m_rtftextIntervalType;
			}
			set
			{
				if (m_rtftextIntervalType == value)
					return;

				string name = string.Format(Strings.UndoCommand_Primitive_Property,
				                            Strings.Property_RtfText_RtfTextIntervalType);
				// When CreateTransaction returns null, nothing is committed. The property still
				// changes, just without an undo record.
				using (
					Transaction transaction = SimpleUndoCommand.CreateTransaction(UndoPolicy, name, this,
					                                                              "RtfTextIntervalType",
					                                                              m_rtftextIntervalType))
				{
					OnPrimitiveChanging();
					PropertyBeforeChange("RtfTextIntervalType");
					m_rtftextIntervalType = value;
					// Unlike the Text and Font setters, this setter does not call Update(). The
					// new spacing only reaches the renderer through its Interval.
					m_textRenderer.Interval = GetTextRenderInterval();
					PropertyAfterChange("RtfTextIntervalType");
					OnPrimitiveChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// [ru]Множитель межстрочного интервала. Только для RtfTextIntervalType=RtfTextIntervalType.Factor
		/// </summary>
		[LCategory("Text")]
		[LDisplayName("Property_RtfText_RtfTextIntervalFactor")]
		[LDescription("Description_RtfText_RtfTextIntervalFactor")]
		[Transform]
		[SortIndex(55)]
		public float RtfTextIntervalFactor
		{
			get
			{
				return m_rtftextIntervalFactor;
			}
			set
			{
				// The difference of two floats is below float.Epsilon only when it is exactly 0,
				// so this test amounts to exact equality. For example, changing 1.5 to 1.5000001
				// still counts as a change.
				if (Math.Abs(m_rtftextIntervalFactor - value) < float.Epsilon)
					return;
				string name = string.Format(Strings.UndoCommand_Primitive_Property,
				                            Strings.Property_RtfText_RtfTextIntervalFactor);
				using (
					Transaction transaction = SimpleUndoCommand.CreateTransaction(
						UndoPolicy, name, this, "RtfTextIntervalFactor", m_rtftextIntervalFactor))
				{
					OnPrimitiveChanging();
					PropertyBeforeChange("RtfTextIntervalFactor");
					m_rtftextIntervalFactor = value;
					// The interval is pushed to the renderer even when the interval type is not
					// Factor. In that case the factor does not affect the result.
					m_textRenderer.Interval = GetTextRenderInterval();
					PropertyAfterChange("RtfTextIntervalFactor");
					OnPrimitiveChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// [ru]Получить интервал межстрочных расстояний
		/// </summary>
		/// <returns></returns>
		internal float GetTextRenderInterval()
		{
			// Converts the spacing type into a pixel distance based on Font.Height. For a
			// Font.Height of 19, this gives Single 19, Sesquialteral 28.5, Double 38, and Factor
			// with 1.2 gives 22.8. Minimum and any unlisted value give 0.
			switch (m_rtftextIntervalType)
			{
				case RtfTextIntervalType.Minimum:
					return 0;
				case RtfTextIntervalType.Single:
					return Font.Height;
				case RtfTextIntervalType.Sesquialteral:
					return Font.Height * 1.5f;
				case RtfTextIntervalType.Double:
					return Font.Height * 2;
				case RtfTextIntervalType.Factor:
					return Font.Height * m_rtftextIntervalFactor;
				default: return 0;
			}
		}
		
		/// <summary>
		/// [ru]Цвет, используемый для вывода текста
		/// </summary>
		[LCategory("Text")]
		[LDescription("Description_RtfText_TextColor")]
		[LDisplayName("Property_RtfText_TextColor")]
		[SortIndex(52)]
		[Transform]
		public Color TextColor
		{
			get { return m_textColor;}
			set
			{
				if (value == m_textColor)
					return;
				OnPrimitiveChanging();
				PropertyBeforeChange("TextColor");
				object transaction = null;
				if (CanUndo())
				{
					string name = string.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_RtfText_TextColor);
					UndoCommand undo = new SimplePrimitiveUndoCommand(name, this, "TextColor", m_textColor);
					transaction = UndoPolicy.BeginTransaction(undo);
				}
				try
				{
					m_textColor = value;
					PropertyAfterChange("TextColor");
					Update();
					// The renderer gets the text color adjusted by RecursiveGetTransparencyValue,
					// not the raw m_textColor.
					m_textRenderer.Color = Helpers.RecursiveGetTransparencyValue(this, m_textColor);
				}
				catch (Exception)
				{
					if (CanUndo())
					{
						UndoPolicy.RollbackTransaction(transaction);
					}
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}
				if (CanUndo())
				{
					UndoPolicy.CommitTransaction(transaction);
				}
			}
		}
		
		/// <summary>
		/// [eu]Sets the horizontal text alignment
		/// </summary>
		[LCategory("Text")]
		[LDescription("Description_RtfText_TextAlignment")]
		[LDisplayName("Property_RtfText_TextAlignment")]
		[SortIndex(53)]
		public virtual RtfTextAlignment TextAlignment
		{
			get { return m_textAlignment; }
			set
			{
				if (m_textAlignment == value)
					return;
				OnPrimitiveChanging();
				PropertyBeforeChange("TextAlignment");
				object transaction = null;
				if (CanUndo())
				{
					string name = string.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_RtfText_TextAlignment);
                    UndoCommand undo = new SimplePrimitiveUndoCommand(name, this, "TextAlignment", TextAlignment);
					transaction = UndoPolicy.BeginTransaction(undo);
				}
				try
				{
					m_textAlignment = value;
					PropertyAfterChange("TextAlignment");
					Update();
					// Alignment lives in the StringFormat, so the renderer receives a freshly
					// built format.
					m_textRenderer.Format = GetTextRendererStringFormat();
				}
				catch (Exception)
				{
					if (CanUndo())
					{
						UndoPolicy.RollbackTransaction(transaction);
					}
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}
				if (CanUndo())
				{
					UndoPolicy.CommitTransaction(transaction);
				}
			}
		}

		/// <summary>
		/// [ru]Способ переноса текста, не помещающегося в ширину строки
		/// </summary>
		[LCategory("Text")]
		[LDescription("Description_RtfText_TextTrimming")]
		[LDisplayName("Property_RtfText_TextTrimming")]
		[Transform]
		[DefaultValue(RtfTextTrimming.Word)]
		[SortIndex(56)]
		public RtfTextTrimming Trimming
		{
			get
			{
				return m_trimming;
			}
			set
			{
				if (m_trimming == value)
					return;
				// Unlike the other setters, OnPrimitiveChanging and PropertyBeforeChange run
				// before the undo transaction is created. The undo name here is a fixed literal
				// rather than a resource string.
				OnPrimitiveChanging();
				PropertyBeforeChange("Trimming");
				using (Transaction transaction = PropertyCommand<RtfTextTrimming>.CreateTransaction(UndoPolicy, "Перенос текста", this, "Trimming",
				                                                                m_trimming))
				{
					m_trimming = value;
					// The renderer receives the new format before PropertyAfterChange and Update
					// are called.
					m_textRenderer.Format = GetTextRendererStringFormat();
					PropertyAfterChange("Trimming");
					OnPrimitiveChanged();
					Update();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// [ru]Формат строки
		/// </summary>
		/// <returns></returns>
		private StringFormat GetTextRendererStringFormat()
		{
			// A new StringFormat is created on every call, and the receiving renderer is given
			// each instance.
			StringFormat temp = new StringFormat();
			switch (m_textAlignment)
			{
				case RtfTextAlignment.Left:
					// A negative Width means the primitive is mirrored horizontally, so Left and
					// Right swap between Near and Far. For example, Left with Width −125 becomes
					// Far. Center does not depend on the sign.
					temp.Alignment = (Width >= 0)
					                 	? StringAlignment.Near
					                 	: StringAlignment.Far;
					break;
				case RtfTextAlignment.Center:
					temp.Alignment = StringAlignment.Center;
					break;
				case RtfTextAlignment.Right:
					temp.Alignment = (Width >= 0)
					                 	? StringAlignment.Far
					                 	: StringAlignment.Near;
					break;
				default:
					temp.Alignment = (Width >= 0)
					                 	? StringAlignment.Near
					                 	: StringAlignment.Far;
					break;
			}
			// Only Character and Word map to a GDI+ trimming mode. Any other value gives
			// StringTrimming.None.
			switch (m_trimming)
			{
				case RtfTextTrimming.Character:
					temp.Trimming = StringTrimming.Character;
					break;
				case RtfTextTrimming.Word:
					temp.Trimming = StringTrimming.Word;
					break;
				default:
					temp.Trimming = StringTrimming.None;
					break;
			}
			return temp;
		}

		/// <summary>
		/// [ru]Кисть, которая используется для вывода текста. Формируется из цвета текста
		/// </summary>
		[Browsable(false)]
		public SolidBrush Brush
		{
			get
			{
				// The brush color includes transparency in the same way as the renderer's color. A
				// new SolidBrush is created on each get, so whoever reads this property holds a
				// disposable object.
				Color result = Helpers.RecursiveGetTransparencyValue(this, TextColor);

				SolidBrush Brush = new SolidBrush(result);

				return Brush;
			}
		}
		
		/// <summary>
		/// [ru]Коэффициент прозрачности текста
		/// </summary>
		[Editor(typeof(UIPercentValueTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(PercentTypeConverter))]
		[Browsable(true)]
		[SortIndex(54)]
		[LCategory("General")]
		[LDescription("Description_Transparency")]
		[LDisplayName("Property_Transparency")]
		[DefaultValue(0f)]
		public virtual float Transparency
		{
			get { return m_transparency;}
			set
			{
				// The equality check happens before clamping. Setting 150 while the value is
				// already 100 therefore still passes this check and goes through notification and
				// undo, even though it ends up stored as 100.
				if (Math.Abs(value - m_transparency) < float.Epsilon)
					return;
				// The value is clamped to the 0–100 range, for example −5 becomes 0 and 150
				// becomes 100.
				if (value < 0)
				{
					value = 0f;
				}
				if (value > 100)
				{
					value = 100f;
				}

				object transaction = null;

				try
				{
					OnPrimitiveChanging();
					PropertyBeforeChange("Transparency");

					if (CanUndo())
					{
						string name = string.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_Transparency);
						UndoCommand undo = new SimplePrimitiveUndoCommand(name, this, "Transparency", Transparency);
						transaction = UndoPolicy.BeginTransaction(undo);
					}

					m_transparency = value;
					PropertyAfterChange("Transparency");
					OnPrimitiveChanged();
					Update();
					// Transparency is applied to the renderer through its color, recomputed from
					// m_textColor.
					m_textRenderer.Color = Helpers.RecursiveGetTransparencyValue(this, m_textColor);
				}
				finally
				{
					// The transaction is committed in the finally block, so it is committed
					// whether or not the body throws. No rollback path exists in this setter.
					if (CanUndo())
					{
						UndoPolicy.CommitTransaction(transaction);
					}
				}
			}
		}




		#endregion


		#region IPrimitive Members

		/// <summary>
		/// [ru]Сериализация примитива.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Each key written here must match a read in the SerializationInfo constructor. The
			// font is stored as four separate values.
			info.AddValue("Text", Text);
			info.AddValue("TextColor", TextColor);
			info.AddValue("Transparency", Transparency);
			info.AddValue("FontName", Font.Name);
			info.AddValue("FontSize", Font.Size);
			info.AddValue("FontStyle", Font.Style);
			info.AddValue("FontUnit", Font.Unit);
			info.AddValue("TextAlignment", m_textAlignment);
			info.AddValue("RtfTextIntervalType", m_rtftextIntervalType);
			info.AddValue("RtfTextIntervalFactor", m_rtftextIntervalFactor);
			info.AddValue("Trimming", m_trimming);
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// [ru]Сериализация
		/// Так же используется при генерации макросов
		/// </summary>
		/// <param name="serializer"></param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// The version written here must match the highest version the ICustomDeserializer
			// constructor accepts. Writes follow the base class data and must keep the order in
			// which that constructor reads them.
			serializer.Write(3);
			serializer.Write(Text);
			CustomSerializerHelper.WriteColor(serializer, TextColor);
			serializer.Write(Transparency);
			CustomSerializerHelper.WriteFont(serializer, Font);
			serializer.Write((int)TextAlignment);
			serializer.Write((int) RtfTextIntervalType);
			serializer.Write(RtfTextIntervalFactor);
			serializer.Write((int)Trimming);
		}

		/// <summary>
		/// [ru]Дублирование
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			RtfText clone = (RtfText) base.Clone();
			// The font is cloned so that the copy holds its own Font object.
			clone.m_font = (Font) m_font.Clone();
            // The clone gets a renderer built from its own size, text, font and interval. Color
            // and format are taken from this object, whose values are equal at the moment of
            // cloning.
            clone.m_textRenderer = new MultilineTextRenderer(clone.Size, clone.Text, clone.Font, clone.GetTextRenderInterval())
                                                                      {
                                                                      	Color = Helpers.RecursiveGetTransparencyValue(this, TextColor)                                                                      	
                                                                      	, Format = GetTextRendererStringFormat()
                                                                      };

			return clone;
		}

		#endregion

		#region Overrides


		/// <summary>
		/// Метод отрисовывает компоненты (метка), необходимые для графического представления элемента
		/// </summary>
		/// <param name="g">Объект <see cref="System.Drawing.Graphics"/>. Предоставляет методы для рисования в объектах
		/// отображения</param>
		/// <param name="rg">Запрет для ActualTransform на перерисовку элементов в данной области рисования</param>
		protected override void OnDraw(Graphics g, Region rg)
		{
			RectangleF rect = new RectangleF(0, 0, Width, Height);
			// A negative Width or Height marks the primitive as mirrored along that axis. Scaling
			// the Graphics by −1 on that axis flips drawing into the mirrored area before the
			// renderer draws.
			if (Width < 0)
			{
				g.ScaleTransform(-1, 1);
				rect.X -= rect.Width;
			}
			if (Height < 0)
			{
				g.ScaleTransform(1, -1);
				rect.Y -= rect.Height;
			}
			rect = Helpers.NormalizeRect(rect);
			if (m_textAlignment == RtfTextAlignment.Left)
			{
				rect.Width += 2;
			}
			m_textRenderer.Render(g);
		}

		/// <summary>
		/// [ru]Размеры примитива
		/// </summary>
		public override SizeF Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
				// Every size change is copied to the renderer's ClientSize, so the text reflows to
				// the new width. This setter needs m_textRenderer to be non-null.
				m_textRenderer.ClientSize = value;
			}
		}

		/// <summary>
		/// [ru]Получение настоящего ограничивающего прямоугольника для примитива
		/// (с учетом порядка трансформаций: порядок разнится для различных примитивов)
		/// </summary>
		/// <returns></returns>
		public override RectangleF GetBounds(bool bOutlined, bool bAllLevels)
		{
			// An empty cached rectangle means no cached value, so bounds that really are empty are
			// recomputed on every call.
			RectangleF cachedValue = CacheBounds.GetCachedValue(bOutlined, bAllLevels);
			if (!cachedValue.IsEmpty)
			{
				return cachedValue;
			}

			// The rectangle is normalized so that a mirrored primitive with a negative Width or
			// Height still gives four proper corners.
			RectangleF rf = new RectangleF(0, 0, Width, Height);
			rf = Helpers.NormalizeRect(rf);

			PointF[] points = new PointF[4];

			points[0] = new PointF(rf.X, rf.Y);
			points[1] = new PointF(rf.X + rf.Width, rf.Y);
			points[2] = new PointF(rf.X + rf.Width, rf.Y + rf.Height);
			points[3] = new PointF(rf.X, rf.Y + rf.Height);

			// The corners are transformed into host coordinates, either through every level or one
			// level depending on bAllLevels. Under rotation, the corners no longer form an
			// axis-aligned rectangle.
			LocalToHost(points, bAllLevels);

			rf.Location = points[0];
			// Width and Height temporarily hold the maximum X and Y, and become real sizes only
			// after the subtraction below. For example, corners (10,0), (20,10), (10,20), (0,10)
			// give min (0,0) and max (20,20), so the rectangle is (0, 0, 20, 20).
			rf.Width = points[0].X;
			rf.Height = points[0].Y;

			for (int i = 0; i < 4; i++)
			{
				if (rf.X > points[i].X)
					rf.X = points[i].X;
				if (rf.Y > points[i].Y)
					rf.Y = points[i].Y;
				if (rf.Width < points[i].X)
					rf.Width = points[i].X;
				if (rf.Height < points[i].Y)
					rf.Height = points[i].Y;
			}

			rf.Width -= rf.X;
			rf.Height -= rf.Y;

			CacheBounds.UpdateCache(bOutlined, bAllLevels, rf);

			return rf;
		}

		/// <summary>
		/// [ru]Проверка попадания (self-hit-test) примитива в точку
		/// </summary>
		/// <param name="ptLocal">Точка (в локальных координатах примитива)</param>
		protected override HitTestInfo HitTest(PointF ptLocal)
		{
			HitTestInfo hitTestInfo = HitTestInfo.Empty;

			// This builds only the alignment, using the same sign rules as
			// GetTextRendererStringFormat. Trimming is not set, so the measurement uses the
			// default trimming.
			StringFormat stringFormat = new StringFormat();
			switch (TextAlignment)
			{
				case RtfTextAlignment.Left:
					stringFormat.Alignment = (Width >= 0)
					                         	? StringAlignment.Near
					                         	: StringAlignment.Far;
					break;
				case RtfTextAlignment.Center:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				case RtfTextAlignment.Right:
					stringFormat.Alignment = (Width >= 0)
					                         	? StringAlignment.Far
					                         	: StringAlignment.Near;
					break;
				default:
					stringFormat.Alignment = (Width >= 0)
					                         	? StringAlignment.Near
					                         	: StringAlignment.Far;
					break;
			}
			RectangleF textRect;

			using (stringFormat)
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				// The text is measured with a throwaway 1×1 bitmap's Graphics, with wrapping
				// limited to the primitive's size.
				textRect = new RectangleF(PointF.Empty, graphics.MeasureString(m_text, m_font, new SizeF(Width, Height), stringFormat));
			}
			
			// The measured size takes on the sign of Width and Height, so that the rectangle lies
			// on the same side of the origin as the mirrored primitive.
			textRect.Width *= Math.Sign(Width);
			textRect.Height *= Math.Sign(Height);

			// For Right alignment, or Left alignment on a mirrored primitive, the text rectangle
			// is moved to end at Width. For example, Width 125 and text width 40 give X = 85.
			if (((Width >= 0) && (TextAlignment == RtfTextAlignment.Right))
			    || ((Width < 0) && (TextAlignment == RtfTextAlignment.Left)))
			{
				textRect = new RectangleF(Width - textRect.Width, textRect.Y, textRect.Width, textRect.Height);
			}
			if (TextAlignment == RtfTextAlignment.Center)
			{
				// Centered text is placed around Width / 2. For example, Width 125 and text width
				// 40 give X = 42.5.
				textRect = new RectangleF(Width / 2 - textRect.Width / 2, textRect.Y, textRect.Width, textRect.Height);
			}
			textRect = Helpers.NormalizeRect(textRect);


			// This counts how many primitive widths the measured text spans. For example, text
			// width 300 with Width 125 gives ceil(2.4) = 3. Text that fits gives 1.
			int nFarStrings = (int) Math.Ceiling(textRect.Width/Math.Abs(Width));
			if (nFarStrings == 1)
			{
				// When the text spans exactly one width, only the measured text rectangle counts
				// as a hit, not the empty rest of the box.
				if (textRect.Contains(ptLocal))
				{
					hitTestInfo.Primitive = this;
					hitTestInfo.Element = PrimitiveElements.Self;
				}
				return hitTestInfo;
			}

			// Otherwise, the first test area is the full primitive width, with the text height
			// multiplied by the count and signed like Height.
			RectangleFX testRect = new RectangleFX(0, 0, Width, Math.Sign(Height)*textRect.Height*nFarStrings);
			
			if (testRect.Contains(ptLocal))
			{
				hitTestInfo.Primitive = this;
				hitTestInfo.Element = PrimitiveElements.Self;
				return hitTestInfo;
			}
			// The second test area starts (count − 1) heights down, and its width is count × Width
			// minus the signed text width.
			testRect = new RectangleFX(0, (nFarStrings - 1)*Height, Width*nFarStrings - textRect.Width*Math.Sign(Width), nFarStrings*Height);
			
			if (testRect.Contains(ptLocal))
			{
				hitTestInfo.Primitive = this;
				hitTestInfo.Element = PrimitiveElements.Self;
				return hitTestInfo;
			}

			return hitTestInfo;

		}

		/// <summary>
		/// [ru]Создает манипулятор и устанавливает ему указатель на текущий объект
		/// (RtfText)
		/// </summary>
		/// <returns>Новый манипулятор для текущего примитива</returns>
		/// <seealso cref="Ralvatix.GraphicEngine.Primitives.Manipulator"/>
		protected override Manipulator CreateManipulator()
		{
			// The manipulator is given this primitive as its target.
			return new RtfTextManipulator(this);
		}

		#endregion

		#region Object

		/// <summary>
		/// [ru]Текстовое представление объекта
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Strings.RtfText;
		}

		#endregion

		#region IIcon
		/// <summary>
		/// [ru]Иконка
		/// </summary>
		[Browsable(false)]
		public override Icon Icon
		{
			get
			{
				return LR.GetIcon("PrimitiveRtfText.ico");
			}
		}
		#endregion
	}
}
