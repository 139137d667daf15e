/*
 * Keeps an image report item and its view in step. Advise copies Sizing, Value and Source from the
 * model into the view and attaches a handler for each direction, and UnAdvise detaches them. Each
 * view-to-model handler mutes the matching model-to-view handler by name. Each model-to-view
 * handler clears the view's ModelNotificationNeeded while it writes, so one edit is not bounced
 * back. A change to Value or Source, or a new owner, also reloads the shown picture, which comes
 * from the template's embedded images only when Source is Embedded.
 */
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Defines the UI-Layer behavior for ImageReportItem.
	/// </summary>
	public class ImageReportItemPresenter : ReportItemPresenter
	{
		protected override void Advise()
		{
			base.Advise();

			// Both casts assume Initialize received an ImageReportItem and an
			// IImageReportItemView; any other type makes these casts throw.
			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// Each property is copied into the view before its handlers are attached, and
			// Initialize has already cleared the view's ModelNotificationNeeded around this call.
			view.Sizing = reportItem.Sizing;
			view.SizingChanged += OnSizingInViewChanged;
			reportItem.SizingChanged += OnSizingInModelChanged;

			view.Value = reportItem.Value;
			view.ValueChanged += OnValueInViewChanged;
			reportItem.ValueChanged += OnValueInModelChanged;

			view.Source = reportItem.Source;
			view.SourceChanged += OnSourceInViewChanged;
			reportItem.SourceChanged += OnSourceInModelChanged;

			// Runs last, so the first SetViewImage sees Value and Source already copied; its own
			// subscriptions are removed at the end of UnAdvise.
			AdviseInternal();

		}

		protected override void UnAdvise()
		{
			base.UnAdvise();

			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// Every handler attached in Advise and AdviseInternal has to be removed here, because
			// the model's events hold delegates to this presenter and would keep calling it after
			// Dispose.
			view.SizingChanged -= OnSizingInViewChanged;
			reportItem.SizingChanged -= OnSizingInModelChanged;

			view.ValueChanged -= OnValueInViewChanged;
			reportItem.ValueChanged -= OnValueInModelChanged;

			view.SourceChanged -= OnSourceInViewChanged;
			reportItem.SourceChanged -= OnSourceInModelChanged;

			reportItem.ValueChanged -= OnModelValueChanged;
			reportItem.SourceChanged -= OnModelValueChanged;
		}

		private void OnSizingInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// Muting the Sizing entry makes OnSizingInModelChanged return early when the setter
			// below raises SizingChanged, so the value is not written back into the view that
			// produced it; finally restores the entry even if the setter throws.
			SetSpecificViewNotificationNeeded("Sizing", false);
			try
			{
				reportItem.Sizing = view.Sizing;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("Sizing", true);
			}
		}

		/// <summary>
		/// Called when Model's property: Sizing is changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected virtual void OnSizingInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			// Returns when all view updates are off, or while this property is being pushed from
			// the view by OnSizingInViewChanged.
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("Sizing"))
			{
				return;
			}

			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// The view's flag stays cleared only while the view is written, and finally restores
			// it even if the view setter throws.
			view.ModelNotificationNeeded = false;
			try
			{
				view.Sizing = reportItem.Sizing;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		private void OnValueInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// OnModelValueChanged, also attached to ValueChanged, checks no mute flag, so the
			// image still reloads on an edit made in the view.
			SetSpecificViewNotificationNeeded("Value", false);
			try
			{
				reportItem.Value = view.Value;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("Value", true);
			}
		}

		/// <summary>
		/// Called when Model's property: Value is changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected virtual void OnValueInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			// Same gate as for Sizing, keyed by "Value".
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("Value"))
			{
				return;
			}

			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			view.ModelNotificationNeeded = false;
			try
			{
				view.Value = reportItem.Value;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		private void OnSourceInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// Same muting pattern, keyed by "Source"; the image reload still runs through
			// OnModelValueChanged.
			SetSpecificViewNotificationNeeded("Source", false);
			try
			{
				reportItem.Source = view.Source;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("Source", true);
			}
		}

		/// <summary>
		/// Called when Model's property: Source is changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected virtual void OnSourceInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			// Same gate as for Sizing, keyed by "Source".
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("Source"))
			{
				return;
			}

			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			view.ModelNotificationNeeded = false;
			try
			{
				view.Source = reportItem.Source;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}


		protected override void OnModelOwnerChanged(object sender, System.EventArgs e)
		{
			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// Only a non-null owner triggers a reload; when the owner becomes null the view keeps
			// its current image.
			if (reportItem.Owner != null)
				SetViewImage(view, reportItem);
		}

		private void AdviseInternal()
		{
			ImageReportItem reportItem = GetModel<ImageReportItem>();
			IImageReportItemView view = GetView<IImageReportItemView>();

			// Both events share one handler because either a new lookup key (Value) or a new
			// Source changes which picture is shown.
			reportItem.ValueChanged += OnModelValueChanged;
			reportItem.SourceChanged += OnModelValueChanged;

			SetViewImage(view, reportItem);
		}

		private void OnModelValueChanged(object sender, PropertyChangedEventArgs e)
		{
			IImageReportItemView view = GetView<IImageReportItemView>();
			// With no view attached there is nothing to refresh.
			if (view != null)
			{
				ImageReportItem reportItem = GetModel<ImageReportItem>();
				SetViewImage(view, reportItem);
			}
		}

		private static void SetViewImage(IImageReportItemView view, ImageReportItem reportItem)
		{
			Constraints.CheckNotNull(view, "view");
			Constraints.CheckNotNull(reportItem, "reportItem");

			// A null descriptor clears the view's image instead of leaving the previous picture in
			// place.
			EmbeddedImageDescriptor imageDescriptor = GetEmbeddedImageDescriptor(reportItem);
			if (imageDescriptor != null)
			{
				view.SetImage(imageDescriptor.GetImage());
			}
			else
			{
				view.SetImage(null);
			}
		}

		private static EmbeddedImageDescriptor GetEmbeddedImageDescriptor(ImageReportItem reportItem)
		{
			Constraints.CheckNotNull(reportItem, "reportItem");

			// The lookup uses Value as the key into the template's EmbeddedImages; any Source
			// other than Embedded, or a missing template, returns null, which clears the view.
			if (reportItem.Source == ImageSource.Embedded && reportItem.ReportTemplate != null)
			{
				return reportItem.ReportTemplate.EmbeddedImages[reportItem.Value];
			}
			return null;
		}
	}
}
