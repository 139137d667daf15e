#region using directives

using System;
using System.Collections;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Tools.PropertyGridCustomize;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Two context shapes are handled: a background image owned through a widget, or a wrapped list
	/// whose first item is an image item. Any other context gives an empty list.
	/// </summary>
	internal class ImageSourceConverter : StringListConverter
	{
		/// <summary>
		/// Gets a collection of standard display format strings that can be selected from a drop-down list.
		/// </summary>
		/// <param name="context">A type descriptor through which additional context can be provided.</param>
		/// <returns>
		/// A collection of standard values (<see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"></see>) for the data type this type converter is designed for.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// context must not be null; it is dereferenced with no check.
			ReportBackgroundImage backgroundImage = context.Instance as ReportBackgroundImage;
			if (backgroundImage != null && backgroundImage.Owner != null)
			{
				ReportWidget widget = backgroundImage.Owner.Owner as ReportWidget;
				if (widget != null)
				{
					EmbeddedImagesCollection images = widget.ReportTemplate.EmbeddedImages;
					if (images == null)
					{
						return new StandardValuesCollection(new string[0]);
					}

					string[] names = new string[images.Count];
					for (int i = 0; i < images.Count; i++)
					{
						names[i] = images[i].Name;
					}
					// Names are sorted so the drop-down is alphabetical, whatever order the images
					// are stored in.
					Array.Sort(names);
					return new StandardValuesCollection(names);
				}
			}

			CustomTypeDescriptorWrapper wrapper =
				context.Instance as CustomTypeDescriptorWrapper;

			if (wrapper == null)
			{
				return new StandardValuesCollection(new string[0]);
			}

			IList list = wrapper.Unwrap as IList;
			if (list == null || list.Count < 1)
			{
				return new StandardValuesCollection(new string[0]);
			}

			// In a multi-selection only the first item decides which template's images are listed.
			ImageReportItem model = list[0] as ImageReportItem;
			if (model == null)
			{
				return new StandardValuesCollection(new string[0]);
			}

			EmbeddedImagesCollection itemImages = model.ReportTemplate.EmbeddedImages;
			if (itemImages == null)
			{
				return new StandardValuesCollection(new string[0]);
			}

			string[] itemImageNames = new string[itemImages.Count];
			for (int i = 0; i < itemImages.Count; i++)
			{
				itemImageNames[i] = itemImages[i].Name;
			}
			Array.Sort(itemImageNames);
			return new StandardValuesCollection(itemImageNames);
		}
	}
}
