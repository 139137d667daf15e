/*
 * Keeps a report item model and its designer view in step for Width, Left, Top and Name, adding
 * these to the Height binding inherited from the widget presenter. Advise copies model values into
 * the view, then subscribes paired view-changed and model-changed handlers; UnAdvise removes the
 * same handlers. Each handler clears a guard flag before writing to the other side and restores it
 * in finally, so a change is not echoed back to where it came from. Items nested in a cell skip
 * every geometry copy. Initialize checks the argument types, gives an unnamed item a name and
 * copies the view's geometry into the model.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Base class for presenters of report items.
    /// </summary>
    /// <seealso cref="Ralvatix.Reporting.Core.DesignerModel.ReportWidgetPresenter" />
    public class ReportItemPresenter : ReportWidgetPresenter
    {
        /// <summary>
        /// Establish a connection between the model item and its view.
        /// </summary>
        protected override void Advise()
        {
            // base.Advise in the widget presenter copies Height and subscribes the Height and
            // notification-lock handlers before the properties below are bound.
            base.Advise();

            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            //Width
            if (!item.IsNestedInCell)
            {
                // For an item nested in a cell the view's geometry is left untouched. The handlers
                // are still subscribed, but their own nested check turns Width, Left and Top into
                // no-ops.
                view.Width = item.Width;
            }
            // The view gets the model's value before this subscription exists, so that first
            // assignment cannot fire OnWidthInViewChanged and write back into the model.
            view.WidthChanged += OnWidthInViewChanged;
            item.WidthChanged += OnWidthInModelChanged;

            //Left
            if (!item.IsNestedInCell)
            {
                view.Left = item.Left;
            }
            view.LeftChanged += OnLeftInViewChanged;
            item.LeftChanged += OnLeftInModelChanged;

            //Top
            if (!item.IsNestedInCell)
            {
                view.Top = item.Top;
            }
            view.TopChanged += OnTopInViewChanged;
            item.TopChanged += OnTopInModelChanged;

            //Name
            view.Name = item.Name;
            view.NameChanged += OnNameInViewChanged;
            item.NameChanged += OnNameInModelChanged;

            // Owner and reload events are subscribed here and removed in UnadviseInternal, keeping
            // the pair symmetric with the property bindings.
            AdviseInternal(item);
        }
        /// <summary>
        /// Break a connection between the model item and its view.
        /// </summary>
        protected override void UnAdvise()
        {
            // Every handler attached in Advise is detached here, so the view and model stop
            // driving each other once the presenter is disconnected.
            base.UnAdvise();

            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            //Width
            view.WidthChanged -= OnWidthInViewChanged;
            item.WidthChanged -= OnWidthInModelChanged;

            //Left
            view.LeftChanged -= OnLeftInViewChanged;
            item.LeftChanged -= OnLeftInModelChanged;

            //Top
            view.TopChanged -= OnTopInViewChanged;
            item.TopChanged -= OnTopInModelChanged;

            //Name
            view.NameChanged -= OnNameInViewChanged;
            item.NameChanged -= OnNameInModelChanged;

            UnadviseInternal(item);
        }

        //Width
        private void OnWidthInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            // Clearing the Width flag makes OnWidthInModelChanged return early when the model
            // raises WidthChanged for this assignment, so the value is not pushed back into the
            // view that produced it. finally restores the flag even if the setter throws.
            SetSpecificViewNotificationNeeded("Width", false);
            try
            {
                if (!item.IsNestedInCell)
                {
                    item.Width = view.Width;
                }
            }
            finally
            {
                SetSpecificViewNotificationNeeded("Width", true);
            }
        }

        /// <summary>
        /// Assigns this item's Width to the view when Width is changed.
        /// </summary>
        protected virtual void OnWidthInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Returns without touching the view in two cases. One is when notifications are locked
            // for the whole presenter, as during Initialize or after a lock event. The other is
            // when Width alone is locked because a view-originated change is in progress.
            if (!ViewNotificationNeeded ||
                !GetSpecificViewNotificationNeeded("Width")) return;

            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            // The view's ModelNotificationNeeded flag is cleared only for the duration of the
            // write and restored in finally. It is the model-to-view counterpart of the
            // per-property flag used by the view handlers.
            view.ModelNotificationNeeded = false;
            try
            {
                if (!item.IsNestedInCell)
                {
                    view.Width = item.Width;
                }
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        //Left
        private void OnLeftInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            // Same echo guard as Width. The key string "Left" must match the one checked in
            // OnLeftInModelChanged, or the guard has no effect.
            SetSpecificViewNotificationNeeded("Left", false);
            try
            {
                if (!item.IsNestedInCell)
                {
                    item.Left = view.Left;
                }
            }
            finally
            {
                SetSpecificViewNotificationNeeded("Left", true);
            }
        }

        /// <summary>
        /// Assigns this item's Left to the view when Left is changed.
        /// </summary>
        protected virtual void OnLeftInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!ViewNotificationNeeded ||
                !GetSpecificViewNotificationNeeded("Left")) return;

            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                if (!item.IsNestedInCell)
                {
                    view.Left = item.Left;
                }
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        //Top
        private void OnTopInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            // Same guard keyed by "Top", paired with the check in OnTopInModelChanged.
            SetSpecificViewNotificationNeeded("Top", false);
            try
            {
                if (!item.IsNestedInCell)
                {
                    item.Top = view.Top;
                }
            }
            finally
            {
                SetSpecificViewNotificationNeeded("Top", true);
            }
        }

        /// <summary>
        /// Assigns this item's Top to the view when Top is changed.
        /// </summary>
        protected virtual void OnTopInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!ViewNotificationNeeded ||
                !GetSpecificViewNotificationNeeded("Top")) return;

            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                if (!item.IsNestedInCell)
                {
                    view.Top = item.Top;
                }
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        //Name
        private void OnNameInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            SetSpecificViewNotificationNeeded("Name", false);
            try
            {
                // Name has no nested-in-cell check, so it is synchronised for every item,
                // including those inside cells.
                item.Name = view.Name;
            }
            finally
            {
                SetSpecificViewNotificationNeeded("Name", true);
            }
        }

        /// <summary>
        /// Assigns this item's Name to the view when Name is changed.
        /// </summary>
        protected virtual void OnNameInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!ViewNotificationNeeded ||
                !GetSpecificViewNotificationNeeded("Name")) return;

            var item = GetModel<ReportItem>();
            var view = GetView<IReportItemView>();

            view.ModelNotificationNeeded = false;
            try
            {
                view.Name = item.Name;
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Initializes the ModelItem and its view.
        /// </summary>
        public override void Initialize(ModelItem item, IModelItemView view, IServiceProvider services)
        {
            base.Initialize(item, view, services);

            // A view that already references an item keeps it. Only an empty view is pointed at
            // this model.
            if (((IReportItemView)view).Item == null)
                ((IReportItemView)view).Item = (ReportItem)item;

            var reportItem = item as ReportItem;
            if (reportItem == null)
                throw new ArgumentException(string.Format(Strings.ArgumentTypeMismatch,
                                                          typeof(ReportItem).FullName), "item");

            var reportItemView = view as IReportItemView;
            if (reportItemView == null)
                throw new ArgumentException(
                    string.Format(Strings.ArgumentTypeMismatch, typeof(IReportItemView)), "view");

            // While ViewNotificationNeeded is false, any model-changed handler reached by the
            // assignments below returns early instead of writing back to the view. finally turns
            // notifications on again.
            ViewNotificationNeeded = false;
            try
            {
                if (string.IsNullOrEmpty(reportItem.Name))
                {
                    // A name is acquired only when the current one is null or empty, so an
                    // existing name is never replaced.
                    reportItem.AcquireNewName(this);
                }

                //When nested in a cell everything is controlled by the cell.
                if (!reportItem.IsNestedInCell)
                {
                    // Geometry flows from view to model here, the opposite of Advise. For example,
                    // a view at Left 10, Top 20, Width 100 and Height 30 gives the model exactly
                    // those four values.
                    reportItem.Left = reportItemView.Left;
                    reportItem.Top = reportItemView.Top;
                    reportItem.Width = reportItemView.Width;
                    reportItem.Height = reportItemView.Height;
                }
            }
            finally
            {
                ViewNotificationNeeded = true;
            }

            // Name flows the other way, from model to view, after the lock is lifted, so a name
            // just acquired above appears in the view.
            reportItemView.Name = reportItem.Name;
        }

        //Advise Internal. (private)
        private void AdviseInternal(ReportItem model)
        {
            model.OwnerChanged += OnModelOwnerChanged;
            model.ViewReloadRequired += OnViewReloadRequired;
        }

        private void UnadviseInternal(ReportItem model)
        {
            model.OwnerChanged -= OnModelOwnerChanged;
            model.ViewReloadRequired -= OnViewReloadRequired;
        }

        /// <summary>
        /// A reload is routed through the owner's container view. If the model has no owner, or no
        /// IReportItemsContainerView is mapped to the owner, nothing happens.
        /// </summary>
        private void OnViewReloadRequired(object sender, EventArgs e)
        {
            var model = GetModel<ReportItem>();
            var owner = model.Owner;
            if (owner != null)
            {
                var ownerView = MapServiceUtils.GetViewForModelItem<IReportItemsContainerView>(this, (ModelItem)owner);
                if (ownerView != null)
                {
                    // The owner's container view and this presenter are passed together with the
                    // model, so the item's view is reloaded inside the container that holds it.
                    ContainerPresenterHelper.ReloadReportItemView(this, ownerView, model);
                }
            }
        }

        /// <summary>
        /// Actions to do when model changes its owner.
        /// </summary>
        protected virtual void OnModelOwnerChanged(object sender, EventArgs e)
        {
        }
    }
}
