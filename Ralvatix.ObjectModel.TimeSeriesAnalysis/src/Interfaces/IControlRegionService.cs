namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    /// <summary>
    /// Lets a region ask its control to resize.
    /// </summary>
    public interface IControlRegionService
    {
        /// <summary>
        /// Resize control
        /// </summary>
        void ResizeControl();
    }
}
