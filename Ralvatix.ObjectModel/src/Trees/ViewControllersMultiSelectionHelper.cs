/*
 * Returns the active editor's selected tags cast to TargetType, when that editor implements
 * IEditorWithTagsSelect.
 */
using System.Collections.Generic;
using System.Linq;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.ObjectModel.Trees
{
    public static class ViewControllersMultiSelectionHelper
    {
        public static bool GetSelectedTags<TargetType>(out IEnumerable<TargetType> selectedTags)
        {
            IWnd wnd = Shell.Instance.EditorManager.ActiveEditor;
            if (wnd == null || !(wnd.Editor is IEditorWithTagsSelect))
            {
                selectedTags = null;
                return false;
            }

            IEditorWithTagsSelect editor = wnd.Editor as IEditorWithTagsSelect;
            // Cast is deferred, so a tag that is not a TargetType throws only when the caller
            // enumerates it. True is returned even when no tags are selected.
            selectedTags = editor.SelectedTags.Cast<TargetType>();
            return true;
        }
    }
}
