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
	#region CombinationsTable
	/// <summary>
	/// Таблица сочетаний уставок и логик.
	/// </summary>
	[Serializable]
	public class CombinationsTable : ICloneable, ISerializable
	{
		#region Fields
		/// <summary>
		/// Each logic is a row whose Sets hold one entry per expression, in expression order; this
		/// column alignment must be preserved by every add and remove.
		/// </summary>
		private Logics _logics;
		private Expressions _expressions;
		#endregion Fields

		#region .ctor
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="valueType">Тип значения.</param>
		public CombinationsTable(CombinationsTableValueType valueType)
		{
			_logics = new Logics(valueType);
			_expressions = new Expressions();
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="logics">Логики.</param>
		/// <param name="expressions">Список сочетаний.</param>
		private CombinationsTable(Logics logics, Expressions expressions)
		{
			// Both parts are cloned so that the copy and the source do not share their lists.
			_logics = (Logics) logics.Clone();
			_expressions = (Expressions) expressions.Clone();
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		/// <exception cref="ArgumentNullException">Аргумент 'info' равен null.</exception>
		protected CombinationsTable(SerializationInfo info, StreamingContext context)
		{
			// Missing keys leave the field null, so a table loaded from data without them has no
			// logics or expressions.
			if (info == null)
				throw new ArgumentNullException("info", GraphicEngine.Resources.Strings.ArgumentNull);
			if (SerializationUtilities.IsValueExists("_logics", info))
				_logics = (Logics)(info.GetValue("_logics", typeof(Logics)));

			if (SerializationUtilities.IsValueExists("_expressions", info))
				_expressions = (Expressions)(info.GetValue("_expressions", typeof(Expressions)));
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
			info.AddValue("_logics", _logics);
			info.AddValue("_expressions", _expressions);
		}

		/// <summary>
		/// Создает новый объект, являющийся копией текущего экземпляра.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		public object Clone()
		{
			return new CombinationsTable(_logics, _expressions);
		}

		/// <summary>
		/// Добавление нового выражения.
		/// </summary>
		/// <param name="expName">Имя выражения.</param>
		/// <param name="expValue">Выражение.</param>
		/// <returns>Добавленное выражение.</returns>
		public Expression AddExpression(string expName, string expValue)
		{
			// Expression names act as unique keys: an existing name returns the existing
			// expression, and its value is left unchanged.
			Expression ret;
			ret = _expressions.GetExpressionByName(expName);
			if (ret == null)
			{//Нет выражения с таким именем
				// Every row gets a NotDef cell before the column is added, keeping each row's
				// length equal to the expression count.
				foreach (Logic _logic in _logics.LogicsList)
				{//Заполняем пустыми NotDef
					_logic.Sets.AddSet(Set.NotDef);
				}
				return _expressions.AddExpression(expName, expValue);
			}
			else
				return ret;
		}

		/// <summary>
		/// Удаление выражения.
		/// </summary>
		/// <param name="expName">Имя выражения.</param>
		public void RemoveExpression(string expName)
		{
			// Index is looked up before anything is removed, because the same index identifies the
			// cell in every row.
			int index;
			index = _expressions.IndexOfExpression(expName);
			if (index == -1)
				return;
			foreach (Logic _logic in _logics.LogicsList)
			{
				_logic.Sets.RemoveSet(index);//Убираем столбец
			}
			_expressions.RemoveExpression(index);//Убираем выражение
		}

		/// <summary>
		/// Добавление новой логики.
		/// </summary>
		/// <param name="logicName">Имя логики.</param>
		/// <param name="logicValue">Логика.</param>
		public void AddLogic(string logicName, string logicValue)
		{
			LogicString _logic = _logics.AddLogicString(logicName, logicValue);
			FillLogicSets(_logic);
		}
		/// <summary>
		/// Добавление новой логики.
		/// </summary>
		/// <param name="logicName">Имя логики.</param>
		/// <param name="color">Цвет.</param>
		public void AddLogic(string logicName, Color color)
		{
			LogicColor _logic = _logics.AddLogicColor(logicName, color);
			FillLogicSets(_logic);
		}
		/// <summary>
		/// Добавление новой логики.
		/// </summary>
		/// <param name="logicName">Имя логики.</param>
		/// <param name="brush">Кисть.</param>
		public void AddLogic(string logicName, BrushX brush)
		{
			LogicBrush _logic = _logics.AddLogicBrush(logicName, brush);
			FillLogicSets(_logic);
		}
		/// <summary>
		/// Добавление новой логики.
		/// </summary>
		/// <param name="logicName">Имя логики.</param>
		/// <param name="visibility">Видимость.</param>
		public void AddLogic(string logicName, VisibilityX visibility)
		{
			LogicVisibility _logic = _logics.AddLogicVisibility(logicName, visibility);
			FillLogicSets(_logic);
		}

		/// <summary>
		/// Удаление логики.
		/// </summary>
		/// <param name="logicName">Имя логики.</param>
		public void RemoveLogic(string logicName)
		{
			// Removes the sets from the last column down to the first, so each index is still
			// within the shrinking list. An unknown name throws NullReferenceException.
			for (int i=_expressions.Count - 1; i >= 0; i--)
            {
				_logics.GetLogicByName(logicName).Sets.RemoveSet(i);//Убираем столбец
            }
			_logics.RemoveLogic(logicName);
		}

		/// <summary>
		/// Fills a new row with NotDef up to the expression count; a row already longer than that
		/// is left as it is.
		/// </summary>
		private void FillLogicSets(Logic logic)
		{
			if (_expressions.Count > logic.Sets.SetsList.Count)
			{//Количество уставок и выражений не совпадает
				for(int i = logic.Sets.SetsList.Count; i < _expressions.Count; i++)
					logic.Sets.SetsList.Add(Set.NotDef);
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Возвращает список логик (Читать только).
		/// </summary>
		public Logics Logics
		{
			get { return _logics; }
		}

		/// <summary>
		/// Возвращает список выражений (Читать только).
		/// </summary>
		public Expressions Expressions
		{
			get { return _expressions; }
		}
		#endregion
	}
	#endregion CombinationsTable
}
