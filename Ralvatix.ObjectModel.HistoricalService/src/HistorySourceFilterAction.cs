/*
 * Filters history sources on two text criteria, source name and history settings group name. Each
 * criterion is held by its own strategy, keyed by the property name used for the grid columns.
 * Match requires both strategies to accept a source, and the filter counts as enabled whenever
 * either strategy is active. Configure must reach both strategies, and Clone copies them so that a
 * clone's criteria change independently.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.HistoricalService;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Фильтр источников истории.
    /// </summary>
    [Serializable]
    public class HistorySourceFilterAction : FilterAction
    {
        private HistorySourceFilterFilterStrategy _nameFilter;
        private HistSettingsGroupNameFilterStrategy _histSettingsGroupNameFilter;
        #region Constructors...

        /// <summary>
        /// Конструктор.
        /// </summary>
        public HistorySourceFilterAction() : base()
        {
            _nameFilter = new HistorySourceFilterFilterStrategy();
            // These property names match the columns of HistorySourceDescriptor, so
            // GetActionByPropertyName can route a column to its strategy.
            _nameFilter.PropertyName = "Name";

            _histSettingsGroupNameFilter = new HistSettingsGroupNameFilterStrategy();
            _histSettingsGroupNameFilter.PropertyName = "HistSettingsGroupName";
        }

        #endregion

        #region IConfigurableContext implementation...
        /// <override/>
        public void Configure(System.IServiceProvider serviceProvider)
        {
            // A null provider fails here, before either strategy is configured.
            Constraints.ParameterNotNull(serviceProvider,"serviceProvider");

            _nameFilter.Configure(serviceProvider);
            _histSettingsGroupNameFilter.Configure(serviceProvider);
        }
        #endregion

        #region FilterAction implementation...
        /// <override/>
        public override ActionBase GetActionByPropertyName(string name)
        {
            if( _nameFilter.PropertyName == name )
                return _nameFilter;

            if( _histSettingsGroupNameFilter.PropertyName == name )
                return _histSettingsGroupNameFilter;

            // Any other property has no filter.
            return null;
        }

        /// <override/>
        public override bool Enabled
        {
            get
            {
                // The value is derived from the strategies; the setter below ignores assigned
                // values.
                return _nameFilter.Active || _histSettingsGroupNameFilter.Active;
            }
            set
            {
                // do nothing.
            }
        }

        /// <override/>
        public override bool Match(object obj)
        {
            HistorySource source = obj as HistorySource;

            // Objects that are not history sources always pass.
            if (source == null)
                return true;

            bool res = true;
            ViewController controller = ViewController.GetViewController( source );
            // Without a controller or a HistoricalManager owner, the source passes unfiltered.
            if( controller != null )
            {
                IHistoricalManager manager = controller.ModelItemOwner as HistoricalManager;

                if (manager != null)
                {
                    string name = HistoricalServiceHelperEx.GetSettingsGroupNameById(manager, new HistorySourceBuilder(source));

                    // The name filter is applied to the view controller's name; the second check
                    // runs only if the first one passed.
                    res = res && _nameFilter.Match( controller.Name );
                    res = res && _histSettingsGroupNameFilter.Match( name );
                }
            }

            return res;
        }

        /// <override/>
        public override object Clone()
        {
            // MemberwiseClone would share the strategy objects, so each one is cloned separately.
            HistorySourceFilterAction clone = (HistorySourceFilterAction)MemberwiseClone();

            clone._nameFilter = (HistorySourceFilterFilterStrategy)_nameFilter.Clone();
            clone._histSettingsGroupNameFilter = (HistSettingsGroupNameFilterStrategy)_histSettingsGroupNameFilter.Clone();

            return clone;
        }
        #endregion
    }
}
