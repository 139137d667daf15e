/*
 * Binds a line item's Orientation to its view in both directions, on top of the base presenter's
 * bindings. Advise copies the value into the view and attaches one handler for each direction, and
 * UnAdvise detaches both. While a handler writes, it mutes the handler for the other direction, so
 * an edit is not echoed back.
 */
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Defines the UI-Layer behavior for <see cref="LineReportItem"/>.
	/// </summary>
	public class LineReportItemPresenter : ReportItemPresenter
	{
		protected override void Advise()
		{
			base.Advise();

			LineReportItem item = GetModel<LineReportItem>();
			ILineReportItemView view = GetView<ILineReportItemView>();

			// The value is copied before the view handler is attached, so this first copy does not
			// reach the model.
			view.Orientation = item.Orientation;
			view.OrientationChanged += OnOrientationInViewChanged;
			item.OrientationChanged += OnOrientationInModelChanged;
		}

		protected override void UnAdvise()
		{
			base.UnAdvise();

			LineReportItem item = GetModel<LineReportItem>();
			ILineReportItemView view = GetView<ILineReportItemView>();

			view.OrientationChanged -= OnOrientationInViewChanged;
			item.OrientationChanged -= OnOrientationInModelChanged;
		}

		private void OnOrientationInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			LineReportItem item = GetModel<LineReportItem>();
			ILineReportItemView view = GetView<ILineReportItemView>();

			// Muting Orientation makes OnOrientationInModelChanged return early while the model
			// setter raises its event; finally restores the entry even if the setter throws.
			SetSpecificViewNotificationNeeded("Orientation", false);
			try
			{
				item.Orientation = view.Orientation;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("Orientation", true);
			}
		}

		/// <summary>
		/// Called when Model's property: Orientation is changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected virtual void OnOrientationInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			// Returns when all view updates are off, or while the value is being pushed from the
			// view.
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("Orientation"))
			{
				return;
			}

			LineReportItem item = GetModel<LineReportItem>();
			ILineReportItemView view = GetView<ILineReportItemView>();

			// The view's ModelNotificationNeeded stays cleared only while the view is written, and
			// finally restores it.
			view.ModelNotificationNeeded = false;
			try
			{
				view.Orientation = item.Orientation;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
	}
}
