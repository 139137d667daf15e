namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Creates a new report item
    /// </summary>
    internal delegate ReportItem ReportItemFactoryMethod();
}
