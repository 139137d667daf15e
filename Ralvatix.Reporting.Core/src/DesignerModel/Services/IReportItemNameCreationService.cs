using System;

namespace Ralvatix.Reporting.Core.DesignerModel.Services
{
    /// <summary>
    /// Makes and checks report item names so that new items get names not already in use.
    /// </summary>
    public interface IReportItemNameCreationService
    {
        /// <summary>
        /// Generate report item name based on report item type
        /// </summary>
        /// <param name="reportItemType"></param>
        string CreateReportItemName(Type reportItemType);

        /// <summary>
        /// Check is name exists in current usage
        /// </summary>
        /// <param name="name"></param>
        bool CheckNameExists(string name);

    }
}
