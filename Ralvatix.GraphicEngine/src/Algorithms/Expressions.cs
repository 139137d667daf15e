using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Ralvatix.GraphicEngine.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Algorithms
{
	#region Expressions
	/// <summary>
	/// Список выражений.
	/// </summary>
	[Serializable]
	public class Expressions : ICloneable, ISerializable
	{
		#region Fields
		/// <summary>
		/// Untyped list; the lookups cast every item to Expression, so anything else in it throws.
		/// </summary>
		private ArrayList _expressionsList;
		#endregion Fields
		
		#region .ctor
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Expressions()
		{
			_expressionsList = new ArrayList();
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		protected Expressions(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			// If the key is missing the list stays null, and Count and the lookups will throw.
			if (SerializationUtilities.IsValueExists("_expressionsList", info))
				_expressionsList = (ArrayList)(info.GetValue("_expressionsList", typeof(ArrayList)));
		}
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="EL">Список выражений.</param>
		private Expressions(ArrayList EL) {
			// Each cloneable item is copied, so the clone does not share Expression objects with the source.
			_expressionsList = new ArrayList();
			foreach(object temp	in EL) {
				ICloneable cloneable = temp as ICloneable;
				_expressionsList.Add(cloneable != null ? cloneable.Clone() : temp);
			}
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
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			info.AddValue("_expressionsList", _expressionsList);
		}
		/// <summary>
		/// Создает новый объект, являющийся копией текущего экземпляра.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		public object Clone()
		{
			return new Expressions(_expressionsList);
		}

		/// <summary>
		/// Возвращает индекс выражения по его имени.
		/// </summary>
		/// <param name="expName">Имя выражения.</param>
		/// <returns>Индекс выражения в списке выражений.</returns>
		public int IndexOfExpression(string expName)
		{
			// Returns the first match by ordinal string comparison; with duplicate names, later
			// ones are never found.
			int index = 0;
			foreach (Expression _expression in _expressionsList)
			{
				if(_expression.Name == expName)
					return index;
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Возвращает выражение по имени.
		/// </summary>
		/// <param name="expName">Имя выражения.</param>
		/// <returns>Выражение.</returns>
		public Expression GetExpressionByName(string expName)
		{
			foreach (Expression _expression in _expressionsList)
			{
				if(_expression.Name == expName)
					return _expression;
			}
			return null;
		}
		/// <summary>
		/// Добавить выражение.
		/// </summary>
		/// <returns>Созданное выражение.</returns>
		public Expression AddExpression()
		{
			Expression ret = new Expression();
			AddExpression(ret);
			return ret;
		}

		/// <summary>
		/// Добавить выражение.
		/// </summary>
		/// <param name="nam">Имя.</param>
		/// <param name="value">Выражение.</param>
		/// <returns>Созданное выражение.</returns>
		public Expression AddExpression(string nam, string value)
		{
			Expression ret = new Expression(nam, value);
			AddExpression(ret);
			return ret;
		}
		/// <summary>
		/// Добавить выражение.
		/// </summary>
		/// <param name="expression">Выражение.</param>
		public void AddExpression(Expression expression)
		{
			_expressionsList.Add(expression);
		}

		/// <summary>
		/// Удалить выражение.
		/// </summary>
		/// <param name="exp">Выражение.</param>
		public void RemoveExpression(string exp) {
			// An unknown name gives -1, and RemoveAt(-1) throws ArgumentOutOfRangeException.
			RemoveExpression(IndexOfExpression(exp));
		}
		/// <summary>
		/// Удалить выражение.
		/// </summary>
		/// <param name="index">Индекс выражения.</param>
		public void RemoveExpression(int index)
		{
			_expressionsList.RemoveAt(index);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Список выражений.
		/// </summary>
		public ArrayList ExpressionsList
		{
			get	{ return _expressionsList; }
		}
		
		/// <summary>
		/// Количество элементов коллекции.
		/// </summary>
		public int Count
		{
			get { return _expressionsList.Count; }
		}
		#endregion
	}
	#endregion Expressions
}
