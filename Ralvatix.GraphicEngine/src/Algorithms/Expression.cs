using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Ralvatix.GraphicEngine.Algorithms {
	#region Expression
	/// <summary>
	/// Algorithm defined values of the task.
	/// </summary>
	[Serializable]
	public class Expression : ICloneable, ISerializable {

		private string _name;
		private string _value;

		#region .ctor
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Expression() {
			// The default is a named expression whose value is the text "false".
			_name = "Exp";
			_value = "false";
		}
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="nam">Имя.</param>
		/// <param name="value">Значение.</param>
		public Expression(string nam, string value) {
			_name = nam;
			_value = value;
		}
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		protected Expression(SerializationInfo info, StreamingContext context) {
			// Missing keys leave the fields null.
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			if (Ralvatix.Tools.Utilities.SerializationUtilities.IsValueExists("_name", info))
				_name = info.GetString("_name");

			if (Ralvatix.Tools.Utilities.SerializationUtilities.IsValueExists("_value", info))
				_value = info.GetString("_value");
		}
		#endregion .ctor

		/// <summary>
		/// Сериализовать объект.
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			info.AddValue("_name", _name);
			info.AddValue("_value", _value);
		}
		 
		#region Свойства
		/// <summary>
		/// Имя.
		/// </summary>
		public string Name {
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// Выражение.
		/// </summary>
		public string Value {
			get { return _value; }
			set { _value = value; }
		}
		#endregion

		/// <summary>
		/// Создает новый объект, являющийся копией текущего экземпляра.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		public object Clone() {
			// Name and value are strings, so the copy is independent of the original.
			return new Expression(_name, _value);
		}
	}
	#endregion Expression
}
