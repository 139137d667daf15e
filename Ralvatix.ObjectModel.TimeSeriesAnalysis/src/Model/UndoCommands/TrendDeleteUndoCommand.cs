/*
 * Undo command whose undo brings a trend back. It finds the parent trend's region and turns it
 * into a split whose first half keeps the parent trend and whose second half holds the restored
 * trend. It then applies the saved splitter orientation and position and adds the trend to the
 * SettingsGroup target. Its reverse is a TrendCreateUndoCommand with the same arguments.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.UndoCommands
{
    sealed class TrendDeleteUndoCommand : UndoCommand
    {
        private readonly Trend _trend;
        private readonly Guid _parentTrendId;
        private readonly bool _splitterOrientationVertical;
        private readonly float _splitterPosition;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="trend">Trend to delete</param>
        /// <param name="parentTrendId">Parent trend (trend's region will restore)</param>
        /// <param name="splitterOrientationVertical">Splitter orientation</param>
        /// <param name="splitterPosition">Splitter position</param>
        /// <param name="name">Command name</param>
        /// <param name="target">Target element</param>
        public TrendDeleteUndoCommand(Trend trend, Guid parentTrendId, bool splitterOrientationVertical, float splitterPosition, string name, object target)
            : base(name, target)
        {
            Constraints.ParameterNotNull(trend, "trend");
            _trend = trend;
            _parentTrendId = parentTrendId;
            _splitterOrientationVertical = splitterOrientationVertical;
            _splitterPosition = splitterPosition;
        }

        protected override void DoUndo()
        {
            SettingsGroup settingsGroup = (SettingsGroup)Target;
            // The parent's region must exist in the tree, because the following lines use the
            // result directly.
            TrendRegion trendRegions = SettingsGroup.GetRegionByTrendId(settingsGroup.Regions, _parentTrendId);
            // The parent id must be copied into the new first region before TrendId is cleared to
            // Guid.Empty, the marker of a split panel; for example, a region with id P becomes
            // {Empty, First=P, Second=restored trend}.
            trendRegions.FirstRegion = new TrendRegion(trendRegions.TrendId);
            trendRegions.SecondRegion = new TrendRegion(_trend.Id);
            trendRegions.TrendId = Guid.Empty;
            trendRegions.IsVerticalSplitter = _splitterOrientationVertical;
            trendRegions.SplitterPosition = _splitterPosition;
            settingsGroup.Trends.Add(_trend);
        }

        protected override UndoCommand CreateReversed()
        {
            return new TrendCreateUndoCommand(_trend, _parentTrendId, _splitterOrientationVertical, _splitterPosition, Name, Target);
        }
    }
}
