/*
 * Undo command recorded when a trend is created. Undoing it removes the trend from the
 * SettingsGroup target and collapses the region split that held it. It then drops the trend's
 * script module if it has scripts, calls OnDeleted and marks the group dirty. Its reverse is a
 * TrendDeleteUndoCommand built from the same parent id and splitter settings, so a redo splits the
 * parent region again and adds the trend back.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.UndoCommands
{
    [Serializable]
    sealed class TrendCreateUndoCommand : UndoCommand
    {
        private readonly Trend _trend;
        private readonly Guid _parentTrendId;
        private readonly bool _splitterOrientationVertical;
        private readonly float _splitterPosition;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="trend">Trend to create</param>
        /// <param name="parentTrendId">Parent trend (trend's region will save)</param>
        /// <param name="splitterOrientationVertical">Splitter orientation</param>
        /// <param name="splitterPosition">Splitter position</param>
        /// <param name="name">Command name</param>
        /// <param name="target">Target element</param>
        public TrendCreateUndoCommand(Trend trend, Guid parentTrendId, bool splitterOrientationVertical, float splitterPosition, string name, object target)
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
            // Target must be a SettingsGroup, otherwise this cast throws.
            SettingsGroup settingsGroup = (SettingsGroup)Target;
            TrendRegion trendRegions = settingsGroup.Regions;
            Guid trendId = _trend.Id;
            // With no region tree, or with an empty trend id, only the collection, script and
            // dirty steps below run.
            if (trendRegions != null && trendId != Guid.Empty)
            {
                // When the trend is a direct child of the root split, the sibling becomes the new
                // root; for example, a root of First=A and Second=B, where B is this trend,
                // becomes region A.
                if (trendRegions.FirstRegion != null && trendRegions.FirstRegion.TrendId == trendId)
                {
                    settingsGroup.Regions = trendRegions.SecondRegion;
                }
                else if (trendRegions.SecondRegion != null && trendRegions.SecondRegion.TrendId == trendId)
                {
                    settingsGroup.Regions = trendRegions.FirstRegion;
                }
                else
                {
                    // Deeper positions in the tree are handed to SettingsGroup.RemoveRegion.
                    SettingsGroup.RemoveRegion(trendRegions, trendId);
                }
            }
            settingsGroup.Trends.Remove(_trend);
            if (_trend.HasScripts)
                settingsGroup.ScriptAssembly.RemoveModule(_trend.ScriptModule);
            // OnDeleted runs only after the trend is out of both the collection and the script
            // assembly.
            _trend.OnDeleted();
            settingsGroup.IsDirty = true;
        }

        protected override UndoCommand CreateReversed()
        {
            return new TrendDeleteUndoCommand(_trend, _parentTrendId, _splitterOrientationVertical, _splitterPosition, Name, Target);
        }
    }    
}
