/*
 * Controls expose a settable flag marking that designer initialization has completed.
 */
using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Designer.Controls
{
    internal interface IReportItemControl
    {
        bool InitializationInDesignerCompleted { get; set; }
    }
}
