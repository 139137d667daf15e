/*
 * Keeps a named set of trends for an AnalyticChart together with the binary tree of TrendRegion
 * nodes that lays them out and one script assembly that holds each trend's script module. Creating
 * or removing a trend updates three things in step: the trend list (wrapped by a TrendCollection
 * over the same List), the region tree, and the script assembly. It then records a single undo
 * command through the current UndoPolicy. When Owner is assigned, the group subscribes to the
 * chart's read-only changes and passes them on to its own listeners and to each trend. Wrappers
 * and back-links that are not serialized are rebuilt in OnDeserialization, and Clone gives the
 * trends new ids and remaps the layout to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.UndoCommands;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting.EventsBasedScripting;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// A named set of trends (chart areas) of an analytical chart with their layout (a tree of
    /// split regions) and the script assembly their pens' scripts run in. A chart starts with the
    /// default group holding one trend.
    /// </summary>
    [Serializable]
    public sealed class SettingsGroup : IDeserializationCallback, ICloneable, IReadOnlyState, IDirtyState, INotifyPropertyChanged, ITrendProvider, IServiceProvider
    {
        public const string DefaultName = "Default";

        private string _name;
        [NonSerialized]
        private AnalyticChart _owner;
        /// <summary>
        /// The serialized storage of the trends; _trendCollection wraps this same list, so adding
        /// through the collection is what fills it. The wrapper is rebuilt from it after
        /// deserialization and in Clone.
        /// </summary>
        private List<Trend> _trends = new List<Trend>();
        [NonSerialized]
        private TrendCollection _trendCollection;
        /// <summary>
        /// Root of the layout tree. A leaf has a non-empty TrendId; an inner node has Guid.Empty
        /// and the two child regions that GetParentRegion and RemoveRegion dereference.
        /// </summary>
        private TrendRegion _regions;
        /// <summary>
        /// Each trend's script module is added here when the trend is created or cloned;
        /// RemoveTrend takes it out only when the trend has scripts.
        /// </summary>
        private EventsBasedScriptAssembly _scriptAssembly = new EventsBasedScriptAssembly();
        [NonSerialized]
        private bool _isDirty;

        /// <summary>
        /// Throws through Constraints for a null or empty name. The owner may be null. Because the
        /// field is assigned directly rather than through Owner, no read-only subscription is made
        /// here; forwarding starts only when Owner is set, for example by SettingsGroupCollection.
        /// </summary>
        public SettingsGroup(string name, AnalyticChart owner)
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");
            _name = name;
            _owner = owner;
            _trendCollection = new TrendCollection(this, _trends);
            Trend trend = new Trend(this, Strings.TrendDefaultName);
            _trendCollection.Add(trend);
            _scriptAssembly.AddModule(trend.ScriptModule);
            // The single trend becomes the root leaf, so a new group always has exactly one region
            // and one trend.
            _regions = new TrendRegion(trend.Id);
            // Building the default trend is not an edit, so the new group starts clean.
            _isDirty = false;
        }

        #region Events

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        [field: NonSerialized]
        public event EventHandler Deleted;

        #endregion

        #region Properties

        [LCategory("Category_Basic")]
        [LDisplayName("SettingsGroup_Name")]
        [LDescription("SettingsGroup_Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning the same name records no undo step and raises no event.
                if (_name == value)
                    return;
                // The old and new values go to UndoHelper with a lambda that assigns the field and
                // raises PropertyChanged; NotifyPropertyChanged also marks the group dirty.
                UndoHelper.SetUndoProperty("Name", Strings.SettingsGroup_Name, this, _name, value, v =>
                {
                    _name = v;
                    NotifyPropertyChanged("Name");
                });
            }
        }

        [Browsable(false)]
        public AnalyticChart Owner
        {
            get { return _owner; }
            set
            {
                // Unsubscribing from the previous chart first means a group moved between charts
                // reacts only to its current owner's read-only changes.
                if (_owner != null)
                    _owner.IsReadOnlyChanged -= OnOwnerIsReadOnlyChanged;
                _owner = value;
                if (_owner != null)
                    _owner.IsReadOnlyChanged += OnOwnerIsReadOnlyChanged;
            }
        }

        [Browsable(false)]
        public TrendCollection Trends
        {
            get { return _trendCollection; }
        }

        /// <summary>
        /// The layout of the trends: a leaf holds a trend id, a node splits into two regions.
        /// </summary>
        [Browsable(false)]
        public TrendRegion Regions
        {
            get { return _regions; }
            set
            {
                // Replacing the layout records no undo step and raises no PropertyChanged; it only
                // marks the group dirty.
                _regions = value;
                _isDirty = true;
            }
        }

        [Browsable(false)]
        public EventsBasedScriptAssembly ScriptAssembly
        {
            get { return _scriptAssembly; }
        }

        [Browsable(false)]
        public bool IsDefault
        {
            // Default is positional: the group at index 0 of its owner's collection. A group
            // without an owner is never default.
            get { return _owner != null && _owner.SettingsGroups.IndexOf(this) == 0; }
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return _owner != null && _owner.IsReadOnly; }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            // Dirty when the group's own flag is set or any trend reports dirty; ToArray takes a
            // snapshot to test.
            get { return _isDirty || Array.Exists(_trendCollection.ToArray(), trend => trend.IsDirty); }
            set { _isDirty = value; }
        }

        #endregion

        #region Trends and regions

        public Trend GetTrend(Guid id)
        {
            return _trendCollection.Find(trend => trend.Id == id);
        }

        /// <summary>
        /// Adds a trend beside the one with <paramref name="parentTrendId"/>: its region is split
        /// and the new trend takes the second half. One undo step.
        /// </summary>
        public Trend CreateTrend(Guid parentTrendId, bool splitterOrientationVertical, float splitterPosition)
        {
            // The leaf that currently shows the parent trend; it is turned into an inner node
            // below. If the id is not in the layout, nothing changes and null is returned.
            TrendRegion parent = GetRegionByTrendId(_regions, parentTrendId);
            if (parent == null)
                return null;
            var names = new List<string>();
            _trendCollection.ForEach(item => names.Add(item.Name));
            // Picks a default name not already used by any trend of this group.
            Trend trend = new Trend(this, ArrayUtilities.CreateUniqueName(names, Strings.TrendDefaultName));

            // Example: a leaf holding trend A becomes a node whose FirstRegion is a leaf for A and
            // whose SecondRegion is a leaf for the new trend. Clearing TrendId to Guid.Empty is
            // what marks it as an inner node.
            parent.FirstRegion = new TrendRegion(parent.TrendId);
            parent.SecondRegion = new TrendRegion(trend.Id);
            parent.TrendId = Guid.Empty;
            parent.IsVerticalSplitter = splitterOrientationVertical;
            parent.SplitterPosition = splitterPosition;
            _trendCollection.Add(trend);
            _scriptAssembly.AddModule(trend.ScriptModule);

            // The command keeps the parent id, orientation and position so the same split can be
            // rebuilt. Commit records it only when an undo policy exists and allows undo;
            // otherwise the change stays without an undo entry.
            Commit(new TrendCreateUndoCommand(trend, parentTrendId, splitterOrientationVertical, splitterPosition, Strings.AddTrend, this));
            return trend;
        }

        /// <summary>
        /// Removes a trend and joins its region with its neighbour's. One undo step.
        /// </summary>
        public void RemoveTrend(Trend trend)
        {
            Constraints.ParameterNotNull(trend, "trend");
            // Null when the trend is the root leaf, which is the case when it is the only trend,
            // or when it is not in the layout; the method then returns without removing anything.
            TrendRegion parent = GetParentRegion(_regions, trend.Id);
            if (parent == null)
                return;
            TrendRegion sibling = parent.FirstRegion.TrendId == trend.Id ? parent.SecondRegion : parent.FirstRegion;
            // The undo re-creates the trend beside the first trend found in the remaining branch.
            Guid neighbourId = FindFirstTrendId(sibling);
            // Read before RemoveRegion, because that call overwrites the parent's orientation and
            // position with the sibling's.
            bool vertical = parent.IsVerticalSplitter;
            float position = parent.SplitterPosition;

            RemoveRegion(_regions, trend.Id);
            _trendCollection.Remove(trend);
            if (trend.HasScripts)
                _scriptAssembly.RemoveModule(trend.ScriptModule);
            // Trend.Deleted is raised only after the trend has left the layout, the collection and
            // the script assembly.
            trend.OnDeleted();
            _isDirty = true;

            Commit(new TrendDeleteUndoCommand(trend, neighbourId, vertical, position, Strings.DeleteTrend, this));
        }

        /// <summary>
        /// The leaf region that shows the trend with <paramref name="trendId"/>, or null.
        /// </summary>
        public static TrendRegion GetRegionByTrendId(TrendRegion region, Guid trendId)
        {
            if (region == null)
                return null;
            // A leaf answers only for its own id; inner nodes search FirstRegion before
            // SecondRegion, depth first, and the first match wins.
            if (region.TrendId != Guid.Empty)
                return region.TrendId == trendId ? region : null;
            return GetRegionByTrendId(region.FirstRegion, trendId) ?? GetRegionByTrendId(region.SecondRegion, trendId);
        }

        /// <summary>
        /// Removes the leaf of <paramref name="trendId"/>: its parent takes the place of the
        /// remaining sibling.
        /// </summary>
        public static void RemoveRegion(TrendRegion region, Guid trendId)
        {
            TrendRegion parent = GetParentRegion(region, trendId);
            if (parent == null)
                return;
            // The sibling is the child that does not hold trendId; the parent then copies all of
            // the sibling's fields.
            TrendRegion sibling = parent.FirstRegion.TrendId == trendId ? parent.SecondRegion : parent.FirstRegion;
            // Example: node N (vertical, 0.3) has leaf A and node M (horizontal, 0.5, leaves B and
            // C). Removing A makes N horizontal at 0.5 with leaves B and C. Removing B from a node
            // that has only leaves B and C makes that node leaf C, with null children.
            parent.TrendId = sibling.TrendId;
            parent.FirstRegion = sibling.FirstRegion;
            parent.SecondRegion = sibling.SecondRegion;
            parent.IsVerticalSplitter = sibling.IsVerticalSplitter;
            parent.SplitterPosition = sibling.SplitterPosition;
        }

        private static TrendRegion GetParentRegion(TrendRegion region, Guid trendId)
        {
            // Leaves and null have no children, so the search stops there; a root leaf therefore
            // never has a parent.
            if (region == null || region.TrendId != Guid.Empty)
                return null;
            if ((region.FirstRegion != null && region.FirstRegion.TrendId == trendId) ||
                (region.SecondRegion != null && region.SecondRegion.TrendId == trendId))
                return region;
            return GetParentRegion(region.FirstRegion, trendId) ?? GetParentRegion(region.SecondRegion, trendId);
        }

        private static Guid FindFirstTrendId(TrendRegion region)
        {
            // Follows FirstRegion down to the leftmost leaf. A null region gives Guid.Empty.
            while (region != null && region.TrendId == Guid.Empty)
                region = region.FirstRegion;
            return region == null ? Guid.Empty : region.TrendId;
        }

        private static void Commit(UndoCommand command)
        {
            UndoPolicy policy = UndoPolicy.Current;
            // When there is no current policy, or it cannot undo, the command is dropped silently.
            if (policy != null && policy.CanUndo())
                new Transaction(policy.BeginTransaction(command), policy).Commit();
        }

        #endregion

        #region Scripts

        public void StartScripts()
        {
            _scriptAssembly.Run();
        }

        public void StopScripts()
        {
            _scriptAssembly.Stop();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises Deleted for listeners of this group; nothing in this class calls it.
        /// </summary>
        internal void OnDeleted()
        {
            var handler = Deleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void OnCompleteLoading()
        {
            // Points every trend back at this group again, for trends whose Owner was not set
            // while loading.
            _trendCollection.ForEach(trend => trend.Owner = this);
        }

        /// <summary>
        /// Collects the locators of all trends' bindings.
        /// </summary>
        public void GetLocators(Ralvatix.Tools.Binding.LocatorWithContextBag locators)
        {
            _trendCollection.ForEach(trend => trend.GetLocators(locators));
        }

        public void RecursiveResetDirty()
        {
            _isDirty = false;
            _trendCollection.ForEach(trend => trend.RecursiveResetDirty());
        }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            // Every property shares the group's read-only state, which follows the owner chart.
            return IsReadOnly;
        }

        public object GetService(Type serviceType)
        {
            // The group answers ITrendProvider itself. Any other service is asked of the owner
            // chart when it is an IServiceProvider, and null is returned otherwise.
            if (serviceType == typeof(ITrendProvider))
                return this;
            var provider = _owner as IServiceProvider;
            return provider == null ? null : provider.GetService(serviceType);
        }

        public void OnDeserialization(object sender)
        {
            // The wrapper and the trends' back-references are not serialized, so they are rebuilt
            // here; _owner stays null until Owner is assigned.
            _trendCollection = new TrendCollection(this, _trends);
            _trends.ForEach(trend => trend.Owner = this);
        }

        /// <summary>
        /// A copy with copies of the trends (new ids, the layout follows them) and its own script
        /// assembly.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every reference, so each field that must not be shared is
            // replaced below. Events are cleared so the clone does not notify the source's
            // listeners.
            var clone = (SettingsGroup)MemberwiseClone();
            clone.PropertyChanged = null;
            clone.IsReadOnlyChanged = null;
            clone.Deleted = null;
            // Set directly, so the clone has no owner and no read-only subscription until Owner is
            // assigned.
            clone._owner = null;
            clone._trends = new List<Trend>();
            clone._trendCollection = new TrendCollection(clone, clone._trends);
            clone._scriptAssembly = new EventsBasedScriptAssembly();
            // Trend.Clone gives each copy a new id; this map from old id to new id lets the cloned
            // layout point at the copies.
            var guidMap = new Dictionary<Guid, Guid>();
            foreach (Trend trend in _trends)
            {
                var copy = (Trend)trend.Clone();
                guidMap[trend.Id] = copy.Id;
                clone._trendCollection.Add(copy);
                clone._scriptAssembly.AddModule(copy.ScriptModule);
            }
            if (_regions != null)
            {
                // Example: a leaf for trend A in the copied tree is rewritten by ReplaceIds to the
                // id of A's copy.
                clone._regions = (TrendRegion)_regions.Clone();
                clone._regions.ReplaceIds(guidMap);
            }
            // A clone has never been saved, so it starts dirty.
            clone._isDirty = true;
            return clone;
        }

        private void OnOwnerIsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = IsReadOnlyChanged;
            if (handler != null)
                handler(this, e);
            // After the group's own listeners, each trend raises IsReadOnlyChanged in turn and
            // passes it on to its pens.
            _trendCollection.ForEach(trend => trend.OnIsReadOnlyChanged());
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // Every property notification also marks the group dirty, before listeners run.
            _isDirty = true;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
