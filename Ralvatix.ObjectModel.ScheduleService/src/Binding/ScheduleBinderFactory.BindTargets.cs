using System.Collections;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.ScheduleService.Binding {

    internal sealed partial class ScheduleBinderFactory {
        /// <summary>
        /// The schedule nodes of a dragged or pasted bind target; folders and other objects are
        /// skipped, and any other target gives an empty list.
        /// </summary>
        private static IList GetScheduleDescriptorList(object bindTarget) {
            ClipboardBoundObjectCollection col = bindTarget as ClipboardBoundObjectCollection;
            IDataObject dataObject = bindTarget as IDataObject;
            if (col == null && dataObject != null) {
                col = ClipboardBoundObjectFactory.Unpack(dataObject) as ClipboardBoundObjectCollection;
            }
            ArrayList res = new ArrayList();
            if (col != null) {
                foreach (object o in col) {
                    ScheduleTreeNode node = o as ScheduleTreeNode;
                    if (node == null && o is ScheduleDescriptor) {
                        node = ((ScheduleDescriptor)o).Owner as ScheduleTreeNode;
                    }
                    if (node != null && !node.IsFolder) {
                        res.Add(node);
                    }
                }
            }
            return res;
        }
    }
}
