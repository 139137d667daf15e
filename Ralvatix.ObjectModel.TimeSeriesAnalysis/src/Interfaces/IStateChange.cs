using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    /// <summary>
    /// Controllable interface for switching a trend operation mode
    /// </summary>
    public interface IStateChange
    {
        /// <summary>
        /// Changes project state
        /// </summary>
        /// <param name="state">Can be Design or Runtime</param>
        void StateChange(ProjectItemState state);

        /// <summary>
        /// Updates trend
        /// </summary>
        void DoUpdate();
    }
}
