/*
 * Copies a desktop into a desktop manager. The dragged desktop is cloned, given the new name and
 * appended to the target manager's list, and the original stays where it was.
 */
using System.Windows.Forms;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.Trees.Design
{
    internal class DesktopCopyAction : DesktopActionBase
    {
        public DesktopCopyAction()
        {
            OperationEffect = DragDropEffects.Copy;
        }

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);

            // Because the clone is made first, renaming it never touches the source desktop.
            var desktop = (Desktop) ((Desktop) child).Clone();
            var desktops = (DesktopManager) parent;

            desktop.Name = newName;
            desktops.Desktops.Add(desktop);
        }

        protected override string OperationName
        {
            get { return Strings.DesktopsChanged; }
        }
    }
}
