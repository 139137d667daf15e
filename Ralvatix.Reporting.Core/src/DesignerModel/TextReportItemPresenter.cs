/*
 * Keeps a text item's Value in step between model and view in both directions, suppressing the
 * echo each write would otherwise cause.
 */
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class TextReportItemPresenter : ReportItemPresenter
	{
		#region Advise/Unadvise
		protected override void Advise()
		{
			base.Advise();
			var model = GetModel<TextReportItem>();
			var view = GetView<ITextReportItemView>();
			// The view gets the current value before the handlers are attached, so this first copy
			// starts no round trip.
			view.Value = model.Value;

			view.ValueChanged += OnValueInViewChanged;
			model.ValueChanged += OnValueInModelChanged;
		}

		protected override void UnAdvise()
		{
			base.UnAdvise();
			var model = GetModel<TextReportItem>();

			GetView<ITextReportItemView>().ValueChanged -= OnValueInViewChanged;
			model.ValueChanged -= OnValueInModelChanged;
		}
		#endregion

		#region Event handlers
		void OnValueInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			var model = GetModel<TextReportItem>();
			var view = GetView<ITextReportItemView>();
			// While the model is updated, Value notifications to the view are off, so the
			// resulting model ValueChanged is not written back. The finally block restores them
			// even if the setter throws.
			SetSpecificViewNotificationNeeded("Value", false);
			try
			{
				model.Value = view.Value;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("Value", true);
			}
		}
		protected virtual void OnValueInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			if (ViewNotificationNeeded && GetSpecificViewNotificationNeeded("Value"))
			{
				var model = GetModel<TextReportItem>();
				var view = GetView<ITextReportItemView>();
				// Cleared only for the duration of the write, and restored in finally even if
				// setting the view's Value throws.
				view.ModelNotificationNeeded = false;
				try
				{
					view.Value = model.Value;
				}
				finally
				{
					view.ModelNotificationNeeded = true;
				}
			}
		}
		#endregion
	}
}
