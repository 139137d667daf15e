using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Класс, реализующий манипулятор для примитива "Дуга"
	/// </summary>
	public class ArcManipulator : FigureManipulator, IArcProperty
	{
		#region Данные
		/// <summary>
		/// Начальный угол дуги в градусах
		/// </summary>
		protected float m_fBeginAngle;
		/// <summary>
		/// Конечный угол дуги в градусах
		/// </summary>
		protected float m_fEndAngle;
		#endregion Данные

		#region Свойства
		/// <summary>
		/// Начальный угол дуги
		/// </summary>
		public virtual float BeginAngle
		{
			get { return m_fBeginAngle; }
			set { m_fBeginAngle = value; }
		}

		/// <summary>
		/// Конечный угол дуги
		/// </summary>
		public virtual float EndAngle
		{
			get { return m_fEndAngle; }
			set { m_fEndAngle = value; }
		}
		#endregion Свойства

		#region Конструктор / Деструктор
		/// <summary>
		/// Конструктор манипулятора для примитива "Дуга"
		/// </summary>
		/// <param name="primitive">примитив, к которому применяется манипулятор</param>
		public ArcManipulator(Arc primitive) : base(primitive)
		{
			m_fBeginAngle = primitive.BeginAngle;
			m_fEndAngle	  = primitive.EndAngle;

			// Handle 0 tracks the begin angle and handle 1 the end angle; starting coordinates are
			// replaced by UpdateEditFormHandles.
			m_oEditFormHandles = new HandleList(2);
			m_oEditFormHandles.Add(new Handle(0));
			m_oEditFormHandles[0].X = m_fBeginAngle;
			m_oEditFormHandles[0].Y = m_fEndAngle;
			m_oEditFormHandles.Add(new Handle(1));
			m_oEditFormHandles[1].X = m_fBeginAngle;
			m_oEditFormHandles[1].Y = m_fEndAngle;
		}
		#endregion Конструктор / Деструктор

		#region Переопределяемые методы
		/// <summary>
		/// Задает координаты маркера редактирования формы
		/// </summary>
		/// <param name="handleId">идентификатор маркера</param>
		/// <param name="ptLocal">координаты маркера в локальной системе координат</param>
		/// <returns>True - если задание координаты соответствующего маркера редактирования формы влечет изменение примитива, False - иначе</returns>
		/// <remarks>переопределение данного метода в базовом классе</remarks>
		protected override bool SetEditFormHandle(int handleId, PointF ptLocal)
		{
			// a and b are the half-axes, kept positive whatever the sign of Width and Height.
			float a = (float)Math.Abs(0.5 * Width);
			float b = (float)Math.Abs(0.5 * Height);

			// Автоматическое округление до целого
			PointF ptLocalTmp = ptLocal;
			ptLocalTmp.X = (float)Math.Floor(ptLocalTmp.X);
			ptLocalTmp.Y = (float)Math.Floor(ptLocalTmp.Y);

			// Для вычисления координат по X используем не реальные Width и Height, а Width = Abs(Width), Height = Abs(Height),
			// чтобы не было необходимости использовать формулы с Sign в математических функциях вычисления координат.
			// Поэтому предварительно инвертируем координаты по X и по Y в случае, когда Width и Height имеют отрицательный знак. 
			if (Width < 0)
				ptLocalTmp.X = -ptLocalTmp.X;
			if (Height < 0)
				ptLocalTmp.Y = -ptLocalTmp.Y;

			float locX = X;
			// Points right of the local origin are shifted by the centre; other points are placed
			// at -(a + |x|).
			if (ptLocalTmp.X + locX > locX)
				ptLocalTmp.X = ptLocalTmp.X - a;
			else
				ptLocalTmp.X = -(a + Math.Abs(ptLocalTmp.X));

			// Flips Y so that a positive angle is above the centre, matching the arc's
			// counter-clockwise angles.
			ptLocalTmp.Y = b - ptLocalTmp.Y;

			if (handleId == 0)
			{
				m_fBeginAngle = (float)(Math.Atan2(ptLocalTmp.Y, ptLocalTmp.X) * 180 / Math.PI);
			}
			if (handleId == 1)
			{
				m_fEndAngle = (float)(Math.Atan2(ptLocalTmp.Y, ptLocalTmp.X) * 180 / Math.PI);
			}
			// Only the manipulator's copy changes here; the primitive gets the angles in
			// OnStopChange.
			OnManipulatorChanged();
			return true;
		}

		/// <summary>
		/// Обработчик события остановки редактирования
		/// </summary>
		/// <param name="bCommit">если true - принять изменения - иначе отменить</param>
		protected override void OnStopChange(bool bCommit)
		{
			base.OnStopChange(bCommit);

			Arc primitive = (Arc)m_oPrimitive;
			if (!bCommit)
			{
				// On cancel, the angles are reloaded from the primitive, dropping the dragged
				// values.
				GetPrimitiveProperties();
				return;
			}

			// Each setter normalizes and records its own undo step, so one commit may create two
			// undo entries.
			primitive.BeginAngle = m_fBeginAngle;
			primitive.EndAngle = m_fEndAngle;
		}

		/// <summary>
		/// Считывает текущие значения свойств примитива в манипулятор
		/// </summary>
		protected override void GetPrimitiveProperties()
		{
			Arc primitive = (Arc)m_oPrimitive;

			m_fBeginAngle = primitive.BeginAngle;
			m_fEndAngle = primitive.EndAngle;

			base.GetPrimitiveProperties();
		}

		/// <summary>
		/// Обновляет состояние маркеров для режима формы
		/// </summary>
		protected override void UpdateEditFormHandles()
		{
			float a = (float)Math.Abs(Width / 2.0);
			float b = (float)Math.Abs(Height / 2.0);

			// x = a/b/Sqrt( 1/Sqr(Tan(angle))*Sqr(a)+Sqr(b) )   - -вычилсяем координату X точки на эллипсе по углу angle
			float xBeginAngle = (float)(a * b * Math.Sqrt(1.0 / (Math.Pow(a * Math.Tan(m_fBeginAngle * Math.PI / 180), 2) + (b * b))));
			float yBeginAngle = (float)Math.Abs(xBeginAngle * Math.Tan(m_fBeginAngle * Math.PI / 180)); // y = tan(angle)*x
			// At angles near ±90 the tangent is huge and x tends to 0, so the handle sits at the
			// top or bottom of the ellipse.
			if (m_fBeginAngle < 90 && m_fBeginAngle > -90)
				xBeginAngle += a;
			else
				xBeginAngle = a - xBeginAngle;

			if (m_fBeginAngle > 0)
				yBeginAngle = b - yBeginAngle;
			else
				yBeginAngle += b;
			// Mirrors back for negative sizes, the reverse of the inversion in SetEditFormHandle.
			if (Width < 0)
				xBeginAngle = -xBeginAngle;
			if (Height < 0)
				yBeginAngle = -yBeginAngle;
			m_oEditFormHandles[0].X = xBeginAngle;
			m_oEditFormHandles[0].Y = yBeginAngle;

			// x = a/b/Sqrt( 1/Sqr(Tan(angle))*Sqr(a)+Sqr(b) )   - -вычилсяем координату X точки на эллипсе по углу angle
			float xEndAngle = (float)(a * b * Math.Sqrt(1.0 / (Math.Pow(a * Math.Tan(m_fEndAngle * Math.PI / 180), 2) + Math.Pow(b, 2))));
			float yEndAngle = (float)Math.Abs(xEndAngle * Math.Tan(m_fEndAngle * Math.PI / 180)); // y = tan(angle)*x
			if (m_fEndAngle < 90 && m_fEndAngle > -90)
				xEndAngle += a;
			else
				xEndAngle = a - xEndAngle;

			if (m_fEndAngle > 0)
				yEndAngle = b - yEndAngle;
			else
				yEndAngle += b;
			if (Width < 0)
				xEndAngle = -xEndAngle;
			if (Height < 0)
				yEndAngle = -yEndAngle;
			m_oEditFormHandles[1].X = xEndAngle;
			m_oEditFormHandles[1].Y = yEndAngle;

		}

		/// <summary>
		/// Формирует описание текущей транзакции для Undo (Например, "Перемещение линии", "Изменение фигуры" и т.д.)
		/// </summary>
		/// <param name="handleId">идентификатор маркера</param>
		/// <param name="nEditMode">режим редактирования</param>
		/// <returns>Строку описания транзакции</returns>
		public override string GetUndoNames(int handleId, int nEditMode)
		{
			// Only handle 0 in form-edit mode gets the figure-change undo name; handle 1 falls
			// through to the base name.
			if (nEditMode == EditModes.FormEditMode && handleId == 0)
				return Strings.UndoCommand_Change_Figure;

			return base.GetUndoNames(handleId, nEditMode);
		}
		#endregion Переопределяемые методы
	}
}
