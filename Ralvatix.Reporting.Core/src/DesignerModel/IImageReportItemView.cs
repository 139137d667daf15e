/*
 * View contract for an image item: sizing, value and source properties, each with a change event,
 * plus SetImage to show an Image.
 */
using System.ComponentModel;
using System.Drawing;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public interface IImageReportItemView : IReportItemView, IReportWidgetView, IModelItemView
	{
		event PropertyChangedEventHandler SizingChanged;

		event PropertyChangedEventHandler ValueChanged;

		event PropertyChangedEventHandler SourceChanged;

		ImageSizingMode Sizing { get; set; }

		string Value { get; set; }

		ImageSource Source { get; set; }

		void SetImage(Image image);
	}
}
