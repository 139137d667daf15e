/*
 * Lists image MIME kinds, each tagged with a resource key that supplies its localized display
 * name; Undefined is the default, value zero.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
    public enum MimeTypes
    {
        [Resources.LDisplayName(@"MimeUndefined")]
        Undefined,
        [Resources.LDisplayName(@"MimeBmp")]
        Bmp,
        [Resources.LDisplayName(@"MimeJpg")]
        Jpeg,
        [Resources.LDisplayName(@"MimeGif")]
        Gif,
        [Resources.LDisplayName(@"Png")]
        Png,
        [Resources.LDisplayName(@"MimeXpng")]
        Xpng
    }
}
