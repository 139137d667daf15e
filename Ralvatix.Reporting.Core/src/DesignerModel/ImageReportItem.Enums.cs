/*
 * Declares the image sizing, image type and image source enumerations, each member tagged with an
 * LDisplayName key string.
 */
using System.Data.Common;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Represents image type sizing modes
    /// </summary>
    public enum ImageSizingMode
    {
        /// <summary>
        /// AutoSize is 0, so an unset sizing mode is AutoSize and not Clip (3).
        /// </summary>
        [LDisplayName("ImageSizingAutoSize")]AutoSize,
        [LDisplayName("ImageSizingFit")]Fit,
        [LDisplayName("ImageSizingFitProportional")]FitProportional,
        [LDisplayName("ImageSizingClip")]Clip,
    }

    /// <summary>
    /// Represents image types
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// Png is 0 and the default; Xpng is the last member, at 4.
        /// </summary>
        [LDisplayName("ImageTypePng")]        Png,
        [LDisplayName("ImageTypeBmp")]        Bmp,
        [LDisplayName("ImageTypeJpeg")]       Jpeg,
        [LDisplayName("ImageTypeGif")]        Gif,
        [LDisplayName("ImageTypeXpng")]       Xpng,
    }
    
    /// <summary>
    /// Represents image source types
    /// </summary>
    public enum ImageSource
    {
        /// <summary>
        /// Embedded is 0 and Database is 1, so an unset source is Embedded.
        /// </summary>
        [LDisplayName("ImageSourceEmbedded")] Embedded,
        [LDisplayName("ImageSourceDatabase")] Database,
    }
}
