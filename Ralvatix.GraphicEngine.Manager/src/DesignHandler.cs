/*
 * Turns mouse and keyboard input on a ScrollingControl into editing operations on a
 * HostOnControlDesign. These cover hit-testing, selecting, moving the selection, dragging handles,
 * creating primitives, rubber-band selection, arrow-key nudging and deleting. A left press records
 * the press point, the hit test and the saved scale values. Later moves read that state and pick a
 * tool, and the release finishes whatever the tool says, so the tool value carries the gesture
 * from OnMouseDown through OnMouseMove to OnMouseUp. While a focus rectangle is dragged near an
 * edge, a timer scrolls the view, and a Paint handler draws the rectangle; Dispose detaches these
 * subscriptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Ralvatix.Tools.Collections;
using Ralvatix.GraphicEngine.Manager.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.InterfaceProvider;


namespace Ralvatix.GraphicEngine
{
    #region DesignHandler

    //==============================================================
    /// <summary>
    /// Класс обработчик событий для хоста HostOnControlDesign
    /// </summary>
    //==============================================================
    public class DesignHandler : IHandler, IDisposable
    {
        #region Fields

        /// <summary>
        /// Only OnMouseMove tests this reference for null; the other handlers dereference it
        /// directly.
        /// </summary>
        private readonly HostOnControlDesign m_hostOnControlDesign; //Ссылка на хост
        /// <summary>
        /// Used for client/screen conversion of points, for the cursor shape, for invalidation and
        /// for the scroll position mirrored from the host.
        /// </summary>
        private readonly ScrollingControl m_control; //Ссылка на компонент, на котором нарисован хост
        /// <summary>
        /// Holds the state of the current mouse gesture. OnMouseDown, OnMouseMove and OnMouseUp
        /// read it and switch it between Pointer, CreatePrimitive, MoveHandle, MoveSelection,
        /// DrawFocusRect and None. The ToolTypes property writes it with no side effects, and
        /// MainFrame_Deactivate sets it directly.
        /// </summary>
        protected ToolTypes m_ToolType; //Текущий инструмент
        /// <summary>
        /// Kept in screen coordinates so that OnMouseMove and OnDoubleClick can map it back through
        /// PointToClient and ScreenToHost into the host coordinates of the current view.
        /// </summary>
        private Point m_ptLButtonDown; //Координаты нажатия левой кнопки мыши
        /// <summary>
        /// Set on every press, right button included; it anchors the focus rectangle in host
        /// coordinates.
        /// </summary>
        private PointF m_ptLButtonDownHost; //Координаты нажатия левой кнопки мыши в координатах хоста
        /// <summary>
        /// Set by a left press and cleared at release, or as soon as a drag is handed to the host
        /// as a selection move.
        /// </summary>
        private bool m_IsLButtonDown; //Признак того, что левая кнопка мыши нажата
        protected PointF m_ptSelectionStartChange; //Начальная точка для перемещения
        protected PointF m_ptPrev;
        /// <summary>
        /// Handle being dragged or nudged; Defines.InvalidHandleId means none. It survives a
        /// release only in FormEditMode.
        /// </summary>
        protected int m_nHandleId; //Текущий хэндл
        public int m_nCreationIndex; //Вспомогательный индикатор для создания новых примитивов
        /// <summary>
        /// Hit-test result that a drag acts on. It is taken at the left press, or, during a
        /// select-by-point cycle, it is what SelectByPoint returned at the previous release.
        /// </summary>
        private HitTestInfo m_HitTest;
        /// <summary>
        /// Client position of the last click release; the next release and the moves in between
        /// compare against it using the system double-click size.
        /// </summary>
        private PointF m_ptSelectByPoint; //Точка, использьуемая для выбора одиночных элемнтов
        /// <summary>
        /// True while clicks keep landing near the same point. It is passed to SelectByPoint and,
        /// while set, stops OnMouseDown from running its own hit test.
        /// </summary>
        private bool m_selectByPoint;
        /// <summary>
        /// Set when the main frame deactivates. OnMouseMove ignores moves while it is set, and
        /// OnMouseUp swallows one release to clear it; OnMouseDown and reactivation also clear it.
        /// </summary>
        private bool m_activateHelper;
        /// <summary>
        /// Focus rectangle in host coordinates. Location is the press point and Size is the cursor
        /// position minus Location, so width or height turn negative when dragging left or up;
        /// DoHScroll and DoVScroll add the scroll step to them.
        /// </summary>
        private RectangleF m_rtFocusHost; //Фокусируюший прямоугольник
        #endregion Fields

        #region Properties

        public HostOnControlDesign HostOnControlDesign => m_hostOnControlDesign;

        //Примитив для создания методом PrimitiveCreate
        protected Type m_creationTypes;
        /// <summary>
        /// Type that a CreatePrimitive press instantiates; it needs a parameterless constructor and
        /// must be a Primitive, or the cast in OnMouseDown throws.
        /// </summary>
        public Type CreationType
        {
            get { return m_creationTypes;}
            set{m_creationTypes = value;}
        }

        //Текущий инструмент
        public ToolTypes ToolTypes
        {
            get{ return m_ToolType;}
            set{ m_ToolType = value;}
        }

        //Признак нажатой левой копки мыши
        public bool IsLButtonDown
        {
            get { return m_IsLButtonDown;}
        }

        //Используется для сохранения старых параметров
        protected bool m_oldProportionalScale;
        /// <summary>
        /// These values are saved at a left press. The scale flag is restored after a handle drag,
        /// and width and height are written back to the manipulator when Shift turns proportional
        /// scaling on mid-drag.
        /// </summary>
        protected float m_oldWidth;
        protected float m_oldHeight;

        //Создаваемый примитив
        protected Primitive m_creatingPrimitive;

        #endregion Properties

        #region Event Handlers

        public void OnMouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts a gesture. A left press records where it landed and on what, and may pick a tool:
        /// an edit-form handle is marked as the selected handle at once, and in CreatePrimitive
        /// mode a new primitive is placed and a handle drag begun. A right press with no active
        /// tool updates the selection before the context menu.
        /// </summary>
        public void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Without a scheme nothing can be edited, so the press is ignored and no gesture state
            // is recorded.
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            // A read-only scheme in design mode shows a notice and returns before any state
            // changes; OnMouseMove and OnMouseUp make the same check but return silently.
            if ((m_hostOnControlDesign.Mnemoscheme.IsReadOnly) && (m_hostOnControlDesign.Mnemoscheme.DesignMode))
            {
                MessageBox.Show(Strings.Mnemoscheme_read_only,
                     HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // A press after the main frame was reactivated clears the flag set in
            // MainFrame_Deactivate and then carries on, so moves after this press are handled
            // again.
            if (m_activateHelper)
            {
                m_activateHelper = false;
            }

            PointF ptCursorPosHost = new PointF(e.X, e.Y);
            ptCursorPosHost = m_hostOnControlDesign.ScreenToHost(ptCursorPosHost);

            // Recorded for every button, right included; OnMouseMove uses it as the anchor of the
            // focus rectangle.
            m_ptLButtonDownHost = ptCursorPosHost;

            if (e.Button == MouseButtons.Left)
            {
                m_IsLButtonDown = true;

                // Stored in screen coordinates so it can later be mapped back through the current
                // client and host mapping.
                m_ptLButtonDown = m_control.PointToScreen(new Point(e.X, e.Y));

                // Запоминаем положение курсора
                m_hostOnControlDesign.LastPointPosition = ptCursorPosHost;

                // Cleared before the hit test so that a handle chosen in an earlier gesture does
                // not carry over; the cleared value is also pushed to the hit primitive's
                // manipulator just below.
                m_nHandleId = Defines.InvalidHandleId;

                // Если текущий инструмент - указатель
                if (m_ToolType == ToolTypes.Pointer)
                {
                    // While a select-by-point cycle runs, no fresh hit test is made, and m_HitTest
                    // keeps the result SelectByPoint returned at the previous release.
                    if (!m_selectByPoint)
                    {
                        // Выделяем элемент под курсором мыши
                        m_HitTest = m_hostOnControlDesign.HitTest(ptCursorPosHost);
                        // Сбрасываем выбранный хэндл
                        if (m_HitTest.Primitive != null)
                        {
                            if (m_HitTest.Primitive.Manipulator != null)
                            {
                                m_HitTest.Primitive.Manipulator.SelectedHandle = m_nHandleId;
                            }
                        }

                        // Проверяем, попали ли мы в хэндл
                        if (m_HitTest.Element == PrimitiveElements.EditFormHandle && m_HitTest.HandleId != Defines.InvalidHandleId)
                        {
                            // Если примитив не выделен, то выделяем его
                            if (!m_HitTest.Primitive.Manipulator.Focused)
                            {
                                // A press on an edit-form handle selects the primitive if it is
                                // not focused. It then runs a full start/stop handle-move pair
                                // only to register the handle. The tool ends as None and
                                // m_nHandleId keeps the handle id, which lets Shift with arrow
                                // keys in OnKeyDown move it; OnMouseUp keeps that id only in
                                // FormEditMode.
                                m_hostOnControlDesign.Select(m_HitTest.Primitive, SelectModes.Reset);
                            }
                            // Начинаем прорисовку перемещения хэндла
                            m_hostOnControlDesign.Selection_StartMoveHandle(true);
                            // Устанавливаем инструмент "перемещения хэндла"
                            ToolTypes = ToolTypes.MoveHandle;
                            // Запоминаем текущий хэндл
                            m_nHandleId = m_HitTest.HandleId;
                            // Сообщаем выделенному примитиву, что были нажаты на его хэндле
                            m_HitTest.Primitive.Manipulator.SelectedHandle = m_nHandleId;
                            // Заканчиваем операцию перемещения
                            m_hostOnControlDesign.Selection_StopMoveHandle(true);
                            // Обновляем контрол
                            m_control.Update();
                            // Устанавливаем инструмент "Указатель"
                            ToolTypes = ToolTypes.None;
                        }
                    }
                }

                if (m_HitTest.Primitive != null)
                {
                    // Saved at every left press that hit a primitive. OnMouseUp restores
                    // ProportionalScale from the saved flag after a handle drag, and OnMouseMove
                    // uses the saved width and height when Shift turns proportional scaling on.
                    m_oldProportionalScale = m_HitTest.Primitive.ProportionalScale;
                    m_oldWidth = m_HitTest.Primitive.Width;
                    m_oldHeight = m_HitTest.Primitive.Height;
                }

                // The press itself creates the primitive: CreationType is instantiated through its
                // parameterless constructor and cast to Primitive.
                if (m_ToolType == ToolTypes.CreatePrimitive)
                {
                    //Создаем примитив текущего типа и вставляем его на текущий уровень редактирования гарфического хоста
                    Primitive prim = (Primitive)Activator.CreateInstance(m_creationTypes);
                    // Named uniquely among the items of the current edit level before being added
                    // at the press point.
                    prim.Name = Helpers.GetUniquePrimitiveNameInCollection(prim, m_hostOnControlDesign.EditLevel.Items);
                    m_hostOnControlDesign.AddToCurrentEditLevel(ptCursorPosHost, prim);
                    // Selected and focused, then a handle drag starts at once with handle id 4.
                    // Dragging with the button still down therefore sizes the new primitive
                    // through the MoveHandle branch of OnMouseMove.
                    m_hostOnControlDesign.Select(prim, SelectModes.ResetAndFocusedMove);
                    m_hostOnControlDesign.Selection_StartMoveHandle(true);
                    ToolTypes = ToolTypes.MoveHandle;
                    m_nHandleId = 4;
                    m_oldProportionalScale = prim.ProportionalScale;
                    // For a new primitive the saved size is fixed at 100 by 100 instead of being
                    // read from it; holding Shift during the drag resets the manipulator to that
                    // size when proportional scaling switches on.
                    m_oldWidth = 100f;
                    m_oldHeight = 100f;
                    // Kept so that OnMouseMove can toggle proportional scaling on it; OnMouseUp
                    // drops it unless sticky buttons keep the creation tool active.
                    m_creatingPrimitive = prim;
                }
            }
            else if ((e.Button == MouseButtons.Right) && (ToolTypes == ToolTypes.None))
            {
                //Обработка контекстного меню
                HitTestInfo ht = m_hostOnControlDesign.HitTest(ptCursorPosHost);
                m_hostOnControlDesign.LastPointPosition = ptCursorPosHost;

                // On anything but a handle, the selection is rebuilt from the point with Reset; on
                // a handle, the hit primitive is selected with SwitchAndFocusedMove instead.
                if (ht.HandleId == Defines.InvalidHandleId)
                {
                    //16.02.2017 по размышлениям выяснилась бессмыленность выбора одного примитива
                    //Свойства все равно меняются для всех выбранных примитивов
                    m_hostOnControlDesign.SelectByPoint(ptCursorPosHost, SelectModes.Reset, false);
                }
                else
                {
                    m_hostOnControlDesign.Select(ht.Primitive, SelectModes.SwitchAndFocusedMove);
                }
            }
        }

        /// <summary>
        /// Runs on every mouse move. With the left button held, it decides what the drag is
        /// (selection move, handle drag or focus rectangle) and sets the tool; the tool then drives
        /// the rest of this call and later moves. With no button down, it only picks the cursor
        /// shape from a hit test.
        /// </summary>
        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (m_hostOnControlDesign == null) return;

            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            if ((m_hostOnControlDesign.Mnemoscheme.IsReadOnly) && (m_hostOnControlDesign.Mnemoscheme.DesignMode)) return;

            // After the main frame has lost activation, moves are ignored until a press, a release
            // or reactivation clears the flag.
            if (m_activateHelper) return;

            PointF ptCursorPosHost = new PointF(e.X, e.Y);
            ptCursorPosHost = m_hostOnControlDesign.ScreenToHost(ptCursorPosHost);

            // The press point is rebuilt from its screen copy through the current client mapping,
            // which gives its host coordinates now.
            PointF ptLButtonDownHost = m_control.PointToClient(m_ptLButtonDown);
            ptLButtonDownHost = m_hostOnControlDesign.ScreenToHost(ptLButtonDownHost);

            // A move that lands exactly on the last left press point is skipped, the cursor update
            // included; this also applies with no button down.
            if (ptCursorPosHost == ptLButtonDownHost) return;

            // A select-by-point cycle ends once the cursor strays at least the system double-click
            // size from the last release point; both points are client coordinates. Example: with
            // a 4 by 4 size and the last release at (100,100), a move to (104,101) ends it, but a
            // move to (103,102) does not.
            if (m_selectByPoint)
            {
                if ((Math.Abs(e.X - m_ptSelectByPoint.X) >= SystemInformation.DoubleClickSize.Width) ||
                    (Math.Abs(e.Y - m_ptSelectByPoint.Y) >= SystemInformation.DoubleClickSize.Height))
                {
                    m_selectByPoint = false;
                }
            }

            // The flag stays true after a handle drag or focus rectangle begins, so later moves
            // re-enter here. Because the tool is then no longer Pointer, the classification below
            // is skipped.
            if (e.Button == MouseButtons.Left && m_IsLButtonDown)
            {
                // Проверяем, не нажат ли альт
                if ((Control.ModifierKeys & Keys.Alt) != 0 && ToolTypes != ToolTypes.MoveHandle)
                {
                    // Устанавливаем инструмент "Фокусирующий прямоугольник"
                    ToolTypes = ToolTypes.DrawFocusRect;
                    // Holding Alt turns any drag except a handle drag into a focus rectangle
                    // anchored at the press point, even over a primitive, because the Pointer
                    // block below is then skipped.
                    m_rtFocusHost.Location = m_ptLButtonDownHost;
                }

                // Если текущий инструмент "Указатель"
                if (m_ToolType == ToolTypes.Pointer)
                {
                    // Uses the hit test taken at the press, not the current cursor position, so
                    // the drag acts on what was under the button when it went down.
                    HitTestInfo ht = m_HitTest;
                    if (ht.Primitive != null)
                    {
                        // Проверяем, выбран ли данный примитив
                        if (!m_hostOnControlDesign.Selection.Items.Contains(ht.Primitive.Manipulator))
                        {
                            // Unless exactly Shift is held, the selection is cleared first: a
                            // plain drag on an unselected primitive selects only that primitive,
                            // while Shift adds it.
                            if (Control.ModifierKeys != Keys.Shift)
                            {
                                m_hostOnControlDesign.Select(null, SelectModes.ResetAndFocusedMove);
                            }

                            // Если нет, то выбираем его
                            m_hostOnControlDesign.Select(ht.Primitive, SelectModes.Switch);
                        }
                        else
                        {
                            // Сменяем фокус
                            m_hostOnControlDesign.Select(ht.Primitive, SelectModes.SwitchAndFocusedMove);
                        }
                    }

                    // Если имеются выделенные элементы
                    if (m_hostOnControlDesign.Selection.Items.Count != 0)
                    {
                        // Отрабатываем неконтекстное перемещение выделенного элемента
                        if (ht.Primitive != null)
                        {
                            if (!m_hostOnControlDesign.Selection.Items.Contains(ht.Primitive.Manipulator))
                            {
                                m_hostOnControlDesign.Select(ht.Primitive, SelectModes.Switch);
                            }
                        }

                        if (ht.Primitive != null)
                        {
                            // Dragging the primitive body, or dragging a handle while exactly Ctrl
                            // is held, starts moving the whole selection.
                            if (ht.Element == PrimitiveElements.Self ||
                                (ht.HandleId != Defines.InvalidHandleId &&
                                Control.ModifierKeys == Keys.Control))
                            {
                                // Начинаем перемещение
                                PointF ptLButtonDownHost2 = m_control.PointToClient(m_ptLButtonDown);
                                ptLButtonDownHost2 = m_hostOnControlDesign.ScreenToHost(ptLButtonDownHost2);
                                // From here the drag belongs to the host, starting from the
                                // original press point in host coordinates.
                                m_hostOnControlDesign.DragBegin(ptLButtonDownHost2);
                                // Устанавливаем инструмент перемещения
                                ToolTypes = ToolTypes.MoveSelection;
                                // Clearing the flag keeps this classification from running again.
                                // MoveSelection is reset to None later in this same call, and
                                // OnMouseUp skips its left-button work for this gesture.
                                m_IsLButtonDown = false;
                            }
                        }

                        // Обрабатываем масштабирование выделенного примитива
                        if (ht.HandleId != Defines.InvalidHandleId &&
                            Control.ModifierKeys != Keys.Control && ht.Primitive != null)
                        {
                            // Если примитив не выделен, то выделяем его
                            if (!ht.Primitive.Manipulator.Focused)
                            {
                                // A handle dragged without exactly Ctrl resizes instead. The
                                // primitive is selected with Reset if it is not focused, the
                                // handle id is stored for later moves and for the keyboard, and
                                // the tool becomes MoveHandle.
                                m_hostOnControlDesign.Select(ht.Primitive, SelectModes.Reset);
                            }
                            // Начинаем прорисовку перемещения хэндла
                            m_hostOnControlDesign.Selection_StartMoveHandle(false);
                            // Запоминаем текущий хэндл
                            m_nHandleId = ht.HandleId;
                            // Сообщаем выделенному примитиву, что были нажаты на его хэндле
                            ht.Primitive.Manipulator.SelectedHandle = m_nHandleId;
                            // Устанавливаем инструмент перемещения хэндла
                            ToolTypes = ToolTypes.MoveHandle;
                        }
                    }

                    // Still Pointer means the press hit nothing that could be dragged, so the drag
                    // becomes a focus rectangle from the press point.
                    if (ToolTypes == ToolTypes.Pointer)
                    {
                        //устанавливаем инструмент фокусирующей рамки
                        ToolTypes = ToolTypes.DrawFocusRect;
                        m_rtFocusHost.Location = m_ptLButtonDownHost;
                    }

                    // Запоминаем точку курсора
                    m_ptPrev.X = e.X;
                    m_ptPrev.Y = e.Y;
                }
            }

            // Если текущий инструмент определен
            if (ToolTypes != ToolTypes.None)
            {
                //======================================================================================
                if (ToolTypes == ToolTypes.MoveSelection)
                {
                    //Устанавливаем инструмент пустой
                    ToolTypes = ToolTypes.None;
                }

                //======================================================================================
                // Обрабатываем перемещение масштабирующего хэндла
                if (ToolTypes == ToolTypes.MoveHandle)
                {
                    // While a handle is dragged, each move first syncs proportional scaling with
                    // the Shift key, then passes the raw client position and m_nHandleId to
                    // Selection_SetHandlePoint.
                    HitTestInfo ht = m_HitTest;
                    if (ht.Primitive != null && ht.Primitive.Manipulator != null)
                    {
                        // Exactly Shift switches proportional scaling on once, first restoring the
                        // manipulator to the width and height saved at the press; without it
                        // scaling is switched off. OnMouseUp afterwards puts back the flag saved
                        // at the press.
                        if (Control.ModifierKeys == Keys.Shift)
                        {
                            if (!ht.Primitive.ProportionalScale)
                            {
                                ht.Primitive.Manipulator.Width = m_oldWidth;
                                ht.Primitive.Manipulator.Height = m_oldHeight;
                                ht.Primitive.ProportionalScale = true;
                            }
                        }
                        else
                        {
                            ht.Primitive.ProportionalScale = false;
                        }
                    }

                    // The primitive being created gets the same Shift handling, with the fixed 100
                    // by 100 size from OnMouseDown as the saved size.
                    if (m_creatingPrimitive != null)
                    {
                        if (Control.ModifierKeys == Keys.Shift)
                        {
                            if (!m_creatingPrimitive.ProportionalScale)
                            {
                                m_creatingPrimitive.Manipulator.Width = m_oldWidth;
                                m_creatingPrimitive.Manipulator.Height = m_oldHeight;
                                m_creatingPrimitive.ProportionalScale = true;
                            }
                        }
                        else
                        {
                            m_creatingPrimitive.ProportionalScale = false;
                        }
                    }

                    // Проверяем, имеются ли выделенные элементы
                    if (m_hostOnControlDesign.Selection.Items.Count != 0)
                    {
                        // Перемещаем хэндл
                        m_hostOnControlDesign.Selection_SetHandlePoint(new PointF(e.X, e.Y), m_nHandleId);
                    }
                }
                //======================================================================================
                // Обрабатываем перемещение маркера выделения
                if (ToolTypes == ToolTypes.DrawFocusRect)
                {
                    // Задаем размеры фокусирующего прямоугольника
                    m_rtFocusHost.Size = new SizeF(ptCursorPosHost.X - m_rtFocusHost.X, ptCursorPosHost.Y - m_rtFocusHost.Y);
                    // Перерисовываем окно
                    m_control.Invalidate();
                    // Задаем необходимость горизонтального и вертикального сдвига
                    AutoScrollWindow();

                }
            }

            // Если ничего не нажато
            if (e.Button == MouseButtons.None)
            {
                // Если текущий инструмент - добавления примитива
                if (m_ToolType == ToolTypes.CreatePrimitive)
                {
                    // Устанавливаем курсор в виде "перекрестия"
                    m_control.Cursor = Cursors.Cross;
                    // In creation mode the cross cursor is shown everywhere and no hit test is
                    // made.
                    return;
                }

                // Выполняем проверку попадания в область примитива
                HitTestInfo htInfo = m_hostOnControlDesign.HitTest(ptCursorPosHost);
                // Если попали в хэндл
                if (htInfo.HandleId != Defines.InvalidHandleId)
                {
                    // Проверяем, является ли данный хэндл масштабирующим или "центра вращения"
                    if (htInfo.Element == PrimitiveElements.ScaleHandle ||
                        htInfo.Element == PrimitiveElements.RotateCenterHandle ||
                        htInfo.Element == PrimitiveElements.EditFormHandle)
                    {
                        // Устанавливаем курсор в виде "перекрестия"
                        m_control.Cursor = Cursors.Cross;
                        // Scale, rotation-centre and edit-form handles share the cross cursor; any
                        // other handle kind except the rotate handle leaves the cursor unchanged.
                        return;
                    }

                    // Если это вращающий хэндл
                    if (htInfo.Element == PrimitiveElements.RotateHandle)
                    {
                        // Устанавливаем определенный в ресурсах курсор для вращающего хэндла
                        if (m_rotateCursor == null)
                        {
                            // Loaded from the assembly's embedded cursor resource on first use,
                            // then cached in m_rotateCursor for later moves.
                            using (var cursorStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                            "Ralvatix.GraphicEngine.Manager.Resources.Cursors.CursorRotate.cur"))
                            {
                                m_rotateCursor = new Cursor(cursorStream);
                            }
                        }
                        m_control.Cursor = m_rotateCursor;
                        return;
                    }
                }
                else
                {
                    // Если попали в примитив
                    if (htInfo.Primitive != null)
                    {
                        // Over a primitive body the move cursor is shown; empty space falls
                        // through to the arrow.
                        m_control.Cursor = Cursors.SizeAll;
                        return;
                    }

                    // По умолчанию устанавливаем курсор в виде стрелки
                    m_control.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Finishes a left-button gesture according to the tool: a plain click selects by point, a
        /// handle drag is closed, and a focus rectangle selects by rectangle. Then, whatever the
        /// button, the creating primitive and the handle id are dropped unless sticky buttons or
        /// FormEditMode keep them.
        /// </summary>
        public void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            if ((m_hostOnControlDesign.Mnemoscheme.IsReadOnly) && (m_hostOnControlDesign.Mnemoscheme.DesignMode)) return;

            // The first release after the main frame was deactivated only clears the flag and
            // finishes nothing else.
            if (m_activateHelper)
            {
                m_activateHelper = false;
                return;
            }

            PointF ptCursorPosHost = new PointF(e.X, e.Y);
            ptCursorPosHost = m_hostOnControlDesign.ScreenToHost(ptCursorPosHost);

            // Still true here only when the drag was not handed to the host as a selection move.
            if (m_IsLButtonDown)
            {
                m_IsLButtonDown = false;
                // Если текущий инструмент - "Указатель"
                if (m_ToolType == ToolTypes.Pointer)
                {
                    //Выделяем элемент под курсором мыши
                    if (m_hostOnControlDesign.HitTest(ptCursorPosHost).HandleId == Defines.InvalidHandleId)
                    {
                        // Reached only for a click not on a handle, since a drag that moved
                        // changes the tool away from Pointer. The flag becomes true when this
                        // release lies within the double-click size of the previous one. Example:
                        // previous release at (50,60), this one at (52,61), size 4 by 4; both
                        // differences are below 4, so it stays true and the next press reuses
                        // m_HitTest.
                        m_selectByPoint = true;
                        if ((Math.Abs(e.X - m_ptSelectByPoint.X) >= SystemInformation.DoubleClickSize.Width) ||
                            (Math.Abs(e.Y - m_ptSelectByPoint.Y) >= SystemInformation.DoubleClickSize.Height))
                        {
                            m_selectByPoint = false;
                        }
                        // Exactly Shift toggles with Switch, exactly Alt uses
                        // SwitchAndFocusedMove, and anything else replaces the selection; the hit
                        // the host returns becomes m_HitTest for the next press.
                        if (Control.ModifierKeys == Keys.Shift)
                        {
                            m_HitTest = m_hostOnControlDesign.SelectByPoint(ptCursorPosHost, SelectModes.Switch, m_selectByPoint);
                        }
                        else if (Control.ModifierKeys == Keys.Alt)
                        {
                            m_HitTest = m_hostOnControlDesign.SelectByPoint(ptCursorPosHost, SelectModes.SwitchAndFocusedMove, m_selectByPoint);
                        }
                        else
                        {
                            m_HitTest = m_hostOnControlDesign.SelectByPoint(ptCursorPosHost, SelectModes.ResetAndFocusedMove, m_selectByPoint);
                        }
                        // Stored in client coordinates, the same space in which OnMouseMove and
                        // the next release compare against it.
                        m_ptSelectByPoint = new PointF(e.X, e.Y);

                    }
                }

                // Ends a handle drag, including one begun by creating a primitive.
                if (ToolTypes == ToolTypes.MoveHandle)
                {
                    // Заканчиваем прорисовку перемещения хэндла
                    m_hostOnControlDesign.Selection_StopMoveHandle(true);
                    // Обновляем контрол
                    m_control.Update();
                    // With sticky buttons the creation tool is restored, so the next press creates
                    // another primitive of CreationType.
                    if (m_hostOnControlDesign.IsStickyButtons)
                    {
                        // Если режим создания примитивов кнопкой включен, то переходим в режим создания примитива
                        ToolTypes = ToolTypes.CreatePrimitive;
                    }
                    else
                    {
                        // Если режим создания примитивов кнопкой НЕ включен, то переходим в обычный режим указателя
                        ToolTypes = ToolTypes.None;
                    }
                    if (m_HitTest.Primitive != null)
                    {
                        // Restores the proportional-scale flag saved at the press, undoing any
                        // Shift toggle made during the drag.
                        m_HitTest.Primitive.ProportionalScale = m_oldProportionalScale;
                    }
                }
                // Invalidate queues a repaint that, with the tool reset below, no longer draws the
                // rectangle. With Shift held (other keys allowed) the hits are toggled, otherwise
                // the selection is replaced; the last argument is true unless Ctrl is held. The
                // rectangle, tool and auto-scroll timer are then reset.
                if (ToolTypes == ToolTypes.DrawFocusRect)
                {
                    // Перерисовываем контрол
                    m_control.Invalidate();
                    // Обрабатываем фокусирующий прямоугольник
                    if ((Control.ModifierKeys & Keys.Shift) != 0)
                    {
                        m_hostOnControlDesign.SelectByRect(m_rtFocusHost, SelectModes.Switch, (Control.ModifierKeys & Keys.Control) == 0);
                    }
                    else
                    {
                        m_hostOnControlDesign.SelectByRect(m_rtFocusHost, SelectModes.ResetAndFocusedMove, (Control.ModifierKeys & Keys.Control) == 0);
                    }
                    // Сбрасываем фокусирующий прямоугольник
                    m_rtFocusHost = Rectangle.Empty;
                    // Устанавливаем инструмент указателя
                    ToolTypes = ToolTypes.None;
                    // Выключаем проверку выхода за границы
                    m_timer.Enabled = false;
                }
            }

            if (!m_hostOnControlDesign.IsStickyButtons)
            {
                // Without sticky buttons, a created primitive is forgotten after any release, so
                // its Shift handling stops.
                m_creatingPrimitive = null;
            }

            // Проверка для выключения примитива
            if (m_hostOnControlDesign.EditMode != EditModes.FormEditMode)
            {
                // Outside FormEditMode the handle id is dropped after every release, so Shift with
                // arrow keys resizes the selection instead of moving a handle.
                m_nHandleId = Defines.InvalidHandleId;
            }
        }

        public void OnDoubleClick(object sender, EventArgs e)
        {
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            if ((m_hostOnControlDesign.Mnemoscheme.IsReadOnly) && (m_hostOnControlDesign.Mnemoscheme.DesignMode))
            {
                MessageBox.Show(Strings.Mnemoscheme_read_only,
                     HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // EventArgs carries no position, so the last left press point is used, mapped from
            // screen coordinates into the current host coordinates.
            PointF ptCursorPosHost = m_control.PointToClient(m_ptLButtonDown);
            ptCursorPosHost = m_hostOnControlDesign.ScreenToHost(ptCursorPosHost);

            // Double-clicking blank space calls Selection_SetEdit(true) and ends here.
            if (m_hostOnControlDesign.HitTest(ptCursorPosHost).Element == PrimitiveElements.BlankSpace)
            {
                //Для выделенных группы
                m_hostOnControlDesign.Selection_SetEdit(true);
                return;
            }
            // Проверяем, не было ли попадания в выделенную область контейнера
            int hitTest = m_hostOnControlDesign.Selection_Test();
            // Continues only when Selection_Test returns something other than
            // GraphicsObjectTypes.None.
            if (hitTest != GraphicsObjectTypes.None)
            {
                // If the point is not on a selected primitive, the selection is first rebuilt at
                // the point (exactly Shift toggles) before Selection_SetEdit(false) is called.
                if (m_hostOnControlDesign.Selection_HitTest(ptCursorPosHost).Primitive == null)
                {
                    if (Control.ModifierKeys == Keys.Shift)
                        m_hostOnControlDesign.SelectByPoint(ptCursorPosHost, SelectModes.Switch, false);
                    else
                    {
                        m_hostOnControlDesign.SelectByPoint(ptCursorPosHost, SelectModes.ResetAndFocusedMove, false);
                    }
                }
                m_hostOnControlDesign.Selection_SetEdit(false);
            }
        }

        /// <summary>
        /// Arrow keys nudge by one unit in the arrow's direction. Exactly Shift with a stored
        /// handle moves that handle inside a start/stop handle-move pair; exactly Shift otherwise
        /// resizes the selection; any other modifier state moves it. Resize and move are bracketed
        /// by BeginUpdate and EndUpdate, and UseGrid is passed on every call.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            if ((m_hostOnControlDesign.Mnemoscheme.IsReadOnly) && (m_hostOnControlDesign.Mnemoscheme.DesignMode)) return;

            // Keys other than the four arrows are ignored. Example: Shift+Ctrl+Left is not exactly
            // Shift, so it moves the selection by (-1,0) instead of resizing it.
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // Down uses (0,1). With a handle stored, the handle point moves and the tool
                    // goes back to None afterwards.
                    if ((Control.ModifierKeys == Keys.Shift) && (m_nHandleId != Defines.InvalidHandleId))
                    {
                        // Начинаем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StartMoveHandle(false);
                        // Устанавливаем инструмент перемещения хэндла
                        ToolTypes = ToolTypes.MoveHandle;
                        // Проверяем, имеются ли выделенные элементы
                        if (m_hostOnControlDesign.Selection.Items.Count != 0)
                        {
                            // Skipped when nothing is selected, though the start/stop pair and
                            // Update still run.
                            m_hostOnControlDesign.Selection_MoveHandlePoint(0, 1, m_nHandleId, m_hostOnControlDesign.UseGrid);
                        }
                        // Заканчиваем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StopMoveHandle(true);
                        // Обновляем контрол
                        m_control.Update();
                        // Устанавливаем инструмент указателя
                        ToolTypes = ToolTypes.None;
                    }
                    else if (Control.ModifierKeys == Keys.Shift)
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Масштабируем выделенный элемент
                        m_hostOnControlDesign.Selection_Resize(0, 1, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    else
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Перемещаем выделенный элемент
                        m_hostOnControlDesign.Selection_Move(0, 1, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    break;
                //=======================================
                case Keys.Up:
                    // Up uses (0,-1) in the same three branches as Down.
                    if ((Control.ModifierKeys == Keys.Shift) && (m_nHandleId != Defines.InvalidHandleId))
                    {
                        // Начинаем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StartMoveHandle(false);
                        // Устанавливаем инструмент перемещения хэндла
                        ToolTypes = ToolTypes.MoveHandle;
                        // Проверяем, имеются ли выделенные элементы
                        if (m_hostOnControlDesign.Selection.Items.Count != 0)
                        {
                            m_hostOnControlDesign.Selection_MoveHandlePoint(0, -1, m_nHandleId, m_hostOnControlDesign.UseGrid);
                        }
                        // Заканчиваем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StopMoveHandle(true);
                        // Обновляем контрол
                        m_control.Update();
                        // Устанавливаем инструмент указателя
                        ToolTypes = ToolTypes.None;
                    }
                    else if (Control.ModifierKeys == Keys.Shift)
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Масштабируем выделенный элемент
                        m_hostOnControlDesign.Selection_Resize(0, -1, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    else
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Перемещаем выделенный элемент
                        m_hostOnControlDesign.Selection_Move(0, -1, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    break;
                //=======================================
                case Keys.Left:
                    // Left uses (-1,0) in the same three branches.
                    if ((Control.ModifierKeys == Keys.Shift) && (m_nHandleId != Defines.InvalidHandleId))
                    {
                        // Начинаем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StartMoveHandle(false);
                        // Устанавливаем инструмент перемещения хэндла
                        ToolTypes = ToolTypes.MoveHandle;
                        // Проверяем, имеются ли выделенные элементы
                        if (m_hostOnControlDesign.Selection.Items.Count != 0)
                        {
                            m_hostOnControlDesign.Selection_MoveHandlePoint(-1, 0, m_nHandleId, m_hostOnControlDesign.UseGrid);
                        }
                        // Заканчиваем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StopMoveHandle(true);
                        // Обновляем контрол
                        m_control.Update();
                        // Устанавливаем инструмент указателя
                        ToolTypes = ToolTypes.None;
                    }
                    else if (Control.ModifierKeys == Keys.Shift)
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Масштабируем выделенный элемент
                        m_hostOnControlDesign.Selection_Resize(-1, 0, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    else
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Перемещаем выделенный элемент
                        m_hostOnControlDesign.Selection_Move(-1, 0, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    break;
                //=======================================
                case Keys.Right:
                    // Right uses (1,0) in the same three branches.
                    if ((Control.ModifierKeys == Keys.Shift) && (m_nHandleId != Defines.InvalidHandleId))
                    {
                        // Начинаем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StartMoveHandle(false);
                        // Устанавливаем инструмент перемещения хэндла
                        ToolTypes = ToolTypes.MoveHandle;
                        // Проверяем, имеются ли выделенные элементы
                        if (m_hostOnControlDesign.Selection.Items.Count != 0)
                        {
                            m_hostOnControlDesign.Selection_MoveHandlePoint(1, 0, m_nHandleId, m_hostOnControlDesign.UseGrid);
                        }
                        // Заканчиваем прорисовку перемещения хэндла
                        m_hostOnControlDesign.Selection_StopMoveHandle(true);
                        // Обновляем контрол
                        m_control.Update();
                        // Устанавливаем инструмент указателя
                        ToolTypes = ToolTypes.None;
                    }
                    else if (Control.ModifierKeys == Keys.Shift)
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Масштабируем выделенный элемент
                        m_hostOnControlDesign.Selection_Resize(1, 0, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    else
                    {
                        m_hostOnControlDesign.BeginUpdate();
                        // Перемещаем выделенный элемент
                        m_hostOnControlDesign.Selection_Move(1, 0, m_hostOnControlDesign.UseGrid);
                        m_hostOnControlDesign.EndUpdate();
                        // Обновляем контрол
                        m_control.Update();
                    }
                    break;
            }
        }

        /// <summary>
        /// Delete acts on key release, and only when the selection is not empty.
        /// </summary>
        public void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            if ((m_hostOnControlDesign.Mnemoscheme.IsReadOnly) && (m_hostOnControlDesign.Mnemoscheme.DesignMode)) return;

            //Если нажата клавиша "Delete", то удаляем выбранные элементы
            if (e.KeyCode == Keys.Delete && m_hostOnControlDesign.Selection.Items.Count != 0)
            {
                // Удаляем все выделенные элементы
                m_hostOnControlDesign.Selection_Remove();
            }
        }

        public void OnKeyDownInRuntime(object sender, KeyEventArgs e)
        { }

        public void OnKeyUpInRuntime(object sender, KeyEventArgs e)
        { }
        #endregion Event Handlers

        #region Constructors
        /// <summary>
        /// Создает хэндл для хоста на контроле
        /// </summary>
        public DesignHandler(HostOnControlDesign host, ScrollingControl oControl)
        {
            m_hostOnControlDesign = host;
            m_control = oControl;

            // No handle counts as selected until a press or handle drag stores one.
            m_nHandleId = Defines.InvalidHandleId;

            // Gives OnMouseMove, OnMouseUp and a select-by-point press a hit-test object to read
            // before any hit test has run.
            m_HitTest = new HitTestInfo();
            
            m_ptSelectByPoint = PointF.Empty; 

            m_IsLButtonDown = false; //Признак того, что левая кнопка мыши нажата
                       
            // Deactivate cancels a focus rectangle in progress and blocks moves, and Activated
            // lifts the block. The shell's main frame holds these delegates, and with them the
            // handler, until Dispose removes them.
            IShell shell = Shell.Instance;
            shell.MainFrame.Deactivate += new EventHandler(MainFrame_Deactivate);
            shell.MainFrame.Activated += new EventHandler(MainFrame_Activated);
            
            // A Windows Forms timer raises Tick on the UI thread, so Timer_Tick can use the
            // control directly. It stays off until AutoScrollWindow enables it during a
            // focus-rectangle drag.
            m_timer = new Timer();
            m_timer.Tick += new EventHandler(Timer_Tick);
            // Interval is in milliseconds, so a tick comes every 30 ms.
            m_timer.Interval = ScrollFrequency;
            m_timer.Enabled = false;

            //подписываемся на событие перерисовки компонента
            oControl.Paint += OnControlPaint;
        }
        #endregion Constructors

        #region Methods

        private void OnControlPaint(Object sender, PaintEventArgs e)
        {
            // The rectangle is drawn only while that tool is active, so invalidating after the
            // tool is reset removes it from the screen.
            if (ToolTypes == ToolTypes.DrawFocusRect)
            {
                DrawFocusRect(e.Graphics);
            }
        }

        //Обработчик таймера для скроллирования
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Scrolls by ScrollSpeed when the cursor is within 30 pixels of a control edge on
            // screen, or beyond it; near a corner both axes scroll in one tick. Right and bottom
            // scroll only while the view end is below the zoomed scheme size. Example: client
            // width 800, scroll X 1000, scheme width 1500 at zoom 1.2 gives 1800; 1000 + 800 is
            // not below 1800, so there is no scroll right.
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            int scrollSpeed = ScrollSpeed;

            Rectangle clientRect = m_control.ClientRectangle;
            
            Rectangle clientScreen = m_control.RectangleToScreen(clientRect);

            // Control.MousePosition is in screen coordinates, which is why the client rectangle is
            // converted to screen first.
            Point p = Control.MousePosition;
            if (p.X > clientScreen.Right - 30)
            {
                if (m_hostOnControlDesign.ScrollPosition.X + clientRect.Width < m_hostOnControlDesign.Mnemoscheme.Width * m_hostOnControlDesign.ZoomX)
                    DoHScroll(scrollSpeed);
            }
            if (p.X < clientScreen.X + 30)
            {
                DoHScroll(-scrollSpeed);
            }
            if (p.Y < clientScreen.Y + 30)
            {
                DoVScroll(-scrollSpeed);
            }
            if (p.Y > clientScreen.Bottom - 30)
            {
                if (m_hostOnControlDesign.ScrollPosition.Y + clientRect.Height < m_hostOnControlDesign.Mnemoscheme.Height * m_hostOnControlDesign.ZoomY)
                    DoVScroll(scrollSpeed);
            }
        }

        //Процедура горизонтального перемещения
        private void DoHScroll(int delta)
        {
            // Moves the horizontal scroll position by delta, clamped to [0, scheme width × ZoomX −
            // client width], then updates host and control. Example: width 1800, client 800,
            // position 980 and delta 50 give 1030, which is clamped to 1000.
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            // Windows Forms reports AutoScrollPosition as negated offsets, so an X of 0 means the
            // view is at the left edge and a leftward step has nothing to do.
            if (m_control.AutoScrollPosition.X == 0 && delta <= 0)
            {
                return;
            }

            Rectangle r = m_control.ClientRectangle;

            int newScrollPosition = m_hostOnControlDesign.ScrollPosition.X + delta;
            if (newScrollPosition < 0)
            {
                newScrollPosition = 0;
            }
            if (newScrollPosition + r.Width > m_hostOnControlDesign.Mnemoscheme.Width * m_hostOnControlDesign.ZoomX)
            {
                // The cast truncates, dropping any fraction of the zoomed width.
                newScrollPosition = (int)(m_hostOnControlDesign.Mnemoscheme.Width * m_hostOnControlDesign.ZoomX - r.Width);
            }

            m_hostOnControlDesign.ScrollPosition = new Point(
                newScrollPosition,
                m_hostOnControlDesign.ScrollPosition.Y);

            // The control's AutoScrollPosition setter takes positive offsets, so the host's
            // position is assigned as it stands.
            m_control.AutoScrollPosition = m_hostOnControlDesign.ScrollPosition;

            // During a focus-rectangle drag, the rectangle's width grows by the same delta as the
            // scroll position. The whole control is then invalidated and painted at once with
            // Update.
            if (ToolTypes == ToolTypes.DrawFocusRect)
            {
                m_rtFocusHost.Width += delta;
                m_control.Invalidate(Helpers.InfiniteRegion);

                m_control.Update();
            }
        }

        //Процедура вертикального смещения
        private void DoVScroll(int delta)
        {
            // Vertical counterpart of DoHScroll, clamped to [0, scheme height × ZoomY − client
            // height]. During a focus-rectangle drag the height grows by delta, and the control is
            // invalidated without a forced Update.
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            if (m_control.AutoScrollPosition.Y == 0 && delta <= 0)
            {
                return;
            }

            Rectangle r = m_control.ClientRectangle;

            int newScrollPosition = m_hostOnControlDesign.ScrollPosition.Y + delta;
            if (newScrollPosition < 0)
            {
                newScrollPosition = 0;
            }
            if (newScrollPosition + r.Height > m_hostOnControlDesign.Mnemoscheme.Height * m_hostOnControlDesign.ZoomY)
            {
                newScrollPosition = (int)(m_hostOnControlDesign.Mnemoscheme.Height * m_hostOnControlDesign.ZoomY - r.Height);
            }
            m_hostOnControlDesign.ScrollPosition = new Point(
                m_hostOnControlDesign.ScrollPosition.X,
                newScrollPosition);

            m_control.AutoScrollPosition = m_hostOnControlDesign.ScrollPosition;

            if (ToolTypes == ToolTypes.DrawFocusRect)
            {
                m_rtFocusHost.Height += delta;
                m_control.Invalidate();
            }
        }

        //Задает горизонтальное и вертикальное смещение
        private void AutoScrollWindow()
        {
            //Если мнемосхема пустая, то выходим из процедуры
            if (m_hostOnControlDesign.Mnemoscheme == null) return;

            // Starts the scroll timer when the cursor leaves the client rectangle shrunk by 15
            // pixels on each side, and stops it once the cursor is back inside. Example: a control
            // at screen (100,100) sized 800 by 600 shrinks to (115,115) sized 770 by 570. A cursor
            // at (890,300) is outside, so the timer starts, and Timer_Tick scrolls right because
            // 890 > 900 − 30.
            Rectangle clientRect = m_control.ClientRectangle;
            
            Rectangle clientScreen = m_control.RectangleToScreen(clientRect);

            //Позиция курсора мыши
            Point p = Control.MousePosition;
            clientScreen.Inflate(-15, -15);

            //Если курсов мыши попадает в область 15 пикселей от границы контрола, то устанавливаем таймер
            if (clientScreen.Contains(p))
            {
                if (m_timer.Enabled)
                {
                    m_timer.Enabled = false;
                }
                return;
            }

            if (!m_timer.Enabled)
            {
                m_timer.Enabled = true;
            }
        }

        //Рисование фокусирующего прямогульника с учетом смещения, размеров хоста и компонента
        private void DrawFocusRect(Graphics g)
        {
            //---Перевод прямоугольника в экранные координаты с предварительной нормализацей, для правильного отображения в отрицательной зоне
            RectangleF rect = m_rtFocusHost;
            rect = Helpers.NormalizeRect(rect);
            rect = m_hostOnControlDesign.HostToScreen(rect);
            
            // AutoScrollPosition components are zero or negative, so this shifts the mapped
            // rectangle by the current scroll offset.
            rect.Offset(m_control.AutoScrollPosition.X, m_control.AutoScrollPosition.Y);
            //Преобразуем координаты одного прямоугольника к целочисленным (округление вверх)
            Rectangle clipRect = Rectangle.Ceiling(rect);
            //---

            //Выделение (FillRectangle) фокусирующего прямоугольника
            Color BrushColor = Color.FromArgb(50, Color.FromKnownColor(KnownColor.Highlight));
            // The fill is the system highlight colour at alpha 50 of 255, so items underneath stay
            // visible, and the outline is the opaque highlight colour. Brush and pen are disposed
            // after each paint.
            using (SolidBrush backBrush = new SolidBrush(BrushColor))
                g.FillRectangle(backBrush, clipRect);

            //Обводка (DrawRectangle) фокусирующего прямоугольника
            using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.Highlight)))
                g.DrawRectangle(pen, clipRect);
        }

        //Обрезает линию с учетом границ контрола
        private void DrawLineWithClip(Point pt1, Point pt2, Rectangle rtClip)
        {
            Point tmpPt1 = pt1;
            Point tmpPt2 = pt2;

            if (tmpPt1.IsEmpty || tmpPt2.IsEmpty)
                return;

            if (tmpPt1.X > tmpPt2.X)
            {
                Point temp = tmpPt2;
                tmpPt2 = tmpPt1;
                tmpPt1 = temp;
            }

            if (tmpPt1.Y > tmpPt2.Y)
            {
                Point temp = tmpPt2;
                tmpPt2 = tmpPt1;
                tmpPt1 = temp;
            }

            if (tmpPt1.Y == tmpPt2.Y)
            {
                if (tmpPt1.Y < rtClip.Y || tmpPt1.Y > rtClip.Bottom)
                    return;
                if (tmpPt2.X < rtClip.X || tmpPt1.X > rtClip.Right)
                    return;

                if (tmpPt1.X < rtClip.X)
                    tmpPt1.X = rtClip.X;
                if (tmpPt2.X > rtClip.Right)
                    tmpPt2.X = rtClip.Right;

                ControlPaint.DrawReversibleLine(tmpPt1, tmpPt2, m_control.BackColor);
            }

            if (tmpPt1.X == tmpPt2.X)
            {
                if (tmpPt1.X < rtClip.X || tmpPt1.X > rtClip.Right)
                    return;
                if (tmpPt2.Y < rtClip.Y || tmpPt1.Y > rtClip.Bottom)
                    return;

                if (tmpPt1.Y < rtClip.Y)
                    tmpPt1.Y = rtClip.Y;
                if (tmpPt2.Y > rtClip.Bottom)
                    tmpPt2.Y = rtClip.Bottom;

                ControlPaint.DrawReversibleLine(tmpPt1, tmpPt2, m_control.BackColor);
            }
        }

        #region EventHadlers

        //Отлавливаем попапдание на другую активную форму
        private void MainFrame_Deactivate(object sender, EventArgs e)
        {
            // Losing activation cancels a focus-rectangle drag: the timer stops and the tool and
            // rectangle are cleared through the fields directly. The flag set below makes
            // OnMouseMove ignore moves until a press, a release or reactivation.
            if (m_ToolType == ToolTypes.DrawFocusRect)
            {
                m_timer.Enabled = false;
                m_ToolType = ToolTypes.None;
                m_rtFocusHost = Rectangle.Empty;
            }
            m_activateHelper = true;
        }

        private void MainFrame_Activated(object sender, EventArgs e)
        {
            m_activateHelper = false;
        }

        #endregion

        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// Undoes the constructor's subscriptions and disposes the timer. Removing handlers with
        /// new delegate instances works because delegates compare equal by target and method. The
        /// main-frame handlers are skipped when the shell has no main frame.
        /// </summary>
        public void Dispose()
        {
            IShell shell = Shell.Instance;

            if (shell.MainFrame != null)
            {
                shell.MainFrame.Deactivate -= new System.EventHandler(MainFrame_Deactivate);
                shell.MainFrame.Activated -= new System.EventHandler(MainFrame_Activated);
            }

            if (m_control != null)
            {
                m_control.Paint -= OnControlPaint;
            }

            if (m_timer != null)
            {
                m_timer.Tick -= new EventHandler(Timer_Tick);
                m_timer.Dispose();
            }
        }

        #endregion
        
        #region Fields


        //Таймер для прокутки
        private static readonly int ScrollSpeed = 50;
        /// <summary>
        /// ScrollSpeed is the scroll step per tick and ScrollFrequency the timer interval in
        /// milliseconds: about 50 units every 30 ms while the cursor is near an edge.
        /// </summary>
        private static readonly int ScrollFrequency = 30;

        /// <summary>
        /// Runs only during a focus-rectangle drag with the cursor near or past an edge. It is
        /// disabled on release, on deactivation, or when the cursor comes back inside.
        /// </summary>
        private readonly System.Windows.Forms.Timer m_timer;

        //Курсор для вращающего хэндла, загружается один раз
        private Cursor m_rotateCursor;

        #endregion Fields
    }
    #endregion DesignHandler
}
