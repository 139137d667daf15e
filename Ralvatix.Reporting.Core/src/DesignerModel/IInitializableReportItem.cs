using System;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// The interface marks an item as needs additional initialize.
    /// </summary>
    internal interface IInitializableReportItem
    {
        /// <summary>
        /// Called with the size the item should take and the services it may resolve; the model
        /// only declares it here and sets no call order.
        /// </summary>
        void Initialize(Dimension width, Dimension height, IServiceProvider services);
    }
}
