/*
 * Reads the current selection from the shell's active editor, provided that editor implements
 * IEditorWithSelect, and filters it by type. Both methods report success through the return value
 * and hand the filtered items back through an out parameter. The generic method succeeds with one
 * or more matching items. The other method needs at least two selected objects and at least two
 * matches, and it only knows the TagDescriptor and TaggedObject target types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.Trees
{
    public static class MultiSelectionHelper
    {
        /// <summary>
        /// Returns false with selectedItems still null when there is no active editor, the editor
        /// cannot select, or the selection is null. When a selection exists but nothing in it is an
        /// ItemType, the method returns false with an empty list. OfType also drops null entries.
        /// </summary>
        public static bool GetSelectedItems<ItemType>(out List<ItemType> selectedItems)
        {
            selectedItems = null;

            var wnd = Shell.Instance.EditorManager.ActiveEditor;
            if (wnd == null || !(wnd.Editor is IEditorWithSelect))
                return false;

            List<object> selObjs = (wnd.Editor as IEditorWithSelect).GetSelectedObjects();
            if (selObjs == null)
                return false;

            selectedItems = new List<ItemType>(selObjs.OfType<ItemType>());
            return selectedItems.Count > 0;
        }

        /// <summary>
        /// On false, selectedObjects is either null or a list of zero or one item. For example,
        /// three selected objects with only one TagDescriptor, asked for typeof(TagDescriptor),
        /// give a one-item list and false.
        /// </summary>
        public static bool GetSeletedItems(out List<object> selectedObjects, Type targetType)
        {
            selectedObjects = null;

            IWnd activeEditor = Shell.Instance.EditorManager.ActiveEditor;
            if(activeEditor != null && activeEditor.Editor is IEditorWithSelect)
            {
                List<object> selObjs = ((IEditorWithSelect) activeEditor.Editor).GetSelectedObjects();
                if(selObjs != null && selObjs.Count > 1)
                {
                    selectedObjects = GetStoredObjects(selObjs, targetType);
                    if(selectedObjects.Count > 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only typeof(TagDescriptor) and typeof(TaggedObject) collect anything, and any other type
        /// gives an empty list. For TaggedObject, entries are matched by implementing
        /// ITaggedObjectTreeNode rather than by being a TaggedObject. Fewer than two inputs also
        /// give an empty list.
        /// </summary>
        private static List<object> GetStoredObjects(List<object> selObjects, Type targetType)
        {
            List<object> loseSet = new List<object>();
            if(selObjects != null && selObjects.Count > 1)
            {
                if(targetType == typeof(TagDescriptor))
                {
                    foreach(object obj in selObjects)
                    {
                        TagDescriptor tagDescriptor = obj as TagDescriptor;
                        if(tagDescriptor != null)
                        {
                            loseSet.Add(tagDescriptor);
                        }
                    }
                }
                else if(targetType == typeof(TaggedObject))
                {
                    foreach(object obj in selObjects)
                    {
                        if(obj is ITaggedObjectTreeNode)
                        {
                            loseSet.Add(obj);
                        }
                    }
                }
            }

            return loseSet;
        }
    }
}
