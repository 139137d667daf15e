using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Reflection;

using Ralvatix.Tools.CustomSerialize;

using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Класс, реализующий примитив "Дуга".
	/// </summary>
	[Serializable]
	public class Arc : Figure, IArcProperty
	{
		#region Данные
		/// <summary>
		/// Начальный угол дуги в градусах
		/// </summary>
		protected float m_fStartAngle;

		/// <summary>
		/// Конечный угол дуги в градусах
		/// </summary>
		protected float m_fEndAngle;
		#endregion Данные

		/// <summary>
		/// Конструктор создания дефолтного примитива
		/// </summary>
		public Arc()
		{
			LineJoin = LineJoin.Round;
			HitTestMode = HitTestModes.OutlineOnly;

			m_sName = ToString();
			m_fStartAngle = 0;
			m_fEndAngle = -57;
		}

		#region Serialize/Deserialize
		/// <summary>
		/// Конструктор десериализации
		/// </summary>
		/// <param name="info">Информация о сериализованных данных</param>
		/// <param name="context">Информация о потоке</param>
		protected Arc(System.Runtime.Serialization.SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Получить информацию о начальном угле дуги
			m_fStartAngle = info.GetSingle("BeginAngle");
			// Получить информацию о конечном угле дуги
			m_fEndAngle = info.GetSingle("EndAngle");
		}

		/// <summary>
		/// Создание примитива Arc при десериализации потоков нового формата.
		/// </summary>
		/// <param name="deserializer">Десериализатор.</param>
		public static object Create(ICustomDeserializer deserializer)
		{
			// OnDeserialization is called with null so the figure is rebuilt, as after binary
			// deserialization.
			Arc arc = new Arc(deserializer);
			arc.OnDeserialization(null);
			return arc;
		}

		/// <summary>
		/// Конструктор десериализации потоков нового формата.
		/// </summary>
		/// <param name="deserializer">Десериализатор.</param>
		protected Arc(ICustomDeserializer deserializer) : base(deserializer)
		{
			// Format version written by Serialize; any other version throws, so a change to the
			// layout needs a new number and a branch here.
			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				m_fStartAngle = deserializer.ReadSingle();
				m_fEndAngle = deserializer.ReadSingle();
			}
			else
				throw new NotImplementedException(String.Format("Ralvatix.GraphicEngine.Primitives.Arc: Unknown serialize version \"{0}\"", version));
		}

		#region GetObjectData
		/// <summary>
		/// Реализация интерфейса ISerializable. Вызывается при сериализации объекта.
		/// </summary>
		/// <param name="info">Информация о сериализуемых данных</param>
		/// <param name="context">Информация о потоке, в который производится запись данных</param>
		/// <remarks>Переопределенный метод</remarks>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Keys must match the ones read in the deserialization constructor; "BeginAngle" is
			// stored for the start angle.
			info.AddValue("BeginAngle", BeginAngle);
			info.AddValue("EndAngle", EndAngle);
			base.GetObjectData(info, context);
		}
		#endregion GetObjectData

		#region Serialize
		/// <summary>
		/// Сериализация в поток с использованием нового формата.
		/// </summary>
		/// <param name="serializer">Сериализатор.</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			// Base data is written before the version and angles, matching the read order in the
			// deserializer constructor.
			base.Serialize(serializer);

			serializer.Write(1);
			serializer.Write(BeginAngle);
			serializer.Write(EndAngle);
		}
		#endregion Serialize
		#endregion Serialize/Deserialize

		#region Свойства
		/// <summary>
		/// Начальный угол дуги
		/// </summary>
		[LCategory("PrimitiveArc")]
		[LDescription("Description_Arc_BeginAngle")]
		[LDisplayName("Property_Arc_BeginAngle")]
		[TypeConverter(typeof(FloatTypeConverter))]
		[Ralvatix.Tools.PropertyGridCustomize.SortIndex(50)]
		[Transform]
		[DefaultValue(0f)]
		public virtual float BeginAngle
		{
			get { return m_fStartAngle; }
			set
			{
				// Проверка изменения значения (может не изменяться только для локов, например маркеров изменения угла дуги)
				if (value == m_fStartAngle)
				{
					return;
				}

				// Опрос примитива о возможности изменения данного свойства
				OnPrimitiveChanging();

				PropertyBeforeChange("BeginAngle");

				// The undo command records the old value, because the field is not changed yet at
				// this point.
				object objectUndo = null;
				if (CanUndo())
				{
					// Создание блока Undo-команд
					string undoName = String.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_Arc_BeginAngle);
					GraphicEngine.UndoCommands.SimplePrimitiveUndoCommand command = new GraphicEngine.UndoCommands.SimplePrimitiveUndoCommand(undoName, this, "BeginAngle", BeginAngle);
					objectUndo = UndoPolicy.BeginTransaction(command);
				}

				try
				{
					// Приведение угла к диапазону (-180; 180]
					float val = value - (float)Math.Floor(value / 360) * 360;
					if (Math.Abs(val) > 180)
						val = val - 360;

					// Новое значение угла
					m_fStartAngle = val;

					// Перестроение фигуры
					if (!IsLockUpdate)
					{
						GenerateFigure(this);
					}

					PropertyAfterChange("BeginAngle");
				}
				catch (Exception)
				{
					if (CanUndo())
					{
						UndoPolicy.RollbackTransaction(objectUndo);
					}
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

				// Commit happens only after the try block succeeds, so a failed change never
				// leaves an open or committed transaction.
				if (CanUndo())
				{
					UndoPolicy.CommitTransaction(objectUndo);
				}
			}
		}

		/// <summary>
		/// Конечный угол дуги
		/// </summary>
		[LCategory("PrimitiveArc")]
		[LDescription("Description_Arc_EndAngle")]
		[LDisplayName("Property_Arc_EndAngle")]
		[TypeConverter(typeof(FloatTypeConverter))]
		[Ralvatix.Tools.PropertyGridCustomize.SortIndex(51)]
		[Transform]
		[DefaultValue(-57f)]
		public virtual float EndAngle
		{
			get { return m_fEndAngle; }
			set
			{
				// Проверка изменения значения (может не изменяться только для локов, например маркеров изменения угла дуги)
				if (value == m_fEndAngle)
				{
					return;
				}

				// Опрос примитива о возможности изменения данного свойства
				OnPrimitiveChanging();

				PropertyBeforeChange("EndAngle");

				object objectUndo = null;
				if (CanUndo())
				{
					// Создание блока Undo-команд
					string undoName = String.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_Arc_EndAngle);
					GraphicEngine.UndoCommands.SimplePrimitiveUndoCommand command = new GraphicEngine.UndoCommands.SimplePrimitiveUndoCommand(undoName, this, "EndAngle", EndAngle);
					objectUndo = UndoPolicy.BeginTransaction(command);
				}

				try
				{
					// Приведение угла к диапазону (-180; 180]
					float val = value - (float)Math.Floor(value / 360) * 360;
					if (Math.Abs(val) > 180)
						val = val - 360;

					// Новое значение угла
					m_fEndAngle = val;

					// Перестроение фигуры
					if (!IsLockUpdate)
					{
						GenerateFigure(this);
					}

					PropertyAfterChange("EndAngle");
				}
				catch (Exception)
				{
					if (CanUndo())
					{
						UndoPolicy.RollbackTransaction(objectUndo);
					}
					throw;
				}
				finally
				{
					OnPrimitiveChanged();
				}

				if (CanUndo())
				{
					UndoPolicy.CommitTransaction(objectUndo);
				}
			}
		}
		#endregion Свойства

		#region Переопределяемые методы
		/// <summary>
		/// Создает для примитива его манипулятор
		/// </summary>
		/// <returns>манипулятор примитива</returns>
		protected override Manipulator CreateManipulator()
		{
			return new ArcManipulator(this);
		}

		/// <summary>
		/// Генерирует представление фигуры на основе текущих геометрических свойств. 
		/// Используется при создании примитива, и при изменении его свойств.
		/// </summary>
		/// <param name="primitiveProperty">Свойства примитива для построения фигур</param>
		/// <remarks>Переопределение метода виртуального класса</remarks>
		public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
		{
			IArcProperty shape = primitiveProperty as IArcProperty;
			if (shape == null)
			{
				base.GenerateFigure(primitiveProperty);
				return;
			}

			shape.Shape.Reset();
			shape.Shape.StartFigure();

			// Все примитивы по-умолчанию рисуются против часовой стрелки.
			if (shape.BeginAngle == shape.EndAngle)
			{
				shape.Shape.AddEllipse(0, 0, Math.Abs(shape.Width), Math.Abs(shape.Height));
			}
			else
			{
				// Converts the stored angle, counted counter-clockwise, into the clockwise angle
				// GDI+ AddArc expects: -90 becomes 90, 90 becomes 270, 0 stays 0.
				float end = shape.EndAngle;
				if (end < 0)
					end = -end;
				else if (end != 0)
					end = 360 - end;

				float begin = shape.BeginAngle;
				if (begin < 0)
					begin = -begin;
				else if (begin != 0)
					begin = 360 - begin;

				// Sweep runs from end to begin, always positive. For begin 0 and end -57: end =
				// 57, begin = 0, so sweep = 360 - 57 = 303.
				float sweep;
				if (end > begin)
					sweep = 360 - (end - begin);
				else
					sweep = begin - end;

				shape.Shape.AddArc(0, 0, Math.Abs(shape.Width), Math.Abs(shape.Height), end, sweep);
			}
			// The path is built with absolute sizes and then mirrored, so negative Width or Height
			// flip the arc instead of distorting it.
			Matrix transf = new Matrix();
			if (shape.Width < 0)
				transf.Scale(-1, 1);
			if (shape.Height < 0)
				transf.Scale(1, -1);
			shape.Shape.Transform(transf);
			transf.Dispose();
		}
		#endregion Переопределяемые методы

		#region Методы
		/// <summary>
		/// Возвращает название примитива
		/// </summary>
		/// <returns>название примитива</returns>
		public override string ToString()
		{
			return Strings.Arc;
		}

		/// <summary>
		/// Иконка примитива
		/// </summary>
        [Browsable(false)]
        public override System.Drawing.Icon Icon
		{
			get
			{
                // A new Icon is built on each read of this property.
                using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveArc.ico"))
                    return new System.Drawing.Icon(stream);
			}
		}
		#endregion Методы
	}
}
