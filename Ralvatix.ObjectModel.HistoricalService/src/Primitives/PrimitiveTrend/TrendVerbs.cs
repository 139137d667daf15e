using System;
using System.ComponentModel.Design;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using PointF = System.Drawing.PointF;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Представление тренд
	/// </summary>
	public class TrendVerbs : PrimitiveVerbs
	{
		/// <summary>
		/// Fixed identifier that DoVerb matches against. It must stay stable and distinct from the
		/// base class verb ids.
		/// </summary>
		private static readonly Guid Trend_EditPensId = new Guid("7106E658-E78F-4d1a-98EF-0A16112DD09F");

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="owner"></param>
		public TrendVerbs(Trend owner)
			: base(owner)
		{
			// редактирование перьев
			var editPens = new Tools.Verb(Trend_EditPensId,
				Strings.Trend_EditPens,
				Strings.Trend_EditPens,
				LR.GetIcon("TrendPens.ico"));
			Verbs.Add(editPens);
		}

		/// <summary>
		/// Выполняет действие в соответствии с представлением
		/// </summary>
		/// <param name="id">Идентификатор вызываемого представления</param>
		/// <param name="localPoint">Координаты точки нажатия кнопки мыши в системе координат примитива</param>
		/// <param name="tag">Специальный код, сообщающий какой именно элемент отображения примитива отвечает за данное действие. При стандартной структуре не заполняется.</param>
		public override bool DoVerb(Guid id, PointF localPoint, object tag)
		{
			// отдаем базовому классу
			if (base.DoVerb(id, localPoint, tag))
			{
				// Base verbs are checked first, so an id they handle never reaches the pen editor.
				return true;
			}
			// редактирование перьев
			if (id.Equals(Trend_EditPensId))
			{
				((Trend)Owner).EditPens(id, localPoint, tag);
				return true;
			}
			// False tells the caller that this verb id is not handled here.
			return false;
		}
	}
}
