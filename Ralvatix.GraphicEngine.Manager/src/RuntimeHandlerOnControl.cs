/*
 * Sets the scrolling control's cursor to a hand while the mouse is over a dynamic primitive that
 * handles mouse buttons and allows script invocation, and to an arrow otherwise. It then passes
 * the move on to the base runtime handler.
 */
using Ralvatix.Tools.UIBlocks;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine
{
    public class RuntimeHandlerOnControl:Manager.RuntimeHandler
    {
        ScrollingControl m_control;

        public RuntimeHandlerOnControl(HostOnControl controlHost, ScrollingControl oControl):base(controlHost)
        {
            m_control   = oControl;
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            System.Drawing.PointF   pt  = new System.Drawing.PointF(e.X, e.Y);
            // The mouse position is converted to host coordinates before hit testing.
            pt  = Host.ScreenToHost(pt);

            PrimitiveList   oCol    = Host.HitTestCollection(pt);

            bool    bCursorSet  = false;

            for(int i = 0; i < oCol.Count; i++)
            {
                DynamicPrimitive    dp  = oCol[i] as DynamicPrimitive;

                // Non-dynamic primitives are skipped, and the first match ends the loop.
                if(dp != null && dp.ReactionsManager.IsMouseButtonHandled && !dp.NoScriptInvoke)
                {
                    m_control.Cursor    = Cursors.Hand;
                    bCursorSet          = true;
                    break;
                }
            }
            if(!bCursorSet)
            {
                m_control.Cursor    = Cursors.Arrow;
            }
            // The base handler still runs after the cursor is chosen.
            base.OnMouseMove(sender, e);
        }
    }
}
