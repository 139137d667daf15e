/*
 * Keeps a desktop's tree node in step with the desktop. It subscribes to NameChanged on
 * initialization and unsubscribes on disposal. It inserts the node at the desktop's position in
 * its manager's list.
 */
using System;
using System.Windows.Forms;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.SCADA.Core.Trees.Design
{
    internal class DesktopTreeNodeActions : TreeNodeActions
    {
        private Desktop Desktop
        {
            get { return (Desktop) Item; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            Desktop.NameChanged += NameChanged;
        }

        public override void Dispose()
        {
            Desktop.NameChanged -= NameChanged;
            base.Dispose();
        }

        protected override TreeNode AddToTree(TreeNode node, TreeNodeCollection parentNodes)
        {
            if (parentNodes == null)
            {
                throw new ArgumentNullException("parentNodes", Strings.ArgumentNull);
            }

            // This assumes the desktop's owner is a DesktopManager. If the desktop is not found in
            // the manager's list, the node is returned without being inserted.
            var manager = (DesktopManager) Desktop.Owner;

            for (int i = 0; i < manager.Desktops.Count; i++)
            {
                if (manager.Desktops[i] == Desktop)
                {
                    parentNodes.Insert(i, node);
                    break;
                }
            }

            return node;
        }
    }
}
