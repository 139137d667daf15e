/*
 * Copies dragged components by serializing them into one store, together with every sited
 * component their designers associate with them, and then deserializing that store again.
 * CopyDragObjects keeps only the copies that have no parent control or parent tool strip, since
 * nested copies arrive inside those top-level ones.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal class TableDesignerHelper
    {
        public static ICollection CopyDragObjects(ICollection objects, IServiceProvider svcProvider)
        {
            if (objects == null || svcProvider == null)
                return null;

            // The wait cursor shows during the copy, and the previous cursor is restored in
            // finally, also on the early null return or on an exception.
            Cursor current = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                ComponentSerializationService service
                    = svcProvider.GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;

                var host = svcProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

                if (service == null || host == null)
                    return null;

                // The store is closed before Deserialize reads the serialized components back as
                // new instances.
                SerializationStore store = service.CreateStore();
                ICollection copySelection = GetCopySelection(objects, host);
                foreach (object component in copySelection)
                {
                    service.Serialize(store, component);
                }

                store.Close();
                ICollection composedComponents = service.Deserialize(store);
                // A copied child control already sits inside its copied parent, so only parentless
                // controls and tool strip items are returned; components of other kinds are
                // dropped.
                var topLevelCopies = new ArrayList(objects.Count);
                foreach (var copy in composedComponents)
                {
                    if (copy is Control)
                    {
                        var control = (Control)copy;
                        if (control.Parent == null)
                        {
                            topLevelCopies.Add(copy);
                        }
                    }
                    else if (copy is ToolStripItem)
                    {
                        var item = (ToolStripItem)copy;
                        if (item.GetCurrentParent() == null)
                        {
                            topLevelCopies.Add(copy);
                        }
                    }
                }

                return topLevelCopies;
            }
            finally
            {
                Cursor.Current = current;
            }
        }
        /// <summary>
        /// Returns each object followed by its associated components, walked depth-first.
        /// </summary>
        private static ICollection GetCopySelection(ICollection objects, IDesignerHost host)
        {
            if (objects == null || host == null)
                return null;

            var list = new ArrayList();
            foreach (var component in objects)
            {
                list.Add(component);
                GetAssociatedComponents(component, host, list);
            }

            return list;
        }

        /// <summary>
        /// Recurses through ComponentDesigner.AssociatedComponents and skips components without a
        /// site; a component whose designer is not a ComponentDesigner adds nothing.
        /// </summary>
        private static void GetAssociatedComponents(object component, IDesignerHost host, ArrayList list)
        {
            if (host != null)
            {
                var designer = host.GetDesigner((IComponent)component) as ComponentDesigner;
                if (designer != null)
                {
                    foreach (IComponent associated in designer.AssociatedComponents)
                    {
                        if (associated.Site != null)
                        {
                            list.Add(associated);
                            GetAssociatedComponents(associated, host, list);
                        }
                    }
                }
            }
        }
    }
}
