using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    /// <summary>
    /// Provides service for controlling selected object of some region
    /// </summary>
    public interface ISelectionService
    {
        /// <summary>
        /// Select editable object of region
        /// </summary>
        void Select(object obj);
    }
}
