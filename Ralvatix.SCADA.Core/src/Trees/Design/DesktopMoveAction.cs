/*
 * Moves a desktop to another desktop manager. CheckAction refuses a drop onto the manager that
 * already owns the desktop. DoAction either deletes the desktop from its old place and re-adds the
 * same instance, or adds a renamed clone.
 */
using System.Windows.Forms;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core.Trees.Design
{
    internal class DesktopMoveAction : DesktopActionBase
    {
        public DesktopMoveAction()
        {
            OperationEffect = DragDropEffects.Move;
        }

        public override bool CheckAction(object parent, object child)
        {
            if (!base.CheckAction(parent, child))
            {
                return false;
            }

            var desktop = (Desktop) child;
            var desktops = (DesktopManager) parent;

            // Dropping onto the current owner is refused.
            if (desktop.Owner == desktops)
            {
                return false;
            }

            return true;
        }

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);

            var desktop = (Desktop) child;
            var desktops = (DesktopManager) parent;

            using (var controller = ViewController.GetViewController(child))
            {
                // The delete verb removes the desktop from its current owner before the same
                // object is added to the target. When the controller already reports the target as
                // owner, a clone is added instead, so the original is kept.
                if (controller.ModelItemOwner != desktops)
                {
                    controller.DoVerb(ViewController.DeleteVerbId);
                }
                else
                {
                    desktop = (Desktop) desktop.Clone();
                }
            }

            desktop.Name = newName;
            desktops.Desktops.Add(desktop);
        }

        protected override string OperationName
        {
            get { return Strings.DesktopsChanged; }
        }
    }
}
