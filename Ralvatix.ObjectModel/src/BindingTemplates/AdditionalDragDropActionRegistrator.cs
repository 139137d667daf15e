/*
 * Process-wide registry that maps a Filter to a drag-and-drop helper. Register stores one helper
 * per filter, and GetDragDropAction hands callers a clone of that helper, or null when the filter
 * was never registered.
 */
namespace Ralvatix.ObjectModel.BindingTemplates
{
    using System.Collections.Generic;
    using Ralvatix.Tools.ViewControllers;

    internal static class AdditionalDragDropActionRegistrator
    {
        public static void Register(Filter filter, IRebindingDragDropHelper helper)
        {
            // Dictionary.Add throws on a filter that is already registered, so each filter can be
            // registered only once.
            s_dragDropExActions.Add(filter, helper);
        }

        /// <summary>
        /// Клонирует обработчик для указанного фильтра, если обработчик существует.
        /// Если обработчика нету - возвращает null;
        /// </summary>
        public static IRebindingDragDropHelper GetDragDropAction(Filter filter)
        {
                if (!s_dragDropExActions.ContainsKey(filter))
                    return null;
                return (IRebindingDragDropHelper)s_dragDropExActions[filter].Clone();
        }
        private static readonly Dictionary<Filter, IRebindingDragDropHelper> s_dragDropExActions
            = new Dictionary<Filter, IRebindingDragDropHelper>();
    }
}
