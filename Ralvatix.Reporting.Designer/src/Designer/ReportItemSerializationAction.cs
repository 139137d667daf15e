/*
 * Callback signature for an action that takes one report item.
 */
using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Designer.Designer
{
    internal delegate void ReportItemSerializationAction(ReportItem item);
}
