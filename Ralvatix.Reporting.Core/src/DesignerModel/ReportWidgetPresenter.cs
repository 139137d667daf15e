using System.ComponentModel;
using System;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Base class for presenters of report widgets.
    /// </summary>
    public class ReportWidgetPresenter : ModelItemPresenter
    {
        /// <summary>
        /// Establish a connection between the model item and its view.
        /// </summary>
        protected override void Advise()
        {
            base.Advise();

            var widget = GetModel<ReportWidget>();
            var view = GetView<IReportWidgetView>();

            //Height
            if (!(widget is ReportItem) || !(((ReportItem)widget).IsNestedInCell))
            {
                view.Height = widget.Height;
            }
            view.HeightChanged += OnHeightInViewChanged;
            widget.HeightChanged += OnHeightInModelChanged;

            // Lets the model switch off model-to-view updates across a cascade of changes and
            // switch them back on later.
            widget.ViewNotificationLockRequired += OnViewNotificationLockRequired;
            widget.ViewNotificationCanBeUnlocked += OnViewNotificationCanBeUnlocked;
        }

        /// <summary>
        /// Break a connection between the model item and its view.
        /// </summary>
        protected override void UnAdvise()
        {
            base.UnAdvise();

            var widget = GetModel<ReportWidget>();
            var view = GetView<IReportWidgetView>();

            //Height
            view.HeightChanged -= OnHeightInViewChanged;
            widget.HeightChanged -= OnHeightInModelChanged;

            widget.ViewNotificationLockRequired -= OnViewNotificationLockRequired;
            widget.ViewNotificationCanBeUnlocked -= OnViewNotificationCanBeUnlocked;
        }

        //Height
        private void OnHeightInViewChanged(object sender, PropertyChangedEventArgs args)
        {
            var widget = GetModel<ReportWidget>();
            var view = GetView<IReportWidgetView>();

            // Guard is keyed by the property name, so a Height change in progress does not block
            // Width, Left, Top or Name updates.
            SetSpecificViewNotificationNeeded("Height", false);
            try
            {
                if (!(widget is ReportItem) || !(((ReportItem)widget).IsNestedInCell))
                {
                    widget.Height = view.Height;
                }
            }
            finally
            {
                SetSpecificViewNotificationNeeded("Height", true);
            }
        }
        /// <summary>
        /// Assigns this widget's Height to the view when Height is changed.
        /// </summary>
        protected virtual void OnHeightInModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Returns early while the cascading lock or the Height-specific guard is active, so a
            // view-originated change is not echoed back.
            if (!ViewNotificationNeeded ||
                !GetSpecificViewNotificationNeeded("Height")) return;

            var widget = GetModel<ReportWidget>();
            var view = GetView<IReportWidgetView>();

            // Prevents the view's HeightChanged from writing the same value back to the model; the
            // finally restores notification on failure.
            view.ModelNotificationNeeded = false;
            try
            {
                if (!(widget is ReportItem) || !(((ReportItem)widget).IsNestedInCell))
                {
                    view.Height = widget.Height;
                }
            }
            finally
            {
                view.ModelNotificationNeeded = true;
            }
        }

        private void OnViewNotificationLockRequired(object sender, EventArgs e)
        {
            //When such a handler is attached it means that someone has
            //requested view notification disabling in cascading mode.

            ViewNotificationNeeded = false;
        }

        private void OnViewNotificationCanBeUnlocked(object sender, EventArgs e)
        {
            //When such a handler is invoked it means that some
            //Locking previously occured. We should unlock some
            //data.

            ViewNotificationNeeded = true;
        }
    }
}
