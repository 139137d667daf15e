/*
 * Turns WinForms mouse and keyboard input on a host into script-level events on primitives at
 * runtime. Presses, releases and double clicks are hit-tested at once in host coordinates. Mouse
 * moves only store the position and arm a 10 ms timer, whose tick works out enter and leave
 * changes and sends drag updates. Mouse down picks the drag target and mouse up ends it, so the
 * timer reports dragging only between the two. Primitives flagged NoScriptInvoke are left out of
 * button and double-click dispatch but not out of the hover comparison.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.Tools.Collections;

namespace Ralvatix.GraphicEngine.Manager
{
    public class RuntimeHandler : IHandler
    {
        /// <summary>
        /// One instance is reused for a whole drag: mouse down sets BeginDragPosition and Delta,
        /// and each timer tick only overwrites MousePosition.
        /// </summary>
        private DraggingEventArgs _draggingEventArgs = new DraggingEventArgs();
        /// <summary>
        /// Set only when a left press hits at least one scriptable primitive, because the
        /// assignments sit inside the hit loops; cleared on a left release.
        /// </summary>
        private bool m_IsLButtonDown;
        private HostBase m_host;
        private MouseButtons m_lastMoveButton = MouseButtons.Left;
        private PrimitiveList m_oldHitTest;
        private PointF m_ptMousePos;                  //последняя позиция указателя мыши
        private PrimitiveList m_hitTestList;          // все примитивы под указателем мыши
        private PrimitiveList _newHTall; // все примитивы под указателем мыши
        /// <summary>
        /// Hover set from the previous tick, compared with _newHTall to decide which primitives get
        /// enter and leave events.
        /// </summary>
        private PrimitiveList _oldHTall;
        private Primitive _draggedPrimitive;
        private Timer _timerInvokeScript;

        public RuntimeHandler(HostBase host)
        {
            m_host = host;
            m_oldHitTest = new PrimitiveList();
            m_hitTestList = new PrimitiveList();
            _newHTall = new PrimitiveList();
            _oldHTall = new PrimitiveList();

            // A WinForms timer ticks on the UI thread, so OnTimer runs between input messages and
            // never at the same time as them.
            _timerInvokeScript = new Timer();
            _timerInvokeScript.Interval = 10;
            _timerInvokeScript.Tick += OnTimer;
        }

        public HostBase Host => m_host;

        public virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Stopping the timer drops any pending hover pass before the press is handled.
            _timerInvokeScript.Stop();
            var point = new PointF(e.X, e.Y);
            point = m_host.ScreenToHost(point);

            // PL comes from HitTestCollection2 and supplies drag candidates, while PL1 from
            // HitTestCollection receives the button-down events.
            var PL = new PrimitiveList();
            m_host.HitTestCollection2(point, PL);
            PL = RemoveNoScripInvokePrimitives(PL);
            var PL1 = m_host.HitTestCollection(point);
            PL1 = RemoveNoScripInvokePrimitives(PL1);

            for (var i = 0; i < PL1.Count; i++)
                if (e.Button == MouseButtons.Left)
                {
                    m_IsLButtonDown = true;
                    PL1[i].RaiseMouseLeftButtonDown(point);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    PL1[i].RaiseMouseRightButtonDown(point);
                }

            _draggedPrimitive = null;
            for (var i = 0; i < PL.Count; i++)
                if (e.Button == MouseButtons.Left)
                {
                    m_IsLButtonDown = true;

                    var prim = PL[i];

                    // Only the first draggable primitive in PL is chosen; later ones in the same
                    // list are ignored.
                    if (_draggedPrimitive == null && prim.IsDragged)
                    {
                        _draggedPrimitive = prim;
                        _draggingEventArgs.BeginDragPosition = _draggedPrimitive.Location;

                        var primPoint = _draggedPrimitive.LocalToHost(new PointF(0f, 0f), true);

                        // Grab offset from the primitive's host-space origin, e.g. pointer (50,
                        // 40) over an origin at (30, 25) gives (20, 15).
                        _draggingEventArgs.Delta = new PointF(point.X - primPoint.X, point.Y - primPoint.Y);

                        _draggedPrimitive.RaiseDragBegin(e);
                    }
                }
        }

        public virtual void OnMouseEnter(object sender, EventArgs e)
        {
            _timerInvokeScript.Stop();
            // m_oldHitTest holds what the last timer tick found, and it is emptied after the
            // events so the next tick refills it.
            for (var i = 0; i < m_oldHitTest.Count; i++)
                m_oldHitTest[i].RaiseMouseEnterEvent(e);
            m_oldHitTest.Clear();
        }

        public virtual void OnMouseLeave(object sender, EventArgs e)
        {
            _timerInvokeScript.Stop();
            for (var i = 0; i < m_oldHitTest.Count; i++)
                m_oldHitTest[i].RaiseMouseLeaveEvent(e);
            m_oldHitTest.Clear();
        }

        /// <summary>
        /// Hit testing and drag updates wait for OnTimer, which reads the stored position and
        /// button.
        /// </summary>
        public virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            m_ptMousePos = m_host.ScreenToHost(new PointF(e.X, e.Y));
            m_lastMoveButton = e.Button;

            _timerInvokeScript.Start();
        }

        public virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            _timerInvokeScript.Stop();

            var point = new PointF(e.X, e.Y);
            point = m_host.ScreenToHost(point);

            // The drag ends before the release is hit-tested, and the primitive gets DragStop even
            // if the pointer has left it.
            if (_draggedPrimitive != null)
                _draggedPrimitive.RaiseDragStop(e);
            _draggedPrimitive = null;

            var PL = new PrimitiveList();
            m_host.HitTestCollection2(point, PL);
            PL = RemoveNoScripInvokePrimitives(PL);
            var PL1 = m_host.HitTestCollection(point);
            PL1 = RemoveNoScripInvokePrimitives(PL1);
            if (e.Button == MouseButtons.Left)
                if (m_IsLButtonDown)
                    m_IsLButtonDown = false;

            for (var i = 0; i < PL1.Count; i++)
                if (e.Button == MouseButtons.Left)
                    PL1[i].RaiseMouseLeftButtonUp(point);
                else if (e.Button == MouseButtons.Right) PL1[i].RaiseMouseRightButtonUp(point);
        }

        public virtual void OnDoubleClick(object sender, EventArgs e)
        {
            // A non-left mouse double click is ignored, while arguments that are not
            // MouseEventArgs pass through.
            var me = e as MouseEventArgs;
            if (me != null && me.Button != MouseButtons.Left)
                return;

            _timerInvokeScript.Stop();
            // Uses the last position stored by OnMouseMove, already in host coordinates, not a
            // position from the event.
            var point = m_ptMousePos;
            var PL = new PrimitiveList();
            m_host.HitTestCollection2(point, PL);
            var PL1 = m_host.HitTestCollection(point);
            PL1 = RemoveNoScripInvokePrimitives(PL1);
            for (var i = 0; i < PL1.Count; i++)
                PL1[i].RaiseDoubleClickEvent(e);
        }

        public virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        public virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        public void OnKeyDownInRuntime(object sender, KeyEventArgs e)
        {
            _timerInvokeScript.Stop();
            // Keys are not hit-tested: every item in the Mnemoscheme gets the event wherever the
            // pointer is.
            foreach (Primitive p in m_host.Mnemoscheme.Items) p.RaiseKeyDown(sender, e);
        }

        public void OnKeyUpInRuntime(object sender, KeyEventArgs e)
        {
            _timerInvokeScript.Stop();
            foreach (Primitive p in m_host.Mnemoscheme.Items) p.RaiseKeyUp(sender, e);
        }

        private void OnTimer(object sender, EventArgs e)
        {
            // Stopping first makes each arming a single pass; the next OnMouseMove starts it
            // again.
            _timerInvokeScript.Stop();
            var point = new PointF(m_ptMousePos.X, m_ptMousePos.Y);
            m_host.HitTestCollection2(point, m_hitTestList);

            _newHTall = m_host.HitTestCollection(point);

            // With old {A, B} and new {B, C}, A gets a leave event, C an enter event, and B
            // neither.
            foreach (var p in _oldHTall)
                if (!_newHTall.Contains(p))
                    p.RaiseMouseLeaveEvent(e);
            foreach (var p in _newHTall)
                if (!_oldHTall.Contains(p))
                    p.RaiseMouseEnterEvent(e);

            // Copied into the separate list so the next tick has a stable previous set to compare
            // with.
            _oldHTall.Clear();
            _oldHTall.AddRange(_newHTall);

            if (m_lastMoveButton == MouseButtons.Left && m_IsLButtonDown)
            {
                // The cast truncates host coordinates, e.g. 12.7 becomes 12.
                _draggingEventArgs.MousePosition = new Point((int)m_ptMousePos.X, (int)m_ptMousePos.Y);
                if (_draggedPrimitive != null) _draggedPrimitive.RaiseDragging(_draggingEventArgs);
            }

            // This snapshot is what OnMouseEnter and OnMouseLeave send their events to.
            m_oldHitTest.Clear();
            m_oldHitTest.AddRange(m_hitTestList);
        }

        /// <summary>
        /// Builds a new list in the original order without NoScriptInvoke primitives; the input
        /// list is left as it was.
        /// </summary>
        private static PrimitiveList RemoveNoScripInvokePrimitives(PrimitiveList list)
        {
            var res = new PrimitiveList(list.Count);
            foreach (var prim in list)
                if (!prim.NoScriptInvoke)
                    res.Add(prim);

            return res;
        }
    }
}
