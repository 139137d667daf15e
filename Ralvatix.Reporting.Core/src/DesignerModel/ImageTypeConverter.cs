/*
 * Maps ImageType values to the MIME strings used in RDL and parses those strings back.
 */
using System;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Converts an image type from and to its MIME type, as RDL writes it.
	/// </summary>
	public static class ImageTypeConverter
	{
		public static string ImageTypeToString(ImageType imageType)
		{
			switch (imageType)
			{
				case ImageType.Bmp:
					return "image/bmp";
				case ImageType.Jpeg:
					return "image/jpeg";
				case ImageType.Gif:
					return "image/gif";
				case ImageType.Xpng:
					return "image/x-png";
				// Png and any value outside the enum both map to image/png.
				default:
					return "image/png";
			}
		}

		public static ImageType ParseImageType(string mimeType)
		{
			// Parsing ignores case and surrounding whitespace, so " Image/JPEG " gives Jpeg. Null
			// becomes an empty string and, like any unknown text, throws ReportingException.
			switch ((mimeType ?? string.Empty).Trim().ToLowerInvariant())
			{
				case "image/bmp":
					return ImageType.Bmp;
				case "image/jpeg":
					return ImageType.Jpeg;
				case "image/gif":
					return ImageType.Gif;
				case "image/x-png":
					return ImageType.Xpng;
				case "image/png":
					return ImageType.Png;
				default:
					throw new ReportingException(string.Format(Resources.Strings.UnknownImageMimeType, mimeType));
			}
		}
	}
}
