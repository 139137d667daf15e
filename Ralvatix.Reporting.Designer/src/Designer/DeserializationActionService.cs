/*
 * Keeps one table, shared by every instance, from an exact report item type to an action, and runs
 * the matching action for an item when asked.
 */
using System.Collections.Generic;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Designer
{
    internal class DeserializationActionService : IDeserializationActionService
    {
        static readonly Dictionary<System.Type, ReportItemSerializationAction> m_reportItemActionMap = new Dictionary<System.Type, ReportItemSerializationAction>();

        public static void Register(System.Type item, ReportItemSerializationAction action)
        {
            Constraints.CheckNotNull(item, "item");
            Constraints.CheckNotNull(action, "action");
            m_reportItemActionMap.Add(item, action);
        }

        public void DoAction(ReportItem item)
        {
            ReportItemSerializationAction action;
            // Lookup uses the exact runtime type, so a subclass of a registered type gets no
            // action, and types that were never registered are skipped.
            if (m_reportItemActionMap.TryGetValue(item.GetType(), out action))
            {
                action(item);
            }
        }
    }
}
