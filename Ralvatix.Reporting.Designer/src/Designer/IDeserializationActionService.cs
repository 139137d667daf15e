/*
 * Service contract that runs one action on a given report item.
 */
using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Designer.Designer
{
    internal interface IDeserializationActionService
    {
        void DoAction(ReportItem item);
    }
}
