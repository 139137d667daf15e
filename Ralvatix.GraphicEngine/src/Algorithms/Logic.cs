using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using Ralvatix.GraphicEngine.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Colors;

namespace Ralvatix.GraphicEngine.Algorithms
{
	#region Logic
	/// <summary>
	/// Логика.
	/// </summary>
	[Serializable]
	public abstract class Logic : ISerializable {
		/// <summary>
		/// Имя.
		/// </summary>
		internal string LogicName;

		/// <summary>
		/// Уставки.
		/// </summary>
		internal Sets LogicSets;

		/// <summary>
		/// Тип значения.
		/// </summary>
		internal CombinationsTableValueType LogicValueType;
		#region .ctor
		/// <summary>
		/// Конструктор.
		/// </summary>
		protected Logic() {
			// The base default constructor does not set LogicValueType; each subclass's default
			// constructor does.
			LogicName = "Logic";
			LogicSets = new Sets();
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="nam">Имя.</param>
		/// <param name="newSets">Сочетания уставок.</param>
		protected Logic(string nam, Sets newSets) {
			// Sets are cloned so that a clone does not share its row cells with the source.
			if (newSets == null)
				throw new ArgumentNullException("newSets", GraphicEngine.Resources.Strings.ArgumentNull);
			LogicName = nam;
			LogicSets = (Sets)newSets.Clone();
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		protected Logic(SerializationInfo info, StreamingContext context) {
			if(info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			if (SerializationUtilities.IsValueExists("LogicName", info))
				LogicName = (string)(info.GetString("LogicName"));

			if (SerializationUtilities.IsValueExists("LogicSets", info))
				LogicSets = (Sets)(info.GetValue("LogicSets", typeof(Sets)));

			// Without this key LogicValueType keeps the enum's default value.
			if (SerializationUtilities.IsValueExists("LogicValueType", info))
				LogicValueType = (CombinationsTableValueType)(info.GetValue("LogicValueType", typeof(CombinationsTableValueType)));
		}
		#endregion .ctor

		#region Methods

		/// <summary>
		/// Сериализовать объект.
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			info.AddValue("LogicName", LogicName);
			info.AddValue("LogicSets", LogicSets);
			info.AddValue("LogicValueType", LogicValueType);
		}
		#endregion Methods

		#region Properties

		/// <summary>
		/// Получает или задает имя.
		/// </summary>
		public string Name {
			get { return LogicName; }
			set { LogicName = value; }
		}

		/// <summary>
		/// Получает или задает сочетание уставок.
		/// </summary>
		public Sets Sets {
			get { return LogicSets; }
			set { LogicSets = value; }
		}
		/// <summary>
		/// Получает тип значения.
		/// </summary>
		public CombinationsTableValueType ValueType {
			get { return LogicValueType; }
		}
		#endregion
	}
	#endregion Logic
	#region LogicBrush
	/// <summary>
	/// Логика Brush.
	/// </summary>
	public class LogicBrush : Logic, ICloneable
	{
		internal BrushX LogicBrushValue;
		#region .ctor
		/// <summary>
		/// Конструктор.
		/// </summary>
		public LogicBrush()
		{
			// Both constructors set the value type; this one also sets a white solid brush.
			LogicValueType = CombinationsTableValueType.Brush;
			BrushValue = BrushX.CreateSolid(Color.White);
		}
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="name">Имя.</param>
		/// <param name="sets">Уставки.</param>
		/// <param name="brush">Кисть.</param>
		public LogicBrush(string name, Sets sets, BrushX brush)
			: base(name, sets)
		{
			// The brush is stored by reference, so a clone and its source share one BrushX.
			LogicValueType = CombinationsTableValueType.Brush;
			BrushValue = brush;
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		protected LogicBrush(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			// Data without the key gives a null brush, not the default white solid brush.
			if (SerializationUtilities.IsValueExists("BrushValue", info))
				BrushValue = (BrushX)(info.GetValue("BrushValue", typeof(BrushX)));
			else
				BrushValue = null;
		}
		#endregion .ctor

		#region Methods

		/// <summary>
		/// Сериализовать объект.
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base writes the shared fields first; a null info therefore throws from the base, not
			// from the check below.
			base.GetObjectData(info, context);
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			info.AddValue("BrushValue", BrushValue);
		}

		/// <summary>
		/// Создает новый объект, являющийся копией текущего экземпляра.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		public object Clone()
		{
			return new LogicBrush(LogicName, Sets, BrushValue);
		}
		#endregion Methods

		#region Properties
		/// <summary>
		/// Brush.
		/// </summary>
		public BrushX BrushValue
		{
			get{ return LogicBrushValue; }
			set{ LogicBrushValue = value; }
		}
		#endregion
	}
	#endregion LogicBrush
	#region LogicColor

	/// <summary>
	/// Логики, возвращающие значение Color.
	/// </summary>
	public class LogicColor : Logic, ICloneable {

		/// <summary>
		/// Цвет.
		/// </summary>
		internal Color LogicColorValue;
		#region .ctor

		/// <summary>
		/// Конструктор.
		/// </summary>
		public LogicColor() {
			// Both constructors set the Color value type.
			LogicValueType = CombinationsTableValueType.Color;
			LogicColorValue = Color.White;
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="name">Имя.</param>
		/// <param name="sets">Уставки.</param>
		/// <param name="color">Цвет.</param>
		public LogicColor(string name, Sets sets, Color color)
			: base(name, sets) {
			LogicValueType = CombinationsTableValueType.Color;
			LogicColorValue = color;
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		protected LogicColor(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			// Data without the key gives Color.Empty, not the white used by the default
			// constructor.
			if (SerializationUtilities.IsValueExists("LogicColorValue", info))
				LogicColorValue = (Color)(info.GetValue("LogicColorValue", typeof(Color)));
			else
				LogicColorValue = Color.Empty;
		}
		#endregion .ctor

		#region Methods

		/// <summary>
		/// Сериализовать объект.
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			info.AddValue("LogicColorValue", LogicColorValue);
		}

		/// <summary>
		/// Создает новый объект, являющийся копией текущего экземпляра.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		public object Clone() {
			return new LogicColor(LogicName, LogicSets, LogicColorValue);
		}
		#endregion Methods
		#region Свойства

		/// <summary>
		/// Цвет.
		/// </summary>
		public Color ColorValue{
			get { return LogicColorValue; }
			set { LogicColorValue = value; }
		}
		#endregion
	}
	#endregion LogicСolor


}
