/*
 * Shared base for tree drag-and-drop actions on desktops. It declares Desktop as the child type
 * and holds the drag effect that each subclass sets in its constructor.
 */
using System.Windows.Forms;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core.Trees.Design
{
    internal class DesktopActionBase : CustomActionBase
    {
        private DragDropEffects m_operationEffect;

        public DesktopActionBase()
        {
            ChildType = typeof (Desktop);
        }

        public override bool CheckAction(object parent, object child)
        {
            if (!base.CheckAction(parent, child))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each subclass sets this once, in its constructor, to Copy or Move.
        /// </summary>
        protected DragDropEffects OperationEffect
        {
            get { return m_operationEffect; }
            set { m_operationEffect = value; }
        }
    }
}
