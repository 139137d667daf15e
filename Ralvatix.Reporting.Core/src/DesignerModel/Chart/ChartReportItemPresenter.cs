/*
 * Keeps a chart report item model and its designer view in step in both directions. Advise first
 * copies the chart type, subtype, point width and palette into the view and subscribes a handler
 * pair for each. AdviseInternal then copies clones of the series and groupings and wires the
 * collection, legend and title events, and UnAdvise and UnadviseInternal detach the same handlers.
 * A change that starts in the view is written to the model while the presenter's per-key flag for
 * that property ("ChartType", "ChartData", "SeriesGroupings" and so on) is off, so the matching
 * model handler returns early instead of echoing it back. A change that starts in the model is
 * written to the view while view.ModelNotificationNeeded is false, and both flags are restored in
 * finally blocks even if the write throws.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// Represents a presenter for reportItem chart reportItem
    /// </summary>
    public class ChartReportItemPresenter : DataRegionPresenter
    {
        #region Overridden Methods

        /// <summary>
        /// Each property is handled in the same order: copy the model value into the view, then
        /// subscribe the view and model handlers. Because the view handler is attached only after
        /// the first assignment, any change event the view raises for that assignment is not
        /// handled here and is not written back into the model.
        /// </summary>
        protected override void Advise()
        {
            // Base wiring runs before the chart-specific wiring, and UnAdvise calls base.UnAdvise
            // first in the same way.
            base.Advise();

            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ChartType = model.ChartType;
            view.ChartTypeChanged += OnChartTypeInViewChanged;
            model.ChartTypeChanged += OnChartTypeInModelChanged;

            view.ChartSubtype = model.ChartSubtype;
            view.ChartSubtypeChanged += OnChartSubtypeInViewChanged;
            model.ChartSubtypeChanged += OnChartSubtypeInModelChanged;

            view.PointWidth = model.PointWidth;
            view.PointWidthChanged += OnPointWidthInViewChanged;
            model.PointWidthChanged += OnPointWidthInModelChanged;

            view.Palette = model.Palette;
            view.PaletteChanged += OnPaletteInViewChanged;
            model.PaletteChanged += OnPaletteInModelChanged;

            // Series, groupings, legend and title are wired separately so the collection copying
            // and its many handlers stay together with their matching removals in
            // UnadviseInternal.
            AdviseInternal(model, view);
        }

        /// <summary>
        /// Must detach exactly the handlers Advise attached, because the model's events hold
        /// references to this presenter's methods until they are removed. A property added to
        /// Advise needs its matching pair of -= lines here. Nothing is cleared from the view.
        /// </summary>
        protected override void UnAdvise()
        {
            base.UnAdvise();

            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ChartTypeChanged -= OnChartTypeInViewChanged;
            model.ChartTypeChanged -= OnChartTypeInModelChanged;

            view.ChartSubtypeChanged -= OnChartSubtypeInViewChanged;
            model.ChartSubtypeChanged -= OnChartSubtypeInModelChanged;

            view.PointWidthChanged -= OnPointWidthInViewChanged;
            model.PointWidthChanged -= OnPointWidthInModelChanged;

            view.PaletteChanged -= OnPaletteInViewChanged;
            model.PaletteChanged -= OnPaletteInModelChanged;

            // Detaches the collection, legend and title handlers that AdviseInternal attached.
            UnadviseInternal(model, view);
        }

        #region OnType Changed

        /// <summary>
        /// Property ChartType changed in the view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnChartTypeInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            // The model and view are fetched again on each call instead of being kept in fields,
            // so the handler always works on the presenter's current pair.
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            // Turning off the "ChartType" key makes OnChartTypeInModelChanged return early if the
            // model raises ChartTypeChanged during the assignment below. For example, the user
            // picks a new type, the view raises ChartTypeChanged, the key is turned off, the model
            // is set, the model handler finds the key off and does nothing, and finally turns the
            // key back on.
            SetSpecificViewNotificationNeeded("ChartType", false);
            try
            {
                model.ChartType = view.ChartType;
            }
            finally
            {
                SetSpecificViewNotificationNeeded("ChartType", true);
            }
        }

        /// <summary>
        /// Property ChartType changed in the Model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected virtual void OnChartTypeInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Returns when notifications to the view are off globally or for "ChartType" alone,
            // which is the case while OnChartTypeInViewChanged is writing the same value. The key
            // string must match the one used in the view handler, or the echo guard stops working.
            // Overrides of this virtual method should keep both checks.
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartType"))
                return;

            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            // Clearing ModelNotificationNeeded around the assignment is the view-side counterpart
            // of the per-key flag, and the finally block turns it back on even if the setter
            // throws.
            view.ModelNotificationNeeded = false;
            try
            {
                view.ChartType = model.ChartType;
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        #endregion

        #region OnSubtype Changed

        /// <summary>
        /// Property ChartSubtype changed in the view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnChartSubtypeInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            // Same pattern as the ChartType pair, using the "ChartSubtype" key.
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            // Stops OnChartSubtypeInModelChanged from pushing the value it just received back into
            // the view.
            SetSpecificViewNotificationNeeded("ChartSubtype", false);
            try
            {
                model.ChartSubtype = view.ChartSubtype;
            }
            finally
            {
                SetSpecificViewNotificationNeeded("ChartSubtype", true);
            }
        }

        /// <summary>
        /// Property ChartSubtype changed in the Model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected virtual void OnChartSubtypeInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Skips the update while notifications are off globally or while the subtype is being
            // written from the view.
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartSubtype"))
                return;

            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.ChartSubtype = model.ChartSubtype;
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        #endregion

        #region OnPointWidth Changed

        /// <summary>
        /// Property PointWidth changed in the view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPointWidthInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            // Same pattern, using the "PointWidth" key.
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            // Turning off "PointWidth" makes OnPointWidthInModelChanged return early for the
            // change this assignment causes.
            SetSpecificViewNotificationNeeded("PointWidth", false);
            try
            {
                model.PointWidth = view.PointWidth;
            }
            finally
            {
                SetSpecificViewNotificationNeeded("PointWidth", true);
            }
        }

        /// <summary>
        /// Property PointWidth changed in the Model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected virtual void OnPointWidthInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Returns early while the point width is being written from the view or while
            // notifications are off globally.
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("PointWidth"))
                return;

            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.PointWidth = model.PointWidth;
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        #endregion

        #region OnPalette Changed

        /// <summary>
        /// Property Palette changed in the view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPaletteInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            // Same pattern, using the "Palette" key.
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            // Turning off "Palette" makes OnPaletteInModelChanged skip the model event raised by
            // this write.
            SetSpecificViewNotificationNeeded("Palette", false);
            try
            {
                model.Palette = view.Palette;
            }
            finally
            {
                SetSpecificViewNotificationNeeded("Palette", true);
            }
        }

        /// <summary>
        /// Property Palette changed in the Model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected virtual void OnPaletteInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Returns early while the palette is being written from the view or while
            // notifications are off globally.
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("Palette"))
                return;

            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.Palette = model.Palette;
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        #endregion

        /// <summary>
        /// Only forwards to the base class, so all chart-specific synchronisation is left to Advise
        /// and UnAdvise.
        /// </summary>
        public override void Initialize(ModelItem item, IModelItemView view, IServiceProvider services)
        {
            base.Initialize(item, view, services);
        }
        #endregion

        #region ChartReportItem Model/View Connection

        /// <summary>
        /// Copies each model collection into the view index by index, from 0 to Count minus 1, so
        /// the view receives the items in model order, and an empty collection adds nothing. The
        /// view gets Clone() results rather than the model's own instances. The copying runs before
        /// the view handlers are attached, so any Added events the view raises during these calls
        /// are not inserted into the model a second time.
        /// </summary>
        void AdviseInternal(ChartReportItem model, IChartReportItemView view)
        {
            for (int i = 0; i < model.ChartData.Count; i++)
                view.AddChartSeries(i, (ChartSeries)model.ChartData[i].Clone());
            for (int i = 0; i < model.CategoryGroupings.Count; i++)
                view.AddCategoriesGrouping(i, (CategoryGrouping)model.CategoryGroupings[i].Clone());
            for (int i = 0; i < model.SeriesGroupings.Count; i++)
                view.AddSeriesGrouping(i, (SeriesGrouping)model.SeriesGroupings[i].Clone());

            //Add Event Handlers
            model.TitleCaptionChanged += OnModelTitleCaptionChanged;
            // Legend and title events are subscribed only on the model side, so these settings
            // flow from the model to the view and never back.
            model.TitlePositionChanged += OnModelTitlePositionChanged;
            model.LegendInsidePlotAreaChanged +=OnModelLegendInsidePlotAreaChanged;
            model.LegendLayoutChanged += OnModelLegendLayoutChanged;
            model.LegendPositionChanged += OnModelLegendPositionChanged;
            model.LegendVisibleChanged += OnModelLegendVisibleChanged;


            //Initialize the legend properties. The Model will be update when the view is setting this properties
            OnModelLegendVisibleChanged(null, null);

            // Series and data-value events from the model all share the "ChartData" key, so
            // suppressing that key while writing from the view silences all of them at once.
            model.ChartSeriesAdded += OnModelChartSeriesAdded;
            model.ChartSeriesRemoved += OnModelChartSeriesRemoved;
            model.ChartSeriesChanged += OnModelChartSeriesChanged;

            model.CategoryGroupingAdded += OnModelCategoryGroupingAdded;
            model.CategoryGroupingRemoved += OnModelCategoryGroupingRemoved;
            model.CategoryGroupingChanged += OnModelCategoryGroupingChanged;

            model.SeriesGroupingAdded += OnModelSeriesGroupingAdded;
            model.SeriesGroupingRemoved += OnModelSeriesGroupingRemoved;
            model.SeriesGroupingChanged += OnModelSeriesGroupingChanged;

            model.DataValueAdded += OnModelDataValueAdded;
            model.DataValueRemoved += OnModelDataValueRemoved;
            model.DataValueChanged += OnModelDataValueChanged;

            // A general ChartDataChanged notification is handled by refreshing all chart data in
            // the view.
            model.ChartDataChanged += OnModelChartDataChanged;

            // The view handlers are attached last, after the view has been filled from the model.
            view.ChartSeriesAdded += OnViewChartSeriesAdded;
            view.ChartSeriesRemoved +=OnViewChartSeriesRemoved;
            view.ChartSeriesChanged += OnViewChartSeriesChanged;

            view.CategoryGroupingAdded += OnViewCategoryGroupingAdded;
            view.CategoryGroupingRemoved += OnViewCategoryGroupingRemoved;
            view.CategoryGroupingChanged += OnViewCategoryGroupingChanged;

            view.SeriesGroupingAdded += OnViewSeriesGroupingAdded;
            view.SeriesGroupingChanged += OnViewSeriesGroupingChanged;
            view.SeriesGroupingRemoved += OnViewSeriesGroupingRemoved;

            // On the view side, data values are forwarded only as changes; the view has no added
            // or removed data-value handlers here.
            view.DataValueChanged += OnViewDataValueChanged;
        }

        /// <summary>
        /// Must mirror AdviseInternal one for one; a handler left attached would keep this
        /// presenter reachable from the model after it is unadvised.
        /// </summary>
        void UnadviseInternal(ChartReportItem model, IChartReportItemView view)
        {
            //Remove Event Handlers
            model.TitleCaptionChanged -= OnModelTitleCaptionChanged;
            model.TitlePositionChanged -= OnModelTitlePositionChanged;
            model.LegendInsidePlotAreaChanged -= OnModelLegendInsidePlotAreaChanged;
            model.LegendLayoutChanged -= OnModelLegendLayoutChanged;
            model.LegendPositionChanged -= OnModelLegendPositionChanged;
            model.LegendVisibleChanged -= OnModelLegendVisibleChanged;

            model.ChartSeriesAdded -= OnModelChartSeriesAdded;
            model.ChartSeriesRemoved -= OnModelChartSeriesRemoved;
            model.ChartSeriesChanged -= OnModelChartSeriesChanged;

            model.CategoryGroupingAdded -= OnModelCategoryGroupingAdded;
            model.CategoryGroupingRemoved -= OnModelCategoryGroupingRemoved;
            model.CategoryGroupingChanged -= OnModelCategoryGroupingChanged;

            model.SeriesGroupingAdded -= OnModelSeriesGroupingAdded;
            model.SeriesGroupingRemoved -= OnModelSeriesGroupingRemoved;
            model.SeriesGroupingChanged -= OnModelSeriesGroupingChanged;

            model.DataValueAdded -= OnModelDataValueAdded;
            model.DataValueRemoved -= OnModelDataValueRemoved;
            model.DataValueChanged -= OnModelDataValueChanged;

            model.ChartDataChanged -= OnModelChartDataChanged;
            
            view.ChartSeriesAdded -= OnViewChartSeriesAdded;
            view.ChartSeriesRemoved -= OnViewChartSeriesRemoved;
            view.ChartSeriesChanged -= OnViewChartSeriesChanged;

            view.CategoryGroupingAdded -= OnViewCategoryGroupingAdded;
            view.CategoryGroupingRemoved -= OnViewCategoryGroupingRemoved;
            view.CategoryGroupingChanged -= OnViewCategoryGroupingChanged;

            view.SeriesGroupingAdded -= OnViewSeriesGroupingAdded;
            view.SeriesGroupingChanged -= OnViewSeriesGroupingChanged;
            view.SeriesGroupingRemoved -= OnViewSeriesGroupingRemoved;

            view.DataValueChanged -= OnViewDataValueChanged;
        }

        /// <summary>
        /// Refreshes the whole chart data set in the view. It is skipped while "ChartData" is off,
        /// which happens during every view-originated series or data-value write, so those writes
        /// do not trigger a refresh of their own.
        /// </summary>
        void OnModelChartDataChanged(object sender, EventArgs e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartData"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.RefreshChartData();
            }
            finally { view.ModelNotificationNeeded = true; }
        }


        #region OnModelDataValue (Added, Removed, Changed)

        /// <summary>
        /// The event arguments are not used here; adding a data value refreshes all chart data in
        /// the view rather than inserting a single item.
        /// </summary>
        void OnModelDataValueAdded(object sender, DataValueEventArgs e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartData"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.RefreshChartData();
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        /// <summary>
        /// Removing a data value is also handled by a full refresh, gated by the same "ChartData"
        /// key.
        /// </summary>
        void OnModelDataValueRemoved(object sender, DataValueEventArgs e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartData"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.RefreshChartData();
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        /// <summary>
        /// OnViewDataValueChanged turns "ChartData" off while it writes, so a change made in the
        /// view does not come back here as a refresh.
        /// </summary>
        void OnModelDataValueChanged(object sender, DataValueEventArgs e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartData"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.RefreshChartData();
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        #endregion

        #region OnModelSeriesGrouping (Added, Removed, Changed)

        /// <summary>
        /// Inserts a clone at e.OrderIdx, so the view's grouping list keeps the same order as the
        /// model's. The "SeriesGroupings" key is off while the view handlers write to the model.
        /// </summary>
        void OnModelSeriesGroupingAdded(object sender, DataGroupingEventArgs<SeriesGrouping> e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("SeriesGroupings"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.AddSeriesGrouping(e.OrderIdx, (SeriesGrouping)e.Grouping.Clone());
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Removes the view's grouping at the same index the model reports, which relies on both
        /// lists being kept in the same order.
        /// </summary>
        void OnModelSeriesGroupingRemoved(object sender, DataGroupingEventArgs<SeriesGrouping> e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("SeriesGroupings"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.RemoveSeriesGrouping(e.OrderIdx);
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Replaces the grouping in place at e.OrderIdx with a fresh clone instead of removing and
        /// adding it, so the positions of the other groupings do not change.
        /// </summary>
        void OnModelSeriesGroupingChanged(object sender, DataGroupingEventArgs<SeriesGrouping> e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("SeriesGroupings"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;

            try
            {
                view.ReplaceSeriesGrouping(e.OrderIdx, (SeriesGrouping)e.Grouping.Clone());
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        #endregion

        #region OnViewDataValue (Added, Removed, Changed)

        /// <summary>
        /// Writes a clone of the view's data value into the model at e.DataValueIndex. With
        /// "ChartData" off, the model's data-value and chart-data handlers skip the view refresh
        /// this write would otherwise cause.
        /// </summary>
        void OnViewDataValueChanged(object sender, DataValueEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();
            SetSpecificViewNotificationNeeded("ChartData", false);
            try
            {
                model.SetDataValue(e.DataValueIndex, (DataValue)e.DataValue.Clone());
            }
            finally
            {
                SetSpecificViewNotificationNeeded("ChartData", true);
            }
        }

        #endregion

        #region OnViewSeriesGrouping (Added, Removed, Changed)

        /// <summary>
        /// Inserts a clone at the view's index so that the model and view lists stay aligned;
        /// turning off "SeriesGroupings" stops OnModelSeriesGroupingAdded from adding the same
        /// grouping to the view again.
        /// </summary>
        void OnViewSeriesGroupingAdded(object sender, DataGroupingEventArgs<SeriesGrouping> e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("SeriesGroupings", false);
            try
            {
                model.SeriesGroupings.Insert(e.OrderIdx, e.Grouping.Clone());
            }
            finally
            {
                SetSpecificViewNotificationNeeded("SeriesGroupings", true);
            }
        }

        /// <summary>
        /// Replaces the model entry by index with a clone; the model handler is muted so the
        /// replacement is not sent back to the view.
        /// </summary>
        void OnViewSeriesGroupingChanged(object sender, DataGroupingEventArgs<SeriesGrouping> e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("SeriesGroupings", false);
            try
            {
                model.SeriesGroupings[e.OrderIdx] = (SeriesGrouping)e.Grouping.Clone();
            }
            finally
            {
                SetSpecificViewNotificationNeeded("SeriesGroupings", true);
            }
        }

        /// <summary>
        /// Removes by index from the model's collection, which relies on the model and view lists
        /// holding the same order.
        /// </summary>
        void OnViewSeriesGroupingRemoved(object sender, DataGroupingEventArgs<SeriesGrouping> e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("SeriesGroupings", false);
            try
            {
                model.SeriesGroupings.RemoveAt(e.OrderIdx);
            }
            finally
            {
                SetSpecificViewNotificationNeeded("SeriesGroupings", true);
            }
        }

        #endregion

        #region OnModelCategoryGrouping (Added, Removed, Changed)

        /// <summary>
        /// The category handlers follow the same pattern as the series grouping handlers, using the
        /// "CategoryGroupings" key.
        /// </summary>
        void OnModelCategoryGroupingAdded(object sender, DataGroupingEventArgs<CategoryGrouping> e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("CategoryGroupings"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.AddCategoriesGrouping(e.OrderIdx, (CategoryGrouping)e.Grouping.Clone());
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Removes the view's category grouping at the index the model reports.
        /// </summary>
        void OnModelCategoryGroupingRemoved(object sender, DataGroupingEventArgs<CategoryGrouping> e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("CategoryGroupings"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.RemoveCategoriesGrouping(e.OrderIdx);
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Replaces the view's category grouping in place with a clone so that the other positions
        /// stay the same.
        /// </summary>
        void OnModelCategoryGroupingChanged(object sender, DataGroupingEventArgs<CategoryGrouping> e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("CategoryGroupings"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;

            try
            {
                view.ReplaceCategoriesGrouping(e.OrderIdx, (CategoryGrouping)e.Grouping.Clone());
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }


        #endregion

        #region OnViewCategoryGrouping (Added, Removed, Changed)

        /// <summary>
        /// Turning off "CategoryGroupings" makes OnModelCategoryGroupingAdded return early for the
        /// insert below.
        /// </summary>
        void OnViewCategoryGroupingAdded(object sender, DataGroupingEventArgs<CategoryGrouping> e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("CategoryGroupings", false);
            try
            {
                model.CategoryGroupings.Insert(e.OrderIdx, e.Grouping.Clone());
            }
            finally
            {
                SetSpecificViewNotificationNeeded("CategoryGroupings", true);
            }
        }

        /// <summary>
        /// Removes the model's category grouping at the same position the view removed.
        /// </summary>
        void OnViewCategoryGroupingRemoved(object sender, DataGroupingEventArgs<CategoryGrouping> e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("CategoryGroupings", false);
            try
            {
                model.CategoryGroupings.RemoveAt(e.OrderIdx);
            }
            finally
            {
                SetSpecificViewNotificationNeeded("CategoryGroupings", true);
            }
        }

        /// <summary>
        /// Replaces the model's category grouping by index with a clone while the echo back to the
        /// view is muted.
        /// </summary>
        void OnViewCategoryGroupingChanged(object sender, DataGroupingEventArgs<CategoryGrouping> e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("CategoryGroupings", false);
            try
            {
                model.CategoryGroupings[e.OrderIdx] = (CategoryGrouping)e.Grouping.Clone();
            }
            finally
            {
                SetSpecificViewNotificationNeeded("CategoryGroupings", true);
            }
        }

        #endregion

        #region OnViewChartSeries (Added, Removed, Changed)
        /// <summary>
        /// Unlike the grouping handlers, this passes the event's ChartSeries to the model with no
        /// Clone call. "ChartData" is off during the call, so the model's series, data-value and
        /// chart-data handlers all skip the view.
        /// </summary>
        void OnViewChartSeriesAdded(object sender, ChartSeriesEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("ChartData", false);
            try
            {
                model.AddChartData(e.OrderIdx, e.ChartSeries);
            }
            finally { SetSpecificViewNotificationNeeded("ChartData", true); }
        }

        /// <summary>
        /// Removes the series at the view's index through the model's own method, with the series
        /// echo to the view muted.
        /// </summary>
        void OnViewChartSeriesRemoved(object sender, ChartSeriesEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("ChartData", false);
            try
            {
                model.RemoveChartData(e.OrderIdx);
            }
            finally { SetSpecificViewNotificationNeeded("ChartData", true); }
        }

        /// <summary>
        /// Replaces the series at e.OrderIdx in the model, passing the event's object as it is.
        /// </summary>
        void OnViewChartSeriesChanged(object sender, ChartSeriesEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();

            SetSpecificViewNotificationNeeded("ChartData", false);
            try
            {
                model.ReplaceChartData(e.OrderIdx, e.ChartSeries);
            }
            finally { SetSpecificViewNotificationNeeded("ChartData", true); }
        }

        #endregion
        #region OnModelChartSeries (Added, Removed, Changed)

        /// <summary>
        /// Adds a clone to the view at the model's index, with the view's ModelNotificationNeeded
        /// off so that the view's own Added event is not handled as a user edit.
        /// </summary>
        void OnModelChartSeriesAdded(object sender, ChartSeriesEventArgs e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartData"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.AddChartSeries(e.OrderIdx, (ChartSeries)e.ChartSeries.Clone());
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        /// <summary>
        /// Removes the view's series at the same index, which relies on both series lists being
        /// kept in the same order.
        /// </summary>
        void OnModelChartSeriesRemoved(object sender, ChartSeriesEventArgs e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartData"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.RemoveChartSeries(e.OrderIdx);
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        /// <summary>
        /// Replaces the series in place in the view with a clone, leaving the positions of the
        /// other series unchanged.
        /// </summary>
        void OnModelChartSeriesChanged(object sender, ChartSeriesEventArgs e)
        {
            if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ChartData"))
                return;

            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.ReplaceChartSeries(e.OrderIdx, (ChartSeries)e.ChartSeries.Clone());
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        #endregion


        #region OnLegendChanged
        /// <summary>
        /// The legend and title handlers check neither ViewNotificationNeeded nor any per-key flag,
        /// so they push the model's value to the view on every event they receive.
        /// </summary>
        void OnModelLegendInsidePlotAreaChanged(object sender, PropertyChangedEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.SetLegendInsidePlotArea(model.Legend.InsidePlotArea);
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        /// <summary>
        /// Copies the legend layout from the model into the view while view-to-model notifications
        /// are off.
        /// </summary>
        void OnModelLegendLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.SetLegendLayout(model.Legend.Layout);
            }
            finally { view.ModelNotificationNeeded = true; }
        }

        /// <summary>
        /// Copies the legend position into the view; the finally block turns notifications back on
        /// even if the setter throws.
        /// </summary>
        void OnModelLegendPositionChanged(object sender, PropertyChangedEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.SetLegendPosition(model.Legend.Position);
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Also called once by AdviseInternal with null arguments to set the view's initial legend
        /// visibility.
        /// </summary>
        void OnModelLegendVisibleChanged(object sender, PropertyChangedEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.SetLegendVisible(model.Legend.Visible);
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }
        #endregion

        #region OnTitleChanged
        /// <summary>
        /// Copies the title position into the view. The title is not copied when advising, so the
        /// view is updated only when this event fires.
        /// </summary>
        void OnModelTitlePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.SetTitlePosition(model.Title.Position);
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Copies the title caption into the view with view-to-model notifications off while the
        /// value is set.
        /// </summary>
        void OnModelTitleCaptionChanged(object sender, PropertyChangedEventArgs e)
        {
            ChartReportItem model = GetModel<ChartReportItem>();
            IChartReportItemView view = GetView<IChartReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.SetTitleCaption(model.Title.Caption);
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }
        #endregion

        #endregion
    }
}
